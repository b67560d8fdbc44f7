/*
 * Drives a WPF document grid. Selection events from elsewhere in the program put hierarchy item
 * uris on a blocking queue. One background consumer loads the documents and element format for the
 * newest uri, then on the dispatcher rebuilds the column headers and replaces DocumentItems. The
 * event subscriptions made in the constructor, the visibility flag and the last successfully
 * loaded uri and format together decide when a reload is queued. Selection changes are mirrored
 * into UIStateService as item uri lists, while previews, drag and drop, clipboard actions and
 * context menus go through shared command actions and menu builders. Two nested classes keep,
 * under a lock, layout workflows and the layout snapshot used to decide whether a changed grid
 * layout needs saving.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Controls.DocPreview;
using cyroRel.Forms.Controls.Preview;
using cyroRel.Forms.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using cyroRel.API;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    using Resources = cyroRel.Resources;
    public class DocumentGridcyroRelViewModel : DocumentGridBaseViewModel
    {
        #region private variables
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private MainViewModel _mainViewModel;
        private ObservableCollection<HierarchyDocumentVisual> _documentItems;
        private ObservableCollection<ContextMenuItemVisual> _documentGridDocumentCtxs;
        private ObservableCollection<ContextMenuItemVisual> _documentGridRecycleBinCtxs;
        private ObservableCollection<ContextMenuItemVisual> _documentGridEmptySpaceCtxs;
        private ObservableCollection<ContextMenuItemVisual> _documentGridRecycleEmptySpaceCtxs;

        /// <summary>
        /// Item uris to select after the next load. AddItemUriForPreselect replaces the list with a
        /// one-item list, and trySelectDocumentsFromPreselectList empties it.
        /// </summary>
        private List<string> _preselectDocumentItemUris = new List<string>();

        /// <summary>
        /// Format of the last uri that loaded successfully. Its DocumentFieldViewSettings and Id
        /// feed the grid headers, and each HierarchyDocumentVisual is built with it.
        /// </summary>
        private Nornenia.Unify.Common.ElementFormat _currentlyLoadedFormat;
        /// <summary>
        /// Last uri whose load got an element format. CheckIfSameHEAndReload and IsVisible re-queue
        /// it, and ReInitializeHierarchyProvider resets it to empty, so neither re-queues anything
        /// until the next successful load.
        /// </summary>
        private string _currentlyLoadedItemUri = null;
        private PreviewCache _previewCache;
        private DocPreviewCache _docPreviewCache;

        private bool _gridVisibility = true;

        /// <summary>
        /// Control that builds the grid column headers; it is only called inside dispatcher
        /// invocations.
        /// </summary>
        private DocumentGridControl _control;

        /// <summary>
        /// Uris waiting for the single consumer task started in the constructor. Producers are
        /// event handlers on any thread; BlockingCollection lets Add run concurrently while the
        /// consumer blocks waiting for the next item.
        /// </summary>
        private readonly BlockingCollection<string> itemUriProcessingQueue;
        #endregion private variables

        public DocumentGridcyroRelViewModel(MainViewModel mainViewModel, Nornenia.Unify.Common.HierarchySiteType firstSiteType, DocumentGridControl control)
        {
            _log.MyInfo("called", MethodInfo.GetCurrentMethod().Name);

            DocumentItems = new ObservableCollection<HierarchyDocumentVisual>(new List<HierarchyDocumentVisual>() { new HierarchyDocumentVisual() }); // leere Doc nachdem bei nicht vorhanden KeyNotFoundException geworfen wird
            
            _mainViewModel = mainViewModel;

            _control = control;

            itemUriProcessingQueue = new BlockingCollection<string>();

            DocumentCacheService.Instance.Initialize();

            DataGridViewModel = new DataGridFilterGroupViewModel();

            // Builds the four context menus one after another off the UI thread. The fields stay
            // null until their awaits finish; only then are the menus for the site type given at
            // construction applied on the dispatcher.
            Task.Run(async () =>
            {
                _documentGridDocumentCtxs = await cyroRel.Forms.Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridDocumentCtx.ToLongString());
                _documentGridRecycleBinCtxs = await cyroRel.Forms.Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridRecycleBinCtx.ToLongString());
                _documentGridEmptySpaceCtxs = await cyroRel.Forms.Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridEmptySpaceCtx.ToLongString());
                _documentGridRecycleEmptySpaceCtxs = await cyroRel.Forms.Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridRecycleEmptySpaceCtx.ToLongString());

                Helper.CurrentDispatcher.Invoke(() => ChangeContextMenus(firstSiteType));
            });

            _preselectDocumentItemUris = new List<string>();

            // A preselect request only stores the uri; the selection is made when the next load
            // finishes and trySelectDocumentsFromPreselectList runs.
            _eventAggregator.GetEvent<DocumentGridAddItemUriForPreselect>().Subscribe(new Action<string>(o => AddItemUriForPreselect(o)));

            // Every change of the selected hierarchy element asks for a reload, which
            // NewItemUriToProgress drops while the grid is hidden.
            _eventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(new Action<SelectedHierarchyElementEventArg>(item =>
            {
                NewItemUriToProgress(item.Uri);
            }));

            _eventAggregator.GetEvent<API.Events.DocumenToggleGroupingRequestedEvent>().Subscribe(new Action<object>(o => DataGridViewModel.ToggleGrouping()));
            _eventAggregator.GetEvent<API.Events.DocumenToggleFilteringRequestedEvent>().Subscribe(new Action<object>(o => DataGridViewModel.ToggleFiltering()));

            _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Subscribe(new Action<Nornenia.Unify.Common.HierarchySiteType>(hierarchySiteType =>
            {
                ChangeContextMenus(hierarchySiteType);
            }));

            // Content changes reload the grid only when they concern the element currently shown,
            // as decided by CheckIfSameHEAndReload.
            _eventAggregator.GetEvent<API.Events.ElementDocumentContentChangedEvent>().Subscribe(new Action<Nornenia.Unify.Common.HierarchyElement>(hierarchyElement =>
            {
                CheckIfSameHEAndReload(hierarchyElement);
            }));

            _eventAggregator.GetEvent<DocumentGridIconClickedEvent>().Subscribe(new Action<HierarchyDocumentVisual>(hierarchyDocumentVisual =>
            {
              ShowDocumentViewer(hierarchyDocumentVisual);
            }));

            _eventAggregator.GetEvent<SelectedDocumentVisual>().Subscribe(new Action<HierarchyDocumentVisual>(hierarchyDocumentVisual =>
            {
                SelectDoucmentVisual(hierarchyDocumentVisual);
            }));

            _eventAggregator.GetEvent<ReInitializeHierarchyProvider>().Subscribe(new Action<string>(o => _currentlyLoadedItemUri = string.Empty));

            // The cache type follows the configured preview kind: WebBrowser uses DocPreviewCache,
            // and any other kind uses PreviewCache. ShowDocumentViewer rebuilds the same cache
            // before opening each window.
            if (RequestDocItemURIs != null)
            {
                if (HierarchyProvider.Configuration.PreviewType == API.PreviewType.WebBrowser)
                    _docPreviewCache = new DocPreviewCache(RequestDocItemURIs?.Invoke());
                else
                    _previewCache = new PreviewCache(RequestDocItemURIs?.Invoke());
            }

            // The single consumer runs for the life of the queue. GetConsumingEnumerable blocks
            // while the queue is empty, so uris are handled one at a time in the order they were
            // added.
            Task.Run(() =>
            {
                foreach (var itemUri in itemUriProcessingQueue.GetConsumingEnumerable())
                {
                    // A uri is loaded only if no newer one is waiting, so a burst collapses to its
                    // latest entry. With A, B and C queued quickly: A is taken with two left and
                    // skipped, B with one left and skipped, and C with none left is loaded.
                    if (itemUriProcessingQueue.Count == 0)
                    {
                        // DocumentsLoading is raised before and lowered after each load so the
                        // view can show progress; it is lowered even when the load throws, and the
                        // loop goes on with the next uri.
                        DocumentsLoading = true;
                        try
                        {
                            LoadDocsAndHeaderforItemUri(itemUri);
                        }
                        catch (Exception ex)
                        {
                            _log.Exception(ex, $"Could not load itemUri='{itemUri.ToStringEx()}'");
                        }
                        finally
                        {
                            DocumentsLoading = false;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Reloads the current uri when the changed element's linked item uri equals that of the
        /// currently loaded uri, compared ignoring case. Nothing happens while no uri has been
        /// loaded.
        /// </summary>
        private void CheckIfSameHEAndReload(Nornenia.Unify.Common.HierarchyElement hierarchyElement)
        {
            if (!String.IsNullOrEmpty(_currentlyLoadedItemUri))
            {
                var hierarchyElementCLILink = new Nornenia.Unify.CommonItemURI.ItemURI(_currentlyLoadedItemUri).GetLinkedItemUri();
                var hierarchyElementLink = new Nornenia.Unify.CommonItemURI.ItemURI(hierarchyElement?.ItemUri).GetLinkedItemUri();
                if (hierarchyElement == null || String.Equals(hierarchyElementCLILink, hierarchyElementLink, StringComparison.InvariantCultureIgnoreCase))
                    NewItemUriToProgress(_currentlyLoadedItemUri);
            }
        }

        /// <summary>
        /// Only enqueues; the actual load happens on the consumer task. While _isVisible is false
        /// the uri is dropped, and IsVisible(true) later re-queues the last loaded uri instead.
        /// </summary>
        private void NewItemUriToProgress(string itemUri)
        {
            _log.MyInfo("called", MethodInfo.GetCurrentMethod().Name);

            _log.Debug(() => $"add itemUri='{itemUri.ToStringEx()}' to Queue");

            if (_isVisible)
                itemUriProcessingQueue.Add(itemUri);
        }

        /// <summary>
        /// Runs on the consumer task and blocks on each HierarchyProvider call, marshalling only
        /// the collection and header updates to the dispatcher. The grid is cleared and the
        /// selection reset before anything is fetched. An empty uri, or any failure, therefore
        /// leaves an empty grid while the previously loaded uri and format stay recorded.
        /// </summary>
        private void LoadDocsAndHeaderforItemUri(string itemUri)
        {
            _log.MyInfo("called", MethodInfo.GetCurrentMethod().Name);

            _log.Debug(() => $"process itemUri='{itemUri.ToStringEx()}' from Queue");

            DataGridViewModel.SetAllTo(false);

            Helper.CurrentDispatcher.Invoke(() =>
            {
                DocumentItems.Clear();
            });

            SelectedDocuments = null;
            ActiveDocument = null;

            if (string.IsNullOrEmpty(itemUri))
                return;

            // Task.Run starts the async provider call outside any captured context, and .Result
            // blocks this consumer thread until the documents arrive.
            var docsResult = Task.Run(() => HierarchyProvider.Document_GetWithLinksAsync(itemUri)).Result;

            if (docsResult.OperationResult == API.HierarchyProviderOperationResult.Failure)
            {
                _log.Error(() => $"Could not get the documents for itemUri='{itemUri.ToStringEx()}'");

                Helper.ShowMessageBoxFailure(Resources.Localization.UnhandledExceptionMessage);
                return;
            }

            API.HierarchyProviderResult<Nornenia.Unify.Common.ElementFormat> elementFormatResult = null;

            // These fixed uris all use element format id 0. The comparison is exact apart from
            // case, so a favorite search uri carrying text after sf= takes the parse path below
            // instead.
            if (itemUri.Equals("recycleddocuments", StringComparison.InvariantCultureIgnoreCase) ||
                itemUri.Equals("shareddocuments", StringComparison.InvariantCultureIgnoreCase) ||
                itemUri.Equals("favorites", StringComparison.InvariantCultureIgnoreCase) ||
                itemUri.Equals("favoritesearches", StringComparison.InvariantCultureIgnoreCase) ||
                itemUri.Equals("nornenia-item://hierarchy=0@sf=", StringComparison.InvariantCultureIgnoreCase))
            {
                elementFormatResult = Task.Run(() => HierarchyProvider.ElementFormat_GetByIdAsync(0)).Result;
            }
            else
            {
                Nornenia.Unify.CommonItemURI.ItemURI itemURI = null;
                // A uri that fails to parse is only logged. elementFormatResult then stays null,
                // and the check below ends the load.
                try
                {
                    itemURI = new Nornenia.Unify.CommonItemURI.ItemURI(itemUri);
                }
                catch (Exception ex)
                {
                    _log.Exception(ex, $"Could not parse itemUri='{itemUri.ToStringEx()}'");
                }

                if (itemURI != null)
                {
                    elementFormatResult = Task.Run(() => HierarchyProvider.ElementFormat_GetByItemUriAsync(itemURI)).Result;
                }
                else
                {
                    _log.Error(() => $"Could not parse the itemUri='{itemUri.ToStringEx()}'");
                }
            }
            

            // A missing, failed or empty format result ends the load after the grid was cleared.
            // _currentlyLoadedItemUri is not touched, so later reloads still target the previous
            // uri.
            if (elementFormatResult == null || elementFormatResult.OperationResult == API.HierarchyProviderOperationResult.Failure || elementFormatResult.Result == null)
            {
                _log.Error(() => $"Could not get the elementformat for itemUri='{itemUri.ToStringEx()}'");

                return;
            }

            // The uri and format are recorded only once a format is known; from here on, reloads
            // and preselection work against this uri.
            _currentlyLoadedFormat = elementFormatResult.Result;
            _currentlyLoadedItemUri = itemUri;

            Helper.CurrentDispatcher.Invoke(() =>
            {
                // Headers are created before DocumentItems is replaced, both inside one dispatcher
                // call, so the view gets the new columns and the new rows in the same UI step.
                CreatecyroRelGridHeadersPayload payload = new CreatecyroRelGridHeadersPayload(itemUri, _currentlyLoadedFormat.DocumentFieldViewSettings, _currentlyLoadedFormat.Id, "LoadDocsAndHeaderforItemUri");
                payload.Force = true;
                _control.CreatecyroRelGridHeaders(payload);

                // A new collection is assigned instead of refilling the cleared one, so the
                // property setter raises one change for the whole list. Every visual is built with
                // the current format.
                DocumentItems = new ObservableCollection<HierarchyDocumentVisual>(docsResult.Result.Select(doc => new HierarchyDocumentVisual(doc, _currentlyLoadedFormat)).ToList());

                // Preselection has to run after the assignment because it searches DocumentItems
                // for the stored uris.
                trySelectDocumentsFromPreselectList();
            });

            //workaround for special Favorites Case
            if (_currentlyLoadedItemUri.StartsWith("nornenia-item://hierarchy=0@sf=") && docsResult.Result.Count > 0)
            {
                // A favorite search can list documents from different folders. If every folder
                // resolves to the same element format, the headers are rebuilt with that format
                // instead of the one found above.
                _log.Debug("calledItemUri is FavoritesSearchUri, try to load special case and check if all Documents have the same EF");
                bool specialCaseCanBeLoaded = true;
                // The HashSet collapses documents of the same folder into one entry, so each
                // folder's format is fetched only once.
                var allFolderItemUris = new HashSet<string>();
                foreach (var doc in docsResult.Result)
                {
                    try
                    {
                        // The folder part is everything before "@eid="; for "x@eid=7" it is "x".
                        // Without the marker IndexOf returns -1, Substring throws, and the special
                        // case is abandoned for this load.
                        allFolderItemUris.Add(doc.ItemUri.Substring(0, doc.ItemUri.IndexOf("@eid=")));
                    }
                    catch (Exception e)
                    {
                        _log.Exception(e, $"could not substring this itemUri='{doc.ItemUri.ToStringEx()}'");
                        specialCaseCanBeLoaded = false;
                    }
                }
                if (specialCaseCanBeLoaded)
                {
                    _log.Debug(() => $"allFolderItemUris.Count='{allFolderItemUris.Count}'");
                    // Holds the first folder format found; every later folder format must have the
                    // same Id.
                    Nornenia.Unify.Common.ElementFormat format = null;
                    foreach (var AFitemUri in allFolderItemUris)
                    {
                        _log.Debug(() => $"check AFitemUri='{AFitemUri.ToStringEx()}'");
                        Nornenia.Unify.CommonItemURI.ItemURI itemURI = null;
                        try
                        {
                            itemURI = new Nornenia.Unify.CommonItemURI.ItemURI(AFitemUri);
                        }
                        catch (Exception e)
                        {
                            _log.Exception(e, $"Could not parse AFitemUri='{AFitemUri.ToStringEx()}'");
                            specialCaseCanBeLoaded = false;
                        }

                        // Each folder's format is fetched with a blocking call, one folder after
                        // another.
                        var efSCResult = Task.Run(() => HierarchyProvider.ElementFormat_GetByItemUriAsync(itemURI)).Result;
                        if (elementFormatResult.OperationResult == API.HierarchyProviderOperationResult.Success && efSCResult.Result != null)
                        {
                            //first time set the result
                            if (format == null)
                            {
                                _log.Debug(() => $"set first format='{efSCResult.Result.ToStringEx()}'");
                                format = efSCResult.Result;
                            }
                            else
                            {
                                // A single Id mismatch ends the check. With folders of formats 4,
                                // 4 and 9, the loop stops at the third folder and the headers stay
                                // as built above.
                                if (format.Id != efSCResult.Result.Id)
                                {
                                    _log.Debug(() => $"format.Id='{format.Id}' and efSCResult.Result.Id='{efSCResult.Result.Id}' so specialCase can not be loaded!");
                                    specialCaseCanBeLoaded = false;
                                    break;
                                }
                                else
                                    _log.Debug(() => $"check next itemUri, because this format has the same Id than the first one");
                            }
                        }
                        else
                        {
                            _log.Debug(() => $"efSCResult.OperationResult is not Success or efSCResult.Result is null, so specialCase can not be loaded!");
                            specialCaseCanBeLoaded = false;
                            break;
                        }
                    }
                    // Only the headers are rebuilt with the shared format; the document visuals
                    // created earlier keep the format they were built with.
                    if (specialCaseCanBeLoaded)
                    {
                        _log.Debug(() => $"specialCaseCanBeLoaded and will be now!");
                        _currentlyLoadedFormat = format;
                        Helper.CurrentDispatcher.Invoke(() =>
                        {
                            CreatecyroRelGridHeadersPayload payload = new CreatecyroRelGridHeadersPayload(_currentlyLoadedItemUri, _currentlyLoadedFormat.DocumentFieldViewSettings, _currentlyLoadedFormat.Id, "LoadDocsAndHeaderforItemUri");
                            payload.Force = true;
                            _control.CreatecyroRelGridHeaders(payload);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any earlier pending preselection, so only the latest requested uri is kept
        /// until the next load consumes it.
        /// </summary>
        private void AddItemUriForPreselect(string itemUri)
        {
            _log.MyInfo("called", MethodInfo.GetCurrentMethod().Name);
            _log.Debug(() => $"itemUri='{itemUri.ToStringEx()}'");

            _preselectDocumentItemUris = new List<string>() { itemUri };
        }

        /// <summary>
        /// The recycle bin gets its own pair of menus, one for empty space and one for documents;
        /// every other site type gets the general pair. Until the menu-building task in the
        /// constructor finishes, the assigned fields are still null.
        /// </summary>
        private void ChangeContextMenus(Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            _log.MyInfo("called", MethodInfo.GetCurrentMethod().Name);
            _log.Debug(() => $"siteType='{siteType}'");

            if (siteType == Nornenia.Unify.Common.HierarchySiteType.RecycleBin)
            {
                ContextMenuItems = _documentGridRecycleEmptySpaceCtxs;
                DocumentContextMenuItems = _documentGridRecycleBinCtxs;
            }
            else
            {
                ContextMenuItems = _documentGridEmptySpaceCtxs;
                DocumentContextMenuItems = _documentGridDocumentCtxs;
            }
        }

        /// <summary>
        /// Runs inside the dispatcher call of a load, after DocumentItems holds the new visuals.
        /// List.Contains requires uris to be equal including case. The list is cleared even when
        /// nothing matched, and then SelectedDocuments becomes an empty array rather than null.
        /// </summary>
        private void trySelectDocumentsFromPreselectList()
        {
            _log.MyInfo("called", MethodInfo.GetCurrentMethod().Name);
            if (_preselectDocumentItemUris.Count > 0)
            {
                _log.Debug("itemuri to select available");
                var preselectDocuments = new List<HierarchyDocumentVisual>();

                foreach (var docVis in DocumentItems)
                {
                    if (docVis != null && docVis.HierarchyDocument != null && !string.IsNullOrEmpty(docVis.HierarchyDocument.ItemUri) &&
                        _preselectDocumentItemUris.Contains(docVis.HierarchyDocument.ItemUri))
                    {
                        preselectDocuments.Add(docVis);
                    }
                }
                _preselectDocumentItemUris.Clear();
                SelectedDocuments = preselectDocuments.ToArray<object>();
            }
            else
                _log.Debug("no doc itemuri to select available");
        }

        /// <summary>
        /// Selects and activates the first document whose WebDavName starts with sKey, ignoring
        /// case; for sKey "rep", a document named "Report.pdf" matches. Items with an empty name
        /// are skipped, and when nothing matches the current selection is left unchanged.
        /// </summary>
        public override void TrySelectDocByName(string sKey)
        {
            _log.MyInfo("called", MethodInfo.GetCurrentMethod().Name);
            _log.Debug(() => $"sKey='{sKey.ToStringEx()}'");

            if (DocumentItems != null && DocumentItems.Count > 0)
            {
                foreach (HierarchyDocumentVisual hdv in DocumentItems)
                {
                    if (hdv != null && !String.IsNullOrEmpty(hdv.WebDavName) && hdv.WebDavName.StartsWith(sKey, StringComparison.InvariantCultureIgnoreCase))
                    {
                        SelectedDocuments = new object[] { hdv };
                        ActiveDocument = hdv;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the first selected document the active one. An empty grid or an empty selection
        /// leaves ActiveDocument unchanged.
        /// </summary>
        public override void ActivateSelectedDoc()
        {
            _log.MyInfo("called", MethodInfo.GetCurrentMethod().Name);

            if (DocumentItems != null && DocumentItems.Count > 0 && SelectedDocuments != null && SelectedDocuments.Length > 0)
                ActiveDocument = SelectedDocuments.FirstOrDefault();
        }

        /// <summary>
        /// Opens a preview window with Show after checking the ViewContents right for the
        /// document's item uri; without that right, only a message box is shown. The window kind
        /// follows the configured preview type. Its DocumentChanged event is routed back here, so
        /// moving to another document inside the preview moves the grid selection.
        /// </summary>
        internal void ShowDocumentViewer(HierarchyDocumentVisual hierarchyDocumentVisual)
        {
            if (this.HierarchyProvider.Security_IsAllowed(hierarchyDocumentVisual.HierarchyDocument.ItemUri, Nornenia.Security.DocumentRights.ViewContents))
            {
                // Raised before either window is created.
                DocPreviewViewModelCacheUpdateRequired?.Invoke(this, EventArgs.Empty);

                if (HierarchyProvider.Configuration.PreviewType == API.PreviewType.WebBrowser)
                {
                    // When a provider of the uri list is subscribed, the cache is rebuilt from the
                    // current list on each open; otherwise the cache created earlier is reused.
                    if (RequestDocItemURIs != null)
                        _docPreviewCache = new DocPreviewCache(RequestDocItemURIs?.Invoke());

                    var w = new DocPreviewWindow(_docPreviewCache, new Nornenia.Unify.CommonItemURI.ItemURI(hierarchyDocumentVisual.HierarchyDocument.ItemUri));

                    Helper.SetWindowCloseHandler(w);
                    w.DocumentChanged += w_DocumentChanged;
                    w.Show();
                }
                else
                {
                    if (RequestDocItemURIs != null)
                        _previewCache = new PreviewCache(RequestDocItemURIs?.Invoke());

                    // PreviewWindow takes the uri as a string produced through the ItemURI
                    // conversion, while DocPreviewWindow takes the ItemURI itself. Each window's
                    // DocumentChanged binds to the matching w_DocumentChanged overload.
                    var w = new PreviewWindow(_previewCache, (string)new Nornenia.Unify.CommonItemURI.ItemURI(hierarchyDocumentVisual.HierarchyDocument.ItemUri));

                    Helper.SetWindowCloseHandler(w);
                    w.DocumentChanged += w_DocumentChanged;
                    w.Show();
                }
            }
            else
            {
                Helper.ShowMessageBoxNoRight(Nornenia.Security.DocumentRights.ViewContents);
            }
        }

        /// <summary>
        /// Selects the grid row for the document a DocPreviewWindow moved to, comparing with
        /// ItemURI's == operator. A uri not in the grid leaves the selection unchanged.
        /// </summary>
        private void w_DocumentChanged(Nornenia.Unify.CommonItemURI.ItemURI itemURI)
        {
            HierarchyDocumentVisual hierarchyDocumentVisual = DocumentItems.FirstOrDefault(x => new Nornenia.Unify.CommonItemURI.ItemURI(x.HierarchyDocument.ItemUri) == itemURI);
            if (hierarchyDocumentVisual != null)
            {
                SelectedDocuments = new object[] { hierarchyDocumentVisual };
                ActiveDocument = hierarchyDocumentVisual;
            }
        }

        /// <summary>
        /// String overload used by PreviewWindow; it matches item uris ignoring case and, like the
        /// other overload, selects and activates the match.
        /// </summary>
        private void w_DocumentChanged(string itemUri)
        {
            HierarchyDocumentVisual hierarchyDocumentVisual = DocumentItems.FirstOrDefault(x => String.Equals(x.HierarchyDocument.ItemUri, itemUri, StringComparison.InvariantCultureIgnoreCase));
            if (hierarchyDocumentVisual != null)
            {
                SelectedDocuments = new object[] { hierarchyDocumentVisual };
                ActiveDocument = hierarchyDocumentVisual;
            }
        }

        /// <summary>
        /// A visual that DocumentItems does not contain is ignored; otherwise it becomes the single
        /// selected and active document.
        /// </summary>
        private void SelectDoucmentVisual(HierarchyDocumentVisual hdv)
        {
            if (hdv != null && DocumentItems != null && DocumentItems.Contains(hdv))
            {
                SelectedDocuments = new object[] { hdv };
                ActiveDocument = hdv;
            }
        }

        #region properties
        /// <summary>
        /// The setter compares the old and new arrays by reference. On a change it publishes the
        /// selected item uris to UIStateService, or an empty list for null, casting each element to
        /// HierarchyDocumentVisual.
        /// </summary>
        public override object[] SelectedDocuments
        {
            get => _selectedDocuments;
            set
            {
                var oldSelectedDocuments = _selectedDocuments;
                SetProperty(ref _selectedDocuments, value);

                if (_selectedDocuments != oldSelectedDocuments)
                {
                    if (_selectedDocuments == null)
                        UIStateService.Instance.SelectedDocumentsItemUris = new List<string>();
                    else
                        UIStateService.Instance.SelectedDocumentsItemUris = _selectedDocuments.Cast<HierarchyDocumentVisual>().Select(d => d.HierarchyDocument.ItemUri).ToList();
                }
            }
        }

        /// <summary>
        /// Builds a new list from the current selection on every read; the list is empty when
        /// nothing is selected.
        /// </summary>
        public List<HierarchyDocumentVisual> SelectedDocumentItems
        {
            get
            {
                if (_selectedDocuments == null)
                    return new List<HierarchyDocumentVisual>();

                return _selectedDocuments.Cast<HierarchyDocumentVisual>().ToList();
            }
        }

        public bool GridVisible { get => _gridVisibility; set => SetProperty(ref _gridVisibility, value); }

        /// <summary>
        /// Set by the queue consumer around each load, off the UI thread.
        /// </summary>
        private bool _documentsLoading;

        public bool DocumentsLoading { get => _documentsLoading; set => SetProperty(ref _documentsLoading, value); }

        /// <summary>
        /// Replaced with a new collection on each successful load. A reference taken earlier keeps
        /// the old items, so bindings must follow the property.
        /// </summary>
        public ObservableCollection<HierarchyDocumentVisual> DocumentItems { get => _documentItems; set => SetProperty(ref _documentItems, value); }

        /// <summary>
        /// When subscribed, supplies the item uris the preview caches are built from.
        /// </summary>
        public event RequestItemURIsHandler RequestDocItemURIs;

        public delegate void RequestCreateGridHeadersHandler(CreatecyroRelGridHeadersPayload payload);

        public delegate List<Nornenia.Unify.CommonItemURI.ItemURI> RequestItemURIsHandler();

        public event EventHandler DocPreviewViewModelCacheUpdateRequired;

        #endregion properties

        #region public methods

        /// <summary>
        /// A double click runs the shared DocumentOpen action if one is registered; the argument is
        /// not used.
        /// </summary>
        public override void GridDoubleClick_Execute(object p)
        {
            Forms.CommandAction.CommandActionRetriever.DocumentOpen?.Execute();
        }

        /// <summary>
        /// Accepts drops only on shared sites, my sites and favorites. FolderPaste receives the
        /// drag event as its parameter to decide CanExecute. Holding Shift yields Move when the
        /// source allows it; otherwise the result is Copy. The parameter stays on the command when
        /// it can execute and is cleared when it cannot.
        /// </summary>
        public override DragDropEffects DragOverGrid(DragEventArgs e)
        {
            if (UIStateService.Instance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.SharedSites ||
                UIStateService.Instance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.MySites ||
                UIStateService.Instance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Favorits)
            {
                if (e == null || e.Data == null)
                    return DragDropEffects.None;

                FolderPaste commandAction = CommandActionRetriever.FolderPaste;
                commandAction.CommandParam = e;
                if (commandAction.CanExecute(null))
                {
                    if (e.KeyStates.HasFlag(DragDropKeyStates.ShiftKey) && e.AllowedEffects.HasFlag(DragDropEffects.Move))
                        return DragDropEffects.Move;

                    return DragDropEffects.Copy;
                }

                commandAction.CommandParam = null;
            }

            return DragDropEffects.None;
        }

        /// <summary>
        /// Uses the same site check as DragOverGrid. The paste runs synchronously with the event as
        /// its parameter, then the parameter is cleared and the event is marked handled.
        /// </summary>
        public override void Drop_Execute(DragEventArgs e)
        {
            if (UIStateService.Instance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.SharedSites ||
                UIStateService.Instance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.MySites ||
                UIStateService.Instance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Favorits)
            {
                if (e == null || e.Data == null)
                    return;

                FolderPaste commandAction = CommandActionRetriever.FolderPaste;
                commandAction.CommandParam = e;
                commandAction.Execute(null);
                commandAction.CommandParam = null;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Starts a copy-or-move drag of the selected documents only when the DocumentCopy action
        /// can execute. Each selected visual is wrapped, in selection order, into a SelectedItem
        /// for the data object.
        /// </summary>
        public override void StartDragDrop(object sender)
        {
            if (API.CommandActionManager.GetCanExecuteHandler("DocumentCopy")())
            {
                var items = new Nornenia.Unify.Common.DDE.SelectedItem[SelectedDocumentItems.Count];

                for (int i = 0; i < items.Length; i++)
                    items[i] = new Nornenia.Unify.Common.DDE.SelectedItem(SelectedDocumentItems.ElementAt(i).HierarchyDocument);

                var dataObject = DataObjectEx.CreateForDocument(items);
                // Completion of the drag operation is only logged.
                dataObject.OperationFinished = arg => _log.DebugFormat("DataObjectEx: => Finished {0}", arg);

                dataObject.DoDragDrop(DragDropEffects.Copy | DragDropEffects.Move, true, null, null);
            }
        }

        /// <summary>
        /// Looks up the DocumentCopy execute handler by name and invokes it; the paste, cut and
        /// delete methods below follow the same pattern with their own action names.
        /// </summary>
        public override void CopyToClipboard()
        {
            API.CommandActionManager.GetExecuteHandler("DocumentCopy")();
        }

        public override void PasteFromClipboard()
        {
            API.CommandActionManager.GetExecuteHandler("DocumentPaste")();
        }

        public override void CutDocuments()
        {
            API.CommandActionManager.GetExecuteHandler("DocumentCut")();
        }

        public override void DeleteDocuments()
        {
            API.CommandActionManager.GetExecuteHandler("DocumentDelete")();
        }

        /// <summary>
        /// The flag is set before re-queuing because NewItemUriToProgress drops uris while the grid
        /// is hidden. Becoming visible reloads the last loaded uri, which picks up reload requests
        /// that were dropped in the meantime.
        /// </summary>
        public override void IsVisible(bool visible)
        {
            _log.MyInfo("IsVisible", "IsVisible");
            _log.Debug(() => $"visible='{visible}'");

            _isVisible = visible;
            if (visible == true && !String.IsNullOrEmpty(_currentlyLoadedItemUri))
                NewItemUriToProgress(_currentlyLoadedItemUri);
        }

        /// <summary>
        /// Refreshes CanExecute for the same pair of menus that ChangeContextMenus shows for the
        /// current site type.
        /// </summary>
        public override void RaiseCanExecuteContextMenus()
        {
            if (UIStateService.Instance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.RecycleBin)
            {
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridRecycleBinCtx.ToLongString());

                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridRecycleEmptySpaceCtx.ToLongString());
            }
            else
            {
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridDocumentCtx.ToLongString());

                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridEmptySpaceCtx.ToLongString());
            }
        }
        #endregion public methods

        #region LayoutWorkflow

        /// <summary>
        /// Keeps layout workflows in a list guarded by one lock, so the list is not changed while
        /// another thread reads it. A new workflow replaces every one that was never processed;
        /// processed ones stay until ClearProcessed removes them.
        /// </summary>
        private class LayoutWorkflows
        {
            private static readonly log4net.ILog _logLWs = log4net.LogManager.GetLogger("cyroRel.Forms.Controls.DocumentGrid.DocumentGridcyroRelViewModel.LayoutWorkflows");

            private List<LayoutWorkflow> _layoutWorkflowList;

            private Object thisLock = new Object();

            public LayoutWorkflows()
            {
                _logLWs.MyDebug("called", MethodInfo.GetCurrentMethod().Name);

                _layoutWorkflowList = new List<LayoutWorkflow>();
            }

            /// <summary>
            /// Before adding, drops every workflow whose layout was not processed. ToList copies
            /// the matches first, so the list can be modified while iterating over them.
            /// </summary>
            public LayoutWorkflow CreateNew()
            {
                lock (thisLock)
                {
                    _logLWs.MyDebug("called", MethodInfo.GetCurrentMethod().Name);

                    // remove old, unprocessed workflows
                    foreach (var item in _layoutWorkflowList.Where(x => !x.LayoutProcessed).ToList())
                    {
                        _logLWs.Debug(() => $"remove from list item='{item.ToStringEx()}'");
                        _layoutWorkflowList.Remove(item);
                    }

                    // create workflow
                    var toAdd = new LayoutWorkflow();
                    _layoutWorkflowList.Add(toAdd);

                    _logLWs.Debug(() => $"toAdd='{toAdd.ToStringEx()}'");

                    return toAdd;
                }
            }

            /// <summary>
            /// Returns the newest workflow by creation time, processed or not, or null when the
            /// list is empty.
            /// </summary>
            public LayoutWorkflow Last()
            {
                lock (thisLock)
                {
                    _logLWs.MyDebug("called", MethodInfo.GetCurrentMethod().Name);

                    LayoutWorkflow returnValue = null;

                    if (_layoutWorkflowList.Count > 0)
                        returnValue = _layoutWorkflowList.OrderByDescending(x => x.Created).FirstOrDefault();

                    _logLWs.Debug(() => $"returnValue='{returnValue.ToStringEx()}'");

                    return returnValue;
                }
            }

            /// <summary>
            /// Returns the newest processed workflow, or null when none is processed.
            /// </summary>
            public LayoutWorkflow LastProcessed()
            {
                lock (thisLock)
                {
                    _logLWs.MyDebug("called", MethodInfo.GetCurrentMethod().Name);

                    LayoutWorkflow returnValue = null;

                    if (_layoutWorkflowList.Count > 0)
                        returnValue = _layoutWorkflowList.Where(x => x.LayoutProcessed).OrderByDescending(x => x.Created).FirstOrDefault();

                    _logLWs.Debug(() => $"returnValue='{returnValue.ToStringEx()}'");

                    return returnValue;
                }
            }

            /// <summary>
            /// Removes only processed workflows; unprocessed ones are left for CreateNew to drop.
            /// </summary>
            public void ClearProcessed()
            {
                lock (thisLock)
                {
                    _logLWs.MyDebug("called", MethodInfo.GetCurrentMethod().Name);

                    // remove processed workflows
                    foreach (var item in _layoutWorkflowList.Where(x => x.LayoutProcessed).ToList())
                    {
                        _logLWs.Debug(() => $"remove from list item='{item.ToStringEx()}'");
                        _layoutWorkflowList.Remove(item);
                    }
                }


            }

            public override string ToString()
            {
                return $"LayoutWorkflows: _layoutWorkflowList='{_layoutWorkflowList.ToStringEx()}'";
            }
        }

        /// <summary>
        /// Tracks one layout pass for an item uri and format: its cancellation source, its
        /// processing state and the layout snapshot taken after processing. Later layouts are
        /// compared against that snapshot to decide on saving.
        /// </summary>
        private class LayoutWorkflow : ILayoutWorkflow
        {
            private static readonly log4net.ILog _logLW = log4net.LogManager.GetLogger("cyroRel.Forms.Controls.DocumentGrid.DocumentGridcyroRelViewModel.LayoutWorkflow");

            public bool LayoutProcessed { get; set; }
            public bool ProcessingHadErrors { get; set; }
            public CancellationTokenSource TokenSource { get; set; }
            public string ItemUri { get; set; }
            public int FormatId { get; set; }
            public CreatecyroRelGridHeadersPayload Payload { get; set; }
            public DateTime Created { get; set; }

            private string _currentLayout;
            private string _unChangedProcessedLayout;

            public LayoutWorkflow()
            {
                _logLW.MyDebug("called", MethodInfo.GetCurrentMethod().Name);

                // Every workflow starts unprocessed, with its own cancellation source and a
                // creation time that Last and LastProcessed sort by.
                TokenSource = new CancellationTokenSource();
                LayoutProcessed = false;
                Created = DateTime.Now;
            }

            /// <summary>
            /// Saving is allowed only after processing finished without errors.
            /// </summary>
            public bool CanSave { get => !ProcessingHadErrors && LayoutProcessed; }

            public override string ToString()
            {
                return $"LayoutWorkflow: LayoutProcessed='{LayoutProcessed}', ProcessingHadErrors='{ProcessingHadErrors}', " +
                    $"TokenSource='{TokenSource.ToStringEx()}', ItemUri='{ItemUri.ToStringEx()}', FormatId='{FormatId}', Payload='{Payload.ToStringEx()}', " +
                    $"Created='{Created.ToStringEx()}'";
            }

            /// <summary>
            /// CallerMemberName fills methodname with the calling member for the log. The result is
            /// true only when CanSave holds and HasChanged reports a difference. Because of
            /// short-circuit evaluation, HasChanged runs, and records _currentLayout, only when
            /// CanSave is true.
            /// </summary>
            public bool NeedsSaving(string currentLayout, [System.Runtime.CompilerServices.CallerMemberName] string methodname = "NotSet")
            {
                _logLW.Debug(() => $"NeedsSaving called from {methodname.ToStringEx()} " +
                    $"with currentLayout='{currentLayout.ToStringEx()}'");

                return CanSave && HasChanged(currentLayout);
            }

            /// <summary>
            /// Remembers the given layout for PrintUnEqualLayouts. With no snapshot yet, it reports
            /// a change. Otherwise both layouts are normalized by XamDataGridLayoutHelper, parsed
            /// as XML and compared with XNode.DeepEquals. XElement.Parse throws on text that is not
            /// well-formed XML.
            /// </summary>
            public bool HasChanged(string currentLayout)
            {
                _logLW.Debug(() => $"HasChanged called with currentLayout='{currentLayout}'");
                _currentLayout = currentLayout;

                if (_unChangedProcessedLayout == null)
                {
                    _logLW.Debug("_unChangedProcessedLayout is null, returning true");
                    return true;
                }

                // The local holds the negated comparison, so the method returns true when the
                // normalized layouts differ.
                var deepEquals = !XNode.DeepEquals(XElement.Parse(XamDataGridLayoutHelper.Normalize(_unChangedProcessedLayout)), XElement.Parse(XamDataGridLayoutHelper.Normalize(currentLayout)));

                _logLW.Debug(() => $"deepEquals='{deepEquals}'");

                return deepEquals;


            }

            /// <summary>
            /// Logs the last compared layout next to the snapshot, for diagnosing a reported
            /// difference.
            /// </summary>
            public void PrintUnEqualLayouts()
            {
                _logLW.Debug(() => $"PrintUnEqualLayouts called, currentLayout='{_currentLayout.ToStringEx()}'");

                if (_unChangedProcessedLayout != null)
                {
                    _logLW.Debug(() => $"_unChangedProcessedLayout='{_unChangedProcessedLayout.ToStringEx()}'");
                }
                else
                {
                    _logLW.Debug("_unChangedProcessedLayout is null");
                }
            }

            /// <summary>
            /// Sets the baseline that HasChanged compares against; passing null makes every later
            /// comparison report a change.
            /// </summary>
            public void SaveUnchangedProcessedLayout(string unChangedLayout)
            {
                _logLW.Debug(() => $"SaveUnchangedProcessedLayout called, unChangedLayout='{unChangedLayout.ToStringEx()}'");

                _unChangedProcessedLayout = unChangedLayout;
            }
        }

        #endregion
    }

}
