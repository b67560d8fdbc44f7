using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Xml;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms;
using cyroRel.OutlookAddin.Events;
using cyroRel.SharedRibbon;
using cyroRel.Utils;
using log4net;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32.SafeHandles;
using Prism.Events;
using Nornenia.Unify.Common;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Office.Tools.Outlook;
using Exception = System.Exception;
using XDMessaging;
using Nornenia.Unify.Common.TempFileManagers;
using cyroRel.API.Plugins;
using cyroRel.Common.CommonSourceProperties;
using cyroRel.Forms.Controls.Archive;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.Settings;
using cyroRel.Resources;

namespace cyroRel.OutlookAddin
{
    [StartupObject(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        static ThisAddIn()
        {
            _log = LogManager.GetLogger("cyroRel.OutlookAddin.ThisAddIn");
        }

        public Microsoft.Office.Tools.CustomTaskPane TaskPane { get { return _taskPane; } }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            _log.Info("ThisAddIn_Startup");

            _log.DebugFunc(() => $"Old ServicePointManager.SecurityProtocol='{ServicePointManager.SecurityProtocol.ToStringEx()}'");

            try
            {
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Tls;
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Tls11;
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            catch (Exception ex)
            {
                _log.Exception(ex, "Failed to set the ServicePointManager.SecurityProtocol");
            }

            _log.DebugFunc(() => $"New ServicePointManager.SecurityProtocol='{ServicePointManager.SecurityProtocol.ToStringEx()}'");

            Helper.InitializeCommonService(null);
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;

            try
            {
                string contigurationFolder = CurrentDomainHelper.GetExecutableDirectory();
                string architectureeRelativePath = Environment.Is64BitProcess ? "win-x64" : "win-x86";
                const string dependencyFileName = "WebView2Loader.dll";
                var path = Path.Combine(contigurationFolder, "runtimes", architectureeRelativePath, "native", dependencyFileName);
                _log.DebugFunc(() => $"Load the native WebView2Loader.dll from path='{path.ToStringEx()}'");
                if (File.Exists(path))
                {
                    _handle = LoadLibrary(path);
                    if (_handle.IsInvalid)
                    {
                        int error = Marshal.GetLastWin32Error();
                        _log.ErrorFunc(() => $"WebView2Loader.dll load handle was invalid, Win32Error='{error}', path='{path.ToStringEx()}'");
                    }
                    _log.Debug("Successfully loaded WebView2Loader.dll");
                }
                else
                {
                    _log.DebugFunc(() => $"Cannot find WebView2Loader.dll from path='{path.ToStringEx()}'");
                }
            }
            catch (System.Exception ex)
            {
                _log.Exception(ex, "Failed to load the WebView2Loader.dll");
            }

            try
            {
                _log.Debug("evaluate Language");
                CultureInfo newInfo = new CultureInfo("de");

                if (!string.IsNullOrEmpty(ConfigurationService.Instance.Configuration.Language))
                {
                    newInfo = new CultureInfo(ConfigurationService.Instance.Configuration.Language);
                }

                _log.DebugFunc(() =>$"newInfo='{newInfo}'");

                Localization.Culture = newInfo;
                System.Threading.Thread.CurrentThread.CurrentCulture = newInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = newInfo;
                CultureInfo.DefaultThreadCurrentCulture = newInfo;
                CultureInfo.DefaultThreadCurrentUICulture = newInfo;

                var lang = System.Windows.Markup.XmlLanguage.GetLanguage(newInfo.IetfLanguageTag);
                System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(System.Windows.FrameworkElement),
                    new System.Windows.FrameworkPropertyMetadata(lang));
                System.Windows.FrameworkContentElement.LanguageProperty.OverrideMetadata(
                    typeof(System.Windows.Documents.TextElement),
                    new System.Windows.FrameworkPropertyMetadata(lang));
            }
            catch (System.Exception ex)
            {
                _log.Exception(ex, $"Setting Language");
            }

            try
            {
                _application = Application;
                _explorers = _application.Explorers;
                _inspectors = _application.Inspectors;
                startupAddinOnFirstExplorer();
                registerForEvents();
            }
            catch (Exception ex)
            {
                _log.Exception(ex, $"Exception in ThisAddIn_Startup: {ex.Message}");
                CommonService.MessageBoxHelper.ShowFailure(Localization.Outlook_RestartApplication);
            }

            GlobalTempFileManager.SetInstance(new TempFileManager(
                HierarchyProviderService.Instance.HierarchyProvider.Configuration.CacheFolder,
                "GlobalOutlook",
                false));
        }

        private void registerEvents(Inspector inspector, bool isNew)
        {
            var inspectorEvents = new InspectorEvents(_application, inspector);

            if (inspectorEvents.IsRegistered)
            {
                inspectorEvents.Activate += Activate;
            }

            if (isNew)
            {
                Activate(inspectorEvents, new EventBaseArgs(inspectorEvents));
            }
        }

        private void registerEvents(Explorer explorer, bool isNew)
        {
            var explorerEvents = new ExplorerEvents(_application, explorer);

            if (explorerEvents.IsRegistered)
            {
                explorerEvents.Activate += Activate;
            }

            if (isNew)
            {
                Activate(explorerEvents, new EventBaseArgs(explorerEvents));
            }
        }

        private void Activate(object sender, EventBaseArgs args)
        {
            if (_initializeTaskPanePostponed && mainWindowActive)
            {
                initializeTaskPane();
            }

            var window = ((EventBase)sender).Window;
            _unifyRibbon.HideCyroRelRibbons(_explorer != window);
        }



        private bool addInWasInitialized => _explorer != null;

        private bool mainWindowActive
        {
            get
            {
                return _explorer == Application.ActiveWindow();
            }
        }
        private void Inspectors_NewInspector(Microsoft.Office.Interop.Outlook.Inspector Inspector)
        {
            if (Inspector != null && Inspector.CurrentItem != null && HierarchyProviderService.Instance.HierarchyProvider != null && !HierarchyProviderService.Instance.HierarchyProvider.IsConnected)
            {
                if (Inspector?.CurrentItem is MailItem mailItem && !string.IsNullOrEmpty(mailItem.MessageClass) && (mailItem.MessageClass.StartsWith("IPM.Note.CA", StringComparison.InvariantCultureIgnoreCase) || mailItem.MessageClass.Contains(".NorneniaMessage")))
                {
                    _inspector = Inspector;
                    string archiveID = string.Empty;
                    try
                    {
                        archiveID = OutlookFunctions.GetMailArchiveID(mailItem);
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex, "OutlookFunctions.GetMailArchiveID");
                    }

                    _log.DebugFunc(() => $"Open offline mailItem MessageClass='{mailItem.MessageClass.ToStringEx()}', archiveID='{archiveID.ToStringEx()}'");

                    Task.Run(() => 
                    {
                        Thread.Sleep(100);
                        if (_inspector != null)
                        {
                            for (int i = 0; i < 50; i++)
                            {
                                if (Helper.FindAndCloseMessageBoxes())
                                {
                                    break;
                                }
                                Thread.Sleep(100);
                            }

                            try
                            {
                                _log.Debug("Inspector close");
                                _inspector.Close(OlInspectorClose.olDiscard);
                                _inspector = null;
                                _log.Debug("Inspector close finished!");
                            }
                            catch
                            {
                            }

                            EventAggregatorService.Instance.EventAggregator.GetEvent<Forms.OpenOfflineMail>().Publish(archiveID);
                        }
                    });
                }
            }
        }

        private void Listener_MessageReceived(object sender, XDMessageEventArgs e)
        {
            var payload = (XDMessaging.Messages.TypedDataGram<IPCMessage>)e.DataGram;

            _log.DebugFunc(() => $"payload.Channel={payload.Channel.FormatValue()} - WhoIsAlive?");
            if (payload != null && !string.IsNullOrEmpty(payload.Channel) && payload.Message != null && payload.Channel.StartsWith("WhoIsAlive"))
            {
                _log.DebugFunc(() => $"channel={payload.Channel.FormatValue()} payload.Message.Command={payload.Message.Command.FormatValue()}");

                switch (payload.Message.Command)
                {
                    case IPCMessageCommands.WhoIsAlive:
                        var channel = API.IPC.ChannelNames.LocalClientAliveCallbackChannel;

                        _log.DebugFunc(() => $"got command WhoIsAlive from {payload.Channel}. Sending it back for Outlook to {channel}...");

                        _ipcHelper.SendCommandWithoutCheck(IPCMessageCommands.ImHere, null, channel, new string[] { "Outlook" });
                        break;
                }
            }
        }

        private void initializeTaskPane()
        { 
            _initializeTaskPanePostponed = false;

            var title = Localization.Window_Title;
            if (ConfigurationService.Instance.Configuration.CurrentEnvironment.Name.ToLower() != "default")
            {
                title = $"{Localization.Window_Title} - {ConfigurationService.Instance.Configuration.CurrentEnvironment.Description}";
            }

            _outlookPanelUserControl = new OutlookPanelUserControl(_unifyRibbon.OutlookRibbon);
            _taskPane = CustomTaskPanes.Add(_outlookPanelUserControl, title);

            _taskPane.VisibleChanged += _taskPane_VisibleChanged;
            _taskPane.DockPositionChanged += _taskPane_DockPositionChanged;
            _taskPane.DockPosition = SettingService.Instance.Settings.OutlookAddin_DockPosition;
            _taskPane.Visible = SettingService.Instance.Settings.OutlookAddin_Visible;

            if (_taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionLeft || _taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionRight)
            {
                _taskPane.Width = SettingService.Instance.Settings.OutlookAddin_Width;
            }
            if (_taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionTop || _taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionBottom)
            {
                _taskPane.Height = SettingService.Instance.Settings.OutlookAddin_Height;
            }
            if (_taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionFloating)
            {
                _taskPane.Width = SettingService.Instance.Settings.OutlookAddin_Width;
                _taskPane.Height = SettingService.Instance.Settings.OutlookAddin_Height;
            }

            _taskPane.Control.Font = new Font(_taskPane.Control.Font.FontFamily, _taskPane.Control.Font.SizeCyroRels);
        }

        private void NewTitleAfterServerChange(string newEnvironmentName)
        {
            if (_taskPane != null)
            {
                _taskPane.VisibleChanged -= _taskPane_VisibleChanged;
                _taskPane.DockPositionChanged -= _taskPane_DockPositionChanged;
                CustomTaskPanes.Remove(_taskPane);
            }
            _taskPane = null;

            if (addInWasInitialized)
            {
                if (mainWindowActive)
                {
                    initializeTaskPane();
                }
                else
                {
                    _initializeTaskPanePostponed = true;
                }
            }
        }

        private void sentFolderItems_ItemAdd(object Item)
        {
            if (HierarchyProviderService.Instance.HierarchyProvider != null && HierarchyProviderService.Instance.HierarchyProvider.IsInitialized)
            {
                if (Item is MailItem mailItem)
                {
                    if (mailItem.UserProperties != null)
                    {
                        var userProp = mailItem.UserProperties.Find("IPItemUri", Type.Missing);
                        if (userProp != null)
                        {
                            if (userProp.Value is string)
                            {
                                string[] paths = null;
                                try
                                {
                                    paths = OutlookFunctions.CreateMailItemFiles(new[] { mailItem });
                                }
                                catch (Exception ex)
                                {
                                    _log.Exception(ex, "OutlookFunctions.CreateMailItemFiles");
                                }

                                if (paths != null && paths.Length > 0)
                                {
                                    HierarchyProviderService.Instance.HierarchyProvider.Document_ModifyContentAsync(userProp.Value, paths[0]);

                                    userProp.Delete();  // hiberarchy - we don't need this user property anymore, because we will use a property in HIP server
                                    mailItem.Save();

                                    Marshal.ReleaseComObject(userProp);
                                }
                                else
                                {
                                    _log.Warn($"sentFolderItems_ItemAdd: paths is null or empty");
                                }
                            }

                        }

                        if (_emailArchiveSettingsProvider == null)
                        {
                            _emailArchiveSettingsProvider = new SettingsProvider(HierarchyProviderService.Instance.HierarchyProvider, SettingsLevel.Server, new[]
                            {
                                SettingsName.EmailArchive__Assign_ExternalEmails_EnabledGlobal,
                                SettingsName.EmailArchive__Assign_ExternalEmails_DomainList2,
                            });
                        }
                        if (_emailArchiveSettingsProvider.Convert<bool>(SettingsName.EmailArchive__Assign_ExternalEmails_EnabledGlobal))
                        {
                            string internalDomainsString = _emailArchiveSettingsProvider.Convert<string>(SettingsName.EmailArchive__Assign_ExternalEmails_DomainList2) ?? "";
                            if (isEmailToExternal(mailItem, internalDomainsString))
                            {
                                AssignmentWindow.DoShow(new object[] { mailItem });
                            }
                        }
                    }
                }
            }
        }

        private bool isEmailToExternal(MailItem mailItem, string internalDomainsString)
        {
            // external if nothing is in settings for EmailArchive__Assign_ExternalEmails_DomainList2
            string[] internalDomains = internalDomainsString.Split(new char[] { ';', ',', ' ' })
                                                        .Select(e => e?.Trim().ToLower() ?? "")
                                                        .Where(e => !string.IsNullOrEmpty(e)).ToArray();
            if (!internalDomains.Any()) return true;


            // not necessary to check if sender and recipients are same domain because it will be done by AssignmentWindow with Declarations generation functionality

            // take domains from recipients
            IArchiveSuggestion fileParser = MainViewModel.pluginManager.archiveSuggestionPlugins.GetPluginByName("FileParserBridge");
            if (fileParser == null)
            {
                _log.Warn($"FileParserBridge plugin not found - could not analyze MailItem");
                return true;   // if we don't know assume it's external
            }

            var props = new Dictionary<string, object>
                {
                    { "SourceFile", mailItem },
                };
            fileParser.GetTargets(props).Wait();
            props.TryGetValue(_Mail.RecipientEmailAddress, out var recipientEmailAddress);
            props.TryGetValue(_Mail.CC, out var cc);
            props.TryGetValue(_Mail.BCC, out var bcc);
            string[] mailAddresses = $"{recipientEmailAddress};{cc};{bcc}".Split(new char[] { ';' })
                                                         .Select(e => e?.Trim())
                                                         .Where(e => !string.IsNullOrEmpty(e)).Distinct().ToArray();
            if (!mailAddresses.Any()) return true;

            // are domains of recipients not found in internal domains - is external
            bool isExternal = mailAddresses.ToList().Select(e => e.ToLower().Split(new char[] { '@' }, 2).Skip(1).FirstOrDefault()).Distinct().Where(e => !internalDomains.Contains(e)).Any();
            return isExternal;
        }

        private void _explorer_SelectionChange()
        {
            EventAggregatorService.Instance.EventAggregator.GetEvent<SelectedOutlookItemsChanged>().Publish(null);
        }

        private void _taskPane_DockPositionChanged(object sender, EventArgs e)
        {
            SettingService.Instance.Settings.OutlookAddin_DockPosition = _taskPane.DockPosition;
        }

        private void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs ex)
        {
            if (ex != null)
            {
                if (ex.Exception != null)
                {
                    //
                    // System.Xml.XmlException (Prefix_QNameRequired(name_))
                    //
                    // Setting an HttpClient timeout and awaiting a response which times out throws an XmlException instead of an expected TaskCanceledException.
                    //
                    // https://github.com/dotnet/runtime/issues/35198
                    //
                    if (ex.Exception is XmlException xe && xe.LineNumber == 0 && xe.LinePosition == 1 && xe.StackTrace.Contains("VerifyNCName"))
                    {
                        // nothing to do
                    }

                    //
                    // System.Net.Sockets.SocketException ('An existing connection was forcibly closed by the remote host')
                    // error has ErrorCode System.Net.Sockets.SocketError.ConnectionReset
                    // or ErrorCode System.Net.Sockets.SocketError.ConnectionAborted
                    //
                    else if (ex.Exception is SocketException se && (se.SocketErrorCode == global::System.Net.Sockets.SocketError.ConnectionReset || se.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionAborted))
                    {
                        // nothing to do
                    }
                    else if (ex.Exception.InnerException != null && ex.Exception.InnerException is SocketException se2 && (se2.SocketErrorCode == global::System.Net.Sockets.SocketError.ConnectionReset || se2.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionAborted))
                    {
                        // nothing to do
                    }
                    else if (ex.Exception.InnerException != null && ex.Exception.InnerException.InnerException != null && ex.Exception.InnerException.InnerException is SocketException se3 && (se3.SocketErrorCode == global::System.Net.Sockets.SocketError.ConnectionReset || se3.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionAborted))
                    {
                        // nothing to do
                    }
                    else if (ex.Exception.InnerException != null && ex.Exception.InnerException.InnerException != null && ex.Exception.InnerException.InnerException.InnerException != null && ex.Exception.InnerException.InnerException.InnerException is SocketException se4 && (se4.SocketErrorCode == global::System.Net.Sockets.SocketError.ConnectionReset || se4.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionAborted))
                    {
                        // nothing to do
                    }
                    else
                    {
                        _log.Exception(ex.Exception, "FirstChanceException");
                    }
                }
                else
                {
                    _log.Error("FirstChanceException occurred but the FirstChanceExceptionEventArgs.Exception is null");
                }
            }
            else
            {
                _log.Error("FirstChanceException occurred but the FirstChanceExceptionEventArgs is null");
            }
        }

        private void _taskPane_VisibleChanged(object sender, EventArgs e)
        {
            SettingService.Instance.Settings.OutlookAddin_Visible = _taskPane.Visible;
            _unifyRibbon.Invalidate(RibbonButtonType.OpenOutlookAddin, true);
        }

        private void ThisAddIn_Quit()
        {
            ThisAddIn_Shutdown(this, EventArgs.Empty);
        }

        internal void SetPluginsPath(string pluginsPath)
        {
            _firstPathCheck = false;
            this._pluginsPath = pluginsPath;
        }

        internal void CloseOutlook()
        {
            Application.Quit();
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            _log.DebugFunc(() => $"{"RequestingAssembly",-20} - {args.Name.ToStringEx()}");
            var executableDirectory = CurrentDomainHelper.GetExecutableDirectory();
            var fullDllName = Path.Combine(executableDirectory, $"{args.Name}.dll");

            if (File.Exists(fullDllName))
            {
                return Assembly.LoadFrom(fullDllName);
            }
            else if (!string.IsNullOrEmpty(_pluginsPath) && Directory.Exists(_pluginsPath))
            {
                _log.DebugFunc(() => $"_pluginsPath='{_pluginsPath.ToStringEx()}'");

                bool firstPathCheck = _firstPathCheck;
                if (!firstPathCheck)
                {
                    _log.DebugFunc(() => $"_firstPathCheck");
                    try
                    {
                        var corePath = Path.Combine(_pluginsPath, "Core");
                        _log.DebugFunc(() => $"corePath='{corePath.ToStringEx()}'");
                        if (Directory.Exists(corePath))
                        {
                            _log.DebugFunc(() => $"corePath exits");
                            _pluginsPath = corePath;
                        }
                        else
                        {
                            _log.DebugFunc(() => $"Core Path does not exists, so we will leave the _pluginsPath as it is");
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex, $"Error checking if use Core Folder or rootFolder in _pluginsPath='{_pluginsPath.ToStringEx()}'");
                    }
                    _firstPathCheck = true;
                }

                string name;
                string culture = null;
                if (args.Name.Contains("Version"))
                {
                    var an = new AssemblyName(args.Name);
                    name = an.Name;
                    culture = an.CultureName;
                }
                else
                {
                    name = Path.GetFileNameWithoutExtension(args.Name);
                }

                string pathPlugins = _pluginsPath;
                if (!String.IsNullOrEmpty(culture))
                {
                    pathPlugins = Path.Combine(pathPlugins, culture);
                }
                pathPlugins = Path.Combine(pathPlugins, $"{name}.dll");

                _log.DebugFunc(() => $"CurrentDomain_AssemblyResolve: pathPlugins='{pathPlugins.ToStringEx()}'");

                if (File.Exists(pathPlugins))
                {
                    var ass = Assembly.LoadFrom(pathPlugins);
                    if (ass != null)
                    {
                        _log.DebugFunc(() => $"{"CurrentDomain_AssemblyResolve",-15} - requested: {args.Name} => {ass.FullName} loaded successfully");
                    }
                    else
                    {
                        _log.DebugFunc(() => $"{"CurrentDomain_AssemblyResolve",-15} - {args.Name.ToStringEx()} => loading failed");
                    }
                    return ass;
                }
            }
            return null;
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            _log.InfoFunc(() => $"ThisAddIn_Shutdown");
            if (_ipcHelper != null)
            {
                _ipcHelper.Dispose();
            }

            if (_taskPane != null)
            {
                try
                {
                    SettingService.Instance.Settings.OutlookAddin_Height = _taskPane.Height;
                    SettingService.Instance.Settings.OutlookAddin_Width = _taskPane.Width;

                    var customSetting = _outlookPanelViewModel._elementView.OnSaveCustomSetting();
                    if (customSetting != null)
                        SettingService.Instance.Settings.OutlookAddin_SplitterSettings = customSetting;
                }
                catch (Exception ex)
                {
                    _log.Exception(ex, "Error occurred while getting the size of the outlook window");
                }
            }

            if (_outlookPanelViewModel != null)
            {
                _outlookPanelViewModel.Shutdown();
            }

            GlobalTempFileManager.SetInstance(null);

            if (_handle != null)
            {
                _handle.Dispose();
            }
        }

        private class SafeLibraryHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            internal SafeLibraryHandle() : base(true) { }

            [System.Security.SecurityCritical]
            protected override bool ReleaseHandle()
            {
                return FreeLibrary(handle);
            }
        }

        #region VSTO generated code

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            _unifyRibbon = new UnifyRibbon();
            return _unifyRibbon;
        }

        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ThisAddIn(Microsoft.Office.Tools.Outlook.Factory factory, System.IServiceProvider serviceProvider) :
            base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            _pluginsPath = string.Empty;
            missing = Type.Missing;
            Globals.Factory = factory;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<Microsoft.Office.Interop.Outlook.Application>(typeof(Microsoft.Office.Interop.Outlook.Application), "Application");
            Globals.ThisAddIn = this;
            System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void InitializeDataBindings()
        {
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeCachedData()
        {
            if (this.DataHost == null)
            {
                return;
            }
            if (this.DataHost.IsCacheInitialized)
            {
                this.DataHost.FillCachedData(this);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeData()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private void BindToData()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StartCaching(string MemberName)
        {
            this.DataHost.StartCaching(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            this.DataHost.StopCaching(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            return this.DataHost.IsCached(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private void BeginInitialization()
        {
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private void EndInitialization()
        {
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeControls()
        {
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeComponents()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool NeedsFill(string MemberName)
        {
            return this.DataHost.NeedsFill(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void OnShutdown()
        {
            this.CustomTaskPanes.Dispose();
            base.OnShutdown();
        }

        #endregion
        #endregion
    }
}
