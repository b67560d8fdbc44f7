using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;

namespace Nornenia.Utils
{
    /// <summary>
    /// Collects the events of one burst of file-system changes and raises them together as one
    /// DelayedChange call, after delayMs has passed since the first event of the burst.
    /// </summary>
    public class DelayedFileSystemWatcher : IDisposable
    {

        #region private data
        
        private FileSystemWatcher fileSystemWatcher;
        private object lockObj = new object();
        private bool changeThreadActive = false;
        /// <summary>
        /// Milliseconds to wait after the first event of a burst before firing; the constructor
        /// overwrites this default.
        /// </summary>
        private int delayMs = 1000;
        /// <summary>
        /// Guarded by lockObj; the worker thread swaps in a new list once it has fired, so each
        /// batch is handed out exactly once.
        /// </summary>
        private List<FileSystemEventArgs> listOfChanges = new List<FileSystemEventArgs>();

        #endregion

        #region c'tor and IDispose impl

        /// <summary>
        /// Initializes a new instance of the <see cref="DelayedFileSystemWatcher"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="delayMs">how much to wait for additional changes before firing CHANGED event.</param>
        public DelayedFileSystemWatcher(String path, string filter, int delayMs)
        {
            this.delayMs = delayMs;
            this.fileSystemWatcher = new FileSystemWatcher(path, filter);
            // Changed, Created and Deleted share one handler, and Renamed is routed to the same
            // queue, so subscribers receive every kind of event in one array.
            this.fileSystemWatcher.Changed += new System.IO.FileSystemEventHandler(this.PluginwatcherChanged);
            this.fileSystemWatcher.Created += new System.IO.FileSystemEventHandler(this.PluginwatcherChanged);
            this.fileSystemWatcher.Deleted += new System.IO.FileSystemEventHandler(this.PluginwatcherChanged);
            this.fileSystemWatcher.Renamed += new RenamedEventHandler(this.PluginwatcherRenamed);
         }

        #endregion

        #region implementing FileSystemWatcher interface

        /// <summary>
        /// Events only arrive once this is set to true; the constructor leaves the inner watcher in
        /// its default state.
        /// </summary>
        public bool EnableRaisingEvents
        {
            set { fileSystemWatcher.EnableRaisingEvents = value; }
            get { return fileSystemWatcher.EnableRaisingEvents; }
        }
        public string Filter
        {
            set { fileSystemWatcher.Filter = value; }
            get { return fileSystemWatcher.Filter; }
        }
        public bool IncludeSubdirectories
        {
            set { fileSystemWatcher.IncludeSubdirectories = value; }
            get { return fileSystemWatcher.IncludeSubdirectories; }
        }
        public NotifyFilters NotifyFilter
        {
            set { fileSystemWatcher.NotifyFilter = value; }
            get { return fileSystemWatcher.NotifyFilter; }
        }
        public String Path
        {
            set { fileSystemWatcher.Path = value; }
            get { return fileSystemWatcher.Path; }
        }

        #endregion

        #region our public interface

        /// <summary>
        /// Unlike the System.IO delegate of the same name, this one carries the whole batch as an
        /// array, in arrival order.
        /// </summary>
        public delegate void FileSystemEventHandler(object sender, FileSystemEventArgs[] e);

        public event FileSystemEventHandler DelayedChange;

        #endregion


        /// <summary>
        /// The fileSystemWatcher fires "renamed events" very often.
        /// We do not care, instead we process:  "change or created" instead.
        /// </summary>
        private void PluginwatcherRenamed(object sender, RenamedEventArgs e)
        {
            // RenamedEventArgs derives from FileSystemEventArgs, so it is queued as it is, and
            // subscribers can cast back to read the old name.
            DoAsyncChangeNotify(e);
        }

        private void PluginwatcherChanged(object sender, FileSystemEventArgs e)
        {
            DoAsyncChangeNotify(e);
        }


        /// <summary>
        /// thread, the purpose of which is to wait until all outstanding change events
        /// are delivered, then do one change notify event.
        /// </summary>
        private void AsyncChangeNotify_Thread(object arg)
        {
            // The sleep runs outside the lock so that the watcher callbacks can keep adding events
            // during the wait.
            Thread.Sleep(delayMs);
            lock (lockObj)
            {
 
                // The handler runs while lockObj is held, so a slow subscriber blocks the watcher
                // callbacks until it returns.
                if (DelayedChange != null) // check if handler is still attached.
                {
                    DelayedChange(this, listOfChanges.ToArray());
                }
                // A fresh list is used instead of Clear because the array already handed to
                // subscribers must not change under them.
                listOfChanges = new List<FileSystemEventArgs>();
                // Cleared under the same lock as the list swap, so the next event always starts a
                // new thread and is never lost between batches.
                changeThreadActive = false;
              }
        }

        /// <summary>
        /// Called when a change event is detected from fileSystemWatcher.
        /// This will spawn an extra thread - if one isn't already running.
        /// </summary>
        private void DoAsyncChangeNotify(FileSystemEventArgs evt)
            {
            lock (lockObj)
                {
                    // The flag is set inside the lock, so concurrent callbacks cannot start a
                    // second worker for the same burst.
                    if (!changeThreadActive) // only have at most 1 changeThread
                    {
                        changeThreadActive = true;
                        Thread newThread = new Thread(AsyncChangeNotify_Thread);
                        newThread.Start();
                    }
                    if (listOfChanges == null)
                    {
                        listOfChanges = new List<FileSystemEventArgs>();
                    }
                    listOfChanges.Add(evt);
                 
                }
            }

        #region IDisposable impl
        /// <summary>
        /// Only the inner watcher is released; a worker that is already sleeping still wakes up and
        /// fires its batch.
        /// </summary>
        public void Dispose()
        {
            if (fileSystemWatcher != null)
            {
                fileSystemWatcher.Dispose();
                fileSystemWatcher = null;
            }
        }

        #endregion
    }
}
