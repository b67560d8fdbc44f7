using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.API.Cache;
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Admin;
using cyroRel.Forms.Controls.Basket;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Forms.Controls.DocumentGrid;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.Controls.LockList;
using cyroRel.Forms.Controls.ReminderList;
using cyroRel.Forms.Controls.Reporting;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchFormWizard;
using cyroRel.Forms.Controls.SearchResult;
using cyroRel.Forms.Controls.SearchResultPagingFullText;
using cyroRel.Forms.Controls.ShareList;
using cyroRel.Forms.Controls.WorkflowList;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.ContextMenuManager;
using cyroRel.Forms.Services.Events;
using cyroRel.Forms.Services.Events.Monitor;
using cyroRel.Forms.Services.Settings;
using cyroRel.Forms.View;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using SettingsProvider = cyroRel.API.SettingsProvider;
using cyroRel.Resources;
using cyroRel.SharedRibbon;
using cyroRel.Utils;
using cyroRel.Utils.WPF;
using cyroRel.WPF.ImageViewer;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using Localization = cyroRel.Resources.Localization;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;
using SearchViewModel = cyroRel.Forms.Controls.Search.SearchViewModel;
using Application = System.Windows.Forms.Application;
using Binding = System.Windows.Data.Binding;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using MailItem = Microsoft.Office.Interop.Outlook.MailItem;
using Point = System.Windows.Point;
using ProcessHelper = cyroRel.Common.ProcessHelper;
using Layout = cyroRel.Forms.Controls.SearchResultPagingFullText.Layout;

namespace cyroRel.Forms
{
    using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch;
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Static logger carrying this class as its source context; it hides the base member's
        /// logger, and the static helpers below can use it because it needs no instance.
        /// </summary>
        private new static readonly ILogger _log = Log.ForContext<MainViewModel>();

        /// <summary>
        /// Timing log named after the class's full name. The stopwatch using-blocks around provider
        /// initialization, plugin loading and the InitializationCompleted handler write their
        /// elapsed times through it.
        /// </summary>
        private static readonly Nornenia.Unify.Common.NorneniaStopWatch.SwLog _swLog = new Nornenia.Unify.Common.NorneniaStopWatch.SwLog(typeof(MainViewModel).FullName);

        /// <summary>
        /// Registry of single-instance tool windows keyed by fixed strings such as "DocBasket",
        /// "ShareList", "LockList", "FollowUpList", "ReportPortalWindow", "WFPortalWindow" and
        /// "WorkflowStartNew". It holds weak references, so a closed window can still be garbage
        /// collected. Each update delegate reuses the window only when TryGetTarget succeeds and
        /// the window is still visible; otherwise it creates a new window and stores a new
        /// reference under the same key.
        /// </summary>
        public static ConcurrentDictionary<string, WeakReference<Window>> AllOpenWindows = new ConcurrentDictionary<string, WeakReference<Window>>();

        /// <summary>
        /// Static, so ShowEventsMonitor creates at most one event dashboard per process, no matter
        /// how many view models are constructed or how often Startup runs.
        /// </summary>
        private static cyroRel.Forms.Services.Events.Monitor.Dashboard eventWindow;

        /// <summary>
        /// Switches InitializePlugins from the first full load to the later update check.
        /// </summary>
        private bool _firstPluginsInitializationDone;
        /// <summary>
        /// Set while a restart question is on screen. A second plugin update check that finds
        /// changes then skips its prompt instead of stacking another dialog.
        /// </summary>
        private bool _restartMessageShown;
        /// <summary>
        /// Set by InitializeHierarchyProvider and cleared at the end of
        /// InitializeHierarchyProviderInBackground. It stops a second login and initialization from
        /// starting while one is still running.
        /// </summary>
        private bool _isInitializing;
        private SearchResultViewModel _searchResultViewModel;
        private static SettingsProvider _mainSettingsProvider;
        public MainView outlookPanel { get; }
        /// <summary>
        /// Item URIs passed in at startup. StopLoading publishes them once and then replaces them
        /// with an empty array, so later loads reopen the items stored in the client settings
        /// instead.
        /// </summary>
        private string[] startUpItemUris { get; set; }
        public ElementView elementView { get; set; }
        public SearchResultControl searchResultView { get; set; }
        public ElementViewModel elementViewModel { get; set; }
        /// <summary>
        /// Folder returned by the first plugin load. It is also the base folder for a branding logo
        /// file name that is not an absolute path.
        /// </summary>
        private string pluginsPath { get; set; }

        public SearchResultViewModel SearchResultViewModel
        {
            get { return _searchResultViewModel; }
            // The new view model is stored before the old one is disposed, so the getter already
            // returns the replacement when the disposal runs. This property owns the previous
            // instance's lifetime.
            set
            {
                var oldValue = _searchResultViewModel;
                _searchResultViewModel = value;
                oldValue?.Dispose();
            }
        }

        /// <summary>
        /// Static so that static helpers such as OpenUrlInWFPortalOrExternal and ExecuteStartWF can
        /// read settings. Like SearchResultViewModel, its setter disposes the provider it replaces.
        /// </summary>
        public static SettingsProvider MainSettingsProvider
        {
            get { return _mainSettingsProvider; }
            set
            {
                var oldValue = _mainSettingsProvider;
                _mainSettingsProvider = value;
                oldValue?.Dispose();
            }
        }

        /// <summary>
        /// Built anew by the InitializationCompleted handler. It maps only Button_Custom_01 to 03
        /// to a pair: Item1 is the custom action's Html_id, used as the command action key, and
        /// Item2 is its Condition, applied as CommandOption. RibbonButtonClicked reads it for those
        /// three buttons.
        /// </summary>
        private Dictionary<RibbonButtonType, Tuple<string, string>> _customCommands;
        public Dictionary<RibbonButtonType, Tuple<string, string>> CustomCommands => _customCommands;

        public DelegateCommand Button_Search { get; set; }

        public ICommand SearchBoxGotFocus { get; set; }

        public ICommand SearchBoxLostFocus { get; set; }

        /// <summary>
        /// Every constructor overwrites this field, so Instance returns the view model constructed
        /// last.
        /// </summary>
        private static MainViewModel _instance;
        public static MainViewModel Instance { get { return _instance; } }

        private bool runEventsMonitor { get; }
        private cyroRel.API.IPC.Helper IPCHelper { get; }

        private RibbonButtonStateChecker stateChecker { get; set; }

        public SearchFormConfig Config { get; } = new SearchFormConfig(true);

        private ClipboardWatch clipboardMonitor { get; set; }

        private NorneniaStopWatch loadingPSW { get; set; }

        public static int MaxLengthName
        {
            get
            {
                return 100;
            }
        }

        public ICommand LogoOpenHyperlinkCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    try
                    {
                        var url = MainSettingsProvider[SettingsName.BrandingLogoHyperlink];
                        if (!string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out var uri))
                        {
                            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                            {
                                ProcessHelper.StartURL(url);
                                return;
                            }
                        }

                        ProcessHelper.StartURL(MainSettingsProvider[SettingsName.BrandingLogoHyperlink, SettingsLevel.Local]);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "Error in LogoOpenHyperlinkCommand");
                    }
                });
            }
        }

        private string _brandingLogoName;
        public string BrandingLogoName
        {
            get
            {
                return _brandingLogoName;
            }
            set
            {
                SetProperty(ref _brandingLogoName, value);
            }
        }

        /// <summary>
        /// Starts empty; the setter raises the change notification on every assignment, even when
        /// the text does not change.
        /// </summary>
        private string _loadingMessage = string.Empty;
        public string LoadingMessage
        {
            get
            {
                return _loadingMessage;
            }
            set
            {
                _loadingMessage = value;
                RaisePropertyChanged("LoadingMessage");
            }
        }

        private SearchViewModel _searchVM;
        public SearchViewModel SearchVM
        {
            get
            {
                return _searchVM;
            }
            set
            {
                _searchVM = value;
                Notify("SearchVM");
            }
        }

        /// <summary>
        /// Used as the owner window for the login helper, the restart questions and the admin
        /// window; it also goes to the search result view model.
        /// </summary>
        public Window MainWindow { get; internal set; }

        /// <summary>
        /// Gets its aggregator from EventAggregatorService and passes it to the base class with the
        /// provider. It subscribes only the breadcrumb selection handler, and it shows the events
        /// monitor right away when that was requested.
        /// </summary>
        public MainViewModel(IHierarchyProvider hierarchyProvider, bool runEventsMonitor) :
            base(EventAggregatorService.Instance.EventAggregator, hierarchyProvider)
        {
            _instance = this;
            this.runEventsMonitor = runEventsMonitor;
            _eventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(SelectElement);
            ShowEventsMonitor();
        }

        /// <summary>
        /// Panel constructor. It relies on the base class's own aggregator and provider, and it
        /// sets up the IPC listener and the reminder, offline-mail and login subscriptions. The
        /// events monitor is not shown here; Startup shows it.
        /// </summary>
        public MainViewModel(MainView outlookPanel, bool runEventsMonitor)
        {
            _instance = this;
            this.runEventsMonitor = runEventsMonitor;

            this.outlookPanel = outlookPanel;

            _eventAggregator.GetEvent<OpenReminderListWindow>().Subscribe(OpenReminderListWindowOccurred);

            // The returned task is discarded. Errors from the Outlook deletions are caught and
            // logged inside DeleteTaskCalendarAsync.
            _eventAggregator.GetEvent<DeleteReminderTaskCalendarRequestedEvent>().Subscribe(rmdr =>
            {
                DeleteTaskCalendarAsync(rmdr);
            });

            _eventAggregator.GetEvent<OpenOfflineMail>().Subscribe(SendCommandOpenOfflineMail);
            IPCHelper = IPCListener.GetListener(this, _hierarchyProvider, _eventAggregator);

            _eventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(SelectElement);
            // Delivered on the UI thread, because ShowLoginWindowUI drives the login window and
            // pumps messages itself.
            _eventAggregator.GetEvent<ShowLoginWindow>().Subscribe(ShowLoginWindowUI, ThreadOption.UIThread);
        }

        /// <summary>
        /// Blocks the calling UI thread until login finishes while keeping the login window
        /// responsive. The login is started through Dispatcher.InvokeAsync. The loop then sleeps
        /// 100 ms and calls DoEvents until the TaskCompletionSource completes, so queued dispatcher
        /// work, including the login window itself, keeps running. If the provider has no login
        /// helper yet, the call does nothing.
        /// </summary>
        private void ShowLoginWindowUI(bool forceLogin)
        {
            var ilh = _hierarchyProvider.IdentityLoginHelper;
            if (ilh == null)
                return;

            // Captured before the login so the new token's creation time can be compared with it
            // afterwards.
            var oldToken = _hierarchyProvider.State.BearerToken;

            _log.Information("ShowLoginWindowUI: Opening Login Window...");

            // Completed on both paths: with the helper's result, or with (Failed, default token)
            // when Login throws. The wait loop below ends in either case.
            var loginTask = new TaskCompletionSource<(IdentityLoginSuccessValues success, TokenInfo newToken)>();
            System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                try
                {
                    var result = await ilh.Login(forceLogin);
                    loginTask.SetResult(result);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "ShowLoginWindowUI: Error during login");
                    loginTask.SetResult((IdentityLoginSuccessValues.Failed, default(TokenInfo)));
                }
            });

            _log.Information("ShowLoginWindowUI: waiting for Login Window to close...");
            while (!loginTask.Task.IsCompleted)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }

            (var success, var newToken) = loginTask.Task.Result;

            if (success == IdentityLoginSuccessValues.LoggedIn)
            {
                // The provider is reinitialized only when the helper handed back a token created
                // after the current one. If the helper returns the existing token, CreatedUtc is
                // equal and the session stays as it is. SaveNewTokenAndInitialize runs
                // synchronously on this thread.
                if (newToken.CreatedUtc > oldToken.CreatedUtc)
                {
                    _log.Information("ShowLoginWindowUI: Login successful - reinitialize!");
                    AsyncHelpers.RunSync(() => _hierarchyProvider.SaveNewTokenAndInitialize(newToken));
                }
                else
                {
                    _log.Information("ShowLoginWindowUI: Login successful - token unchanged.");
                }
            }
            else
            {
                _log.Information("ShowLoginWindowUI: Login failed or canceled by user.");
            }
        }

        /// <summary>
        /// Marked obsolete as an error, so compiled code cannot call it; only the designer uses it.
        /// It subscribes the breadcrumb handler and nothing else.
        /// </summary>
        [Obsolete("Design time constructor", true)]
        public MainViewModel()
        {
            _instance = this;
            _eventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(SelectElement);
        }

        /// <summary>
        /// Removes the Outlook calendar entry and then the Outlook task linked to a reminder. Each
        /// removal is attempted only when its ID differs from string.Empty. Failures are logged and
        /// swallowed, so the method returns a success result whatever the Outlook calls did.
        /// </summary>
        private async Task<TaskResult> DeleteTaskCalendarAsync(Reminder followup)
        {
            _log.Information("{CallerMember:l} called", nameof(DeleteTaskCalendarAsync));
            _log.Debug("followup={Followup}", followup);

            if (followup.OutlookCalendarEntryID != string.Empty)
            {
                try
                {
                    await OutlookFunctions.DeleteReminderCalendarEntryAsync(followup.OutlookCalendarEntryID);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "OutlookFunctions.DeleteReminderCalendarEntryAsync");
                }
            }

            if (followup.OutlookTaskID != string.Empty)
            {
                try
                {
                    await OutlookFunctions.DeleteReminderTaskAsync(followup.OutlookTaskID);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "OutlookFunctions.DeleteReminderTaskAsync");
                }
            }

            var result = TaskResultTools.NewSuccessTaskResult();
            _log.Information("{CallerMember:l} returning", nameof(DeleteTaskCalendarAsync));
            _log.Debug("result={Result}", result);
            return result;
        }

        /// <summary>
        /// Opens a non-modal reminder list for the payload's item. Each event creates a new window;
        /// unlike ExecuteFollowUpList, it does not register the window in AllOpenWindows.
        /// </summary>
        private void OpenReminderListWindowOccurred(OpenReminderListWindowPayload payload)
        {
            cyroRel.Forms.Controls.ReminderList.ReminderListWindow listWindow = new cyroRel.Forms.Controls.ReminderList.ReminderListWindow(payload.ItemURI);
            cyroRel.Forms.Helper.SetWindowCloseHandler(listWindow);

            listWindow.Show();
        }

        /// <summary>
        /// Latest selected element URI. SelectElementAsync compares against it to drop breadcrumb
        /// results that belong to an earlier selection.
        /// </summary>
        private string _selectedElementUri;

        private void SelectElement(SelectedHierarchyElementEventArg o)
        {
            _selectedElementUri = o.Uri;

            // The breadcrumb fetch runs on the thread pool so the selection event returns
            // immediately; only the final assignment goes back to the UI thread.
            Task.Run(() => SelectElementAsync(_selectedElementUri));
        }

        /// <summary>
        /// Loads the breadcrumb for a selection and discards the result if the selection changed
        /// meanwhile. The check runs before the fetch and again after it. For example, select A and
        /// then B before A's request returns: A's task finds _selectedElementUri equal to B at the
        /// second check and leaves the breadcrumb alone. Exceptions are logged.
        /// </summary>
        async Task SelectElementAsync(string itemUri)
        {
            try
            {
                if (itemUri != _selectedElementUri)
                    return;

                BreadcrumbData breadCrumb;
                // The "recycleddocuments" node gets no breadcrumb and is never sent to the server.
                // A failed fetch also clears the breadcrumb.
                if (itemUri == "recycleddocuments")
                {
                    breadCrumb = null;
                }
                else
                {
                    var breadcrumbResult = await _hierarchyProvider.BreadCrumb_GetDataExAsync(itemUri, true);
                    if (breadcrumbResult.IsFailure)
                    {
                        breadCrumb = null;
                    }
                    else
                    {
                        // If any deletion entry carries Deleted_Element_Edit or
                        // Recycled_Element_DegradePrepared, the breadcrumb is hidden rather than
                        // shown for a deleted or recycled element.
                        if (breadcrumbResult.Result?.Deleted?.Any(a => a.HasAny(BreadcrumbDataDeletedValues.Deleted_Element_Edit, BreadcrumbDataDeletedValues.Recycled_Element_DegradePrepared)) == true)
                        {
                            breadCrumb = null;
                        }
                        else
                        {
                            breadCrumb = breadcrumbResult.Result;
                        }
                    }
                }

                if (itemUri != _selectedElementUri)
                    return;

                // The property is set on the UI thread because SetProperty raises a change
                // notification that bound controls handle.
                DispatcherHelper.InvokeUi(() =>
                {
                    var v = Breadcrumb = breadCrumb;
                    return v;
                });
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error in 'SelectElementAsync'");
            }
        }

        private BreadcrumbData _breadcrumb;

        public BreadcrumbData Breadcrumb
        {
            get
            {
                return _breadcrumb;
            }
            set
            {
                SetProperty(ref _breadcrumb, value);
            }
        }
        private ContentControl _elementOrSearchView;

        public ContentControl ElementOrSearchView
        {
            get
            {
                return _elementOrSearchView;
            }
            // After storing the view, the setter reads its DataContext to update the active view
            // in UIStateService. ElementViewModel maps to Sites and SearchResultViewModel maps to
            // Search; any other DataContext leaves ActiveView as it was.
            set
            {
                SetProperty(ref _elementOrSearchView, value);

                var dataContextViewModel = _elementOrSearchView.DataContext;
                switch (dataContextViewModel)
                {
                    case ElementViewModel elementViewModel:
                        UIStateService.Instance.ActiveView = UIStateService.Views.Sites;
                        break;

                    case SearchResultViewModel searchResultViewModel:
                        UIStateService.Instance.ActiveView = UIStateService.Views.Search;
                        break;
                }
            }
        }

        public bool IsInOutlook { get; set; }

        /// <summary>
        /// Set by SetSharedRibbonAndStartupUris. Most methods here dereference SharedRibbon without
        /// a null check, so it has to be set before initialization, connection events or ribbon
        /// clicks reach them.
        /// </summary>
        private static ISharedRibbon _sharedRibbonInstance;

        public static ISharedRibbon SharedRibbon => _sharedRibbonInstance;

        private bool _isLoadingVisible;

        public bool IsLoadingVisible
        {
            get
            {
                return _isLoadingVisible;
            }
            // Also raises LoadingMessage, so the overlay text refreshes whenever the overlay is
            // shown or hidden.
            set
            {
                _isLoadingVisible = value;
                Notify("LoadingMessage");
                Notify("IsLoadingVisible");
            }
        }

        private string _searchBoxContent;

        public string SearchBoxContent
        {
            get { return _searchBoxContent; }
            set
            {
                _searchBoxContent = value;
                Notify("SearchBoxContent");
            }
        }

        private double _windowHeight;

        public double WindowHeight
        {
            get { return _windowHeight; }
            // Window size is mirrored into UIStateService, so other components can read it without
            // a reference to this view model.
            set
            {
                SetProperty(ref _windowHeight, value);
                UIStateService.Instance.WindowHeight = _windowHeight;
            }
        }

        private double _windowWidth;

        public double WindowWidth
        {
            get { return _windowWidth; }
            set
            {
                SetProperty(ref _windowWidth, value);
                UIStateService.Instance.WindowWidth = _windowWidth;
            }
        }

        /// <summary>
        /// Entry point of the startup sequence. The order matters. The ribbon must be stored before
        /// the state checker and ElementView use it. SearchResultViewModel must exist before
        /// InitializeHierarchyProvider, because its dispatcher block uses it as the DataContext of
        /// searchResultView. The state checker is created only once across repeated calls.
        /// </summary>
        public void SetSharedRibbonAndStartupUris(ISharedRibbon sharedRibbon, params string[] currentStartUpItemUris)
        {
            _log.Information("{Caller:l} called", nameof(SetSharedRibbonAndStartupUris));
            // The array is cast to object. Otherwise it would bind as the params argument array of
            // the log call instead of as one property value.
            _log.Debug("startUpItemUris={CurrentStartUpItemUris}", (object)currentStartUpItemUris);

            _sharedRibbonInstance = sharedRibbon;

            startUpItemUris = currentStartUpItemUris;
            if (stateChecker == null)
                stateChecker = new RibbonButtonStateChecker(SharedRibbon, this);

            SearchResultViewModel = new SearchResultViewModel(Config, MainWindow);

            this.StartLoading();

            InitializeHierarchyProvider();
        }

        /// <summary>
        /// Forwards every clipboard change as a ClipboardChangedEvent with a null payload.
        /// </summary>
        private void _clipboardMonitor_ClipboardChanged()
        {
            _eventAggregator.GetEvent<ClipboardChangedEvent>().Publish(null);
        }

        /// <summary>
        /// Starts the timing stopwatch that StopLoading ends, publishes StartLoading, and shows the
        /// overlay with the default loading text.
        /// </summary>
        public void StartLoading()
        {
            _log.Information("{CallerMember:l} called", nameof(StartLoading));

            loadingPSW = new NorneniaStopWatch(_log, "Loading");
            _eventAggregator.GetEvent<StartLoading>().Publish(null);
            LoadingMessage = Localization.LoadingMessage;
            IsLoadingVisible = true;
        }

        public event EventHandler LoadingStopped;

        /// <summary>
        /// Ends the loading phase. The create, organize and share ribbon items are shown only when
        /// the provider is initialized and at least one of the three ribbon settings is visible.
        /// Because of the &amp;&amp;, MainSettingsProvider is not read when the provider is not
        /// initialized. It then publishes which items to reopen, raises LoadingStopped, stops the
        /// stopwatch and hides the overlay.
        /// </summary>
        public void StopLoading()
        {
            _log.Information("{CallerMember:l} called", nameof(StopLoading));

            if (_hierarchyProvider.IsInitialized &&
                (MainSettingsProvider.IsVisible(SettingsName.Ribbon_Home_Create_Group) ||
                 MainSettingsProvider.IsVisible(SettingsName.Ribbon_Home_Organize_Group) ||
                 MainSettingsProvider.IsVisible(SettingsName.Ribbon_Home_Share_Element_Button)))
            {
                UpdateVisibleSystem(true);
            }
            else
            {
                UpdateVisibleSystem(false);
            }

            Helper.CurrentDispatcher.Invoke(() =>
            {
                // Startup URIs take precedence over the stored last items. When neither exists,
                // because the client settings are null, no StopLoading event is published here at
                // all.
                if (startUpItemUris?.Any() == true)
                {
                    _eventAggregator.GetEvent<StopLoading>()
                                    .Publish(OpenItemURIsRequestedData.Create(startUpItemUris));
                    // Emptied after the first use, so a later StopLoading after reinitialization
                    // reopens the last items from the client settings instead of the startup items
                    // again.
                    startUpItemUris = Array.Empty<string>();
                }
                else
                {
                    var clientSettings = _hierarchyProvider.ClientSettings?.ClientSettings;
                    if (clientSettings != null)
                    {
                        //Open the last ItemUris off client settings
                        var itemUrisToOpen = new List<string>();
                        if (!string.IsNullOrEmpty(clientSettings.LastItemUri))
                        {
                            itemUrisToOpen.Add(clientSettings.LastItemUri);
                        }

                        if (clientSettings.LastDocumentItemUris?.Any() == true)
                        {
                            itemUrisToOpen.AddRange(clientSettings.LastDocumentItemUris);
                        }

                        var itemUrisData = OpenItemURIsRequestedData.Create(itemUrisToOpen);
                        _eventAggregator.GetEvent<StopLoading>()
                                        .Publish(itemUrisData);
                    }
                }
            });

            LoadingStopped?.Invoke(this, new EventArgs());

            loadingPSW?.Stop();
            IsLoadingVisible = false;
        }

        /// <summary>
        /// Shows or hides this fixed set of ribbon groups and buttons together; StopLoading is the
        /// only caller shown.
        /// </summary>
        private void UpdateVisibleSystem(bool visible)
        {
            ISharedRibbon sharedRibbon = SharedRibbon;
            sharedRibbon.SetVisible(RibbonGroupType.Home_Create_Group, visible);
            sharedRibbon.SetVisible(RibbonGroupType.Home_Organize_Group, visible);
            sharedRibbon.SetVisible(RibbonButtonType.DocBasket, visible);
            sharedRibbon.SetVisible(RibbonButtonType.ShareList, visible);

            sharedRibbon.SetVisible(RibbonButtonType.LockList, visible);
            sharedRibbon.SetVisible(RibbonButtonType.ButtonFolloupList_Ribbon, visible);
            sharedRibbon.SetVisible(RibbonButtonType.FieldSelection, visible);
        }

        /// <summary>
        /// Created by the first InitializePlugins call. Until then the static lookups below return
        /// null or an empty sequence.
        /// </summary>
        public static PluginManager pluginManager { get; set; }

        public static ICommandAction GetPluginByName(string pluginName)
        {
            return pluginManager?.commandActionPlugins?.GetPluginByName(pluginName);
        }

        public static IEnumerable<ICommandAction> GetAllPlugins()
        {
            return pluginManager?.commandActionPlugins?.GetAllPlugins() ?? Array.Empty<ICommandAction>();
        }

        public static IEnumerable<KeyValuePair<ICommandActionMetadata, ICommandAction>> GetPluginsAndMetadata()
        {
            return pluginManager?.commandActionPlugins?.GetPluginsAndMetadata() ?? new Dictionary<ICommandActionMetadata, ICommandAction>();
        }

        /// <summary>
        /// Finds a plugin by the type name plus "CommandAction"; for example, a type named
        /// FolderNew looks up "FolderNewCommandAction". The double cast through object gives null
        /// for a missing plugin and throws InvalidCastException when the found plugin is not a T.
        /// </summary>
        public static T GetCommandAction<T>()
        {
            return (T)(object)GetPluginByName(typeof(T).Name + "CommandAction");
        }

        /// <summary>
        /// The three factories are invoked only when the action exists. The action is initialized
        /// and returned only when all three produce non-null values; otherwise the result is
        /// default(T).
        /// </summary>
        public static T GetAndInitializeCommandAction<T>(Func<IHierarchyProvider> hierarchyProviderAction, Func<IUIStateService> uIStateInstanceAction, Func<IEventAggregator> eventAggregatorAction) where T : ICommandActionBase
        {
            var commandAction = GetCommandAction<T>();
            if (commandAction != null)
            {
                var hierarchyProvider = hierarchyProviderAction();
                var uiStateService = uIStateInstanceAction();
                var eventAggregator = eventAggregatorAction();
                if (hierarchyProvider != null && uiStateService != null && eventAggregator != null)
                {
                    commandAction.Initialize(hierarchyProvider, uiStateService, eventAggregator);
                    return commandAction;
                }
            }

            return default(T);
        }

        /// <summary>
        /// The first call creates the plugin manager, registers this assembly's parts, loads the
        /// plugins and returns their folder. Later calls only check whether the plugins changed and
        /// return an empty string. If they changed, a background task asks whether to restart. The
        /// question text depends on IsInOutlook, and _restartMessageShown keeps a second question
        /// from opening while one is pending.
        /// </summary>
        public async Task<string> InitializePlugins()
        {
            _log.Debug("InitializePlugins");
            var pluginFolder = string.Empty;
            if (!_firstPluginsInitializationDone)
            {
                pluginManager = new PluginManager();

                // Adds an MEF catalog of this assembly's exported parts, so command actions
                // defined here are registered before those from the plugin folder are loaded.
                pluginManager.AddToCatalog(new AssemblyCatalog(Assembly.GetExecutingAssembly()));

                pluginFolder = await pluginManager.LoadPlugins(_hierarchyProvider as HierarchyProvider);
                _firstPluginsInitializationDone = true;
            }
            else
            {
                //Reload plugins
                bool wereModified =
                    await pluginManager.CheckIfPluginsWereUpdated(_hierarchyProvider as HierarchyProvider);
                if (wereModified)
                {
                    if (IsInOutlook)
                    {
                        Task.Run(() =>
                        {
                            if (!_restartMessageShown)
                            {
                                _restartMessageShown = true;
                                if (CommonService.MessageBoxHelper.QueryYesNoUI(MainWindow,
                                        Localization.Question_RestartOutlook))
                                {
                                    SharedRibbon.Restart();
                                }

                                _restartMessageShown = false;
                            }
                        });
                    }
                    else
                    {
                        Task.Run(() =>
                        {
                            if (!_restartMessageShown)
                            {
                                _restartMessageShown = true;
                                if (CommonService.MessageBoxHelper.QueryYesNoUI(MainWindow,
                                        Localization.Question_RestartStandalone))
                                {
                                    SharedRibbon.Restart();
                                }

                                _restartMessageShown = false;
                            }
                        });
                    }
                }
            }

            return pluginFolder;
        }

        /// <summary>
        /// Runs once per provider initialization. It first unsubscribes itself, so a repeated event
        /// during the long setup does not start a second run; the finally block subscribes it
        /// again. The work runs on a task-pool thread. If the provider is not initialized, the
        /// handler only logs. Whatever the outcome, StopLoading runs at the end.
        /// </summary>
        private void _hierarchyProvider_InitializationCompleted(object sender, EventArgs evtargs)
        {
            _hierarchyProvider.InitializationCompleted -= _hierarchyProvider_InitializationCompleted;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    using (new NorneniaStopWatch(_swLog, "_hierarchyProvider_InitializationCompleted"))
                    {
                        _log.Debug("_hierarchyProvider_InitializationCompleted: _hierarchyProvider.IsInitialized={IsInitialized}", _hierarchyProvider.IsInitialized);
                        if (_hierarchyProvider.IsInitialized)
                        {
                            // Must come first, because everything below reads
                            // MainSettingsProvider.
                            InitMainSettingsProvider();

                            SearchFormRequestedEventPayLoad searchFormRequestedEventPayLoad =
                                    new SearchFormRequestedEventPayLoad();

                            _eventAggregator.GetEvent<SearchformsList>()
                               .Publish(searchFormRequestedEventPayLoad);

                            OpenWorkflowListWindowPayload openWorkflowListWindowPayload =
                                new OpenWorkflowListWindowPayload();

                            _eventAggregator.GetEvent<WorkflowNewList>()
                               .Publish(openWorkflowListWindowPayload);
                            _log.Debug("initialize SearchViewModel");
                            // The search view model is created on the UI thread because views bind
                            // to it.
                            Helper.CurrentDispatcher.Invoke(() => { var vv = SearchVM = new SearchViewModel(); return vv; });

                            ISharedRibbon sharedRibbon = SharedRibbon;

                            try
                            {
                                using (new NorneniaStopWatch(_swLog, "InitializePlugins"))
                                {
                                    var pluginsPathTask = InitializePlugins();

                                    // .Result blocks this worker thread, not the UI thread, until
                                    // the plugins are loaded. A failure surfaces here as an
                                    // exception caught below, which shows the error text and skips
                                    // the rest of the setup.
                                    pluginsPath = pluginsPathTask.Result;
                                    sharedRibbon.SetPluginsPath(pluginsPath);
                                    
                                    // Only plugins with a non-empty CommandVerb are initialized
                                    // with the provider, UI state and aggregator, and registered
                                    // with CommandActionManager; the others are left untouched.
                                    foreach (var plugin in GetAllPlugins())
                                    {
                                        var commandActionInstance = plugin as ICommandAction;
                                        if (commandActionInstance != null)
                                        {
                                            if (!string.IsNullOrEmpty(commandActionInstance.CommandVerb))
                                            {
                                                _log.Information("Initializing CommandAction: {Cmd} handling verb: {CommandVerb}",
                                                        commandActionInstance, commandActionInstance.CommandVerb);
                                                commandActionInstance.Initialize(_hierarchyProvider,
                                                    UIStateService.Instance, EventAggregatorService.Instance.EventAggregator);

                                                CommandActionManager.Register(commandActionInstance);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                _log.Error(e, "Error in InitializePlugins");
                                LoadingMessage = Localization.LoadingMessage_Error;
                                return;
                            }

                            _log.Debug("Register ContextMenu Items");
                            // Registers the "Basket" context plus the long string form of every
                            // value of the three context-menu identifier enums.
                            var contexts = new List<string>
                            {
                                "Basket",
                            };
                            contexts.AddRange(Enum.GetValues(typeof(ElementTreeContextMenuIdentifiers)).Cast<ElementTreeContextMenuIdentifiers>().Select(e => e.ToLongString()));
                            contexts.AddRange(Enum.GetValues(typeof(DocumentGridContextMenuIdentifiers)).Cast<DocumentGridContextMenuIdentifiers>().Select(e => e.ToLongString()));
                            contexts.AddRange(Enum.GetValues(typeof(DocumentGridNORNENIAContextMenuIdentifiers)).Cast<DocumentGridNORNENIAContextMenuIdentifiers>().Select(e => e.ToLongString()));
                            ContextMenuManager.RegisterMenus(contexts);

                            // Recreated on each run, so custom buttons from an earlier session or
                            // environment do not survive a reinitialization.
                            _customCommands = new Dictionary<RibbonButtonType, Tuple<string, string>>();

                            var pagelets = new List<string>
                            {
                                "RibbonHome",
                                "RibbonSearch",
                                "OutlookCtx"
                            };
                            // Fetches the custom actions for all three pagelets in one call and
                            // blocks this worker thread until they arrive. If the call fails, the
                            // ribbon customization below is skipped.
                            var cmas = AsyncHelpers.RunSync(() => _hierarchyProvider.CustomMenuAction_GetMultipleAsync(pagelets));
                            if (cmas.IsSuccess && cmas.Result != null)
                            {
                                // Actions without AclEnabled are removed first, so every check
                                // below sees only the actions this user may use.
                                cmas.Result = new CustomActionList(cmas.Result.Where(m => m.AclEnabled));
                                foreach (var button in from r in cmas.Result
                                                       where r.Pagelet?.Equals("RibbonHome") == true
                                                       where r.Visible
                                                       select r)
                                {
                                    // Link must name a RibbonButtonType. For example, Link
                                    // "Button_Custom_02" fills that custom slot with the action's
                                    // title and icon, Link "Report" makes the system Report button
                                    // visible, and unrecognized text is ignored.
                                    if (Enum.TryParse<RibbonButtonType>(button.Link, out var ribbonButtonType))
                                    {
                                        if (ribbonButtonType == RibbonButtonType.Button_Custom_01
                                            || ribbonButtonType == RibbonButtonType.Button_Custom_02
                                            || ribbonButtonType == RibbonButtonType.Button_Custom_03
                                            )
                                        {
                                            _customCommands[ribbonButtonType] = new Tuple<string, string>(button.Html_id, button.Condition);
                                            sharedRibbon.SetCustom(ribbonButtonType, button.Title, button.Icon);
                                        }
                                        else
                                            sharedRibbon.SetVisibleSystem(ribbonButtonType, true);
                                    }
                                }

                                // Visible entries only switch buttons on. Settings and
                                // Home_Standards are switched off only by an explicit invisible
                                // RibbonHome entry.
                                if (cmas.Result.Any(r => r.Pagelet?.Equals("RibbonHome") == true && r.Link?.Equals(RibbonButtonType.Settings.ToString()) == true && !r.Visible))
                                    sharedRibbon.SetVisibleSystem(RibbonButtonType.Settings, false);
                                if (cmas.Result.Any(r => r.Pagelet?.Equals("RibbonHome") == true && r.Link?.Equals(RibbonButtonType.Home_Standards.ToString()) == true && !r.Visible))
                                    sharedRibbon.SetVisibleSystem(RibbonButtonType.Home_Standards, false);

                                // Entries from the search and Outlook context pagelets only switch
                                // system buttons on; apart from the OpenOfflineMail case below,
                                // invisible entries there hide nothing.
                                foreach (var button in from r in cmas.Result
                                                       where r.Pagelet?.Equals("RibbonSearch") == true
                                                       where r.Visible
                                                       select r)
                                {
                                    if (Enum.TryParse<RibbonButtonType>(button.Link, out var ribbonButtonType))
                                        sharedRibbon.SetVisibleSystem(ribbonButtonType, true);
                                }

                                foreach (var button in from r in cmas.Result
                                                       where r.Pagelet?.Equals("OutlookCtx") == true
                                                       where r.Visible
                                                       select r)
                                {
                                    if (Enum.TryParse<RibbonButtonType>(button.Link, out var ribbonButtonType))
                                        sharedRibbon.SetVisibleSystem(ribbonButtonType, true);
                                }

                                if (cmas.Result.Any(r => r.Pagelet?.Equals("OutlookCtx") == true && r.Link?.Equals(RibbonButtonType.OpenOfflineMail.ToString()) == true && !r.Visible))
                                    sharedRibbon.SetVisibleSystem(RibbonButtonType.OpenOfflineMail, false);                            
                            }

                            _log.Debug("Check if the user is in the Rootgroup, if yes show Admin and Designer button");
                            // Tenant and root admins both get the admin button; only tenant admins
                            // get search form configuration.
                            if (_hierarchyProvider.IsTenantAdmin || _hierarchyProvider.IsRootAdmin)
                            {
                                sharedRibbon.SetVisibleSystem(RibbonButtonType.ButtonAdmin_Ribbon, true);
                            }
                            else
                            {
                                sharedRibbon.SetVisibleSystem(RibbonButtonType.ButtonAdmin_Ribbon, false);
                            }

                            if (_hierarchyProvider.IsTenantAdmin)
                                sharedRibbon.SetVisibleSystem(RibbonButtonType.ConfigSearchForm, true);
                            else
                                sharedRibbon.SetVisibleSystem(RibbonButtonType.ConfigSearchForm, false);

                            _log.Debug("Check if User is in Workflow Group");
                            // The workflow group is changed only when the membership query
                            // succeeds; on failure it keeps its current state.
                            var wfResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Workflow_VisibleForUserAsync());
                            if (wfResult.IsSuccess)
                            {
                                _log.Debug("User is in Workflow Group result={WfResult}", wfResult.Result);
                                if (wfResult.Result)
                                    sharedRibbon.SetVisible(RibbonGroupType.Home_Workflow_Group, true);
                                else
                                    sharedRibbon.SetVisible(RibbonGroupType.Home_Workflow_Group, false);
                            }

                            _log.Debug("Check if Share Site should be visible");
                            if (MainSettingsProvider.IsVisible(SettingsName.Ribbon_Home_Share_Element_Button))
                            {
                                _log.Debug("Show Share Ribbon Button");
                                sharedRibbon.SetVisible(RibbonButtonType.Share, true);
                            }
                            else
                            {
                                _log.Debug("Hide Share Ribbon Button");
                                sharedRibbon.SetVisible(RibbonButtonType.Share, false);
                            }

                            _log.Debug("Check if Open Offline Mail should be visible");
                            if (MainSettingsProvider.IsVisible(SettingsName.Ribbon_Home_Open_Offline_Mail_Button))
                            {
                                _log.Debug("Show Open Offline Mail");
                                sharedRibbon.SetVisible(RibbonButtonType.OpenOfflineMail, true);
                            }
                            else
                            {
                                _log.Debug("Hide Open Offline Mail");
                                sharedRibbon.SetVisible(RibbonButtonType.OpenOfflineMail, false);
                            }

                            // The purge request button appears only when the hierarchy settings
                            // name a non-empty PurgeRequestFolder.
                            var addToPurgeVisible = !string.IsNullOrEmpty(_hierarchyProvider.HierarchySettingsProvider[SettingsName.PurgeRequestFolder]);
                            _log.Debug("{Action} 'Add to Purge Request' ribbon button", addToPurgeVisible ? "Show" : "Hide");
                            sharedRibbon.SetVisible(RibbonButtonType.ItemPurgeRequestAdd, addToPurgeVisible);

                            _log.Debug("Check if Report Group should be visible");
                            if (MainSettingsProvider.IsVisible(SettingsName.ReportGroupVisibility))
                            {
                                _log.Debug("Show Report Group in Ribbon");
                                sharedRibbon.SetVisible(RibbonGroupType.Home_Report, true);
                            }
                            else
                            {
                                _log.Debug("Hide Report Group in Ribbon");
                                sharedRibbon.SetVisible(RibbonGroupType.Home_Report, false);
                            }

                            // After each sync of the favorite searches cache, the tree's
                            // "favoritesearches" node reloads its children.
                            _hierarchyProvider.FavoriteSearchesCache.SynchronizeCacheAsyncCompleted += (s, e) =>
                            {
                                _eventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateChildrenWithoutCheck("favoritesearches");
                            };

                            // Resolves the logo to show. A pack resource URI is used unchanged.
                            // Other names that do not have ":/" at index 1, as "C:/img/a.png"
                            // does, are combined with pluginsPath. When combining fails or the
                            // file is missing, the local-level setting is used instead. For
                            // example, "logo.png" with plugins folder P becomes P\logo.png.
                            // "C:\img\a.png" is rooted, so Path.Combine returns it unchanged.
                            var brandingLogoName = MainSettingsProvider[SettingsName.BrandingLogoFileName];
                            if (!string.IsNullOrEmpty(brandingLogoName))
                            {
                                var packRegex = new Regex(@"pack://application:,,,/.+;Component/.+");
                                if (!packRegex.IsMatch(brandingLogoName))
                                {
                                    //Complete path or simple relative name
                                    if (brandingLogoName.IndexOf(":/", StringComparison.Ordinal) != 1)
                                    {
                                        try
                                        {
                                            brandingLogoName = Path.Combine(pluginsPath, brandingLogoName);
                                        }
                                        catch (Exception ex)
                                        {
                                            _log.Error(ex, "Failed to combine this two paths: _pluginsPath={PluginsPath}, logoFileName={LogoFileName}", pluginsPath, brandingLogoName);
                                            brandingLogoName = MainSettingsProvider[SettingsName.BrandingLogoFileName, SettingsLevel.Local];
                                        }
                                    }

                                    try
                                    {
                                        if (!File.Exists(brandingLogoName))
                                        {
                                            brandingLogoName = MainSettingsProvider[SettingsName.BrandingLogoFileName, SettingsLevel.Local];
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.Error(ex, "Failed to check if the logoFileName={LogoFileName} exists.", brandingLogoName);
                                        brandingLogoName = MainSettingsProvider[SettingsName.BrandingLogoFileName, SettingsLevel.Local];
                                    }
                                }
                                //Use directly
                            }
                            else
                            {
                                // An empty configured name also falls back to the local-level
                                // value.
                                brandingLogoName = MainSettingsProvider[SettingsName.BrandingLogoFileName, SettingsLevel.Local];
                            }
                            BrandingLogoName = brandingLogoName;
                        }
                        else
                        {
                            _log.Error("_hierarchyProvider is not initialized!");
                        }
                    }
                }
                finally
                {
                    //Hide loading freeze
                    this.StopLoading();
                    _hierarchyProvider.InitializationCompleted += _hierarchyProvider_InitializationCompleted;
                }
            });
        }        

        /// <summary>
        /// When invokeClickAction is false, the caller only syncs state and no event is fired. The
        /// descending sort state is still written to the settings whether or not the click action
        /// runs.
        /// </summary>
        public void ToogleButtonClicked(RibbonToogleButtonType type, bool newState, bool invokeClickAction = true)
        {
            switch (type)
            {
                case RibbonToogleButtonType.ShowItemGrouping:
                    if (invokeClickAction)
                        EventAggregatorService.Instance.EventAggregator.GetEvent<DocumenToggleGroupingRequestedEvent>().Publish(null);
                    break;

                case RibbonToogleButtonType.ShowFilterList:
                    if (invokeClickAction)
                        EventAggregatorService.Instance.EventAggregator.GetEvent<DocumenToggleFilteringRequestedEvent>().Publish(null);
                    break;

                case RibbonToogleButtonType.ButtonSortingDescending_Ribbon:
                    SettingService.Instance.Settings.Ribbon_Search_SortDescending_Checked = newState;
                    if (invokeClickAction)
                    {
                        _eventAggregator.GetEvent<RibbonToggleButtonClicked>().Publish(new RibbonToggleButtonStatePayLoad()
                        {
                            Type = RibbonToogleButtonType.ButtonSortingDescending_Ribbon,
                            State = newState
                        });
                    }

                    break;
            }
        }

        /// <summary>
        /// Sends OpenOfflineMail over IPC in the local session, with the sync target and the
        /// archive ID as the only argument. A null or empty ID sends nothing.
        /// </summary>
        private void SendCommandOpenOfflineMail(string archiveID)
        {
            _log.Debug("SendCommandOpenOfflineMail called: archiveID={ArchiveID}", archiveID);
            if (!string.IsNullOrEmpty(archiveID))
            {
                var success = IPCHelper.SendCommandSessionLocal(IPCMessageCommands.OpenOfflineMail, null, ClientSyncTargets.sync.ToString(), new[] { archiveID });
                _log.Debug("finished sending OpenOfflineMail IPC Command success={Success}", success);
            }
        }

        public void RibbonButtonClicked(RibbonButtonType type)
        {
            switch (type)
            {
                // If the Outlook selection cannot be read, the whole action stops. A mail whose
                // archive ID cannot be read is skipped, and the remaining selected mails are still
                // sent.
                case RibbonButtonType.OpenOfflineMail:
                    List<MailItem> mailItems = null;
                    try
                    {
                        mailItems = OutlookFunctions.GetSelectedMailItems();
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "OutlookFunctions.GetSelectedMailItems()");
                        return;
                    }

                    if (mailItems != null && mailItems.Count >= 1)
                    {
                        foreach (var mailItem in mailItems)
                        {
                            string archiveID = string.Empty;
                            try
                            {
                                archiveID = OutlookFunctions.GetMailArchiveID(mailItem);
                            }
                            catch (Exception e)
                            {
                                _log.Error(e, "OutlookFunctions.GetMailArchiveID");
                                continue;
                            }

                            SendCommandOpenOfflineMail(archiveID);
                        }
                    }

                    break;

                case RibbonButtonType.New:
                    ExecuteNew();
                    break;

                case RibbonButtonType.NewSubElement:
                    CommandActionRetriever.FolderNew?.Execute(null);
                    break;

                case RibbonButtonType.NewElementOrDocument_Sites:
                    CommandActionRetriever.DocumentNew?.Execute(null);
                    break;
                //Save OfflineFile ability
                case RibbonButtonType.Archive:
                    CommandActionRetriever.Archive?.Execute();
                    break;

                // The three custom buttons resolve to the actions stored by the
                // InitializationCompleted handler. A non-empty Condition becomes the action's
                // CommandOption before it runs. The action runs as ICommandAction, or as
                // ICommandActionWithArgument with a null argument; any other type is not executed.
                case RibbonButtonType.Button_Custom_01:
                case RibbonButtonType.Button_Custom_02:
                case RibbonButtonType.Button_Custom_03:
                    if (_customCommands.TryGetValue(type, out var custom)
                        && !string.IsNullOrEmpty(custom?.Item1)
                        )
                    {
                        var scriptAction = CommandActionManager.GetCommandAction(custom.Item1);
                        if (scriptAction != null && !string.IsNullOrEmpty(custom.Item2))
                            scriptAction.CommandOption = custom.Item2;

                        if (scriptAction is ICommandAction sa)
                            sa.Execute();
                        else if (scriptAction is ICommandActionWithArgument sawa)
                            sawa.Execute(null);
                    }
                    break;

                case RibbonButtonType.Share:
                    ExecuteShare();
                    break;

                case RibbonButtonType.ButtonFollowup_Ribbon:
                    ExecuteFollowUp();
                    break;

                case RibbonButtonType.Settings:
                    OpenSettingsDialog(_hierarchyProvider);
                    break;

                case RibbonButtonType.CloseSearch:
                    _eventAggregator.GetEvent<SearchCloseRequestedEvent>().Publish(null);
                    break;

                case RibbonButtonType.FieldSelection:
                    CommandActionRetriever.DocumentFieldSelection.Execute();
                    break;

                case RibbonButtonType.Cut:
                    ExecuteCut();
                    break;

                case RibbonButtonType.Copy:
                    ExecuteCopy();
                    break;

                case RibbonButtonType.Paste:
                    ExecutePaste();
                    break;

                case RibbonButtonType.Clear:
                    ExecuteClear();
                    break;

                case RibbonButtonType.ShareList:
                    ExecuteShareList();
                    break;

                case RibbonButtonType.LockList:
                    ExecuteLockList();
                    break;

                case RibbonButtonType.ButtonFolloupList_Ribbon:
                    ExecuteFollowUpList();
                    break;

                // The admin window is modal. Errors while creating or showing it are logged and
                // rethrown to the ribbon caller.
                case RibbonButtonType.ButtonAdmin_Ribbon:
                    try
                    {
                        var w = new AdminWindow(MainWindow);
                        Helper.SetWindowOwner(w);
                        w.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "Error while opening the Admin-Window!");
                        throw;
                    }
                    break;

                case RibbonButtonType.Report:

                    // An empty portal URL stops here. The ReportOpenPortalUrlExternal setting,
                    // false by default, chooses between the default browser and an embedded window
                    // kept under "ReportPortalWindow".
                    var urlReport = MainSettingsProvider[SettingsName.ReportPortalUrl];
                    if (string.IsNullOrEmpty(urlReport))
                    {
                        _log.Error("ReportPortalUrl is null or empty, can not open a Browser!");
                        return;
                    }

                    if (MainSettingsProvider.Convert<bool>(SettingsName.ReportOpenPortalUrlExternal, false))
                    {
                        //Open with default Browser
                        try
                        {
                            ProcessHelper.StartURL(urlReport);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex, "Failed to start a process for urlReport={UrlReport}", urlReport);
                        }
                    }
                    else
                    {
                        AllOpenWindows.AddOrUpdate("ReportPortalWindow",
                            key =>
                            {
                                var window = new ReportPortalWindow(urlReport);
                                Helper.SetWindowCloseHandler(window);
                                window.Show();
                                return new WeakReference<Window>(window);
                            },
                            (key, existingRef) =>
                            {
                                if (existingRef.TryGetTarget(out var window) && window.IsVisible)
                                {
                                    if (window is ReportPortalWindow reportPortalWindow)
                                    {
                                        reportPortalWindow.Navigate(urlReport);
                                    }
                                    window.WindowState = WindowState.Normal;
                                    window.Activate();
                                    return existingRef;
                                }
                                else
                                {
                                    var newWindow = new ReportPortalWindow(urlReport);
                                    Helper.SetWindowCloseHandler(newWindow);
                                    newWindow.Show();
                                    return new WeakReference<Window>(newWindow);
                                }
                            }
                        );
                    }
                    break;

                case RibbonButtonType.ReportWFPortal:
                    OpenUrlInWFPortalOrExternal(MainSettingsProvider[SettingsName.WF_Home_Url]);
                    break;

                case RibbonButtonType.SendEmail:
                    {
                        // Looks up the execute handler registered under "DocumentSendAsEmail" and
                        // invokes it with no argument.
                        var sendAsEmailCap = CommandActionManager.GetExecuteHandler("DocumentSendAsEmail", null);
                        sendAsEmailCap();
                    }
                    break;

                case RibbonButtonType.SendEmailLink:
                    {
                        var sendAsEmailLinkCap = CommandActionManager.GetExecuteHandler("SendAsEmailLink", null);
                        sendAsEmailLinkCap();
                    }
                    break;

                //Due, Ready, Receive, Like, Modify, Created -> From und To
                case RibbonButtonType.FromDueDate_SearchRibbonButton:
                    // Each date range button publishes its own enum value as the payload; the
                    // subscriber decides which field and bound it stands for. The file size,
                    // creation year and result type buttons below follow the same pattern with
                    // their own events.
                    _eventAggregator.GetEvent<SearchTimeFromToAddEvent>().Publish(RibbonButtonType.FromDueDate_SearchRibbonButton);
                    break;

                case RibbonButtonType.ToDueDate_SearchRibbonButton:
                    _eventAggregator.GetEvent<SearchTimeFromToAddEvent>().Publish(RibbonButtonType.ToDueDate_SearchRibbonButton);
                    break;

                case RibbonButtonType.FromReadyDate_SearchRibbonButton:
                    _eventAggregator.GetEvent<SearchTimeFromToAddEvent>().Publish(RibbonButtonType.FromReadyDate_SearchRibbonButton);
                    break;

                case RibbonButtonType.ToReadyDate_SearchRibbonButton:
                    _eventAggregator.GetEvent<SearchTimeFromToAddEvent>().Publish(RibbonButtonType.ToReadyDate_SearchRibbonButton);
                    break;

                case RibbonButtonType.FromModifiedDate_SearchRibbonButton:
                    _eventAggregator.GetEvent<SearchTimeFromToAddEvent>().Publish(RibbonButtonType.FromModifiedDate_SearchRibbonButton);
                    break;

                case RibbonButtonType.ToModifiedDate_SearchRibbonButton:
                    _eventAggregator.GetEvent<SearchTimeFromToAddEvent>().Publish(RibbonButtonType.ToModifiedDate_SearchRibbonButton);
                    break;

                case RibbonButtonType.FromReceiveDate_SearchRibbonButton:
                    _eventAggregator.GetEvent<SearchTimeFromToAddEvent>().Publish(RibbonButtonType.FromReceiveDate_SearchRibbonButton);
                    break;

                case RibbonButtonType.ToReceiveDate_SearchRibbonButton:
                    _eventAggregator.GetEvent<SearchTimeFromToAddEvent>().Publish(RibbonButtonType.ToReceiveDate_SearchRibbonButton);
                    break;

                //Filesize
                case RibbonButtonType.Ribbon_Filesize_Button_From_KB:
                    _eventAggregator.GetEvent<SearchFileSizeAddEvent>().Publish(RibbonButtonType.Ribbon_Filesize_Button_From_KB);
                    break;

                case RibbonButtonType.Ribbon_Filesize_Button_To_KB:
                    _eventAggregator.GetEvent<SearchFileSizeAddEvent>().Publish(RibbonButtonType.Ribbon_Filesize_Button_To_KB);
                    break;

                case RibbonButtonType.Ribbon_Filesize_Button_From_MB:
                    _eventAggregator.GetEvent<SearchFileSizeAddEvent>().Publish(RibbonButtonType.Ribbon_Filesize_Button_From_MB);
                    break;

                case RibbonButtonType.Ribbon_Filesize_Button_To_MB:
                    _eventAggregator.GetEvent<SearchFileSizeAddEvent>().Publish(RibbonButtonType.Ribbon_Filesize_Button_To_MB);
                    break;

                case RibbonButtonType.Ribbon_Filesize_Button_From_GB:
                    _eventAggregator.GetEvent<SearchFileSizeAddEvent>().Publish(RibbonButtonType.Ribbon_Filesize_Button_From_GB);
                    break;

                case RibbonButtonType.Ribbon_Filesize_Button_To_GB:
                    _eventAggregator.GetEvent<SearchFileSizeAddEvent>().Publish(RibbonButtonType.Ribbon_Filesize_Button_To_GB);
                    break;

                case RibbonButtonType.Ribbon_Filesize_Button_Empty:
                    _eventAggregator.GetEvent<SearchFileSizeAddEvent>().Publish(RibbonButtonType.Ribbon_Filesize_Button_Empty);
                    break;

                // Creation year
                case RibbonButtonType.Ribbon_Creation_Year_From_2018_Button:
                    _eventAggregator.GetEvent<SearchCreationTimeFromToAddEvent>().Publish(RibbonButtonType.Ribbon_Creation_Year_From_2018_Button);
                    break;

                case RibbonButtonType.Ribbon_Creation_Year_From_2019_Button:
                    _eventAggregator.GetEvent<SearchCreationTimeFromToAddEvent>().Publish(RibbonButtonType.Ribbon_Creation_Year_From_2019_Button);
                    break;

                case RibbonButtonType.Ribbon_Creation_Year_From_2020_Button:
                    _eventAggregator.GetEvent<SearchCreationTimeFromToAddEvent>().Publish(RibbonButtonType.Ribbon_Creation_Year_From_2020_Button);
                    break;

                case RibbonButtonType.Ribbon_Creation_Year_From_2021_Button:
                    _eventAggregator.GetEvent<SearchCreationTimeFromToAddEvent>().Publish(RibbonButtonType.Ribbon_Creation_Year_From_2021_Button);
                    break;

                case RibbonButtonType.Ribbon_Creation_Year_To_2018_Button:
                    _eventAggregator.GetEvent<SearchCreationTimeFromToAddEvent>().Publish(RibbonButtonType.Ribbon_Creation_Year_To_2018_Button);
                    break;

                case RibbonButtonType.Ribbon_Creation_Year_To_2019_Button:
                    _eventAggregator.GetEvent<SearchCreationTimeFromToAddEvent>().Publish(RibbonButtonType.Ribbon_Creation_Year_To_2019_Button);
                    break;

                case RibbonButtonType.Ribbon_Creation_Year_To_2020_Button:
                    _eventAggregator.GetEvent<SearchCreationTimeFromToAddEvent>().Publish(RibbonButtonType.Ribbon_Creation_Year_To_2020_Button);
                    break;

                case RibbonButtonType.Ribbon_Creation_Year_To_2021_Button:
                    _eventAggregator.GetEvent<SearchCreationTimeFromToAddEvent>().Publish(RibbonButtonType.Ribbon_Creation_Year_To_2021_Button);
                    break;

                //Result type
                case RibbonButtonType.Documents:
                    _eventAggregator.GetEvent<SearchResultTypeAddEvent>().Publish(RibbonButtonType.Documents);
                    break;

                case RibbonButtonType.Sites:
                    _eventAggregator.GetEvent<SearchResultTypeAddEvent>().Publish(RibbonButtonType.Sites);
                    break;

                case RibbonButtonType.DocBasket:
                    // The document basket has a single instance: a visible basket is restored and
                    // activated, otherwise a new one is created.
                    AllOpenWindows.AddOrUpdate("DocBasket",
                        key =>
                        {
                            var window = new cyroRel.Forms.Controls.Basket.DocumentBasket();
                            Helper.SetWindowCloseHandler(window);
                            window.Show();
                            return new WeakReference<Window>(window);
                        },
                        (key, existingRef) =>
                        {
                            if (existingRef.TryGetTarget(out var window) && window.IsVisible)
                            {
                                window.WindowState = WindowState.Normal;
                                window.Activate();
                                return existingRef;
                            }
                            else
                            {
                                var newWindow = new DocumentBasket();
                                Helper.SetWindowCloseHandler(newWindow);
                                newWindow.Show();
                                return new WeakReference<Window>(newWindow);
                            }
                        }
                    );
                    break;

                case RibbonButtonType.SearchRibbonGroup:
                    _eventAggregator.GetEvent<SearchBoxFocusReceivedEvent>().Publish(null);
                    break;

                case RibbonButtonType.ResultList:
                    // The chosen layout is stored in the settings before the change is published,
                    // so it is restored on the next start.
                    SettingService.Instance.Settings.Search_Result_Layout = Layout.Detail;
                    _eventAggregator.GetEvent<SearchResultLayoutChanged>().Publish(Layout.Detail);
                    break;

                case RibbonButtonType.ResultTiles:
                    SettingService.Instance.Settings.Search_Result_Layout = Layout.Tiles;
                    _eventAggregator.GetEvent<SearchResultLayoutChanged>().Publish(Layout.Tiles);
                    break;

                case RibbonButtonType.ResultGrid:
                    SettingService.Instance.Settings.Search_Result_Layout = Layout.Grid;
                    _eventAggregator.GetEvent<SearchResultLayoutChanged>().Publish(Layout.Grid);
                    break;

                case RibbonButtonType.ConfigSearchForm:
                    SearchFormWizardWindow searchFormWizardWindow = new SearchFormWizardWindow(Config);

                    Helper.SetWindowOwner(searchFormWizardWindow);
                    // The wizard can already be closed right after construction; the modal dialog
                    // is shown only if it is still open.
                    if (!searchFormWizardWindow.IsClosed)
                    {
                        searchFormWizardWindow.ShowDialog();
                    }
                    break;

                case RibbonButtonType.Archive_Mailbox:
                    {
                        // Passes the current search query and form header as a tuple to the export
                        // action. SearchVM is assigned in the InitializationCompleted handler.
                        var query = SearchVM.BuildSearchQuery();
                        string header = SearchVM.CurrentSearchFormHeader();
                        CommandActionRetriever.ExportMailbox?.Execute( (query, header) );
                    }
                    break;

                case RibbonButtonType.ItemPurgeRequestAdd:
                    {
                        var query = SearchVM.BuildSearchQuery();
                        string header = SearchVM.CurrentSearchFormHeader();
                        // The total hit count comes from the full-text result view model; when
                        // another content view model is active, -1 is passed instead.
                        int totalCount = (SearchResultViewModel?.ContentViewModel as SearchResultFullTextViewModel)?.TotalCount ?? -1;
                        CommandActionRetriever.ItemPurgeRequestAdd?.Execute( (query, header, totalCount) ); 
                    }
                    break;
            }
        }

        /// <summary>
        /// initialSync is true when the provider is incompatible, disconnected or not initialized.
        /// In that case the dialog opens in that mode and nothing is saved to the server
        /// afterwards. Otherwise, confirming with OK saves the settings synchronously and shows a
        /// failure message if the save throws.
        /// </summary>
        public static void OpenSettingsDialog(IHierarchyProvider provider, bool setWindowOwner = true)
        {
            var initialSync = !provider.IsCompatible || !provider.IsConnected || !provider.IsInitialized;

            var w = new SettingsWindow(provider.ClientSettings, provider, initialSync);
            if (setWindowOwner)
                Helper.SetWindowOwner(w);
            if (w.ShowDialog().GetValueOrDefault() && !initialSync)
            {
                var setResultException = AsyncHelpers.RunSync(() => provider.Setting_SetClientSettingsAsync(w.Settings).GetException());
                if (setResultException != null)
                {
                    CommonService.MessageBoxHelper.ShowFailure(Localization.ClientSettings_FailedSaving);
                }
            }
        }

        /// <summary>
        /// Appends to the search box with a comma separator. For example, "" plus "a" gives "a",
        /// and "a" plus "b" gives "a,b".
        /// </summary>
        public void AddSearchQuery(string newContent)
        {
            var currentContent = SearchBoxContent;
            var sb = new StringBuilder(currentContent);
            if (!string.IsNullOrEmpty(currentContent))
            {
                sb.Append(",");
            }
            sb.Append(newContent);

            SearchBoxContent = sb.ToString();
        }

        /// <summary>
        /// Opens the Prism event dashboard only when requested and not yet open in this process.
        /// The process name is appended to its title; if that lookup fails, it is only logged.
        /// </summary>
        private void ShowEventsMonitor()
        {
            if (runEventsMonitor && eventWindow == null)
            {
                eventWindow = new cyroRel.Forms.Services.Events.Monitor.Dashboard();
                eventWindow.DataContext = new PrismEventDashBoardViewModel(_eventAggregator);
                eventWindow.Show();

                try
                {
                    var processName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
                    eventWindow.Title = eventWindow.Title + " - " + processName;
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Error getting current process name");
                }
            }
        }

        /// <summary>
        /// Wires the panel's event subscriptions and the clipboard watch; each call adds the
        /// subscriptions again. Search focus, search result and search form requests all switch to
        /// the search view.
        /// </summary>
        public void Startup()
        {
            ShowEventsMonitor();

            _eventAggregator.GetEvent<SearchBoxFocusReceivedEvent>().Subscribe(e => SearchBoxGotFocus_Execute());

            _eventAggregator.GetEvent<SearchResultRequestedEvent>().Subscribe(e => SearchBoxGotFocus_Execute());

            _eventAggregator.GetEvent<SearchFormRequestedEvent>().Subscribe(e => SearchBoxGotFocus_Execute());

            // Open-item requests are handled on the UI thread because they swap the visible view.
            // The single-URI event is wrapped into a one-element array.
            _eventAggregator.GetEvent<OpenItemURIRequestedEvent>().Subscribe(itemUri => OpenItemURIsRequestedEventOccured(new[] { itemUri }), ThreadOption.UIThread);
            _eventAggregator.GetEvent<OpenItemURIsRequestedEvent>().Subscribe(itemUris => OpenItemURIsRequestedEventOccured(itemUris), ThreadOption.UIThread);

            // A FileWatcherChanged payload is passed as the environment name to
            // RestartProviderWithout, on a background thread.
            _eventAggregator.GetEvent<FileWatcherChanged>().Subscribe(o => RestartProviderWithout(o), ThreadOption.BackgroundThread);

            // The recent list is fed by selection changes, using the element currently in
            // UIStateService, and by explicit AddRecentItem requests.
            _eventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(o => AddRecent(UIStateService.Instance.SelectedHierarchyElement), ThreadOption.BackgroundThread);
            _eventAggregator.GetEvent<AddRecentItem>().Subscribe(item => AddRecent(item), ThreadOption.BackgroundThread);

            _eventAggregator.GetEvent<SearchCloseRequestedEvent>()
                   .Subscribe(o => CloseSearch(), ThreadOption.BackgroundThread);

            _eventAggregator.GetEvent<DeleteElementRequestedEvent>()
                                .Subscribe(o =>
                                {
                                    CommandActionRetriever.FolderDelete?.Execute(null);
                                });

            _eventAggregator.GetEvent<FollowupElementRequestedEvent>()
                                .Subscribe(o =>
                                {
                                    CommandActionRetriever.FolderFollowUp?.Execute(null);
                                });

            _eventAggregator.GetEvent<FollowupDocumentRequestedEvent>()
                                .Subscribe(o =>
                                {
                                    CommandActionRetriever.DocumentFollowUp?.Execute();
                                });

            // Each archive request gets its own import window. The caller's Closed handler is
            // attached before the file is handled and the window is shown.
            _eventAggregator.GetEvent<ArchiveDocumentRequestedEvent>()
                                .Subscribe(e =>
                                {
                                    //Document
                                    var importWindow = new ImportWindow(e.ItemUri, e.DefaultAttributeValues);
                                    if (e.OnClosed != null)
                                        importWindow.Closed += e.OnClosed;
                                    importWindow.Handle(e.FilePath);

                                    Helper.SetWindowOwner(importWindow);
                                    importWindow.Show();
                                });

            // If the clipboard watch cannot be created, this is only logged, and no
            // ClipboardChangedEvent is published afterwards.
            try
            {
                clipboardMonitor = new ClipboardWatch();
                clipboardMonitor.ClipboardChanged += new ClipboardWatch.ClipboardChangedEvent(_clipboardMonitor_ClipboardChanged);
            }
            catch (Exception e)
            {
                _log.Error(e, "Error creating clipboard watch");
            }
        }

        /// <summary>
        /// Switches to a fresh provider. The overlay is shown and the ribbon reset, then the
        /// current selection is saved through the old provider before it is replaced.
        /// ReInitializeHierarchyProvider is published with the environment name, and initialization
        /// restarts. InitializeHierarchyProvider checks IsConnected on the newly created provider.
        /// </summary>
        public void RestartProviderWithout(string newEnvironmentName)
        {
            LoadingMessage = Localization.LoadingMessage;
            IsLoadingVisible = true;
            SharedRibbon.ResetAll(true);
            AsyncHelpers.RunSync(() => PersistLastItemUris(_hierarchyProvider, UIStateService.Instance.SelectedHierarchyElementStringItemUri, UIStateService.Instance.SelectedDocumentsItemUris));

            _hierarchyProvider = new HierarchyProvider(null, false, true, null, null, true);
            _eventAggregator.GetEvent<ReInitializeHierarchyProvider>().Publish(newEnvironmentName);
            InitializeHierarchyProvider();
        }

        private void AddRecent(HierarchyItem item)
        {
            // Only nornenia-item URIs with a WebDAV name are added to the recent list; the request is
            // fired without waiting for its result.
            if (item != null && !string.IsNullOrEmpty(item.ItemUri) && item.ItemUri.StartsWith("nornenia-item://") && !string.IsNullOrEmpty(item.WebDavName))
            {
                Task.Run(async () =>
                {
                    return await _hierarchyProvider.ElementLink_AddRecentAsync(item.ItemUri, item.WebDavName);
                });
            }
        }

        /// <summary>
        /// Notifies the element view model when the element view is active, and saves the last
        /// selection. Local settings are saved only while connected. Any exception is swallowed, so
        /// shutdown continues.
        /// </summary>
        public void Shutdown()
        {
            if (ElementOrSearchView == elementView)
            {
                if (elementView.DataContext is ElementViewModel elementViewModel)
                {
                    elementViewModel.Unloaded();
                }
            }

            try
            {
                AsyncHelpers.RunSync(() => PersistLastItemUris(_hierarchyProvider, UIStateService.Instance.SelectedHierarchyElementStringItemUri, UIStateService.Instance.SelectedDocumentsItemUris));

                if (_hierarchyProvider.IsConnected)
                    SettingService.Instance.Settings.Save();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores the selected element and documents in the client settings that StopLoading later
        /// reads. It tries the live settings first and the cached ones second. It returns false
        /// when the provider is not connected, no settings can be loaded, the settings are null, or
        /// the save fails. A null document collection is stored as null.
        /// </summary>
        public static async Task<bool> PersistLastItemUris(IHierarchyProvider provider, string elementUriToPersist, ICollection<string> documentUrisToPersis)
        {
            if (provider?.IsConnected != true)
            {
                _log.Warning("PersistLastItemUris: HierarchyProvider was not connected => LastItemUri will not be saved!");
                return false;
            }

            ClientSettings localClientSettings = null;
            var clientSettigsResult = await provider.Setting_GetClientSettingsAsync();
            if ((clientSettigsResult.IsFailure || clientSettigsResult.Result == null))
            {
                var clientSettigsCachedResult = await provider.Setting_GetClientSettingsCachedAsync();
                if (clientSettigsCachedResult.IsFailure || clientSettigsCachedResult.Result == null)
                {
                    _log.Warning("PersistLastItemUris: Could not load the ClientSettings => LastItemUri will not be saved!");
                    return false;
                }

                localClientSettings = clientSettigsCachedResult.Result.ClientSettings;
            }
            else
            {
                localClientSettings = clientSettigsResult.Result.ClientSettings;
            }

            if (localClientSettings == null)
            {
                _log.Warning("PersistLastItemUris: Local ClientSettings are null => LastItemUri will not be saved!");
                return false;
            }

            localClientSettings.LastItemUri = elementUriToPersist;
            localClientSettings.LastDocumentItemUris = documentUrisToPersis?.ToArray();

            var setResult = await provider.Setting_SetClientSettingsAsync(localClientSettings);
            if (setResult.IsFailure)
            {
                _log.Warning(setResult.Exception, "PersistLastItemUris:Failed to save the ClientSettings on the Server => LastItemUri are not saved! Error: {ExceptionMessage}", setResult.ExceptionMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing while an initialization is running or when the provider is already
        /// connected. The views are created on the UI dispatcher the first time; on later calls
        /// only the element tree is reset. Login and initialization then continue on a background
        /// task.
        /// </summary>
        internal void InitializeHierarchyProvider()
        {
            _log.Information("{CallerMember:l} called", nameof(InitializeHierarchyProvider));

            if (_isInitializing || _hierarchyProvider.IsConnected)
                return;

            _isInitializing = true;

            _hierarchyProvider = HierarchyProviderService.Instance.HierarchyProvider;
            // Removing the handlers before adding them keeps repeated calls from subscribing them
            // twice.
            _hierarchyProvider.IsProviderConnectedChanged -= _hierarchyProvider_IsProviderConnectedChanged;
            _hierarchyProvider.InitializationCompleted -= _hierarchyProvider_InitializationCompleted;
            _hierarchyProvider.IsProviderConnectedChanged += _hierarchyProvider_IsProviderConnectedChanged;
            _hierarchyProvider.InitializationCompleted += _hierarchyProvider_InitializationCompleted;

            Helper.CurrentDispatcher.Invoke(() =>
            {
                if (elementView == null)
                {
                    SaveClassificationHelper saveClassificationHelper = new SaveClassificationHelper();
                    elementView = new ElementView(this, SharedRibbon, saveClassificationHelper);
                    elementViewModel = elementView.DataContext as ElementViewModel;

                    searchResultView = new SearchResultControl() { DataContext = SearchResultViewModel };
                    ElementOrSearchView = elementView;
                }
                else
                {
                    elementView.Context.EleTreeViewModel.Reset();
                }
            });

            Task.Run(InitializeHierarchyProviderInBackground);
        }

        /// <summary>
        /// Registers the login helper with the provider, so ShowLoginWindowUI can find it later,
        /// and then logs in. After a login the provider is initialized with the token; without one
        /// it is initialized with no token. When the outcome is a failed login, an incompatible
        /// server or no connection, the overlay stays visible with a matching message, and the
        /// offline mail button is shown. Any error ends in the generic error message.
        /// </summary>
        async Task InitializeHierarchyProviderInBackground()
        {
            using (new NorneniaStopWatch(_swLog, "InitializeHierarchyProvider"))
            {
                try
                {
                    var ilh = new IdentityLoginHelper(_hierarchyProvider, MainWindow);
                    _hierarchyProvider.SetIdentityLoginHelper(ilh);

                    var (success, bearerToken) = await ilh.Login();

                    if (success == IdentityLoginSuccessValues.LoggedIn)
                    {
                        try
                        {
                            await _hierarchyProvider.Initialize(null, bearerToken);
                        }
                        catch (Exception ex) when (_hierarchyProvider.IsUserNotFoundError(ex) && !string.IsNullOrEmpty((string)bearerToken))
                        {
                            _log.Debug(ex, "TokenExpired or invalid!");

                            (success, bearerToken) = await ilh.Login(forceLogin: true);
                            if (success != IdentityLoginSuccessValues.LoggedIn)
                                throw;

                            //Retry initialize with new Bearer Token
                            await _hierarchyProvider.Initialize(null, bearerToken);
                        }
                        catch (Exception e)
                        {
                            _log.Error(e, "Error while initializing the HierarchyProvider after Login");
                            throw;
                        }

                        // After a successful initialization, a Connect command is sent on the
                        // client IPC channel.
                        var client = new cyroRel.API.IPC.Helper(ChannelNames.ClientChannelPrefix);
                        client.SendCommandWithoutCheck(IPCMessageCommands.Connect);
                    }
                    else
                    {
                        await _hierarchyProvider.Initialize(null, null);
                    }

                    if (success == IdentityLoginSuccessValues.Failed)
                    {
                        LoadingMessage = Localization.LoadingMessage_LoginFailure;
                        SharedRibbon.SetVisibleSystem(RibbonButtonType.OpenOfflineMail, true);
                        IsLoadingVisible = true;
                    }
                    else if (!_hierarchyProvider.IsCompatible)
                    {
                        LoadingMessage = Localization.LoadingMessage_NotCompatible;
                        SharedRibbon.SetVisibleSystem(RibbonButtonType.OpenOfflineMail, true);
                        IsLoadingVisible = true;
                    }
                    else if (!_hierarchyProvider.IsConnected)
                    {
                        LoadingMessage = Localization.LoadingMessage_NetworkDown;
                        SharedRibbon.SetVisibleSystem(RibbonButtonType.OpenOfflineMail, true);
                        IsLoadingVisible = true;
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e, "Error in InitializeHierarchyProviderInBackground()");
                    LoadingMessage = Localization.LoadingMessage_Error;
                }
            }

            // Cleared outside the try, after errors too, so the next InitializeHierarchyProvider
            // call is not blocked.
            _isInitializing = false;
        }

        /// <summary>
        /// Reacts to connection changes on the UI thread. Incompatibility is reported before a lost
        /// connection. When the connection comes back and the overlay still shows the network-down
        /// text, InitializeHierarchyProvider is called again; it returns at once if the provider is
        /// already connected or initializing. The ribbon is reset only if the overlay was hidden.
        /// The overlay is then shown, and StopLoading hides it again.
        /// </summary>
        private void _hierarchyProvider_IsProviderConnectedChanged(object sender, ProviderConnectionState isConnected)
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                if (!isConnected.IsCompatible)
                {
                    LoadingMessage = Localization.LoadingMessage_NotCompatible;
                }
                else if (!isConnected.IsConnected)
                {
                    LoadingMessage = Localization.LoadingMessage_NetworkDown;
                }
                else
                {
                    if (LoadingMessage == Localization.LoadingMessage_NetworkDown)
                    {
                        InitializeHierarchyProvider();
                    }
                    LoadingMessage = Localization.LoadingMessage;
                }

                if (!IsLoadingVisible)
                {
                    SharedRibbon.ResetAll(true);
                }
                IsLoadingVisible = true;
            });
        }

        public void SearchBoxGotFocus_Execute()
        {
            // The view is swapped only when needed, because each assignment to ElementOrSearchView
            // raises a change and rewrites the active view.
            if (!ReferenceEquals(ElementOrSearchView, searchResultView))
            {
                ElementOrSearchView = searchResultView;
            }

            SharedRibbon.EnableSearch(true);
        }

        public void SearchBoxLostFocus_Execute()
        {
        }

        /// <summary>
        /// Subscribed on a background thread, so the swap back to the element view is marshalled to
        /// the UI dispatcher. Afterwards the search ribbon is disabled and the tree is told to
        /// reactivate and focus its selected node.
        /// </summary>
        public void CloseSearch()
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                var temp = ElementOrSearchView = elementView;
                return temp;
            });

            SharedRibbon.EnableSearch(false);

            _eventAggregator.GetEvent<TreeActiveCurrentSelectedNode>().Publish(false);
            _eventAggregator.GetEvent<FocusSelectedNode>().Publish(null);
        }

        public void SetOutlookApp(Microsoft.Office.Interop.Outlook.Application oApp)
        {
            OutlookFunctions.SetOutlook(oApp);
        }

        /// <summary>
        /// Makes the element view visible first and only then forwards the URIs to the second-step
        /// event, so the element view handles them while it is active.
        /// </summary>
        public void OpenItemURIsRequestedEventOccured(Nornenia.Unify.CommonItemURI.ItemURI[] itemURIs)
        {
            ElementOrSearchView = elementView;

            SharedRibbon.EnableSearch(false);

            _eventAggregator.GetEvent<OpenItemURIsRequested2ndStepEvent>().Publish(itemURIs);
        }

        #region UI CommandsActions

        /// <summary>
        /// With an element selected, a focused element creates a subfolder, and one or several
        /// focused documents create a new document. Without a selected element, or with any other
        /// focus, nothing happens.
        /// </summary>
        internal void ExecuteNew()
        {
            if (UIStateService.Instance.SelectedHierarchyElement != null && UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                CommandActionRetriever.FolderNew?.Execute(null);
                return;
            }

            if (UIStateService.Instance.SelectedHierarchyElement != null)
            {
                if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument ||
                  UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.MultipleDocuments)
                {
                    CommandActionRetriever.DocumentNew?.Execute(null);
                    return;
                }
            }
        }

        internal void ExecuteFollowUp()
        {
            // Routes a follow-up to the folder or document action by the same rules as ExecuteNew.
            if (UIStateService.Instance.SelectedHierarchyElement != null && UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                CommandActionRetriever.FolderFollowUp?.Execute(null);
                return;
            }

            if (UIStateService.Instance.SelectedHierarchyElement != null)
            {
                if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument ||
                  UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.MultipleDocuments)
                {
                    CommandActionRetriever.DocumentFollowUp?.Execute();
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the window non-modally. An owner is set only when none was given. Focus returns to
        /// the owner while the window closes, and the callback receives WindowDialogResult after it
        /// closes.
        /// </summary>
        internal static void ShowClassificationWindow(ClassificationWindow cw, Action<bool?> dialogResultCallback = null)
        {
            if (cw.Owner == null)
            {
                Helper.SetWindowOwner(cw);
            }

            cw.Closing += (s, e) =>
            {
                if (s is Window w && w.Owner != null)
                {
                    w.Owner.Focus();
                }
            };

            cw.Closed += (s, e) =>
            {
                dialogResultCallback?.Invoke(cw.WindowDialogResult);
            };

            cw.Show();
        }

        /// <summary>
        /// Returns without doing anything if the data or the target element is null. The target
        /// element's children are refreshed in the tree when the import window closes.
        /// </summary>
        internal static void ExecuteNewFNUVersion(DataObjectEx dataObject, HierarchyElement targetElement, bool? deleteSource = null, string overrideExtraInfo = "", IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues = null)
        {
            if (dataObject == null || targetElement == null)
                return;

            ImportWindow importWindow = new ImportWindow(targetElement.ItemUri, defaultAttributeValues, deleteSource);
            importWindow.Handle(dataObject, overrideExtraInfo);

            Helper.SetWindowOwner(importWindow);

            importWindow.Closed += (s, e) =>
            {
                EventAggregatorService.Instance.EventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateChildrenWithoutCheck(targetElement.ItemUri);
            };

            importWindow.Show();
        }

        /// <summary>
        /// Returns null for missing or invalid values. Otherwise it returns the shown window so the
        /// caller can track it.
        /// </summary>
        internal static Window ExecuteImport(ImportValues importValues)
        {
            if (importValues == null || !importValues.IsValid)
                return null;

            var importWindow = new ImportWindow(importValues);
            Helper.SetWindowOwner(importWindow);
            importWindow.Show();
            return importWindow;
        }

        /// <summary>
        /// Runs synchronously: it fetches the element's format, opens the classification window and
        /// returns true once the window is shown. The semaphore is released when the window starts
        /// working, and the window is then minimized. onClose receives the dialog result, with null
        /// treated as false. On success, ElementDocumentContentChangedEvent is published for the
        /// element. A null element, or a StartNewDocument that fails, returns false.
        /// </summary>
        internal static bool ExecuteNewDocumentAsync(
            DataObjectEx dataObject, 
            HierarchyElement element, 
            SemaphoreSlim signalStartDocumentCreate, 
            Action<bool> onClose,
            bool deleteSource = false, 
            IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues = null, 
            Window ownerWindow = null
            )
        {
            if (element == null)
                return false;

            var elementFormatResult = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetByIdAsync(element.FormatId));
            var elementFormat = elementFormatResult.Result;

            var classificationWindow = new ClassificationWindow(null);
            classificationWindow.Owner = ownerWindow;
            classificationWindow.WindowStartWorking += (s, e) =>
            {
                classificationWindow.WindowState = WindowState.Minimized;//Hide over main window
                signalStartDocumentCreate.Release();
            };
            if (!classificationWindow.StartNewDocument(elementFormat, dataObject, element, defaultAttributeValues))
                return false;
            ShowClassificationWindow(classificationWindow, classificationResult =>
            {
                if (classificationWindow.WindowDialogResult.GetValueOrDefault())
                {
                    EventAggregatorService.Instance.EventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(element);
                }
                onClose(classificationWindow.WindowDialogResult.GetValueOrDefault());
            });
            return true;
        }

        /// <summary>
        /// Only a single focused document is shared; with several documents focused, nothing
        /// happens.
        /// </summary>
        internal void ExecuteShare()
        {
            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                CommandActionRetriever.FolderShare?.Execute(null);
                return;
            }

            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument)
            {
                CommandActionRetriever.DocumentShare?.Execute();
                return;
            }
        }

        internal void ExecuteLikeIt()
        {
            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                ExecuteLikeItElement();
                return;
            }

            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument)
            {
                ExecuteLikeItDocument();
                return;
            }
        }

        internal void ExecuteLikeItElement()
        {
        }

        internal void ExecuteLikeItDocument()
        {
        }

        internal void ExecuteHateIt()
        {
            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                ExecuteHateItElement();
                return;
            }

            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument)
            {
                ExecuteHateItDocument();
                return;
            }
        }

        internal void ExecuteHateItElement()
        {
        }

        internal void ExecuteHateItDocument()
        {
        }

        internal void ExecuteLikeList()
        {
            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                ExecuteLikeListElement();
                return;
            }

            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument)
            {
                ExecuteLikeListDocuments();
                return;
            }
        }

        internal void ExecuteLikeListElement()
        {
            RatingsListWindow share = new RatingsListWindow();
            Helper.SetWindowOwner(share);
            share.ShowDialog();
        }

        internal void ExecuteLikeListDocuments()
        {
            RatingsListWindow share = new RatingsListWindow();
            Helper.SetWindowOwner(share);
            share.ShowDialog();
        }

        /// <summary>
        /// An empty URL is logged and ignored. WFOpenInDefaultBrowser, false by default, chooses
        /// the default browser. Otherwise the single "WFPortalWindow" is reused: it is navigated to
        /// the URL if still visible, or recreated if not.
        /// </summary>
        public static void OpenUrlInWFPortalOrExternal(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                _log.Error("WFHomeUrl is null or empty, can not open a Browser!");
                return;
            }

            if (MainSettingsProvider.Convert<bool>(SettingsName.WFOpenInDefaultBrowser, false))
            {
                try
                {
                    //Open with default Browser
                    ProcessHelper.StartURL(url);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Failed to start a process for url={Url}", url);
                }
                return;
            }
            else
            {
                AllOpenWindows.AddOrUpdate("WFPortalWindow",
                    key =>
                    {
                        var w = new WFPortalWindow(url);
                        Helper.SetWindowCloseHandler(w);
                        w.Show();
                        return new WeakReference<Window>(w);
                    },
                    (key, existingRef) =>
                    {
                        if (existingRef.TryGetTarget(out var w) && w.IsVisible)
                        {
                            if (w is WFPortalWindow wfPortalWindow)
                            {
                                wfPortalWindow.Navigate(url);
                            }
                            w.WindowState = WindowState.Normal;
                            w.Activate();
                            return existingRef;
                        }
                        else
                        {
                            var newWindow = new WFPortalWindow(url);
                            Helper.SetWindowCloseHandler(newWindow);
                            newWindow.Show();
                            return new WeakReference<Window>(newWindow);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Builds the start URL from the workflow and the optional items; a null or empty URL does
        /// nothing. The URL opens by the same rule as OpenUrlInWFPortalOrExternal, with the window
        /// kept under "WorkflowStartNew".
        /// </summary>
        public static void ExecuteStartWF(Workflow workflow, List<string> optionalItemUris = null)
        {
            _log.Information("{CallerMember:l} called", nameof(ExecuteStartWF));
            _log.Debug("workflow={Workflow}', optionalItemUris={OptionalItemUris}", workflow, optionalItemUris);
            var url = workflow.GetWorkflowStartURL(HierarchyProviderService.Instance.HierarchyProvider, optionalItemUris);
            if (url == null || string.IsNullOrEmpty(url))
                return;

            _log.Debug("Open URL in Browser url={Url}", url);
            if (MainSettingsProvider.Convert<bool>(SettingsName.WFOpenInDefaultBrowser, false))
            {
                //Open with default Browser
                try
                {
                    ProcessHelper.StartURL(url);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Failed to start a process for url={Url}", url);
                }
                return;
            }
            else
            {
                AllOpenWindows.AddOrUpdate("WorkflowStartNew",
                    key =>
                    {
                        var w = new WorkflowStartNew(url);
                        Helper.SetWindowCloseHandler(w);
                        w.Show();
                        return new WeakReference<Window>(w);
                    },
                    (key, existingRef) =>
                    {
                        if (existingRef.TryGetTarget(out var w) && w?.IsVisible == true)
                        {
                            if (w is WorkflowStartNew workflowStartNew)
                            {
                                workflowStartNew.Navigate(url);
                            }
                            w.WindowState = WindowState.Normal;
                            w.Activate();
                            return existingRef;
                        }
                        else
                        {
                            var newWindow = new WorkflowStartNew(url);
                            Helper.SetWindowCloseHandler(newWindow);
                            newWindow.Show();
                            return new WeakReference<Window>(newWindow);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Takes the key only so that it matches the add-factory delegate of AddOrUpdate and can be
        /// passed as a method group.
        /// </summary>
        internal static WeakReference<Window> CreateShareListWindow(string key)
        {
            var w = new ShareListWindow();
            Helper.SetWindowCloseHandler(w);
            w.Show();
            return new WeakReference<Window>(w);
        }

        internal static WeakReference<Window> CreateLockListWindow(string key)
        {
            var w = new LockListWindow();
            Helper.SetWindowCloseHandler(w);
            w.Show();
            return new WeakReference<Window>(w);
        }

        internal void ExecuteShareList()
        {
            // A reused list window is restored, activated and reloaded so it shows current data.
            // The cast holds because, in the code shown, only CreateShareListWindow stores a
            // window under "ShareList". ExecuteLockList follows the same rule for "LockList".
            AllOpenWindows.AddOrUpdate("ShareList",
                CreateShareListWindow,
                (key, existingRef) =>
                {
                    if (existingRef.TryGetTarget(out var w) && w.IsVisible)
                    {
                        w.WindowState = WindowState.Normal;
                        w.Activate();
                        ((ShareListWindow)w).Reload();
                        return existingRef;
                    }

                    return CreateShareListWindow(key);
                }
            );
        }

        internal void ExecuteLockList()
        {
            AllOpenWindows.AddOrUpdate("LockList",
                CreateLockListWindow,
                (key, existingRef) =>
                {
                    if (existingRef.TryGetTarget(out var w) && w.IsVisible)
                    {
                        w.WindowState = WindowState.Normal;
                        w.Activate();
                        ((LockListWindow)w).Reload();
                        return existingRef;
                    }

                    return CreateLockListWindow(key);
                }
            );
        }

        internal void ExecuteFollowUpList()
        {
            // Opens the follow-up list with a null ItemURI, unlike OpenReminderListWindowOccurred,
            // and keeps a single instance under "FollowUpList".
            AllOpenWindows.AddOrUpdate("FollowUpList",
                key =>
                {
                    var w = new ReminderListWindow(null);
                    Helper.SetWindowCloseHandler(w);
                    w.Show();
                    return new WeakReference<Window>(w);
                },
                (key, existingRef) =>
                {
                    if (existingRef.TryGetTarget(out var w) && w.IsVisible)
                    {
                        w.WindowState = WindowState.Normal;
                        w.Activate();
                        return existingRef;
                    }
                    else
                    {
                        var newWindow = new ReminderListWindow(null);
                        Helper.SetWindowCloseHandler(newWindow);
                        newWindow.Show();
                        return new WeakReference<Window>(newWindow);
                    }
                }
            );
        }

        /// <summary>
        /// Cut, copy and paste route by the last focused item: an element goes to the folder
        /// action, and one or several documents go to the document action. Any other focus does
        /// nothing.
        /// </summary>
        internal void ExecuteCut()
        {
            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                CommandActionRetriever.FolderCut.Execute(null);
                return;
            }

            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument ||
                UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.MultipleDocuments)
            {
                CommandActionRetriever.DocumentCut.Execute();
                return;
            }
        }

        internal void ExecuteCopy()
        {
            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                CommandActionRetriever.FolderCopy.Execute(null);
                return;
            }

            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument ||
                UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.MultipleDocuments)
            {
                CommandActionRetriever.DocumentCopy.Execute();
                return;
            }
        }

        internal void ExecutePaste()
        {
            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                CommandActionRetriever.FolderPaste?.Execute(null);
                return;
            }

            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument ||
                UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.MultipleDocuments)
            {
                CommandActionRetriever.DocumentPaste?.Execute();
                return;
            }
        }

        internal void ExecuteClear()
        {
            // Runs the clear-selection action when it is available; no focus check is made.
            CommandActionRetriever.ClearSelection?.Execute();
        }

        internal void ExecuteFeedAdd()
        {
            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                ExecuteFeedAddElement();
                return;
            }

            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument ||
                UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.MultipleDocuments)
            {
                ExecuteFeedAddDocuments();
                return;
            }
        }

        internal void ExecuteFeedAddElement()
        {
        }

        internal void ExecuteFeedAddDocuments()
        {
        }

        internal void ExecuteFeedDelete()
        {
            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.Element)
            {
                ExecuteFeedDeleteElement();
                return;
            }

            if (UIStateService.Instance.ElementViewLastFocusedItem.LastFocused == LastFocused.OneDocument)
            {
                ExecuteFeedDeleteDocuments();
                return;
            }
        }

        internal void ExecuteFeedDeleteElement()
        {
        }

        internal void ExecuteFeedDeleteDocuments()
        {
        }

        #endregion UI CommandsActions
    }
}
