/*
 * Loads and holds the relation graph of one document or shortcut: the documents linked to or from
 * it, those sharing its hash, and those related through an older or newer version.
 * FindAllRelations builds the root, searches its direct relations, then searches every child in
 * parallel. Only after that does it publish Documents on the UI thread. searchRelations runs the
 * searches in a fixed order and passes each hit through createAndAddVisual, which drops URIs
 * already registered in the factory's shared used-URI checker. Further commands export or print
 * the drawn diagram and create item links.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Reporting;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Utils;
using cyroRel.Utils.WPF;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using Size = System.Windows.Size;

namespace cyroRel.Forms.Controls.Related.Graph
{
    public class RelationGraphViewModel : BindableBase
    {
        /// <summary>
        /// Holds either a plain document URI or a shortcut that carries a link, and searchRelations
        /// treats the two differently.
        /// </summary>
        private readonly ItemURI _rootDocumentItemURIorShortcut;
        /// <summary>
        /// Passed as the owner to every ItemFetcher call and also supplies the Diagram that Save
        /// and Print render.
        /// </summary>
        internal readonly RelationGraphWindow _window;
        internal readonly IHierarchyProvider _hierarchyProvider;
        internal readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Provides the shared used-URI checker, the item fetcher and the relations helper that all
        /// searches use.
        /// </summary>
        private readonly cyroRel.Forms.Controls.Related.Utils.IRelatedFactory _rf;

        [Obsolete("Design data ctor", true)]
        public RelationGraphViewModel()
        {
        }
        
        private static readonly ILogger _log = Log.ForContext<RelationGraphViewModel>();

        public RelationGraphViewModel(
            ItemURI rootDocumentItemURIorShortcut,
            RelationGraphWindow win,
            IHierarchyProvider hierarchyProvider,
            IEventAggregator eventAggregator,
            cyroRel.Forms.Controls.Related.Utils.IRelatedFactory relatedFactory)
        {
            // Every dependency is required. The first null argument throws before the remaining
            // fields are set.
            _rootDocumentItemURIorShortcut = rootDocumentItemURIorShortcut ?? throw new ArgumentNullException(nameof(rootDocumentItemURIorShortcut));
            _window = win ?? throw new ArgumentNullException(nameof(win));
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _rf = relatedFactory ?? throw new ArgumentNullException(nameof(relatedFactory));
            // Loading starts out true so the view shows its busy state until FindAllRelations
            // finishes, whether it succeeds or fails.
            DocumentsLoading = true;
        }

        private ObservableCollection<HierarchyDocumentVisualWithChildren> _documents;
        public ObservableCollection<HierarchyDocumentVisualWithChildren> Documents
        {
            get { return _documents; }
            set
            {
                try
                {
                    // SetProperty returns false when the same collection is assigned again. The
                    // notification is raised anyway in that case so bindings read the collection
                    // again.
                    if (!SetProperty(ref _documents, value))
                    {
                        RaisePropertyChanged(nameof(Documents));
                    }
                }
                catch
                {
                }
            }
        }

        public System.Action RefreshDiagramLayout;

        /// <summary>
        /// The getter builds a new command on every read. The window's diagram is exported as XPS
        /// to the chosen file, with horizontal pagination in mosaic mode. Cancelling the dialog
        /// exports nothing.
        /// </summary>
        public ICommand Button_Save => new DelegateCommand(
            () =>
            {
                SaveFileDialog saveFileDlg = new SaveFileDialog();
                saveFileDlg.Filter = "XPS documents|*.xps";
                if (saveFileDlg.ShowDialog() != true)
                    return;
                Report report = new Report();
                report.ReportSettings.HorizontalPaginationMode = HorizontalPaginationMode.Mosaic;
                EmbeddedVisualReportSection reportSection2 = new EmbeddedVisualReportSection(_window.Diagram);
                report.Sections.Add(reportSection2);
                report.Export(OutputFormat.XPS, saveFileDlg.FileName);
            }
        );

        /// <summary>
        /// Uses the same report setup as Button_Save but sends the report to the printer instead of
        /// a file.
        /// </summary>
        public ICommand Button_Print => new DelegateCommand(
            () =>
            {
                Report report = new Report();
                report.ReportSettings.HorizontalPaginationMode = HorizontalPaginationMode.Mosaic;
                EmbeddedVisualReportSection reportSection2 = new EmbeddedVisualReportSection(_window.Diagram);
                report.Sections.Add(reportSection2);
                report.Print(true, false);
            }
        );

        private bool _documentsLoading = true;
        public bool DocumentsLoading
        {
            get { return _documentsLoading; }
            set { SetProperty(ref _documentsLoading, value); }
        }

        /// <summary>
        /// The root URI is registered before any search, so finding the root again, for example
        /// through its own hash, counts as a duplicate. If the root visual cannot be created the
        /// method returns early, and the finally block still clears DocumentsLoading. Example: a
        /// root with three direct relations starts three child searches at once. Each result
        /// becomes its child's Children only after all three finish, and only then is the
        /// one-element Documents collection published.
        /// </summary>
        public async Task FindAllRelations()
        {
            try
            {
                _rf.UsedItemUriChecker.AddItemUri(_rootDocumentItemURIorShortcut);
                var root = await HierarchyDocumentVisualWithChildren.Create(_rootDocumentItemURIorShortcut, RelationType.Root, this, _hierarchyProvider, _rf);
                if (root == null)
                    return;
                root.Children = await searchRelations(_rootDocumentItemURIorShortcut);
                
                // Folgende Seiten-Icons (evtl auch alle) bekommen schnellere Antwortzeit, weil wir uns vorher die Tiefe sparen. 
                var depthFirstTasks = root.Children.Select(async visual => new { visual, children = await searchRelations(visual.DocumentItemURIorShortcut) }).ToArray();
                // ConfigureAwait(false) lets the remaining code run off the UI thread, which is
                // why Documents and DocumentsLoading are set through DispatcherHelper.InvokeUi.
                // The child searches share the used-URI checker, so a document reachable from two
                // children lands under whichever search adds it first.
                await Task.WhenAll(depthFirstTasks).ContinueWith(a => a.Result.ForEach(_1 => _1.visual.Children = _1.children)).ConfigureAwait(false);
                DispatcherHelper.InvokeUi(() => Documents = new ObservableCollection<HierarchyDocumentVisualWithChildren> { root });
            }
            finally
            {
                DispatcherHelper.InvokeUi(() => DocumentsLoading = false);
            }
        }


        /// <summary>
        /// Returns the direct relations of one URI. A shortcut yields only its linked target, as a
        /// Shortcut child. Otherwise the searches run in the order from-links, to-links, hash,
        /// RelHash. Because later duplicates are rejected, a document found twice keeps the
        /// relation type of the earlier search. The result is sorted by creation date, and since
        /// OrderBy is stable, equal dates keep the search order.
        /// </summary>
        public async Task<ObservableCollection<HierarchyDocumentVisualWithChildren>> searchRelations(ItemURI documentItemURIorShortcut)
        {
            _log.Debug("searchRelations for {DocumentItemURIorShortcut}", documentItemURIorShortcut);
            List<HierarchyDocumentVisualWithChildren> result = new();
            var parentTextEid = new ItemURI(documentItemURIorShortcut).TextEid;

            if (documentItemURIorShortcut.HasLink)
            {
                ItemURI link = documentItemURIorShortcut.GetLinkedItemUri(); // Die normale Suche ist aufwändig, deshalb hier optimieren. 
                await createAndAddVisual(result, link, RelationType.Shortcut, parentTextEid);
                // keine Folge-Suchen bei Shortcuts
                return new ObservableCollection<HierarchyDocumentVisualWithChildren>(result.ToArray());
            }
            
            await addSearchFromLinks(documentItemURIorShortcut, result, parentTextEid);
            await addSearchToLinks(documentItemURIorShortcut, result, parentTextEid);
            
            // A Hash Relation exists if:
            // - A document has the same Hash as our document
            var document = await _rf.ItemFetcher.GetDocument(_window, documentItemURIorShortcut);
            // If no document is fetched, only the link results are returned, because both hash
            // searches need the document's data.
            if (document != null)
            {
                await addSearchHashRelations(documentItemURIorShortcut, result, parentTextEid, document.Hash);

                // A RelHash Relation exists if:
                // - A document has the same RelHash as some older version of our document
                // - or the same Hash as some version that is newer than what we have. 
                var element = await _rf.ItemFetcher.GetOriginalElement(_window, documentItemURIorShortcut);
                // The RelHash search needs the original element as well, so a missing element
                // skips only this last search.
                if (element != null)
                    await addSearchRelHashRelations(documentItemURIorShortcut, result, parentTextEid, document, element);
            }

            return new ObservableCollection<HierarchyDocumentVisualWithChildren>(result
                .OrderBy(i => i.HierarchyDocument.CreationDate)
                .ToArray()
            );
        }

        /// <summary>
        /// Each hit is added with the relation type that the relations helper reports. The added
        /// count covers only new URIs and is used only for the log.
        /// </summary>
        private async Task addSearchFromLinks(ItemURI documentItemURIorShortcut, List<HierarchyDocumentVisualWithChildren> result, string parentTextEid)
        {
            _log.Debug("SearchFromLinks {DocumentItemURIorShortcut}...", documentItemURIorShortcut);
            var fromLinks = await _rf.RelationsHelper.SearchFromLinks(documentItemURIorShortcut);
            _log.Debug("SearchFromLinks returned {Count} Items", fromLinks?.Count);

            var added = 0;
            foreach (var fromLink in fromLinks)
            {
                added += (await createAndAddVisual(result, fromLink.ItemURI, fromLink.RelationType, parentTextEid)) ? 1 : 0;
            }
            _log.Debug("SearchFromLinks added {Added} items to result.", added);
        }
        
        private async Task addSearchToLinks(ItemURI documentItemURIorShortcut, List<HierarchyDocumentVisualWithChildren> result, string parentTextEid)
        {
            _log.Debug("SearchToLinks {DocumentItemURIorShortcut}...", documentItemURIorShortcut);
            var toLinks = await _rf.RelationsHelper.SearchToLinks(documentItemURIorShortcut);
            _log.Debug("SearchToLinks returned {Count} Items", toLinks?.Count);

            var added = 0;
            foreach (var toLink in toLinks)
            {
                added += (await createAndAddVisual(result, toLink.ItemURI, toLink.RelationType, parentTextEid)) ? 1 : 0;
            }
            _log.Debug("SearchToLinks added {Added} items to result.", added);
        }
        /// <summary>
        /// A hit must resolve to an existing, non-deleted document and must not be a shortcut URI.
        /// The current document matches its own hash, but it is already registered as used and is
        /// therefore skipped.
        /// </summary>
        private async Task addSearchHashRelations(ItemURI documentItemURIorShortcut, List<HierarchyDocumentVisualWithChildren> result, string parentTextEid, string documentHash)
        {
            _log.Debug("SearchHashRelations {DocumentItemURIorShortcut}...", documentItemURIorShortcut);
            var hashRelations = await _rf.RelationsHelper.SearchHashRelations(documentHash);
            _log.Debug("SearchHashRelations returned {Count} Items", hashRelations?.Count);

            int added = 0;
            foreach (var hashRelation in hashRelations)
            {
                var doc = await _rf.ItemFetcher.GetDocument(_window, hashRelation.ItemURI);
                if (doc != null && !doc.Deleted && !hashRelation.ItemURI.HasLink)
                    added += (await createAndAddVisual(result, hashRelation.ItemURI, hashRelation.RelationType, parentTextEid)) ? 1 : 0;
            }
            _log.Debug("SearchHashRelations added {Added} items to result.", added);
        }


        /// <summary>
        /// Unlike the hash search, this search does not exclude shortcut URIs; it skips only
        /// missing or deleted documents.
        /// </summary>
        private async Task addSearchRelHashRelations(ItemURI documentItemURIorShortcut, List<HierarchyDocumentVisualWithChildren> result, string parentTextEid, HierarchyDocument document, HierarchyElement element)
        {
            _log.Debug("SearchRelHashRelations {DocumentItemURIorShortcut}...", documentItemURIorShortcut);
            var elementHashRelations = await _rf.RelationsHelper.SearchRelHashRelations(document, element);
            _log.Debug("SearchRelHashRelations returned {Count} Items", elementHashRelations?.Count);

            int added = 0;
            foreach (var relHashRelation in elementHashRelations)
            {
                var doc = await _rf.ItemFetcher.GetDocument(_window, relHashRelation.ItemURI);
                if (doc != null && !doc.Deleted)
                    added += (await createAndAddVisual(result, relHashRelation.ItemURI, relHashRelation.RelationType, parentTextEid)) ? 1 : 0;
            }
            _log.Debug("SearchRelHashRelations added {Added} items to result.", added);
        }


        #region Helpers for create and addVisuals

        /// <summary>
        /// Returns true only when Create yields a visual and its URI was not already used. A null
        /// visual counts as not added.
        /// </summary>
        private async Task<bool> createAndAddVisual(List<HierarchyDocumentVisualWithChildren> list, ItemURI documentItemURIorShortcut, RelationType relationType,
            string parentTextEid)
        {
            var visual = await createDocumentVisual(documentItemURIorShortcut, relationType);
            if (visual == null)
                return false;
            return addDocVisual(list, visual, parentTextEid);
        }
        
        private Task<HierarchyDocumentVisualWithChildren> createDocumentVisual(ItemURI documentItemURIorShortcut, RelationType relationType)
        {
            return HierarchyDocumentVisualWithChildren.Create(documentItemURIorShortcut, relationType, this, _hierarchyProvider, _rf);
        }

        /// <summary>
        /// The duplicate check runs first and short-circuits. Only a new visual is appended and
        /// registered, both on the UI thread through InvokeUi, and the true returned from there
        /// becomes the result. Registering the URI here keeps it from being added again under a
        /// later parent.
        /// </summary>
        private bool addDocVisual(List<HierarchyDocumentVisualWithChildren> list, HierarchyDocumentVisualWithChildren visual, string parentTextEid)
        {
            // Das Icon bei Links am rechten Rand verdeckt den Übergang: 
            if (visual.Relation == RelationType.Shortcut && visual.DocumentItemURIorShortcut.HasLink)
                visual.ShowNextLinks = false;

            return !thisDocumentWasAlreadyAdded(visual.DocumentItemURIorShortcut) && DispatcherHelper.InvokeUi(() =>
            {
                list.Add(visual);
                _rf.UsedItemUriChecker.AddItemUri(visual.DocumentItemURIorShortcut);
                return true;
            });
        }


        private bool thisDocumentWasAlreadyAdded(ItemURI documentItemURIorShortcut)
        {
            return _rf.UsedItemUriChecker.WasItemUriAlreadyAdded(documentItemURIorShortcut);
        }

        #endregion

        /// <summary>
        /// Creates a normal item link from one item URI to another. A failed result rethrows its
        /// exception to the caller instead of returning a status.
        /// </summary>
        public async Task AddRelation(string fromName, string fromItemUri, string toItemUri)
        {
            var res = await _hierarchyProvider.ItemLink_CreateAsync(fromName, fromItemUri, toItemUri, ItemLinkType.Normal);
            if (res.IsFailure)
                throw res.Exception;
        }
    }
}
