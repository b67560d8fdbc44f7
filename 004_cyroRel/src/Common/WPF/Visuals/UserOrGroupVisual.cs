using System;
using System.Collections.Generic;
using System.Diagnostics;

using cyroRel.API;
using cyroRel.API.Service;

using Nornenia.API;
using Nornenia.Unify.Common;

using UserDeletionState = Nornenia.API.UserDeletionState;
using PrincipalInfo = Nornenia.API.PrincipalInfo;
using UserDetails = Nornenia.API.UserDetails;
using GroupDetails = Nornenia.API.GroupDetails;
using PrincipalType = Nornenia.API.PrincipalType;
using PrincipalSource = Nornenia.API.PrincipalSource;
using UserType = cyroRel.API.Service.UserType;
using System.Windows;

namespace cyroRel.Common.WPF.Visuals
{
    /// <summary>
    /// Two entries are equal when both are users with the same UserId or both are groups with the
    /// same GroupId. Two nulls are equal; null and non-null are not.
    /// </summary>
    public class UserOrGroupVisualEqualityComparer : IEqualityComparer<UserOrGroupVisual>
    {
        #region Implementation of IEqualityComparer<in UserOrGroupVisual>
        public bool Equals(UserOrGroupVisual x, UserOrGroupVisual y)
        {
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;

            // check if UserId or GroupId matches
            if (x.IsUser && y.IsUser)
            {
                if (x.UserId == y.UserId) return true;
            }

            if (x.IsGroup && y.IsGroup)
            {
                if (x.GroupId == y.GroupId) return true;
            }

            return false;
        }

        public int GetHashCode(UserOrGroupVisual obj)
        {
            if (obj == null) return 0;

            return obj.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Wraps a PrincipalInfo, a UserGroupDTO or both for display. When a DTO is set, the ids come
    /// from it; otherwise they come from the principal.
    /// </summary>
    [DebuggerDisplay("UserOrGroupVisual({Name}, {RecipientById} {Deleted})")]
    public class UserOrGroupVisual : IEquatable<UserOrGroupVisual>
    {
        #region Type-Icons
        private const string IconPathRoot = "pack://application:,,,/cyroRel.Resources;Component/Icons/";

        private static string IconPathUser { get { return $"{IconPathRoot}User_16.png"; } }
        private static string IconPathGroup { get { return $"{IconPathRoot}UserGroup_16.png"; } }
        private static string IconPathExternal { get { return $"{IconPathRoot}User_External_16.png"; } }

        /// <summary>
        /// Group wins over external, so a group never gets the external icon.
        /// </summary>
        public static String ToIconPath(bool isGroup = false, bool isExternal = false)
        {
            if (isGroup)
            {
                return IconPathGroup;
            }

            if (isExternal)
            {
                return IconPathExternal;
            }

            return IconPathUser;
        }
        #endregion Type-Icons

        #region Properties
        public string Name //it's actually Display name
        {
            get;
            private set;
        }

        // Deleted controls strike-through and availability for new additions/selections
        public UserDeletionState Deleted
        {
            get;
            private set;
        }
        /// <summary>
        /// Any state other than None counts as deleted and is drawn struck through.
        /// </summary>
        public bool IsDeleted => Deleted != UserDeletionState.Active;

        public TextDecorationCollection DeletedDecoration
        { 
            get
            {
                if (IsDeleted)
                    return System.Windows.TextDecorations.Strikethrough;
                return null;
            }
        }

        public PrincipalInfo PrincipalInfo
        {
            get;
            private set;
        }

        public UserGroupDTO UserGroupDTO
        {
            get;
            private set;
        }

        public bool IsUser => IsUserGroupDtoUser || PrincipalInfo is UserDetails;
        public bool IsGroup => IsUserGroupDtoGroup || PrincipalInfo is GroupDetails;

        public int? UserId
        {
            get
            {
                if (IsUserGroupDtoUser)
                    return UserGroupDTO?.Id;

                return (PrincipalInfo as UserDetails)?.Id;
            }
        }
        public int? GroupId
        {
            get
            {
                if (IsUserGroupDtoGroup)
                    return UserGroupDTO?.Id;

                return (PrincipalInfo as GroupDetails)?.Id;
            }
        }
        private bool IsUserGroupDtoUser => IsUserGroupDTO && UserGroupDTO != null && UserGroupDTO.Type == UserType.User;
        /// <summary>
        /// Any DTO type other than User counts as a group.
        /// </summary>
        private bool IsUserGroupDtoGroup => IsUserGroupDTO && UserGroupDTO != null && UserGroupDTO.Type != UserType.User;
        private bool IsUserGroupDTO => UserGroupDTO != null;

        /// <summary>
        /// The user id wins over the group id. Null when neither is known, as for an error entry.
        /// </summary>
        public MessageRecipientById RecipientById
        {
            get
            {
                if (UserId != null)
                    return new MessageRecipientById((int)UserId, RecipientType.User);

                if (GroupId != null)
                    return new MessageRecipientById((int)GroupId, RecipientType.Group);

                return null;
            }
        }

        /// <summary>
        /// Throws on a null template; CloneOrDefault passes null through. The copy shares
        /// PrincipalInfo and UserGroupDTO; Added and HasError are not copied.
        /// </summary>
        public static UserOrGroupVisual Clone(UserOrGroupVisual template)
        {
            return new UserOrGroupVisual(template);
        }

        public static UserOrGroupVisual CloneOrDefault(UserOrGroupVisual template)
        {
            if (template == null) { return null; }
            return new UserOrGroupVisual(template);
        }

        public string IconPath { get; private set; } = "";
        #endregion Properties

        #region Initialization
        protected UserOrGroupVisual(UserOrGroupVisual template)
        {
            this.IconPath = template.IconPath;
            this.Name = template.Name;
            this.Deleted = template.Deleted;
            this.PrincipalInfo = template.PrincipalInfo;
            this.UserGroupDTO = template.UserGroupDTO;
        }

        /// <summary>
        /// This constructor is obsoleting the use of PrincipalInfo in project specific UI.
        /// The principal info should be converted to a UserGroupDto at the application bootstrap.
        /// /// The responsibility to handle logical users shall be assigned to a module which is running with higher privileges.
        /// </summary>
        /// <param name="userDetails">The serde information about a user.</param>
        /// <param name="includeUserGroupDTO">True to adapt UI to commercial standards </param>
        public UserOrGroupVisual(UserDetails userDetails, bool includeUserGroupDTO = false) : this((PrincipalInfo)userDetails, includeUserGroupDTO) { }

        /// <summary>
        /// This constructor is obsoleting the use of PrincipalInfo in project specific UI.
        /// The principal info should be converted to a UserGroupDto at the application bootstrap.
        /// The responsibility to handle logical users shall be assigned to a module which is running with higher privileges.
        /// </summary>
        /// <param name="groupDetails">The serde information about a user group.</param>
        /// <param name="includeUserGroupDTO">True to adapt UI to commercial standards</param>
        public UserOrGroupVisual(GroupDetails groupDetails, bool includeUserGroupDTO = false) : this((PrincipalInfo)groupDetails, includeUserGroupDTO) { }


        /// <summary>
        /// This constructor is obsoleting the use of PrincipalInfo.
        /// The principal info should be converted to a UserGroupDto at the application bootstrap.
        /// The responsibility to handle logical users shall be assigned to a module which is running with higher privileges.
        /// </summary>
        /// <param name="principalInfo">The serde information about a principal.</param>
        /// <param name="includeUserGroupDTO">True to adapt UI to commercial standards</param>
        private UserOrGroupVisual(PrincipalInfo principalInfo, bool includeUserGroupDTO = false)
        {
            // A principal that is neither user nor group leaves Name null, IconPath empty and
            // Deleted at its default.
            PrincipalInfo = principalInfo ?? throw new ArgumentNullException(nameof(principalInfo));

            var ud = principalInfo as UserDetails;
            if (ud != null)
            {
                // Users from PromiseNornenia get the external icon.
                this.IconPath = ToIconPath(isGroup: false, isExternal: ud.PrincipalSource == PrincipalSource.External);
                this.Name = ud.DisplayName;
                this.Deleted = ud.Deleted;

                // Adding the DTO keeps the icon already set, but it resets Deleted to None and
                // takes the ids from the DTO from then on.
                if (includeUserGroupDTO) IncludeUserGroupDTO(ud);
            }

            var gd = principalInfo as GroupDetails;
            if (gd != null)
            {
                this.IconPath = ToIconPath(isGroup: true);
                this.Name = gd.DisplayName;
                this.Deleted = gd.Deleted;

                if (includeUserGroupDTO) IncludeUserGroupDTO(gd);
            }
        }

        /// <summary>
        /// This method is maintaining legacy purposes only.
        /// </summary>
        /// <param name="userDetails">The serde information about a user.</param>
        private void IncludeUserGroupDTO(UserDetails userDetails)
        {
            var dto = new UserGroupDTO() { DisplayName = userDetails.DisplayName, Id = userDetails.Id, Type = GetUserGroupDTOUserType(userDetails.PrincipalType, userDetails.PrincipalSource) };
            InitUserGroupDTO(dto);

            if (userDetails.PrincipalSource == PrincipalSource.External)
                IconPath = ToIconPath(isGroup: false, isExternal: true);
        }

        /// <summary>
        /// This method is maintaining legacy purposes only.
        /// </summary>
        /// <param name="groupDetails">The serde information about a user group.</param>
        private void IncludeUserGroupDTO(GroupDetails groupDetails)
        {
            var dto = new UserGroupDTO() { DisplayName = groupDetails.DisplayName, Id = groupDetails.Id, Type = GetUserGroupDTOUserType(groupDetails.PrincipalType, groupDetails.PrincipalSource) };
            InitUserGroupDTO(dto);
        }

        protected internal UserOrGroupVisual(UserGroupDTO userGroupDTO)
        {
            InitUserGroupDTO(userGroupDTO);
        }

        /// <summary>
        /// An icon set earlier is kept. Name and Deleted always come from the DTO.
        /// </summary>
        private void InitUserGroupDTO(UserGroupDTO userGroupDTO)
        {
            if (String.IsNullOrEmpty(IconPath))
                this.IconPath = ToIconPath(isGroup: userGroupDTO.Type != UserType.User);

            this.Name = userGroupDTO?.DisplayName;
            this.Deleted = UserDeletionState.Active;

            UserGroupDTO = userGroupDTO ?? throw new ArgumentNullException(nameof(userGroupDTO));
        }
        #endregion Initialization

        /// <summary>
        /// Windows groups map to WindowsGroup and groups from any other source to NorneniaGroup.
        /// Every other principal type is treated as a user.
        /// </summary>
        private UserType GetUserGroupDTOUserType(PrincipalType principalType, PrincipalSource principalSource)
        {
            switch (principalType)
            {
                case PrincipalType.User:
                    return UserType.User;
                case PrincipalType.Group:
                    return principalSource == PrincipalSource.AD ? UserType.WindowsGroup : UserType.NorneniaGroup;
                default:
                    return UserType.User;
            }
        }

        #region Updated Construction - not using PrincipalInfo !
        /// <summary>
        /// Without a name the placeholder text is shown. A UserGroup recipient becomes a
        /// NorneniaGroup DTO; any other recipient type becomes a user.
        /// </summary>
        public UserOrGroupVisual(MessageRecipientById recId, String name=null)
        {
            this.IconPath = UserOrGroupVisual.ToIconPath(isGroup: (recId.Type == RecipientType.Group));
            this.Name = name ?? "dunno...";
            this.Deleted = Nornenia.API.UserDeletionState.Active;

            this.UserGroupDTO = new UserGroupDTO() { Id = recId.Id, Type = (recId.Type == RecipientType.Group ? UserType.NorneniaGroup : UserType.User) };
        }
        #endregion Construction from UserGroupDTO

        #region Error containment
        /// <summary>
        /// Error entry without principal or DTO: IsUser and IsGroup are false, both ids and
        /// RecipientById are null, and the comparer never reports it equal to another entry.
        /// </summary>
        public UserOrGroupVisual(string errorMessage)
        {
            this.IconPath = IconPathRoot + @"StatusIcon_Error_Yellow.png";
            this.Name = errorMessage;
            this.HasError = true;
        }
        #endregion Error containment

        public bool Added { get; set; }
        public bool HasError { get; }

        #region Implementation of IEquatable<UserOrGroupVisual>
        /// <summary>
        /// One comparer shared by all instances; both Equals overloads go through it.
        /// </summary>
        protected static IEqualityComparer<UserOrGroupVisual> _comparer = new UserOrGroupVisualEqualityComparer();

        public bool Equals(UserOrGroupVisual other)
        {
            return _comparer.Equals(this, other);
        }

        public override bool Equals(object other)
        {
            return _comparer.Equals(this, other as UserOrGroupVisual);
        }

        public override int GetHashCode()
        {
            return (UserId ?? GroupId)?.GetHashCode() ?? 0;
        }
        #endregion
    }
}
