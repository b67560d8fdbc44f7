/*
 * Backs a dialog that edits a folder template's target: its name, description, folder name, target
 * users and owners. LoadMaxLengths and LoadUsers fetch field limits and the user/group list from
 * the hierarchy provider. Both share the process-wide MemoryCache.Default with a two-minute
 * sliding expiry, and each shows a loading message for as long as it runs. Changing ShowDeleted
 * reloads users in the background, and rebuilding the available targets keeps the current
 * selections. Validation through the IDataErrorInfo indexer gates the create command, which only
 * invokes the CreateOrSave callback supplied by the host; derived classes must override
 * UpdateTemplate.
 */
using GongSolutions.Wpf.DragDrop;
using Infragistics.Windows.Controls;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Controls;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Data;
using cyroRel.Plugins.WPF.ProgressDialog;
using cyroRel.Resources;
using cyroRel.Templates.Abstractions;
using cyroRel.Utils;
using log4net;
using Nornenia.API;
using Nornenia.Unify.Common;
using Prism.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Nornenia.Server.REST.Models;
using GongSolutions.Wpf.DragDrop.Utilities;
using System.Diagnostics;
using Management.Editor.Models;
using static System.Net.WebRequestMethods;
using File = Nornenia.Server.REST.Models.File;
using cyroRel.Match;
using Curion.WPF.AttributeMasks;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    /// <summary>
    /// IDataErrorInfo is implemented so that WPF bindings query the indexer for per-field errors on
    /// TargetName and TargetFolderName.
    /// </summary>
    public class TemplateEditorViewModelBase : ViewModelBase, IDataErrorInfo
    {
        protected static ILog _log = LogManager.GetLogger(typeof(TemplateEditorViewModelBase));
        #region private properties
        /// <summary>
        /// MemoryCache.Default is one static instance, so limits and users loaded by one editor are
        /// reused by any other editor while the entries live.
        /// </summary>
        private ObjectCache Memcache { get; }
        private IHierarchyProvider Provider { get; }
        /// <summary>
        /// Names of the other templates, used only for the duplicate-name check; when null, no name
        /// counts as a duplicate.
        /// </summary>
        private string[] AllOtherTemplateNames { get; }
        /// <summary>
        /// Sliding expiration means every cache read within two minutes extends the entry's
        /// lifetime, so a frequently opened editor may keep stale limits.
        /// </summary>
        private static TimeSpan LIMITS_CACHE_TIME { get; } = TimeSpan.FromMinutes(2);
        private static TimeSpan USERS_CACHE_TIME { get; } = TimeSpan.FromMinutes(2);
        #endregion

        #region events and callbacks
        /// <summary>
        /// Set by the host; invoked by Button_Create only when validation passes, and nothing
        /// happens when it is null.
        /// </summary>
        public Action CreateOrSave { get; set; }
        public Action Cancel { get; set; }
        #endregion

        #region ctors
        /// <summary>
        /// Design-time constructor with sample data; the error flag on Obsolete stops code from
        /// calling it, and Provider and AllOtherTemplateNames stay unset.
        /// </summary>
        [Obsolete("Design time contructor", true)]
        public TemplateEditorViewModelBase()
        {
            Memcache = System.Runtime.Caching.MemoryCache.Default;

            TargetName = "target name";
            TargetDescription = "target description";
            TargetFolderName = "targetfolder name";
            IsExtendedVisible = true;

            var allTargets =
                new ObservableCollection<UserOrGroupVisual>
                {
                    new UserOrGroupVisual(new UserDetails { Id = 42 , DisplayName = "user42" },false),
                    new UserOrGroupVisual(new GroupDetails() { Id = 43 , DisplayName = "group43" },false)
                };
            AvailableTargets = allTargets;
            // Picks the sample user (index 0) as target user and the sample group (index 1) as
            // owner, so both selection fields show an entry in the designer.
            TargetUsers = new ObservableCollection<UserOrGroupVisual> { AvailableTargets[0] };
            TargetOwners = new ObservableCollection<UserOrGroupVisual> { AvailableTargets[1] };

            // Non-empty LoadingMessages make IsLoading true, so the loading overlay is visible at
            // design time.
            LoadingMessages.Add("Loading Message 1");
            LoadingMessages.Add("Loading Message 2");
        }

        protected TemplateEditorViewModelBase(IHierarchyProvider provider, string[] allOtherTemplateNames)
        {
            Memcache = System.Runtime.Caching.MemoryCache.Default;
            // The provider is required because both load methods call it on a cache miss; null
            // throws immediately.
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
            AllOtherTemplateNames = allOtherTemplateNames;
        }
        #endregion

        #region loading
        /// <summary>
        /// Reads limits from the "TemplateLimits" cache entry, or on a miss from the provider. A
        /// failed provider call yields an empty, uncached dictionary, so the next call tries again.
        /// The three known keys are moved into the MaxLength properties, with 0 when a key is
        /// absent.
        /// </summary>
        public async Task LoadMaxLengths()
        {
            string loadingMessage = cyroRel.Plugins.WPF.Localization.FolderTemplates_LoadingMaxLengths;

            try
            {
                DispatcherHelper.InvokeUi(() => LoadingMessages.Add(loadingMessage));
                // The short pause gives the UI thread time to render the message before the load
                // starts.
                await Task.Delay(TimeSpan.FromSeconds(0.25));     // wait for loading message to render
                string cacheKey = "TemplateLimits";
                var limits = Memcache.Get(cacheKey) as Dictionary<string, int>;
                if (limits == null)
                {
                    _log.Debug("loading folder template limits...");
                    var result = await Provider.GetFolderTemplateLimits();
                    if (result.OperationResult == HierarchyProviderOperationResult.Success)
                    {
                        // A successful call with a null result is cached as an empty dictionary,
                        // so for two minutes every field limit resolves to 0.
                        limits = result.Result ?? new Dictionary<string, int>();
                        _log.MyDebug(() => $"loaded limits {limits.Select(_ => $"{_.Key}={_.Value}").JoinNotNullOrEmpty(", ")}");
                        // MemoryCache.Add does not replace an entry another caller inserted first;
                        // the local dictionary is still used either way.
                        Memcache.Add(cacheKey, limits,
                            new CacheItemPolicy { SlidingExpiration = LIMITS_CACHE_TIME });
                    }
                    else
                        limits = new Dictionary<string, int>();
                }
                else
                    _log.MyDebug(() => $"using limits {limits.Select(_ => $"{_.Key}={_.Value}").JoinNotNullOrEmpty(", ")} from cache");

                //Workaround: Since target FolderTemplates do not have fixed limits, load the default ones from the folder template.
                int defaultLimit;
                // The copy is required because the Remove calls below would otherwise strip keys
                // from the cached dictionary, and later cache hits would find no limits.
                limits = new Dictionary<string, int>(limits);
                if (limits.TryGetValue("Name", out defaultLimit))
                {
                    limits.Remove("Name");
                    TargetNameMaxLength = defaultLimit;
                }
                else
                {
                    _log.Warn("Could not set TargetNameMaxLength: Key Name not found!");
                    // A missing key sets the limit to 0 rather than keeping a previous value.
                    TargetNameMaxLength = 0;
                }

                if (limits.TryGetValue("Description", out defaultLimit))
                {
                    limits.Remove("Description");
                    TargetDescriptionMaxLength = defaultLimit;
                }
                else
                {
                    _log.Warn("Could not set TargetDescriptionMaxLength: Key Description not found!");
                    TargetDescriptionMaxLength = 0;
                }

                if (limits.TryGetValue("TargetFolderName", out defaultLimit))
                {
                    limits.Remove("TargetFolderName");
                    TargetFolderNameMaxLength = defaultLimit;
                }
                else
                {
                    _log.Warn("Could not set TargetFolderNameMaxLength: Key TargetFolderName not found!");
                    TargetFolderNameMaxLength = 0;
                }

                // Example: {Name=50, Description=200, Foo=10} gives name 50, description 200,
                // folder name 0 with a warning, and then "Ignoring unknown limits: Foo=10".
                if (limits.Any())
                    _log.Warn($"Ignoring unknown limits: {limits.Select(_ => $"{_.Key}={_.Value}").JoinNotNullOrEmpty(", ")}");

            }
            finally
            {
                // Runs even when the provider throws, so IsLoading returns to false; the exception
                // still propagates to the caller.
                DispatcherHelper.InvokeUi(() => LoadingMessages.Remove(loadingMessage));
            }
        }

        #region users and groups
        /// <summary>
        /// Loads users and groups together under the "Users.Any" cache key and then rebuilds the
        /// selectable targets on the UI thread. Only a successful, non-null result is cached. On
        /// failure, cachedUsers stays null and the rebuilt list holds only the currently selected
        /// entries, as UNKNOWN placeholders.
        /// </summary>
        public async Task LoadUsers()
        {
            string loadingMessage = cyroRel.Plugins.WPF.Localization.FolderTemplates_LoadingUsers;

            try
            {
                DispatcherHelper.InvokeUi(() => LoadingMessages.Add(loadingMessage));
                await Task.Delay(TimeSpan.FromSeconds(0.25));     // wait for loading message to render
                string cacheKey = $"Users.Any";
                var cachedUsers = Memcache.Get(cacheKey) as PrincipalSearchResult;
                if (cachedUsers == null)
                {
                    _log.Debug($"loading users and groups...");
                    var principalRequest = new PrincipalSearchOptions
                    {
                        IncludeGroups = true,
                        IncludeUsers = true
                    };

                    var result = await Provider.UserGroup_ListAsync(principalRequest);
                    if (result.OperationResult == HierarchyProviderOperationResult.Success)
                        if (result.Result != null)
                        {
                            Memcache.Add(cacheKey, result.Result,
                                new CacheItemPolicy {SlidingExpiration = USERS_CACHE_TIME});
                            cachedUsers = result.Result;
                            _log.Debug($"loaded {cachedUsers.Users?.Count ?? 0} users and {cachedUsers.Groups?.Count ?? 0} groups");
                        }
                }
                else _log.Debug($"using {cachedUsers.Users?.Count ?? 0} users and {cachedUsers.Groups?.Count ?? 0} groups from cache");

                // A null ShowDeleted is treated as false, hiding deleted principals.
                DispatcherHelper.InvokeUi(() => UpdateAvailableTargetsUI(cachedUsers, ShowDeleted.GetValueOrDefault()));
            }
            finally
            {
                DispatcherHelper.InvokeUi(() => LoadingMessages.Remove(loadingMessage));
            }
        }

        /// <summary>
        /// Must run on the UI thread because it replaces collections bound to the view. Users come
        /// before groups in the unsorted list. When deleted principals are hidden, they are kept
        /// aside so that a selected deleted principal can still be shown with its real name.
        /// </summary>
        private void UpdateAvailableTargetsUI(PrincipalSearchResult cachedUsers, bool includeDeleted)
        {
            List<UserOrGroupVisual> available =
                (cachedUsers?.Users?.Select(a => new UserOrGroupVisual(a, false)) ?? Enumerable.Empty<UserOrGroupVisual>())
                    .Concat(cachedUsers?.Groups?.Select(a => new UserOrGroupVisual(a, false)) ?? Enumerable.Empty<UserOrGroupVisual>())
                    .ToList();
            List<UserOrGroupVisual> filteredAvailable;
            List<UserOrGroupVisual> filteredOutDeleted;
            if (includeDeleted)
            {
                // With deleted principals included, filteredOutDeleted is null, so any selected id
                // missing from the data gets the generic placeholder.
                filteredAvailable = available.ToList();
                filteredOutDeleted = null;
            }
            else
            {
                filteredAvailable = available.Where(a => !a.IsDeleted).ToList();
                filteredOutDeleted = available.Where(a => a.IsDeleted).ToList();
            }

            // The selected ids are captured before the properties are nulled below; a null
            // collection gives null here, and that selection is then not restored.
            List<MessageRecipientById> selectedUsers = TargetUsers?.Select(a => a.RecipientById).ToList();
            List<MessageRecipientById> selectedOwners = TargetOwners?.Select(a => a.RecipientById).ToList();

            if (selectedUsers?.Any() == true)
            {
                foreach (var id in selectedUsers)
                {
                    //At first add the currently selected users/groups to the data(Updated data might not contain users anymore -> not displayed in field)
                    if (!filteredAvailable.Any(a => id.Equals(a.RecipientById)))
                    {
                        filteredAvailable.Add(FindOrCreateAddMissingTarget(id, filteredOutDeleted));
                    }
                }
            }

            if (selectedOwners?.Any() == true)
            {
                foreach (var id in selectedOwners)
                {
                    //At first add the currently selected users/groups to the data(Updated data might not contain users anymore -> not displayed in field)
                    if (!filteredAvailable.Any(a => id.Equals(a.RecipientById)))
                    {
                        filteredAvailable.Add(FindOrCreateAddMissingTarget(id, filteredOutDeleted));
                    }
                }
            }

            //Workaround: In xaml BindingMode.OneTime was used to prevent clearing the TargetUser/TargetOwners SelectedItems. However this stopped the auto update of the shown values.
            //This hides and dereferences the bound values. Without this occasionally the UI renders the fields as empty.
            TargetUsers = null;
            TargetOwners = null;

            // The list is sorted by Name for display; the selections are then taken from the same
            // filteredAvailable items that AvailableTargets is built from.
            AvailableTargets = filteredAvailable.OrderBy(a => a.Name).ToObservableOrDefault();
            // If TargetUsers was null before the rebuild, it stays null afterwards; the same holds
            // for owners.
            if (selectedUsers != null)
                TargetUsers = GetSelected(filteredAvailable, selectedUsers).ToObservableOrDefault();
            if (selectedOwners != null)
                TargetOwners = GetSelected(filteredAvailable, selectedOwners).ToObservableOrDefault();
        }

        /// <summary>
        /// For Newer Item Versions assigned users/groups might still exist but were not included due to not being available in the Update Hub.
        /// In case we found it within the list of known deleted targets we add it with its name and as deleted to the list of available targets. Otherwise it will be added generically.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="deletedTargets"></param>
        /// <returns></returns>
        private UserOrGroupVisual FindOrCreateAddMissingTarget(MessageRecipientById id, List<UserOrGroupVisual> deletedTargets)
        {
            // Example: an id whose type prints as User with Id 7, not among the deleted targets,
            // becomes an entry named "UNKNOWN User #7".
            var existing = deletedTargets?.FirstOrDefault(a => a.RecipientById.Equals(id));
            return existing ?? new UserOrGroupVisual(id, $"UNKNOWN {id.Type} #{id.Id}");
        }

        /// <summary>
        /// The result keeps the order of all, not the order of the selection; a null selected list
        /// or a null all gives an empty sequence.
        /// </summary>
        private IEnumerable<UserOrGroupVisual> GetSelected(IEnumerable<UserOrGroupVisual> all, List<MessageRecipientById> selected) =>
            all?.Where(t => true == selected?.Contains(t.RecipientById)) ?? Array.Empty <UserOrGroupVisual>();
        #endregion
        #endregion

        #region IUpdateTemplate
        /// <summary>
        /// Base implementation always throws, so every concrete editor must override it; callers
        /// pass tryRun to request a trial run.
        /// </summary>
        public virtual bool UpdateTemplate(bool tryRun = false)
        {
            throw new NotImplementedException("Unexpected call tobase class");
        }
        #endregion

        #region viewmodel properties
        #region TargetName

        private string _targetName = string.Empty;

        public string TargetName
        {
            get => _targetName;
            set => SetProperty(ref _targetName, value, nameof(TargetName));
        }

        private int _targetNameMaxLength;
        /// <summary>
        /// Filled by LoadMaxLengths; 0 when the server sent no "Name" limit.
        /// </summary>
        public int TargetNameMaxLength
        {
            get => _targetNameMaxLength;
            set => SetProperty(ref _targetNameMaxLength, value, nameof(TargetNameMaxLength));
        }
        #endregion

        #region TargetDescription

        private string _targetDescription = string.Empty;

        public string TargetDescription
        {
            get => _targetDescription;
            set => SetProperty(ref _targetDescription, value, nameof(TargetDescription));
        }

        private int _targetDescriptionMaxLength;
        /// <summary>
        /// Filled from the "Description" limit, or 0 when absent.
        /// </summary>
        public int TargetDescriptionMaxLength
        {
            get => _targetDescriptionMaxLength;
            set => SetProperty(ref _targetDescriptionMaxLength, value, nameof(TargetDescriptionMaxLength));
        }
        #endregion

        #region IsExtendedVisible
        private bool _isExtendedVisible;
        public bool IsExtendedVisible
        {
            get => _isExtendedVisible;
            set => SetProperty(ref _isExtendedVisible, value, nameof(IsExtendedVisible));
        }
        #endregion

        #region ShowDeleted

        private bool? _showDeleted = false;
        /// <summary>
        /// Nullable so a three-state control can bind to it; null is treated like false when
        /// filtering.
        /// </summary>
        public bool? ShowDeleted
        {
            get => _showDeleted;
            set
            {
                // SetProperty returns true only on an actual change, so setting the same value
                // does not reload; the reload runs on the thread pool and usually only re-filters
                // cached users.
                if (SetProperty(ref _showDeleted, value, nameof(ShowDeleted)))
                    Task.Run(LoadUsers);
            }
        }
        #endregion

        #region TargetFolderName

        private string _targetFolderName = string.Empty;

        public string TargetFolderName
        {
            get => _targetFolderName;
            set => SetProperty(ref _targetFolderName, value, nameof(TargetFolderName));
        }

        private int _targetFolderNameMaxLength;
        /// <summary>
        /// Filled from the "TargetFolderName" limit, or 0 when absent.
        /// </summary>
        public int TargetFolderNameMaxLength
        {
            get => _targetFolderNameMaxLength;
            set => SetProperty(ref _targetFolderNameMaxLength, value, nameof(TargetFolderNameMaxLength));
        }
        #endregion

        #region AvailableTargets
        /// <summary>
        /// Starts empty and non-null but is replaced on every user reload.
        /// </summary>
        private ObservableCollection<UserOrGroupVisual> _availableTargets = new ObservableCollection<UserOrGroupVisual>();
        public ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get => _availableTargets;
            set => SetProperty(ref _availableTargets, value, nameof(AvailableTargets));
        }

        #endregion

        #region TargetUsers
        /// <summary>
        /// Can become null temporarily, or permanently after a rebuild, so readers must handle
        /// null.
        /// </summary>
        private ObservableCollection<UserOrGroupVisual> _targetUsers = new ObservableCollection<UserOrGroupVisual>();

        public ObservableCollection<UserOrGroupVisual> TargetUsers
        {
            get => _targetUsers;
            set => SetProperty(ref _targetUsers, value, nameof(TargetUsers));
        }
        #endregion

        #region TargetOwners
        private ObservableCollection<UserOrGroupVisual> _targetOwners = new ObservableCollection<UserOrGroupVisual>();

        public ObservableCollection<UserOrGroupVisual> TargetOwners
        {
            get => _targetOwners;
            set => SetProperty(ref _targetOwners, value, nameof(TargetOwners));
        }
        #endregion

        #region LoadingMessages
        /// <summary>
        /// Created lazily in the LoadingMessages getter so that the change handler is attached
        /// exactly once, including when the design-time constructor adds messages.
        /// </summary>
        private ObservableCollection<string> _loadingMessages;

        /// <summary>
        /// Both derived properties are refreshed by loadingMessages_CollectionChanged, not by their
        /// own setters.
        /// </summary>
        public bool IsLoading => _loadingMessages?.Any() ?? false;

        /// <summary>
        /// Concurrent loads show one message per line, e.g. the limits and users messages stacked
        /// while both run.
        /// </summary>
        public string LoadingMessage => _loadingMessages != null ? string.Join(Environment.NewLine, _loadingMessages) : null;

        public ObservableCollection<string> LoadingMessages
        {
            get
            {
                if (_loadingMessages == null)
                {
                    _loadingMessages = new ObservableCollection<string>();
                    _loadingMessages.CollectionChanged += loadingMessages_CollectionChanged;
                }
                return _loadingMessages;
            }
        }

        /// <summary>
        /// Every add or remove raises both derived properties, so the overlay appears with the
        /// first message and hides with the last.
        /// </summary>
        private void loadingMessages_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("IsLoading");
            RaisePropertyChanged("LoadingMessage");
        }
        #endregion
        #endregion

        #region commands
        /// <summary>
        /// A new command is created on each get; ObservesProperty makes it re-evaluate CanExecute
        /// whenever TargetName or TargetFolderName changes.
        /// </summary>
        public ICommand Button_Create =>
            new DelegateCommand(Button_Create_Execute, Button_Create_CanExecute)
                .ObservesProperty<string>(() => TargetName)
                .ObservesProperty<string>(() => TargetFolderName);

        private bool Button_Create_CanExecute()
        {
            return Validate() == null;
        }

        private void Button_Create_Execute()
        {
            // Validation is checked again so the callback runs only on valid input even if Execute
            // is called without consulting CanExecute.
            if (Button_Create_CanExecute())
            {
                CreateOrSave?.Invoke();
            }
        }

        public ICommand Button_Cancel =>
            new DelegateCommand(() => Cancel?.Invoke());
        #endregion

        #region Validation
        //Needed for IDataErrorInfo. However it is not directly used in WPF.
        [Obsolete("Not used in WPF!", true)]
        public string Error => null;

        /// <summary>
        /// WPF calls this for each bound property name; null means the field is valid, and any
        /// other name is always valid.
        /// </summary>
        public string this[string columnName] => Validate(columnName);

        /// <summary>
        /// With no column name every field is checked and the first error wins, so a name error
        /// hides a folder-name error.
        /// </summary>
        private string Validate(string columnName = null)
        {
            if (columnName == null || columnName == nameof(TargetName))
            {
                if (ValidateTargetName(out var msg))
                    return msg;
            }
            if (columnName == null || columnName == nameof(TargetFolderName))
            {
                if (ValidateTargetFolderName(out var msg))
                    return msg;
            }

            return null;
        }

        /// <summary>
        /// Returns true when an error was found, with the message in the out parameter.
        /// </summary>
        private bool ValidateTargetName(out string message)
        {
            if (string.IsNullOrWhiteSpace(TargetName))
            {
                message = Localization.ValidationError_FieldEmpty;
                return true;
            }
            if (HasDuplicateName())
            {
                message = Localization.ValidationError_DuplicateTemplateName;
                return true;
            }

            message = null;
            return false;
        }

        private bool ValidateTargetFolderName(out string message)
        {
            // An empty folder name is accepted as optional, but whitespace-only input is rejected:
            // "" is valid, while "  " gives the field-empty error.
            if (string.IsNullOrEmpty(TargetFolderName))
            {
                message = null;
                return false;
            }
            if (string.IsNullOrWhiteSpace(TargetFolderName))
            {
                message = Localization.ValidationError_FieldEmpty;
                return true;
            }
            if (!TargetFolderName.IsValidFolderName())
            {
                message = Localization.ValidationError_InvalidFileNameChars;
                return true;
            }

            message = null;
            return false;
        }

        private bool HasDuplicateName()
        {
            // Comparison trims both sides and ignores case with the invariant culture, so "
            // Reports " clashes with "reports".
            return AllOtherTemplateNames?.Any(a =>
                       string.Equals(
                           a?.Trim(),
                           TargetName?.Trim(),
                           StringComparison.InvariantCultureIgnoreCase
                       )
                   ) == true;
        }
        #endregion
    }
}
