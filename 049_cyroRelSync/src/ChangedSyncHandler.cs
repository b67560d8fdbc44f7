/*
 * Watches the local mirror folder on a background thread and reports files that should be synced.
 * Start creates one shared, low-priority background thread. That thread queues the existing files,
 * drains that backlog, and then blocks waiting for file-system events. Each file taken goes
 * through CheckSync, which raises SyncFileEvent when Syncer.ShouldSyncFileFromMirror agrees.
 * ChangedSyncFilterForAdd is handed to the watcher to drop unwanted paths, and a second filter
 * built on Syncer.CanOpenFile is passed to every take. Stop cancels the shared token and joins the
 * thread; Start, Stop and the thread each ask the App to refresh through the UI dispatcher.
 */
using System;
using System.IO;
using System.Threading;
using cyroRel.API;
using cyroRel.Forms;
using cyroRel.Resources;
using cyroRel.Shell.Common.Sync;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Sync
{
    class ChangedSyncHandler
    {
        internal static readonly ILogger log = Log.ForContext<ChangedSyncHandler>();
        /// <summary>
        /// Static, so one watcher thread is shared by all instances; Start only creates a thread
        /// while this is null, and Stop sets it back to null after joining.
        /// </summary>
        public static Thread changedSyncThread;

        private SyncStatusListViewModel _syncListViewModel;

        private Worker Worker
        {
            get { return Worker.Instance; }
        }

        /// <summary>
        /// Raised on the watcher thread, not the UI thread, with the full path of a file to sync.
        /// </summary>
        public event EventHandler<string> SyncFileEvent;

        public void FireSyncFileEvent(string filename)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call can't leave a null to invoke.
            EventHandler<string> handler = SyncFileEvent;
            if (handler != null)
            {
                handler(this, filename);
            }
        }

        /// <summary>
        /// Start replaces this before each new thread, so a token cancelled by an earlier Stop
        /// doesn't end the new thread at once; the thread reads this field, so the replacement
        /// happens before the thread starts.
        /// </summary>
        public CancellationTokenSource cancelToken = new CancellationTokenSource();
        public ChangedSyncHandler(SyncStatusListViewModel syncListViewModel)
        {
            _syncListViewModel = syncListViewModel;
        }

        /// <summary>
        /// False before Start and also once the thread proc has returned, even while the field
        /// still holds the finished thread.
        /// </summary>
        public static bool IsAlive
        {
            get { return changedSyncThread != null && changedSyncThread.IsAlive; }
        }

        public void Start()
        {
            try
            {
                // A second Start while a thread is held does nothing apart from the UI
                // notification in finally.
                if (changedSyncThread == null)
                {
                    log.Debug("Start()");
                    cancelToken = new CancellationTokenSource();
                    changedSyncThread = new Thread(ChangedSyncThreadProc);
                    changedSyncThread.Name = "ChangedSyncThread";
                    changedSyncThread.IsBackground = true;
                    changedSyncThread.Priority = ThreadPriority.Lowest;
                    changedSyncThread.Start();
                }
            }
            catch (Exception ex) { log.Error(ex, "StartSyncer() failed"); }
            finally
            {
                // Runs even when no thread was created or creation threw, so the UI always
                // re-reads IsAlive.
                ChangedSyncHandler_IsAlive_Changed();
            }
        }

        public void Stop()
        {
            try
            {
                if (changedSyncThread != null)
                {
                    log.Information("Stop()");
                    cancelToken.Cancel();
                    // Join blocks the caller until ChangedSyncThreadProc returns after seeing the
                    // cancellation.
                    changedSyncThread.Join();
                    // Clearing the field lets a later Start create a fresh thread.
                    changedSyncThread = null;
                }
            }
            catch (Exception ex) { log.Error(ex, "Stop() failed"); }
            finally
            {
                ChangedSyncHandler_IsAlive_Changed();
            }
        }

        /// <summary>
        /// Decides which watcher events are kept. Deletions, paths that no longer exist and
        /// directories are dropped. So are names ending in .remote, .ignore or .tmp, Thumbs.db,
        /// desktop.ini, and names starting with ~. A file with a sibling marker is dropped too:
        /// report.docx is skipped when report.docx.ignore exists. Any exception is logged and
        /// counts as a drop.
        /// </summary>
        private bool ChangedSyncFilterForAdd(string file, System.IO.WatcherChangeTypes change)
        {
            try
            {
                if (change == System.IO.WatcherChangeTypes.Deleted)
                {
                    return false;
                }

                var fileInfo = new FileInfo(file);
                if (!fileInfo.Exists)
                {
                    return false;
                }

                var attributes = fileInfo.Attributes;
                if (attributes.HasFlag(FileAttributes.Directory))
                {
                    return false;
                }

                if (file.EndsWith(".remote", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                if (file.EndsWith(".ignore", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                if (file.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                var name = Path.GetFileName(file);

                if (string.Compare("Thumbs.db", name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return false;
                }

                if (string.Compare("desktop.ini", name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return false;
                }

                if (name.StartsWith("~", StringComparison.Ordinal))
                {
                    return false;
                }

                if (System.IO.File.Exists(file + ".ignore"))
                {
                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                log.Error(exception, "ChangedSyncFilterForAdd: the file {File} caused an error!", file);
                return false;
            }
        }

        /// <summary>
        /// The outer loop rebuilds the watcher after an error, or when Take returns null without
        /// cancellation, and ends only once the token is cancelled.
        /// </summary>
        private void ChangedSyncThreadProc()
        {
            while (!cancelToken.IsCancellationRequested)
            {
                try
                {
                    log.Information("Watching LocalMirrorRoot={LocalMirrorRoot}", Worker.LocalMirrorRoot);

                    bool Filter(FileSystemWatch.FileEvent evt)
                    {
                        // don't sync open Office documents
                        return Syncer.CanOpenFile(evt.File);
                    }

                    using (var fileWatcher = new FileSystemWatch(Worker.LocalMirrorRoot, "*.*",
                        WatcherChangeTypes.All, NotifyFilters.FileName | NotifyFilters.LastWrite,
                        ChangedSyncFilterForAdd, TimeSpan.FromSeconds(5.0), cancelToken.Token))
                    {
                        // The count stays raised for the whole initial scan and is lowered in
                        // finally, so it balances even when AddAllFiles or CheckSync throws.
                        _syncListViewModel.ProcessingCountInc();
                        try
                        {
                            // add existing files at startup
                            fileWatcher.AddAllFiles(false);
                            log.Information("Watching LocalMirrorRoot={LocalMirrorRoot} - added all existing files", Worker.LocalMirrorRoot);

                            // sync existing files before starting watcher
                            if (fileWatcher.AnyFilesReady || fileWatcher.AnyFilesWaiting)
                            {
                                var timeoutMilliseconds = 5000;
                                FileSystemWatch.FileEvent change = null;
                                // Drains the backlog with a 5000 ms timeout per take; the loop
                                // ends when TryTake returns false or yields a null event.
                                while (fileWatcher.TryTake(out change, cancelToken.Token, Filter, timeoutMilliseconds))
                                {
                                    if (change == null)
                                    {
                                        break;
                                    }

                                    CheckSync(change.File);
                                }
                            }

                            log.Information("Watching LocalMirrorRoot={LocalMirrorRoot} - finished initial scan", Worker.LocalMirrorRoot);
                        }
                        finally
                        {
                            _syncListViewModel.ProcessingCountDec();
                        }

                        // look for changes
                        var e = fileWatcher.Take(cancelToken.Token, Filter);
                        // Take blocks for the next event. A null ends this loop and disposes the
                        // watcher, and unless the token is cancelled the outer loop builds a new
                        // one.
                        while (e != null)
                        {
                            CheckSync(e.File);

                            e = fileWatcher.Take(cancelToken.Token, Filter);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A cancellation from this handler's token exits the thread at once, skipping
                    // the final log and UI notify below; Stop's finally performs that notify. Any
                    // other OperationCanceledException falls through and is handled like an error.
                    if (ex is OperationCanceledException)
                    {
                        if (cancelToken.IsCancellationRequested)
                        {
                            return; // while loop above stops when cancelled
                        }
                    }

                    log.Error(ex, "ChangedSyncThreadProc() failed");

                    // Waits up to 60 s before retrying and wakes early if Stop cancels the token,
                    // so a recurring error doesn't make the loop spin.
                    var waitHandle = cancelToken.Token.WaitHandle; // .NET Standard 2.0
                    if (waitHandle != null)
                    {
                        waitHandle.WaitOne(60000);
                    }
                    else
                    {
                        // Fallback when no wait handle is available: up to 60 one-second sleeps
                        // that check the token between them, which gives the same 60 s cap and
                        // reacts to a cancel within about a second.
                        for (int idx = 0; idx < 60 && !cancelToken.IsCancellationRequested; idx++)
                        {
                            Thread.Sleep(1000);
                        }
                    }
                }
            }

            // Reached only when the while condition sees the cancellation; the catch path returns
            // earlier.
            log.Debug("Stop()");
            ChangedSyncHandler_IsAlive_Changed();
        }

        /// <summary>
        /// Casts the current WPF application to App and runs its refresh through
        /// DispatcherHelper.InvokeUi. Any exception is swallowed, so a failed notify never breaks
        /// Start, Stop or the watcher thread.
        /// </summary>
        private void ChangedSyncHandler_IsAlive_Changed()
        {
            try
            {
                var app = (App)System.Windows.Application.Current;
                DispatcherHelper.InvokeUi(() =>
                {
                    app.ChangedSyncHandler_IsAlive_Changed_UI();
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Last check before a file is reported. It repeats the exclusions of
        /// ChangedSyncFilterForAdd because the file can change between queueing and taking, then
        /// asks Syncer.ShouldSyncFileFromMirror. Only a true answer raises SyncFileEvent and sets
        /// LastSync, which refreshes the status tooltip. The processing count is raised for the
        /// duration and lowered in finally on every exit, including the early returns.
        /// </summary>
        private void CheckSync(string file)
        {
            try
            {
                log.Debug("CheckSync({File})", file);

                _syncListViewModel.ProcessingCountInc();

                // Throws if the file was removed after it was queued; the catch logs it and the
                // finally still lowers the count.
                var attributes = System.IO.File.GetAttributes(file);
                if (attributes.HasFlag(FileAttributes.Directory))
                {
                    return;
                }

                var name = Path.GetFileName(file);
                if (name.EndsWith(".remote", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                if (name.EndsWith(".ignore", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                if (name.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                if (string.Compare("Thumbs.db", name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return;
                }

                if (string.Compare("desktop.ini", name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return;
                }

                if (name.StartsWith("~", StringComparison.Ordinal))
                {
                    return;
                }

                if (System.IO.File.Exists(file + ".ignore"))
                {
                    return;
                }

                if (Syncer.ShouldSyncFileFromMirror(file))
                {
                    FireSyncFileEvent(file);
                    _syncListViewModel.LastSync = DateTime.Now;
                }
            }
            catch (Exception ex) { log.Error(ex, "CheckSync({File}) failed", file); }
            finally
            {
                _syncListViewModel.ProcessingCountDec();
            }
        }
    }
}
