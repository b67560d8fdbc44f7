/*
 * Runs the tray-resident sync process of a WPF application. It takes files reported by a change
 * handler and a server handler, uploads edited documents, archives new ones through a
 * classification dialog, and shows progress in a notify icon and a status list. The static
 * constructor runs first: it installs logging, exception and assembly-resolve hooks, turns a
 * command-line switch or cyrorel: URI into a pending first action, and uses a named semaphore so a
 * second process forwards that action over IPC and exits. OnStartup then sets the culture, builds
 * the tray icon, status list and both sync handlers, logs in, loads plugins, runs any pending
 * action and starts syncing and a periodic disk cleanup. Every status change goes through
 * AddOrUpdate or RemoveSyncListItem onto the dispatcher, and icon changes are debounced by a
 * one-shot timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using Hardcodet.Wpf.TaskbarNotification;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.API.Service;
using cyroRel.Common;
using cyroRel.Common.Logging;
using cyroRel.Common.WPF;
using cyroRel.Forms;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Forms.IPC;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using cyroRel.Shell.Common.Metadata;
using cyroRel.Shell.Common.Sync;
using cyroRel.Sync.Controls;
using cyroRel.Sync.Services;
using cyroRel.Utils;
using Microsoft.Extensions.Primitives;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using Microsoft.WindowsAPICodePack.ApplicationServices;

namespace cyroRel.Sync
{

  // This app runs the Sync system.

  public partial class App : System.Windows.Application
  {
    /// <summary>
    /// Shared logger for App. It is set in the static constructor before anything else, so static
    /// handlers such as the assembly resolver and the unhandled-exception hook can log from the
    /// first moment.
    /// </summary>
    internal static ILogger Log { get; }
    /// <summary>
    /// Builds IPC messages for the edit/properties and commandaction URI commands. It is
    /// constructed with the logger, so it must be created after Log.
    /// </summary>
    private static IIPCMessageHelper cyroRelIPCData { get; }

    /// <summary>
    /// Runs once before OnStartup. It turns only the first command-line argument into a pending
    /// action stored in firstTimeAction, then enforces a single running instance. Several branches
    /// end the process here with Environment.Exit, and for those OnStartup never runs.
    /// </summary>
    static App()
    {
      SerilogInitializer.InitializeOnce(true);
      Log = Serilog.Log.ForContext<App>();
      cyroRelIPCData = new IPCMessageHelper(Log);

      // These flags only change the semaphore's maximum count further down.
      var restart = false;
      var restartFailure = false;

      // Removing the handler before adding it keeps it from being attached twice to the
      // process-wide event.
      AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
      AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

      // The resolver is hooked before any code here touches plugin assemblies or assemblies with
      // the renamed prefix, so those loads can already be redirected.
      AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve_Sync;

      // Element 0 is the executable path, so only args[1] is inspected and later arguments are
      // ignored.
      var args = Environment.GetCommandLineArgs();

      if(args.Length > 1) {
        var commandLineArgument = args[1];
        Log.Debug("  startup with command line argument[1]: {Arg1:p}", commandLineArgument.FormatValue());
        // All switch comparisons ignore case, so "/RESTART" also sets the flag.
        if(string.Equals(commandLineArgument, "/restart", StringComparison.InvariantCultureIgnoreCase)) {
          restart = true;
        } else if(string.Equals(commandLineArgument, "/restartFailure", StringComparison.InvariantCultureIgnoreCase)) {
          restartFailure = true;
        } else if(string.Equals(commandLineArgument, "/restartOutlook", StringComparison.InvariantCultureIgnoreCase)) {
          // This switch only makes the helper call; the process then continues to the
          // single-instance check like a normal start.
          OutlookFunctions.RestartOutlook();
        } else if(string.Equals(commandLineArgument, "/cleanup", StringComparison.InvariantCultureIgnoreCase)) {
          // The cleanup switch writes a batch script into the user's temp folder and exits without
          // any UI. The script is only written here, not run, and a script already at that path is
          // deleted first.
          var file = Path.Combine(Environment.ExpandEnvironmentVariables("%temp%"), "cyroRel.Cleanup.bat");
          Log.Information("Preparing cleanup file: {File}", file.ToStringEx());
          if(File.Exists(file)) File.Delete(file);

          var provider = WorkerInstance.HierarchyProvider;

          // Server settings are loaded synchronously because the login-cache setting read next
          // comes from them.
          AsyncHelpers.RunSync(() => provider.Setting_GetServerSettingsAsync());

          var loginCache = Environment.ExpandEnvironmentVariables(provider.HierarchySettingsProvider[SettingsName.LOGIN_CACHE]);
          var pluginDiskCache = provider.Plugin_GetCentralPluginFolder();
          var cache = Environment.ExpandEnvironmentVariables(provider.Configuration.CacheFolder);
          using(var writer = new StreamWriter(file)) {
            // Each folder line is written only when its path is non-empty and longer than five
            // characters; shorter values add nothing to the script.
            if(!string.IsNullOrEmpty(loginCache) && loginCache.Length > 5) {
              writer.WriteLine($"RD /S /Q \"{loginCache}\"");
            }

            if(!string.IsNullOrEmpty(pluginDiskCache) && pluginDiskCache.Length > 5) {
              // Changes into %temp%, then removes every directory below it whose name starts with
              // the last segment of the plugin folder. A plugin folder ending in "Plugins" matches
              // both "Plugins" and "Plugins2". %%G is the batch-file form of a FOR variable.
              writer.WriteLine($"pushd \"{Environment.ExpandEnvironmentVariables("%temp%")}\"{Environment.NewLine}FOR /D /r %%G in (\"{Path.GetFileName(pluginDiskCache)}*\") DO RD /S /Q \"%%G\"");
            }

            if(!string.IsNullOrEmpty(cache) && cache.Length > 5) {
              writer.WriteLine($"RD /S /Q \"{cache}\"");
            }
          }

          // Exiting with 0 before the semaphore is created means a cleanup run never counts as a
          // running instance.
          Environment.Exit(0);
        } else if(commandLineArgument.StartsWith("cyrorel:", StringComparison.InvariantCultureIgnoreCase)) {
          CyroRelUriInfo cyroRelUriInfo;
          try {
            // ParseCyroRelUri already exits the process on a malformed URI; this catch handles
            // failures inside CyroRelUriInfo itself.
            cyroRelUriInfo = new CyroRelUriInfo(ParseCyroRelUri(commandLineArgument));
          } catch(Exception e) {
            Log.Error(e, "Could not parse uri.Query: {EnvArgs}", args);
            Console.WriteLine("Could not parse uri.Query: " + args.FormatValue());
            Environment.Exit(-1);
            // Environment.Exit does not return, but the compiler needs a throw so that
            // cyroRelUriInfo is definitely assigned after the catch.
            throw new Exception("Unreachable code?");
          }
          Log.Debug("  startup OriginalURI {OriginalURI:p}, UriLocalPath {UriLocalPath:p}", cyroRelUriInfo.OriginalURI.FormatValue(), cyroRelUriInfo.UriLocalPath.FormatValue());
          // Every case only fills firstTimeAction and runs nothing yet. The message is either
          // forwarded to an already running instance below, or executed by this instance in
          // OnStartup after login. An unknown local path ends the process with -1.
          switch(cyroRelUriInfo.UriLocalPath) {
            case "browse":
              // With item URIs, the message carries all of them. Without any, the raw URI
              // parameters are sent as data.
              if(cyroRelUriInfo.HasItemUri) {
                var environmentName = cyroRelUriInfo.Environmentname;
                string[] viewRoles = null;
                firstTimeAction = new IPCMessageWrapper(new IPCMessage() { Command = IPCMessageCommands.BrowseItem, ItemUris = cyroRelUriInfo.AllItemUris.ToArray(), Data = viewRoles });
              } else {
                firstTimeAction = new IPCMessageWrapper(new IPCMessage() { Command = IPCMessageCommands.BrowseItem, Data = cyroRelUriInfo.URIParams() });
              }

              break;
            case "search":
            {
              firstTimeAction = new IPCMessageWrapper(new IPCMessage() { Command = IPCMessageCommands.Search, Data = cyroRelUriInfo.URIParams() });
              break;
            }
            case "preview":
              if(cyroRelUriInfo.HasItemUri) {
                firstTimeAction = new IPCMessageWrapper(new IPCMessage() { Command = IPCMessageCommands.Preview, ItemUri = cyroRelUriInfo.FirstItemUri });
              } else {
                firstTimeAction = new IPCMessageWrapper(new IPCMessage() { Command = IPCMessageCommands.Preview, Data = cyroRelUriInfo.URIParams() });
              }

              break;
            case "browsewf":
            {
              // Without a "url" parameter, firstTimeAction stays null and the process starts
              // normally with no first action.
              if(cyroRelUriInfo.TryGetValue("url", out StringValues url)) {
                firstTimeAction = new IPCMessageWrapper(new IPCMessage() { Command = IPCMessageCommands.BrowseWF, Data = url });
              }

              break;
            }
            case "archive":
              // Only the parameters under the ARCHIVEPARAMS key are passed on.
              firstTimeAction = new IPCMessageWrapper(new IPCMessage() { Command = IPCMessageCommands.Archive, Data = cyroRelUriInfo.URIParams("ARCHIVEPARAMS") });
              break;
            case "properties":
            case "edit":
              // The builder may return null. In that case no action is set and startup continues
              // as a plain start.
              var ipcW = cyroRelIPCData.BuildForEditProperties(cyroRelUriInfo);
              if(ipcW != null) firstTimeAction = ipcW;
              break;
            case "commandaction":
              var command2 = cyroRelIPCData.BuildForCommandAction(cyroRelUriInfo);
              if(command2 != null) {
                Log.Debug("  startup commandaction {Message:p}", command2.Message.FormatValue());
                firstTimeAction = command2;
              }

              break;
            default:
              Log.Warning("Don't know this command line: {UriLocalPath}", cyroRelUriInfo.UriLocalPath.ToStringEx());
              Console.WriteLine($"Don't know this command line: {cyroRelUriInfo.UriLocalPath.ToStringEx()}");
              Environment.Exit(-1);
              break;
          }//switch

        } //if
      } //if

      // The semaphore is named after the assembly's simple name, so every process of this
      // executable opens the same named semaphore.
      var executablePath = Assembly.GetExecutingAssembly().GetName().Name;

      // createdNew is false when the named semaphore already exists. The maximum count (2 for the
      // restart switches, otherwise 1) only takes effect when this call creates the semaphore; an
      // existing one keeps its own settings.
      singleInstanceWatcher = new Semaphore(0, restart || restartFailure ? 2 : 1, executablePath, out var createdNew);

      if(!createdNew) {
        // A duplicate process that has a pending action sends it to the running instance through
        // the IPC helper, then exits with 0.
        if(firstTimeAction != null) {
          using(var helper = new cyroRel.API.IPC.Helper()) {
            Log.Debug("App doing IPC call {FirstTimeAction}...", firstTimeAction);
            firstTimeAction.FirstTimeAction(helper);
            Environment.Exit(0);
          }
        } //if(firstTimeAction != null)

        // A duplicate process without an action logs its numbered arguments, such as "1: <exe>, 2:
        // /restart", and exits with -2.
        Log.Information("Closing this Process, because there is already another one running! args=[{args:p}]", string.Join(", ", args.Select((s, i) => $"{i + 1}: {s.FormatValue()}")));
        Environment.Exit(-2);
      }
    } //static ctor

    /// <summary>
    /// Returns the parsed Uri or ends the process with -1, so callers never get null. The throw
    /// after Exit only gives the compiler a path that does not return.
    /// </summary>
    private static Uri ParseCyroRelUri(string cyroRelUri)
    {
      try
      {
        return new(cyroRelUri);
      }
      catch(Exception e)
      {
        Console.WriteLine($"Could not parse argument as cyroRel.Uri: {cyroRelUri.ToStringEx()}");
        Log.Error(e, "Could not parse argument as cyroRel.Uri: {Uri}", cyroRelUri);
        Environment.Exit(-1);
        throw new Exception("Unreachable code?");
      }
    }
    /// <summary>
    /// Registers with the Windows Application Restart and Recovery API, so the process is restarted
    /// with /restartFailure after a crash or hang. No restart is requested after patches or
    /// reboots. A failure here is logged and startup goes on.
    /// </summary>
    private void RegisterForRestart()
    {
      Log.Information("RegisterForRestart called");

      try
      {
        // Register the application for restart.
        ApplicationRestartRecoveryManager.RegisterForApplicationRestart(new RestartSettings("/restartFailure", RestartRestrictions.NotOnPatch | RestartRestrictions.NotOnReboot));
      }
      catch(Exception e)
      {
        Log.Error(e, "RegisterForRestart() failed");
      }
    }
    /// <summary>
    /// Registers RecoveryProcedure as the callback Windows calls while recovering this process. A
    /// failure is only logged.
    /// </summary>
    private void RegisterForRecovery()
    {
      Log.Information("RegisterForRecovery called");

      try
      {
        // Register the application for recovery.
        ApplicationRestartRecoveryManager.RegisterForApplicationRecovery(new RecoverySettings(new RecoveryData(RecoveryProcedure, null), 0));
      }
      catch(Exception e)
      {
        Log.Error(e, "RegisterForRecovery() failed");
      }
    }
    /// <summary>
    /// Called by Windows during recovery. It first checks for a user cancel through PingSystem,
    /// then reports recovery as finished. It returns 0 in every case, including after logging an
    /// exception.
    /// </summary>
    private int RecoveryProcedure(object state)
    {
      try
      {
        // Ping the system to keep the process alive.
        PingSystem();

        // Tell the Restart Manager you are done recovering.
        ApplicationRestartRecoveryManager.ApplicationRecoveryFinished(true);
      }
      catch(Exception e)
      {
        Log.Error(e, "RecoveryProcedure() failed");
      }

      return 0;
    }
    private void PingSystem()
    {
      // Report that the program has not crashed and is not hanging.
      Log.Information("PingSystem called");

      // Check to verify that the user has not clicked the Cancel button. If they have clicked Cancel, exit the program.
      if(ApplicationRestartRecoveryManager.ApplicationRecoveryInProgress())
      {
        // Exit code 2 ends the recovering process at once, so ApplicationRecoveryFinished is never
        // reached on a cancel.
        Log.Information("Recovery has been canceled by user.");
        Environment.Exit(2);
      }
    }
    /// <summary>
    /// Only shows a warning balloon; the command argument is not used. OnStartup calls it for
    /// /restartFailure after notifyIcon exists, which the balloon needs.
    /// </summary>
    private void RecoverLastSession(string command)
    {
      Log.Information("RecoverLastSession called");
      try
      {
        notifyIcon.ShowBalloonTip("cyroRel", "recovered from failure.", BalloonIcon.Warning);
      }
      catch(Exception e)
      {
        Log.Error(e, "RecoverLastSession() failed");
      }
    }
    /// <summary>
    /// Refreshes the enabled state of the start and stop commands. Both stay null until their
    /// properties are first read, which is why they are called with null checks.
    /// </summary>
    public void ChangedSyncHandler_IsAlive_Changed_UI()
    {
      stopSyncProcessCommand?.RaiseCanExecuteChanged();
      startSyncProcessCommand?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The command is created lazily and cached, so ChangedSyncHandler_IsAlive_Changed_UI raises
    /// CanExecuteChanged on the same instance the UI is bound to. Stop is enabled only while the
    /// change handler is alive; Start only while it is not.
    /// </summary>
    public ICommand StopSyncProcessCommand => stopSyncProcessCommand ?? (stopSyncProcessCommand = new DelegateCommand(() => { StopSyncer(); }, () => ChangedSyncHandler.IsAlive));

    public ICommand StartSyncProcessCommand => startSyncProcessCommand ?? (startSyncProcessCommand = new DelegateCommand(() => { StartSyncer(); }, () => !ChangedSyncHandler.IsAlive));

    /// <summary>
    /// Its can-execute delegate returns false, so this command stays disabled.
    /// </summary>
    public ICommand CrashCommand => new DelegateCommand(() => Environment.FailFast("CRASH test"), () => false);

    /// <summary>
    /// Each read returns a new command. Rescan stops both handlers without a balloon, empties the
    /// status list and starts again, so the entries are rebuilt from scratch.
    /// </summary>
    public ICommand RescanCommand => new DelegateCommand(() =>
    {
      StopSyncer(false);
      SyncListItems.Clear();
      StartSyncer(false);
    });

    /// <summary>
    /// Stops syncing without a balloon, then runs the cleanup. StartCleanup skips the work while
    /// the server sync timer runs or another cleanup is active. Afterwards it restarts only the
    /// server handler, so the change handler stays stopped.
    /// </summary>
    public ICommand CleanupCommand => new DelegateCommand(() =>
    {
      StopSyncer(false);
      StartCleanup();
    });

    /// <summary>
    /// _isSettingsOpen keeps a second click from queuing another dialog. It is reset on the
    /// dispatcher once OpenSettingsDialog returns.
    /// </summary>
    public ICommand SettingsCommand => new DelegateCommand(() =>
    {
      if(!_isSettingsOpen)
      {
        _isSettingsOpen = true;
        IPCHandler.EnsureDispatcherInitialized();
        Dispatcher.InvokeAsync(() =>
        {

          MainViewModel.OpenSettingsDialog(Worker.HierarchyProvider);
          _isSettingsOpen = false;
        });
      }
    });

    public string TaskbarIcon => "cyroRel_512.ico";

    /// <summary>
    /// The order of steps matters. Culture comes first so localized texts use it. Next come the
    /// tray icon and status list, which balloons and AddOrUpdate need, then restart registration,
    /// the sync handlers and IPC, login, plugins, the pending first action, and finally the syncer
    /// and cleanup timer. Any exception that reaches the outer catch ends the process with code 1.
    /// </summary>
    protected override void OnStartup(StartupEventArgs e)
    {
      try
      {
        base.OnStartup(e);
        Log.Information("Shell.Sync Starting up...");

        try
        {
          Log.Debug("Setting ProcessPriority to Idle");
          // Idle priority gives the sync process CPU time only when other processes do not need
          // it.
          Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Idle;

          Log.Debug("evaluate Language");
          // German is the default culture; a non-empty configured language replaces it.
          var culture = CultureBuilder.Create("de");

          if(!string.IsNullOrEmpty(ConfigurationService.Instance.Configuration.Language))
            culture = CultureBuilder.Create(ConfigurationService.Instance.Configuration.Language);

          Log.Debug("new CultureInfo={NewInfo}", culture);
          Localization.Culture = culture;

          System.Threading.Thread.CurrentThread.CurrentCulture = culture;
          System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
          System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
          System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
          // Overriding the default Language metadata makes WPF elements and text elements format
          // dates and numbers with this culture; without it WPF formats with en-US.
          var language = XmlLanguage.GetLanguage(culture.IetfLanguageTag);
          System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(language));
          FrameworkContentElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.Documents.TextElement), new FrameworkPropertyMetadata(language));
        }
        catch(Exception ex)
        {
          Log.Error(ex, "Setting Language");
        }

        dialogService = new DialogService();
        cyroRel.Forms.Helper.InitializeCommonService(Application.Current.Dispatcher ?? throw new InvalidOperationException("Application has no dispatcher set."));
        // The tray icon resource is looked up by the key "NotifyIcon". The cast throws if the
        // resource is missing or of another type.
        notifyIcon = new NotifyService((Hardcodet.Wpf.TaskbarNotification.TaskbarIcon) FindResource("NotifyIcon"));
        SetNotifyIcon(Icons.cyroRel_sync_neutral_16, "cyroRel_sync_neutral_16");

        SyncListItems = new SyncListItemsCollection<SyncListItem>();
        // The collection is passed by ref to the view model. The handler below refreshes the tray
        // icon whenever ProcessingCount changes.
        SyncListViewModel = new SyncStatusListViewModel(ref SyncListItems, this);
        SyncListViewModel.PropertyChanged += (s, e2) =>
        {
          if(e2.PropertyName == "ProcessingCount")
          {
            UpdateNotifyIcon();
          }
        };

        RegisterForRestart();

        RegisterForRecovery();

        // Only an exact, case-sensitive "/restartFailure" marks the session as recovered, which
        // later suppresses the start balloon.
        if(Environment.GetCommandLineArgs().Length > 1 && Environment.GetCommandLineArgs()[1] == "/restartFailure")
        {
          recovered = true;
          RecoverLastSession(Environment.GetCommandLineArgs()[1]);
        }

        changedSyncHandler = new ChangedSyncHandler(SyncListViewModel);
        // Both handlers report files through Sync_SyncFile. The server handler also pushes list
        // updates through AddOrUpdate.
        changedSyncHandler.SyncFileEvent += async (s, filename) => await Sync_SyncFile(filename);

        serverSyncHandler = new ServerSyncHandler(SyncListViewModel);
        serverSyncHandler.UpdateSyncListEvent += (s, syncListItem) => AddOrUpdate(syncListItem);

        serverSyncHandler.SyncFileEvent += async (s, filename) => await Sync_SyncFile(filename);

        IPCHandler.EnsureDispatcherInitialized();
        ipcHandler = new IPCHandler(serverSyncHandler);

        var ilh = new IdentityLoginHelper(Worker.HierarchyProvider, null);
        Worker.HierarchyProvider.SetIdentityLoginHelper(ilh);
        // The bearer token from before login is kept so the code can tell afterwards whether login
        // produced a newer one.
        var oldToken = Worker.HierarchyProvider.State?.BearerToken;

        // Login runs as a queued dispatcher operation while this UI thread loops, sleeping 1 ms
        // and pumping messages with DoEvents so the queued operation can run. A failed or throwing
        // login still completes the source with Failed and no token, so the loop ends once the
        // login operation finishes.
        var comp = new TaskCompletionSource<(IdentityLoginSuccessValues loginValues, TokenInfo newToken)>();
        _ = Dispatcher.InvokeAsync(async () =>
        {
          try
          {
            var ret = await ilh.Login(false);
            comp.SetResult(ret); //using the local Method
          }
          catch(Exception ex)
          {
            Log.Error(ex, "Login failed");
            comp.SetResult((IdentityLoginSuccessValues.Failed, default(TokenInfo)));
          }
        });
        //wait until finished but "do some UI stuff meanwhile"
        while(!comp.Task.IsCompleted)
        {
          Thread.Sleep(1);
          System.Windows.Forms.Application.DoEvents();
        }

        // The provider is re-initialized only when the new token was created after the old one. A
        // missing new token makes the lifted comparison false. A missing old token compares
        // against DateTime.MinValue, so any new token wins. Example: old token created at 08:00
        // and new one at 09:00 gives a re-initialization.
        if(comp.Task.Result.newToken?.CreatedUtc > (oldToken?.CreatedUtc ?? DateTime.MinValue))
        {
          Worker.ReInitializeHierarchyProvider();
        }

        mvm = new MainViewModel(Worker.HierarchyProvider, EventsMonitorArgumentChecker.HasEventsMonitorArgument(e.Args));
        HierarchyProviderService.Instance.HierarchyProvider = Worker.HierarchyProvider;
        MainViewModel.InitMainSettingsProvider();
        // From here on, connection changes are handled by Instance_ProviderConnectionChangedEvent.
        Worker.ProviderConnectionChangedEvent += Instance_ProviderConnectionChangedEvent;
        if(!Worker.IsOffline)
        {
          Worker.ReloadSettings();

          // The plugin folder returned here is also where CurrentDomain_AssemblyResolve_Sync
          // searches. When starting offline it stays empty, and the resolver skips the plugin
          // lookup until a later connection sets it.
          _pluginsPath = AsyncHelpers.RunSync(() => mvm.InitializePlugins()); //OnStartup()
          SetNotifyIcon(Icons.cyroRel_sync_neutral_16, "cyroRel_sync_neutral_16");
        }
        else
        {
          notifyIcon.ShowBalloonTip("cyroRel", Localization.Sync_OfflineMessage, BalloonIcon.Info);
          SetNotifyIcon(Icons.cyroRel_sync_offline_16, "cyroRel_sync_offline_16");
        }

        // The first instance runs its own pending action here, after login and plugins, through
        // the same IPC helper a second instance would use to forward it.
        if(firstTimeAction != null) {
          using(var helper = new cyroRel.API.IPC.Helper()) {
            Log.Debug("OnStartup doing IPC call {FirstTimeAction}...", firstTimeAction.Message);
            firstTimeAction.FirstTimeAction(helper);
          }
        }

        // The start balloon is shown only for a normal online start, not after crash recovery and
        // not offline.
        StartSyncer(!recovered && !Worker.IsOffline);
        // The timer is created once with AutoReset, so it keeps firing. Its interval is set again
        // on every pass through this code.
        if(cleanupTimer == null)
        {
          Log.Debug("Create cleanupTimer");
          cleanupTimer = new()
          {
            AutoReset = true
          };
          cleanupTimer.Elapsed += CleanupTimer_Elapsed;
        }
        Log.Debug("Set cleanupTimer Interval to {Interval} mins", Worker.Offline_DiskCleanupFrequency.ToStringEx());
        // The setting is in minutes: 30 becomes 30 × 60 × 1000 = 1,800,000 ms. System.Timers.Timer
        // rejects an interval of zero or less with an ArgumentException, which the outer catch
        // turns into exit code 1.
        cleanupTimer.Interval = Worker.Offline_DiskCleanupFrequency * 60 * 1000; //interval in ms
        cleanupTimer.Start();

        Worker.SyncIPC.SendSyncAlive();
      }
      catch(Exception ex)
      {
        Log.Error(ex, "OnStartup() failed");
        Environment.Exit(1);
      }
    } //+OnStartup

    /// <summary>
    /// Runs on a thread-pool thread on each tick. It starts nothing while the server sync loop runs
    /// or a cleanup is already active.
    /// </summary>
    private void CleanupTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      Log.Debug("CleanupTimer_Elapsed: ServerSyncHandler.serverSyncTimerRunning={SyncTimerRunning}, cleanupIsRunning={CleanupIsRunning}", ServerSyncHandler.serverSyncTimerRunning, cleanupIsRunning);
      if(!ServerSyncHandler.serverSyncTimerRunning && !cleanupIsRunning) //Stop the Timer when the Loop is running
      {
        StartCleanup();
      }
    }

    /// <summary>
    /// The work runs in a task, so callers return at once, and the guard is checked again inside
    /// it. During a cleanup the timer is disabled and server sync stopped. The finally block
    /// restores both, shows the synced icon and clears the flag whether the cleanup succeeded or
    /// threw. Icon changes are dispatched because SetNotifyIcon touches instance state shared with
    /// the UI thread.
    /// </summary>
    private void StartCleanup()
    {
      Task.Run(() => //running this in parallel
      {
        Log.Debug("StartCleanup: ServerSyncHandler.serverSyncTimerRunning={SyncTimerRunning}, cleanupIsRunning={CleanupIsRunning}", ServerSyncHandler.serverSyncTimerRunning, cleanupIsRunning);
        if(!ServerSyncHandler.serverSyncTimerRunning && !cleanupIsRunning) //Stop the Timer when the Loop is running
        {
          Log.Debug("StartCleanup starting");
          try
          {
            cleanupIsRunning = true;
            cleanupTimer.Enabled = false;
            serverSyncHandler.Stop();
            Dispatcher.Invoke(() => //Dispatch to get notifyIcon
            {
              SetNotifyIcon(Icons.cyroRel_sync_syncing_16, "cyroRel_sync_syncing_16");
            });

            // Cleanup receives the configured disk usage limit for the offline cache.
            Syncer.Cleanup(Worker.Offline_DiskUsageLimit);
          }
          catch(Exception e)
          {
            Log.Error(e, "StartCleanup failed");
          }
          finally
          {
            Log.Debug("StartCleanup finished");
            Dispatcher.Invoke(() => //Dispatch to get notifyIcon
            {
              SetNotifyIcon(Icons.cyroRel_sync_synced_16, "cyroRel_sync_synced_16");
            });

            serverSyncHandler.Start();
            cleanupTimer.Enabled = true;
            cleanupIsRunning = false;
          }
        }
      });
    }
    /// <summary>
    /// Picks one icon by priority. Any file in progress gives syncing. Otherwise any list entry in
    /// Error or Conflict gives error. Otherwise offline, which is also used when Worker is null.
    /// Otherwise synced.
    /// </summary>
    private void UpdateNotifyIcon()
    {
      if(SyncListViewModel.ProcessingCount > 0)
      {
        SetNotifyIcon(Icons.cyroRel_sync_syncing_16, "cyroRel_sync_syncing_16");
      }
      else if(SyncListItems.Count(i => i.Status == SyncStatus.Error || i.Status == SyncStatus.Conflict) > 0)
      {
        SetNotifyIcon(Icons.cyroRel_sync_error_16, "cyroRel_sync_error_16");
      }
      else if(Worker?.IsOffline ?? true)
      {
        SetNotifyIcon(Icons.cyroRel_sync_offline_16, "cyroRel_sync_offline_16");
      }
      else
      {
        SetNotifyIcon(Icons.cyroRel_sync_synced_16, "cyroRel_sync_synced_16");
      }
    }

    /// <summary>
    /// Works as a one-shot timer: the icon is applied 500 ms after the latest change, and each
    /// change restarts that delay through Change. A burst of changes therefore shows only the final
    /// icon. The callback runs on a thread-pool thread and reads _currentNotifyIcon at the moment
    /// it fires.
    /// </summary>
    private void RestartNotifyIconTimer()
    {
      if(_setNotifyIconTimer == null)
      {
        _setNotifyIconTimer = new System.Threading.Timer(state => notifyIcon.Icon = _currentNotifyIcon, null, NOTIFYICONSETDELAY, Timeout.Infinite);
      }
      else
      {
        _ = _setNotifyIconTimer.Change(NOTIFYICONSETDELAY, Timeout.Infinite);
      }
    }
    /// <summary>
    /// Comparing by name skips repeats of the same state, so the delay is not restarted when
    /// nothing changed.
    /// </summary>
    private void SetNotifyIcon(System.Drawing.Icon newNotifyIcon, string iconName)
    {
      if(!string.Equals(_currentNotifyIconName, iconName))
      {
        _currentNotifyIconName = iconName;
        _currentNotifyIcon = newNotifyIcon;
        RestartNotifyIconTimer();
      }
    }

    /// <summary>
    /// Disposes the IPC handler and tray icon. If either throws, the exception is logged and
    /// base.OnExit is skipped.
    /// </summary>
    protected override void OnExit(ExitEventArgs e)
    {
      try
      {
        ipcHandler.Dispose();
        notifyIcon.Dispose();

        base.OnExit(e);
      }
      catch(Exception ex)
      {
        Log.Error(ex, "OnExit() failed");
      }
    }

    /// <summary>
    /// Tries the renamed prefix first, then the executable folder, then the plugin folder.
    /// Returning null leaves the load to fail in the runtime.
    /// </summary>
    private static System.Reflection.Assembly CurrentDomain_AssemblyResolve_Sync(object sender, ResolveEventArgs args)
    {
      // Requests for Nornenia.Unify.* assemblies are redirected to cyroRel.* assemblies. For
      // example, "Nornenia.Unify.Common" loads "cyroRel.Common".
      var norneniaUnify = "Nornenia.Unify.";
      if(args.Name.StartsWith(norneniaUnify, StringComparison.CurrentCultureIgnoreCase))
      {
        return Assembly.Load("cyroRel." + args.Name[norneniaUnify.Length..]);
      }

      //The Problem here is: AssemblyResolve sometimes was already triggered, then there is an AssemblyResolve for Nornenia.Unify... even though it is INSIDE the executing folder ...so it is not loaded from Plugin folder.
      //next: AssemblyResolve with "cyroRel.API... " which triggers a loop

      //We need to load all Assemblies from the Source folder first, unless the Assembly is not found there
      var baseFilePath = Path.Combine(CurrentDomainHelper.GetExecutableDirectory(), args.Name + ".dll");
      if(File.Exists(baseFilePath))
      {
        return Assembly.LoadFrom(baseFilePath);
      }

      // _pluginsPath stays empty until plugins have been initialized, so requests before that
      // return null here.
      if(!string.IsNullOrEmpty(_pluginsPath) && Directory.Exists(_pluginsPath))
      {
        Log.Debug("_pluginsPath={PluginsPath}", _pluginsPath.ToStringEx());
        // Only on the first plugin lookup: if a "Core" subfolder exists, _pluginsPath is switched
        // to it for this and all later lookups. _firstPathCheck is set even when the check throws.
        if(!_firstPathCheck)
        {
          Log.Debug("_firstPathCheck");
          try
          {
            var corePath = Path.Combine(_pluginsPath, "Core");
            Log.Debug("corePath={CorePath}", corePath.ToStringEx());
            if(Directory.Exists(corePath))
            {
              Log.Debug("corePath exits");
              _pluginsPath = corePath;
            }
            else
            {
              Log.Debug("Core Path does not exists, so we will leave the _pluginsPath as it is");
            }
          }
          catch(Exception e)
          {
            Log.Error(e, "Error checking if use Core Folder or rootFolder in _pluginsPath={PluginsPath}", _pluginsPath.ToStringEx());
          }
          _firstPathCheck = true;
        }

        string infoCulture = null;
        string infoName;
        // A name containing "Version" is treated as a full display name and split with
        // AssemblyName. Any other name is taken as a file name, and its extension, if present, is
        // dropped.
        if(args.Name.Contains("Version"))
        {
          var an = new AssemblyName(args.Name);
          infoName = an.Name;
          infoCulture = an.CultureName;
        }
        else
        {
          infoName = Path.GetFileNameWithoutExtension(args.Name);
        }

        var pathPlugins = _pluginsPath;
        // Satellite assemblies are looked up in a culture subfolder. A display name with
        // Culture=fr yields "<plugins>\fr\<Name>.dll"; a neutral one yields
        // "<plugins>\<Name>.dll".
        if(!string.IsNullOrEmpty(infoCulture)) pathPlugins = Path.Combine(pathPlugins, infoCulture);
        pathPlugins = Path.Combine(pathPlugins, infoName + ".dll");
        Log.Debug("CurrentDomain_AssemblyResolve: pathPlugins={PathPlugins}", pathPlugins.ToStringEx());
        if(File.Exists(pathPlugins))
        {
          var assembly = Assembly.LoadFrom(pathPlugins);
          if(assembly is not null)
          {
            Log.Debug("{Source} - requested: {ArgsName} => {AssFullName} loaded successfully", "CurrentDomain_AssemblyResolve", args.Name, assembly.FullName);
          }
          else
          {
            Log.Debug("{Source} - {ArgsName} => {Result}", "CurrentDomain_AssemblyResolve", args.Name, "loading failed");
          }

          return assembly;
        }
      }

      return null;
    }

    /// <summary>
    /// Logs whatever the event provides, covering null args, a null exception object and a
    /// non-Exception object. It then starts a new process with /restartFailure in every case.
    /// </summary>
    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      if(e == null)
      {
        Log.Error("Unhandled Exception occured but the UnhandledExceptionEventArgs is null");
      }
      else if(e.ExceptionObject == null)
      {
        Log.Error("Unhandled Exception occured but the UnhandledExceptionEventArgs.ExceptionObject is null");
      }
      else
      {
        var exception = e.ExceptionObject as Exception;
        if(exception == null)
        {
          Log.Error("Unhandled Exception occured but the UnhandledExceptionEventArgs.ExceptionObject is not an Exception Object");
        }
        else
        {
          Log.Error(exception, "Unhandled Exception occured");
        }

      }
      Restart("/restartFailure");
    }
    /// <summary>
    /// Starts a new process with the argument through ProcessHelper. The callback passed along
    /// queues Application shutdown on the dispatcher of this process.
    /// </summary>
    private static void Restart(string argument)
    {
      Log.Debug("Restart: argument={Argument}", argument.ToStringEx());

      ProcessHelper.StartSync(argument, true, p => Current.Dispatcher.InvokeAsync(Current.Shutdown), null);
    }

    /// <summary>
    /// The server handler gets a fresh cancellation token source before it starts, so a source
    /// cancelled by an earlier stop is replaced. Failures are only logged, and the balloon is then
    /// not shown.
    /// </summary>
    public void StartSyncer(bool showBalloon = true)
    {
      try
      {
        Log.Debug("StartSyncer()");
        SyncListViewModel.SyncRunning = true;

        serverSyncHandler.cancelToken = new(); //reinit
        changedSyncHandler.Start();

        serverSyncHandler.Start();

        if(showBalloon) notifyIcon.ShowBalloonTip("cyroRel", Localization.Sync_StartSyncMessage, BalloonIcon.Info);
      }
      catch(Exception e)
      {
        Log.Error(e, "StartSyncer() failed");
      }
    }

    /// <summary>
    /// Stops both handlers, marks sync as stopped and resets the processing count. Through the
    /// PropertyChanged hook, the reset can move the icon away from syncing.
    /// </summary>
    public void StopSyncer(bool showBalloon = true)
    {
      try
      {
        Log.Information("StopSyncer()");
        changedSyncHandler.Stop();
        serverSyncHandler.Stop();

        SyncListViewModel.SyncRunning = false;
        SyncListViewModel.ProcessingCountReset();

        if(showBalloon) notifyIcon.ShowBalloonTip("cyroRel", Localization.Sync_StopSyncMessage, BalloonIcon.Info);
      }
      catch(Exception e)
      {
        Log.Error(e, "StopSyncer() failed");
      }

    }

    public async Task Sync_SyncFile(string mirrorPath)
    {
      // Builds the log prefix; the closing parenthesis comes from the log templates that use it.
      string MethodName() => "Sync_SyncFile(" + mirrorPath.ToStringEx();

      (bool remote, bool favorite) Check(string file)
      {
        var fileInfo = new FileInfo(file);
        return (fileInfo.Exists && fileInfo.Length > 0, file.StartsWith(Worker.LocalMirrorRoot + @"\Favorites"));
      }

      try
      {
        Log.Debug("{Method})", MethodName());

        // Offline, the file is only listed as Queued; no upload or dialog happens.
        if(Worker.IsOffline)
        {
          Log.Debug("{Method} isOffline=true", MethodName());
          AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Queued, SyncMessage = Localization.Sync_StatusQueued });
          return;
        }

        var remoteFile = mirrorPath + ".remote";
        var (remote, favorite) = Check(remoteFile);
        if(remote && !favorite)
        {
          // For a non-favorite file, its metadata is first rebuilt from the server. The mirror
          // root is mapped to C:\cyroRel to look up its item URI.
          var path = mirrorPath.Replace(Worker.LocalMirrorRoot, @"C:\cyroRel");
          Log.Debug("restore the remote file for path={Path}", path.ToStringEx());
          var itemUriTask = await Worker.HierarchyProvider.ShellExtension_GetItemUriFromPathAsync(path);
          // If either server lookup fails, only a warning is logged. The file still goes on to
          // ModifyDocument with the sidecar it already has.
          if(itemUriTask.IsSuccess && !string.IsNullOrEmpty(itemUriTask.Result))
          {
            var docResult = await Worker.HierarchyProvider.Document_GetByItemUriAsync(itemUriTask.Result, false);
            if(docResult.IsSuccess && docResult.Result != null)
            {
              Syncer.MarkFileSynced(mirrorPath, new DocumentMetadata(docResult.Result), true);
            }
            else
            {
              Log.Warning("{Method} could not retrieve the HierarchyDocument for itemUri {ItemUri}", MethodName(), itemUriTask.Result.ToStringEx());
            }
          }
          else
          {
            Log.Warning("{Method} could not retrieve the itemUri for path {Path}", MethodName(), path.ToStringEx());
          }
        }

        // A non-empty sidecar means the file is already a server document, so it is modified.
        // Otherwise it is treated as new and archived by CreateDocument, which runs synchronously.
        if(remote)
        {
          await ModifyDocument(mirrorPath, remoteFile);
          Log.Debug("{Method} modified!", MethodName());
        }
        else
        {
          CreateDocument(mirrorPath, remoteFile);
          Log.Debug("{Method} created!", MethodName());
        }
      }
      catch(Exception ex)
      {
        Log.Error(ex, "Sync_SyncFile({MirrorPath}) failed", mirrorPath);
        AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Error, Exception = ex, SyncMessage = Localization.Sync_StatusError });
      }
    }

    /// <summary>
    /// Checks run in order, and each can stop the upload: environment match, a document item URI,
    /// version conflict, modify right, then lock. The file is uploaded only when all of them pass.
    /// </summary>
    private async Task ModifyDocument(string mirrorPath, string remoteFile)
    {
      Log.Debug("ModifyDocument({MirrorPath})", mirrorPath);
      var metadata = BaseMetadata.DeSerializeObject<DocumentMetadata>(remoteFile);
      // A sidecar from another environment is skipped silently, without a list entry.
      if(!metadata.EnvironmentName.Equals(Worker.HierarchyProvider.Configuration.EnvironmentName))
        return;

      AddOrUpdate(new SyncListItem
      {
        Name = mirrorPath,
        Status = SyncStatus.Syncing,
        SyncMessage = string.Format(Localization.Sync_StatusSyncing, Path.GetFileName(mirrorPath))
      });

      // Only item URIs with an Eid are fetched from the server. Others are logged and skipped,
      // which leaves the Syncing entry in the list.
      var itemposi = new ItemURI(metadata.ItemUri);

      HierarchyDocument serverdoc = null;
      if(itemposi.HasEid)
      {
        var docResult = await Worker.HierarchyProvider.Document_GetByItemUriAsync(metadata.ItemUri, false);
        if(docResult.IsSuccess && docResult.Result != null)
        {
          serverdoc = docResult.Result;
        }
        else
        {
          Log.Warning("ModifyDocument({MirrorPath}) could not retrieve info for {ItemUri}", mirrorPath, metadata.ItemUri);
          return;
        }
      }
      else
      {
        Log.Warning("ModifyDocument({MirrorPath}) not a document? {ItemUri}", mirrorPath, metadata.ItemUri);
        return;
      }

      if(!CheckFileVersion(mirrorPath, remoteFile, serverdoc, metadata))
        return;

      if(!Worker.HierarchyProvider.Security_IsAllowed(metadata.ItemUri, DocumentRights.ModifyAllowed))
      {
        notifyIcon.ShowBalloonTip("cyroRel", string.Format(Localization.Sync_Error_ModifyRight, Path.GetFileName(mirrorPath)), BalloonIcon.Error);
        AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Error, Exception = new("No Rights."), SyncMessage = Localization.Sync_StatusError_DocumentModifyAllowed });
        return;
      }

      if(!await CheckLock(mirrorPath, serverdoc))
        return;

      await UploadFile(mirrorPath, remoteFile, metadata);
    }

    /// <summary>
    /// Returns true when the server document is not locked, or is locked with a checkout status
    /// other than the two handled below. It also returns true when the user agrees to take over a
    /// checkout from another machine and re-locking succeeds. Every false result first records an
    /// Error entry.
    /// </summary>
    internal async Task<bool> CheckLock(string mirrorPath, HierarchyDocument serverdoc)
    {
      if(serverdoc.ItemStatus.HasFlag(ItemStatuses.Locked))
      {
        var checkoutStatus = (CheckOutStatus) serverdoc.CheckoutStatus;
        Log.Debug("modifyDocument({MirrorPath}) CheckOutStatus = {Status}", mirrorPath, checkoutStatus);
        switch(checkoutStatus)
        {
          case CheckOutStatus.CheckedOutDiffMachine:
            // Blocks on a top-most Yes/No prompt that names the other machine; No stops the
            // upload.
            if(dialogService.ShowTopMost(string.Format(Localization.Sync_CheckedOutDiffMachine_Prompt, Path.GetFileName(mirrorPath), serverdoc.CheckoutMaschine), "cyroRel",
                MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
              AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Error, SyncMessage = string.Format(Localization.Sync_StatusError_LockDiffMachine, serverdoc.CheckoutMaschine) });
              return false;
            }

            var lockDocResult = await Worker.HierarchyProvider.Document_LockAsync(serverdoc.ItemUri);
            if(lockDocResult.IsFailure)
            {
              Log.Error(lockDocResult.Exception, "Could not re-lock document!");
              notifyIcon.ShowBalloonTip("cyroRel", string.Format(Localization.Sync_Error_Lock, Path.GetFileName(mirrorPath)), BalloonIcon.Error);
              AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Error, Exception = lockDocResult.Exception, SyncMessage = Localization.Sync_StatusError_Lock });
              return false;
            }

            break;
          case CheckOutStatus.CheckedOutByOther:
            var sb = new System.Text.StringBuilder();
            // The same text is used for the balloon and for the exception stored on the list
            // entry.
            sb.Append(string.Format(Localization.Sync_Error_Locked, Path.GetFileName(mirrorPath), serverdoc.CheckoutName, serverdoc.CheckoutDate.Value.ToLocalTime()));
            notifyIcon.ShowBalloonTip("cyroRel", sb.ToString(), BalloonIcon.Error);
            AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Error, Exception = new(sb.ToString()), SyncMessage = string.Format(Localization.Sync_StatusError_Locked, serverdoc.CheckoutName, serverdoc.CheckoutDate.Value.ToLocalTime()) });
            return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Returns true when the upload should go on. A conflict exists only when the server version is
    /// newer than the sidecar's: server 5 against local 3 conflicts, while equal versions pass. The
    /// dialog runs on the dispatcher, and this thread waits for its result.
    /// </summary>
    private bool CheckFileVersion(string mirrorPath, string remoteFile, HierarchyDocument serverdoc, DocumentMetadata metadata)
    {
      Log.Information("CheckFileVersion called");
      Log.Debug("mirrorPath={MirrorPath}, remoteFile={RemoteFile}", mirrorPath.ToStringEx(), remoteFile.ToStringEx());

      if(serverdoc != null && serverdoc.Version > metadata.Version)
      {
        Log.Information("checkFileVersion({MirrorPath}) Conflict!", mirrorPath);
        AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Conflict, SyncMessage = string.Format(Localization.Sync_StatusConflict, serverdoc.Version, metadata.Version) });

        var fileInfo = new FileInfo(mirrorPath);
        var localDoc = new LocalDocumentMetadata { FileName = metadata.FileName, FileSize = fileInfo.Length, Modified = fileInfo.LastWriteTime, Author = metadata.Author, Version = metadata.Version };

        var dispatchTask = Dispatcher.InvokeAsync(() =>
        {
          // The conflict window gets the mirror file path, made by removing ".remote" from the
          // sidecar name.
          var diag = new ConflictWindow(remoteFile.Replace(".remote", string.Empty), localDoc, serverdoc);
          var dialogResult = diag.ShowDialog();
          if(dialogResult.HasValue && dialogResult.Value)
          {
            // "Upload local" queues the file and returns true. Any other confirmed choice lets the
            // server copy win: both files are deleted, the item is downloaded again and false is
            // returned. A cancelled dialog is recorded as a user abort.
            if(diag.ConflictResultIsUploadLocal.GetValueOrDefault())
            {
              AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Queued, SyncMessage = Localization.Sync_StatusQueued });
              return true;
            }

            AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Synced, SyncMessage = string.Format(Localization.Sync_StatusSynced, DateTime.Now.ToLocalTime()) });
            File.Delete(mirrorPath);
            File.Delete(remoteFile);
            metadata.DownloadItem(mirrorPath);
            return false;
          }

          AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Error, Exception = new(Localization.Sync_UserAborted), SyncMessage = Localization.Sync_StatusError });
          return false;
        });
        dispatchTask.Wait();
        if(!dispatchTask.Result) return false;
      }
      return true;
    }

    private async Task UploadFile(string mirrorPath, string remoteFile, DocumentMetadata metadata)
    {
      Log.Information("UploadFile called");
      Log.Debug("mirrorPath={MirrorPath}, remoteFile={RemoteFile}", mirrorPath.ToStringEx(), remoteFile.ToStringEx());

      // Worker.UploadFile reports failure by returning the exception, not by throwing it.
      Exception ex = await Worker.UploadFile(mirrorPath, metadata.ItemUri, null);
      if(ex == null)
      {
        // The metadata is refreshed before it is written through MarkFileSynced, so the sidecar
        // holds the refreshed values.
        metadata.refresh();

        Syncer.MarkFileSynced(mirrorPath, metadata, false);

        //if mirrorPath is in the localMirror, download this updates
        if(mirrorPath.StartsWith(Worker.LocalMirrorRoot))
        {
          Worker.RefreshShell(remoteFile);
        }

        AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Synced, SyncMessage = string.Format(Localization.Sync_StatusSynced, DateTime.Now.ToLocalTime()) });

        // Server sync is started again after a successful upload.
        serverSyncHandler.Start();
      }
      else
      {
        notifyIcon.ShowBalloonTip("cyroRel", string.Format(Localization.Sync_Error_UploadError, Path.GetFileName(mirrorPath)), BalloonIcon.Error);
        AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Error, Exception = ex, SyncMessage = Localization.Sync_StatusError });
      }
    }

    /// <summary>
    /// Runs synchronously. The dialog runs inside Dispatcher.Invoke, so the caller waits until the
    /// user has finished. A missing element or format throws, and Sync_SyncFile records that as an
    /// Error entry.
    /// </summary>
    private void CreateDocument(string mirrorPath, string remoteFile)
    {
      Log.Information("CreateDocument called");
      Log.Debug("mirrorPath={MirrorPath}, remoteFile={RemoteFile}", mirrorPath.ToStringEx(), remoteFile.ToStringEx());

      AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.New, SyncMessage = Localization.Sync_StatusNew });

      var elem = Worker.GetElementFromPath(mirrorPath);
      if(elem == null)
      {
        throw new Exception($"{nameof(ElementFormat)} could not be loaded: Element not found!" +
                            $" {nameof(mirrorPath)}={mirrorPath}");
      }
      var elementFormat = Worker.Formats[elem.FormatId];
      if(elementFormat == null)
      {
        throw new Exception($"{nameof(ElementFormat)} could not be loaded!" +
                            $" {nameof(mirrorPath)}={mirrorPath}," +
                            $" {nameof(elem.ItemUri)}={elem.ItemUri} " +
                            $" {nameof(elem.FormatId)}={elem.FormatId}");
      }

      IPCHandler.EnsureDispatcherInitialized();
      Dispatcher.Invoke(() =>
      {
        // The UI state is pointed at the target element before the classification window opens,
        // because the window is shown for that element.
        UIStateService.Instance.ElementViewLastFocusedItem = new LastFocusedItem();
        UIStateService.Instance.SelectedHierarchyElementStringItemUri = elem.ItemUri;
        var provider = Worker.HierarchyProvider;
        HierarchyProviderService.Instance.HierarchyProvider = provider;
        if(provider.Security_IsAllowed(elem.ItemUri, DocumentRights.Create))
        {
          var archiveWindow = new ClassificationWindow(null);
          var itemUris = new List<string> { mirrorPath };

          // The mirror file path is passed as the single item of the new document.
          var dataObj = new DataObjectEx(Nornenia.Unify.Common.DDE.DataObjectEx.CreateItemList(itemUris).ToArray(), false);

          archiveWindow.StartNewDocument(elementFormat, dataObj, elem);
          archiveWindow.Topmost = true;
          var dr = archiveWindow.ShowDialog();
          if(dr.HasValue && dr.Value)
          {
            try
            {
              // The archived document may carry another WebDav name. Because the comparison
              // ignores case, a change of letter case alone causes no rename. Example: "scan.pdf"
              // archived as "Invoice.pdf" is moved to Invoice.pdf in the same folder, its old list
              // entry is dropped and "Invoice.pdf.remote" becomes the sidecar.
              if(!string.Equals(Path.GetFileName(mirrorPath), archiveWindow.ViewModel.CurrentDocument.WebDavName, StringComparison.InvariantCultureIgnoreCase))
              {
                var newMirrorPath = Path.Combine(Path.GetDirectoryName(mirrorPath), archiveWindow.ViewModel.CurrentDocument.WebDavName);
                File.Move(mirrorPath, newMirrorPath);
                RemoveSyncListItem(mirrorPath);
                mirrorPath = newMirrorPath;
                remoteFile = newMirrorPath + ".remote";
              }
              Syncer.MarkFileSynced(mirrorPath, new DocumentMetadata(archiveWindow.ViewModel.CurrentDocument.ItemUri), false);
              Worker.RefreshShell(remoteFile);
              AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Synced, SyncMessage = string.Format(Localization.Sync_StatusSynced, DateTime.Now.ToLocalTime()) });
            }
            catch(Exception ex)
            {
              Log.Error(ex, "mirrorPath={MirrotPath}, remoteFile={RemoteFile}", mirrorPath, remoteFile);
              AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Error, Exception = ex, SyncMessage = Localization.Sync_StatusError });
              // If marking or refreshing fails, the sidecar is deleted and the entry shows the
              // error.
              File.Delete(remoteFile);
            }
          }
          else
          {
            // Both a cancelled dialog and a missing Create right lead to the same choice window.
            ShowFileCannotBeArchived(mirrorPath, remoteFile);
          }
        }
        else
        {
          ShowFileCannotBeArchived(mirrorPath, remoteFile);
        }
      });
    }

    /// <summary>
    /// Inside the mirror, the window gets the root, the name relative to it and a slash form of
    /// that name. Example: root "D:\M" and file "D:\M\a\b.txt" give name "\a\b.txt" and part
    /// "/a/b.txt". Outside the mirror, only the full path is passed. Any result other than the
    /// three cases leaves both files and the list untouched.
    /// </summary>
    private void ShowFileCannotBeArchived(string mirrorPath, string remoteFile)
    {
      var localMirrorPath = Worker.LocalMirrorRoot;
      string pathRoot;
      string name;
      string part;
      if(mirrorPath.StartsWith(localMirrorPath))
      {
        pathRoot = localMirrorPath;
        name = mirrorPath.Replace(localMirrorPath, string.Empty);
        part = name.Replace(@"\", @"/");
      }
      else
      {
        pathRoot = null;
        name = mirrorPath;
        part = null;
      }
      var showFileCannotBeArchivedWindow = new ShowFileCannotBeArchivedWindow(pathRoot, name, part);
      showFileCannotBeArchivedWindow.ShowDialog();
      switch(showFileCannotBeArchivedWindow.NameExistsResult)
      {
        case ShowFileCannotBeArchivedResult.Replace:
          ArchiveToNewLocation(mirrorPath, remoteFile);
          break;
        case ShowFileCannotBeArchivedResult.Skip:
          KeepFile(mirrorPath, remoteFile);
          break;
        case ShowFileCannotBeArchivedResult.Delete:
          DeleteFile(mirrorPath, remoteFile);
          break;
      }
    }

    /// <summary>
    /// The archive counts as moved only when the original file is gone and a new path came back.
    /// Otherwise the file is handled as in Skip.
    /// </summary>
    private void ArchiveToNewLocation(string mirrorPath, string remoteFile)
    {
      var newMirrorPath = IPCHandler.StartArchiveFromSync(mirrorPath);
      if(!File.Exists(mirrorPath) && !string.IsNullOrEmpty(newMirrorPath))
      {
        SyncFile(mirrorPath, newMirrorPath);
      }
      else
      {
        KeepFile(mirrorPath, remoteFile);
      }
    }

    /// <summary>
    /// Only the list changes: the old entry is removed and the new path is listed as synced. No
    /// files are touched here.
    /// </summary>
    private void SyncFile(string mirrorPath, string newMirrorPath)
    {
      RemoveSyncListItem(mirrorPath);
      AddOrUpdate(new SyncListItem { Name = newMirrorPath, Status = SyncStatus.Synced, SyncMessage = string.Format(Localization.Sync_StatusSynced, DateTime.Now.ToLocalTime()) });
    }

    /// <summary>
    /// Marks the file as aborted by the user and deletes only its sidecar; the file itself stays.
    /// </summary>
    private void KeepFile(string mirrorPath, string remoteFile)
    {
      AddOrUpdate(new SyncListItem { Name = mirrorPath, Status = SyncStatus.Error, Exception = new(Localization.Sync_UserAborted), SyncMessage = Localization.Sync_UserAborted });
      File.Delete(remoteFile);
    }

    /// <summary>
    /// Deletes the file and its sidecar without changing the list.
    /// </summary>
    private void DeleteFile(string mirrorPath, string remoteFile)
    {
      File.Delete(mirrorPath);
      File.Delete(remoteFile);
    }

    /// <summary>
    /// On a usable connection with an initialized provider, it reloads settings, loads plugins if
    /// none are loaded, and restarts with /restart when plugins were updated. Restart only starts a
    /// process and queues shutdown, so the online steps below still run. On any other state, it
    /// resets the processing count and tells the user whether the provider is offline or
    /// incompatible.
    /// </summary>
    private void Instance_ProviderConnectionChangedEvent(object sender, ProviderConnectionState isConnected)
    {
      Log.Information("ProviderConnectionChangedEvent called");
      Log.Debug("isConnected={IsConnected}", isConnected.ToStringEx());
      try
      {
        if(isConnected.IsUseable && (WorkerInstance?.HierarchyProvider?.IsInitialized ?? false)) //just make sure the HierarchyProvider was initialized
        {
          Worker.ReloadSettings(); //These settings could exist when the Logon was successful.
          if(MainViewModel.pluginManager == null)
            _pluginsPath = AsyncHelpers.RunSync(() => MainViewModel.Instance.InitializePlugins()); //ProcessConnectedReason
          var pluginsUpdated = AsyncHelpers.RunSync(() => MainViewModel.pluginManager.CheckIfPluginsWereUpdated(Worker.HierarchyProvider as HierarchyProvider));
          if(pluginsUpdated) Restart("/restart");

          HierarchyProviderService.Instance.HierarchyProvider = Worker.HierarchyProvider;

          SetNotifyIcon(Icons.cyroRel_sync_neutral_16, "cyroRel_sync_neutral_16");
          notifyIcon.ShowBalloonTip("cyroRel", Localization.Sync_OnlineMessage, BalloonIcon.Info);
          // Server sync resumes only while the change handler is running, so a sync the user
          // stopped stays stopped.
          if(ChangedSyncHandler.IsAlive) serverSyncHandler.Start();
        }
        else
        {
          SyncListViewModel.ProcessingCountReset(); //This will make the UpdateNotifyIcon switch to another status
          if(!isConnected.IsConnected)
          {
            SetNotifyIcon(Icons.cyroRel_sync_offline_16, "cyroRel_sync_offline_16");
            notifyIcon.ShowBalloonTip("cyroRel", Localization.Sync_OfflineMessage, BalloonIcon.Info);
          }
          else if(!isConnected.IsCompatible)
          {
            notifyIcon.ShowBalloonTip("cyroRel", Localization.Sync_VersionNotCompatibleMessage, BalloonIcon.Info);
          }
        }

        // In every connection case, the status list is emptied on the UI thread.
        Dispatcher.Invoke(() =>
        {
          SyncListItems.Clear();
          SyncListViewModel.SyncRunning = SyncListViewModel.SyncRunning;
        });
      }
      catch(Exception ex)
      {
        Log.Error(ex, "Worker_IsConnectedChanged failed, isConnected='" + isConnected.ToStringEx() + "'");
      }
    }

    /// <summary>
    /// All list changes are queued on the dispatcher, so callers on any thread return at once and
    /// changes apply in queue order. A list with more than 50 entries is emptied before the new
    /// item is handled. Paths under the mirror root are stored relative to it: root "D:\M" and
    /// "D:\M\a.txt" give "a.txt", because the +1 also drops the separator.
    /// </summary>
    public void AddOrUpdate(SyncListItem item)
    {
      _ = Dispatcher.InvokeAsync(() =>
      {
        try
        {
          if(SyncListItems.Count > 50)
          {
            SyncListItems.Clear();
          }
          if(item.Name.StartsWith(Worker.LocalMirrorRoot))
          {
            item.Name = item.Name.Substring(Worker.LocalMirrorRoot.Length + 1);
          }
          // An entry with the same name is updated in place. The icon is recomputed only for a new
          // entry or a changed status.
          var value = SyncListItems.FirstOrDefault(i => i.Name == item.Name);
          if(value == null)
          {
            SyncListItems.Insert(0, item);
            UpdateNotifyIcon();
          }
          else
          {
            if(value.Status != item.Status)
            {
              value.Status = item.Status;
              UpdateNotifyIcon();
            }
            value.SyncMessage = item.SyncMessage;
            value.Exception = item.Exception;
          }
        }
        catch(Exception ex)
        {
          Log.Error(ex, "AddOrUpdate failed, item={Item}", item);
        }
      });
    }
    /// <summary>
    /// Uses the same 50-entry clear and relative-name rule as AddOrUpdate, so the names match the
    /// stored entries.
    /// </summary>
    public void RemoveSyncListItem(string name)
    {
      _ = Dispatcher.InvokeAsync(() =>
      {
        try
        {
          if(SyncListItems.Count > 50)
          {
            SyncListItems.Clear();
          }
          if(name.StartsWith(Worker.LocalMirrorRoot))
          {
            name = name.Substring(Worker.LocalMirrorRoot.Length + 1);
          }
          var value = SyncListItems.FirstOrDefault(i => i.Name == name);
          if(value != null)
          {
            SyncListItems.Remove(value);
            UpdateNotifyIcon();
          }
        }
        catch(Exception ex)
        {
          Log.Error(ex, "RemoveSyncListItem failed, name={Name}", name);
        }
      });
    }

    private Worker Worker => WorkerInstance;

    private static Worker WorkerInstance => cyroRel.Sync.Worker.Instance;

    /// <summary>
    /// Static, so the static constructor's helpers and the instance code share them; both are
    /// created in OnStartup.
    /// </summary>
    public static SyncStatusListViewModel SyncListViewModel;
    public static SyncListItemsCollection<SyncListItem> SyncListItems;
    private static IPCHandler ipcHandler;
    private static ServerSyncHandler serverSyncHandler;
    private static ChangedSyncHandler changedSyncHandler;
    private static System.Timers.Timer cleanupTimer;
    /// <summary>
    /// Set while a cleanup runs. The timer handler and StartCleanup both check it, so two runs do
    /// not overlap.
    /// </summary>
    private static bool cleanupIsRunning;
    protected MainViewModel mvm;

    /// <summary>
    /// Debounce state for the tray icon: the pending icon and its name are kept until the timer
    /// applies them.
    /// </summary>
    private System.Threading.Timer _setNotifyIconTimer;
    private string _currentNotifyIconName;
    private const int NOTIFYICONSETDELAY = 500;

    private System.Drawing.Icon _currentNotifyIcon;


    internal IDialogService dialogService;
    
    internal INotifyService notifyIcon;

    /// <summary>
    /// Set by the static constructor from the command line. It is consumed there by a duplicate
    /// process, or in OnStartup by the first instance.
    /// </summary>
    private static IPCMessageWrapper firstTimeAction = null;
    /// <summary>
    /// Folder searched by the assembly resolver. It stays empty until InitializePlugins returns,
    /// and may be switched once to its Core subfolder.
    /// </summary>
    private static string _pluginsPath = string.Empty;
    /// <summary>
    /// Becomes true after the one-time Core folder check.
    /// </summary>
    private static bool _firstPathCheck = false;
    private bool _isSettingsOpen;
		/// <summary>
		/// Allow only one instance of cyroRel.Sync running.
		/// </summary>
		private static readonly Semaphore singleInstanceWatcher;
    /// <summary>
    /// True when started with /restartFailure. It suppresses the start balloon.
    /// </summary>
    private bool recovered;
    private DelegateCommand stopSyncProcessCommand;
    private DelegateCommand startSyncProcessCommand;
	}
}
