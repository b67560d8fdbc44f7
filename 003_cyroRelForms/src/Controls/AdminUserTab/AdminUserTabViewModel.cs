/*
 * Builds the admin tab's list of group entries and shows the members of whichever entry is
 * selected, narrowed by a name filter. Group data comes from _hierarchyProvider. Every refresh
 * goes through getGroupsAndUsers, which rebuilds the list with an "ALL" entry, the root group and
 * the provider's AD groups. Setting SelectedADGroup picks the member source for GroupUsers, and
 * the GroupUsers setter re-runs FilterText to produce GroupUsersFiltered. Commands that change
 * data on the provider side reload the whole list afterwards, while adding or removing plain AD
 * group entries only edits the displayed collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using cyroRel.Forms.Controls.Admin;
using cyroRel.API.Service;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;

namespace cyroRel.Forms.Controls.AdminUserTab
{
    using cyroRel.API;
    using cyroRel.Common.WPF;
    using cyroRel.Forms.Controls.ADSearch;
    using cyroRel.Forms.View;
    using cyroRel.Forms.ViewModel;
    using Nornenia.Unify.Common;
    using Prism.Mvvm;
    using System.DirectoryServices.AccountManagement;
    using System.Windows.Controls;

    /// <summary>
    /// Admin-Users-Tab
    /// </summary>
    [Obsolete("Replaced by Principal-Management in cyroRel.Admin")]
    public class AdminUserTabViewModel : ViewModelBase
    {
        #region "Private"

        /// <summary>
        /// Owner window for the modal search dialogs opened by the add commands.
        /// </summary>
        private AdminWindow _window;

        /// <summary>
        /// Displayed entries. getGroupsAndUsers replaces this collection, while AddNewADGroup and
        /// AD group removal edit it in place.
        /// </summary>
        private ObservableCollection<ADEntryVisual> _aDGroups;
        private ADEntryVisual _selectedADGroup;

        private List<ADUserVisual> _groupUsers;
        private List<ADUserVisual> _groupUsersFiltered;
        private List<ADUserVisual> _owners;

        /// <summary>
        /// Users from all of the provider's AD groups, de-duplicated by Name, shown when the "ALL"
        /// entry is selected.
        /// </summary>
        private List<ADUserVisual> _allGroupUsers;

        private ADUserVisual _selectedGroupUser;

        /// <summary>
        /// Visible only while the root group entry is selected; every other selection or a null
        /// selection hides it.
        /// </summary>
        private Visibility _userAddRemoveVisible;
        private string _filterText;
        /// <summary>
        /// Domains tried in order by getADGroupMembers. When the provider lookup fails it stays
        /// empty, so AD group members can't be found.
        /// </summary>
        private List<string> _searchDomains;

        #endregion "Private"

        #region "ICommands"

        public ICommand Button_AddAD { get; set; }
        public ICommand Button_RemoveAD { get; set; }

        public ICommand Button_AddUser { get; set; }
        public ICommand Button_RemoveUser { get; set; }

        public ICommand Button_Synchronise { get; set; }
        public ICommand Button_LockUser { get; set; }

        #endregion "ICommands"

        /// <summary>
        /// Order matters here: the commands and search domains are set up before the first data
        /// load, so a later selection has domains to query.
        /// </summary>
        public AdminUserTabViewModel(AdminWindow window)
        {
            _window = window;

            Button_AddAD = new DelegateCommand(Button_AddAD_Execute, Button_AddAD_CanExecute);
            Button_RemoveAD = new DelegateCommand<object>(Button_RemoveAD_Execute, Button_RemoveAD_CanExecute);
            Button_Synchronise = new DelegateCommand<object>(Button_StartSyncAll_Execute, Button_StartSyncAll_CanExecute);
            Button_AddUser = new DelegateCommand(Button_AddUser_Execute, Button_AddUser_CanExecute);
            Button_RemoveUser = new DelegateCommand(Button_RemoveUser_Execute, Button_RemoveUser_CanExecute);

            // The null argument is passed as is; any result other than Success falls back to an
            // empty domain list.
            var getAdDomainsResult = _hierarchyProvider.UserGroup_GetAdDomainsEventArgs(null);

            if (getAdDomainsResult.Result == HierarchyProviderOperationResult.Success)
            {
                _searchDomains = getAdDomainsResult.Domains;
            }
            else
            {
                _searchDomains = new List<string>();
            }

            getGroupsAndUsers();
        }

        #region  "Properties"

        public Visibility UserAddRemoveVisible
        {
            get
            {
                return _userAddRemoveVisible;
            }
            set
            {
                SetProperty(ref _userAddRemoveVisible, value);
            }
        }

        public ObservableCollection<ADEntryVisual> ADGroups
        {
            get
            {
                return _aDGroups;
            }
            set
            {
                _aDGroups = value;
                Notify("ADGroups");
            }
        }

        public ADEntryVisual SelectedADGroup
        {
            get
            {
                return _selectedADGroup;
            }
            // Each entry type takes its members from a different place: AD groups query the
            // directory again on every selection, unify and root groups use their cached Users,
            // and "ALL" uses _allGroupUsers. Any other type leaves GroupUsers unchanged, and a
            // null selection clears the members.
            set
            {
                _selectedADGroup = value;
                Notify("SelectedADGroup");

                if (_selectedADGroup != null)
                {
                    switch (_selectedADGroup.Type)
                    {
                        case ADEntryVisual.SpecialisedADEntryType.ADGroup:
                            GroupUsers = getADGroupMembers(_selectedADGroup.ADPath);
                            UserAddRemoveVisible = Visibility.Hidden;
                            break;

                        case ADEntryVisual.SpecialisedADEntryType.UnifyGroup:
                            GroupUsers = _selectedADGroup.Users;
                            UserAddRemoveVisible = Visibility.Hidden;
                            break;

                        case ADEntryVisual.SpecialisedADEntryType.RootGroup:
                            GroupUsers = _selectedADGroup.Users;
                            // Only the root group shows the add/remove controls, and both user
                            // commands act on the selected entry's UnifyGroupId.
                            UserAddRemoveVisible = Visibility.Visible;
                            break;

                        case ADEntryVisual.SpecialisedADEntryType.AllADGroup:
                            GroupUsers = _allGroupUsers;
                            UserAddRemoveVisible = Visibility.Hidden;
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    GroupUsers = new List<ADUserVisual>();
                    UserAddRemoveVisible = Visibility.Hidden;
                }
            }
        }

        public string FilterText
        {
            get
            {
                return _filterText;
            }
            // Matching is a case-insensitive substring test on Name: the filter "ann" matches
            // "Hannah" and "ANNA". A null or empty filter passes the GroupUsers list itself, not a
            // copy.
            set
            {
                SetProperty(ref _filterText, value);

                if (string.IsNullOrEmpty(_filterText))
                {
                    GroupUsersFiltered = GroupUsers;
                }
                else
                {
                    GroupUsersFiltered = GroupUsers.Where(x => x.Name.ToLower().Contains(_filterText.ToLower())).ToList();
                }
            }
        }

        public List<ADUserVisual> GroupUsersFiltered
        {
            get
            {
                return _groupUsersFiltered;
            }
            set
            {
                SetProperty(ref _groupUsersFiltered, value);
            }
        }

        public List<ADUserVisual> GroupUsers
        {
            get
            {
                return _groupUsers;
            }
            set
            {
                SetProperty(ref _groupUsers, value);
                // Assigning FilterText to itself re-runs the filter against the new list, so
                // GroupUsersFiltered follows a change of group while keeping the typed text.
                FilterText = FilterText;
            }
        }

        public ADUserVisual SelectedGroupUser
        {
            get
            {
                return _selectedGroupUser;
            }
            set
            {
                SetProperty(ref _selectedGroupUser, value);
            }
        }

        #endregion "Properties"

        #region ICommands_Execute

        public void Button_AddAD_Execute()
        {
            ADSearchWindow adSearch = new ADSearchWindow();
            adSearch.Owner = _window;
            var result = adSearch.ShowDialog();

            if (result == true)
            {
                this.AddNewADGroup(adSearch.SelectedSearchResults);
            }
        }

        public bool Button_AddAD_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// The items are copied with ToList so the loop works on a snapshot while _aDGroups
        /// changes. AD group entries are removed only from the displayed list, matched by Guid.
        /// Unify groups are removed through the provider and then trigger a full reload for each
        /// item. The "ALL" and root entries are ignored.
        /// </summary>
        public void Button_RemoveAD_Execute(object o)
        {
            var items = o as IEnumerable<object>;
            if (items != null)
            {
                foreach (var item in items.ToList())
                {
                    var entry = item as ADEntryVisual;
                    if (entry != null)
                    {
                        switch (entry.Type)
                        {
                            case ADEntryVisual.SpecialisedADEntryType.ADGroup:
                                _aDGroups.Remove(_aDGroups.FirstOrDefault(x => x.Guid == entry.Guid));
                                break;

                            case ADEntryVisual.SpecialisedADEntryType.UnifyGroup:
                                var result = _hierarchyProvider.UserGroup_RemoveADGroup(entry.UnifyGroupId);
                                getGroupsAndUsers();
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
        }

        public bool Button_RemoveAD_CanExecute(object o)
        {
            return true;
        }

        /// <summary>
        /// Only entries that have a Guid and are of AD group or unify group type are synchronised.
        /// The view is not reloaded afterwards.
        /// </summary>
        public void Button_StartSyncAll_Execute(object o)
        {
            var items = o as IEnumerable<object>;
            if (items != null)
            {
                foreach (var item in items)
                {
                    var entry = item as ADEntryVisual;
                    if (entry != null)
                    {
                        if (entry.Guid.HasValue)
                        {
                            if (entry.Type == ADEntryVisual.SpecialisedADEntryType.ADGroup || entry.Type == ADEntryVisual.SpecialisedADEntryType.UnifyGroup)
                            {
                                // The Guid is sent as a string, and the flag is true for AD groups
                                // and false for unify groups.
                                var result = _hierarchyProvider.UserGroup_SyncADGroup(entry.Guid.Value.ToString(),
                                    entry.Type == ADEntryVisual.SpecialisedADEntryType.ADGroup ? true : false);
                            }
                        }
                    }
                }
            }
        }

        public bool Button_StartSyncAll_CanExecute(object o)
        {
            return true;
        }

        /// <summary>
        /// Adds the picked user to the selected entry's UnifyGroupId and then reloads. Nothing
        /// happens if the dialog is cancelled.
        /// </summary>
        public void Button_AddUser_Execute()
        {
            var userSearchWindow = new SelectUserOrGroupWindow(_hierarchyProvider, SearchUserType.User);
            userSearchWindow.Owner = _window;
            var result = userSearchWindow.ShowDialog();
            if (result == true)
            {
                var newUser = userSearchWindow.SelectedUser;
                var createResult = _hierarchyProvider.UserGroup_UserAddToGroup(newUser.ID, _selectedADGroup.UnifyGroupId);
                getGroupsAndUsers();
            }
        }

        public bool Button_AddUser_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Does nothing without a selected user. Otherwise it removes that user's underlying User
        /// by ID from the selected group and reloads.
        /// </summary>
        public void Button_RemoveUser_Execute()
        {
            if (SelectedGroupUser != null)
            {
                var userToRemove = SelectedGroupUser.User;

                var createResult = _hierarchyProvider.UserGroup_UserRemoveFromGroup(userToRemove.ID, _selectedADGroup.UnifyGroupId);
                getGroupsAndUsers();
            }
        }

        public bool Button_RemoveUser_CanExecute()
        {
            return true;
        }

        #endregion ICommands_Execute

        /// <summary>
        /// Adds the entries to the displayed list only, without calling _hierarchyProvider;
        /// getGroupsAndUsers discards them on the next reload.
        /// </summary>
        public void AddNewADGroup(Principal[] groups)
        {
            foreach (var group in groups)
            {
                _aDGroups.Add(new ADEntryVisual(group));
            }
        }

        public void AddNewADGroup(Principal group)
        {
            _aDGroups.Add(new ADEntryVisual(group));
        }

        #region Ldap Query

        /// <summary>
        /// Tries each domain in _searchDomains in turn and stops at the first context where the
        /// distinguished name resolves to a group. GetMembers(true) also returns members of nested
        /// groups. If no domain has the group, the result is an empty list.
        /// </summary>
        private List<ADUserVisual> getADGroupMembers(string ADPath)
        {
            GroupPrincipal r = null;
            PrincipalContext pc = null;

            foreach (var ldapDomain in _searchDomains)
            {
                pc = new PrincipalContext(ContextType.Domain, ldapDomain);
                r = GroupPrincipal.FindByIdentity(pc, IdentityType.DistinguishedName, ADPath);
                if (r != null)
                {
                    break;
                }
            }

            var users = new List<ADUserVisual>();

            if (r != null)
            {
                var members = r.GetMembers(true);

                foreach (var member in members)
                {
                    users.Add(new ADUserVisual(member));
                }
                // The context and group are disposed only after the members have been read into
                // ADUserVisual objects.
                pc.Dispose();
                r.Dispose();
            }

            return users;
        }

        #endregion Ldap Query

        /// <summary>
        /// Resets every list and hides the user controls first, then adds entries in display order:
        /// "ALL" first, root group id 1 second, then each AD group from the provider. A user named
        /// "A" who appears in two groups is added to _allGroupUsers once.
        /// </summary>
        private void getGroupsAndUsers()
        {
            ADGroups = new ObservableCollection<ADEntryVisual>();
            GroupUsers = new List<ADUserVisual>();
            _owners = new List<ADUserVisual>();
            _allGroupUsers = new List<ADUserVisual>();
            UserAddRemoveVisible = Visibility.Hidden;

            _aDGroups.Add(new ADEntryVisual("ALL", ADEntryVisual.SpecialisedADEntryType.AllADGroup));

            // Blocks on the async provider call so the root group is loaded before the rest of the
            // list is built.
            var rootGroup = AsyncHelpers.RunSync(() => _hierarchyProvider.UserGroup_GetGroupsAndUsersByGroupIdAsync(1)).Result;
            ADEntryVisual rootGroupVisual = new ADEntryVisual(rootGroup);

            rootGroupVisual.Type = ADEntryVisual.SpecialisedADEntryType.RootGroup;

            _aDGroups.Add(rootGroupVisual);

            var adGroupsResult = _hierarchyProvider.UserGroup_GetADGroups();

            foreach (var newGroup in adGroupsResult.Groups)
            {
                var entry = new ADEntryVisual(newGroup);
                _aDGroups.Add(entry);

                foreach (var user in entry.Users)
                {
                    if (_allGroupUsers.FirstOrDefault(x => x.Name == user.Name) == null)
                    {
                        _allGroupUsers.Add(user);
                    }
                }
            }
        }
    }
}
