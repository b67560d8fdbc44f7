/*
 * Worker singleton of the sync application, forwarding shell refresh and update notices to the
 * shell extension through a ShellIPCApi client. Its static constructor registers a factory with
 * the base class, so the base Instance yields this type, and the new Instance property casts it
 * back. Item URIs are first resolved to a path under the local mirror root before the shell is
 * refreshed.
 */
using cyroRel.Shell.Common;
using cyroRel.Shell.Common.IPCProcessing;
using cyroRel.Utils;
using Serilog;
using System;

namespace cyroRel.Sync
{
    public sealed class Worker : cyroRel.Shell.Common.Worker
    {
        public new static Worker Instance => (Worker)Shell.Common.Worker.Instance;

        /// <summary>
        /// Runs before any static member of this class is used, including Instance, so the factory
        /// is registered before the base creates the singleton.
        /// </summary>
        static Worker() => Shell.Common.Worker.SetInstance(() => new Worker());

        public ShellIPCApi ShellApiClient { get; }

        private Worker() : base(Serilog.Log.ForContext<Worker>())
        {
            ShellApiClient = new ShellIPCApi(null, null, log: null);
        }

        /// <summary>
        /// Refresh all folders where item with itemUri is currently opened (if any).
        /// </summary>
        public void RefreshShellByItemUri(string itemUri)
        {
            try
            {
                Log.Information("RefreshShellByItemUri {ItemUri}", itemUri);
                // Resolves the URI to its on-disk path under LocalMirrorRoot; failures here or in
                // the refresh are logged rather than thrown to the caller.
                string remoteFile = AsyncHelpers.RunSync(()
                    => HierarchyProvider.ShellExtension_GetPathOnDiskFromItemUriAsync(Instance.LocalMirrorRoot, itemUri)).Result;

                RefreshShell(remoteFile);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "RefreshShellByItemUri({ItemUri}) failed", itemUri);
            }
        }

        /// <summary>
        /// For file server only.
        /// </summary>
        public override void RefreshRootAndExplorer()
        {
            // Each override passes default for the trailing argument and runs the IPC call through
            // AsyncHelpers.RunSync.
            AsyncHelpers.RunSync(() => ShellApiClient.RefreshRootAndExplorer(default));
        }

        public override void RefreshShell(string remoteFile)
        {
            AsyncHelpers.RunSync(() => ShellApiClient.RefreshShell(remoteFile, default));
        }

        public override void NotifyUpdated(string mirrorPath)
        {
            AsyncHelpers.RunSync(() => ShellApiClient.NotifyUpdated(mirrorPath, default));
        }
    }
}
