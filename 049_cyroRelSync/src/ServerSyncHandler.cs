/*
 * Pulls server-side changes into a local mirror on a repeating timer. Start creates one static
 * timer whose ticks run serverSyncTimer_Elapsed synchronously. Each pass first runs
 * SyncOfflineFolders and then scans LocalWatchRoot for ".remote" metadata sidecars, downloading
 * newer server versions or deleting files removed on the server. SyncOfflineFolders reads the
 * offline items from the client settings and walks each item's hierarchy through
 * CheckMirrorFolder, CheckPath and the recursive GetChanges, downloading changed documents within
 * a free-space check and a size quota. Progress goes out through UpdateSyncListEvent and the view
 * model's processing counter, reentry is blocked by flags, and Stop cancels through cancelToken,
 * which SyncOfflineFolders replaces when it finishes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.Forms.Converters;
using cyroRel.Resources;
using cyroRel.Shell.Common.Metadata;
using cyroRel.Shell.Common.Sync;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

// ReSharper disable InconsistentlySynchronizedField

namespace cyroRel.Sync
{
    /// <summary>
    /// ServerSync happens here
    /// </summary>
    internal class ServerSyncHandler
    {
        /// <summary>
        /// A simple logger
        /// </summary>
        internal static readonly Serilog.ILogger log = Serilog.Log.ForContext<ServerSyncHandler>();

        /// <summary>
        /// Just a monitor
        /// </summary>
        public static bool serverSyncTimerRunning = false;

        /// <summary>
        /// Static and shared by all instances: Start creates it on first use and later calls reuse
        /// it, so the Elapsed handler is attached only once.
        /// </summary>
        private static System.Timers.Timer serverSyncTimer;

        /// <summary>
        /// Set by Stop and read in the finally block of serverSyncTimer_Elapsed, so a pass that is
        /// running when Stop is called does not turn the timer back on.
        /// </summary>
        private static bool serverSyncStopped;

        /// <summary>
        /// Is the offline sync running?
        /// </summary>
        public bool syncOfflineRunning;

        /// <summary>
        /// Receives the ProcessingCountInc/Dec pairs and the LastSync time from both sync passes.
        /// </summary>
        private SyncStatusListViewModel _syncListViewModel;

        /// <summary>
        /// Event to hook up to</summary>
        /// <remarks>Redesign codeanlysis</remarks>
        public event EventHandler<SyncListItem> UpdateSyncListEvent;

        /// <summary>
        /// Fire the Event</summary>
        /// <param name="e">Item to fire</param>
        /// <remarks>Redesign codeanalysis</remarks>
        public void FireUpdateSyncListEvent(SyncListItem e)
        {
            // The delegate is copied to a local so that a subscriber leaving between the null
            // check and the call cannot turn the call into a null invocation.
            EventHandler<SyncListItem> handler = UpdateSyncListEvent;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// event to hook up when a File Sync (server to local) is wanted</summary>
        /// <remarks> Redesign this code</remarks>
        public event EventHandler<string> SyncFileEvent;

        /// <summary>
        /// Fire the Sync file event</summary>
        /// <param name="filename">Parameter for event</param>
        /// <remarks>Redesign style suggestions</remarks>
        public void FireSyncFileEvent(string filename)
        {
            // Same copy-then-check pattern; raised for a local file when Syncer reports it should
            // be synced from the mirror, and the scan does not touch that file further.
            EventHandler<string> handler = SyncFileEvent;
            if (handler != null)
                handler(this, filename);
        }

        /// <summary>
        /// The Size in bytes of all files residing in the current LocalMirrorRoot Directory
        /// </summary>
        public long LocalMirrorDiskUsage = -1;

        /// <summary>
        /// Sums the byte lengths of the files directly in sourceDir, then adds the subdirectories
        /// in parallel. Each worker keeps a thread-local subtotal that is merged into size with
        /// Interlocked.Add in the final delegate. Example: 10 bytes of top-level files plus
        /// subfolders of 100 and 50 bytes gives 160.
        /// </summary>
        private static long DirSize(string sourceDir, bool recurse = true)
        {
            long size = 0;
            string[] fileEntries = Directory.GetFiles(sourceDir);
            foreach (string fileName in fileEntries)
                Interlocked.Add(ref size, new FileInfo(fileName).Length);
            if (recurse)
            {
                string[] subdirEntries = Directory.GetDirectories(sourceDir);
                // Arguments are the range over subdirEntries, the per-thread seed 0L, the body
                // returning the updated subtotal, and the merge step that runs once per worker.
                Parallel.For(
                    0, subdirEntries.Length,
                    () => 0L,
                    (i, loop, subtotal) =>
                    {
                        // Directories flagged as reparse points (junctions, symbolic links) are
                        // neither counted nor entered, which also keeps a link back to a parent
                        // from recursing endlessly.
                        if ((File.GetAttributes(subdirEntries[i]) & FileAttributes.ReparsePoint) !=
                            FileAttributes.ReparsePoint)
                        {
                            subtotal += DirSize(subdirEntries[i]);
                            return subtotal;
                        }

                        return 0;
                    },
                    x => Interlocked.Add(ref size, x));
            }

            return size;
        }

        /// <summary>
        /// Used only to turn byte counts into readable strings for log messages.
        /// </summary>
        private readonly cyroRel.Forms.Converters.FileSizeConverter fileSizeConverter = new FileSizeConverter();

        /// <summary>
        /// Stop cancels it; SyncOfflineFolders checks it before each offline item and GetChanges
        /// checks it before each folder and document. SyncOfflineFolders swaps in a new source in
        /// its finally, so a cancellation affects only the run it interrupted.
        /// </summary>
        public CancellationTokenSource cancelToken = new CancellationTokenSource();

        /// <summary>
        /// Only stores the view model; nothing runs until Start is called.
        /// </summary>
        public ServerSyncHandler(SyncStatusListViewModel syncListViewModel)
        {
            _syncListViewModel = syncListViewModel;
        }

        /// <summary>
        /// Creates the timer when none exists and schedules the first tick one second out. The
        /// Elapsed finally then switches to the configured interval. The handler blocks the timer
        /// thread through AsyncHelpers.RunSync until the whole async pass has finished.
        /// </summary>
        public void Start()
        {
            log.Debug("Start() called");
            // ShellSyncInterval is in seconds, and a value of 10 or less leaves server sync off.
            // Example: 30 gives a first tick after 1 s and then one pass every 30 s, counted from
            // the end of each pass because the timer is disabled while a pass runs.
            if (Worker.ShellSyncInterval > 10)
            {
                if (serverSyncTimer == null)
                {
                    serverSyncTimer = new System.Timers.Timer();
                    serverSyncTimer.AutoReset = true;
                    serverSyncTimer.Elapsed +=
                        new System.Timers.ElapsedEventHandler(
                            (s, e) => AsyncHelpers.RunSync(() => serverSyncTimer_Elapsed(s, e)));
                }

                serverSyncTimer.Interval = 1000;
                // Cleared before Start so that a pass following an earlier Stop re-enables the
                // timer again.
                serverSyncStopped = false;
                serverSyncTimer.Start();
            }

            log.Debug("Start() finished");
        }

        /// <summary>
        /// Cancels any running offline sync, marks the handler stopped so the Elapsed finally
        /// leaves the timer off, then stops it. If Start never created the timer, nothing happens
        /// and the token is not cancelled.
        /// </summary>
        public void Stop()
        {
            log.Debug("Stop() called");
            if (serverSyncTimer != null)
            {
                cancelToken.Cancel();
                serverSyncStopped = true;
                serverSyncTimer.Stop();
            }

            log.Debug("Stop() finished");
        }

        /// <summary>
        /// Collects the files matching search_pattern in dir and, when recursive is set, in every
        /// subfolder depth-first. A folder whose files or subfolders cannot be listed adds nothing
        /// instead of aborting the whole search. Results list a folder's own files before those of
        /// its subfolders.
        /// </summary>
        private string[] GetFilesFrom(string dir, string search_pattern, bool recursive)
        {
            List<string> filesFound = new List<string>();

            var foundFiles = new string[0];

            try
            {
                foundFiles = Directory.GetFiles(dir, search_pattern, SearchOption.TopDirectoryOnly);
            }
            catch
            {
            }

            // If the listing above threw, foundFiles is still the empty array, so nothing is added
            // for this folder.
            filesFound.AddRange(foundFiles);

            if (recursive)
            {
                string[] subDirs = new string[0];
                try
                {
                    // Every subfolder is entered when recursing; the pattern filters files only.
                    subDirs = Directory.GetDirectories(dir, "*", SearchOption.TopDirectoryOnly);
                }
                catch
                {
                }

                // Each subfolder is searched with the same pattern and flag, and its results are
                // appended in turn.
                for (int i = 0; i < subDirs.Length; i++)
                {
                    filesFound.AddRange(GetFilesFrom(subDirs[i], search_pattern, recursive));
                }
            }

            return filesFound.ToArray();
        }

        /// <summary>
        /// One sync pass. It returns at once if a pass is already running or the worker is offline.
        /// Otherwise it runs the offline folder sync and then checks every non-empty ".remote"
        /// sidecar under LocalWatchRoot against the server document. Errors on one file are
        /// reported and the scan goes on to the next.
        /// </summary>
        public async Task serverSyncTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Static flag, so overlapping ticks are dropped across all instances, not just this
            // one.
            if (serverSyncTimerRunning)
            {
                return;
            }

            // Returns before the timer is disabled, so with AutoReset on it keeps firing at its
            // current interval and retries while offline.
            if (Worker.IsOffline)
            {
                return;
            }

            try
            {
                serverSyncTimerRunning = true;

                // The timer is disabled for the whole pass so a long sync cannot queue further
                // ticks; the finally block re-enables it with the configured interval unless Stop
                // was called.
                serverSyncTimer.Enabled = false;

                // Matched by ProcessingCountDec in the finally block, so the counter stays
                // balanced on every path past this point.
                _syncListViewModel.ProcessingCountInc();

                // Has its own offline, reentry, session and settings guards and may return without
                // doing anything; the watch-root scan below runs either way.
                await SyncOfflineFolders();

                List<string> searchRemoteFiles = new List<string>();
                // With no watch root configured the list stays empty and the loop below does
                // nothing.
                if (!string.IsNullOrEmpty(Worker.LocalWatchRoot))
                {
                    searchRemoteFiles.AddRange(GetFilesFrom(Worker.LocalWatchRoot, "*.remote", true));
                }

                log.Information("Checking for Server changes in LocalWatchRoot={LocalWatchRoot}",
                    Worker.LocalWatchRoot);
                foreach (string remoteFile in searchRemoteFiles)
                {
                    FileInfo remotefi = new FileInfo(remoteFile);
                    // An empty sidecar carries no metadata to deserialize, so its file is left
                    // alone.
                    if (remotefi.Length == 0)
                    {
                        continue;
                    }

                    // string.Replace removes each occurrence of ".remote" in the path, not only
                    // the suffix. Example: "C:\w\a.txt.remote" becomes "C:\w\a.txt".
                    string localFile = remoteFile.Replace(".remote", string.Empty);

                    // A sidecar whose matching file no longer exists is ignored.
                    if (!File.Exists(localFile))
                    {
                        continue;
                    }

                    // Sidecars that belong to folders are skipped; only files are compared with
                    // the server.
                    if (File.GetAttributes(localFile).HasFlag(FileAttributes.Directory))
                    {
                        continue;
                    }

                    try
                    {
                        // When Syncer reports the file should be synced from the mirror, it is
                        // handed to SyncFileEvent subscribers and no server comparison is made for
                        // it.
                        if (Syncer.ShouldSyncFileFromMirror(localFile))
                        {
                            FireSyncFileEvent(localFile);
                            continue;
                        }

                        // The sidecar holds the environment, item URI and version recorded when
                        // the file was last synced.
                        DocumentMetadata mirrorMetadata =
                            DocumentMetadata.DeSerializeObject<DocumentMetadata>(remoteFile);

                        // Files recorded under a different environment than the current
                        // configuration are skipped. A null EnvironmentName throws here and is
                        // handled by the per-file catch below.
                        if (!mirrorMetadata.EnvironmentName.Equals(
                                Worker.HierarchyProvider.Configuration.EnvironmentName))
                        {
                            continue;
                        }

                        ItemURI itemUri = new ItemURI(mirrorMetadata.ItemUri);
                        HierarchyDocument serverdoc = null;

                        // The server is asked only when the URI carries an Eid. Without one, or
                        // when the lookup fails or returns null, serverdoc stays null and the file
                        // is left unchanged.
                        if (itemUri.HasEid)
                        {
                            var r1 = await Worker.HierarchyProvider.Document_GetByItemUriAsync(
                                mirrorMetadata.ItemUri);
                            if (r1.IsSuccess)
                            {
                                if (r1.Result != null)
                                {
                                    serverdoc = r1.Result;
                                }
                            }
                        }

                        if (serverdoc != null)
                        {
                            // A document deleted on the server removes the local mirror file.
                            if (serverdoc.Deleted)
                            {
                                log.Information("File Deleted, removing local {File}", localFile);
                                Syncer.DeleteMirrorFile(localFile);
                            }
                            else if (serverdoc.Version > mirrorMetadata.Version)
                            {
                                // Only a strictly higher server version triggers an update. If the
                                // sidecar and the file have different last-write times, the file
                                // is treated as changed locally and skipped, so local edits are
                                // not overwritten.
                                log.Information("File {File} has a newer version on server", localFile);

                                // Check if file was modified
                                if (File.GetLastWriteTime(remoteFile) != File.GetLastWriteTime(localFile))
                                {
                                    //..skip file
                                    continue;
                                }

                                // Syncing is reported before the download and Synced after the
                                // metadata is written, so listeners see the file in progress for
                                // the whole transfer.
                                FireUpdateSyncListEvent(new SyncListItem()
                                {
                                    Name = localFile,
                                    Status = SyncStatus.Syncing,
                                    SyncMessage =
                                        string.Format(Localization.Sync_StatusSyncing,
                                            Path.GetFileName(localFile)),
                                });

                                // The sidecar metadata is rewritten only after the download
                                // returns; if DownloadFile throws, the old version number stays
                                // and the next pass tries again.
                                Worker.DownloadFile(localFile, serverdoc.ItemUri);
                                Syncer.MarkFileSynced(localFile, new DocumentMetadata(serverdoc));
                                FireUpdateSyncListEvent(new SyncListItem()
                                {
                                    Name = localFile,
                                    Status = SyncStatus.Synced,
                                    SyncMessage = string.Format(Localization.Sync_StatusSynced, DateTime.Now.ToLocalTime()),
                                });
                            }
                        }

                        serverdoc = null;
                    }
                    catch (Exception x)
                    {
                        // Per-file failures are logged and shown as Error entries, and the loop
                        // continues with the next sidecar.
                        log.Error(x, "serverSyncTimer_Elapsed failed on file " + localFile + " => " + x.Message);
                        FireUpdateSyncListEvent(new SyncListItem()
                        {
                            Name = localFile,
                            Status = SyncStatus.Error,
                            Exception = x,
                            SyncMessage = Localization.Sync_StatusError,
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                // Reached for failures outside the per-file try, such as an exception from
                // SyncOfflineFolders or from building the list of sidecars; the rest of the pass
                // is skipped.
                log.Error(exc, "serverSyncTimer_Elapsed error " + exc.Message);
            }
            finally
            {
                // The finally block always runs, so the processing counter is balanced and the
                // timer restarts even after an error, unless Stop was called.
                _syncListViewModel.LastSync = DateTime.Now;
                _syncListViewModel.ProcessingCountDec();
                // Seconds to milliseconds. Example: ShellSyncInterval 30 gives 30000 ms. The first
                // tick's one-second interval is replaced here after the first pass.
                serverSyncTimer.Interval = Worker.ShellSyncInterval * 1000;
                // Enabled only if Stop has not been called during the pass.
                serverSyncTimer.Enabled = !serverSyncStopped;
                serverSyncTimerRunning = false;
            }
        }

        /// <summary>
        /// Finds the drive whose root name starts the path, ignoring case, and checks that free
        /// space is at least a tenth of the total. Example: 50 GB free of 500 GB gives 0.1, which
        /// passes. A path matching no drive root, such as a UNC path, returns false and so blocks
        /// the download.
        /// </summary>
        private bool DiskHasTenPercentFree(string sourceDir)
        {
            DriveInfo curDrive = DriveInfo.GetDrives()
                .SingleOrDefault(d => sourceDir.StartsWith(d.Name, StringComparison.InvariantCultureIgnoreCase));
            if (curDrive != null)
            {
                return curDrive.TotalFreeSpace / (double)curDrive.TotalSize >= 0.1;
            }

            return false;
        }


        /// <summary>
        /// Syncs every offline item from the client settings into the local mirror. Each item is
        /// marked Syncing on the server, resolved to a display breadcrumb and a mirror path, walked
        /// with CheckMirrorFolder and GetChanges, and then stored as Synced or Error with a new
        /// LastSync.
        /// </summary>
        public async Task SyncOfflineFolders()
        {
            // Returns quietly when offline or when another offline run is in progress.
            if (Worker.IsOffline)
            {
                return;
            }

            if (syncOfflineRunning)
            {
                return;
            }

            // Returns when the process session id is 1 or lower and the configuration's
            // IgnoreTerminalSession option is set.
            if (Process.GetCurrentProcess().SessionId <= 1 && Worker.HierarchyProvider.Configuration.IgnoreTerminalSession)
            {
                log.Information("Remote Session detected, Offline sync disabled!");
                return;
            }

            log.Information("Checking Server changes for Offline Folders");

            var settingResult =
                await Worker.HierarchyProvider.Setting_GetClientSettingsAsync();
            // A failed call, missing client settings, or an empty offline list ends the run before
            // the running flag or the processing counter are touched.
            if (settingResult.IsFailure ||
                settingResult.Result.ClientSettings == null ||
                settingResult.Result.ClientSettings.OfflineItems == null ||
                settingResult.Result.ClientSettings.OfflineItems.Count == 0)
            {
                return;
            }

            // The flag is set only after the settings call succeeds, so a failed call leaves it
            // unset; the finally block below clears it again even if the run throws.
            syncOfflineRunning = true;
            // Copied so the loop works on its own list, separate from the settings object.
            var offlineItems = new List<OfflineItem>(settingResult.Result.ClientSettings.OfflineItems);
            // Balanced by ProcessingCountDec in the finally block.
            _syncListViewModel.ProcessingCountInc();
            try
            {

            // The full mirror size is measured once per run. GetChanges then adjusts this figure
            // by each document's FileSize on download or deletion, so the quota check does not
            // rescan the disk.
            LocalMirrorDiskUsage = DirSize(Worker.LocalMirrorRoot);
            // The level check avoids formatting the size string when Information logging is off.
            if (log.IsEnabled(Serilog.Events.LogEventLevel.Information))
            {
                log.Information("LocalMirrorRoot Size: {DirSize}",
                    new object[] { fileSizeConverter.Convert(LocalMirrorDiskUsage, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture) });
            }

            // MailIDs holds the ".lnk" shortcuts that GetChanges creates for mailbox documents,
            // named after their archive id.
            if (!Directory.Exists(Path.Combine(Worker.LocalMirrorRoot, "MailIDs")))
            {
                Directory.CreateDirectory(Path.Combine(Worker.LocalMirrorRoot, "MailIDs"));
            }

            foreach (var item in offlineItems)
            {
                // Checked before each item; a cancelled run stops here and the finally block
                // installs a fresh token.
                if (cancelToken.IsCancellationRequested || cancelToken.IsCancellationRequested)
                {
                    break;
                }

                // Each item has its own try, so an unexpected failure on one item is logged and
                // the next item still runs.
                try
                {
                    var treeItemResult = await Forms.Services.HierarchyProviderService.Instance.HierarchyProvider.TreeItem_GetWithLinksAsync(item.ItemUri);
                    // Items that cannot be read or are deleted on the server are skipped without
                    // updating their stored status.
                    if (treeItemResult.IsFailure || treeItemResult.Result == null || treeItemResult.Result.Deleted)
                    {
                        continue;
                    }

                    // Any failure or exception while reading the stored status falls back to a new
                    // status with LastSync null. GetChanges treats null as "everything changed"
                    // and does a full sync.
                    OfflineItemStatus status = null;
                    try
                    {
                        var statusResult =
                            await Forms.Services.HierarchyProviderService.Instance.HierarchyProvider.Settings_GetOfflineStatus(item.ID);
                        if (statusResult.IsSuccess && statusResult.Result != null)
                        {
                            status = statusResult.Result;
                        }
                    }
                    catch
                    {
                        status = null;
                    }

                    if (status == null)
                    {
                        status = new OfflineItemStatus()
                        {
                            ID = item.ID,
                            LastSync = null,
                            SyncStatus = SyncStatus.New,
                        };
                    }

                    // The Syncing state is written to the server before any work starts.
                    status.SyncStatus = SyncStatus.Syncing;
                    await Forms.Services.HierarchyProviderService.Instance.HierarchyProvider.Settings_SetOfflineStatus(
                        item.ID, status);

                    var bc = string.Empty;
                    // The breadcrumb becomes the Name on every list event for this item; the item
                    // is skipped when none can be obtained.
                    var breadcumbResult = await Worker.HierarchyProvider.BreadCrumb_GetAsync(item.ItemUri);
                    if (breadcumbResult.IsFailure || string.IsNullOrEmpty(breadcumbResult.Result))
                    {
                        log.Error("Failed to get the Breadcrumb for item={Item}", item);
                        continue;
                    }

                    bc = breadcumbResult.Result;

                    var path = string.Empty;
                    // Passing null as the root yields a path relative to the mirror root whose
                    // first segment is the site's WebDav name.
                    var pathOnDiskResult =
                        await Worker.HierarchyProvider.ShellExtension_GetPathOnDiskFromItemUriAsync(null, item.ItemUri);
                    if (pathOnDiskResult.IsFailure || string.IsNullOrEmpty(pathOnDiskResult.Result))
                    {
                        log.Error("Failed to get the Path for item={Item}", item);
                        continue;
                    }

                    path = pathOnDiskResult.Result;
                    
                    
                    // The site type comes from the path's first segment. Example:
                    // "Site\Folder\Sub" looks up "Site". An unknown site leaves NotSet, which
                    // GetChanges handles like any non-mailbox site.
                    var sitetype = HierarchySiteType.NotSet;
                    var pathSplit = path.Split('\\');
                    var siteItem = Worker.HierarchyProvider.GetSiteItemsSync().ByWebDavName(pathSplit[0]);
                    if (siteItem != null)
                    {
                        sitetype = siteItem.SiteType;
                    }

                    // Made absolute under LocalMirrorRoot; CheckMirrorFolder relies on the path
                    // starting with that root.
                    path = Path.Combine(Worker.LocalMirrorRoot, path);

                    FireUpdateSyncListEvent(new SyncListItem()
                    {
                        Name = bc, 
                        Status = SyncStatus.Syncing,
                        SyncMessage = String.Format(Localization.Sync_StatusSyncing, Path.GetFileName(path)),
                    });

                    try
                    {
                        // Taken before the walk. Server changes made during the pass then have a
                        // ModifiedDate at or after this time and are picked up by the next run's
                        // ">=" comparisons.
                        var passStart = DateTime.Now.ToLocalTime();
                        // Creates or updates every mirror folder from the root down to this item
                        // before its contents are compared.
                        await CheckMirrorFolder(item.ItemUri, path);

                        // Passes the stored LastSync as the cutoff; only folders and documents
                        // modified since then, or absent locally, are refreshed.
                        var allOK = await GetChanges(item.ItemUri, sitetype, status.LastSync, bc);
                        // LastSync advances even when GetChanges returned false. It does not
                        // advance when CheckMirrorFolder or GetChanges throws, because control
                        // jumps to the catch.
                        status.LastSync = passStart;

                        if (allOK)
                        {
                            FireUpdateSyncListEvent(new SyncListItem()
                            {
                                Name = bc,
                                Status = SyncStatus.Synced,
                                SyncMessage = String.Format(Localization.Sync_StatusSynced, DateTime.Now.ToLocalTime()),
                            });
                            
                            status.SyncStatus = SyncStatus.Synced;
                        }
                        else
                        {
                            FireUpdateSyncListEvent(new SyncListItem()
                            {
                                Name = bc, 
                                Status = SyncStatus.Error,
                                Exception = new Exception("Not everything was sync'ed."),
                                SyncMessage = Localization.Sync_StatusError,
                            });

                            status.SyncStatus = SyncStatus.Error;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A TaskCanceledException thrown by GetChanges after Stop also lands here
                        // and marks the item as Error.
                        log.Error(ex, "While exporting item={Item} to path={Path}", item, path);
                        FireUpdateSyncListEvent(new SyncListItem()
                        {
                            Name = bc,
                            Status = SyncStatus.Error,
                            Exception = ex,
                            SyncMessage = Localization.Sync_StatusError,
                        });

                        status.SyncStatus = SyncStatus.Error;
                    }

                    // The final status is stored after every item, whichever branch ran above.
                    await Forms.Services.HierarchyProviderService.Instance.HierarchyProvider.Settings_SetOfflineStatus(
                        item.ID, status);
                    status = null;
                }
                catch (Exception exc)
                {
                    log.Error(exc, "While looping offlineItems!");
                }
            }

            }
            finally
            {
                // Runs even if DirSize or the loop throws. It replaces cancelToken so the next run
                // does not start already cancelled, and clears the running flag.
                _syncListViewModel.ProcessingCountDec();
                _syncListViewModel.LastSync = DateTime.Now;
                cancelToken = new CancellationTokenSource();
                syncOfflineRunning = false;
            }
        }

        /// <summary>
        /// Recursive walk of one hierarchy level. On the top call (elem null) the element itself is
        /// fetched and placed first, so its own documents are processed too. Each live child folder
        /// is checked, recursed into, and then has its documents deleted, left alone or downloaded.
        /// Returns false if any part failed; cancellation throws TaskCanceledException.
        /// </summary>
        private async Task<bool> GetChanges(string itemUri, HierarchySiteType siteType, DateTime? sinceWhen, string statusId, HierarchyElement elem = null)
        {
            var childResult = await Worker.HierarchyProvider.Element_GetChildsWithLinksAsync(itemUri);
            if (childResult.IsFailure || childResult.Result == null)
            {
                // If the children cannot be listed, nothing at this level is processed and the
                // call reports failure.
                return false;
            }

            var folders = new List<HierarchyElement>(childResult.Result);
            if (elem == null)
            {
                var result = await Worker.HierarchyProvider.Element_GetAsync(itemUri);
                if (result.IsFailure || result.Result == null)
                {
                    return false;
                }

                // Only on the top call. Recursive calls pass the folder as elem because the parent
                // loop has already handled that folder's documents.
                folders.Insert(0, result.Result);
            }

            log.Debug("Found {Count} folders under {ItemUri}", folders.Count, itemUri);
            bool resultSuccess = true;
            foreach (var folder in folders)
            {
                // Null or server-deleted entries are skipped entirely, including their subfolders
                // and documents.
                if (folder != null && !folder.Deleted)
                {
                    if (cancelToken.IsCancellationRequested || cancelToken.IsCancellationRequested)
                    {
                        // Throwing rather than returning aborts the whole item up the recursion,
                        // into the catch in SyncOfflineFolders.
                        throw new TaskCanceledException();
                    }

                    FireUpdateSyncListEvent(new SyncListItem()
                    {
                        Name = statusId,
                        Status = SyncStatus.Syncing,
                        SyncMessage = string.Format("{0}", folder.WebDavName),
                    });

                    var pathResult =
                        await Worker.HierarchyProvider.ShellExtension_GetPathOnDiskFromItemUriAsync(
                            Worker.LocalMirrorRoot, folder.ItemUri);
                    // Without a mirror path the folder, its subfolders and its documents are
                    // skipped after an Error entry is reported.
                    if (pathResult.IsFailure || string.IsNullOrEmpty(pathResult.Result))
                    {
                        FireUpdateSyncListEvent(new SyncListItem()
                        {
                            Name = statusId, 
                            Status = SyncStatus.Error,
                            Exception = pathResult.Exception,
                            SyncMessage = string.Format("{0}", folder.WebDavName),
                        });
                        continue;
                    }

                    var path = pathResult.Result;
                    log.Debug("Checking folder {Name} at {Path} uri={Uri}", folder.WebDavName, path,
                        folder.ItemUri);

                    // CheckPath runs when the folder is absent locally, when this is a full sync,
                    // or when the folder changed at or after the cutoff. Example: cutoff 10:00,
                    // folder modified 09:59 and already on disk, so it is skipped.
                    if (!Directory.Exists(path) || !sinceWhen.HasValue || folder.ModifiedDate >= sinceWhen.Value)
                    {
                        await CheckPath(folder.ItemUri, path, folder);
                    }

                    // Subfolders are processed before this folder's documents. A failing subtree
                    // sets the result to false, but the loop carries on.
                    if (folder.HasAnyChild)
                    {
                        var subResult = await GetChanges(folder.ItemUri, siteType, sinceWhen, statusId, folder);
                        if (!subResult)
                        {
                            resultSuccess = false;
                        }
                    }

                    List<HierarchyDocument> docs = new List<HierarchyDocument>();
                    // Mailbox sites list their documents through a separate call, and the results
                    // are converted to HierarchyDocument so the loop below treats both kinds the
                    // same way.
                    if (siteType == HierarchySiteType.MailBox)
                    {
                        var mailDocsResult = await Worker.HierarchyProvider.Document_GetMailBoxDocumentsAsync(folder.ItemUri);
                        if (mailDocsResult.IsFailure || mailDocsResult.Result == null)
                        {
                            resultSuccess = false;
                        }
                        else
                        {
                            docs.AddRange(mailDocsResult.Result.Select(mail => DocumentMetadata.ConvertMailBoxDocumentToHierarchyDocument(mail)));
                        }
                    }
                    else
                    {
                        var docsResult = await Worker.HierarchyProvider.Document_GetWithLinksAsync(folder.ItemUri);
                        if (docsResult.IsFailure || docsResult.Result == null)
                        {
                            resultSuccess = false;
                        }
                        else
                        {
                            docs.AddRange(docsResult.Result);
                        }
                    }

                    log.Debug("Found {Count} documents under {Uri}", docs.Count, folder.WebDavName);
                    // One-based counter shown as progress. Example: "Inbox 3 / 20" for the third
                    // of twenty documents.
                    int curProcessed = 1;
                    foreach (var doc in docs)
                    {
                        if (doc != null)
                        {
                            if (cancelToken.IsCancellationRequested || cancelToken.IsCancellationRequested)
                            {
                                throw new TaskCanceledException();
                            }

                            FireUpdateSyncListEvent(new SyncListItem()
                            {
                                Name = statusId,
                                Status = SyncStatus.Syncing,
                                SyncMessage =
                                    string.Format("{0} {1} / {2}", folder.WebDavName, curProcessed++, docs.Count),
                            });

                            // The path returned by CreateValidMirrorPath replaces the plain
                            // combination and is used for every file operation below.
                            string filepath = Path.Combine(path, doc.WebDavName);
                            filepath = Worker.CreateValidMirrorPath(filepath, doc.ItemUri, new ElementMetadata(folder, 99)); //99 == force longname activation
                            log.Debug("Checking {Name} at {Path} uri={Uri}", doc.WebDavName, filepath, doc.ItemUri);

                            // A server-deleted document removes the local file and lowers the
                            // usage estimate by the server-reported size.
                            if (doc.Deleted)
                            {
                                //remove file from local mirror
                                log.Information("File Deleted, removing local {Path}", filepath);
                                Syncer.DeleteMirrorFile(filepath);
                                LocalMirrorDiskUsage -= doc.FileSize;
                            }
                            else if (Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(filepath))
                            {
                                //..there is a wish to upload this file
                                log.Information("Needs to be uploaded {Path}, skipping update", filepath);
                            }
                            else if (!File.Exists(filepath) || !sinceWhen.HasValue || doc.ModifiedDate >= sinceWhen.Value)
                            {
                                // Reached only when the file is absent locally, this is a full
                                // sync, or the document changed at or after the cutoff. The
                                // download happens only when ShouldSyncFileToMirror allows it.
                                try
                                {
                                    //Check for that no local synced - or modified file is pending overwrite and will be lost
                                    if (Syncer.ShouldSyncFileToMirror(filepath, false))
                                    {
                                        // The free-space check comes first. On failure, return
                                        // false ends this GetChanges call with its remaining
                                        // documents. A parent call records the false and goes on
                                        // with its other folders. No ".ignore" file exists yet, so
                                        // nothing is left behind.
                                        log.Information("SyncOfflineFile filepath={Path}", filepath);

                                        //..verify disk size - there seems to be a problem writing on the disk if there is less than 10% free space - just create the file and nothing is written to disk.
                                        if (!DiskHasTenPercentFree(filepath))
                                        {
                                            FireUpdateSyncListEvent(new SyncListItem(){
                                                Name = doc.WebDavName, 
                                                Status = SyncStatus.Error, 
                                                Exception = new Exception("Disk has less than 10% free."),
                                                SyncMessage = Localization.Sync_StatusStorageLimit,
                                            });
                                            log.Information("SyncOfflineFile Disk has less than 10% free space");
                                            return false;
                                        }
                                        
                                        //..verify maximum size of this particular file - if there is a limit of offline content set
                                        long maximumAllowedSize = Worker.Offline_DiskUsageLimit;
                                        // The limit is in megabytes, and zero or less means no
                                        // limit. Example: limit 100 gives 104857600 bytes; a usage
                                        // of 100000000 plus a 5000000-byte file is over, so this
                                        // document is skipped and the next one is tried.
                                        if (maximumAllowedSize > 0 && LocalMirrorDiskUsage + doc.FileSize > maximumAllowedSize * 1024 * 1024)
                                        {
                                            FireUpdateSyncListEvent(new SyncListItem()
                                            {
                                                Name = doc.WebDavName,
                                                Status = SyncStatus.Error,
                                                Exception = new Exception("Reached offline limit."),
                                                SyncMessage = Localization.Sync_StatusStorageLimit,
                                            });
                                            if (log.IsEnabled(Serilog.Events.LogEventLevel.Information))
                                            {
                                                log.Information("SyncOfflineFile Downloading {FileSize} would exceed set limit of {MayUsage1} on already {CurrentUsage} sized mirror",
                                                    fileSizeConverter.Convert(doc.FileSize, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture),
                                                    fileSizeConverter.Convert(maximumAllowedSize * 1024 * 1024, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture),
                                                    fileSizeConverter.Convert(LocalMirrorDiskUsage, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture));
                                            }
                                            resultSuccess = false;
                                            continue; //..with next file
                                            //..download not possible - but continue syncing other Folders!
                                        }
                                        
                                        //..Create the Mirror Folder
                                        Syncer.CreateMirrorFolder(Path.GetDirectoryName(filepath));
                                        
                                        //..Create .ignore.file
                                        File.Create(filepath + ".ignore").Close();
                                        
                                        //..to download
                                        var downloadResult = await Worker.HierarchyProvider.Document_DownloadAsync(doc.ItemUri, filepath);
                                        // A "filepath.ignore" file is created just before this
                                        // download and deleted after it. An empty result string
                                        // counts as a failure, and any partly written file is
                                        // removed before the Error entry is reported.
                                        if (downloadResult.IsFailure || string.IsNullOrEmpty(downloadResult.Result))
                                        {
                                            log.Error("Could not download file for itemUri={Uri} to filepath={Path}", doc.ItemUri, filepath);
                                            if (File.Exists(filepath))
                                            {
                                                try
                                                {
                                                    File.Delete(filepath);
                                                }
                                                catch (Exception ex2)
                                                {
                                                    log.Error(ex2, "Could not delete the original File after an Exception. filepath={FilePath}", filepath);
                                                }
                                            }

                                            FireUpdateSyncListEvent(new SyncListItem()
                                            {
                                                Name = doc.WebDavName,
                                                Status = SyncStatus.Error,
                                                Exception = downloadResult.Exception,
                                                SyncMessage = Localization.Sync_StatusError,
                                            });
                                            resultSuccess = false;
                                        }
                                        else
                                        {
                                            // The running usage estimate grows by the
                                            // server-reported size, so later quota checks in this
                                            // run include the file.
                                            LocalMirrorDiskUsage += doc.FileSize;
                                            try
                                            {
                                                // The archive-id shortcut is created only for
                                                // mailbox sites and only when MarkFileSynced returns
                                                // true.
                                                if (Syncer.MarkFileSynced(filepath, new DocumentMetadata(doc), true) && siteType == HierarchySiteType.MailBox)
                                                {
                                                    // The "as string" cast yields null for a missing or
                                                    // non-string value, and then no shortcut is made.
                                                    var archiveId = doc[DocumentField.ARCHIVEID] as string;
                                                    log.Debug("SiteType={SiteType}, ArchiveID={ArchiveId}", siteType, archiveId);
                                                    if (!string.IsNullOrEmpty(archiveId))
                                                    {
                                                        // Example: archive id "A1" gives MailIDs\~A1.lnk,
                                                        // pointing at the downloaded file.
                                                        CreateLinkShortcut(Path.Combine(Worker.LocalMirrorRoot, "MailIDs", "~" + archiveId + ".lnk"), filepath);
                                                    }
                                                }
                                            }
                                            catch (Exception exc)
                                            {
                                                log.Error(exc, "Error to mark the file as synced for filepath={FilePath}", filepath);
                                                // The cleanup removes the downloaded file, its
                                                // sidecar and the ".ignore" file. The continue then
                                                // skips the ".ignore" deletion that follows.
                                                CleanUpAndSetStatusAfterException(filepath, exc);
                                                resultSuccess = false;
                                                continue;
                                            }
                                        }
                                        
                                        //..Remove Ignore file
                                        File.Delete(filepath + ".ignore");
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // Any other failure in this document's handling triggers the
                                    // same cleanup, and the loop moves on to the next document.
                                    log.Error(exc, "Error while trying to update itemUri={Uri} at filepath={Path}", doc.ItemUri, filepath);
                                    CleanUpAndSetStatusAfterException(filepath, exc);
                                    resultSuccess = false;
                                }
                            }
                        }
                    }
                }
            }

            return resultSuccess;
        }

        /// <summary>
        /// Removes the ".remote" sidecar, the file itself and its ".ignore" marker, each in its own
        /// try so one failed delete does not stop the others. Then it reports the file as Error.
        /// File.Delete does not throw for a file that does not exist.
        /// </summary>
        private void CleanUpAndSetStatusAfterException(string filepath, Exception ex)
        {
            try
            {
                File.Delete(filepath + ".remote");
            }
            catch (Exception ex2)
            {
                log.Error(ex2,
                    "Could not delete .remote File after an Exception. filepath={Path}", filepath);
            }

            try
            {
                File.Delete(filepath);
            }
            catch (Exception ex2)
            {
                log.Error(ex2,
                    "Could not delete the original File after an Exception. filepath={Path}", filepath);
            }

            try
            {
                File.Delete(filepath + ".ignore");
            }
            catch (Exception ex2)
            {
                log.Error(ex2, "Could not delete .ignore File after an Exception. filepath={Path}",
                    filepath);
            }

            FireUpdateSyncListEvent(
                new SyncListItem()
                {
                    Name = filepath,
                    Status = SyncStatus.Error,
                    Exception = ex,
                    SyncMessage = Localization.Sync_StatusError,
                });
        }

        /// <summary>
        /// Any existing shortcut at linkPath is deleted first, so the new one points at the latest
        /// download.
        /// </summary>
        private void CreateLinkShortcut(string linkPath, string targetFile)
        {
            log.Debug("creating link from {LinkPath} to {TargetFile}", linkPath, targetFile);
            if (File.Exists(linkPath))
            {
                File.Delete(linkPath);
            }

            ShellHelper.Instance.CreateLinkShortcut(linkPath, targetFile);
        }

        /// <summary>
        /// Checks every folder from the mirror root down to path, building the item URI one level
        /// at a time to match each folder. Callers await it, so its exceptions reach the caller's
        /// catch.
        /// </summary>
        private async Task CheckMirrorFolder(string uri, string path)
        {
            // Splits the part of the path below the root into folder names. Example: root "C:\M",
            // path "C:\M\Site\A\B" gives ["Site", "A", "B"]. The URI starts with the hierarchy id
            // only, and one hierarchy level is added after each folder is checked, so C:\M\Site is
            // checked with no levels and C:\M\Site\A with one.
            var extraParts = path.Substring(Worker.LocalMirrorRoot.Length + 1).Split('\\');
            var curPath = Worker.LocalMirrorRoot;
            var itemUri = new ItemURI(uri);
            var curUri = new ItemURI(itemUri.HierarchyID);
            for (int i = 0; i < extraParts.Length; i++)
            {
                curPath = Path.Combine(curPath, extraParts[i]);
                await CheckPath((string)curUri, curPath);
                // When the path has more segments than the URI has levels, the remaining folders
                // are checked with the deepest URI built so far.
                if (i < itemUri.Hierarchy.Levels.Count)
                {
                    curUri.Hierarchy.AddChild(itemUri.Hierarchy.Levels[i].LevelId,
                        itemUri.Hierarchy.Levels[i].PrimaryKeys);
                }
            }
        }

        /// <summary>
        /// lvl is the folder's depth below the mirror root. Example: "\Site\A" splits into ["",
        /// "Site", "A"], giving lvl 2; "\Site" gives lvl 1. Deeper folders are fetched when no
        /// element is given. A failed lookup returns false, and a server-deleted folder is removed
        /// locally and returns false.
        /// </summary>
        private async Task<bool> CheckPath(string uri, string path, HierarchyElement elem = null)
        {
            int lvl = path.Substring(Worker.LocalMirrorRoot.Length).Split('\\').Length - 1;
            if (lvl > 1)
            {
                if (elem == null)
                {
                    var elementResult = await Worker.HierarchyProvider.Element_GetAsync(uri);
                    if (elementResult.IsFailure || elementResult.Result == null)
                    {
                        log.Error(elementResult.Exception, "Cannot get hierarchy itemUri {Uri}", uri);
                        return false;
                    }

                    elem = elementResult.Result;
                }

                if (elem != null && elem.Deleted)
                {
                    //directory was deleted in server - > delete in local
                    log.Information("Folder Deleted, removing local {Path}", path);
                    Syncer.DeleteMirrorFolder(path);
                    return false;
                }
            }

            // A site-level folder that is absent locally is created from the site item found by
            // hierarchy id; with no matching site item nothing is created.
            if (!Directory.Exists(path) && lvl <= 1)
            {
                var itemUri = new ItemURI(uri);
                var siteItem = Worker.HierarchyProvider.GetSiteItemsSync().ByHierarchyId(itemUri.HierarchyID);
                if (siteItem != null)
                {
                    Syncer.CreateMirrorFolder(path, new ElementMetadata(siteItem));
                }
            }

            // Whenever an element is known, the folder is created or refreshed with that element's
            // metadata and depth.
            if (elem != null)
            {
                Syncer.CreateMirrorFolder(path, new ElementMetadata(elem, lvl));
            }

            return true;
        }

        /// <summary>
        /// Every access reads Worker.Instance again, so members always see the current singleton.
        /// </summary>
        private Worker Worker => Worker.Instance;
    }
}
