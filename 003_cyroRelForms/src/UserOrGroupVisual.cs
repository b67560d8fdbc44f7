/*
 * Wraps one of several principal representations (a unified user, user details, a unified group,
 * group details or a user/group DTO) in a single view model that exposes a display name, an icon
 * path and a user or group id. Each constructor goes through an Init method that stores the source
 * object and sets Name and IconPath. The user-details and group-details constructors can also
 * build a UserGroupDTO from the same data, and that step overwrites Name. UserId and GroupId are
 * computed on each read from whichever source objects are set, in a fixed priority order.
 */
using cyroRel.API.Service;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Nornenia.API;
using Nornenia.Unify.Common;
using System.Diagnostics;
using cyroRel.API;
using PrincipalSource = Nornenia.API.PrincipalSource;
using PrincipalType = Nornenia.API.PrincipalType;
using GroupDetails = Nornenia.API.GroupDetails;
using UserDetails = Nornenia.API.UserDetails;
using UserType = cyroRel.API.Service.UserType;

namespace cyroRel.Forms
{
    [DebuggerDisplay("Name: {Name} UserId: {UserId} GroupId: {GroupId}")]
    public class UserOrGroupVisual : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Pack URI root of the icon folder in the resources assembly; each icon path appends a
        /// file name to it.
        /// </summary>
        const string IconPathRoot = "pack://application:,,,/cyroRel.Resources;Component/Icons/";

        /// <summary>
        /// Any text conversion of the object shows the display name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Checks UserDetails first, then UnifyUser, then a DTO only if its Type is User, and
        /// returns -1 when none applies; for example, a visual built from a group DTO yields -1.
        /// </summary>
        public int UserId
        {
            get
            {
                if (this.UserDetails != null)
                {
                    return this.UserDetails.Id;
                }
                else if (this.UnifyUser != null)
                {
                    return this.UnifyUser.ID;
                }
                else if ((this.UserGroupDTO != null) && (this.UserGroupDTO.Type == UserType.User))
                {
                    return this.UserGroupDTO.Id;
                }

                return -1;
            }
        }

        /// <summary>
        /// Checks UnifyGroup first, then a DTO of any non-user type; unlike UserId, it falls back
        /// to 0, so a visual built only from a user reports 0.
        /// </summary>
        public int GroupId
        {
            get
            {
                if (this.UnifyGroup != null)
                {
                    return this.UnifyGroup.ID;
                }
                else if ((this.UserGroupDTO != null) && (this.UserGroupDTO.Type != UserType.User))
                {
                    return this.UserGroupDTO.Id;
                }

                return 0;
            }
        }

        public UnifyUser UnifyUser { get; private set; }

        public UserDetails UserDetails { get; private set; }

        public UnifyGroup UnifyGroup { get; private set; }

        public UserGroupDTO UserGroupDTO { get; private set; }

        public string IconPath { get; private set; } = string.Empty;
        #endregion Properties

        #region Constructors

        public UserOrGroupVisual(UnifyUser unifyUser)
        {
            InitUnifyUser(unifyUser);
            // Deriving UserDetails here means UserId reads UserDetails.Id ahead of UnifyUser.ID.
            this.UserDetails = UnifyUserConverters.ToUserDetails(unifyUser);
        }

        void InitUnifyUser(UnifyUser unifyUser)
        {
            this.UnifyUser = unifyUser;

            // External users get a distinct icon; every other user type gets the plain user icon.
            if (unifyUser.Type == Nornenia.Unify.Common.UserType.External)
            {

                this.IconPath = $"{IconPathRoot}User_External_16.png";
            }
            else
            {
                this.IconPath = $"{IconPathRoot}User_16.png";
            }

            this.Name = unifyUser.DisplayName;
        }


        public UserOrGroupVisual(UserDetails userDetails, bool includeUserGroupDTO = false)
        {
            this.UserDetails = userDetails;
            // UserDetails is set first, and the converted UnifyUser then supplies the icon and the
            // name.
            InitUnifyUser(userDetails.ToUnifyUser());

            if (includeUserGroupDTO)
            {
                // The DTO is built last, so its DisplayName replaces the name set by
                // InitUnifyUser.
                IncludeUserGroupDTO(userDetails);
            }
        }

        public UserOrGroupVisual(UnifyGroup unifyGroup)
        {
            InitUnifyGroup(unifyGroup);
        }

        void InitUnifyGroup(UnifyGroup unifyGroup)
        {
            this.UnifyGroup = unifyGroup;
            this.IconPath = $"{IconPathRoot}UserGroup_16.png";
            // A group id of -1 is shown with the localized creator/owner label instead of its
            // display name.
            if (unifyGroup.ID == -1)
            {
                this.Name = Localization.SelectUserOrGroup_CreatorOwner;                
            }
            else
            {
                this.Name = unifyGroup.DisplayName;
            }
            
        }

        public UserOrGroupVisual(GroupDetails groupDetails, bool includeUserGroupDTO = false)
        {
            // Only the converted UnifyGroup is stored; the GroupDetails object itself is not kept.
            InitUnifyGroup(groupDetails.ToUnifyGroup());

            if (includeUserGroupDTO)
            {
                IncludeUserGroupDTO(groupDetails);
            }
        }

        public UserOrGroupVisual(UserGroupDTO userGroupDTO)
        {
            InitUserGroupDTO(userGroupDTO);
        }

        void InitUserGroupDTO(UserGroupDTO userGroupDTO)
        {            
            this.UserGroupDTO = userGroupDTO;
            // An icon that is already set is kept; only the bare DTO constructor reaches this
            // point with an empty path.
            if (string.IsNullOrEmpty(this.IconPath))
            {
                if (userGroupDTO.Type == UserType.User)
                {
                    this.IconPath = $"{IconPathRoot}User_16.png";
                }
                else
                {
                    this.IconPath = $"{IconPathRoot}UserGroup_16.png";
                }
            }

            this.Name = userGroupDTO.DisplayName;
        }

        void IncludeUserGroupDTO(UserDetails userDetails)
        {
            UserGroupDTO userGroupDTO = new UserGroupDTO() { 
                DisplayName = userDetails.DisplayName, 
                Id = userDetails.Id,  
                Type = GetUserGroupDTOUserType(userDetails.PrincipalType, userDetails.PrincipalSource)  };
            // The external icon is applied before InitUserGroupDTO, which leaves it in place
            // because the path is no longer empty.
            if (userDetails.PrincipalSource == PrincipalSource.External)
            {
                IconPath = $"{IconPathRoot}User_External_16.png";
            }
            InitUserGroupDTO(userGroupDTO);
        }

        void IncludeUserGroupDTO(GroupDetails groupDetails)
        {
            UserGroupDTO userGroupDTO = new UserGroupDTO() 
            { 
                DisplayName = (groupDetails.Id == -1) ? Localization.SelectUserOrGroup_CreatorOwner : groupDetails.DisplayName, 
                Id = groupDetails.Id, 
                Type = GetUserGroupDTOUserType(groupDetails.PrincipalType, groupDetails.PrincipalSource)
            };

            InitUserGroupDTO(userGroupDTO);
        }

        /// <summary>
        /// Groups from the cyroRel source map to NorneniaGroup, groups from any other source map to
        /// WindowsGroup, and users or unlisted principal types map to User.
        /// </summary>
        UserType GetUserGroupDTOUserType(PrincipalType principalType, PrincipalSource principalSource)
        {
            switch (principalType)
            {
                case PrincipalType.User:
                    return UserType.User;
                case PrincipalType.Group:
                    if (principalSource == PrincipalSource.cyroRel)
                    {
                        return UserType.NorneniaGroup;
                    }
                    else
                    {
                        return UserType.WindowsGroup;
                    }                    
                default:
                    return UserType.User;
            }
        }

        #endregion Constructors
    }
}
