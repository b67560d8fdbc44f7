/*
 * Lets a user view and edit which users and groups are assigned to an item identified by a URI.
 * The constructor loads the item's security list through the hierarchy provider and turns each
 * user or group entry into a UserOrGroupVisual row. Add and Remove change only the rows and the
 * pending lists of removed user and group IDs. Nothing is written until OK, which appends the
 * newly added rows to the loaded list, drops the removed IDs and saves the list back. The window
 * passed in is closed by Cancel, or by OK after a successful save.
 */
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Utils;

using log4net;

using Nornenia.Unify.Common;

using Prism.Mvvm;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace cyroRel.Plugins.CommandAction.AssignMailbox
{
    public class AssignMailboxViewModel : BindableBase
    {
        private static readonly ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private AssignMailboxView _assignWindow;
        internal string _itemUri;
        /// <summary>
        /// Supplied by the caller; Add calls it to get the current pick, expected to be a UnifyUser
        /// or a UnifyGroup, and does nothing when the delegate is null or returns null.
        /// </summary>
        private Func<object> getSelectedUser;
        private ObservableCollection<UserOrGroupVisual> _assignedInfos;
        /// <summary>
        /// IDs collected by Remove and applied to the loaded security list only when OK is pressed.
        /// </summary>
        List<int> _removedGroups;
        List<int> _removedUsers;
        private UserOrGroupVisual _selectedAssignInfo;
        private IHierarchyProvider _hierarchyProvider;
        /// <summary>
        /// Loaded security list that OK edits in place and then saves; inside the constructor it is
        /// shadowed by a local variable of the same name.
        /// </summary>
        private AclInfo acl;

        public DelegateCommand Button_OK { get; set; }
        public DelegateCommand Button_Cancel { get; set; }
        public DelegateCommand Button_Add { get; set; }
        public DelegateCommand Button_Remove { get; set; }
        public DelegateCommand Button_Delete { get; set; }

        public Action CloseWindow { get; set; }
        public Action CloseWindowOK { get; set; }

        public ObservableCollection<UserOrGroupVisual> AssignedInfos
        {
            get { return this._assignedInfos; }
            set { SetProperty(ref _assignedInfos, value); }
        }
        public UserOrGroupVisual SelectedAssignedInfo
        {
            get { return this._selectedAssignInfo; }
            set
            {
                SetProperty(ref _selectedAssignInfo, value);
                // Re-evaluates Remove so the button is enabled only while a row is selected; this
                // needs Button_Remove to exist already, which the constructor ensures by creating
                // the commands before any selection is set.
                this.Button_Remove.RaiseCanExecuteChanged();
            }
        }

        public void Button_OK_Execute()
        {
            if (acl == null)
            {
                return;
            }
            //iterate through all _assignedInfos if  added is true then add it to acl list
            foreach (var oneItem in _assignedInfos)
            {
                if (oneItem.Added == true)
                {
                    // Each newly added user or group gets the Assigned document right and the View
                    // folder right; rows loaded in the constructor keep Added false, so they are
                    // not appended a second time.
                    var fourRights = new Nornenia.Security.AssignedRights { DocumentRights = new HashSet<Nornenia.Security.DocumentRights> { Nornenia.Security.DocumentRights.Assigned }, FolderRights = new HashSet<Nornenia.Security.FolderRights> { Nornenia.Security.FolderRights.View } };
                    // A row built from a UnifyUser fills the user fields; any other row is treated
                    // as a group, since Add creates rows only from a UnifyUser or a UnifyGroup.
                    if (oneItem.UnifyUser != null)
                    {
                        fourRights.UserId = oneItem.UnifyUser.ID;
                        fourRights.UserDisplayName = oneItem.UnifyUser.DisplayName;
                    }
                    else
                    {
                        fourRights.GroupId = oneItem.UnifyGroup.ID;
                        fourRights.GroupDisplayName = oneItem.UnifyGroup.DisplayName;
                    }

                    acl.Rights.Add(fourRights);
                }
            }

            // Removals run after the additions. Find returns the first entry whose group ID
            // matches, so each removed ID drops at most one entry, and an ID with no match is
            // skipped.
            foreach (var oneItem in _removedGroups)
            {
                //remove from acl.Rights if groupId is equal to oneItem
                Nornenia.Security.AssignedRights tempOneItem = acl.Rights.Find(x => x.GroupId == oneItem);
                if (tempOneItem != null)
                {
                    acl.Rights.Remove(tempOneItem);
                }
            }
            // Same step for user IDs, again removing at most one matching entry per ID.
            foreach (var oneItem in _removedUsers)
            {
                //remove from acl.Rights if userId is equal to oneItem
                Nornenia.Security.AssignedRights tempOneItem = acl.Rights.Find(x => x.UserId == oneItem);
                if (tempOneItem != null)
                {
                    acl.Rights.Remove(tempOneItem);
                }
            }


            // RunSync blocks the calling thread until the provider has stored the list, passing
            // false as the last argument; only a Success result closes the window, and any other
            // result leaves it open.
            var result = AsyncHelpers.RunSync(() => _hierarchyProvider.Security_RepositorySetSecurityAsync(_itemUri, acl.Rights, false));
            if (result.OperationResult == HierarchyProviderOperationResult.Success)
            {
                _assignWindow.Close();
            }
        }
        public bool Button_OK_CanExecute()
        {
            return true;
        }

        public void Button_Cancel_Execute()
        {
            this._assignWindow.Close();
        }
        public bool Button_Cancel_CanExecute()
        {
            return true;
        }

        public void Button_Add_Execute()
        {
            if (getSelectedUser != null)
            {
                object selectedUserDetails = getSelectedUser();
                if (selectedUserDetails != null)
                {
                    var userOrGroupInfo = null as UserOrGroupVisual;

                    // GetType() == typeof matches only the exact UnifyUser type; any other object
                    // is cast to UnifyGroup, and that cast throws InvalidCastException if the pick
                    // is neither.
                    if (selectedUserDetails.GetType() == typeof(Nornenia.Unify.Common.UnifyUser))
                    {
                        userOrGroupInfo = new UserOrGroupVisual((Nornenia.Unify.Common.UnifyUser)selectedUserDetails);
                    }
                    else
                    {
                        //if not User then it is a Group
                        userOrGroupInfo = new UserOrGroupVisual((Nornenia.Unify.Common.UnifyGroup)selectedUserDetails);
                    }
                    //set Add to true
                    userOrGroupInfo.Added = true;

                    // Duplicate check: the pick is compared with each row's user or group using
                    // the == and != operators of those types, and nothing is added once a match is
                    // found.
                    bool isVisibleInAssignedInfos = false;
                    //iterate though this._assignedInfos, if this already contains the newly added then don't add it
                    foreach (var oneItem in this._assignedInfos)
                    {
                        if (selectedUserDetails.GetType() == typeof(Nornenia.Unify.Common.UnifyUser))
                        {
                            if (oneItem.UnifyUser != (Nornenia.Unify.Common.UnifyUser)selectedUserDetails)
                            {
                                continue;
                            }
                            else
                            {
                                isVisibleInAssignedInfos = true;
                                break;
                            }
                        }
                        else
                        {
                            if (oneItem.UnifyGroup == (Nornenia.Unify.Common.UnifyGroup)selectedUserDetails)
                            {
                                isVisibleInAssignedInfos = true;
                                break;
                            }
                        }
                    }

                    //if not isVisibleInAssignedInfos then add and set this.SelectedAssignedInfo to this.Add
                    if (!isVisibleInAssignedInfos)
                    {
                        this._assignedInfos.Add(userOrGroupInfo);
                        // Selecting the new row also enables Remove through the setter.
                        SelectedAssignedInfo = userOrGroupInfo;
                    }
                }
            }

        }
        public bool Button_Add_CanExecute()
        {
            return true;
        }

        public void Button_Remove_Execute()
        {
            if (this._selectedAssignInfo != null)
            {
                // Records the ID so that OK removes the matching entry from the loaded list; a row
                // built from a UserGroupDTO has neither Unify object, so it is only taken out of
                // the grid.
                if (_selectedAssignInfo.UnifyUser != null)
                {
                    _removedUsers.Add(_selectedAssignInfo.UnifyUser.ID);
                }
                if (_selectedAssignInfo.UnifyGroup != null)
                {
                    _removedGroups.Add(_selectedAssignInfo.UnifyGroup.ID);
                }
                _assignedInfos.Remove(_selectedAssignInfo);

                //set the selected to the first row - if any rows left
                this.SelectedAssignedInfo = _assignedInfos.ElementAtOrDefault(0);
            }
        }
        public bool Button_Remove_CanExecute()
        {
            if (this._selectedAssignInfo != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the security list synchronously, so the rows are already filled when construction
        /// returns; the name argument is not read here.
        /// </summary>
        public AssignMailboxViewModel(IHierarchyProvider provider, AssignMailboxView assignWindow, Func<object> getUser, string itemUri, string name)
        {
            this._hierarchyProvider = provider;
            this._assignWindow = assignWindow;
            this._itemUri = itemUri;

            _removedGroups = new List<int>();
            _removedUsers = new List<int>();

            // The commands are created before AssignedInfos or the selection is set, because the
            // SelectedAssignedInfo setter calls Button_Remove.
            this.Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
            this.Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
            this.Button_Add = new DelegateCommand(Button_Add_Execute, Button_Add_CanExecute);
            this.Button_Remove = new DelegateCommand(Button_Remove_Execute, Button_Remove_CanExecute);

            //create _assignedInfos
            AssignedInfos = new ObservableCollection<UserOrGroupVisual>();

            this.getSelectedUser = getUser;

            //use _hierarchyProvider.Security_RepositoryGetSecurityAsync to get the ACL, then convert it to _assignedInfos
            var acl = AsyncHelpers.RunSync(() => provider.Security_RepositoryGetSecurityAsync(itemUri));
            // A failed call and a null result are both treated as failure and are only logged.
            if (acl.OperationResult == HierarchyProviderOperationResult.Success && acl.Result != null)
            {
                // The field gets a value only here, and only on success.
                this.acl = acl.Result;
               

                if (_assignedInfos == null)
                {
                    _assignedInfos = new ObservableCollection<UserOrGroupVisual>();
                }

                //go through ACL, create Unify user/group, then UserOrGroupVisual
                foreach (var oneItem in this.acl.Rights)
                {
                    Nornenia.Unify.Common.UnifyUser unifyUser = null;
                    Nornenia.Unify.Common.UnifyGroup unifyGroup = null;

                    // Example: an entry with UserId 7 and GroupId 0 yields one user row; an entry
                    // with both IDs above zero yields a user row and a group row; an entry with
                    // neither yields no row.
                    if (oneItem.UserId > 0)
                    {
                        unifyUser = new Nornenia.Unify.Common.UnifyUser(oneItem.UserId, oneItem.UserDisplayName);
                    }
                    if (oneItem.GroupId > 0)
                    {
                        unifyGroup = new Nornenia.Unify.Common.UnifyGroup(oneItem.GroupId, oneItem.GroupDisplayName);
                    }
                    if (unifyUser != null)
                    {
                        _assignedInfos.Add(new UserOrGroupVisual(unifyUser));
                    }
                    if (unifyGroup != null)
                    {
                        _assignedInfos.Add(new UserOrGroupVisual(unifyGroup));
                    }
                }
            }
            else
            {
                _log.ErrorFunc(() => "Failed to get the Security definition for itemUri='" + itemUri.ToStringEx() + "'");
                // On failure acl stays null, so pressing OK writes nothing and the window stays open.
                return;
            }
        }
    }

    /// <summary>
    /// One row in the assignment grid, built from exactly one of a UnifyUser, a UnifyGroup or a
    /// UserGroupDTO, with the other two sources left null; its name and icon are fixed at
    /// construction.
    /// </summary>
    public class UserOrGroupVisual
    {
        #region Variables
        private string _name;
        private Nornenia.Unify.Common.UnifyUser _unifyUser;
        private Nornenia.Unify.Common.UnifyGroup _unifyGroup;
        private UserGroupDTO _userGroupDTO = null;

        /// <summary>
        /// Pack URI prefix for icons in the cyroRel.Resources assembly; each constructor appends a
        /// user or a group icon file name.
        /// </summary>
        private const string IconPathRoot = "pack://application:,,,/cyroRel.Resources;Component/Icons/";
        private string _iconPath = "";
        private bool _added;
        private bool _deleted;
        #endregion

        #region Properties
        public string IconPath
        {
            get { return this._iconPath; }
        }
        public string Name
        {
            get { return this._name; }
        }
        /// <summary>
        /// Set to true only by Add in the view model, and OK appends only the rows that carry this
        /// flag.
        /// </summary>
        public bool Added
        {
            get { return _added; }
            set { _added = value; }
        }
        public bool Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }
        /// <summary>
        /// Example: a group row returns -1, because it has neither a UnifyUser nor a DTO of type
        /// User.
        /// </summary>
        public int UserId
        {
            get
            {
                if (this._unifyUser != null)
                {
                    return this._unifyUser.ID;
                }
                if (this._userGroupDTO != null && this._userGroupDTO.Type == UserType.User)
                {
                    return this._userGroupDTO.Id;
                }

                
                return -1;
            }
        }
        public Nornenia.Unify.Common.UnifyUser UnifyUser
        {
            get { return _unifyUser; }
        }
        public Nornenia.Unify.Common.UnifyGroup UnifyGroup
        {
            get { return _unifyGroup; }
        }
        public UserGroupDTO UserGroupDTO
        {
            get { return this._userGroupDTO; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// DisplayName is read at once, so a null argument throws NullReferenceException.
        /// </summary>
        public UserOrGroupVisual(Nornenia.Unify.Common.UnifyUser unifyUser)
        {
            this._unifyUser = unifyUser;
            this._iconPath = IconPathRoot + "User_16.png";
            this._name = unifyUser.DisplayName;
        }

        public UserOrGroupVisual(Nornenia.Unify.Common.UnifyGroup unifyGroup)
        {
            this._unifyGroup = unifyGroup;
            this._iconPath = IconPathRoot + "UserGroup_16.png";
            this._name = unifyGroup.DisplayName;
        }

        ///<summary>
        ///For Popigo
        ///</summary>
        public UserOrGroupVisual(UserGroupDTO userGroupDTO)
        {
            this._userGroupDTO = userGroupDTO;
            // Any DTO type other than User gets the group icon.
            if (userGroupDTO.Type == UserType.User)
            {
                this._iconPath = IconPathRoot + "User_16.png";
            }
            else
            {
                this._iconPath = IconPathRoot + "UserGroup_16.png";
            }
            this._name = userGroupDTO.DisplayName;
        }
        #endregion

    }
}
