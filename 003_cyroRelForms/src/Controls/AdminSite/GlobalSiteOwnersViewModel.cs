/*
 * Backs a window that either creates a global site or edits an existing one's owners, name,
 * storage scheme, retention and settings. When the window becomes visible,
 * IsVisibleChangedCommand_Execute loads data on a background task and routes collection changes
 * through Helper.CurrentDispatcher. For a new site it loads only the repository list; for an edit
 * it also loads the groups, user details, storage schemes, the site record and a settings
 * provider. The Add and Remove commands edit the Owners list. The OK command checks that the name
 * is unique, then CreateSite or ModifySite copies the view-model state into the shared _globalSite
 * and sends it through _hierarchyProvider. IsValid, which the IDataErrorInfo indexer sets, and
 * Loading together enable the OK button, and the CloseWindow and CloseWindowOK delegates must be
 * assigned before any load or save path ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.API.Service;
using cyroRel.Forms.View;
using cyroRel.Forms.ViewModel;
using cyroRel.API;
using Nornenia.API;
using Nornenia.Unify.Common;
using cyroRel.Archive_copy.API;
using Nornenia.Unify.CommonItemURI;
using static Nornenia.Unify.Common.ServerSettings;
using cyroRel.Resources;
using UserDetails = Nornenia.API.UserDetails;
using ArchiveOptions = Nornenia.Unify.Common.ServerSettings.ArchiveOptions;
using Localization = cyroRel.Resources.Localization;
using StorageSchemeInfo = cyroRel.Archive_copy.API.StorageSchemeInfo;

namespace cyroRel.Forms.Controls.AdminSite
{
    /// <summary>
    /// View model for the global site owners dialog; one instance serves a single create or modify
    /// session, chosen by the action type given to the constructor.
    /// </summary>
    public class GlobalSiteOwnersViewModel : ViewModelBase, IDataErrorInfo, IDisposable
    {
        /// <summary>
        /// Used as the owner of every message box and of the user or group picker, and walked by
        /// the settings name collector when a site is modified.
        /// </summary>
        private GlobalSiteOwnersWindow _window;
        /// <summary>
        /// Fixed at construction. It decides which load path and which save path run, whether the
        /// last owner can be removed, whether the storage warning shows and whether the repository
        /// can be changed.
        /// </summary>
        private GlobalSiteOwnersActionType _actionType;
        /// <summary>
        /// The record that is sent to the server. It stays null until the visibility load creates
        /// or fetches it, so the OK path relies on that load having run first.
        /// </summary>
        private GlobalSite _globalSite;

        /// <summary>
        /// Provides ability to return the resulting ItemUri from DataContext binding
        /// </summary>
        public string ItemUri { get; private set; }

        /// <summary>
        /// CloseWindow is called on load failures and on Cancel, and CloseWindowOK only after a
        /// successful create or modify; both are invoked without a null check.
        /// </summary>
        public Action CloseWindow { get; set; }
        public Action CloseWindowOK { get; set; }
        public DelegateCommand Button_Add { get; set; }
        public DelegateCommand Button_Remove { get; set; }
        public DelegateCommand Button_OK { get; set; }
        public DelegateCommand Button_Cancel { get; set; }
        public ICommand IsVisibleChangedCommand { get; set; }

        /// <summary>
        /// Set by the indexer on every validation pass and reset to true before loading; together
        /// with Loading it decides whether OK is enabled.
        /// </summary>
        private bool _isValid;
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                // SetProperty returns true only when the value changes, so the OK button is
                // re-queried only on an actual transition.
                if (SetProperty(ref _isValid, value))
                {
                    // Button_OK must already exist here, which holds because the constructor
                    // creates the commands before any binding can set this property.
                    Button_OK.RaiseCanExecuteChanged();
                }
            }
        }

        private string _siteName;
        public string SiteName
        {
            get
            {
                return _siteName;
            }
            set
            {
                SetProperty(ref _siteName, value);
            }
        }

        /// <summary>
        /// Holds groups and users side by side; a loaded edit lists all groups first, then all
        /// users in the order the server returned them.
        /// </summary>
        private ObservableCollection<UserOrGroupVisual> _owners = new ObservableCollection<UserOrGroupVisual>();
        public ObservableCollection<UserOrGroupVisual> Owners
        {
            get
            {
                return _owners;
            }
            set
            {
                SetProperty(ref _owners, value);
            }
        }

        private UserOrGroupVisual _selectedOwner;
        public UserOrGroupVisual SelectedOwner
        {
            get
            {
                return _selectedOwner;
            }
            set
            {
                // Remove's availability depends on having a selection, so a change of selection
                // has to re-query that command.
                if (SetProperty(ref _selectedOwner, value))
                {
                    Button_Remove.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The storage warning is shown only when an existing site is edited and is collapsed for a
        /// new one.
        /// </summary>
        public Visibility StorageWarningVisibility
        {
            get
            {
                if (_actionType == GlobalSiteOwnersActionType.ModifySite)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        private ObservableCollection<StorageSchemeInfo> _availableSchemas = new ObservableCollection<StorageSchemeInfo>();

        /// <summary>
        /// Storage schemes available for selection
        /// </summary>
        public ObservableCollection<StorageSchemeInfo> AvailableSchemas
        {
            get
            {
                return _availableSchemas;
            }
            set
            {
                SetProperty(ref _availableSchemas, value);
            }
        }

        private StorageSchemeInfo _selectedSchema;

        /// <summary>
        /// Selected storage schema
        /// </summary>
        public StorageSchemeInfo SelectedSchema
        {
            get
            {
                return _selectedSchema;
            }
            set
            {
                SetProperty(ref _selectedSchema, value);
            }
        }

        /// <summary>
        /// Starts at -1 and is read only when StorageRetention is Custom; loading an edit
        /// overwrites it with the stored month count only in that case.
        /// </summary>
        private int _storageRetentionMonths = -1;

        /// <summary>
        /// Amount of months for custom storage retention
        /// </summary>
        public int StorageRetentionMonths
        {
            get
            {
                return _storageRetentionMonths;
            }
            set
            {
                SetProperty(ref _storageRetentionMonths, value);
            }
        }
        
        /// <summary>
        /// Maps to Options.RetentionTimeMonth on load and save: UseStorageScheme matches null,
        /// Forever matches -1 and Custom matches the month count held in StorageRetentionMonths.
        /// </summary>
        private GlobalSiteOwnersStorageRetention _storageRetention;

        /// <summary>
        /// Global site storage reteition policy
        /// </summary>
        public GlobalSiteOwnersStorageRetention StorageRetention
        {
            get
            {
                return _storageRetention;
            }
            set
            {
                SetProperty(ref _storageRetention, value);
            }
        }

        private ObservableCollection<string> _availableRepositories = new ObservableCollection<string>();

        /// <summary>
        /// Repositories available for selection
        /// </summary>
        public ObservableCollection<string> AvailableRepositories
        {
            get
            {
                return _availableRepositories;
            }
            set
            {
                SetProperty(ref _availableRepositories, value);
            }
        }

        private string _selectedRepository;

        /// <summary>
        /// Selected repository
        /// </summary>
        public string SelectedRepository
        {
            get
            {
                return _selectedRepository;
            }
            set
            {
                SetProperty(ref _selectedRepository, value);
            }
        }

        /// <summary>
        /// Repository selection enabled (depends on new/modify selected action)
        /// </summary>
        public bool RepositorySelectionEnabled
        {
            get
            {
                // The repository of an existing site cannot be changed, and ModifySite never
                // writes Repository.
                return _actionType != GlobalSiteOwnersActionType.ModifySite;
            }
        }

        /// <summary>
        /// Owns the provider it holds: replacing or clearing it disposes the old instance.
        /// </summary>
        private SettingsProvider? _settingsProvider;
        public SettingsProvider? SettingsProvider
        {
            get => _settingsProvider;
            set
            {
                // The old reference is captured before SetProperty overwrites the field, so it can
                // still be disposed after the swap.
                var previous = _settingsProvider;
                SetProperty(ref _settingsProvider, value);

                // Clean-up old one, don't destroy the new one
                if (!ReferenceEquals(previous, value))
                {
                    previous?.Dispose();
                }
            }
        }

        /// <summary>
        /// Starts true so OK stays disabled until the visibility load calls SetLoading(false).
        /// </summary>
        private bool _loading = true;

        /// <summary>
        /// Window is in a data-loading state
        /// </summary>
        public bool Loading
        {
            get => _loading;
            set
            {
                if (SetProperty(ref _loading, value))
                {
                    Button_OK.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Current user is Tenant or Root admin
        /// </summary>
        public bool IsTenantOrRoot => _hierarchyProvider.IsTenantAdmin || _hierarchyProvider.IsRootAdmin;

        /// <summary>
        /// itemUri identifies the site to edit and is needed for ModifySite; for NewSite it may be
        /// null and is replaced with the created site's URI on success.
        /// </summary>
        public GlobalSiteOwnersViewModel(GlobalSiteOwnersActionType actionType, GlobalSiteOwnersWindow window, string itemUri = null)
        {
            _actionType = actionType;
            _window = window;
            this.ItemUri = itemUri;

            // All commands are built here so that the IsValid, Loading and SelectedOwner setters
            // can call RaiseCanExecuteChanged on them.
            this.Button_Add = new DelegateCommand(this.Button_Add_Execute, this.Button_Add_CanExecute);
            this.Button_Remove = new DelegateCommand(this.Button_Remove_Execute, this.Button_Remove_CanExecute);
            this.Button_OK = new DelegateCommand(this.Button_OK_Execute, this.Button_OK_CanExecute);
            this.Button_Cancel = new DelegateCommand(this.Button_Cancel_Execute, this.Button_Cancel_CanExecute);
            this.IsVisibleChangedCommand = new DelegateCommand<object>(this.IsVisibleChangedCommand_Execute);
        }

        /// <summary>
        /// Clearing the property runs its setter, which disposes the current settings provider.
        /// </summary>
        public void Dispose()
        {
            SettingsProvider = null;
        }

        /// <summary>
        /// Receives the new visibility value from the view; only a change to Visible starts a load,
        /// and each such change runs the whole load again.
        /// </summary>
        public void IsVisibleChangedCommand_Execute(object p)
        {
            if ((Visibility)p == Visibility.Visible)
            {
                // The load runs on a thread-pool task; UI collection edits and message boxes go
                // through Helper.CurrentDispatcher.Invoke.
                Task.Run(async () =>
                {
                    SetLoading(true);

                    // Fetch statically bound data
                    var repositories = _hierarchyProvider.GetSiteItemsSync().BySiteTypes(HierarchySiteType.Storage);
                    // Repositories are offered by WebDavName, and the same list is reused at the
                    // end of an edit load to preselect the site's own repository; the first entry
                    // is the default.
                    AvailableRepositories = new ObservableCollection<string>(repositories.Select(s => s.WebDavName));
                    if (AvailableRepositories.Count > 0)
                    {
                        SelectedRepository = AvailableRepositories.First();
                    }

                    // Fetch site details if required
                    // Needs to be sequential!
                    IsValid = true;
                    // A new site needs no server reads; it starts with an empty GlobalSite marked
                    // as GLOBALSITE.
                    if (_actionType == GlobalSiteOwnersActionType.NewSite)                  // creating new global site
                    {
                        _globalSite = new GlobalSite();
                        _globalSite.Site = HierarchyPropertiesGlobalSiteType.GLOBALSITE;
                        // Prefills the name by filling the current user's name into a localized
                        // hint format; the name part is null if no current user is returned.
                        SiteName = string.Format(Localization.GlobalSiteOwners_Hint_SiteName, _hierarchyProvider.GetCurrentUserSync()?.Name);
                        // A placeholder provider is set for a new site, so no real settings are
                        // read at this point.
                        SettingsProvider = new DummySettingsProvider();
                    }
                    else if (_actionType == GlobalSiteOwnersActionType.ModifySite)         // modifying site owner
                    {
                        HierarchyProviderResult<List<UnifyUser>>? users;
                        HierarchyProviderResult<List<UnifyGroup>>? groups;
                        HierarchyProviderResult<List<UserDetails>> usersDetails;
                        HierarchyProviderResult<GlobalSite>? gs;

                        // Each fetch below is awaited in turn, and a null, failed or empty result
                        // aborts the load.
                        users = await _hierarchyProvider.GlobalSite_GetUsersAsync(ItemUri);
                        if (users == null || users.IsFailure || users.Result == null)
                        {
                            // On failure the error is shown and the window closed on the UI
                            // thread, then the task returns without SetLoading(false), so Loading
                            // stays true.
                            Helper.CurrentDispatcher.Invoke(() =>
                            {
                                CommonService.MessageBoxHelper.ShowFailure(_window, Localization.GlobalSiteOwners_Error_ReadSiteItem);
                                CloseWindow();
                            });
                            return;
                        }

                        groups = await _hierarchyProvider.GlobalSite_GetGroupsAsync(ItemUri);
                        if (groups == null || groups.IsFailure || groups.Result == null)
                        {
                            Helper.CurrentDispatcher.Invoke(() =>
                            {
                                CommonService.MessageBoxHelper.ShowFailure(_window, Localization.GlobalSiteOwners_Error_ReadSiteItem);
                                CloseWindow();
                            });
                            return;
                        }

                        // Owners is cleared before refilling, so a repeated visibility load does
                        // not duplicate entries; groups are added before users.
                        Helper.CurrentDispatcher.Invoke(() => Owners.Clear());
                        foreach (UnifyGroup group in groups.Result)
                            Helper.CurrentDispatcher.Invoke(() => Owners.Add(new UserOrGroupVisual(group)));

                        usersDetails = await _hierarchyProvider.GlobalSite_GetUsersDetailsAsync(ItemUri);
                        if (usersDetails == null || usersDetails.IsFailure || usersDetails.Result == null)
                        {
                            Helper.CurrentDispatcher.Invoke(() =>
                            {
                                CommonService.MessageBoxHelper.ShowFailure(_window, Localization.GlobalSiteOwners_Error_ReadSiteItem);
                                CloseWindow();
                            });
                            return;
                        }
                        foreach (UserDetails user in usersDetails.Result)
                            Helper.CurrentDispatcher.Invoke(() => Owners.Add(new UserOrGroupVisual(user, false)));

                        var storageSchemes = await _hierarchyProvider.Document_ListStorageSchemes(ItemUri);
                        // An empty scheme list counts as a failure, the same as a failed call.
                        if (storageSchemes == null || storageSchemes.IsFailure || storageSchemes.Result == null || storageSchemes.Result.Count == 0)
                        {
                            Helper.CurrentDispatcher.Invoke(() =>
                            {
                                CommonService.MessageBoxHelper.ShowFailure(_window, Localization.GlobalSiteOwners_Error_RetrieveSchemes);
                                CloseWindow();
                            });
                            return;
                        }

                        foreach (StorageSchemeInfo scheme in storageSchemes.Result)
                        {
                            Helper.CurrentDispatcher.Invoke(() =>
                            {
                                // Contains skips schemes that are already listed, so a reload does
                                // not add duplicates to AvailableSchemas.
                                if (!AvailableSchemas.Contains(scheme))
                                    AvailableSchemas.Add(scheme);
                            });
                        }

                        gs = await _hierarchyProvider.GlobalSite_GetAsync(ItemUri);
                        if (gs == null || gs.IsFailure || gs.Result == null)
                        {
                            Helper.CurrentDispatcher.Invoke(() =>
                            {
                                CommonService.MessageBoxHelper.ShowFailure(_window, Localization.GlobalSiteOwners_Error_RetrieveGlobalSite);
                                CloseWindow();
                            });
                            return;
                        }
                        // From here on _globalSite is the server's record, and ModifySite changes
                        // it in place.
                        _globalSite = gs.Result;

                        // Use the actual name as stored in Config (all queries by Siteitem.ItemUri are case insensitive)
                        SiteName = _globalSite.Name;

                        try
                        {
                            // Built with initialize: false and then awaited with InitializeAsync.
                            // The settings names are collected from the window's tree on the UI
                            // thread, and the hierarchy and site ids are parsed from ItemUri.
                            SettingsProvider = new SettingsProvider(_hierarchyProvider, SettingsLevel.Site, Helper.CurrentDispatcher.Invoke(() => Settings.SettingsNameCollector.FromTree(_window)), ItemUri.ToItemURIOrDefault().GetHierarchyIdOriginal(), ItemUri.ToItemURIOrDefault().GetSiteIdOriginal(), 0, ItemUri, initialize: false);
                            await SettingsProvider.InitializeAsync();
                        }
                        catch (Exception ex)
                        {
                            // A settings failure only shows its message; the rest of the load
                            // still runs, and ModifySite saves the provider only if it reports
                            // IsDirty.
                            Helper.CurrentDispatcher.Invoke(() =>
                            {
                                CommonService.MessageBoxHelper.ShowFailure(_window, ex.Message);
                            });
                        }

                        // Options is created if missing so that the scheme and retention presets
                        // below can read it.
                        if (_globalSite.Options == null)
                        {
                            _globalSite.Options = new ArchiveOptions();
                        }

                        // Preset retention values
                        SelectedSchema = AvailableSchemas.FirstOrDefault(s => s.Id == _globalSite.Options.StorageScheme);
                        // Example: a stored RetentionTimeMonth of 24 selects Custom and sets
                        // StorageRetentionMonths to 24, -1 selects Forever and null selects
                        // UseStorageScheme.
                        if (_globalSite.Options.RetentionTimeMonth == null)
                        {
                            StorageRetention = GlobalSiteOwnersStorageRetention.UseStorageScheme;
                        }
                        else if (_globalSite.Options.RetentionTimeMonth == -1)
                        {
                            StorageRetention = GlobalSiteOwnersStorageRetention.Forever;
                        }
                        else
                        {
                            StorageRetention = GlobalSiteOwnersStorageRetention.Custom;
                            StorageRetentionMonths = _globalSite.Options.RetentionTimeMonth.Value;
                        }

                        // Preset repository to the repository where this global site is stored
                        SelectedRepository = repositories.ByWebDavName(_globalSite.Repository).WebDavName;
                    }
                    // Reached only when every step has succeeded; this is what enables OK for a
                    // loaded or new site.
                    SetLoading(false);
                });
            }
        }

        /// <summary>
        /// Loading raises a command requery, so it is set on the dispatcher thread even when called
        /// from a background task.
        /// </summary>
        private void SetLoading(bool isLoading)
        {
            Helper.CurrentDispatcher.Invoke
            (
                () => Loading = isLoading
            );
        }

        /// <summary>
        /// Opens the user or group picker as a modal child of the window and adds the chosen
        /// principal to Owners.
        /// </summary>
        public void Button_Add_Execute()
        {
            int[]? existingUserIds;
            int[]? existingGroupIds;
            SelectUserOrGroupWindow dialog;
            bool dialogResult;
            UserOrGroupVisual? userOrGroup;

            // The ids of owners already listed are passed to the picker; users are matched by
            // UserDetails.Id and groups by UnifyGroup.ID.
            existingUserIds = Owners.Where(x => x.UserDetails != null).Select(x => x.UserDetails!.Id).ToArray();
            existingGroupIds = Owners.Where(x => x.UnifyGroup != null).Select(x => x.UnifyGroup!.ID).ToArray();
            dialog = new SelectUserOrGroupWindow(_hierarchyProvider, SearchUserType.User | SearchUserType.AnyGroup
                , existingUserIds, existingGroupIds, ItemUri);
            dialog.Owner = _window;
            // A null dialog result is treated as cancel.
            dialogResult = dialog.ShowDialog() ?? false;
            if (dialogResult)
            {
                userOrGroup = null;
                // If the picker returns both a user and a group, the user wins; if it returns
                // neither, nothing is added.
                if (dialog.SelectedUser != null)
                {
                    userOrGroup = new UserOrGroupVisual(dialog.SelectedUser);
                }
                else if (dialog.SelectedGroup != null)
                {
                    userOrGroup = new UserOrGroupVisual(dialog.SelectedGroup);
                }
                if (userOrGroup != null)
                {
                    Owners.Add(userOrGroup);
                    // Selecting the new entry makes it the target of Remove and re-queries that
                    // command through the SelectedOwner setter.
                    SelectedOwner = userOrGroup;
                }
            }
        }

        public bool Button_Add_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Removes the selected owner and then selects the first remaining one, or null if none is
        /// left.
        /// </summary>
        public void Button_Remove_Execute()
        {
            _owners.Remove(_selectedOwner!);
            SelectedOwner = _owners.FirstOrDefault();
            // Raised again because the owner count changed even when the selection stayed the
            // same, and the count affects the last-owner rule.
            Button_Remove.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Example: when editing a site with one owner left, this returns false; a new site can
        /// have all of its owners removed.
        /// </summary>
        public bool Button_Remove_CanExecute()
        {
            if
            (
                _selectedOwner != null
                && _owners != null
            )
            {
                if (_actionType == GlobalSiteOwnersActionType.ModifySite
                    && _owners.Count == 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks that the name is unique and then creates or modifies the site in the background,
        /// asking the user whether to take the server's recommended name when the entered name is
        /// taken.
        /// </summary>
        public void Button_OK_Execute()
        {
            // Loading is set before the task starts, so OK is disabled at once and cannot be
            // triggered twice while the request runs.
            SetLoading(true);

            Task.Run(async () =>
            {
                // Turns the selected repository's WebDavName back into its ItemUri; the new-site
                // name check runs against that repository.
                string repoUri = HierarchyProviderExtensions.ByWebDavName(_hierarchyProvider.GetSiteItemsSync().BySiteTypes([HierarchySiteType.Storage]), _selectedRepository!).ItemUri!;

                switch (_actionType)
                {
                    case GlobalSiteOwnersActionType.NewSite:
                        // Checks the name under the chosen repository; a failed check shows an
                        // error and turns Loading off again so the user can retry.
                        HierarchyProviderResult<NameUnique>? validation = await _hierarchyProvider.Element_ValidateNameForCreateAsync(SiteName!, repoUri, 0);

                        if (validation.IsFailure)
                        {
                            CommonService.MessageBoxHelper.ShowFailure(_window, Localization.GlobalSiteOwners_Error_CheckUniqueName);
                            SetLoading(false);
                            return;
                        }

                        // A null result means the name is free and the entered SiteName is used.
                        if (validation.Result == null)
                        {
                            await CreateSite();
                        }
                        else if (CommonService.MessageBoxHelper.QueryYesNo(_window, string.Format(Localization.GlobalSiteOwners_SiteNameExists, _siteName, validation.Result!.RecommendedName)))
                        {
                            // The user accepted the recommended name, which overrides SiteName for
                            // this attempt only.
                            await CreateSite(validation.Result!.RecommendedName);
                        }
                        else
                        {
                            SetLoading(false);
                            return;
                        }

                        break;
                    case GlobalSiteOwnersActionType.ModifySite:
                        // For an edit, the name is checked against the existing site's ItemUri
                        // rather than a repository.
                        HierarchyProviderResult<NameUnique>? validation2 = await _hierarchyProvider.Element_ValidateNameForUpdateAsync(SiteName!, ItemUri!);

                        if (validation2.IsFailure)
                        {
                            CommonService.MessageBoxHelper.ShowFailure(_window, Localization.GlobalSiteOwners_Error_CheckUniqueName);
                            SetLoading(false);
                            return;
                        }

                        // A match that is the site itself, compared without regard to case, is not
                        // a conflict, so keeping or recasing the current name goes straight to
                        // ModifySite.
                        if (validation2.Result == null || string.Equals(validation2.Result.FoundItemUri, _globalSite.ItemUri, StringComparison.InvariantCultureIgnoreCase))
                        {
                            await ModifySite();
                        }
                        else if (CommonService.MessageBoxHelper.QueryYesNo(_window, string.Format(Localization.GlobalSiteOwners_SiteNameExists, _siteName, validation2.Result!.RecommendedName)))
                        {
                            await ModifySite(validation2.Result!.RecommendedName);
                        }
                        else
                        {
                            // Declining the recommended name only turns Loading off and leaves the
                            // dialog open with its values unchanged.
                            SetLoading(false);
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Actually create the site
        /// </summary>
        /// <param name="overrideName">If specified will use specific name not from ViewModel.SiteName</param>
        /// <returns></returns>
        private async Task CreateSite(string? overrideName = null)
        {
            // Receives the new site's ItemUri; an empty string counts as a failure just like
            // IsFailure.
            HierarchyProviderResult<string> result;

            if (overrideName != null)
            {
                _globalSite.Name = overrideName;
            }
            else
            {
                _globalSite.Name = _siteName;
            }
            // Only a new site records its repository; ModifySite leaves Repository as it was
            // loaded.
            _globalSite.Repository = _selectedRepository;

            // Groups and users are split out of the mixed Owners list by which of UnifyGroup and
            // UnifyUser is set.
            _globalSite.Groups = _owners.Where(x => x.UnifyGroup != null).Select(x => x.UnifyGroup!).ToList();
            _globalSite.Users = _owners.Where(x => x.UnifyUser != null).Select(x => x.UnifyUser!).ToList();
            // UserDetails is derived from the same UnifyUser entries, so Users and UserDetails
            // list the same people.
            _globalSite.UserDetails = _owners.Where(x => x.UnifyUser != null).Select(x => x.UnifyUser!.ToUserDetails()).ToList();

            // A fresh options object is built; with UseStorageScheme, RetentionTimeMonth is not
            // assigned, and no scheme is set when none is selected.
            ArchiveOptions options = new ArchiveOptions();
            if (_selectedSchema != null)
            {
                options.StorageScheme = _selectedSchema!.Id;
            }
            if (_storageRetention == GlobalSiteOwnersStorageRetention.Custom)
            {
                options.RetentionTimeMonth = _storageRetentionMonths;
            }
            else if (_storageRetention == GlobalSiteOwnersStorageRetention.Forever)
            {
                options.RetentionTimeMonth = -1;
            }
            _globalSite.Options = options;

            result = await _hierarchyProvider.GlobalSite_CreateAsync(_globalSite);

            if (result.IsFailure || string.IsNullOrEmpty(result.Result))
            {
                CommonService.MessageBoxHelper.ShowFailure(_window, Localization.GlobalSiteOwners_Error_CreateSite);
                // Allow re-attempt in the same instance
                _globalSite = new GlobalSite();
                // The type is set again because the new GlobalSite replaces the one that carried
                // the GLOBALSITE marker, so the next OK starts clean.
                _globalSite.Site = HierarchyPropertiesGlobalSiteType.GLOBALSITE;
                SetLoading(false);
            }
            else
            {
                // Exposes the created site's URI through ItemUri for the caller once the window
                // closes.
                ItemUri = result.Result;

                Helper.CurrentDispatcher.Invoke(() =>
                {
                    CloseWindowOK();
                });
            }
        }

        /// <summary>
        /// Actually modifies the site
        /// </summary>
        /// <param name="overrideName">If specified will use specific name not from ViewModel.SiteName</param>
        /// <returns></returns>
        private async Task ModifySite(string? overrideName = null)
        {
            // Changes the loaded record in place, keeping fields this dialog does not edit, such
            // as Repository and ItemUri.
            HierarchyProviderResult result;

            if (overrideName != null)
            {
                _globalSite.Name = overrideName;
            }
            else
            {
                _globalSite.Name = _siteName;
            }

            _globalSite.Groups = _owners.Where(x => x.UnifyGroup != null).Select(x => x.UnifyGroup!).ToList();
            _globalSite.Users = _owners.Where(x => x.UnifyUser != null).Select(x => x.UnifyUser!).ToList();

            // Options is created again here in case the record reached this point without one.
            if (_globalSite.Options == null)
            {
                _globalSite.Options = new ArchiveOptions();
            }
            if (_selectedSchema != null)
            {
                _globalSite.Options.StorageScheme = _selectedSchema!.Id;
            }
            // Unlike CreateSite, UseStorageScheme explicitly clears RetentionTimeMonth to null, so
            // a retention stored earlier is removed.
            if (_storageRetention == GlobalSiteOwnersStorageRetention.UseStorageScheme)
            {
                _globalSite.Options.RetentionTimeMonth = null;
            }
            else if (_storageRetention == GlobalSiteOwnersStorageRetention.Custom)
            {
                _globalSite.Options.RetentionTimeMonth = _storageRetentionMonths;
            }
            else if (_storageRetention == GlobalSiteOwnersStorageRetention.Forever)
            {
                _globalSite.Options.RetentionTimeMonth = -1;
            }

            result = await _hierarchyProvider.GlobalSite_ModifyAsync(_globalSite);

            if (result.IsFailure)
            {
                CommonService.MessageBoxHelper.ShowFailure(_window, Localization.GlobalSiteOwners_Error_ModifySite);
                SetLoading(false);
            }
            else
            {
                // ItemUri takes the record's own URI, which may differ in case from the one passed
                // to the constructor.
                ItemUri = _globalSite.ItemUri;

                // Settings are saved only after the site modify succeeds and only when changed; a
                // failed modify leaves them unsaved.
                if (_settingsProvider != null && _settingsProvider.IsDirty)
                {
                    await _settingsProvider.Save();
                }

                Helper.CurrentDispatcher.Invoke(() =>
                {
                    CloseWindowOK();
                });
            }
        }

        /// <summary>
        /// OK is enabled only while the name passes validation and no load or save is running.
        /// </summary>
        public bool Button_OK_CanExecute()
        {
            return IsValid && !Loading;
        }

        /// <summary>
        /// Closes the window without saving; any settings edits are dropped when the provider is
        /// disposed.
        /// </summary>
        public void Button_Cancel_Execute()
        {
            CloseWindow();
        }

        public bool Button_Cancel_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Marked obsolete as an error, so any code reference fails to compile; validation runs
        /// through the indexer.
        /// </summary>
        [Obsolete("Not used in WPF!", true)]
        public string? Error => null;
        /// <summary>
        /// Validates one bound property by name; only SiteName has rules, which reject blank names
        /// and names that are not valid folder names.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // An empty string means the value is valid, and IDataErrorInfo bindings read it
                // that way.
                string result = string.Empty;
                switch (columnName)
                {
                    case "SiteName":
                        if (string.IsNullOrWhiteSpace(SiteName))
                        {
                            result = Localization.ValidationError_FieldEmpty;
                        }
                        else if (!PathHelper.IsValidFolderName(SiteName))
                        {
                            result = Localization.ValidationError_InvalidFileNameChars;
                        }
                        break;
                }
                // Each call overwrites IsValid, so it reflects the column that was queried last;
                // for any column other than SiteName that result is valid.
                IsValid = result == string.Empty;
                return result;
            }
        }
    }
}
