/*
 * Opens one or more items in a preferred client, either Outlook or the standalone program. Execute
 * collects item URIs from the UI state and works out the preferred client from settings, asking
 * the user when it is undefined. On a background thread it then pings over IPC to learn which
 * clients are running. If the preferred client replies within the timeout, it receives a
 * BrowseItem command with the URIs. Otherwise Outlook is started after the URIs are persisted, or
 * the standalone program is launched with the URIs as quoted arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Serilog;
using Serilog.Events;
using XDMessaging;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Forms.Controls.SelectPreferredClient;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "ItemBrowseCommandAction")]
    [ExportMetadata("Description", "Browse to an folder or document including the preferred client window to show. This action is usually called from cyroRel.Sync via cyrorel:browse.")]
    public class ItemBrowse : BaseCommand
    {
        /// <summary>
        /// Upper bound, in milliseconds, that RunClient blocks while waiting for the preferred
        /// client's alive reply. If no reply arrives in time, a new client is started even if one
        /// is running but slow to answer.
        /// </summary>
        private const int _TimeInMSUntilOutlookOrStandaloneHasToReply = 2000;
        // this defines how long we wait at all if standalone or outlook is running at all

        public override async void Execute()
        {
            // Stops quietly when the command is not executable or no URI could be collected.
            _log.Debug("Execute() called!");

            if (!CanExecute())
            {
                return;
            }

            List<string> itemUris = CollectFromUiState();
            if (itemUris.Count < 1)
            {
                return;
            }

            if (_log.IsEnabled(LogEventLevel.Debug)) _log.Debug(" itemUris={ItemUris}", itemUris.JoinNotNullOrEmpty(", "));

            PreferredClient preferredClient = LocatePreferredClient(HierarchyProvider, _log);
            _log.Debug(" selected preferredClient={PreferredClient}", preferredClient);

            // Any other value, such as Undefined after the selection dialog was cancelled, ends
            // without action. RunClient runs on the thread pool because it blocks on wait handles.
            if (preferredClient == PreferredClient.Outlook || preferredClient == PreferredClient.Standalone)
            {
                // in additional thread run client, as we have async code
                await Task.Run(() => RunClient(itemUris, preferredClient));
            }
        }

        internal List<string> CollectFromUiState()
        {
            List<string> itemUris = new List<string>();

            if (!HasUIStateInstance)
            {
                return itemUris;
            }

            // Selected documents take precedence over the hierarchy element. Whether one or
            // several are selected, the list receives all document URIs.
            if (UIStateInstance.SelectedDocumentsItemUris != null && UIStateInstance.SelectedDocumentsItemUris.Count == 1)
            {
                itemUris.Add(UIStateInstance.SelectedDocumentsItemUris[0]);
            }
            else if (UIStateInstance.SelectedDocumentsItemUris != null && UIStateInstance.SelectedDocumentsItemUris.Count > 1)
            {
                itemUris.AddRange(UIStateInstance.SelectedDocumentsItemUris);
            }
            else if (UIStateInstance.SelectedHierarchyElementStringItemUri != null &&
                     !String.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri))
            {
                // Used only when the document URI list is null or empty.
                itemUris.Add(UIStateInstance.SelectedHierarchyElementStringItemUri);
            }

            return itemUris;
        }

        internal static PreferredClient LocatePreferredClient(IHierarchyProvider hierarchyProvider, ILogger log)
        {
            // A parse failure and an explicit Standalone both give Standalone, so the selection
            // dialog appears only when the setting parses to Undefined.
            var result = Enum.TryParse(MainViewModel.MainSettingsProvider[SettingsName.UriPreferredClient], out PreferredClient preferredClient);
            if (result == false || preferredClient == PreferredClient.Standalone)
            {
                preferredClient = PreferredClient.Standalone; // always startup with default standalone
            }

            log.Debug("preferredClient from settings: {PreferredClient}", preferredClient);

            if (preferredClient == PreferredClient.Undefined)
            {
                log.Debug("Opening the SelectPreferredWindow(client)");
                // Without a WPF Application, one is created and the window runs as its main
                // message loop. Run returns only after the window closes.
                if (Application.Current == null)
                {
                    Application app = new Application();
                    SelectPreferredWindow window = new SelectPreferredWindow();
                    window.InitSelectPreferredClientVM(hierarchyProvider);
                    app.Run(window);

                    log.Debug("SelectPreferredWindow(client) was closed");
                    // If the window reports no result, preferredClient stays Undefined and Execute
                    // then does nothing.
                    if (window.WindowResult)
                    {
                        preferredClient = window.SelectedPreferredClient;
                    }
                }
                else
                {
                    // With an existing application, the dialog is shown modally on its dispatcher
                    // thread because the caller may be on another thread. Invoke waits until it
                    // closes.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SelectPreferredWindow window = new SelectPreferredWindow();
                        window.InitSelectPreferredClientVM(hierarchyProvider);
                        window.ShowDialog();

                        log.Debug("SelectPreferredWindow(client) was closed");
                        if (window.WindowResult)
                        {
                            preferredClient = window.SelectedPreferredClient;
                        }
                    });
                }
            }

            return preferredClient;
        }

        private async Task RunClient(List<string> itemUris, PreferredClient preferredClient)
        {
            // doesn't make sense to send addition client can only open all items in the same mode

            using (ManualResetEventSlim outlookIsAlive = new ManualResetEventSlim())
            using (ManualResetEventSlim standaloneIsAlive = new ManualResetEventSlim())
            using (cyroRel.API.IPC.Helper ipcHelperReceive = new cyroRel.API.IPC.Helper(ChannelNames.ClientAliveChannelPrefix))
            {
                // The reply handler is attached before the ping goes out, so early replies are not
                // missed. Both events and the receive helper are disposed when this using block
                // ends.
                PingWhoIsAlive(outlookIsAlive, standaloneIsAlive, ipcHelperReceive);

                _log.Debug("TimeInMSUntilOutlookOrStandaloneHasToReply={TimeInMSUntilOutlookOrStandaloneHasToReply}", _TimeInMSUntilOutlookOrStandaloneHasToReply);
                // Waits up to the timeout only for the chosen client's event; a reply from the
                // other client is ignored.
                if (preferredClient == PreferredClient.Outlook)
                {
                    // wait x ms till outlook answers else start other instance of program
                    outlookIsAlive.Wait(_TimeInMSUntilOutlookOrStandaloneHasToReply);
                    _log.Debug(" outlookIsAlive.IsSet={OutlookIsAlive}", outlookIsAlive.IsSet);
                    if (outlookIsAlive.IsSet)
                    {
                        NotifyRunningClient(itemUris, preferredClient);
                    }
                    else
                    {
                        await RunOutlook(itemUris);
                    }
                }
                else if (preferredClient == PreferredClient.Standalone)
                {
                    // wait x ms till standalone cyroRel answers else start other instance of program
                    standaloneIsAlive.Wait(_TimeInMSUntilOutlookOrStandaloneHasToReply);
                    // Wait returns either when the event is set or on timeout, and IsSet tells the
                    // two apart.
                    _log.Debug(" standaloneIsAlive.IsSet={StandaloneIsAlive}", standaloneIsAlive.IsSet);
                    if (standaloneIsAlive.IsSet)
                    {
                        NotifyRunningClient(itemUris, preferredClient);
                    }
                    else
                    {
                        RunStandalone(itemUris);
                    }
                }
            }
        }

        private void PingWhoIsAlive(ManualResetEventSlim outlookIsAlive, ManualResetEventSlim standaloneIsAlive, cyroRel.API.IPC.Helper ipcHelperReceive)
        {
            ipcHelperReceive.Listener.MessageReceived += (sender, e) =>
            {
                // Cast to the typed datagram carrying an IPCMessage, so Command and Data can be
                // read.
                var payload = (XDMessaging.Messages.TypedDataGram<IPCMessage>)e.DataGram;

                _log.Debug("receiving from payload.Channel={Channel}, client_Alive", payload?.Channel);

                // Only channels starting with "client_Alive" are handled. The message must be an
                // IsAlive command with exactly one data element naming the client; anything else
                // is ignored.
                if (payload?.Message != null && payload.Channel != null && payload.Channel.StartsWith("client_Alive"))
                {
                    _log.Debug(" payload.Message.Command={Command}", payload.Message.Command);
                    if (payload.Message.Command == IPCMessageCommands.IsAlive && payload.Message.Data != null && payload.Message.Data.Length == 1)
                    {
                        _log.Debug(" command IsAlive received, payload.Message.Data[0]={Data}", payload.Message.Data[0]);

                        if (payload.Message.Data[0].Equals("Outlook"))
                        {
                            _log.Debug("  outlook is alive - outlookIsAlive.Set will be called");
                            outlookIsAlive.Set();
                        }
                        else if (payload.Message.Data[0].Equals("Standalone"))
                        {
                            _log.Debug("  standalone is alive - standaloneIsAlive.Set will be called");
                            standaloneIsAlive.Set();
                        }
                    }
                }
            };

            // The ping helper is disposed right after sending. Replies arrive on
            // ipcHelperReceive's channel, not on this one.
            using (cyroRel.API.IPC.Helper ipcHelperPing = new cyroRel.API.IPC.Helper()) // session-local is fine here
            {
                string channelName = ChannelNames.MakeLocalSessionName("WhoIsAlive");
                _log.Debug("Pinging WhoIsAlive to {LocalChannel} and listening on {ChannelName}...", channelName, ipcHelperReceive.ChannelName);
                ipcHelperPing.SendCommand(IPCMessageCommands.WhoIsAlive, null, channelName, null);
            }
        }

        private void NotifyRunningClient(List<string> itemUris, PreferredClient preferredClient)
        {
            // either outlook or standalone is alive, just tell selected client to open document

            // standalone does not need to restart
            using (cyroRel.API.IPC.Helper ipcHelperSend = new cyroRel.API.IPC.Helper())
            {
                // The preferred client's name is passed as the single argument to address it, and
                // all URIs travel in one command.
                _log.Debug("Sending {Command:l}-Command to {PreferredClient}", IPCMessageCommands.BrowseItem, preferredClient);
                ipcHelperSend.SendCommandSessionLocal(IPCMessageCommands.BrowseItem, null, "client", new[] { preferredClient.ToString() }, itemUris.ToArray());
            }
        }

        private async Task RunOutlook(List<string> itemUris)
        {
            // only if there is currently no one running instance of OUTLOOK.
            int currentSessionId = Process.GetCurrentProcess().SessionId;
            // When Outlook already runs in this session, nothing is persisted or started here.
            if (Process.GetProcessesByName("OUTLOOK").Where(p => p.SessionId == currentSessionId).Count() > 0)
            {
                _log.Debug("There is already a running OUTLOOK Process for currentSessionId={CurrentSessionId}", currentSessionId);
            }
            else
            {
                // Built from the URIs; its FolderUri and its Documents, converted to strings, are
                // what gets persisted.
                OpenItemURIsRequestedData data = OpenItemURIsRequestedData.Create(itemUris);

                var result = await MainViewModel.PersistLastItemUris(HierarchyProvider, data.FolderUri, data.Documents.Select(a => a.ToString()).ToArray());
                // A failed persist aborts before Outlook is started.
                if (result == false)
                {
                    _log.Debug("Could not persist the ItemUri to the ClientSettings Object");
                    return;
                }

                // start outlook with args -if clientsettings for persisted stuff is active- standalone args as string to standalone - client will use it on startup automatically.
                try
                {
                    OutlookFunctions.StartOutlook();
                    _log.Debug("Outlook started");
                }
                catch (Exception ex)
                {
                    // A start failure is only logged; nothing reaches the user.
                    _log.Error(ex, "Failed to start outlook");
                }
            }
        }

        /// <summary>
        /// Each URI is wrapped in double quotes with embedded quotes escaped by a backslash, and
        /// null becomes empty. For example, [a"b, c] becomes "a\"b" "c".
        /// </summary>
        private static void RunStandalone(List<string> itemUris)
        {
            // start directly with link
            ProcessHelper.StartStandalone(String.Join(" ", itemUris.Select(a => "\"" + (a ?? string.Empty).Replace("\"", "\\\"") + "\"")));
        }

        public override bool CanExecute()
        {
            // if not part of explorer selection
            if (!HasUIStateInstance)
            {
                return false;
            }

            // is part of an item selection
            if (UIStateInstance.SelectedDocuments != null && UIStateInstance.SelectedDocuments.Count == 1)
            {
                // Exactly one selected document satisfies this branch. With several documents, the
                // hierarchy element URI must be set for the command to run.
                return true;
            }
            // or if something is selected somewhere else
            if (UIStateInstance.SelectedHierarchyElementStringItemUri != null &&
                !String.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri))
            {
                return true;
            }
            return false;
        }
        public override bool ShouldBeVisible()
        {
            // Visible only when the command is executable and the base visibility check also
            // passes.
            if (CanExecute() && base.ShouldBeVisible())
            {
                return true;
            }
            return false;
        }
    }
}
