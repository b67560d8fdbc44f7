/*
 * Dialog for a file whose local copy conflicts with the server document. It binds to itself to
 * show both sets of metadata and records the user's choice in ConflictResultIsUploadLocal, which
 * stays null if the window closes without a pick. It also opens the server document's history.
 * When an external comparer is set in the user settings, it downloads the server version and
 * compares it with the local file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.Forms.Controls.DocHistory;
using cyroRel.Common.WPF;
using cyroRel.Shell.Common;
using cyroRel.Shell.Common.Metadata;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Sync
{
    public partial class ConflictWindow : Window
    {
        protected string localFilePath;
        protected HierarchyDocument remoteDoc;
        private readonly SettingsProvider _settingsProvider;

        private Worker Worker
        {
            get { return Worker.Instance; }
        }

        public IDocumentMetadata LocalMetadata { get; set; }
        public IDocumentMetadata RemoteMetadata { get; set; }

        public bool? ConflictResultIsUploadLocal { get; private set; }

        public ConflictWindow(string localFilePath, IDocumentMetadata local, HierarchyDocument remote)
        {
            this.localFilePath = localFilePath;

            LocalMetadata = local;
            // Remote metadata is built from the server document, and then its Author is replaced
            // by the document's ModifiedName.
            RemoteMetadata = new DocumentMetadata(remote);
            RemoteMetadata.Author = remote.ModifiedName;

            remoteDoc = remote;

            ConflictResultIsUploadLocal = null;

            // Loads only the comparer path and its parameter at user level; IsCompareEnabled needs
            // both to be non-empty.
            _settingsProvider = new SettingsProvider(Worker.HierarchyProvider, SettingsLevel.User,
                new[] { SettingsName.FileComparerPath, SettingsName.FileComparerParam });

            DataContext = this; // set after providers and variables initialized
            InitializeComponent();
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 means upload the local file; any other index, including -1 when the
            // selection is cleared, gives false.
            if ((sender as ListBox).SelectedIndex == 0)
            {
                ConflictResultIsUploadLocal = true;
            }
            else
            {
                ConflictResultIsUploadLocal = false;
            }

            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return true.
            DialogResult = true;

            Close();
        }

        public bool IsCompareEnabled
        {
            get
            {
                return !string.IsNullOrEmpty(_settingsProvider[SettingsName.FileComparerPath])
                       && !string.IsNullOrEmpty(_settingsProvider[SettingsName.FileComparerParam]);
            }
        }

        public ICommand Button_History
        {
            get { return new DelegateCommand(() => { IPCHandler.StartDocHistory(remoteDoc); }); }
        }

        public ICommand Button_Compare
        {
            get
            {
                // Downloads the server version into a new folder under the cache folder, named by
                // a GUID in N format (32 hex digits, no hyphens), as remote_ plus the WebDavName.
                // RunSync blocks the UI thread until the download ends. A failed result leaves
                // only the local path, and an exception clears the list, so the comparer runs only
                // with exactly two files.
                return new DelegateCommand(() =>
                {
                    var files = new List<string> { localFilePath };
                    try
                    {
                        var tmpDir = Path.Combine(Worker.HierarchyProvider.Configuration.CacheFolder, Guid.NewGuid().ToString("N"));
                        var targetFile = Path.Combine(tmpDir, "remote_" + remoteDoc.WebDavName);
                        var result = AsyncHelpers.RunSync(() => Worker.HierarchyProvider.Document_DownloadAsync(remoteDoc.ItemUri, targetFile));
                        if (result.IsSuccess)
                        {
                            files.Add(result.Result);
                        }
                    }
                    catch (Exception)
                    {
                        files.Clear();
                    }

                    if (files.Count > 1)
                    {
                        DocumentHistoryViewModel.CompareFiles(this, files);
                    }
                });
            }
        }
    }
}
