/*
 * View model behind the sync status window. It shares the App's list of SyncListItem rows and
 * counts the files in processing with atomic counters that ChangedSyncHandler raises and lowers.
 * It builds the window title and tooltip from Worker state and LastSync. Row buttons pass a path
 * relative to the local mirror root, which is opened in Explorer, handed to App.Sync_SyncFile on a
 * pool thread, or deleted after confirmation with its row dropped through the App.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using Serilog;

namespace cyroRel.Sync
{
    public class SyncStatusListViewModel : BindableBase
    {
        internal static readonly ILogger log = Log.ForContext<SyncStatusListViewModel>();

        private readonly App _app;

        private Worker Worker
        {
            get { return Worker.Instance; }
        }

        private DateTime _lastSync = DateTime.Now;
        private int _processingCount = 0;
        private bool _syncRunning;

        /// <summary>
        /// Marked obsolete with error set, so code can't compile a call to it; it only fills sample
        /// rows plus fixed counter and time values.
        /// </summary>
        [Obsolete("Design time constructor", true)]
        public SyncStatusListViewModel()
        {
            SyncListItems = new SyncListItemsCollection<SyncListItem>
                {
                    new SyncListItem {Name = "newItem.txt", Status = SyncStatus.New, SyncMessage = "new!"},
                    new SyncListItem {Name = "syncedItem.doc", Status = SyncStatus.Synced, SyncMessage = "synced!"},
                    new SyncListItem {Name = "syncingItem.exe", Status = SyncStatus.Syncing, Exception = new Exception("syncing1")},
                    new SyncListItem {Name = "conflictItem.pdf", Status = SyncStatus.Conflict, Exception = new Exception("conflict1")},
                    new SyncListItem {Name = "errorItem.txt", Status = SyncStatus.Error, Exception = new Exception("error1")},
                    new SyncListItem {Name = "queuedItem.txt", Status = SyncStatus.Queued, SyncMessage = "queued..."}
                };
            _lastSync = new DateTime(2022, 1, 2, 3, 4, 5);
            _processingCount = 42;
        }

        /// <summary>
        /// Stores the passed collection itself, so rows the App adds or removes show up here; the
        /// ref parameter is only read, never reassigned.
        /// </summary>
        public SyncStatusListViewModel(ref SyncListItemsCollection<SyncListItem> list, App app)
        {
            _syncListItems = list;
            _app = app;
        }

        /// <summary>
        /// Read without Interlocked. The methods below change the count atomically, so overlapping
        /// increments from several threads aren't lost, and each one raises the change so the view
        /// re-reads it.
        /// </summary>
        public int ProcessingCount
        {
            get { return _processingCount; }
        }

        public void ProcessingCountInc()
        {
            Interlocked.Increment(ref _processingCount);
            RaisePropertyChanged("ProcessingCount");
        }

        public void ProcessingCountDec()
        {
            Interlocked.Decrement(ref _processingCount);
            RaisePropertyChanged("ProcessingCount");
        }

        /// <summary>
        /// Forces the count to 0 whatever Inc or Dec calls are still outstanding.
        /// </summary>
        public void ProcessingCountReset()
        {
            Interlocked.Exchange(ref _processingCount, value: 0);
            RaisePropertyChanged("ProcessingCount");
        }

        public DateTime LastSync
        {
            get { return _lastSync; }
            // Notifies WindowTitleTooltip, the member built from this value, rather than LastSync
            // itself.
            set
            {
                _lastSync = value;
                RaisePropertyChanged("WindowTitleTooltip");
            }
        }

        public bool SyncRunning
        {
            get { return _syncRunning; }
            // Setting it makes the view re-read WindowTitle, which picks up the current offline
            // state and environment.
            set
            {
                _syncRunning = value;
                RaisePropertyChanged("WindowTitle");
            }
        }

        private SyncListItemsCollection<SyncListItem> _syncListItems;

        public SyncListItemsCollection<SyncListItem> SyncListItems
        {
            get { return _syncListItems; }
            set
            {
                SetProperty(ref _syncListItems, value);
            }
        }

        public string WindowTitle
        {
            get
            {
                // Online or offline message followed by a space and the environment description,
                // unless the environment's name is default in any letter case. An environment
                // named Test with description Test system gives the online message plus " Test
                // system", while Default gives the message and a trailing space.
                return $"{(this.Worker.IsOffline ? Localization.Sync_OfflineMessage : Localization.Sync_OnlineMessage)} {(this.Worker.HierarchyProvider.Configuration.CurrentEnvironment.Name.ToLowerInvariant() != "default" ? this.Worker.HierarchyProvider.Configuration.CurrentEnvironment.Description : string.Empty)}";
            }
        }
        public string WindowTitleTooltip
        {
            get
            {
                // When LastSync comes from DateTime.Now, as in CheckSync, its Kind is Local and
                // ToLocalTime leaves it unchanged.
                return string.Format(Localization.Sync_SyncedTimeMessage, LastSync.ToLocalTime());
            }
        }
        public string ToggleSyncButtonContent
        {
            get
            {
                // Reads the static ChangedSyncHandler.IsAlive on each get, so the text matches the
                // watcher thread only at the moment the binding re-reads it.
                return ChangedSyncHandler.IsAlive ? Localization.Sync_StopSync : Localization.Sync_StartSync;
            }
        }

        public ICommand BtnOpenFile
        {
            get
            {
                // The command parameter is converted with ToString, so it must not be null.
                return new DelegateCommand<object>(param =>
                {
                    OpenFile(param.ToString());
                });
            }
        }
        /// <summary>
        /// A name without a drive letter is taken as relative, with forward slashes turned to
        /// backslashes. For example, "a/b.txt" becomes C:\cyroRel\a\b.txt. Names shorter than three
        /// characters make Substring throw.
        /// </summary>
        private void OpenFile(string filename)
        {
            if (filename.Substring(1, 2) != @":\")
            {
                filename = @"C:\cyroRel\" + filename.Replace("/", @"\");
            }

            ProcessHelper.StartExplorer(filename);
        }

        public ICommand BtnSyncFile
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    SyncFile(param.ToString());
                });
            }
        }
        private void SyncFile(string path)
        {
            var filename = Path.GetFileName(path);
            // Path.Combine returns a rooted path as it is, so a path with a drive letter ignores
            // the mirror root, while a\b.txt is placed under it.
            var fullPath = Path.Combine(Worker.LocalMirrorRoot, path);

            try
            {
                // Runs the sync on a thread-pool thread so the UI thread isn't held while the App
                // syncs the file.
                System.Threading.Tasks.Task.Run(() => ((App)System.Windows.Application.Current).Sync_SyncFile(fullPath));
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Localization.Sync_Error_DeleteFile, filename), "cyroRel", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
                log.Error(exception, "SyncFile failed, path={Path}", path);
            }
        }

        public ICommand BtnDeleteFile
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    DeleteFile(param.ToString());
                });
            }
        }
        private void DeleteFile(string path)
        {
            var filename = Path.GetFileName(path);
            // Asks first, with No as the default button; nothing is deleted unless the user picks
            // Yes.
            if (System.Windows.Forms.MessageBox.Show(string.Format(Localization.Sync_Question_DeleteFile, filename), "cyroRel", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button2, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly) == System.Windows.Forms.DialogResult.Yes)
            {
                try
                {
                    // The file is deleted before its row is removed, so if File.Delete throws, the
                    // row stays and an error box is shown.
                    File.Delete(Path.Combine(Worker.LocalMirrorRoot, path));
                    _app.RemoveSyncListItem(path);
                }
                catch (Exception exception)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format(Localization.Sync_Error_DeleteFile, filename), "cyroRel", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
                    log.Error(exception, "DeleteFile failed, path={Path}", path);
                }
            }
        }
    }
}
