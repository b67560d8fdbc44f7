/*
 * A WPF view model base for a folder template editor. It holds the template's name, description
 * and target folder name, the maximum lengths for them, and the users and groups picked as targets
 * and owners. LoadMaxLengths and LoadUsers fetch their data through the hierarchy provider, keep
 * results in the process-wide MemoryCache.Default with a sliding expiry, and report progress
 * through LoadingMessages, which drives IsLoading and LoadingMessage. After users load, the
 * available list is rebuilt and the current selections are re-bound to the new items. Field
 * validation through the IDataErrorInfo indexer also gates the Create command, and changing
 * ShowDeleted reloads users in the background.
 */
using Nornenia.API;
using Nornenia.Unify.Common;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.WPF;
using cyroRel.Utils;
using Serilog;
using Environment = System.Environment;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    using Localization = cyroRel.Plugins.WPF.Localization;
    public class TemplateEditorViewModelBase : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Static logger shared by every instance, tagged with this class as its source context.
        /// </summary>
        protected static ILogger _log = Log.ForContext<TemplateEditorViewModelBase>();

        /// <summary>
        /// MemoryCache.Default is process-wide, so the cached limits and users are shared by every
        /// editor instance reading the same keys.
        /// </summary>
        private ObjectCache Memcache { get; }
        private IHierarchyProvider Provider { get; }
        /// <summary>
        /// Names of the other templates, used by HasDuplicateName; a null array means no name
        /// counts as a duplicate.
        /// </summary>
        private string[] AllOtherTemplateNames { get; }
        /// <summary>
        /// A sliding expiration restarts on each cache read, so an entry read at least every two
        /// minutes stays cached.
        /// </summary>
        private static TimeSpan LIMITS_CACHE_TIME { get; } = TimeSpan.FromMinutes(2);
        private static TimeSpan USERS_CACHE_TIME { get; } = TimeSpan.FromMinutes(2);
        /// <summary>
        /// Invoked by the Create command only after validation has passed; the owner of the view
        /// model assigns it.
        /// </summary>
        public Action CreateOrSave { get; set; }
        public Action Cancel { get; set; }

        /// <summary>
        /// With the error flag set to true, any call from code is a compile error. Sample values
        /// are filled in for the designer, and Provider stays null.
        /// </summary>
        [Obsolete("Design time contructor", true)]
        public TemplateEditorViewModelBase()
        {
            Memcache = MemoryCache.Default;
            TargetName = "target name";
            TargetDescription = "target description";
            TargetFolderName = "targetfolder name";
            IsExtendedVisible = true;

            // Sample data: id 42 is a user and becomes the selected target, and id 43 is a group
            // and becomes the selected owner.
            var users = new ObservableCollection<UserOrGroupVisual>();
            users.Add(new UserOrGroupVisual(new UserDetails { Id = 42, DisplayName = "user42" }, false));
            users.Add(new UserOrGroupVisual(new GroupDetails { Id = 43, DisplayName = "group43" }, false));
            AvailableTargets = users;

            TargetUsers = new ObservableCollection<UserOrGroupVisual> { AvailableTargets[0] };
            TargetOwners = new ObservableCollection<UserOrGroupVisual> { AvailableTargets[1] };

            LoadingMessages.Add("Loading Message 1");
            LoadingMessages.Add("Loading Message 2");
        }

        /// <summary>
        /// A provider is required. allOtherTemplateNames may be null.
        /// </summary>
        protected TemplateEditorViewModelBase(IHierarchyProvider provider, string[] allOtherTemplateNames)
        {
            Memcache = MemoryCache.Default;
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
            AllOtherTemplateNames = allOtherTemplateNames;
        }

        /// <summary>
        /// Reads the length limits from the cache or the provider and applies the Name, Description
        /// and TargetFolderName entries. Any of the three that is missing is set to 0 and logged as
        /// a warning.
        /// </summary>
        public async Task LoadMaxLengths()
        {
            var loadingMessage = Localization.FolderTemplates_LoadingMaxLengths;
            try
            {
                // The same string instance is removed in the finally block, so the message
                // disappears even if loading throws.
                DispatcherHelper.InvokeUi(() => LoadingMessages.Add(loadingMessage));
                await Task.Delay(TimeSpan.FromSeconds(0.25)); // give UI time to refresh and show the message

                const string cacheKey = "TemplateLimits";
                // Loads from the provider when the key is missing or holds something other than a
                // Dictionary<string,int>.
                if (Memcache.Get(cacheKey) is not Dictionary<string, int> limits)
                {
                    _log.Debug($"loading folder template limits...");
                    var result = await Provider.GetFolderTemplateLimits();
                    if (result.IsSuccess)
                    {
                        // A successful but null result is cached as an empty dictionary, so for
                        // the next two minutes every limit resolves to 0.
                        limits = result.Result ?? new Dictionary<string, int>();
                        if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                            _log.Debug("loaded limits {Limits}", limits.Select(a => $"{a.Key}={a.Value}").JoinNotNullOrEmpty(", "));

                        Memcache.Add(cacheKey, limits, new CacheItemPolicy { SlidingExpiration = LIMITS_CACHE_TIME });
                    }
                    else
                    {
                        // A failed call is not cached, so the next call asks the provider again.
                        limits = new Dictionary<string, int>();
                    }
                }
                else if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                {
                    _log.Debug("using limits {Limits} from cache", limits.Select(a => $"{a.Key}={a.Value}").JoinNotNullOrEmpty(", "));
                }

                // The copy protects the cached dictionary from the Remove calls below. Without it,
                // a cached {Name=100, Description=500} would lose both keys on the first call, and
                // the second call would set both lengths to 0.
                limits = new Dictionary<string, int>(limits);
                if (limits.TryGetValue("Name", out var nameLimit))
                {
                    limits.Remove("Name");
                    TargetNameMaxLength = nameLimit;
                }
                else
                {
                    _log.Warning("Could not set {TargetNameMaxLength}: Key {Name} not found!", nameof(TargetNameMaxLength), "Name");
                    TargetNameMaxLength = 0;
                }

                if (limits.TryGetValue("Description", out var descriptionLimit))
                {
                    limits.Remove("Description");
                    TargetDescriptionMaxLength = descriptionLimit;
                }
                else
                {
                    _log.Warning("Could not set {TargetDescriptionMaxLength}: Key {Description} not found!", nameof(TargetDescriptionMaxLength), "Description");
                    TargetDescriptionMaxLength = 0;
                }

                if (limits.TryGetValue("TargetFolderName", out var folderNameLimit))
                {
                    limits.Remove("TargetFolderName");
                    TargetFolderNameMaxLength = folderNameLimit;
                }
                else
                {
                    _log.Warning("Could not set {TargetFolderNameMaxLength}: Key {TargetFolderName} not found!", nameof(TargetFolderNameMaxLength), "TargetFolderName");
                    TargetFolderNameMaxLength = 0;
                }

                // Whatever is left after the three known keys are removed is only logged.
                if (limits.Any())
                    _log.Warning("Ignoring unknown limits: {Limits}", limits.Select(a => $"{a.Key}={a.Value}").JoinNotNullOrEmpty(", "));
            }
            finally
            {
                DispatcherHelper.InvokeUi(() => LoadingMessages.Remove(loadingMessage));
            }
        }

        /// <summary>
        /// Same load pattern as LoadMaxLengths. A failed or null result is not cached and leaves
        /// AvailableTargets and the selections unchanged.
        /// </summary>
        public async Task LoadUsers()
        {
            var loadingMessage = Localization.FolderTemplates_LoadingUsers;
            try
            {
                DispatcherHelper.InvokeUi(() => LoadingMessages.Add(loadingMessage));
                await Task.Delay(TimeSpan.FromSeconds(0.25)); // give UI time to refresh and show the message

                const string cacheKey = "Users.Any";
                var cachedUsers = Memcache.Get(cacheKey) as PrincipalSearchResult;
                if (cachedUsers == null)
                {
                    _log.Debug($"loading users and groups...");
                    var options = new PrincipalSearchOptions { IncludeGroups = true, IncludeUsers = true };
                    var result = await Provider.UserGroup_ListAsync(options);
                    // Only a successful, non-null result goes into the cache.
                    if (result.IsSuccess && result.Result != null)
                    {
                        Memcache.Add(cacheKey, result.Result, new CacheItemPolicy { SlidingExpiration = USERS_CACHE_TIME });
                        cachedUsers = result.Result;
                        _log.Debug("loaded {NumUsers} users and {NumGroups} groups", cachedUsers.Users?.Count ?? 0, cachedUsers.Groups?.Count ?? 0);
                    }
                }
                else
                {
                    _log.Debug("using {NumUsers} users and {NumGroups} groups from cache", cachedUsers.Users?.Count ?? 0, cachedUsers.Groups?.Count ?? 0);
                }

                if (cachedUsers == null)
                {
                    return;
                }

                // The rebuild replaces collections that the view binds to, so it runs on the UI
                // thread. ShowDeleted is read at this point, and null counts as false.
                DispatcherHelper.InvokeUi(() => UpdateAvailableTargetsUI(cachedUsers, ShowDeleted.GetValueOrDefault()));
            }
            finally
            {
                DispatcherHelper.InvokeUi(() => LoadingMessages.Remove(loadingMessage));
            }
        }

        /// <summary>
        /// Builds the candidate list from users first and then groups. Deleted entries are dropped
        /// unless includeDeleted is set. Every id currently selected as a target or owner is kept
        /// present, the list is sorted by Name, and both selections are rebuilt from the new items.
        /// </summary>
        private void UpdateAvailableTargetsUI(PrincipalSearchResult cachedUsers, bool includeDeleted)
        {
            // Each call creates new UserOrGroupVisual objects, so the old selections can only be
            // carried over by RecipientById, not by reference.
            var all = (cachedUsers.Users?.Select(a => new UserOrGroupVisual(a, false)) ?? Enumerable.Empty<UserOrGroupVisual>()).Concat(cachedUsers.Groups?.Select(a => new UserOrGroupVisual(a, false)) ?? Enumerable.Empty<UserOrGroupVisual>()).ToList();
            List<UserOrGroupVisual> everFoundTargets;
            List<UserOrGroupVisual> deletedTargets;
            if (includeDeleted)
            {
                // show everyone who is retrieved from the API, as-is.
                everFoundTargets = all.ToList();
                deletedTargets = null;
            }
            else
            {
                // hide deleted users, while appending them to the end for existing template advanced settings visualization
                everFoundTargets = all.Where(a => !a.IsDeleted).ToList();
                // Deleted entries are kept aside so that selected ones can be shown again.
                deletedTargets = all.Where(a => a.IsDeleted).ToList();
            }

            // Ids are captured before TargetUsers and TargetOwners are nulled below. A null
            // selection stays null after the rebuild.
            var existingTargets = TargetUsers?.Select(a => a.RecipientById).ToList();
            var existingOwners = TargetOwners?.Select(a => a.RecipientById).ToList();
            if (existingTargets?.Any() == true)
            {
                foreach (var existingTarget in existingTargets)
                {
                    // Example: deleted user 7 is selected as a target while ShowDeleted is false.
                    // It is missing from everFoundTargets, is found in deletedTargets, and is
                    // appended, so it stays listed and selected. An id the API did not return at
                    // all gets an "UNKNOWN" placeholder.
                    if (!everFoundTargets.Any(a => existingTarget.Equals(a.RecipientById)))
                        everFoundTargets.Add(FindOrCreateAddMissingTarget(existingTarget, deletedTargets));
                }
            }

            if (existingOwners?.Any() == true)
            {
                foreach (var existingOwner in existingOwners)
                {
                    // The check runs against a list that already holds the targets added above, so
                    // an id that is both a target and an owner is appended only once.
                    if (!everFoundTargets.Any(a => existingOwner.Equals(a.RecipientById)))
                        everFoundTargets.Add(FindOrCreateAddMissingTarget(existingOwner, deletedTargets));
                }
            }

            // clear the selection of users before rebinding (it has been copied to local variables anyway)
            TargetUsers = null;
            TargetOwners = null;
            AvailableTargets = everFoundTargets.OrderBy(a => a.Name).ToObservableOrDefault();

            // bind the selection of users & owners again
            if (existingTargets != null)
                TargetUsers = GetSelected(everFoundTargets, existingTargets).ToObservableOrDefault();
            if (existingOwners != null)
                TargetOwners = GetSelected(everFoundTargets, existingOwners).ToObservableOrDefault();
        }

        /// <summary>
        /// When deletedTargets is null (includeDeleted was true), every missing id becomes a
        /// placeholder named from its Type and Id.
        /// </summary>
        private UserOrGroupVisual FindOrCreateAddMissingTarget(MessageRecipientById id, List<UserOrGroupVisual> deletedTargets) => deletedTargets?.FirstOrDefault(a => a.RecipientById.Equals(id)) ?? new UserOrGroupVisual(id, $"UNKNOWN {id.Type} #{id.Id}");

        /// <summary>
        /// Matching uses MessageRecipientById equality through List.Contains. A null list selects
        /// nothing.
        /// </summary>
        private IEnumerable<UserOrGroupVisual> GetSelected(IEnumerable<UserOrGroupVisual> all, List<MessageRecipientById> selected) => all?.Where(t => selected?.Contains(t.RecipientById) == true) ?? Array.Empty<UserOrGroupVisual>();

        private string _targetName = string.Empty;
        private int _targetNameMaxLength;
        private string _targetDescription = string.Empty;
        private int _targetDescriptionMaxLength;
        private bool _isExtendedVisible;
        /// <summary>
        /// Nullable, likely for a three-state checkbox; loading treats null the same as false.
        /// </summary>
        private bool? _showDeleted = false;
        private string _targetFolderName = string.Empty;
        private int _targetFolderNameMaxLength;
        private ObservableCollection<UserOrGroupVisual> _availableTargets = new ObservableCollection<UserOrGroupVisual>();
        private ObservableCollection<UserOrGroupVisual> _targetUsers = new ObservableCollection<UserOrGroupVisual>();
        private ObservableCollection<UserOrGroupVisual> _targetOwners = new ObservableCollection<UserOrGroupVisual>();
        private ObservableCollection<string> _loadingMessages;
        /// <summary>
        /// Derived editors must override this, because the base implementation always throws.
        /// </summary>
        public virtual bool UpdateTemplate(bool tryRun = false) => throw new NotImplementedException("Unexpected call tobase class");

        public string TargetName
        {
            get => _targetName;
            set => SetProperty(ref _targetName, value);
        }

        public int TargetNameMaxLength
        {
            get => _targetNameMaxLength;
            set => SetProperty(ref _targetNameMaxLength, value);
        }

        public string TargetDescription
        {
            get => _targetDescription;
            set => SetProperty(ref _targetDescription, value);
        }

        public int TargetDescriptionMaxLength
        {
            get => _targetDescriptionMaxLength;
            set => SetProperty(ref _targetDescriptionMaxLength, value);
        }

        public bool IsExtendedVisible
        {
            get => _isExtendedVisible;
            set => SetProperty(ref _isExtendedVisible, value);
        }

        public bool? ShowDeleted
        {
            get => _showDeleted;
            set
            {
                // SetProperty returns true only when the value actually changed. The reload then
                // runs on the thread pool without being awaited, and within the cache window it
                // makes no provider call.
                if (SetProperty(ref _showDeleted, value))
                    Task.Run(LoadUsers);
            }
        }

        public string TargetFolderName
        {
            get => _targetFolderName;
            set => SetProperty(ref _targetFolderName, value);
        }

        public int TargetFolderNameMaxLength
        {
            get => _targetFolderNameMaxLength;
            set => SetProperty(ref _targetFolderNameMaxLength, value);
        }

        public ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get => _availableTargets;
            set => SetProperty(ref _availableTargets, value);
        }

        public ObservableCollection<UserOrGroupVisual> TargetUsers
        {
            get => _targetUsers;
            set => SetProperty(ref _targetUsers, value);
        }

        public ObservableCollection<UserOrGroupVisual> TargetOwners
        {
            get => _targetOwners;
            set => SetProperty(ref _targetOwners, value);
        }

        /// <summary>
        /// Reads the backing field so that checking does not create the collection; with no pending
        /// messages it is false.
        /// </summary>
        public bool IsLoading => _loadingMessages?.Any() == true;
        /// <summary>
        /// All pending messages are joined, one per line.
        /// </summary>
        public string LoadingMessage => _loadingMessages == null ? null : String.Join(Environment.NewLine, _loadingMessages);

        public ObservableCollection<string> LoadingMessages
        {
            get
            {
                // Created lazily and subscribed once, so every add or remove raises change
                // notifications for IsLoading and LoadingMessage.
                if (_loadingMessages == null)
                {
                    _loadingMessages = new ObservableCollection<string>();
                    _loadingMessages.CollectionChanged += loadingMessages_CollectionChanged;
                }
                return _loadingMessages;
            }
        }

        private void loadingMessages_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(IsLoading));
            this.RaisePropertyChanged(nameof(LoadingMessage));
        }

        /// <summary>
        /// Each read of the property builds a new command. Observing TargetName and
        /// TargetFolderName makes WPF re-query CanExecute whenever either one changes.
        /// </summary>
        public ICommand Button_Create =>
             new DelegateCommand(Button_Create_Execute, Button_Create_CanExecute)
                 .ObservesProperty(() => TargetName)
                 .ObservesProperty(() => TargetFolderName);

        /// <summary>
        /// Create is allowed only when neither TargetName nor TargetFolderName has a validation
        /// message.
        /// </summary>
        private bool Button_Create_CanExecute() => Validate() == null;
        private void Button_Create_Execute()
        {
            // Validity is checked again here, because Execute can be called without a prior
            // CanExecute check.
            if (Button_Create_CanExecute())
                CreateOrSave?.Invoke();
        }

        public ICommand Button_Cancel => new DelegateCommand(() => { Cancel?.Invoke(); });

        [Obsolete("Not used in WPF!", true)]
        public string Error => null;

        /// <summary>
        /// Called by WPF per bound property. It returns the message for TargetName or
        /// TargetFolderName and null for any other name.
        /// </summary>
        public string this[string columnName] => Validate(columnName);

        /// <summary>
        /// With a null columnName, both fields are checked and the first error wins, with
        /// TargetName checked before TargetFolderName.
        /// </summary>
        private string Validate(string columnName = null)
        {
            if ((columnName == null || columnName == nameof(TargetName)) &&
                ValidateTargetName(out var message))
                return message;
            if ((columnName == null || columnName == nameof(TargetFolderName)) &&
                     ValidateTargetFolderName(out message))
                return message;
            return null;
        }

        /// <summary>
        /// Returns true when there is an error, with message set. Empty or whitespace-only names
        /// are rejected, and then duplicates.
        /// </summary>
        private bool ValidateTargetName(out string message)
        {
            if (string.IsNullOrWhiteSpace(TargetName))
            {
                message = cyroRel.Resources.Localization.ValidationError_FieldEmpty;
                return true;
            }
            if (HasDuplicateName())
            {
                message = cyroRel.Resources.Localization.ValidationError_DuplicateTemplateName;
                return true;
            }

            message = null;
            return false;
        }

        private bool ValidateTargetFolderName(out string message)
        {
            // An empty folder name is valid, but a whitespace-only one such as "  " falls through
            // to the next check and is rejected.
            if (string.IsNullOrEmpty(TargetFolderName))
            {
                message = null; // allow empty data
                return false;
            }
            if (String.IsNullOrWhiteSpace(TargetFolderName))
            {
                message = cyroRel.Resources.Localization.ValidationError_FieldEmpty;
                return true;
            }
            // Otherwise the name must pass the folder-name rules in PathHelper.
            if (!PathHelper.IsValidFolderName(TargetFolderName))
            {
                message = cyroRel.Resources.Localization.ValidationError_InvalidFileNameChars;
                return true;
            }

            message = null;
            return false;
        }

        /// <summary>
        /// Both sides are trimmed and compared case-insensitively with the invariant culture, so "
        /// Alpha " duplicates an existing "alpha".
        /// </summary>
        private bool HasDuplicateName() => AllOtherTemplateNames?.Any(a => String.Equals(a?.Trim(), TargetName?.Trim(), StringComparison.InvariantCultureIgnoreCase)) == true;
    }
}
