using System;
using System.Threading;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using XDMessaging;
using XDMessaging.Messages;

namespace cyroRel.Shell.Common.IPCProcessing
{
    /// <summary>
    /// Client used by the sync process: asks the shell extension to refresh. The shell side serves the requests with
    /// SyncIPCApi on IPCApiConstants.ShellListenerChannel; messages are IPCMessages with the Sync_* commands, carried by
    /// XDMessaging like the other cyroRel IPC.
    /// </summary>
    public class ShellIPCApi
    {
        private readonly IXDBroadcaster _broadcaster;
        private readonly Serilog.ILogger _log;

        /// <param name="channel">the shell's channel; null = IPCApiConstants.ShellListenerChannel</param>
        /// <param name="client">the messaging client; null = a new one</param>
        public ShellIPCApi(string channel, XDMessagingClient client, Serilog.ILogger log)
        {
            Channel = channel ?? IPCApiConstants.ShellListenerChannel;
            _broadcaster = (client ?? new XDMessagingClient()).Broadcasters.GetBroadcasterForMode(XDTransportMode.HighPerformanceUI);
            _log = log ?? Serilog.Log.ForContext<ShellIPCApi>();
        }

        public string Channel { get; }

        public Task<bool> RefreshRootAndExplorer(CancellationToken cancellationToken) => Send(IPCMessageCommands.Sync_RefreshRootAndExplorer, null, cancellationToken);
        public Task<bool> RefreshShell(string remoteFile, CancellationToken cancellationToken) => Send(IPCMessageCommands.Sync_RefreshShell, remoteFile, cancellationToken);
        public Task<bool> NotifyUpdated(string mirrorPath, CancellationToken cancellationToken) => Send(IPCMessageCommands.Sync_NotifyUpdated, mirrorPath, cancellationToken);

        /// <summary>False when no shell listens or the send failed (the shell may simply not be loaded).</summary>
        private Task<bool> Send(IPCMessageCommands command, string path, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                if (!_broadcaster.IsAlive) return Task.FromResult(false);
                _broadcaster.SendToChannel(Channel, new IPCMessage { Command = command, Data = path == null ? null : new[] { path } });
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Sending {Command} to {Channel} failed", command, Channel);
                return Task.FromResult(false);
            }
        }
    }

    /// <summary>Server in the shell process: listens on the shell channel and hands each request to the overrides.</summary>
    public abstract class SyncIPCApi : IDisposable
    {
        private readonly IXDListener _listener;
        private readonly Serilog.ILogger _log = Serilog.Log.ForContext<SyncIPCApi>();

        protected SyncIPCApi() : this(null, null) { }

        protected SyncIPCApi(string channel, XDMessagingClient client)
        {
            Channel = channel ?? IPCApiConstants.ShellListenerChannel;
            _listener = (client ?? new XDMessagingClient()).Listeners.GetListenerForMode(XDTransportMode.HighPerformanceUI);
            _listener.RegisterChannel(Channel);
            _listener.MessageReceived += OnMessageReceived;
        }

        public string Channel { get; }

        protected abstract void RefreshRootAndExplorer();
        protected abstract void RefreshShell(string remoteFile);
        protected abstract void NotifyUpdated(string mirrorPath);

        /// <summary>Runs the request of one message; messages of other channels or commands are ignored.</summary>
        protected internal bool Dispatch(string channel, IPCMessage message)
        {
            if (channel != Channel || message == null) return false;
            var path = message.Data != null && message.Data.Length > 0 ? message.Data[0] : null;
            switch (message.Command)
            {
                case IPCMessageCommands.Sync_RefreshRootAndExplorer:
                    RefreshRootAndExplorer();
                    return true;
                case IPCMessageCommands.Sync_RefreshShell:
                    RefreshShell(path);
                    return true;
                case IPCMessageCommands.Sync_NotifyUpdated:
                    NotifyUpdated(path);
                    return true;
                default:
                    return false;
            }
        }

        private void OnMessageReceived(object sender, XDMessageEventArgs e)
        {
            try
            {
                if (e.DataGram is TypedDataGram<IPCMessage> gram) Dispatch(gram.Channel, gram.Message);
            }
            catch (Exception ex)
            {
                // a failing request must not end the listener
                _log.Error(ex, "Handling {DataGram} failed", e.DataGram);
            }
        }

        public void Dispose()
        {
            _listener.MessageReceived -= OnMessageReceived;
            _listener.Dispose();
        }
    }
}
