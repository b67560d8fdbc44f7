/*
 * Wraps an XDMessaging client with one broadcaster and one listener, both in HighPerformanceUI
 * mode, and registers the listener on the channel chosen at construction. Incoming SendString
 * datagrams on the local default callback channel store their first data string in
 * LastCallbackMessage. CheckSyncTool polls that field after launching the cyroRel.Sync process.
 * Each send method returns false when the broadcaster is not alive, and the ones that send to
 * "sync" channels run CheckSyncTool first. Every send ends in SendToChannel, which turns
 * broadcaster exceptions into false. Dispose unregisters the custom session channel, or else the
 * default callback channel.
 */
using System;
using log4net;

using System.Diagnostics;

using System.Threading;

using XDMessaging;
using XDMessaging.Entities.Listeners;
using XDMessaging.Messages;
using cyroRel.Common;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.API.IPC
{
    public class Helper : IDisposable, IHelper, IHelperEx, ISyncIPC
    {
        public XDMessaging.XDMessagingClient msgClient;
        private readonly IXDBroadcaster MsgBroadcaster;
        /// <summary>
        /// Written by listener_MessageReceived and cleared to null by CheckSyncTool, so it works as
        /// a one-slot mailbox for the latest reply string.
        /// </summary>
        public string LastCallbackMessage;
        public IXDListener Listener;
        #region Logging...
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.API.IPC");
        #endregion Logging...

        /// <summary>
        /// These are plain mutable fields copied once from ChannelNames, so assigning to them
        /// changes nothing that this class reads.
        /// </summary>
        [Obsolete("Moved to " + nameof(ChannelNames) + "." + nameof(ChannelNames.LocalDefaultCallbackChannel) + ". Will re removed after 2024.3!")]
        public static string SessionChannelCallback = ChannelNames.LocalDefaultCallbackChannel;

        [Obsolete("Moved to " + nameof(ChannelNames) + "." + nameof(ChannelNames.LocalSyncCallbackChannel) + ". Will re removed after 2024.3!")]
        public static string SessionChannelSync = ChannelNames.LocalSyncCallbackChannel;
        /// <summary>
        /// Sent by SendSyncAlive and compared against the reply in CheckSyncTool.
        /// </summary>
        private const string SyncAliveMessage = "syncalive";
        // are we using the custom session name?
        public string CustomSessionName { get; }

        public string ChannelName { get; }

        /// <summary>
        /// CustomSessionName stays null here, so the listener uses the default callback channel and
        /// Dispose unregisters that same channel.
        /// </summary>
        public Helper()
            : this(null, ChannelNames.LocalDefaultCallbackChannel)
        {
        }

        /// <summary>
        /// Both arguments get the same session name, so CustomSessionName equals ChannelName and
        /// Dispose unregisters the channel registered here.
        /// </summary>
        public Helper(string sessionNamePrefix)
            : this(ChannelNames.MakeLocalSessionName(sessionNamePrefix), ChannelNames.MakeLocalSessionName(sessionNamePrefix))
        {
            // Runs after the chained constructor, so ChannelName and CustomSessionName are already
            // set when this is logged.
            _log.DebugFunc(() => $".ctor sessionNamePrefix={sessionNamePrefix.FormatValue()} {nameof(ChannelName)}={ChannelName.FormatValue()}, {nameof(CustomSessionName)}={CustomSessionName.FormatValue()}");
        }

        private Helper(string customSessionName, string channelName)
        {
            _log.MyInfo("called");
            _log.DebugFunc(() => $".ctor customSessionName={customSessionName.FormatValue()} channelName={channelName.FormatValue()}");

            CustomSessionName = customSessionName;
            LastCallbackMessage = String.Empty;

            msgClient = new XDMessagingClient();
            MsgBroadcaster = msgClient.Broadcasters.GetBroadcasterForMode(XDTransportMode.HighPerformanceUI);
            Listener = msgClient.Listeners.GetListenerForMode(XDTransportMode.HighPerformanceUI);			

            // The getter-only ChannelName is assigned inside the call, so the stored name is
            // exactly the one registered.
            Listener.RegisterChannel(ChannelName = channelName);
            Listener.MessageReceived += listener_MessageReceived;
        }

        [Obsolete("Moved to " + nameof(ChannelNames) + "." + nameof(ChannelNames.MakeLocalSessionName) + "(). Will re removed after 2024.3!")]
        public static string MakeLocalSessionName(string sessionNamePrefix)
        {
            return ChannelNames.MakeLocalSessionName(sessionNamePrefix);
        }

        private void listener_MessageReceived(object sender, XDMessageEventArgs e)
        {
            _log.MyInfo("called");
            _log.MyDebug(() => $"e.DataGram={e.DataGram}");

            try
            {
                // The pattern match filters on both channel and payload type, so datagrams on
                // other channels or of other types are ignored.
                if (e.DataGram.Channel == ChannelNames.LocalDefaultCallbackChannel && e.DataGram is TypedDataGram<IPCMessage> dataGram)
                {
                    var message = dataGram.Message;
                    // Only the first element of Data is kept. Messages with a null or empty Data
                    // array leave the previous value untouched.
                    if (message != null && message.Command == IPCMessageCommands.SendString && message.Data != null && message.Data.Length > 0)
                    {
                        LastCallbackMessage = message.Data[0];
                        _log.DebugFunc(() => $"{nameof(listener_MessageReceived)} {nameof(LastCallbackMessage)}='{LastCallbackMessage}'");
                    }
                }
            }
            catch(Exception ex)
            {
                // Exceptions are logged and swallowed, so a malformed datagram never propagates
                // out of the listener event.
                _log.Exception(ex, nameof(listener_MessageReceived) + " ignoring message!");
            }
        }

        public bool CheckSyncTool()
        {
            _log.MyInfo("called");

            var isOpen = IsProcessOpen("cyroRel.Sync");
            if (!isOpen)
            {
                // Cleared before the launch so the wait loop below ends only on a fresh reply and
                // not on an old one.
                LastCallbackMessage = null;

                _log.Info("cyroRel.Sync process not running, starting");
                bool failed = false;
                ProcessHelper.StartSync(null, false, null, ex =>
                {
                    _log.Exception(ex, "Cannot start cyroRel.Sync");
                    failed = true;
                    return;
                });
                // Only a failed start makes this method return false. After the wait it returns
                // true whether the reply was the alive message, another string or nothing.
                if (failed)
                {
                    return false;
                }

                int i = 0;
                do
                {
                    i++;
                    // The event is never signalled, so each pass is a plain 3 second wait. Five
                    // passes give at most 15 seconds before giving up.
                    new ManualResetEvent(false).WaitOne(3000);
                }
                while (LastCallbackMessage == null && i < 5);

                if (LastCallbackMessage == SyncAliveMessage)
                {
                    LastCallbackMessage = null;
                    // cyroRel.Sync tool is still running
                    return true;
                }

            }
            return true;
        }

        [Obsolete("Use cyroRel.Common." + nameof(ProcessHelper) + "." + nameof(ProcessHelper.GetSyncExePath) + "()")]
        public static string GetSyncExePath() => ProcessHelper.GetSyncExePath();

        [Obsolete("Use cyroRel.Common." + nameof(ProcessHelper) + "." + nameof(ProcessHelper.GetStandaloneExePath) + "()")]
        public static string GetStandaloneExePath() => ProcessHelper.GetStandaloneExePath();

        private bool IsProcessOpen(string name)
        {
            // Only processes in the caller's session count, so a cyroRel.Sync running for another
            // session does not satisfy the check.
            int SessionId = Process.GetCurrentProcess().SessionId;
            foreach (Process proc in Process.GetProcesses())
            {
                // The name is compared case-insensitively against Process.ProcessName, which
                // carries no ".exe" extension.
                if (proc.SessionId == SessionId && string.Compare(proc.ProcessName, name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Send alive message to sync tool
        /// </summary>
        public void SendSyncAlive()
        {
            SendSyncCommand(SyncAliveMessage);
        }
        /// <summary>
        /// Send command to sync tool
        /// </summary>
        public void SendSyncCommand(params string[] data)
        {
            // Delegates to SendCommand with no item URI, passing the strings as the message Data.
            SendCommand(IPCMessageCommands.SendString, null, ChannelNames.LocalDefaultCallbackChannel, data);
        }

        public bool SendCommandSessionLocal(IPCMessageCommands cmd, string itemUri = null, string channelPrefix = "sync", string[] data = null, string[] itemUris = null)
        {
            var message = new IPCMessage
            {
                Command = cmd,
                ItemUri = itemUri,
                ItemUris = itemUris,
                Data = data
            };
            return SendCommandSessionLocal(message, channelPrefix);
        }

        public bool SendCommandSessionLocal(IPCMessage message, string channelPrefix = "sync")
        {
            _log.MyInfo("called");
            _log.DebugFunc(() => $"SendCommand(local): message='{message}', channelPrefix='{channelPrefix.ToStringEx()}'");

            // When the broadcaster is not alive, this returns false before checking or starting
            // the sync tool.
            if (!MsgBroadcaster.IsAlive) return false; //ignore send if there is nothing listening on the other end

            // Only the exact prefix "sync" triggers the process check. Any other prefix is sent
            // directly.
            if (channelPrefix == "sync")
                if (!CheckSyncTool())
                    return false;

            // Uses the same naming function as the string constructor, so a Helper built with this
            // prefix listens on the resulting channel.
            var sessionName = ChannelNames.MakeLocalSessionName(channelPrefix);

            return SendToChannel(sessionName, message, true);
        }

        public bool SendCommand(IPCMessageCommands cmd, string itemUri, string channel, string[] data = null, string[] itemUris = null)
        {
            _log.MyInfo("called");
            _log.DebugFunc(() => $"{nameof(SendCommand)}: cmd='{cmd.ToStringEx()}', itemUri='{itemUri.ToStringEx()}', channel='{channel.ToStringEx()}', data='{data.ToStringEx()}'");

            if (!MsgBroadcaster.IsAlive) return false; //ignore send if there is nothing listening on the other end
            // Unlike SendCommandSessionLocal, any channel beginning with "sync" triggers the
            // check, not only the exact word.
            if (channel.StartsWith("sync"))
                if (!CheckSyncTool())
                    return false;

            return SendToChannel(channel, new IPCMessage
            {
                Command = cmd,
                ItemUri = itemUri,
                ItemUris = itemUris,
                Data = data
            });
        }

        public bool SendCommandWithoutCheck(IPCMessageCommands cmd, string itemUri = null, string channel = null, string[] data = null, string[] itemUris = null)
        {
            _log.MyInfo("called");
            _log.DebugFunc(() => $"{nameof(SendCommandWithoutCheck)}: cmd='{cmd.ToStringEx()}', itemUri='{itemUri.ToStringEx()}', channel='{channel.ToStringEx()}', data='{data.ToStringEx()}'");

            if (!MsgBroadcaster.IsAlive) return false; //ignore send if there is nothing listening on the other end

            // When no channel is given, the fallback order is the custom session name first, then
            // the default callback channel.
            if (channel == null || string.IsNullOrWhiteSpace(channel))
                channel = !string.IsNullOrWhiteSpace(CustomSessionName) ? CustomSessionName : ChannelNames.LocalDefaultCallbackChannel;

            return SendToChannel(channel, new IPCMessage
            {
                Command = cmd,
                ItemUri = itemUri,
                ItemUris = itemUris,
                Data = data
            });
        }

        private bool SendToChannel(string channel, IPCMessage message, bool local = false)
        {
            // Throws instead of returning false. For example, SendCommand with an empty channel
            // skips the sync check and then throws here.
            if (string.IsNullOrWhiteSpace(channel))
                throw new ArgumentException("The channel cannot be empty", nameof(channel));

            _log.InfoFunc(() => $"Sending{(local ? "(local)" : "")} IPC command {message.Command.FormatValue()} to channel {channel.FormatValue()}");
            try
            {
                MsgBroadcaster.SendToChannel(channel, message);
                return true;
            }
            catch (Exception e)
            {
                _log.Exception(e, $"Sending{(local ? "(local)" : "")} IPC command {message.Command.FormatValue()} to channel {channel.FormatValue()} failed");
                return false;
            }
        }

        #region IHelperEx...
        /// <summary>
        /// Subscribers are attached straight to the listener, so they receive every datagram on
        /// every registered channel, next to listener_MessageReceived.
        /// </summary>
        public event XDMessageHandler ListenerMessageReceived
        {
            add => Listener.MessageReceived += value;
            remove => Listener.MessageReceived -= value;
        }

        /// <summary>
        /// Channels added here are not unregistered by Dispose, which removes only the construction
        /// channel.
        /// </summary>
        public void ListenerRegisterChannel(string channelName) => Listener.RegisterChannel(channelName);
        #endregion IHelperEx...

        public void Dispose()
        {
            _log.MyInfo("called");

            // The null test adds nothing beyond IsNullOrEmpty. An empty name falls through to the
            // default channel branch.
            string customSessionNameLocal = CustomSessionName;
            if (customSessionNameLocal != null && !String.IsNullOrEmpty(customSessionNameLocal))
            {
                _log.DebugFunc(() => $"_customSessionName='{customSessionNameLocal}'");
                Listener.UnRegisterChannel(customSessionNameLocal);
            }
            else
            {
                _log.DebugFunc(() => $"SessionChannelCallback='{ChannelNames.LocalDefaultCallbackChannel}'");
                Listener.UnRegisterChannel(ChannelNames.LocalDefaultCallbackChannel);
            }            			
        }
    }
}
