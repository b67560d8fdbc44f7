/*
 * Hosts the add-in's logic inside Outlook. Startup sets up logging, assembly lookup paths and TLS,
 * loads the native WebView2 loader, applies the configured culture, captures the Explorers and
 * Inspectors collections, and installs a global temp file manager. Activation of explorer and
 * inspector windows builds the task pane once the main explorer is in front and switches ribbon
 * visibility. New inspectors showing certain offline mails are closed and handed on as an
 * OpenOfflineMail event. Mails added to the sent folder can update a server document and open the
 * archive assignment window, and liveness probes get an IsAlive reply. Shutdown saves pane state
 * and releases resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Office.Core;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Xml;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Net;
using System.Runtime.InteropServices;
using System.Globalization;
using cyroRel.Common;
using cyroRel.Forms;
using cyroRel.Common.Logging;
using Serilog;
using System.ComponentModel;
using XDMessaging;
using XDMessaging.Messages;
using Nornenia.Unify.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.Settings;
using cyroRel.Resources;
using Prism.Events;
using cyroRel.API;
using cyroRel.Utils;
using System.Windows.Markup;
using System.Windows;
using Nornenia.Unify.Common.TempFileManagers;
using cyroRel.OutlookAddin.Events;
using Microsoft.Office.Interop.Outlook;
using System.Windows.Threading;
using Microsoft.Win32.SafeHandles;
using Exception = System.Exception;

namespace cyroRel.OutlookAddin
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        /// <summary>
        /// Root folder for plugin assemblies; the constructor sets it to the empty string and
        /// SetPluginsPath overwrites it after registering the lookup paths.
        /// </summary>
        String _pluginsPath;
        /// <summary>
        /// Rebuilt by each initializeTaskPane call, so it always belongs to the pane that is
        /// currently added.
        /// </summary>
        OutlookPanelUserControl _outlookPanelUserControl = null;
        /// <summary>
        /// Set by CreateRibbonExtensibilityObject; Activate, initializeTaskPane and
        /// _taskPane_VisibleChanged dereference it without a null check.
        /// </summary>
        UnifyRibbon _unifyRibbon;

        /// <summary>
        /// Static logger tagged with the ThisAddIn context, shared by every instance and used from
        /// thread-pool tasks as well as Outlook's thread.
        /// </summary>
        static Serilog.ILogger _log = Serilog.Log.ForContext<ThisAddIn>();

        /// <summary>
        /// Null until initializeTaskPane has run, and null again after NewTitleAfterServerChange
        /// removes the pane until it is rebuilt.
        /// </summary>
        public Microsoft.Office.Tools.CustomTaskPane TaskPane
        {
            get
            {
                return _taskPane;
            }
        }

        #region Eventhandlers

        /// <summary>
        /// Owns the module handle returned by LoadLibrary; SafeHandleZeroOrMinusOneIsInvalid treats
        /// 0 and -1 as invalid, and for those ReleaseHandle is never called.
        /// </summary>
        class SafeLibraryHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            /// <summary>
            /// Passing true makes the handle own the module, so disposing it (as ThisAddIn_Shutdown
            /// does) runs ReleaseHandle.
            /// </summary>
            internal SafeLibraryHandle() : base(true) { }

            [System.Security.SecurityCritical]
            protected override bool ReleaseHandle()
            {
                // A false result from FreeLibrary tells the runtime that the release failed.
                return ThisAddIn.FreeLibrary(handle);
            }
        }
        
        /// <summary>
        /// The order matters: logging first so every later step can log, then assembly lookup
        /// paths, TLS, the native loader, culture, and only then the Outlook objects.
        /// SetPluginsPath gets whatever _pluginsPath holds; with the constructor's empty string
        /// only the add-in's own directory is registered.
        /// </summary>
        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            SerilogInitializer.InitializeOnce(true);

            // CodeBase is a file URI of the add-in assembly; converting it to a local path and
            // taking its directory yields the folder the add-in was loaded from.
            var executableDir = Path.GetDirectoryName(
                new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            // Log library
            ExternalProcessHelper.Init("OutlookAddIn", true);
            ExternalProcessHelper.InitLogging(executableDir);
            SetPluginsPath(_pluginsPath);

            _log.Information("ThisAddIn_Startup");


            // Logging the value before and after shows which protocols the process really uses
            // after the change.
            _log.Debug("Old ServicePointManager.SecurityProtocol={SecurityProtocol}",
                       ServicePointManager.SecurityProtocol);
            try
            {
                // Bitwise clearing drops SSL 3.0, TLS 1.0 and TLS 1.1 and then adds TLS 1.2,
                // leaving all other flags as they were. Example: Ssl3 | Tls becomes Tls12.
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Tls;
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Tls11;

                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            catch (Exception ex)
            {
                // A failure is only logged; startup goes on with the protocols already in effect.
                _log.Error(ex, "Failed to set the ServicePointManager.SecurityProtocol");
            }
            _log.Debug("New ServicePointManager.SecurityProtocol={SecurityProtocol}",
                       ServicePointManager.SecurityProtocol);

            Helper.InitializeCommonService(null);
            
            // Subscribed before windows and events are registered, so exceptions thrown by the
            // later startup steps are seen too.
            AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
            
            try
            {
                // The subfolder follows the process bitness: a 64-bit Outlook loads
                // runtimes\win-x64\native\WebView2Loader.dll, a 32-bit one the win-x86 copy.
                var architecture = Environment.Is64BitProcess ? "win-x64" : "win-x86";
                var dllName = "WebView2Loader.dll";
                var path = Path.Combine(CurrentDomainHelper.GetExecutableDirectory(),
                                        "runtimes", architecture, "native", dllName);
                _log.Debug("Load the native WebView2Loader.dll from path={Path}", path);
                
                if (File.Exists(path))
                {
                    // The handle is kept in _handle so the module stays loaded until
                    // ThisAddIn_Shutdown disposes it.
                    _handle = LoadLibrary(path);
                    if (_handle.IsInvalid)
                    {
                        // The Win32 error code is read right after the call, before another call
                        // can overwrite it.
                        var result = Marshal.GetLastWin32Error();
                        _log.Error("WebView2Loader.dll load handle was invalid, Win32Error={Error}, path={Path}",
                                   result, path);
                    }
                    
                    _log.Debug("Successfully loaded WebView2Loader.dll");
                }
                else
                {
                    // A missing loader file is not treated as an error; startup continues without
                    // loading it.
                    _log.Debug("Cannot find WebView2Loader.dll from path={Path}", path);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Failed to load the WebView2Loader.dll");
            }
            
            try
            {
                _log.Debug("evaluate Language");
                // "de" is the fallback when the configured language is null or empty.
                CultureInfo info = CultureBuilder.Create("de", true);
                if (!string.IsNullOrEmpty(ConfigurationService.Instance.Configuration.Language))
                {
                    info = CultureBuilder.Create(ConfigurationService.Instance.Configuration.Language, true);
                }
                _log.Debug("new CultureInfo={NewInfo}", info);
                // Sets the resource culture, the current thread's cultures and the defaults for
                // threads started later, such as the thread-pool task in Inspectors_NewInspector.
                Localization.Culture = info;
                Thread.CurrentThread.CurrentCulture = info;
                Thread.CurrentThread.CurrentUICulture = info;
                CultureInfo.DefaultThreadCurrentCulture = info;
                CultureInfo.DefaultThreadCurrentUICulture = info;
                var newLanguage = XmlLanguage.GetLanguage(info.IetfLanguageTag);
                // WPF elements take their Language from this metadata rather than from the thread
                // culture, so it is overridden for FrameworkElement and TextElement. Overriding
                // the same type's metadata a second time in one AppDomain throws, which the catch
                // below would log.
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.FrameworkElement), new System.Windows.FrameworkPropertyMetadata(newLanguage));
                FrameworkContentElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.Documents.TextElement), new System.Windows.FrameworkPropertyMetadata(newLanguage));
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Setting Language");
            }

            try
            {
                // Holding the Application, Explorers and Inspectors objects in fields keeps their
                // COM wrappers referenced for as long as the add-in lives.
                _application = Application;
                _explorers = _application.Explorers;
                _inspectors = _application.Inspectors;

                // register Events
                startupAddinOnFirstExplorer();
                registerForEvents();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Exception in ThisAddIn_Startup");
                // On failure the user is told to restart Outlook; startup still continues to the
                // temp file manager below.
                CommonServices.CommonService.MessageBoxHelper.ShowFailure(Localization.Outlook_RestartApplication);
            }
            
            // Runs outside any try, so an exception here leaves Startup. ThisAddIn_Shutdown clears
            // this global instance again.
            GlobalTempFileManager.SetInstance(new TempFileManager(HierarchyProviderService.Instance.HierarchyProvider.Configuration.CacheFolder,
                                                                  "GlobalOutlook", false));
        }
        
        /// <summary>
        /// Wraps an inspector in InspectorEvents and hooks Activate only if the wrapper reports
        /// that it registered. For a window created just now, isNew runs Activate at once instead
        /// of waiting for the next activation, even when registration failed.
        /// </summary>
        private void registerEvents(Microsoft.Office.Interop.Outlook.Inspector inspector, bool isNew = false)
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

        /// <summary>
        /// Same as the inspector overload, using an ExplorerEvents wrapper for an explorer window.
        /// </summary>
        private void registerEvents(Microsoft.Office.Interop.Outlook.Explorer explorer, bool isNew = false)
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


        /// <summary>
        /// First builds a postponed task pane once the main explorer is the active window, then
        /// hides the add-in ribbons for any other window. Example: activating an inspector makes
        /// Window differ from _explorer, so HideCyroRelRibbons(true) is called; activating the main
        /// explorer passes false.
        /// </summary>
        void Activate(Object sender, EventBaseArgs args)
        {
            if (_initializeTaskPanePostponed && mainWindowActive)
            {
                initializeTaskPane();
            }

            // Ribbonvisibility
            _unifyRibbon.HideCyroRelRibbons(_explorer != (sender as EventBase).Window);
        }

        #endregion Eventhandlers

        #region Events

        /// <summary>
        /// True once the main explorer has been stored in _explorer.
        /// </summary>
        private bool addInWasInitialized
        {
            get { return _explorer != null; }
        }

        /// <summary>
        /// False while an inspector or another explorer is in front of the main explorer.
        /// </summary>
        bool mainWindowActive
        {
            get { return _explorer == Application.ActiveWindow(); }
        }

        /// <summary>
        /// Handles mails opened while the hierarchy provider exists but is not connected. For a
        /// matching message class it reads the archive ID, then a background task closes any
        /// message boxes and the inspector and publishes OpenOfflineMail with that ID. Other items,
        /// or a connected provider, leave the inspector alone.
        /// </summary>
        private void Inspectors_NewInspector(Inspector Inspector)
        {

            // check ob es sich um Mails handelt die von aussen kommen wie z.B.
            // 2dn. Level mail from Internal CMIS
            if (Inspector != null &&
                Inspector.CurrentItem != null &&
                HierarchyProviderService.Instance.HierarchyProvider != null)
            {
                if (!HierarchyProviderService.Instance.HierarchyProvider.IsConnected)
                {
                    var mailItem = Inspector.CurrentItem as MailItem;
                    if (mailItem != null)
                    {
                        if (!string.IsNullOrEmpty(mailItem.MessageClass))
                        {
                            // Only mail classes starting with "IPM.Note.CA" or containing
                            // ".NorneniaMessage" are taken over, and only while the hierarchy
                            // provider is not connected.
                            if (mailItem.MessageClass.StartsWith("IPM.Note.CA", StringComparison.InvariantCultureIgnoreCase) || mailItem.MessageClass.Contains(".NorneniaMessage"))
                            {
                                // The field hands the inspector over to the task below, which sets
                                // it back to null after closing it.
                                _inspector = Inspector;
                                
                                // If the lookup throws, the ID stays empty and the event below is
                                // still published with the empty string.
                                var archiveID = string.Empty;
                                try
                                {
                                    archiveID = OutlookFunctions.GetMailArchiveID(mailItem);
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex, "OutlookFunctions.GetMailArchiveID");
                                }
                                _log.Debug("Open offline mailItem MessageClass={MessageClass}, archiveID={ArchiveID}",
                                           mailItem.MessageClass, archiveID);


                                // Runs on the thread pool so the NewInspector event returns at
                                // once. After the first 100 ms pause it makes up to 50 attempts to
                                // close message boxes, 100 ms apart, so waiting ends after about
                                // 5.1 s or at the first attempt that returns true.
                                Task.Run(() =>
                                {
                                    Thread.Sleep(100);
                                    if (_inspector != null)
                                    {
                                        for (int i = 0; i < 50; i++)
                                        {
                                            var result = Helper.FindAndCloseMessageBoxes();
                                            if (result)
                                            {
                                                break;
                                            }

                                            Thread.Sleep(100);
                                        }
                                        try
                                        {
                                            _log.Debug("Inspector close");
                                            // olDiscard closes the window without saving changes;
                                            // any exception from closing is swallowed so the event
                                            // below still goes out.
                                            _inspector.Close(OlInspectorClose.olDiscard);
                                            _inspector = null;
                                            _log.Debug("Inspector close finished!");
                                        }
                                        catch { }


                                        // Prism delivers this on the publishing thread-pool thread
                                        // unless a subscriber asked for a different ThreadOption.
                                        EventAggregatorService.Instance.EventAggregator.GetEvent<OpenOfflineMail>().Publish(archiveID);
                                    }
                                });

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Answers liveness probes: only a datagram whose channel starts with "WhoIsAlive" and
        /// whose command is WhoIsAlive gets an IsAlive reply on the local client callback channel.
        /// All other messages are only logged.
        /// </summary>
        private void Listener_MessageReceived(object sender, XDMessageEventArgs e)
        {
            var payload = (TypedDataGram<IPCMessage>)e.DataGram;

            _log.Debug("payload.Channel={Channel} - WhoIsAlive?",
                       payload.Channel);

            if (payload != null &&
                !string.IsNullOrEmpty(payload.Channel) &&
                payload.Message != null &&
                payload.Channel.StartsWith("WhoIsAlive"))
            {
                _log.Debug("channel={Channel} payload.Message.Command={Command}",
                           payload.Channel,
                           payload.Message.Command);

                if (payload.Message.Command == IPCMessageCommands.WhoIsAlive)
                {
                    var responseChannel = cyroRel.API.IPC.ChannelNames.LocalClientAliveCallbackChannel;
                    _log.Debug("got command WhoIsAlive from {PayloadChannel}. " +
                               "Sending it back for {Back} to {Channel}...",
                               payload.Channel,
                               "Outlook",
                               responseChannel);
                    // The single argument "Outlook" identifies which client is answering the
                    // probe.
                    _ipcHelper.SendCommandWithoutCheck(IPCMessageCommands.IsAlive,
                                                       null,
                                                       responseChannel,
                                                       new[] { "Outlook" });
                }
            }
        }



        #endregion Events

        #region Windows

        /// <summary>
        /// Clears the postponed flag, builds the panel control around the ribbon, adds it as a new
        /// custom task pane and restores dock position, visibility and size from settings. The
        /// title gets the environment description appended unless the environment name is "default"
        /// in any casing; example: description "Test" gives Window_Title + " - Test".
        /// </summary>
        void initializeTaskPane()
        {
            _initializeTaskPanePostponed = false;
            var titel = Localization.Window_Title;
            if (ConfigurationService.Instance.Configuration.CurrentEnvironment.Name.ToLower() != "default")
            {
                titel = Localization.Window_Title + " - " + ConfigurationService.Instance.Configuration.CurrentEnvironment.Description;
            }

            _outlookPanelUserControl = new OutlookPanelUserControl(_unifyRibbon.OutlookRibbon);
            _outlookPanelViewModel = _outlookPanelUserControl.GetOutlookPanelViewModel();
            // Each call adds a new pane, so NewTitleAfterServerChange removes the old pane before
            // calling this again.
            _taskPane = this.CustomTaskPanes.Add(_outlookPanelUserControl, titel);
            // The handlers are attached before the saved values are applied, so applying them can
            // raise these events, which write the same values back and invalidate the ribbon's
            // show-pane button.
            _taskPane.VisibleChanged += _taskPane_VisibleChanged;
            _taskPane.DockPositionChanged += _taskPane_DockPositionChanged;

            _taskPane.DockPosition = SettingService.Instance.Settings.OutlookAddin_DockPosition;
            _taskPane.Visible = SettingService.Instance.Settings.OutlookAddin_Visible;
            // Only the dimension that the dock position leaves adjustable is restored: width for
            // left or right, height for top or bottom, both for a floating pane.
            if (_taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionLeft ||
                _taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionRight)
            {
                _taskPane.Width = SettingService.Instance.Settings.OutlookAddin_Width;
            }
            if (_taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionTop ||
                _taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionBottom)
            {
                _taskPane.Height = SettingService.Instance.Settings.OutlookAddin_Height;
            }
            if (_taskPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionFloating)
            {
                _taskPane.Width = SettingService.Instance.Settings.OutlookAddin_Width;
                _taskPane.Height = SettingService.Instance.Settings.OutlookAddin_Height;
            }

            // The new Font keeps the family and point size of the current one but uses the
            // constructor's defaults, regular style and point units.
            _taskPane.Control.Font = new Font(_taskPane.Control.Font.FontFamily,
                                              _taskPane.Control.Font.SizeInPoints);
        }

        /// <summary>
        /// Rebuilds the task pane after a server change so the title shows the new environment. It
        /// is built at once when the main explorer is active; otherwise the postponed flag makes
        /// the next Activate on the main explorer build it. Before the main explorer is known, the
        /// pane simply stays removed.
        /// </summary>
        private void NewTitleAfterServerChange(string newEnvironmentName)
        {
            if(_taskPane != null) //  called CustomTaskPanes.Remove Twice causes a problem
            {
                // Handlers are detached first so the removed pane can no longer write its
                // visibility or dock position into the settings.
                _taskPane.VisibleChanged -= _taskPane_VisibleChanged;
                _taskPane.DockPositionChanged -= _taskPane_DockPositionChanged;
                this.CustomTaskPanes.Remove(_taskPane);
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

        #endregion Windows

        /// <summary>
        /// Runs for every item added to the sent folder while the hierarchy provider is
        /// initialized. A mail carrying a string IPItemUri user property is exported to files, and
        /// the first file becomes the new content of the document that the URI names. Afterwards,
        /// if the server setting asks for it and a recipient is external, the archive assignment
        /// window opens for the mail.
        /// </summary>
        void sentFolderItems_ItemAdd(object Item)
        {
            if (HierarchyProviderService.Instance.HierarchyProvider != null && 
                HierarchyProviderService.Instance.HierarchyProvider.IsInitialized)
            {
                var mailItem = Item as Microsoft.Office.Interop.Outlook.MailItem;
                if (mailItem != null && mailItem.UserProperties != null)
                {
                    var iprefProp = mailItem.UserProperties.Find("IPItemUri", Type.Missing);
                    if (iprefProp != null)
                    {
                        if (iprefProp.Value is string)
                        {
                            string[] paths = null;
                            try
                            {
                                paths = OutlookFunctions.CreateMailItemFiles(mailItem);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex, "OutlookFunctions.CreateMailItemFiles");
                            }
                            if (paths != null && paths.Length > 0)
                            {
                                // Only paths[0] is sent as new content, even when the export
                                // produced more files.
                                HierarchyProviderService.Instance.HierarchyProvider.Document_ModifyContentAsync(
                                    iprefProp.Value as string,
                                    paths[0]);
                                
                                // Once the property is deleted and the mail saved, this branch no
                                // longer runs for the same mail.
                                iprefProp.Delete();
                                
                                mailItem.Save();
                                Marshal.ReleaseComObject(iprefProp);
                            }
                            else
                            {
                                _log.Warning("sentFolderItems_ItemAdd: paths is null or empty");
                            }
                        }
                    }
                    
                    // Created on first use and then reused, reading the two settings at server
                    // level.
                    if (_emailArchiveSettingsProvider == null)
                    {
                        _emailArchiveSettingsProvider =
                            new SettingsProvider(HierarchyProviderService.Instance.HierarchyProvider, SettingsLevel.Server,
                                new[] { SettingsName.EmailArchiveOnSent,
                                        SettingsName.EmailArchiveOnSentDomains });
                    }

                    // A missing setting counts as false, so no archive prompt appears. A missing
                    // domain list becomes "", which isEmailToExternal treats as "every mail is
                    // external".
                    if (_emailArchiveSettingsProvider.Convert(SettingsName.EmailArchiveOnSent, false))
                    {
                        var internalMailDomains = _emailArchiveSettingsProvider.Convert(SettingsName.EmailArchiveOnSentDomains, "") ?? "";
                        if (isEmailToExternal(mailItem, internalMailDomains))
                        {
                            // The mail itself is passed as the only item to assign.
                            cyroRel.Forms.Controls.Archive.AssignmentWindow.DoShow(new object[] { mailItem }, false, false);
                        }

                    }
                }
            }
        }

        private bool isEmailToExternal(MailItem mailItem, string internalDomainsString)
        {
            var internalDomains = internalDomainsString.Split(';', ',', ' ').Select(e => e?.Trim().ToLower() ?? "").Where(e => !string.IsNullOrEmpty(e)).ToArray();
            if (!internalDomains.Any())
            {
                return true;
            }

            var plugin = MainViewModel.pluginManager.archiveSuggestionPlugins.GetPluginByName("FileParserBridge");
            if (plugin == null)
            {
                _log.Warning("FileParserBridge plugin not found - could not analyze MailItem");
                return true;
            }

            var sourceProperties = new Dictionary<string, Object>()
            {
                { "SourceFile", mailItem }
            };

            // The plugin parses the mail and writes recipient fields back into sourceProperties;
            // Wait blocks the calling thread until that finishes.
            plugin.GetTargets(sourceProperties, CancellationToken.None).Wait();

            // Missing keys leave the values null, which interpolate to empty text; the following
            // split is on ';' only, and empty entries are dropped.
            sourceProperties.TryGetValue(CommonSourceProperties._Mail.RecipientEmailAddress, out object toObj);
            sourceProperties.TryGetValue(CommonSourceProperties._Mail.CC, out object ccObj);
            sourceProperties.TryGetValue(CommonSourceProperties._Mail.BCC, out object bccObj);
            var allRecipients = $"{toObj};{ccObj};{bccObj}".Split(';').Select(e => e?.Trim()).Where(e => !string.IsNullOrEmpty(e)).Distinct().ToArray();
            if (!allRecipients.Any())
            {
                return true;
            }
            else
            {
                return allRecipients.Select(e => e.ToLower().Split(new[] { '@' }, 2).Skip(1).FirstOrDefault()).Distinct().ToList().Where(e=> !internalDomains.Contains(e)).Any();
            }
        }

        /// <summary>
        /// The event carries no payload; subscribers must read the current selection themselves.
        /// </summary>
        private void _explorer_SelectionChange()
        {
            EventAggregatorService.Instance.EventAggregator.GetEvent<SelectedOutlookItemsChanged>().Publish(null);
        }

        /// <summary>
        /// Saves the new dock position to settings on every change.
        /// </summary>
        void _taskPane_DockPositionChanged(object sender, System.EventArgs e)
        {
            SettingService.Instance.Settings.OutlookAddin_DockPosition = _taskPane.DockPosition;
        }

        private void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs ex)
        {
            if (ex == null)
            {
                _log.Error("FirstChanceException occurred but the FirstChanceExceptionEventArgs is null");
                return;
            }

            if (ex.Exception == null)
            {
                _log.Error("FirstChanceException occurred but the FirstChanceExceptionEventArgs.Exception is null");
                return;
            }

            // Dieses Exception-Handling versucht folgende Exceptions zu unterdrücken:
            /*   Exception text:
             *      at System.Xml.XmlConvert.VerifyNCName(String name, ExceptionType exceptionType)
             *      at System.Xml.XmlConvert.VerifyNCName(String name)
             *      at System.Xml.XmlTextWriter.WriteStartElement(String localName)
             *      at System.Runtime.Serialization.Xml.XmlObjectSerializerWriteContext.WriteDataNodeWithEmitableType(XmlWriterDelegator xmlWriter, Object obj, XmlQualifiedName typeQName)
             *      at System.Runtime.Serialization.Xml.DataContractJsonSerializer.WriteObject(XmlDictionaryWriter writer, Object graph)
             *      at System.Runtime.Serialization.Json.JsonWriterDelegator.JsonStringStream.OutputToStream()
             *      at System.Runtime.Serialization.Json.JsonWriterDelegator.JsonStringStream.Read(Byte[] buffer, Int32 offset, Int32 count)
             *      at System.Net.ConnectStream.UpdateNotifyData(Int32 bytes)
             *      at System.Net.ConnectStream.UpdateWriteNotify(Int32 bytes)
             *      at System.Net.ConnectStream.Write(Byte[] buffer, Int32 offset, Int32 size)
             *      at System.Net.Http.HttpClientHandler.HttpContentStreamTask.ReadMultipleBuffers()
             *      at System.Net.Http.HttpClientHandler.HttpContentStreamTask.ReadAsyncHelper()
             *   und allgemeine von Tasks erzeugte
             */
            var xmlEx = ex.Exception as XmlException;
            // All four conditions must hold; an XmlException at any other position is logged.
            if (xmlEx != null && xmlEx.LineNumber == 0 && xmlEx.LinePosition == 1 && xmlEx.StackTrace.Contains("VerifyNCName"))
            {
                return;
            }

            // Example: an IOException whose inner exception is a SocketException with
            // ConnectionReset is dropped by the depth-one check below, not by this one.
            var socketEx =  ex.Exception as SocketException;
            if (socketEx != null &&
                (socketEx.SocketErrorCode == SocketError.ConnectionReset ||
                 socketEx.SocketErrorCode == SocketError.ConnectionAborted))
            {
                return;
            }
            if (ex.Exception.InnerException != null)
            {
                var innerSocketEx = ex.Exception.InnerException as SocketException;
                if (innerSocketEx != null &&
                    (innerSocketEx.SocketErrorCode == SocketError.ConnectionReset ||
                     innerSocketEx.SocketErrorCode == SocketError.ConnectionAborted))
                {
                    return;
                }
            }

            if (ex.Exception.InnerException != null && ex.Exception.InnerException.InnerException != null)
            {
                var innerSocketEx = ex.Exception.InnerException.InnerException as SocketException;
                if (innerSocketEx != null &&
                    (innerSocketEx.SocketErrorCode == SocketError.ConnectionReset ||
                     innerSocketEx.SocketErrorCode == SocketError.ConnectionAborted))
                {
                    return;
                }
            }

            // Deepest level checked: a matching SocketException four levels down is still logged.
            if (ex.Exception.InnerException != null &&
                ex.Exception.InnerException.InnerException != null &&
                ex.Exception.InnerException.InnerException.InnerException != null)
            {
                var innerSocketEx = ex.Exception.InnerException.InnerException.InnerException as SocketException;
                if (innerSocketEx != null &&
                    (innerSocketEx.SocketErrorCode == SocketError.ConnectionReset ||
                     innerSocketEx.SocketErrorCode == SocketError.ConnectionAborted))
                {
                    return;
                }
            }

            _log.Error(ex.Exception, "FirstChanceException");
        }

        /// <summary>
        /// Saves visibility and invalidates the ShowTaskPane button so the ribbon asks for its
        /// state again and stays in step with the pane.
        /// </summary>
        void _taskPane_VisibleChanged(object sender, System.EventArgs e)
        {
            SettingService.Instance.Settings.OutlookAddin_Visible = _taskPane.Visible;
            _unifyRibbon.Invalidate(cyroRel.SharedRibbon.RibbonButtonType.ShowTaskPane);
        }

        /// <summary>
        /// Runs the same cleanup as the Shutdown event, with this instance as sender.
        /// </summary>
        private void ThisAddIn_Quit()
        {
            ThisAddIn_Shutdown(this, EventArgs.Empty);
        }

        /// <summary>
        /// Registers assembly lookup folders in this order: add-in directory, then pluginsPath\Core
        /// if it exists, then pluginsPath. Example: "C:\P" with an existing C:\P\Core gives
        /// [addInDir, C:\P\Core, C:\P]; null or empty gives only the add-in directory. Logging is
        /// initialized again and the path is stored afterwards.
        /// </summary>
        internal void SetPluginsPath(string pluginsPath)
        {
            var executableDir = Path.GetDirectoryName(
                new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            if (!string.IsNullOrEmpty(pluginsPath))
            {
                var coreDir = Path.Combine(pluginsPath, "Core");
                if (Directory.Exists(coreDir))
                {
                    ExternalProcessHelper.SetAssemblyResolvePaths(new[] { executableDir, coreDir, pluginsPath });
                }
                else
                {
                    ExternalProcessHelper.SetAssemblyResolvePaths(new[] { executableDir, pluginsPath });
                }
            }
            else
            {
                ExternalProcessHelper.SetAssemblyResolvePaths(new[] { executableDir });
            }

            ExternalProcessHelper.InitLogging(executableDir);
            _pluginsPath = pluginsPath;
        }

        internal void CloseOutlook()
        {
            Application.Quit();
        }

        /// <summary>
        /// Disposes the IPC helper, saves the task pane size and splitter layout, shuts down the
        /// panel view model, clears the global temp file manager and frees the WebView2 loader
        /// module. Errors while reading the pane are logged and do not stop the remaining steps.
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            _log.Information("ThisAddIn_Shutdown");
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

                    var splitterSettings = _outlookPanelViewModel.elementView.OnSaveCustomSetting();
                    // A null result keeps the previously saved splitter settings.
                    if (splitterSettings != null)
                    {
                        SettingService.Instance.Settings.OutlookAddin_SplitterSettings = splitterSettings;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Error occurred while getting the size of the outlook window");
                }
            }

            if (_outlookPanelViewModel != null)
            {
                _outlookPanelViewModel.Shutdown();
            }

            GlobalTempFileManager.SetInstance(null);

            // Disposing runs ReleaseHandle, which frees the module; for an invalid handle the
            // SafeHandle skips the release.
            if (_handle != null)
            {
                _handle.Dispose();
            }

        }

        #region VSTO generated code

        /// <summary>
        /// Called by the VSTO host to obtain the ribbon; the instance is also kept in _unifyRibbon
        /// for Activate and the task pane code.
        /// </summary>
        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            _unifyRibbon = new cyroRel.OutlookAddin.UnifyRibbon();
            return _unifyRibbon;
        }

        /// <summary>
        /// Attaches the startup and shutdown handlers; FinishInitialization calls this before
        /// OnStartup, so the Startup handler is in place when the event fires.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        /// <summary>
        /// Stores the factory in Globals, where InitializeControls reads it later, so this must run
        /// before Initialize.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public ThisAddIn(Microsoft.Office.Tools.Outlook.Factory factory, System.IServiceProvider serviceProvider)
            : 
                base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            this._pluginsPath = string.Empty;
        this.missing = global::System.Type.Missing;
        cyroRel.OutlookAddin.Globals.Factory = factory;
        }

        /// <summary>
        /// Takes the Outlook Application host item, publishes this instance in Globals, then
        /// initializes cached data, controls, components and data in that order.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void Initialize()
        {
            base.Initialize();
            this.Application = base.GetHostItem<Microsoft.Office.Interop.Outlook.Application>(typeof(Microsoft.Office.Interop.Outlook.Application), "Application");
            cyroRel.OutlookAddin.Globals.ThisAddIn = this;
            global::System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        /// <summary>
        /// Wiring must come before OnStartup, otherwise ThisAddIn_Startup would not be attached
        /// when Startup is raised.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        /// <summary>
        /// Brackets BindToData between BeginInit and EndInit calls on the add-in and its pane
        /// collection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void InitializeDataBindings()
        {
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        /// <summary>
        /// Returns without action when there is no DataHost, and fills cached members only after
        /// the host's cache has been initialized.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeCachedData()
        {
            if ((this.DataHost == null))
            {
                return;
            }
            if (this.DataHost.IsCacheInitialized)
            {
                this.DataHost.FillCachedData(this);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeData()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void BindToData()
        {
        }

        /// <summary>
        /// Unlike InitializeCachedData, this and the other caching helpers below dereference
        /// DataHost without a null check, so they need a DataHost.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StartCaching(string MemberName)
        {
            this.DataHost.StartCaching(this, MemberName);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            this.DataHost.StopCaching(this, MemberName);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            return this.DataHost.IsCached(this, MemberName);
        }

        /// <summary>
        /// The add-in begins initialization before its pane collection; EndInitialization ends them
        /// in reverse order so the two calls nest.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void BeginInitialization()
        {
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void EndInitialization()
        {
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeControls()
        {
            // Depends on Globals.Factory, which the constructor sets.
            this.CustomTaskPanes = global::cyroRel.OutlookAddin.Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeComponents()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool NeedsFill(string MemberName)
        {
            return this.DataHost.NeedsFill(this, MemberName);
        }

        /// <summary>
        /// Disposes the custom task pane collection first, then runs the base shutdown logic.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void OnShutdown()
        {
            this.CustomTaskPanes.Dispose();
            base.OnShutdown();
        }

        #endregion
    }
}
