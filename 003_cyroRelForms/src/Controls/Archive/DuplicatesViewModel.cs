/*
 * Builds a tree of suggested archive folders from the documents found as duplicates, and records
 * which of three choices the user made. Initialize stores the current document, the target and the
 * non-null duplicates, and sets the result to Skip. OnLoaded then runs LoadFolders on the thread
 * pool. LoadFolders groups the duplicates by folder, fetches each folder's tree item and adds a
 * scored suggestion to the Duplicates tree on the UI thread. The _closed flag, set by OnUnloaded
 * or Dispose, stops that loop between folders, while the three commands set Result and call
 * CloseWindowAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Tree;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;
using Serilog;

namespace cyroRel.Forms.Controls.Archive
{
    public class DuplicatesViewModel : ViewModelBase, IDisposable
    {
        public DuplicatesViewModel()
        {
            // The tree provider is rooted at DefaultTreeProvider.AllSitesItemUri and gets its own
            // new cache for each view model.
            var treeProvider = new DefaultTreeProvider(DefaultTreeProvider.AllSitesItemUri, new DefaultTreeProvider.Cache());
            var helper = new AdvancedTreeViewModelHelper();
            Duplicates = new AdvancedTreeViewModel("Duplicates", helper, treeProvider);
            Duplicates.InitializeWithSuggestionTargets(false);
            Duplicates.NodeSelectedEvent += Duplicates_NodeSelectedEvent;
            // The tree's loading event drives only the child flag, so IsLoading stays true while
            // either the tree or the folder loop is busy.
            Duplicates.IsLoadingEvent += (_, isLoading) => UpdateIsLoading(childsAreLoading: isLoading);

            Button_OK = new DelegateCommand(ButtonOkExecute);
            // The Cancel button maps to the Skip result, not Abort.
            Button_Cancel = new DelegateCommand(ButtonSkipExecute);
            Button_Abort = new DelegateCommand(ButtonAbortExecute);
        }

        public DuplicatesWindow WindowReference { get; set; }

        /// <summary>
        /// Set only by Initialize, and LoadFolders reads it, so Initialize must run before
        /// OnLoaded.
        /// </summary>
        public SearchResultItem[] Items { get; private set; }

        /// <summary>
        /// Initialize defaults this to Skip, so a window closed without any button reports Skip.
        /// </summary>
        public DuplicatesWindow.Result Result { get; private set; }

        public AdvancedTreeViewModel Duplicates { get; }

        public string CurrentDocument
        {
            get => _currentDocument;
            private set => SetProperty(ref _currentDocument, value);
        }

        public BreadcrumbData Target
        {
            get => _target;
            private set => SetProperty(ref _target, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public ICommand Button_OK { get; }

        public ICommand Button_Cancel { get; }

        public ICommand Button_Abort { get; }

        private static readonly ILogger _log = Log.ForContext<DuplicatesViewModel>();

        private readonly Lazy<IDuplicateDocumentsLocator> _ddLocator = new Lazy<IDuplicateDocumentsLocator>(() =>
            new DuplicateDocumentsLocator(null));

        private readonly Lazy<SettingsProvider> _settingsProvider = new Lazy<SettingsProvider>(() => new SettingsProvider(Services.HierarchyProviderService.Instance.HierarchyProvider, SettingsLevel.Server, new[] { SettingsName.DuplicateDocumentsSearchPaths }));

        private string _currentDocument;

        private BreadcrumbData _target;

        /// <summary>
        /// Starts true so the view shows loading before LoadFolders has started.
        /// </summary>
        private bool _isLoading = true;

        private bool _treeIsLoading;

        private bool _childsAreLoading;

        /// <summary>
        /// Written by UI events and read by the background loop between folders; once it is true,
        /// no further suggestions are added.
        /// </summary>
        private bool _closed;

        /// <summary>
        /// Kicks off asynchronous loading of directories used as suggestion targets
        /// </summary>
        private async Task LoadFolders()
        {
            var start = System.Diagnostics.Stopwatch.StartNew();
            // These three locals are declared outside the try so the catch and finally blocks can
            // log the last folder and how far the loop got.
            var folders = new Dictionary<ItemURI, SearchResultItem[]>();
            var folder = new KeyValuePair<ItemURI, SearchResultItem[]>(null, null);
            var i = 0;

            try
            {
                DispatcherHelper.InvokeUi(() => UpdateIsLoading(true));

                _log.Information("LoadFolders Calculating folders...");

                var items = Items.Where(a => a != null).ToArray();
                var totalItems = items.Length;
                // Clearing Eid turns each document URI into a folder key, and GroupBy collects the
                // documents whose keys compare equal, giving one entry per folder.
                folders = items.Select(a => new { doc = a, folder = new ItemURI(a.ItemUri) { Eid = null } }).GroupBy(k => k.folder, v => v.doc).ToDictionary(k => k.Key, v => v.ToArray());

                _log.Information("LoadFolders Loading {FoldersCount} folders... (after {After})", folders.Count, start.Elapsed);

                // The loop variable is the outer i, so after the loop it equals folders.Count only
                // when every folder was visited.
                for (i = 0; i < folders.Count; i++)
                {
                    folder = folders.ElementAt(i);

                    var treeItem = await _hierarchyProvider.TreeItem_GetWithLinksAsync(folder.Key);
                    // A failed lookup is logged and skipped, but it still counts toward i, so the
                    // run can still be logged as done.
                    if (treeItem.IsFailure)
                    {
                        _log.Error(treeItem.Exception, "{Time} Error loading TreeItem for folder {FolderKey} (after {After})", start.Elapsed, folder.Key, start.Elapsed);
                        continue;
                    }

                    // Checked after the await, so a folder whose lookup finishes after the window
                    // closed is not added.
                    if (_closed)
                        break;

                    var names = folder.Value.Select(a => a.Title).ToArray();
                    // Percentage of all duplicates that sit in this folder, e.g. 1 of 8 gives
                    // 12.5, which rounds to even as 12, and 3 of 8 gives 37.5, which becomes 38.
                    double score = 100d * names.Length / totalItems;
                    // Built from the folder's first document; its Parent is then used as the
                    // folder's own breadcrumb.
                    var breadcrumb = BreadcrumbData.New(folder.Value.FirstOrDefault()?.Breadcrumb, folder.Value.FirstOrDefault()?.ItemUri);

                    var target = new ArchiveSuggestionTarget
                    {
                        CategoryName = "Duplicates",
                        Reason = string.Join(Environment.NewLine, names),
                        RelativeScore = Convert.ToInt32(Math.Round(score, 0, MidpointRounding.ToEven)),
                        Breadcrumb = breadcrumb.Parent,
                        ItemUri = folder.Key,
                        TreeItem = treeItem.Result
                    };
                    // Duplicates.Add is marshalled to the UI thread because this loop runs on a
                    // thread-pool task.
                    DispatcherHelper.InvokeUi(() => Duplicates.Add(new[] { target }, true));
                }
            }
            catch (Exception e)
            {
                // Any exception ends the whole loop; folder.Key is still null if it happened
                // before the first folder.
                _log.Error(e, "Error loading TreeItems. ItemUri={FolderKey} (after {After})", folder.Key, start.Elapsed);
            }
            finally
            {
                start.Stop();

                // Clears only the tree flag; the child flag from the tree's own event may keep
                // IsLoading true.
                DispatcherHelper.InvokeUi(() => UpdateIsLoading(false));

                // A break on close or an exception leaves i below folders.Count, which is logged
                // as canceled.
                if (i == folders.Count)
                    _log.Information("LoadFolders Loading done after {Count} items! (after {After})", i, start.Elapsed);
                else
                    _log.Information("LoadFolders Loading canceled after {Count} of {FoldersCount} items! (after {After})", i, folders.Count, start.Elapsed);
            }
        }

        private void Duplicates_NodeSelectedEvent(object advancedTreeViewModel, IAdvancedTreeViewNode node) { }

        public Action CloseWindowAction { get; set; }

        private void ButtonOkExecute()
        {
            Result = DuplicatesWindow.Result.Archive;
            CloseWindow();
        }

        private void ButtonSkipExecute()
        {
            Result = DuplicatesWindow.Result.Skip;
            CloseWindow();
        }

        private void ButtonAbortExecute()
        {
            Result = DuplicatesWindow.Result.Abort;
            CloseWindow();
        }

        private void CloseWindow()
        {
            // If no action was set, the commands change Result but leave the window open.
            CloseWindowAction?.Invoke();
        }

        /// <summary>
        /// A null argument leaves that flag unchanged, so each caller updates only its own source.
        /// </summary>
        private void UpdateIsLoading(bool? treeIsLoading = null, bool? childsAreLoading = null)
        {
            if (treeIsLoading != null)
                _treeIsLoading = treeIsLoading.Value;
            if (childsAreLoading != null)
                _childsAreLoading = childsAreLoading.Value;

            IsLoading = _treeIsLoading || _childsAreLoading;
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The task is not awaited; LoadFolders catches and logs its own exceptions.
            var _ = Task.Run(LoadFolders).ConfigureAwait(false);
        }

        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Only raises the flag; a lookup already being awaited still completes before the loop
            // sees it.
            _closed = true;
        }

        public void Dispose()
        {
            _closed = true;
        }

        public void Initialize(string currentDocument, BreadcrumbData target, SearchResultItem[] duplicateItems)
        {
            CurrentDocument = currentDocument;
            Target = target;

            // A null array becomes empty, and null entries are dropped.
            Items = duplicateItems?.Where(a => a != null)?.ToArray() ?? Array.Empty<SearchResultItem>();
            Result = DuplicatesWindow.Result.Skip;
        }
    }
}
