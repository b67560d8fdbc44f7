/*
 * Shell-side worker that owns the connection to the hierarchy provider and exposes settings,
 * mirror paths and document operations to the shell. A derived class registers a factory through
 * SetInstance, and the first read of Instance runs it; the constructor then sets the culture,
 * opens IPC channels and builds the provider. Provider setup initializes the provider, subscribes
 * to its connection changes, raises ProviderConnectionChangedEvent and copies server settings into
 * SettingService. The cached properties read those settings lazily until ReloadSettings clears
 * them. IPC Connect and Logout messages and file watcher events rebuild or disconnect the
 * provider, and several file operations block on provider calls through AsyncHelpers.RunSync.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.Common;
using cyroRel.Common.Logging;
using cyroRel.Configuration;
using cyroRel.Resources;
using cyroRel.Shell.Common.Metadata;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace cyroRel.Shell.Common
{
    using Serilog;
    using XDMessaging;
    using XDMessaging.Messages;

    public abstract partial class Worker
    {
        public const string APPNAME = "cyroRel";
        public const string APPICON = "cyroRel_512.ico";
        /// <summary>
        /// Fixed root path; GetElementFromPath swaps LocalMirrorRoot for it to build the path it
        /// sends to the provider.
        /// </summary>
        public const string APPROOT = (@"C:\" + APPNAME);
        public const string MAILIDFOLDER = "MailIDs";

        /// <summary>
        /// Suffix of the metadata sidecar file that sits next to a mirror folder.
        /// GetElementFromPath looks for the parent directory of a path plus this suffix.
        /// </summary>
        public const string RemoteSuffix = ".remote";
        public const string IgnoreSuffix = ".ignore";

        public const int SYNCLISTITEMS_MAXVISIBLE = 50;
        public const int CLEANUP_MINUSPERCENT = 20;

        /// <summary>
        /// Directory of the executing assembly with an Icons subfolder appended, ending in a
        /// separator so that icon file names can be appended directly.
        /// </summary>
        public static string ICONS = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "Icons\\");

        /// <summary>
        /// Longest time SetNewEnvironment waits for a connection change after switching the
        /// environment.
        /// </summary>
        private static TimeSpan HierarchyProviderReloadTimeout { get; } = TimeSpan.FromSeconds(20);

        private static Lazy<Worker> _instance;

        /// <summary>
        /// Throws until a derived class has called SetInstance. The first read then runs the
        /// factory; IsValueCreated is captured before Value so that the creation is logged only on
        /// that first read.
        /// </summary>
        public static Worker Instance
        {
            get
            {
                if (_instance == null)
                {
                    _fallbackLog.Fatal("Call of cyroRel.Shell.Common.Instance before cyroRel.Shell.Worker or cyroRel.Sync.Work!");
                    throw new InvalidOperationException("Worker.Instance is null! This should never happen!");
                }
                var isValueCreated = _instance.IsValueCreated;

                var result = _instance.Value;
                if (result == null)
                {
                    _fallbackLog.Fatal("Worker.Instance is not set!");
                }

                if (!isValueCreated)
                {
                    (result?.Log ?? _fallbackLog).Debug("Worker instance {WorkerType} created!", result?.GetType());
                }
                return result;
            }
        }

        /// <summary>
        /// True only once the factory has actually run, unlike a check of _instance alone.
        /// </summary>
        protected static bool HasInstance => _instance != null && _instance.IsValueCreated;

        /// <summary>
        /// Uses the logger of the most recently constructed worker, or a context logger when none
        /// exists yet.
        /// </summary>
        protected static ILogger _fallbackLog => s_log ?? Serilog.Log.ForContext<Worker>();

        /// <summary>
        /// Each call replaces the lazy holder, so an instance created earlier is no longer returned
        /// afterwards.
        /// </summary>
        protected static void SetInstance(Func<Worker> createWorker)
        {
            _instance = new Lazy<Worker>(createWorker);
        }

        protected static ILogger s_log { get; set; }
        protected Serilog.ILogger Log { get; }

        public Helper IPCHelper { get; }

        /// <summary>
        /// To connect to Server-Dispatcher
        /// </summary>
        public ISyncIPC SyncIPC => IPCHelper;

        /// <summary>
        /// Errors in the culture section and in the IPC/provider section are each logged and
        /// swallowed. Construction therefore finishes even when IPCHelper, Formats or the provider
        /// stay unset.
        /// </summary>
        protected Worker(ILogger log)
        {
            Log = log ?? throw new ArgumentNullException(nameof(log));
            // Stored statically so that _fallbackLog and static code log through this worker.
            s_log = Log;

            Log.Information("Worker initializing");

            cyroRel.Common.Logging.SerilogInitializer.InitializeOnce(true);

            // Any file watcher change forces a provider rebuild, even while connected;
            // ReInitializeHierarchyProvider drops the request if a rebuild is already running.
            cyroRel.API.EventAggregatorService.Instance.EventAggregator.GetEvent<API.Events.FileWatcherChanged>().Subscribe((o) => ReInitializeHierarchyProvider(true));

            try
            {
                Log.Debug("evaluate Language");
                // German is the default; a non-empty configured Language is used instead.
                var ci = CultureBuilder.Create("de", true);
                if (!string.IsNullOrEmpty(ConfigurationService.Instance.Configuration.Language))
                {
                    ci = CultureBuilder.Create(ConfigurationService.Instance.Configuration.Language, true);
                }

                Log.Debug("new CultureInfo={NewInfo}", ci);

                Localization.Culture = ci;
                // Sets the culture on the current thread and as the default for threads created
                // later, so background work formats and localizes the same way.
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = ci;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Setting Language");
            }

            try
            {
                IPCHelper = new Helper();

                // Hook the listener to the client callback channel
                _loginLogoutListener = new Helper(ChannelNames.ClientChannelPrefix);
                // Messages arriving under the client channel prefix reach
                // Listener_MessageReceived, which reacts to Connect and Logout.
                _loginLogoutListener.Listener.MessageReceived += Listener_MessageReceived;

                Formats = new Metadata.FormatManager(); // hier, wegen Instance
                // Builds the provider only if none exists yet; a failure is logged inside
                // InitHierarchyProvider and not rethrown.
                InitHierarchyProvider();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Worker() failed");
            }
        }

        public abstract void RefreshRootAndExplorer();
        public abstract void RefreshShell(string remoteFile);
        public abstract void NotifyUpdated(string mirrorPath);

        protected Helper _loginLogoutListener;

        /// <summary>
        /// Set while ReInitializeHierarchyProvider runs, so nested or repeated requests return at
        /// once instead of building a second provider.
        /// </summary>
        protected bool _isInitializing;

        /// <summary>
        /// Acts only on non-null messages on the local client callback channel. Connect rebuilds
        /// the provider unless it is already connected, and Logout disconnects it; other commands
        /// are ignored.
        /// </summary>
        private void Listener_MessageReceived(object sender, XDMessageEventArgs e)
        {
            var payload = (TypedDataGram<IPCMessage>)e.DataGram;
            Log.Debug("payload.Channel={Channel}, Worker", payload?.Channel);

            if (payload != null)
            {
                if (payload.Message != null)
                {
                    if (string.Equals(payload.Channel, ChannelNames.LocalClientCallbackChannel))
                    {
                        Log.Debug("payload.Message.Command={Command}", payload.Message.Command);
                        switch (payload.Message.Command)
                        {
                            case IPCMessageCommands.Connect:
                                ReInitializeHierarchyProvider(false);
                                break;
                            case IPCMessageCommands.Logout:
                                HierarchyProvider.Disconnect();
                                break;
                        }
                    }
                }
            }
        }

        #region PathProperties

        /// <summary>
        /// Decodes escaped characters such as %20 in the assembly's CodeBase URI before taking its
        /// directory.
        /// </summary>
        private static string AssemblyDirectory
        {
            get
            {
                var uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        private string _localMirrorRoot;

        /// <summary>
        /// Computed once from the provider and the saved setting, and the folder is created if it
        /// is missing. The value stays cached until ReloadSettings clears it. Reading it needs an
        /// existing hierarchy provider.
        /// </summary>
        public string LocalMirrorRoot
        {
            get
            {
                if (string.IsNullOrEmpty(_localMirrorRoot))
                {
                    _localMirrorRoot = _hierarchyProvider.CalculateLocalMirrorRoot(SettingService.Instance.Settings.LocalMirrorRoot);
                    if (!Directory.Exists(_localMirrorRoot))
                    {
                        Common.Sync.Syncer.CreateRootMirrorFolder(_localMirrorRoot);
                    }

                    Log.Debug("_localMirrorRoot={LocalMirrorRoot}", _localMirrorRoot);
                }
                return _localMirrorRoot;
            }
        }

        private string _localWatchRoot;

        /// <summary>
        /// Throws when the setting is empty. Otherwise it expands environment variables, e.g.
        /// %USERPROFILE%\Watch becomes the user's profile path plus \Watch, and caches the result
        /// until ReloadSettings clears it.
        /// </summary>
        public string LocalWatchRoot
        {
            get
            {
                if (string.IsNullOrEmpty(_localWatchRoot))
                {
                    if (string.IsNullOrEmpty(SettingService.Instance.Settings.LocalWatchRoot))
                    {
                        throw new ArgumentException("Empty SettingService.Instance.Settings.LocalWatchRoot! This should never happen!");
                    }
                    _localWatchRoot = Environment.ExpandEnvironmentVariables(SettingService.Instance.Settings.LocalWatchRoot);
                    Log.Debug("_localWatchRoot={LocalWatchRoot}", _localWatchRoot);
                }
                return _localWatchRoot;
            }
        }
        #endregion

        private int _shellSyncInterval;

        /// <summary>
        /// Zero marks the cache as unloaded, so a stored value of 0 is read from SettingService
        /// again on every access.
        /// </summary>
        public int ShellSyncInterval
        {
            get
            {
                if (_shellSyncInterval == 0)
                {
                    _shellSyncInterval = SettingService.Instance.Settings.ShellSyncInterval;
                    Log.Debug("_shellSyncInterval={ShellSyncInterval}", _shellSyncInterval);
                }
                return _shellSyncInterval;
            }
        }

        private long _offline_DiskUsageLimit;
        /// <summary>
        /// Cached like ShellSyncInterval, with 0 meaning not yet read. A stored 0, which is the
        /// default ReloadSettings passes, is therefore read again on each access.
        /// </summary>
        public long Offline_DiskUsageLimit
        {
            get
            {
                if (_offline_DiskUsageLimit == 0)
                {
                    _offline_DiskUsageLimit = SettingService.Instance.Settings.Offline_DiskUsageLimit;
                    Log.Debug("_offline_DiskUsageLimit={DiskUsageLimit}", _offline_DiskUsageLimit);
                }
                return _offline_DiskUsageLimit;
            }
        }


        private int _offline_DiskCleanupFrequency = 0;

        /// <summary>
        /// Cached like the other settings, with 0 as the unloaded marker; ReloadSettings passes 60
        /// as its default.
        /// </summary>
        public int Offline_DiskCleanupFrequency
        {
            get
            {
                if (_offline_DiskCleanupFrequency == 0)
                {
                    _offline_DiskCleanupFrequency = SettingService.Instance.Settings.Offline_DiskCleanupFrequency;
                    Log.Debug("_offline_DiskCleanupFrequency={CleanupFrequency}", _offline_DiskCleanupFrequency);
                }
                return _offline_DiskCleanupFrequency;
            }
        }

        /// <summary>
        /// Offline both before any provider exists and while the provider reports no connection.
        /// </summary>
        public bool IsOffline => _hierarchyProvider == null || !_hierarchyProvider.IsConnected;

        private IHierarchyProvider _hierarchyProvider;
        public IHierarchyProvider HierarchyProvider
        {
            get
            {
                return _hierarchyProvider;
            }
            // Replaces the provider without rewiring its events, the long-path reader or the
            // settings, all of which SetupNewHierarchyProvider does.
            internal set
            {
                _hierarchyProvider = value;
            }
        }

        public API.SettingsProvider MainSettingsProvider { get; set; }

        public Metadata.FormatManager Formats { get; private set; }

        /// <summary>
        /// Bound to one provider and recreated with each new one; CreateValidMirrorPath asks it
        /// whether long paths are relocated.
        /// </summary>
        protected IAlternateMirrorForLongPathNamesReader _alternateMirrorForLongPathNamesReader;

        /// <summary>
        /// Returns false for an empty name, a missing environment list or an unknown name, and
        /// returns true without reloading when the name is already current. Otherwise it saves the
        /// new name and blocks for up to HierarchyProviderReloadTimeout. Any
        /// ProviderConnectionChangedEvent ends the wait, such as the one InitSettingsProvider
        /// raises after a rebuild, and the method returns whether that event came in time.
        /// </summary>
        public bool SetNewEnvironment(string name)
        {
            if (string.IsNullOrEmpty(name) || _hierarchyProvider.Configuration == null || _hierarchyProvider.Configuration.EnvironmentAddresses == null)
            {
                Log.Warning("Could not set the new Environment to name={Name}, the name is null or empty or there are no EnvironmentAddresses loaded!", name);
                return false;
            }

            if (!_hierarchyProvider.Configuration.EnvironmentAddresses.ContainsKey(name))
            {
                Log.Warning("SetNewEnvironment: Could not find the name={Name} in the available EnvironmentAddresses! Environment will not be changed!", name);
                return false;
            }

            Log.Information("SetNewEnvironment: Setting the Environment to name={Name}", name);
            if (_hierarchyProvider.Configuration.EnvironmentName != name)
            {
                _hierarchyProvider.Configuration.EnvironmentName = name;
                _hierarchyProvider.Configuration.Save();

                // The handler is removed before the wait handle is disposed, so a later raise
                // cannot signal a disposed handle.
                using (var evt = new ManualResetEvent(false))
                {
                    EventHandler<ProviderConnectionState> handler2 = (s, e) => evt.Set();
                    ProviderConnectionChangedEvent += handler2;
                    var result = evt.WaitOne(HierarchyProviderReloadTimeout);
                    if (result)
                    {
                        Log.Information($"SetNewEnvironment: HierarchyProvider reloaded.");
                    }
                    else
                    {
                        Log.Error($"SetNewEnvironment: Timeout while reloading HierarchyProvider!");
                    }
                    ProviderConnectionChangedEvent -= handler2;

                    return result;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns without work while a rebuild runs, or while connected unless force is set;
        /// otherwise it builds a provider from freshly read configuration. Failures are logged, and
        /// the guard flag is always cleared in finally.
        /// </summary>
        public void ReInitializeHierarchyProvider(bool force = false)
        {
            if (_isInitializing)
            {
                return;
            }
            if (_hierarchyProvider.IsConnected && !force)
            {
                return;
            }

            _isInitializing = true;
            try
            {
                Log.Information("ReInitializing HierarchyProvider");
                SetupNewHierarchyProvider(true);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "ReInitializing HierarchyProvider failed");
            }
            finally
            {
                _isInitializing = false;
            }
        }

        public void ReloadSettings()
        {
            // Prepared first because the two disk settings below are read from
            // MainSettingsProvider.
            InitMainSettingsProvider();

            // Path and interval settings come from the provider's hierarchy settings. Convert
            // receives 300 as the default for ShellSyncInterval, 0 for the disk usage limit and 60
            // for the cleanup frequency.
            SettingService.Instance.Settings.LocalMirrorRoot = _hierarchyProvider.HierarchySettingsProvider[SettingsName.LocalMirrorPath];
            SettingService.Instance.Settings.LocalWatchRoot = _hierarchyProvider.HierarchySettingsProvider[SettingsName.LocalWatchPath];
            SettingService.Instance.Settings.ShellSyncInterval = _hierarchyProvider.HierarchySettingsProvider.Convert(SettingsName.ShellSyncInterval, 300);
            SettingService.Instance.Settings.Offline_DiskUsageLimit = MainSettingsProvider.Convert(SettingsName.Offline_DiskUsageLimit, 0);
            SettingService.Instance.Settings.Offline_DiskCleanupFrequency = MainSettingsProvider.Convert(SettingsName.Offline_DiskCleanupFrequency, 60);
            try
            {
                // Saving and then reloading makes the stored settings match what was just copied;
                // a failure is logged and the in-memory values stay.
                SettingService.Instance.Settings.Save();
                SettingService.Instance.Settings.Reload();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Settings Save/Reload failed");
            }

            // Clearing the caches makes the next read of each property fetch the new value from
            // SettingService.
            _localMirrorRoot = null;
            _localWatchRoot = null;
            _shellSyncInterval = 0;

            _offline_DiskCleanupFrequency = 0;
            _offline_DiskUsageLimit = 0;
        }

        /// <summary>
        /// Replaces the current provider; readNewConfig is true when called from
        /// ReInitializeHierarchyProvider and false on first setup. The long-path reader is rebuilt
        /// for the new provider before settings are initialized.
        /// </summary>
        private void SetupNewHierarchyProvider(bool readNewConfig = false)
        {
            _hierarchyProvider = new API.HierarchyProvider(null, false, readNewConfig);
            _alternateMirrorForLongPathNamesReader = new AlternateMirrorForLongPathNamesReaderCache(_hierarchyProvider);
            InitSettingsProvider();
        }


        private void InitSettingsProvider()
        {
            // Removing the handler before adding it keeps it attached only once if this runs again
            // on the same provider.
            _hierarchyProvider.IsProviderConnectedChanged -= HerarchyProvider_IsProviderConnectedChanged;
            // No specific Environment in Configuration
            if (string.IsNullOrEmpty(_hierarchyProvider.Configuration.CurrentEnvironment.IdentityUrl))
            {
                AsyncHelpers.RunSync(() => _hierarchyProvider.Initialize());
            }
            else
            {
                // With an identity URL, the provider is initialized only when a stored token
                // exists; without a token it stays uninitialized here.
                var bearerToken = _hierarchyProvider.Configuration.ReadTokenInfo();
                if (bearerToken.HasValue)
                {
                    AsyncHelpers.RunSync(() => _hierarchyProvider.Initialize(bearerToken: bearerToken));
                    var ipcHelper = new Helper(ChannelNames.ClientChannelPrefix);
                    // Announces the connection under the client channel prefix. If this worker's
                    // own listener receives it, the rebuild is skipped when the provider is
                    // connected or _isInitializing is still set.
                    ipcHelper.SendCommandWithoutCheck(IPCMessageCommands.Connect);
                }
            }
            _hierarchyProvider.IsProviderConnectedChanged += HerarchyProvider_IsProviderConnectedChanged;

            // Listeners learn the state right after setup, whether or not a later connection
            // change fires.
            OnProviderConnectionChangedEvent(new ProviderConnectionState() { IsCompatible = _hierarchyProvider.IsCompatible, IsConnected = _hierarchyProvider.IsConnected });

            Log.Information("HierarchyProvider ready!");
            _hierarchyProvider.OverwriteDownloadFiles = true;


            // Online, server settings are copied into SettingService. Offline, only the main
            // settings provider is prepared, and the saved shell settings stay as they were.
            if (!IsOffline)
            {
                ReloadSettings();
            }
            else
            {
                InitMainSettingsProvider();
            }
        }

        /// <summary>
        /// Creates the first provider only. Returns true when it did, and false when one already
        /// existed or setup threw.
        /// </summary>
        private bool InitHierarchyProvider()
        {
            try
            {
                if (_hierarchyProvider == null)
                {
                    Log.Information("Initializing HierarchyProvider");
                    SetupNewHierarchyProvider();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Initializing HierarchyProvider failed");
            }
            return false;
        }
        /// <summary>
        /// While the provider is still initializing, hooks InitializationCompleted once (remove,
        /// then add) so the explorer refreshes again at completion. It then refreshes now and
        /// forwards the state.
        /// </summary>
        private void HerarchyProvider_IsProviderConnectedChanged(object sender, ProviderConnectionState e)
        {
            if (!_hierarchyProvider.IsInitialized)
            {
                _hierarchyProvider.InitializationCompleted -= HierarchyProvider_InitializationCompleted;
                _hierarchyProvider.InitializationCompleted += HierarchyProvider_InitializationCompleted;
            }

            RefreshRootAndExplorer();

            OnProviderConnectionChangedEvent(e);
        }

        private void HierarchyProvider_InitializationCompleted(object sender, EventArgs e)
        {
            RefreshRootAndExplorer();
            // Builds the state from the provider itself, since the completion event's arguments
            // carry none.
            var state = new ProviderConnectionState() { IsCompatible = _hierarchyProvider.IsCompatible, IsConnected = _hierarchyProvider.IsConnected };
            OnProviderConnectionChangedEvent(state);
        }

        public event EventHandler<ProviderConnectionState> ProviderConnectionChangedEvent;
        /// <summary>
        /// Public so other code can push a state to listeners; with no subscribers nothing happens.
        /// </summary>
        public void OnProviderConnectionChangedEvent(ProviderConnectionState e)
        {
            ProviderConnectionChangedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Returns a folder element for the directory that contains mirrorPath, or null on any
        /// failure. Metadata comes from the sidecar file "&lt;directory&gt;.remote" when it exists,
        /// and from the server otherwise. For example, with LocalMirrorRoot D:\Mirror,
        /// D:\Mirror\Sites\A\f.txt looks for D:\Mirror\Sites\A.remote and otherwise asks the
        /// provider for C:\cyroRel\Sites\A.
        /// </summary>
        public HierarchyElement GetElementFromPath(string mirrorPath)
        {
            try
            {
                var mirrorFile = Path.GetDirectoryName(mirrorPath) + RemoteSuffix;

                Log.Debug("GetElementFromPath() mirrorPath={MirrorPath} mirrorFile={MirrorFile}", mirrorPath, mirrorFile);
                ElementMetadata elem = null;
                if (!File.Exists(mirrorFile))
                {
                    var webdavpath = Path.GetDirectoryName(mirrorPath).Replace(LocalMirrorRoot, APPROOT);

                    // Both provider calls block the calling thread until they finish.
                    var itemUri = AsyncHelpers.RunSync(() => HierarchyProvider.ShellExtension_GetItemUriFromPathAsync(webdavpath)).Result;
                    elem = new ElementMetadata(AsyncHelpers.RunSync(() => HierarchyProvider.Element_GetAsync(itemUri)).Result);
                }
                else
                {
                    elem = Nornenia.Unify.Common.BaseMetadata.DeSerializeObject<ElementMetadata>(mirrorFile);
                }

                var iriparent = new ItemURI(elem.ItemUri);
                // Always built as a folder with ParentId -1, whatever type the metadata describes.
                var parent = new HierarchyElement()
                {
                    Id = elem.GetElementIdFromItemUri(),
                    ItemUri = elem.ItemUri,
                    ParentId = -1,
                    ElementType = ElementType.Folder,
                    WebDavName = elem.Name,
                    FormatId = elem.FormatId
                };
                return parent;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "GetElementFromPath({MirrorPath}) failed", mirrorPath);
            }
            return null;
        }


        /// <summary>
        /// Never throws. Returns null on success, or the exception from a failed result or a thrown
        /// error after logging it.
        /// </summary>
        public async Task<Exception> UploadFile(string localFilePath, string itemUri, IProgress<int> progress)
        {
            try
            {
                var uploadResult = await HierarchyProvider.Document_ModifyContentAsync(itemUri, localFilePath, progress: progress);
                if (uploadResult.IsFailure)
                {
                    Log.Error(uploadResult.Exception, "UploadFile({LocalFilePath},{ItemUri}) failed", localFilePath, itemUri);
                    return uploadResult.Exception;
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "UploadFile({LocalFilePath},{ItemUri}) failed", localFilePath, itemUri);
                return ex;
            }

        }
        /// <summary>
        /// Blocks until the download finishes, and failures are only logged. With
        /// checkAndSetReadonly, the document's server record is fetched and the local read-only
        /// flag is set from it; if that lookup fails, the file keeps its attributes.
        /// </summary>
        public void DownloadFile(string localFilePath, string itemUri, IProgress<int> progress = null, bool checkAndSetReadonly = true)
        {
            try
            {
                var result = AsyncHelpers.RunSync(() => HierarchyProvider.Document_DownloadAsync(itemUri, localFilePath, progress: progress));
                if (result.IsFailure)
                {
                    Log.Error(result.Exception, "DownloadFile: Document_DownloadAsync failed, localFilePath={LocalFilePath}, itemUri={ItemUri}",
                        localFilePath, itemUri);
                }
                else
                {
                    if (checkAndSetReadonly)
                    {
                        var infoResult = AsyncHelpers.RunSync(() => HierarchyProvider.Document_GetByItemUriAsync(itemUri));
                        if (infoResult.IsFailure)
                        {
                            Log.Error(infoResult.Exception, "DownloadFile: Document_GetByItemUriAsync failed, localFilePath={LocalFilePath}, itemUri={ItemUri}",
                            localFilePath, itemUri);
                            return;
                        }

                        CheckAndSetReadonly(localFilePath, infoResult.Result);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DownloadFile failed, localFilePath={LocalFilePath}, itemUri={ItemUri}",
                    localFilePath, itemUri);
            }
        }

        /// <summary>
        /// Marks the file read-only when the user lacks modify rights, or when the document is
        /// locked with CheckoutStatus 4; the locked case also shows a modal message with the
        /// checkout name and the local checkout time. Otherwise the flag is removed. Attributes are
        /// written only when the flag must change, and other attributes are kept.
        /// </summary>
        public void CheckAndSetReadonly(string mirrorPath, HierarchyDocument serverdoc)
        {
            bool isReadOnly = !HierarchyProvider.Security_IsAllowed(serverdoc.ItemUri, DocumentRights.ModifyAllowed);

            if (serverdoc.ItemStatus.HasFlag(ItemStatuses.Locked) && serverdoc.CheckoutStatus == 4)
            {
                isReadOnly = true;
                MessageBox.Show(
                         string.Format(Localization.Shell_Locked,
                         Path.GetFileName(mirrorPath), serverdoc.CheckoutName, serverdoc.CheckoutDate.Value.ToLocalTime()),
                         Localization.Shell_LockedCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            FileAttributes fileAttributes = File.GetAttributes(mirrorPath);
            if (isReadOnly)
            {
                if (!fileAttributes.HasFlag(FileAttributes.ReadOnly))
                {
                    File.SetAttributes(mirrorPath, fileAttributes | FileAttributes.ReadOnly);
                }
            }
            else
            {
                if (fileAttributes.HasFlag(FileAttributes.ReadOnly))
                {
                    File.SetAttributes(mirrorPath, fileAttributes & ~FileAttributes.ReadOnly);
                }
            }
        }

        /// <summary>
        /// Returns at once, and the rename's outcome is handled in a continuation, so the try only
        /// catches errors raised while starting the call. A failure whose message contains "is not
        /// allowed" after its first character shows a warning box; other failures are logged.
        /// </summary>
        public void RenameFolder(string itemUri, string newname)
        {
            try
            {
                _hierarchyProvider.Element_RenameAsync(itemUri, newname).ContinueWith((resTask) =>
                {
                    var res = resTask.Result;
                    if (res.IsFailure)
                    {
                        Log.Error(res.Exception, "RenameFolder() failed");

                        if (res.Exception.Message.IndexOf("is not allowed", StringComparison.Ordinal) > 0)
                        {
                            MessageBox.Show("Not Authorized.", APPNAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            Log.Error(res.Exception, "RenameFolder() failed");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, "RenameFolder({ItemUri},{NewName}) failed", itemUri, newname);
            }
        }


        /// <summary>
        /// Extensions that get the shorter 218-character limit. List.Contains compares
        /// case-sensitively, so only these lower-case forms match.
        /// </summary>
        private static readonly List<string> _excelExtensions = new List<string> { ".xls", ".xlt", ".xlm", ".xlsx", ".xlsm", ".xltx", ".xltm", ".xlsb", ".xla", ".xlam", ".xll", ".xlw" };


        /// <summary>
        /// Returns mirrorPath unchanged when the long-path reader is off, when the path is under
        /// 218 characters, or when it is under 250 and not an Excel file. Otherwise the file moves
        /// to a root-level folder named &lt;HierarchyID&gt;_&lt;first key&gt;, and its name is
        /// shortened if the path is still over the limit. PathTooLongException is thrown if it
        /// still does not fit.
        /// </summary>
        public string CreateValidMirrorPath(string mirrorPath, string itemUri, ElementMetadata elem)
        {
            if (!_alternateMirrorForLongPathNamesReader.Get())
            {
                return mirrorPath;
            }

            string result = mirrorPath;

            // Check length. An Excel file path (local) has a length of max 218, so we check here.
            // Any other file path is limited to 250 characters.

            const int MaxCharsTotal = 250;
            const int excelFilenameMaxChars = 218;

            if (result.Length < excelFilenameMaxChars)
            {
                return result;
            }

            var resultExtension = Path.GetExtension(mirrorPath);

            if (result.Length < MaxCharsTotal)
            {
                var isExcelFile = _excelExtensions.Contains(resultExtension);
                if (!isExcelFile)
                {
                    return result;
                }
            }

            Log.Debug("CreateValidMirrorPath: too long, for: {MirrorPath}", mirrorPath);

            var iri = new ItemURI(itemUri);

            // Create alternate folder path (ends with Id and is located in root folder)
            var tempFolder = iri.HierarchyID + "_" + iri.FirstPrimaryKeyAsString;
            // Uses the singleton's LocalMirrorRoot, so the folder sits directly under the mirror
            // root; it is created before the new file path is built.
            var alternateFolder = Path.Combine(Instance.LocalMirrorRoot, tempFolder);

            Log.Debug("CreateValidMirrorPath: creating alternate folder {TempPath}", alternateFolder);
            Common.Sync.Syncer.CreateMirrorFolder(alternateFolder, elem);

            var oldFileName = Path.GetFileName(mirrorPath);

            result = Path.Combine(alternateFolder, oldFileName);
            if (result.Length > MaxCharsTotal || (result.Length > excelFilenameMaxChars && _excelExtensions.Contains(resultExtension)))
            {
                Log.Debug("CreateValidMirrorPath: still too long:{Result}", result);
                // Cut the filename length, if path is still too long:
                var maxPathLength = MaxCharsTotal;
                if (result.Length > excelFilenameMaxChars && _excelExtensions.Contains(resultExtension))
                {
                    maxPathLength = excelFilenameMaxChars;
                }
                // Room for the name is the limit minus the folder length minus two more
                // characters, one of them for the separator. For example, a 200-character folder
                // leaves 218-200-2=16 for an Excel file and 250-200-2=48 otherwise.
                var maxFileLength = maxPathLength - alternateFolder.Length - 1 - 1;
                // A name is shortened only when more than 10 characters remain; otherwise the path
                // stays too long and the check below throws.
                if (maxFileLength > 10)
                {
                    var newFileName = PathHelper.CreateValidFileName(oldFileName, maxFileLength);
                    Log.Debug("CreateValidMirrorPath: filename shortened to {NewFileName}", newFileName);
                    result = Path.Combine(alternateFolder, newFileName);
                }
                else
                {
                    Log.Debug("CreateValidMirrorPath: filename cannot be shortened!");
                }
            }


            // The limits are strict here, over 250 in general or over 218 for Excel, so a
            // relocated non-Excel path of exactly 250 characters is accepted.
            if (result.Length > MaxCharsTotal || (result.Length > excelFilenameMaxChars && _excelExtensions.Contains(resultExtension)))
            {
                throw new PathTooLongException("Path too long: " + mirrorPath);
            }

            Log.Debug("CreateValidMirrorPath final result {Result}", result);
            return result;
        }
    }
}
