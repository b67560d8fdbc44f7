/*
 * Backs a WPF dialog for picking a user or group. The constructor wires three commands, binds an
 * initially empty list to a CollectionView and starts an asynchronous principal search. When the
 * search completes, its continuation fills the list, drops denied ids, can append a synthetic
 * Creator Owner group, and refreshes the view on the UI thread. Choosing an item enables OK, which
 * fetches the full user or group by id, stores it on the window and invokes CloseWindowOK through
 * the dispatcher. The add-external-user path reports a newly created user the same way. The owner
 * must assign CloseWindow and CloseWindowOK before any command runs, because they are invoked
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Forms.View;
using GroupDetails = Nornenia.API.GroupDetails;
using UserDetails = Nornenia.API.UserDetails;
using System.Windows;
using cyroRel.Forms.Controls.AddExternalUser;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Security = Nornenia.Security;
using System.Windows.Data;
using Nornenia.API;
using Nornenia.Unify.Common;
using cyroRel.Utils;
using PrincipalSource = Nornenia.API.PrincipalSource;
using PrincipalType = Nornenia.API.PrincipalType;
using PrincipalSearchOptions = Nornenia.API.PrincipalSearchOptions;
using UserDeletionState = Nornenia.API.UserDeletionState;
using UserType = cyroRel.API.Service.UserType;
using PrincipalSearchResult = Nornenia.API.PrincipalSearchResult;
using UnifyGroup = Nornenia.Unify.Common.UnifyGroup;

namespace cyroRel.Forms.ViewModel
{
    /// <summary>
    ///     ViewModel окна выбора пользователя или группы
    /// </summary>
    public class SelectUserOrGroupViewModel : BaseNotifyPropertyChanged
    {
        private readonly SelectUserOrGroupWindow _window;
        private readonly IHierarchyProvider _hierarchyProvider;
        readonly SearchUserType _searchType;
        private readonly int[] _deniedGroupIds;
        private readonly int[] _deniedUserIds;
        private readonly string _itemUri;
        private readonly bool _showCreatorOwner;

        /// <summary>
        /// View over _usersAndGroupsList, assigned once in the constructor; later loads change the
        /// list in place and call Refresh rather than replacing the view.
        /// </summary>
        private CollectionView _usersAndGroups;
        /// <summary>
        /// The same list instance lives for the whole view model, because the CollectionView wraps
        /// it.
        /// </summary>
        private readonly List<UserOrGroupVisual> _usersAndGroupsList;
        private UserOrGroupVisual _selectedUserOrGroup;

        /// <summary>
        /// Команда загружает выбранную группу или пользователя,
        /// устанавливает её в окне, после чего закрывает окно.
        /// </summary>
        public DelegateCommand Button_OK { get; }

        /// <summary>
        /// Команда закрывает окно, не устанавливая выбранного пользователя или группу
        /// </summary>
        public DelegateCommand Button_Cancel { get; }

        /// <summary>
        /// Команда открывает окно добавления внешнего пользователя
        /// </summary>
        public DelegateCommand Button_AddExternalUser { get; }

        /// <summary>
        /// Delegates supplied by the owner: CloseWindowOK runs after a selection has been stored on
        /// the window, and CloseWindow runs on cancel.
        /// </summary>
        public Action CloseWindow { get; set; }
        public Action CloseWindowOK { get; set; }

        /// <summary>
        /// Only a non-null DTO whose Type is User goes to the user lookup; every other selected
        /// item is looked up as a group.
        /// </summary>
        public void Button_OK_Execute()
        {
            var item = _selectedUserOrGroup.UserGroupDTO;
            if ((item != null) && (item.Type == UserType.User))
            {
                // The continuation may run off the UI thread, so the completion handlers close the
                // window through the dispatcher.
                _hierarchyProvider.UserGroup_GetUserByIdAsync(_selectedUserOrGroup.UserGroupDTO.Id)
                    .ContinueWith(t => HierarchyProvider_GetUserByIdCompleted(t.Result));
            }
            else
            {
                _hierarchyProvider.UserGroup_GetGroupByIdAsync(_selectedUserOrGroup.UserGroupDTO.Id)
                    .ContinueWith(t => HierarchyProvider_GetGroupByIdCompleted(t.Result));
            }
        }

        /// <summary>
        /// On failure or a null result nothing happens: the window stays open and OK can be pressed
        /// again.
        /// </summary>
        private void HierarchyProvider_GetGroupByIdCompleted(HierarchyProviderResult<UnifyGroup> e)
        {
            if (e.IsSuccess && e.Result != null)
            {
                // The group is stored before closing, so the owner can read SelectedGroup once
                // CloseWindowOK fires.
                _window.SelectedGroup = e.Result;
                Helper.CurrentDispatcher.Invoke(() => { CloseWindowOK.Invoke(); });
            }
        }

        private void HierarchyProvider_GetUserByIdCompleted(HierarchyProviderResult<UnifyUser> e)
        {
            if (e.IsSuccess && e.Result != null)
            {
                _window.SelectedUser = e.Result;
                Helper.CurrentDispatcher.Invoke(() => { CloseWindowOK.Invoke(); });
            }
        }

        /// <summary>
        /// The SelectedUserOrGroup setter calls RaiseCanExecuteChanged, so this check is re-run
        /// whenever the selection changes.
        /// </summary>
        public bool Button_OK_CanExecute()
        {
            return _selectedUserOrGroup != null; 
        }

        public void Button_Cancel_Execute()
        {
            Helper.CurrentDispatcher.Invoke(() => { CloseWindow.Invoke(); });
        }

        public bool Button_Cancel_CanExecute()
        {
            return true;
        }

        public void Button_AddExternalUser_Execute()
        {
            // Setting Owner ties the child window to the selection window, and ShowDialog blocks
            // until the child closes.
            var addExternalUserWindow = new AddExternalUserWindow(_itemUri) { Owner = _window };
            var result = addExternalUserWindow.ShowDialog();
            // GetValueOrDefault treats a null DialogResult as false, so both a confirmed result
            // and a non-null created user are needed before this window closes.
            if (result.GetValueOrDefault() && addExternalUserWindow.CreatedUser != null)
            {
                _window.SelectedUser = addExternalUserWindow.CreatedUser;
                Helper.CurrentDispatcher.Invoke(() => { CloseWindowOK.Invoke(); });
            }
        }

        public bool Button_AddExternalUser_CanExecute()
        {
            return true;
        }

        /// <summary>
        ///     Конструктор ViewModel для SelectUserOrGroupWindow
        /// </summary>
        /// <param name="window">окно-вызыватель</param>
        /// <param name="hierarchyProvider">hierarchyProvider</param>
        /// <param name="deniedUserIds">id-ы пользователей, которых нельзя показывать</param>
        /// <param name="deniedGroupIds">id-ы групп, которых нельзя показывать</param>
        /// <param name="searchType">показывать пользователей или группы</param>
        /// <param name="showCreatorOwner">показывать ли Creator Owner как группу </param>
        /// <param name="itemUri">показывать кнопку для добавления внешнего пользователя. Тут URL папки или файла в системе</param>
        /// <param name="includeDeleted">включать ли удалённых пользователей в поиск</param>
        public SelectUserOrGroupViewModel(SelectUserOrGroupWindow window, IHierarchyProvider hierarchyProvider, SearchUserType searchType, int[] deniedUserIds = null, int[] deniedGroupIds = null, string itemUri = null, bool showCreatorOwner = false, bool includeDeleted = true)
        {
            // Window and provider are required. The id arrays fall back to empty arrays, so the
            // Contains filters in UserGroup_ListCompleted never see null.
            _window = window ?? throw new ArgumentNullException("window");
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException("hierarchyProvider");
            _searchType = searchType;
            _deniedUserIds = deniedUserIds ?? new int[] { };
            _deniedGroupIds = deniedGroupIds ?? new int[] { };
            _itemUri = itemUri;
            _showCreatorOwner = showCreatorOwner;

            // 1. Инициализация команд интерфейса
            Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
            Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
            Button_AddExternalUser = new DelegateCommand(Button_AddExternalUser_Execute, Button_AddExternalUser_CanExecute);

            // 2. Инициализация источника данных для отображения 
            _usersAndGroupsList = new List<UserOrGroupVisual>();
            UsersAndGroups = new CollectionView(_usersAndGroupsList);
                        
            // The external-user button is shown only when an item URI is given and the provider
            // allows CreateExternalUser on it; this is checked once, synchronously, at
            // construction.
            if (!string.IsNullOrEmpty(_itemUri) && _hierarchyProvider.Security_IsAllowed(_itemUri, Security.FolderRights.CreateExternalUser))
            {
                Button_AddExternalUser_Visibility = Visibility.Visible;
            }
            else
            {
                Button_AddExternalUser_Visibility = Visibility.Collapsed;
            }
            // Users and groups are always both requested; the search type does not narrow this
            // query.
            var options = new PrincipalSearchOptions()
            {
                IncludeGroups = true,
                IncludeUsers = true,
            };
            // Passing includeDeleted false limits results to Active principals; otherwise
            // DeletedStates keeps its default.
            if (!includeDeleted)
            {
                options.DeletedStates = new List<UserDeletionState>()
                {
                    UserDeletionState.Active
                };
            }
            // The constructor returns before the list is loaded, so the view shows nothing until
            // the continuation calls Refresh.
            _hierarchyProvider.UserGroup_ListAsync(options)
                .ContinueWith(t => UserGroup_ListCompleted(t.Result));
        }

        private void UserGroup_ListCompleted(HierarchyProviderResult<PrincipalSearchResult> result)
        {
            // Clearing first means a failed search leaves an empty list instead of stale entries.
            _usersAndGroupsList.Clear();

            if (result.IsSuccess && result.Result != null)
            {
                // Users are added before groups, and Creator Owner comes last, which sets the
                // display order. For example, users 1, 2, 3 with deniedUserIds {2} yield entries 1
                // and 3.
                foreach (UserDetails user in result.Result.Users)
                {
                    if (!_deniedUserIds.Contains(user.Id))
                    {
                        _usersAndGroupsList.Add(new UserOrGroupVisual(user, true));
                    }
                }

                foreach (GroupDetails group in result.Result.Groups)
                {
                    if (!_deniedGroupIds.Contains(group.Id))
                    {
                        _usersAndGroupsList.Add(new UserOrGroupVisual(group, true));
                    }
                }

                // Id -1 marks Creator Owner, so putting -1 in deniedGroupIds suppresses it even
                // when showCreatorOwner is true.
                if (_showCreatorOwner && !_deniedGroupIds.Contains(-1))
                {
                    var creatorOwner = new GroupDetails()
                    {
                        Deleted = UserDeletionState.Active,
                        DisplayName = Localization.SelectUserOrGroup_CreatorOwner,
                        Id = -1,
                        Name = "Creator Owner",
                        Predefined = true,
                        PrincipalSource = PrincipalSource.cyroRel,
                        PrincipalType = PrincipalType.Group,
                    };

                    _usersAndGroupsList.Add(new UserOrGroupVisual(creatorOwner, true));
                }
            }
            // The view is bound to the UI, so Refresh is marshalled to the UI thread from the
            // continuation's thread.
            DispatcherHelper.InvokeUi(() => { UsersAndGroups.Refresh(); });
        }

        /// <summary>
        /// Raises change notification so a binding picks up the view assigned in the constructor.
        /// </summary>
        public CollectionView UsersAndGroups
        {
            get
            {
                return _usersAndGroups;
            }
            set
            {
                _usersAndGroups = value;
                RaisePropertyChanged("UsersAndGroups");
            }
        }

        public UserOrGroupVisual SelectedUserOrGroup
        {
            get
            {
                return _selectedUserOrGroup;
            }
            set
            {
                // The field is written before RaiseCanExecuteChanged, so Button_OK_CanExecute sees
                // the new value.
                _selectedUserOrGroup = value;
                Button_OK.RaiseCanExecuteChanged();
                RaisePropertyChanged("SelectedUserOrGroup");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; it is set only in the constructor,
        /// before the view binds to it.
        /// </summary>
        public Visibility Button_AddExternalUser_Visibility
        {
            get;
            set;
        }
    }
}
