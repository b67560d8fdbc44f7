using log4net;
using Microsoft.Office.Tools.Outlook;
using Prism.Events;
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Threading;
using XDMessaging;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Forms;
using cyroRel.Forms.Controls;
using cyroRel.Forms.Controls.Archive;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.Settings;
using cyroRel.OutlookAddin.Events;
using cyroRel.Utils;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Linq;
using cyroRel.API.Plugins;
using cyroRel.Resources;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Directory = System.IO.Directory;
using Application = System.Windows.Application;

namespace cyroRel.OutlookAddin
{
  [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
  [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
  public sealed partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
  {
    private static readonly ILog _log = LogManager.GetLogger("cyroRel.OutlookAddin.ThisAddIn");

    /// <summary>
    /// The task pane hosting the Outlook panel
    /// </summary>
    public Microsoft.Office.Tools.CustomTaskPane TaskPane => _taskPane;

    #region Initialize, Startup, Quit, Shutdown

    /// <summary>
    /// Initialize: InitializeCachedData(); InitializeControls(); InitializeComponents(); InitializeData(); StartCaching(string MemberName) {this.DataHost.StartCaching(this, MemberName);}
    /// FinishInitialization: InternalStartup(); OnStartup(); Bound Data-Controls
    /// </summary>
    private void ThisAddIn_Startup(object sender, EventArgs e)
    {
      _log.Info("ThisAddIn_Startup");
      // The following objects are used to register them. So we are able to resolve them via the application core
      new IconReaderServiceImplementation();
      new MessageBoxHelperService();
      new WindowHelperService();

      // This is hooked before the services and the UI are touched, so that assemblies loaded from
      // here on can already be resolved through the plugin path.
      AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

      // Subscribe to this event as otherwise we could get an exception.
      // See https://support.microsoft.com/en-us/help/4032539
      // https://stackoverflow.com/questions/50392329/could-not-load-file-or-assembly-system-net-http-formatting
      // Resharper disable RedundantDelegateCreation
      AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
      // Resharper restore RedundantDelegateCreation

      try
      {
        _log.Debug("evaluate Language");
        // German is used when no language is configured. An invalid configured name throws, and
        // then none of the culture settings below take effect.
        var newInfo = new System.Globalization.CultureInfo("de");
        if (!string.IsNullOrEmpty(ConfigurationService.Instance.Configuration.Language))
          newInfo = new System.Globalization.CultureInfo(ConfigurationService.Instance.Configuration.Language);
        _log.Debug(() => $"newInfo='{newInfo}'");
        Resources.Localization.Culture = newInfo;
        System.Threading.Thread.CurrentThread.CurrentCulture = newInfo;
        System.Threading.Thread.CurrentThread.CurrentUICulture = newInfo;
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = newInfo;
        System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = newInfo;
        var language = XmlLanguage.GetLanguage(newInfo.IetfLanguageTag);
        // OverrideMetadata may be applied only once per type in a domain. A second call throws and
        // is logged by the catch below.
        FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(language));
        FrameworkContentElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.Documents.TextElement), new FrameworkPropertyMetadata(language));
      }
      catch (Exception ex)
      {
        _log.Exception(ex, "Setting Language");
      }

      try
      {
        _application = Application;
        _explorers = _application.Explorers;
        _inspectors = _application.Inspectors;

        startupAddinOnFirstExplorer();

        // register own InspectorEvents and ExplorerEvents
        registerForEvents();
      }
      catch (Exception ex)
      {
        _log.Exception(ex, $"Exception in ThisAddIn_Startup: {ex.Message}");
        Helper.ShowMessageBoxFailure(Localization.Outlook_RestartApplication);
      }
      // For "StorageService" should be the only caller of handling messages
      GlobalTempFileManager.SetInstance(new TempFileManager(HierarchyProviderService.Instance.HierarchyProvider.Configuration.CacheFolder, "GlobalOutlook"));
    }

    private void registerEvents(Outlook.Inspector inspector, bool isNew)
    {
      var _events = new cyroRel.OutlookAddin.Events.InspectorEvents(_application, inspector);
      if (_events.IsRegistered)
      {
        _events.Activate += Activate;
      }

      // Bugfix: Die Aktivierung wird zuweilen (scheinbar von Outlook) zweimal geschickt. 
      // Daher hier beim ersten Registrieren die weitere Ereignisbehandlung direkt anstoßen
      if (isNew)
      {
        // A new window is activated here at once rather than by waiting for Outlook's Activate
        // event. Later activations still arrive through the subscribed handler.
        Activate(_events, new EventBaseArgs(_events));
      }
    }

    private void registerEvents(Outlook.Explorer explorer, bool isNew)
    {
      var _events = new cyroRel.OutlookAddin.Events.ExplorerEvents(_application, explorer);
      if (_events.IsRegistered)
      {
        _events.Activate += Activate;
      }

      // Bugfix: Die Aktivierung wird zuweilen (scheinbar von Outlook) zweimal geschickt. 
      // Daher hier beim ersten Registrieren die weitere Ereignisbehandlung direkt anstoßen
      if (isNew)
      {
        Activate(_events, new EventBaseArgs(_events));
      }
    }

    private void Activate(object sender, EventBaseArgs args)
    {
      // The task pane creation is deferred until the main explorer is in front, because
      // NewTitleAfterServerChange cannot rebuild it while another window is active.
      if (_initializeTaskPanePostponed && mainWindowActive)
        initializeTaskPane();

      // Nur die eigene Ribbon aktivieren und ansonsten auf die der "normalen Ribbons" geben
      dynamic ohneFrage = ((EventBase)sender).Window; // Explorer oder Inspector
      // Any window other than the main explorer, such as an inspector, makes the ribbon hide the
      // add-in's own ribbons.
      _unifyRibbon.HideCyroRelRibbons(ohneFrage != _explorer);
    }

    /// <summary>
    /// Gibt true, wenn ThisAddIn_Startup() aufgerufen wurde
    /// </summary>
    private bool addInWasInitialized => _explorer != null;

    /// <summary>
    /// Gibt true, wenn Hauptfenster im Vordergrund
    /// </summary>
    private bool mainWindowActive => (bool)(_explorer == Application.ActiveWindow());

    /// <summary>
    /// Event handler for when a new inspector (new outlook window) appears.
    /// If the server is not reachable, new offline mails are closed here and
    /// opened in the offline documents area instead.
    /// </summary>
    /// <param name="Inspector">The new outlook window</param>
    private void Inspectors_NewInspector(Microsoft.Office.Interop.Outlook.Inspector Inspector)
    {
      // Wenn offline: Die MailItems aus dem inspector schließen und im Explorer in den Bereich "Offline-Dokumente" erzeugen
      if (Inspector != null
        && Inspector.CurrentItem != null // neu, noch nicht gespeichert
        && HierarchyProviderService.Instance.HierarchyProvider != null
        && !HierarchyProviderService.Instance.HierarchyProvider.IsConnected) // Server ist nicht mehr erreichbar
      {
        var mailItem = Inspector.CurrentItem as Outlook.MailItem;

        if (mailItem != null && !string.IsNullOrEmpty(mailItem.MessageClass))
        {
          // Only these message classes are redirected. Other items opened while offline stay in
          // their inspector.
          if (mailItem.MessageClass.StartsWith("IPM.Note.CA", StringComparison.InvariantCultureIgnoreCase)
            || mailItem.MessageClass.Contains(".NorneniaMessage"))
          {
            // The item is not saved yet so we cannot save with the mail object
            // We have to get the item so we save it again with the mail object and
            // therefore are able to get the get the addins added as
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
            _log.Debug(() => $"Open offline mailItem MessageClass='{mailItem.MessageClass.ToStringEx()}', archiveID='{archiveID.ToStringEx()}'");

            // Lets close the inspector because from there we cam not add our entries to the mail/post archive
            // for some reason it does not add the ID to the inspector/post item
            Task.Run(() =>
            {
              // Lets wait until the assert which let the user know he is offline is there
              System.Threading.Thread.Sleep(100);
              if (_inspector != null)
              {
                // After the first 100 ms wait, this polls up to 50 times at 100 ms for the offline
                // message box. That is about 5.1 s in all before the inspector is closed anyway.
                for (int i = 0; i < 50; i++)
                {
                  // close the message box with the user hint: An erwas kann im Moment nur offline gearbeitet werden. Die Aktion kann nicht ausgefuehrt werden.
                  if (Helper.FindAndCloseMessageBoxes())
                    break;
                  System.Threading.Thread.Sleep(100);
                }
                // Try-catch is here because we had a report that sometimes a "ComException" get thrown:
                // Fehler im PowerShell-Schritt: Microsoft.PowerShell.Commands.ComException: Ausnahme von HRESULT: 0x800706BA RPC-Server nicht verfügbar.
                try
                {
                  _log.Debug("Inspector close");
                  // Discard closes the unsaved item without a save prompt. The mail is then
                  // reopened from the offline documents area by the published event.
                  _inspector.Close(Outlook.OlInspectorClose.olDiscard);
                  _inspector = null;
                  _log.Debug("Inspector close finished!");
                }
                catch
                {
                  // ignore
                }
                // Published even if GetMailArchiveID failed. In that case the subscriber receives
                // an empty archive ID.
                EventAggregatorService.Instance.EventAggregator.GetEvent<OpenOfflineMail>().Publish(archiveID);
              }
              return;
            });
          }
        }
      }
    }

    /// <summary>
    /// Handle a "WhoIsAlive" from the client to answer with an "IamAlive"
    /// This message is used to reconnect the client and an instance of the addin 
    /// after a filter change within the client
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Listener_MessageReceived(object sender, XDMessageEventArgs e)
    {
      var payload = (XDMessaging.Messages.TypedDataGram<IPCMessage>)e.DataGram;
      _log.Debug(() => $"payload.Channel='{payload.Channel.ToStringEx()}', WhoIsAlive");
      if (payload != null &&
      !String.IsNullOrEmpty(payload.Channel) &&
      payload.Message != null &&
      payload.Channel.StartsWith(IPCMessageCommands.WhoIsAlive.ToString()))
      {
        _log.Debug(() => $"payload.Message.Command='{payload.Message.Command.ToStringEx()}'");
        // The channel prefix is checked first, then the command itself. Only an exact WhoIsAlive
        // gets an IamAlive reply on the local "client_Alive" session.
        if (payload.Message.Command == IPCMessageCommands.WhoIsAlive)
        {
          _log.Debug("got Command WhoIsAlive sending it back for Outlook");
          _ipcHelper.SendCommandWithoutCheck(IPCMessageCommands.IamAlive, null,
            cyroRel.API.IPC.Helper.MakeLocalSessionName("client_Alive"),
            new string[] { "Outlook" });
        }
      }
    }

    /// <summary>
    /// Create the task pane with the Outlook panel and restore its stored position and size
    /// </summary>
    private void initializeTaskPane()
    {
      _initializeTaskPanePostponed = false;
      string title = Localization.Window_Title;
      // The title carries the environment description for every environment except "default". The
      // comparison ignores case.
      if (ConfigurationService.Instance.Configuration.CurrentEnvironment.Name.ToLower() != "default")
        title = Localization.Window_Title + " - " + ConfigurationService.Instance.Configuration.CurrentEnvironment.Description;

      _outlookPanelUserControl = new OutlookPanelUserControl(_unifyRibbon.OutlookRibbon);
      _taskPane = CustomTaskPanes.Add(_outlookPanelUserControl, title);
      _taskPane.VisibleChanged += _taskPane_VisibleChanged;
      _taskPane.DockPositionChanged += _taskPane_DockPositionChanged;
      _taskPane.DockPosition = SettingService.Instance.Settings.OutlookAddin_DockPosition;
      _taskPane.Visible = SettingService.Instance.Settings.OutlookAddin_Visible;

      // A docked pane keeps only the stored size along its free axis: width for left or right,
      // height for top or bottom. A floating pane restores both.
      if (_taskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionLeft
        || _taskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight)
      {
        _taskPane.Width = SettingService.Instance.Settings.OutlookAddin_Width;
      }
      if (_taskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionTop
        || _taskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionBottom)
      {
        _taskPane.Height = SettingService.Instance.Settings.OutlookAddin_Height;
      }
      if (_taskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionFloating)
      {
        _taskPane.Width = SettingService.Instance.Settings.OutlookAddin_Width;
        _taskPane.Height = SettingService.Instance.Settings.OutlookAddin_Height;
      }

      // The control font is rebuilt from its own family and point size, so the panel gets its own
      // font instance at the same size.
      _taskPane.Control.Font = new System.Drawing.Font(_taskPane.Control.Font.FontFamily, _taskPane.Control.Font.SizeCyroRels);
    }

    /// <summary>
    /// Remove the task pane after a server change and create it again with the new title
    /// </summary>
    /// <param name="newEnvironmentName">The name of the new environment</param>
    private void NewTitleAfterServerChange(string newEnvironmentName)
    {
      if (_taskPane != null)
      {
        // The handlers are detached before removal, because both of them read _taskPane, which is
        // set to null below.
        _taskPane.VisibleChanged -= _taskPane_VisibleChanged;
        _taskPane.DockPositionChanged -= _taskPane_DockPositionChanged;
        CustomTaskPanes.Remove(_taskPane);
      }
      _taskPane = null;

      if (addInWasInitialized)
      {
        // The pane is rebuilt at once only when the main window is active. Otherwise the rebuild
        // is left to the next Activate.
        if (mainWindowActive)
        {
          initializeTaskPane();
          return;
        }
        _initializeTaskPanePostponed = true;
      }
    }

    /// <summary>
    /// Store the dock position of the task pane
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _taskPane_DockPositionChanged(object sender, EventArgs e)
    {
      SettingService.Instance.Settings.OutlookAddin_DockPosition = _taskPane.DockPosition;
    }

    /// <summary>
    /// Check if exceptions can be ignored
    /// </summary>
    /// <param name="ex">The event argument including the exception then occured.</param>
    private void CurrentDomain_FirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs ex)
    {
      // A first-chance handler runs for every exception thrown in the domain, including ones that
      // are caught, so it must not throw itself.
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


      // Ignore the "xmlns=''" line exception
      if (ex.Exception as XmlException != null &&
        (ex.Exception as XmlException).LineNumber == 0 &&
        (ex.Exception as XmlException).LinePosition == 1 &&
        (ex.Exception as XmlException).StackTrace.Contains("VerifyNCName"))
      {
        // Ignore this exception
        return;
      }

      // Ignore: The remote host closed the connection. The error code is 10054 
      // https://stackoverflow.com/questions/936130/catching-forcibly-closed-exception
      // Resharper disable once SuggestVarOrType_BuiltInTypes
      bool isSocketErrorConnectionReset = ex.Exception as SocketException != null &&
        (((SocketException)ex.Exception).SocketErrorCode == SocketError.ConnectionReset ||
        ((SocketException)ex.Exception).SocketErrorCode == SocketError.ConnectionAborted);
      if (isSocketErrorConnectionReset)
      {
        // Ignore this exception
        return;
      }

      // Ignore "SocketException"
      // Resharper disable once SuggestVarOrType_BuiltInTypes
      bool isInnerExceptionSocketErrorConnectionReset = ex.Exception.InnerException != null
        && ex.Exception.InnerException as SocketException != null &&
        (((SocketException)ex.Exception.InnerException).SocketErrorCode == SocketError.ConnectionReset ||
        ((SocketException)ex.Exception.InnerException).SocketErrorCode == SocketError.ConnectionAborted);
      if (isInnerExceptionSocketErrorConnectionReset)
      {
        // Ignore this exception
        return;
      }

      // Ignore "InnerException SocketException"
      // Resharper disable once SuggestVarOrType_BuiltInTypes
      bool isInnerInnerExceptionSocketErrorConnectionReset = ex.Exception.InnerException != null
        && ex.Exception.InnerException.InnerException != null
        && ex.Exception.InnerException.InnerException as SocketException != null &&
        (((SocketException)ex.Exception.InnerException.InnerException).SocketErrorCode == SocketError.ConnectionReset ||
        ((SocketException)ex.Exception.InnerException.InnerException).SocketErrorCode == SocketError.ConnectionAborted);
      if (isInnerInnerExceptionSocketErrorConnectionReset)
      {
        // Ignore this exception
        return;
      }

      // Ignore "InnerInnerException SocketException"
      // Resharper disable once SuggestVarOrType_BuiltInTypes
      bool isInnerInnerInnerExceptionSocketErrorConnectionReset = ex.Exception.InnerException != null
        && ex.Exception.InnerException.InnerException != null
        && ex.Exception.InnerException.InnerException.InnerException != null
        && ex.Exception.InnerException.InnerException.InnerException as SocketException != null &&
        (((SocketException)ex.Exception.InnerException.InnerException.InnerException).SocketErrorCode == SocketError.ConnectionReset ||
        ((SocketException)ex.Exception.InnerException.InnerException.InnerException).SocketErrorCode == SocketError.ConnectionAborted);
      if (isInnerInnerInnerExceptionSocketErrorConnectionReset)
      {
        // Ignore this exception
        return;
      }

      // This handler only logs. The exception still propagates to whatever catch is in place.
      _log.Exception(ex.Exception, "FirstChanceException");
    }

    /// <summary>
    /// Store the visibility of the task pane and refresh the ribbon button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _taskPane_VisibleChanged(object sender, EventArgs e)
    {
      SettingService.Instance.Settings.OutlookAddin_Visible = _taskPane.Visible;
      _unifyRibbon.Invalidate(cyroRel.SharedRibbon.RibbonButtonType.OutlookPanel, true);
    }

    /// <summary>
    /// Occurs when an item is added to the sent items.
    /// Updates the archived document of a mail sent from the archive and
    /// offers to archive mails sent to external recipients.
    /// </summary>
    /// <param name="Item">The item added to the sent items</param>
    private void sentFolderItems_ItemAdd(object Item)
    {
      // Sent items are ignored until the hierarchy provider is initialized.
      if (HierarchyProviderService.Instance.HierarchyProvider != null && HierarchyProviderService.Instance.HierarchyProvider.IsInitialized)
      {
        var mailItem = Item as Microsoft.Office.Interop.Outlook.MailItem;
        if (mailItem != null)
        {
          // check if the mail was sent from cyroRel

          if (mailItem.UserProperties != null)
          {
            // The "IPItemUri" user property marks a mail sent from the archive. Its value is the
            // URI of the document to update.
            var itemUri = mailItem.UserProperties.Find("IPItemUri", missing);

            if (itemUri != null && itemUri.Value is string)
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
                // Only the first file created is used as the new content. The call is not awaited.
                HierarchyProviderService.Instance.HierarchyProvider.Document_ModifyContentAsync(itemUri.Value, paths[0]);

                // remove attribute
                itemUri.Delete();
                mailItem.Save();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(itemUri);
              }
              else
              {
                _log.Warn("sentFolderItems_ItemAdd: paths is null or empty");
              }
            }

            // The settings provider is created on first use and then kept for later sent items.
            if (_emailArchiveSettingsProvider == null)
            {
              _emailArchiveSettingsProvider = new SettingsProvider(
                HierarchyProviderService.Instance.HierarchyProvider,
                SettingsLevel.Global,
                new[] { SettingsName.checkOutboundEmails, SettingsName.internalDomains });
            }
            // If the setting is absent, the outbound check is off.
            if (_emailArchiveSettingsProvider.Convert(SettingsName.checkOutboundEmails, false))
            {
              string internalDomainsString = _emailArchiveSettingsProvider.Convert(SettingsName.internalDomains, "") ?? "";

              var isExternalMail = isEmailToExternal(mailItem, internalDomainsString);

              if (isExternalMail)
                AssignmentWindow.DoShow(new[] { mailItem }, isNewArchiveWindow: false, isNewMail: false);
            }
          }
        }
      }
    }

    /// <summary>
    /// Checks if an email is sent to an external recipient by comparing domains
    /// </summary>
    private bool isEmailToExternal(Outlook.MailItem mailItem, string internalDomainsString)
    {
      // Internal domains may be separated by ';', ',' or spaces, and they are lowercased. For
      // example, "Example.com; corp.example.com" becomes ["example.com", "corp.example.com"].
      var internalDomains = internalDomainsString
        .Split(';', ',', ' ')
        .Select(e => e?.Trim().ToLower() ?? "")
        .Where(e => !string.IsNullOrEmpty(e))
        .ToArray();

      // When no internal domains are configured, every mail counts as external, so the archive
      // dialog is always offered.
      if (!internalDomains.Any())
        return true;

      var plugin = MainViewModel.pluginManager.archiveSuggestionPlugins.GetPluginByName("FileParserBridge");
      if (plugin == null)
      {
        _log.Warn("FileParserBridge plugin not found - could not analyze MailItem");
        // If the parser plugin is missing, the mail is treated as external rather than skipped.
        return true;
      }

      var fields = new Dictionary<string, object>
      {
        {"SourceFile", mailItem}
      };
      // This blocks the calling Outlook thread until the plugin has filled the recipient fields
      // into the dictionary.
      plugin.GetTargets(fields).Wait();

      fields.TryGetValue(CommonSourceProperties._Mail.RecipientEmailAddress, out object Tos);
      fields.TryGetValue(CommonSourceProperties._Mail.CC, out object CcStr);
      fields.TryGetValue(CommonSourceProperties._Mail.BCC, out object BccStr);

      var recipients = string.Format("{0};{1};{2}", Tos, CcStr, BccStr).Split(';');

      var recipientEmailAddresses = recipients
        .Select(e => e?.Trim())
        .Where(e => !string.IsNullOrEmpty(e))
        .Distinct()
        .ToArray();

      // A mail with no recipients at all also counts as external.
      if (!recipientEmailAddresses.Any())
        return true;

      var allRecipientDomains = recipientEmailAddresses
        .Select(e => e.ToLower().Split(new[] { '@' }, 2).Skip(1).FirstOrDefault())
        .Distinct()
        .ToList();

      // Matching is exact. A subdomain is internal only if it is itself listed.
      var externalDomains = allRecipientDomains.Where(e => !internalDomains.Contains(e));

      var isExternal = externalDomains.Any();
      return isExternal;
    }

    /// <summary>
    /// Notifies that the selected Outlook items have changed
    /// </summary>
    private void _explorer_SelectionChange()
    {
      EventAggregatorService.Instance.EventAggregator.GetEvent<SelectedOutlookItemsChanged>().Publish(null);
    }

    /// <summary>
    /// Runs the shutdown handling when Outlook quits
    /// </summary>
    private void ThisAddIn_Quit()
    {
      // Quit runs the same shutdown path that the Shutdown event runs, so every step in
      // ThisAddIn_Shutdown has to tolerate running twice.
      ThisAddIn_Shutdown(this, EventArgs.Empty);
    }

    /// <summary>
    /// Set the path of the application dlls
    /// So we have an Idea of the path to load dlls from
    /// The path is needed for some reason when the the add-in is being installed (ProgramData).
    /// Therefore the methode CurrentDomain_AssemblyResolve was added.
    /// </summary>
    internal void SetPluginsPath(string pluginsPath)
    {
      // Clearing the flag makes the next resolve check this new path for a "Core" subfolder.
      _firstPathCheck = false;
      _pluginsPath = pluginsPath;
    }

    /// <summary>
    /// Method to Quit the Application. Used to be called from a timer event.
    /// </summary>
    internal void CloseOutlook()
    {
      (Application as Outlook.Application).Quit();
    }

    /// <summary>
    /// Retrieve the assembly then has not been found by the applications domain
    /// Therefore the plugins path is now added and the assemblies form the plugin path
    /// will be found.
    /// </summary>
    /// <param name="sender">The origin of the event </param>
    /// <param name="args">The event argument </param>
    /// <returns>The loaded assembly, or null</returns>
    private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
      _log.Debug(() => $"{"RequestingAssembly",-20} - {args.Name.ToStringEx()}");
      // Check first the root (The path of the add-in) folder for the assembly
      // That should be done prior to the plugin folder because otherwise the assemblies
      // in use by Outlook will be touched.
      string assemblyLocation = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, args.Name + ".dll");
      if (File.Exists(assemblyLocation))
      {
        return Assembly.LoadFrom(assemblyLocation);
      }
      if (!string.IsNullOrEmpty(_pluginsPath) && Directory.Exists(_pluginsPath))
      {
        _log.Debug(() => $"_pluginsPath='{_pluginsPath.ToStringEx()}'");
        // This runs only once per plugin path. If a "Core" subfolder exists, it replaces the
        // plugin path for all later lookups. SetPluginsPath clears the flag, so a new path gets
        // the same check again.
        if (!_firstPathCheck)
        {
          _log.Debug(() => $"_firstPathCheck");
          try
          {
            string corePath = Path.Combine(_pluginsPath, @"Core");
            _log.Debug(() => $"corePath='{corePath.ToStringEx()}'");
            if (Directory.Exists(corePath))
            {
              _log.Debug(() => $"corePath exits");
              _pluginsPath = corePath;
            }
            else
            {
              _log.Debug(() => $"Core Path does not exists, so we will leave the _pluginsPath as it is");
            }
          }
          catch (Exception ex)
          {
            _log.Exception(ex, $"Error checking if use Core Folder or rootFolder in _pluginsPath='{_pluginsPath.ToStringEx()}'");
          }
          _firstPathCheck = true;
        }
        string assemblyName;
        string culture = null;
        if (args.Name.Contains("Version"))
        {
          var assemblyName1 = new AssemblyName(args.Name);
          assemblyName = assemblyName1.Name;
          culture = assemblyName1.CultureName;
        }
        else
        {
          assemblyName = Path.GetFileNameWithoutExtension(args.Name?.ToString());
        }

        var pathPlugins = _pluginsPath;
        // Satellite resource assemblies are looked up in a culture subfolder. For example,
        // "Foo.resources" with culture "de" resolves to <plugins>\de\Foo.resources.dll.
        if (!string.IsNullOrEmpty(culture))
        {
          pathPlugins = Path.Combine(pathPlugins, culture);
        }
        pathPlugins = Path.Combine(pathPlugins, assemblyName + ".dll");
        _log.Debug(() => $"CurrentDomain_AssemblyResolve: pathPlugins='{pathPlugins.ToStringEx()}'");

        if (File.Exists(pathPlugins))
        {
          Assembly ass = Assembly.LoadFrom(pathPlugins);
          if (ass != null)
          {
            _log.Debug(() => $"{"CurrentDomain_AssemblyResolve",-15} - requested: {args.Name} => {ass.FullName} loaded successfully");
          }
          else
          {
            _log.Debug(() => $"{"CurrentDomain_AssemblyResolve",-15} - {args.Name.ToStringEx()} => {"loading failed"}");
          }
          return ass;
        }
      }
      // Returning null lets the runtime go on with its normal failure for this request.
      return null;
    }

    /// <summary>
    /// Stop the IPC handling, store the task pane settings and shut down the panel
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ThisAddIn_Shutdown(object sender, EventArgs e)
    {
      _log.Info(() => $"ThisAddIn_Shutdown");
      // stop the IPC message handler
      if (_ipcHelper != null)
      {
        // IPC is stopped first so that no WhoIsAlive reply is sent while the panel shuts down.
        _ipcHelper.Dispose();
      }

      if (_taskPane != null)
      {
        try
        {
          // save the size of the outlook addin.
          SettingService.Instance.Settings.OutlookAddin_Height = _taskPane.Height;
          SettingService.Instance.Settings.OutlookAddin_Width = _taskPane.Width;

          var splitterSetting = _outlookPanelViewModel._elementView.OnSaveCustomSetting();
          // A null splitter setting keeps the previously stored value.
          if (splitterSetting != null)
            SettingService.Instance.Settings.OutlookAddin_SplitterSettings = splitterSetting;
        }
        catch (Exception e1)
        {
          _log.Exception(e1, "Error occured while getting the size of the outlook window");
        }
      }

      if (_outlookPanelViewModel != null)
      {
        _outlookPanelViewModel.Shutdown();
      }

      // For "StorageService" should be the only caller of handling messages
      GlobalTempFileManager.SetInstance(null);
    }

    #endregion

    #region Ribbonerweiterung

    protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
    {
      // The ribbon is created here by VSTO before Startup. Activate and initializeTaskPane rely on
      // _unifyRibbon being set.
      _unifyRibbon = new UnifyRibbon();
      return _unifyRibbon;
    }

    #endregion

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

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public ThisAddIn(global::Microsoft.Office.Tools.Outlook.Factory factory, System.IServiceProvider serviceProvider)
        : base(factory, serviceProvider, "AddIn", "ThisAddIn")
    {
      // An empty plugin path makes the resolver check only the add-in folder until SetPluginsPath
      // is called.
      _pluginsPath = string.Empty;
      // Type.Missing stands in for omitted optional COM arguments, as in UserProperties.Find.
      this.missing = global::System.Type.Missing;
      Globals.Factory = factory;
    }

    /// <summary>
    /// Designer statement - do not modify.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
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

    /// <summary>
    /// Designer statement - do not modify.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    protected override void FinishInitialization()
    {
      this.InternalStartup();
      this.OnStartup();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    protected override void InitializeDataBindings()
    {
      this.BeginInitialization();
      this.BindToData();
      this.EndInitialization();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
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

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    private void InitializeData()
    {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    private void BindToData()
    {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    private void StartCaching(string MemberName)
    {
      this.DataHost.StartCaching(this, MemberName);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    private void StopCaching(string MemberName)
    {
      this.DataHost.StopCaching(this, MemberName);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    private bool IsCached(string MemberName)
    {
      return this.DataHost.IsCached(this, MemberName);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    private void BeginInitialization()
    {
      this.BeginInit();
      this.CustomTaskPanes.BeginInit();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    private void EndInitialization()
    {
      this.CustomTaskPanes.EndInit();
      this.EndInit();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    private void InitializeControls()
    {
      this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    private void InitializeComponents()
    {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    private bool NeedsFill(string MemberName)
    {
      return this.DataHost.NeedsFill(this, MemberName);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    protected override void OnShutdown()
    {
      this.CustomTaskPanes.Dispose();
      base.OnShutdown();
    }

    #endregion
  }
}
