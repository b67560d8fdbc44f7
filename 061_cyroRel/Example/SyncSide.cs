// Example stand-in for cyroRel.Sync (049), the receiver of the Office add-ins' IPC messages: it runs as its own process named
// cyroRel.Sync (035 Helper.CheckSyncTool looks for that process), prints every message that arrives on the sync channel and answers
// an archive request as cyroRel.Sync does once the document is filed: it files a copy in its mirror folder with the ".remote"
// metadata beside it (an item id of its own numbering; the server is not here) and sends the copy's path back on the callback channel.
// Shared by the Word and Excel examples (045 links this file).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using cyroRel.API.IPC;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using XDMessaging;
using XDMessaging.Messages;

namespace cyroRel.Office.Example
{
    internal static class SyncSide
    {
        internal const string Argument = "--sync";

        /// <summary>Starts this program again as a process named cyroRel.Sync and waits until it says it is alive.</summary>
        internal static Process Start(string workDir)
        {
            var self = Path.Combine(AppContext.BaseDirectory, Path.GetFileNameWithoutExtension(typeof(SyncSide).Assembly.Location));
            var link = Path.Combine(workDir, "cyroRel.Sync");
            File.CreateSymbolicLink(link, self);
            using var alive = new Helper();
            var psi = new ProcessStartInfo(link) { UseShellExecute = false };
            psi.ArgumentList.Add(Argument);
            psi.ArgumentList.Add(Path.Combine(workDir, "cyroRelMirror"));
            var process = Process.Start(psi);
            for (int i = 0; i < 100 && alive.LastCallbackMessage != "syncalive"; i++) Thread.Sleep(100);
            if (alive.LastCallbackMessage != "syncalive") throw new InvalidOperationException("the cyroRel.Sync stand-in did not start");
            return process;
        }

        /// <summary>The cyroRel.Sync process: listens until it is ended.</summary>
        internal static int Run(string mirrorDir, Action<string, string> writeRemote)
        {
            Directory.CreateDirectory(mirrorDir);
            int filed = 0;
            var reply = new Helper();
            var listener = new XDMessagingClient().Listeners.GetListenerForMode(XDTransportMode.HighPerformanceUI);
            listener.RegisterChannel(ChannelNames.LocalSyncCallbackChannel);
            listener.MessageReceived += (sender, e) =>
            {
                if (e.DataGram is not TypedDataGram<IPCMessage> gram || gram.Message == null) return;
                Console.WriteLine($"    cyroRel.Sync got on '{gram.Channel}': {gram.Message}");
                var file = gram.Message.Data?.FirstOrDefault();
                if (file == null || !File.Exists(file)) return;
                var copy = Path.Combine(mirrorDir, Path.GetFileName(file));
                File.Copy(file, copy, true);
                var itemUri = ItemURI.FromEid("1|1|1|" + (1000 + Interlocked.Increment(ref filed))).ToString();
                writeRemote(copy + ".remote", itemUri);
                Console.WriteLine($"    cyroRel.Sync filed it as {itemUri}, replies with {copy}");
                reply.SendSyncCommand(copy);
            };
            reply.SendSyncAlive();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
