/*
 * Shows the mailbox documents that belong to the item selected in the element tree, and tracks
 * whether a grid layout has changed since it was processed. Tree selection events and visibility
 * changes put item URIs into a blocking queue. A single background task drains the queue and loads
 * only the newest URI. For that URI it fetches the documents through the hierarchy provider, then
 * on the dispatcher rebuilds the grid headers and rows and applies any pending preselection.
 * Selection state, drag and drop, double-click opening and context menu refresh act on the rows
 * this load produced.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common.IconCreator;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.ContextMenuManager;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Localization = cyroRel.Resources.Localization;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    /// <summary>
    /// Grid rows are swapped as a whole collection on each load, so bindings see one property
    /// change rather than one change per row.
    /// </summary>
    public class DocumentGridNORNENIAViewModel : DocumentGridBaseViewModel
    {
        #region Klasse: LayoutWorkflow
        /// <summary>
        /// Per-layout bookkeeping: a baseline layout string is stored once processing succeeds, and
        /// later layouts are compared against it to decide whether saving is worthwhile.
        /// </summary>
        private class LayoutWorkflow : ILayoutWorkflow
        {
            private static readonly log4net.ILog _logLW = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            #region Properties
            public bool LayoutProcessed
            {
                get;
                set;
            }

            public bool ProcessingHadErrors
            {
                get;
                set;
            }

            public CancellationTokenSource TokenSource
            {
                get;
                set;
            }

            public string ItemUri
            {
                get;
                set;
            }

            public int FormatId
            {
                get;
                set;
            }

            public CreateNORNENIAGridHeadersPayload Payload
            {
                get;
                set;
            }

            public DateTime Created
            {
                get;
                set;
            }
            #endregion

            #region Fields
            private string _currentLayout;
            private string _unChangedProcessedLayout;
            #endregion

            #region Constructor
            public LayoutWorkflow()
            {
                _logLW.MyDebug("called");
                TokenSource = new CancellationTokenSource();
                LayoutProcessed = false;
                Created = DateTime.Now;
            }
            #endregion

            #region Methods
            /// <summary>
            /// Saving is allowed only after processing finished without errors; both flags are set
            /// from outside this class.
            /// </summary>
            public bool CanSave => !(ProcessingHadErrors) && LayoutProcessed;

            public override string ToString()
            {
                return $"LayoutWorkflow: LayoutProcessed='{LayoutProcessed}', ProcessingHadErrors='{ProcessingHadErrors}', TokenSource='{TokenSource.ToStringEx()}', ItemUri='{ItemUri.ToStringEx()}', FormatId='{FormatId}', Payload='{Payload.ToStringEx()}', Created='{Created.ToStringEx()}'";
            }

            /// <summary>
            /// CanSave is evaluated first and short-circuits, so when saving is not allowed
            /// HasChanged never runs and the stored current layout is not updated.
            /// </summary>
            public bool NeedsSaving(string currentLayout, [CallerMemberName] string methodname = "NotSet")
            {
                _logLW.Debug(() => $"NeedsSaving called from {methodname.ToStringEx()} with currentLayout='{currentLayout.ToStringEx()}'");
                return (CanSave && this.HasChanged(currentLayout));
            }

            /// <summary>
            /// Records the layout it was given so PrintUnEqualLayouts can log the last compared
            /// pair.
            /// </summary>
            public bool HasChanged(string currentLayout)
            {
                _logLW.Debug(() => $"HasChanged called with currentLayout='{currentLayout}'");
                _currentLayout = currentLayout;

                // Without a baseline every layout counts as changed, so the first check after
                // construction always reports a change.
                if (_unChangedProcessedLayout == null)
                {
                    _logLW.Debug("_unChangedProcessedLayout is null, returning true");
                    return true;
                }
                // Both strings are normalized and parsed before the structural comparison; if
                // either normalized string is not well-formed XML, XElement.Parse throws and the
                // exception reaches the caller.
                var retVal = !XNode.DeepEquals(XElement.Parse(XamDataGridLayoutHelper.Normalize(_unChangedProcessedLayout)), XElement.Parse(XamDataGridLayoutHelper.Normalize(currentLayout)));
                _logLW.Debug(() => $"deepEquals='{retVal}'");
                return retVal;
            }

            /// <summary>
            /// Diagnostic only: logs the last compared layout and the baseline, and changes no
            /// state.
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
            /// Replaces the baseline used by HasChanged; passing null makes every later comparison
            /// report a change again.
            /// </summary>
            public void SaveUnchangedProcessedLayout(string unChangedLayout)
            {
                _logLW.Debug(() => $"SaveUnchangedProcessedLayout called, unChangedLayout='{unChangedLayout.ToStringEx()}'");
                _unChangedProcessedLayout = unChangedLayout;
            }
            #endregion
        }
        #endregion

        #region Definitions
        /// <summary>
        /// Signature for handlers that receive the header-creation payload built during a load.
        /// </summary>
        public delegate void CreateNORNENIAGridHeadersHandler(CreateNORNENIAGridHeadersPayload payload);
        #endregion

        #region Fields
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private MainViewModel _mainViewModel;
        private ObservableCollection<MailBoxDocumentVisual> _documentItems;
        /// <summary>
        /// Holds at most one URI, because AddItemUriForPreselect replaces the list. It is emptied
        /// after the next load tries to select from it.
        /// </summary>
        private List<string> _preselectDocumentItemUris = new List<string>();
        /// <summary>
        /// URI of the last successful load; IsVisible re-queues it, and a hierarchy provider
        /// reinitialization clears it.
        /// </summary>
        private string _currentlyLoadedItemUri;
        private bool _gridVisibility = true;
        private DocumentGridControl _control;
        /// <summary>
        /// Filled from UI events and drained by the single worker task started in the constructor.
        /// </summary>
        private BlockingCollection<string> itemUriProcessingQueue;
        private bool _documentsLoading;
        #endregion

        #region Constructor
        public DocumentGridNORNENIAViewModel(MainViewModel mainViewModel, DocumentGridControl control)
        {
            _log.MyInfo("called");
            // The grid starts with one blank row until the first load clears and replaces the
            // collection.
            DocumentItems = new ObservableCollection<MailBoxDocumentVisual>(new List<MailBoxDocumentVisual>
            {
                new MailBoxDocumentVisual()
            });

            _mainViewModel = mainViewModel;
            _control = control;

            itemUriProcessingQueue = new BlockingCollection<string>();

            DataGridViewModel = new DataGridFilterGroupViewModel();

            CreateEmptySpaceContextMenu();
            CreateDocumentContextMenu();

            // A preselection is only stored here; it is applied after the next load finishes
            // building rows.
            _eventAggregator.GetEvent<DocumentGridAddItemUriForPreselect>().Subscribe((itemUri) =>
            {
                AddItemUriForPreselect(itemUri);
            });

            _eventAggregator.GetEvent<ActiveTreeNodeChangedEvent>().Subscribe((elementTreeNodeVisual) =>
            {
                NewEleTreeNodeToProgress(elementTreeNodeVisual);
            });


            _eventAggregator.GetEvent<DocumenToggleGroupingRequestedEvent>().Subscribe((o) =>
            {
                DataGridViewModel.ToggleGrouping();
            });

            _eventAggregator.GetEvent<DocumenToggleFilteringRequestedEvent>().Subscribe((o) =>
            {
                DataGridViewModel.ToggleFiltering();
            });

            // Clearing the remembered URI stops IsVisible from reloading an item that was fetched
            // through the previous provider.
            _eventAggregator.GetEvent<ReInitializeHierarchyProvider>().Subscribe((o) =>
            {
                _currentlyLoadedItemUri = string.Empty;
            });

            // The worker task lives for the lifetime of the view model. GetConsumingEnumerable
            // blocks while the queue is empty, so loads run one at a time off the UI thread.
            Task.Run(() =>
            {
                foreach (var item in itemUriProcessingQueue.GetConsumingEnumerable())
                {
                    // Example: if A, B and C are queued quickly, A is taken while two remain and
                    // is skipped, B is skipped with one remaining, and only C is loaded.
                    if (itemUriProcessingQueue.Count == 0)   // wenn in der Zwischenzeit bereits ein Eintrag hinzugefügt wird, muss der aktuell zu bearbetaende übersprungen werden!
                    {
                        DocumentsLoading = true;
                        try
                        {
                            LoadDocsAndHeaderforItemUri(item);
                        }
                        catch (Exception ex)
                        {
                            _log.Exception(ex, "");
                        }
                        finally
                        {
                            // Resetting the flag in finally means a failed load still clears the
                            // loading indicator.
                            DocumentsLoading = false;
                        }
                    }
                }
            });

        #endregion
        }

        private void NewEleTreeNodeToProgress(ElementTreeNodeVisual eleTreeNode)
        {
            if (eleTreeNode != null && eleTreeNode.Item != null && !string.IsNullOrEmpty(eleTreeNode.Item.ItemURI))
            {
                NewItemUriToProgress(eleTreeNode.Item.ItemURI);
            }
        }

        /// <summary>
        /// URIs are dropped while the grid is hidden; IsVisible queues the remembered URI again
        /// when it is shown.
        /// </summary>
        private void NewItemUriToProgress(string itemUri)
        {
            _log.MyInfo("called");
            _log.Debug(() => $"add itemUri='{itemUri.ToStringEx()}' to Queue");
            if (_isVisible)
            {
                itemUriProcessingQueue.Add(itemUri);
            }
        }

        private void LoadDocsAndHeaderforItemUri(string itemUri)
        {
            _log.MyInfo("called");
            _log.Debug(() => $"process itemUri='{itemUri.ToStringEx()}' from Queue");
            // Runs on the worker thread. Filters are reset and rows and selection are cleared
            // before the fetch, so a failed or empty load leaves an empty grid.
            DataGridViewModel.SetAllTo(false);

            // The bound collection is changed on the UI dispatcher, since the grid observes it.
            Helper.CurrentDispatcher.Invoke(() =>
            {
                DocumentItems.Clear();
            });

            SelectedDocuments = null;
            ActiveDocument = null;
            // An empty URI leaves the grid cleared and does not touch the remembered URI.
            if (string.IsNullOrEmpty(itemUri))
            {
                return;
            }

            // Blocks the worker thread until the provider returns; newer URIs wait in the queue
            // meanwhile and are collapsed by the skip check.
            var docsResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_GetMailBoxDocumentsAsync(itemUri));
            // On failure the remembered URI keeps its previous value, so becoming visible reloads
            // the last item that did load.
            if (docsResult.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                _log.Error(() => $"Could not get the documents for itemUri='{itemUri.ToStringEx()}'");
                Helper.ShowMessageBoxFailure(Localization.UnhandledExceptionMessage);
                return;
            }
            _currentlyLoadedItemUri = itemUri;

            Helper.CurrentDispatcher.Invoke(() =>
            {
                var payLoad = new CreateNORNENIAGridHeadersPayload(itemUri,
                                                              _hierarchyProvider.MailFields,
                                                              MailFieldViewSettings.MailFormatId,
                                                              nameof(LoadDocsAndHeaderforItemUri));
                // Headers are rebuilt with Force set, before any rows are created for the new
                // item.
                payLoad.Force = true;
                _control.CreateNORNENIAGridHeaders(payLoad);

                var documentVisuals = new List<MailBoxDocumentVisual>();
                foreach (MailBoxDocument document in docsResult.Result)
                {
                    // Each document is converted separately, so one that throws is logged and left
                    // out while the rest still appear.
                    try
                    {
                        var visual = new MailBoxDocumentVisual();
                        visual.RECEIVEDDATE = document.Mail_ReceivedDate;
                        visual.SUBJECT = document.Mail_Subject;
                        visual.DOCNAME = document.DocName;
                        visual.TO = document.Mail_TO;
                        visual.FROM = document.Mail_FROM;
                        visual.CC = document.Mail_CC;
                        visual.BCC = document.Mail_BCC;
                        visual.WEBDAVNAME = document.WebDavName;
                        visual.ATTACHMENTCOUNT = document.AttachmentCount;
                        visual.VERSION = document.Version;
                        visual.MODIFIEDDATE = document.ModifiedDate;
                        visual.ExtensionIcon = new ExtensionIconVisual();
                        visual.IconItemStatus = new ItemStatusIcons(document.ItemStatus);

                        string extension = string.Empty;
                        try
                        {
                            // Path.GetExtension gives ".msg" for "report.msg" and an empty string
                            // when there is no extension. If it throws, the extension stays empty.
                            extension = Path.GetExtension(visual.WEBDAVNAME);
                        }
                        catch (Exception ex)
                        {
                            _log.Exception(ex, "");
                        }

                        // Rows without an extension keep the blank icon visual created above.
                        if (!string.IsNullOrEmpty(extension))
                        {
                            visual.ExtensionIcon.SetIconBitmapSource(IconReader.GetIconFromExtension(extension, IconSize.Small));
                        }

                        visual.ItemUri = new ItemURI(document.ItemURI);
                        documentVisuals.Add(visual);
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex, "");
                    }
                }

                // Replacing the collection instead of adding rows to the cleared one raises a
                // single change notification for the whole result.
                DocumentItems = new ObservableCollection<MailBoxDocumentVisual>(documentVisuals);
                TrySelectDocumentsFromPreselectList();
            });
        }

        #region ManageGridPreSelection
        private void AddItemUriForPreselect(string itemUri)
        {
            _log.MyInfo("called");
            _log.Debug(() => $"itemUri='{itemUri.ToStringEx()}'");
            // The last request wins: any earlier pending URI is discarded.
            _preselectDocumentItemUris = new List<string> { itemUri };
        }
        /// <summary>
        /// Selects every row whose URI is in the pending list. The first match becomes the active
        /// document. With no match the selection becomes an empty array and the active document
        /// null.
        /// </summary>
        private void TrySelectDocumentsFromPreselectList()
        {
            _log.MyInfo("called");
            if (_preselectDocumentItemUris.Count > 0)
            {
                _log.Debug("itemuri to select available");

                var selectedDocs = new List<MailBoxDocumentVisual>();

                foreach (MailBoxDocumentVisual item in DocumentItems)
                {
                    if (item is null)
                        continue;

                    if (string.IsNullOrEmpty(item.ItemUri))
                        continue;

                    if (_preselectDocumentItemUris.Contains(item.ItemUri))
                    {
                        selectedDocs.Add(item);
                    }
                }

                // The list is cleared even when nothing matched, so a preselection applies to one
                // load only.
                _preselectDocumentItemUris.Clear();

                SelectedDocuments = selectedDocs.ToArray<object>();
                ActiveDocument = selectedDocs.FirstOrDefault();
            }
            else
            {
                _log.Debug("no doc itemuri to select available");
            }
        }

        #endregion
        /// <summary>
        /// Selects the first row whose subject starts with the key, ignoring case; for example
        /// "inv" matches "Invoice 42". With no match, the current selection is left unchanged.
        /// </summary>
        public override void TrySelectDocByName(string sKey)
        {
            _log.MyInfo("called");
            _log.Debug(() => $"sKey='{sKey.ToStringEx()}'");

            if (DocumentItems is null)
                return;

            if (DocumentItems.Count <= 0)
                return;

            foreach (MailBoxDocumentVisual item in DocumentItems)
            {
                if (item is null)
                    continue;

                if (string.IsNullOrEmpty(item.SUBJECT))
                    continue;

                if (item.SUBJECT.StartsWith(sKey, StringComparison.InvariantCultureIgnoreCase))
                {
                    SelectedDocuments = new object[] { item };
                    ActiveDocument = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Makes the first selected row active; nothing changes when there are no rows or no
        /// selection.
        /// </summary>
        public override void ActivateSelectedDoc()
        {
            _log.MyInfo("called");
            if (DocumentItems == null || DocumentItems.Count <= 0)
            {
                return;
            }

            if (SelectedDocuments == null || SelectedDocuments.Length == 0)
            {
                return;
            }

            ActiveDocument = SelectedDocuments.FirstOrDefault();
        }
        /// <summary>
        /// The menu is built asynchronously, so the constructor continues before
        /// DocumentContextMenuItems is assigned.
        /// </summary>
        private async void CreateDocumentContextMenu()
        {
            _log.MyInfo("called");
            DocumentContextMenuItems = await ContextMenuManager.BuildMenu(Helper.ToLongString(DocumentGridNORNENIAContextMenuIdentifiers.DocumentGridDocumentCtx));
        }

        private async void CreateEmptySpaceContextMenu()
        {
            _log.MyInfo("called");
            ContextMenuItems = await ContextMenuManager.BuildMenu(Helper.ToLongString(DocumentGridNORNENIAContextMenuIdentifiers.DocumentGridEmptySpaceCtx));
        }

        #region Properties

        /// <summary>
        /// Builds a new list on every read and returns an empty list when nothing is selected.
        /// Every selected object is cast to MailBoxDocumentVisual.
        /// </summary>
        public List<MailBoxDocumentVisual> SelectedDocumentItems
        {
            get
            {
                if (SelectedDocuments == null)
                    return new List<MailBoxDocumentVisual>();
                else
                    return SelectedDocuments.Cast<MailBoxDocumentVisual>().ToList();
            }
        }

        public bool GridVisible
        {
            get
            {
                return _gridVisibility;
            }
            set
            {
                SetProperty(ref _gridVisibility, value);
            }
        }

        public bool DocumentsLoading
        {
            get
            {
                return _documentsLoading;
            }
            set
            {
                SetProperty(ref _documentsLoading, value);
            }
        }
        /// <summary>
        /// Diese Liste wird an das DocumentGridNORNENIA gebindet.
        /// Sie stellt die im ActiveTree ausgewählte Fälle als Zeilen dar.
        /// </summary>
        public ObservableCollection<MailBoxDocumentVisual> DocumentItems
        {
            get { return _documentItems; }
            set { SetProperty(ref _documentItems, value); }
        }
        #endregion



        /// <summary>
        /// Drags the selected rows as document items, described by URI, WebDAV name and dates; with
        /// no selection no drag starts.
        /// </summary>
        public override void StartDragDrop(object sender)
        {
            var lsvITems = SelectedDocumentItems;

            if (lsvITems != null && lsvITems.Count > 0)
            {
                SelectedItem[] selectedItems = new SelectedItem[lsvITems.Count];

                for (int iIndex = 0; iIndex < selectedItems.Length; iIndex++)
                {
                    var doc = lsvITems.ElementAt(iIndex);
                    selectedItems[iIndex] = new SelectedItem();
                    selectedItems[iIndex].ItemUri = doc.ItemUri;
                    selectedItems[iIndex].FileName = doc.WEBDAVNAME;
                    // MODIFIEDDATE supplies both the creation and the modified date, with the
                    // current time as the fallback when it is null.
                    selectedItems[iIndex].CreationDate = doc.MODIFIEDDATE ?? DateTime.Now;
                    selectedItems[iIndex].ModifiedDate = doc.MODIFIEDDATE ?? DateTime.Now;
                }

                DataObjectEx dO = DataObjectEx.CreateForDocument(selectedItems, "");
                dO.OperationFinished = (arg) =>
                {
                    _log.DebugFormat("DataObjectEx: => Finished {0}", arg);
                };


                // Offers both copy and move to the drop target.
                dO.DoDragDrop(DragDropEffects.Copy | DragDropEffects.Move, true);
            }
        }

        public override void Drop_Execute(DragEventArgs e)
        {

        }

        /// <summary>
        /// Reporting no allowed effect means the grid accepts no drops.
        /// </summary>
        public override DragDropEffects DragOverGrid(DragEventArgs e)
        {
            return DragDropEffects.None;
        }

        /// <summary>
        /// Stores the flag that NewItemUriToProgress checks. Showing the grid queues a reload of
        /// the last loaded item, so its rows are fetched again.
        /// </summary>
        public override void IsVisible(bool visible)
        {
            _log.MyInfo("IsVisible");
            _log.Debug(() => $"visible='{visible}'");
            _isVisible = visible;

            if (visible && !string.IsNullOrEmpty(_currentlyLoadedItemUri))
            {
                NewItemUriToProgress(_currentlyLoadedItemUri);
            }
        }

        public override void GridDoubleClick_Execute(object p)
        {
            _log.MyInfo("GridDoubleClick_Execute");
            var mail = p as MailBoxDocumentVisual;
            _log.Debug(() => $"mail='{mail.ToStringEx()}'");

            if (mail != null)
            {
                // Download and open run on a pool thread so the UI stays responsive. A failure is
                // reported by message box with the WebDAV name; a null or non-document argument
                // does nothing.
                Task.Factory.StartNew(() =>
                {
                    var downloadResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_DownloadAndOpenAsync(mail.ItemUri, mail.WEBDAVNAME));

                    if (downloadResult.OperationResult == HierarchyProviderOperationResult.Failure)
                    {
                        Helper.ShowMessageBoxFailure($"Konnte '{mail.WEBDAVNAME}' nicht öffnen!");
                    }
                });

            }
        }

        /// <summary>
        /// Asks both the document menu and the empty-space menu to re-evaluate which commands can
        /// run.
        /// </summary>
        public override void RaiseCanExecuteContextMenus()
        {
            cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.RaiseCanExecuteChanged(Helper.ToLongString(DocumentGridNORNENIAContextMenuIdentifiers.DocumentGridDocumentCtx));
            cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.RaiseCanExecuteChanged(Helper.ToLongString(DocumentGridNORNENIAContextMenuIdentifiers.DocumentGridEmptySpaceCtx));
        }
    }
}
