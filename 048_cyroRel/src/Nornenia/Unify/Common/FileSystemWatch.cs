/*
 * Watches a directory tree for file changes and hands them to consumers as a queue of FileEvent
 * items, combining bursts of events on the same path. Watcher callbacks and AddAllFiles put each
 * event into a per-path dictionary, where a newer event for the same path replaces the older one
 * and resets its time. A timer wakes ten times per combine period and moves every entry that has
 * stayed unchanged for a full period into the blocking Changes queue. Consumers read from that
 * queue with Take or TryTake, and any event they reject goes back into the dictionary. Dispose or
 * Close pushes a null item into the queue so that blocked readers wake up.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Serilog;

namespace Nornenia.Unify.Common
{
    public class FileSystemWatch : IDisposable
    {
        /// <summary>
        /// Ready events that have passed the combine period. A null item here is the shutdown
        /// marker added by Dispose.
        /// </summary>
        private readonly BlockingCollection<FileEvent> changes = new BlockingCollection<FileEvent>();
        /// <summary>
        /// Optional predicate checked before any event is stored. It gets the full path and change
        /// type, and false drops the event.
        /// </summary>
        private readonly Func<string, WatcherChangeTypes, bool> filterFunction;
        private readonly TimeSpan combinePeriod;
        private FileSystemWatcher fsw = new FileSystemWatcher();

        private static readonly ILogger _log = Log.ForContext<FileSystemWatch>();

        public class FileEvent
        {
            public string File {  get; set; }
            public WatcherChangeTypes ChangeType { get; set; }
            public string OldFile { get; set; }
            public DateTime Time { get; set; }
        }

        /// <summary>
        /// Events still waiting out the combine period, keyed by full path, so each path holds at
        /// most one pending event.
        /// </summary>
        private readonly ConcurrentDictionary<string, FileEvent> fileEventsDict = new ConcurrentDictionary<string, FileEvent>();

        public FileSystemWatch(string path, string filter, WatcherChangeTypes watcherChangeTypes = WatcherChangeTypes.All, NotifyFilters notifyFilters = NotifyFilters.FileName | NotifyFilters.LastWrite, Func<string, WatcherChangeTypes, bool> optionalFilterFunction = null, TimeSpan? combinePeriodForChanges = null, CancellationToken? cancellationToken = null)
        {
            fsw = new FileSystemWatcher(path, filter);

            // The timer period comes from this value: the default of 5 seconds gives a 500 ms
            // tick.
            combinePeriod = combinePeriodForChanges ?? TimeSpan.FromSeconds(5);
            if (watcherChangeTypes.HasFlag(WatcherChangeTypes.Renamed))
                fsw.Renamed += new RenamedEventHandler(Fsw_Renamed);

            if (watcherChangeTypes.HasFlag(WatcherChangeTypes.Changed))
                fsw.Changed += new FileSystemEventHandler(Fsw_Other);
            if (watcherChangeTypes.HasFlag(WatcherChangeTypes.Created))
                fsw.Created += new FileSystemEventHandler(Fsw_Other);
            if (watcherChangeTypes.HasFlag(WatcherChangeTypes.Deleted))
                fsw.Deleted += new FileSystemEventHandler(Fsw_Other);

            // Subdirectories are always watched, which matches the recursive scan in AddAllFiles.
            fsw.IncludeSubdirectories = true;
            fsw.NotifyFilter = notifyFilters;

            this.filterFunction = optionalFilterFunction;

            // Cancelling the token shuts the watcher down the same way Close does.
            if (cancellationToken.HasValue)
                cancellationToken.Value.Register(() => this.Close());

            fsw.EnableRaisingEvents = true;
            var period = Convert.ToInt32(combinePeriod.TotalMilliseconds / 10);
            // The state argument is not read by TimerCallback, which uses instance fields.
            timer = new Timer(this.TimerCallback, this, period, period);
        }

        /// <summary>
        /// Queues every existing file under the watched path that matches the filter, reported as
        /// Changed. With withWait the files pass through the combine dictionary, otherwise they go
        /// straight to Changes. The filter function still applies in both cases.
        /// </summary>
        public void AddAllFiles(bool withWait)
        {
            foreach (string fileName in Directory.GetFiles(fsw.Path, fsw.Filter, SearchOption.AllDirectories))
            {
                if (withWait)
                    Add(fileName, WatcherChangeTypes.Changed);
                else
                    AddImmediate(fileName, WatcherChangeTypes.Changed);
            }
        }

        /// <summary>
        /// True while events are still waiting in the combine dictionary and not yet visible to
        /// Take.
        /// </summary>
        public bool AnyFilesWaiting => !fileEventsDict.IsEmpty;

        /// <summary>
        /// Counts the null shutdown marker as well, so it can be true after Dispose.
        /// </summary>
        public bool AnyFilesReady => this.Changes.Count > 0;

        public BlockingCollection<FileEvent> Changes => changes;

        /// <summary>
        /// Reentrancy counter. A tick only does work when it raises the count to 1, so overlapping
        /// ticks return without doing anything.
        /// </summary>
        private int timerInTimer = 0;

        private void TimerCallback(object state)
        {
            if (fileEventsDict.Count == 0)
                return;

            int actual = Interlocked.Increment(ref timerInTimer);
            try
            {
                if (actual == 1)
                {
                    // Cutoff time. With a 5 s period, an event stamped at t=0 stays back on a tick
                    // at t=4.5 s (cutoff -0.5 s) and is released on the tick at t=5.5 s (cutoff
                    // 0.5 s).
                    var time = DateTime.Now.Subtract(combinePeriod);
                    foreach (var evt in fileEventsDict.Keys)
                    {
                        // Each entry is removed before it is checked, so a concurrent Add for that
                        // path simply inserts a fresh entry.
                        if (fileEventsDict.TryRemove(evt, out var filePair))
                        {
                            if (filePair.Time < time)
                            {
                                changes.Add(filePair);
                            }
                            else
                            {
                                //return it to dictionary at the new place
                                fileEventsDict.AddOrUpdate(evt, filePair, (key, old) => old);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error during watching of {Path} (TimerCallback)", fsw?.Path);
            }
            finally
            {
                Interlocked.Decrement(ref timerInTimer);
            }
        }

        /// <summary>
        /// Blocks until an event arrives. A rejected event is sent back through Add, which restamps
        /// it, so it returns no sooner than one combine period later. The loop stops and returns
        /// null when it reaches the shutdown marker.
        /// </summary>
        public FileEvent Take(CancellationToken cancellationToken, Func<FileEvent, bool> testForTake)
        {
            FileEvent file = changes.Take(cancellationToken);

            if (testForTake != null)
            {
                while (file != null)
                {
                    try
                    {
                        if (testForTake(file))
                        {
                            return file;
                        }
                        else
                        {
                            this.Add(file.File, file.ChangeType, file.OldFile);
                            file = changes.Take(cancellationToken);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Unable to return a file to the caller: {File}", file?.File);
                        throw;
                    }
                }
            }
            return file;
        }

        /// <summary>
        /// Returns false when no item arrives within the timeout, including after a rejected item.
        /// When it reaches the shutdown marker it returns true with eventItem set to null.
        /// </summary>
        public bool TryTake(out FileEvent eventItem, CancellationToken cancellationToken, Func<FileEvent, bool> testForTake, int millisecondTimeout = 0)
        {
            if (!changes.TryTake(out eventItem, millisecondTimeout, cancellationToken))
                return false;

            if (testForTake != null)
            {
                while (eventItem != null)
                {
                    try
                    {
                        if (testForTake(eventItem))
                            return true;

                        this.Add(eventItem.File, eventItem.ChangeType, eventItem.OldFile);
                        if (!changes.TryTake(out eventItem, millisecondTimeout, cancellationToken))
                            return false;                        
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Unable to return a file to the caller: {File}", eventItem?.File);
                        throw;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Plain blocking read with no predicate. It can return the null shutdown marker.
        /// </summary>
        public FileEvent Take(CancellationToken cancellationToken)
        {
            return changes.Take(cancellationToken);
        }


        /// <summary>
        /// Same re-queue loop as the cancellable overload, but blocks with no way to cancel.
        /// </summary>
        public FileEvent Take(Func<FileEvent, bool> testForTake = null)
        {
            FileEvent file = changes.Take();

            if (testForTake != null)
            {
                while (file != null)
                {
                    try
                    {
                        if (testForTake(file))
                            return file;

                        this.Add(file.File, file.ChangeType, file.OldFile);
                        file = changes.Take();
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Unable to return a file to the caller: {File}", file?.File);
                        throw;
                    }
                }
            }
            return file;
        }

        /// <summary>
        /// With no filter every event passes. An exception in the filter is logged and the event is
        /// dropped.
        /// </summary>
        private bool ExecuteFilter(string file, WatcherChangeTypes changeType)
        {
            if (filterFunction != null)
            {
                try
                {
                    if (filterFunction(file, changeType))
                    {
                        _log.Debug("ExecuteFilter: ADD   file {File} -> {ChangeType}", file, changeType);
                        return true;
                    }
                    else
                    {
                        _log.Debug("ExecuteFilter: SKIP  file {File} -> {ChangeType}", file, changeType);
                        return false;
                    }
                }
                catch (Exception e)
                {
                    if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                    {
                        _log.Debug("ExecuteFilter: ERROR file {File} -> {ChangeType}", file, changeType);
                    }
                    _log.Error(e, "Error in the filter method for the file {File}. It will be skipped!", file);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Bypasses the combine dictionary, so the event can be read at once.
        /// </summary>
        private void AddImmediate(string file, WatcherChangeTypes changeType, string oldFile = null)
        {
            if (file == null)
                return;

            if (!ExecuteFilter(file, changeType))
                return;

            var evt = new FileEvent
            {
                File = file,
                ChangeType = changeType,
                OldFile = oldFile,
                Time = DateTime.Now
            };

            changes.Add(evt);
        }

        private void Add(string file, WatcherChangeTypes changeType, string oldFile = null)
        {
            if (file == null)
                return;

            if (!ExecuteFilter(file, changeType))
                return;

            var evt = new FileEvent
            {
                File = file,
                ChangeType = changeType,
                OldFile = oldFile,
                Time = DateTime.Now
            };

            // The newest event for a path replaces the older one, including its change type and
            // OldFile, and restarts its wait.
            fileEventsDict.AddOrUpdate(file, evt, (key, old) => evt);
        }

        private void Fsw_Other(object sender, FileSystemEventArgs e)
        {
            Add(e.FullPath, e.ChangeType);
        }

        /// <summary>
        /// Holding this reference lets Dispose stop the periodic TimerCallback.
        /// </summary>
        private Timer timer;

        private void Fsw_Renamed(object sender, RenamedEventArgs e)
        {
            // Renames are keyed by the new path, and the previous path is kept in OldFile.
            Add(e.FullPath, e.ChangeType, e.OldFullPath);
        }


        /// <summary>
        /// Runs the Dispose(false) path, which is also the one used on cancellation.
        /// </summary>
        public void Close()
        {
            Dispose(false);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (fsw != null)
            {
                // Events are switched off first so no new items arrive during shutdown.
                fsw.EnableRaisingEvents = false;
                // The null marker wakes a blocked Take, and the Take loops end when they receive
                // it.
                changes.Add(null);
                if (disposing)
                    fsw.Dispose();
                // After this no further items can be added to Changes, and reading from it once it
                // is empty throws InvalidOperationException.
                changes.CompleteAdding();
                fsw.Dispose();
                // Clearing the field means a repeated call skips this block but still clears the
                // dictionary and disposes the timer.
                fsw = null;
            }
            fileEventsDict.Clear();
            if (timer != null)
                timer.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
