/*
 * Backs a full-text document list: it holds the current search query and a data provider built on
 * the shared hierarchy provider, and acts on the item URIs the view puts in SelectedItemUris.
 * Dragging turns the selected URIs into documents and starts a copy-or-move drag. Opening parses
 * one URI and then either downloads the item under a generated .msg name or loads and opens the
 * document on a background task. Items whose hierarchy has an Outlook site are handled differently
 * in both paths.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.DocList;
using cyroRel.Forms.Controls.SearchResultPagingFullText;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.FTDocList
{
    public class FTDocListViewModel : DocListViewModelBase
    {
        #region Logging

        /// <summary>
        /// Logger scoped to this class and shared by every instance.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<FTDocListViewModel>();

        #endregion

        private readonly SearchResultFullTextViewModel _ftViewModel;
        private SearchQuery _currentSearchQuery;
        private IDocListDataProvider _currentProvider;

        public FTDocListViewModel(SearchResultFullTextViewModel ftViewModel, SearchQuery searchQuery)
        {
            _ftViewModel = ftViewModel;
            // The provider gets whatever _hierarchyProvider holds at this point, which is after
            // the base constructor has run.
            _currentProvider = new FTDocListProvider(_hierarchyProvider);
            _currentSearchQuery = searchQuery;
        }

        public void StartDragDrop(object sender)
        {
            // With nothing selected there is nothing to drag.
            if (SelectedItemUris == null || SelectedItemUris.Count == 0)
                return;

            // Only URIs that carry an Eid can be dragged, and each is reduced to its short URL.
            // For example, if three URIs are selected and one has no Eid, two documents are
            // requested.
            var onlyDragableItemUris = SelectedItemUris.Select(i => new ItemURI(i)).Where(i => i.HasEid).Select(i => i.ShortUrl).ToList();

            if (!onlyDragableItemUris.Any())
                return;

            // Fetches all draggable documents in one call and waits for them on the calling
            // thread.
            var itemResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_GetMultipleAsync(onlyDragableItemUris, false, true));

            // A failed or empty result ends the drag with no message.
            if (itemResult.IsSuccess && itemResult.Result != null && itemResult.Result.Count > 0)
            {
                var selectItems = new List<SelectedItem>();

                foreach (var hitem in itemResult.Result)
                {
                    // Null entries in the result are skipped rather than added.
                    if (hitem != null)
                    {
                        var selItem = new SelectedItem(hitem);

                        int hierarchyID = new ItemURI(hitem.ItemUri).HierarchyID;
                        // For items in a hierarchy with an Outlook site and a non-empty
                        // ImportName, the drag file name is built from ImportName. It passes 50
                        // and the extension taken from WebDavName, such as ".msg" from "a1b2.msg".
                        if (_hierarchyProvider.HasSiteItemSync(HierarchySiteType.Outlook, hierarchyID) && !string.IsNullOrEmpty(hitem.ImportName))
                        {
                            selItem.FileName = PathHelper.CreateValidFileName(hitem.ImportName, 50, Path.GetExtension(hitem.WebDavName));
                        }

                        selectItems.Add(selItem);
                    }
                }

                // Every result entry was null, so there is nothing to hand to the drag.
                if (selectItems.Count == 0)
                    return;

                var data = DataObjectEx.CreateForDocument(selectItems.ToArray(), "");
                data.OperationFinished = (arg) => _log.Debug("DataObjectEx: => Finished {Arg}", arg);
                // Offers both copy and move to the drop target; completion is only logged.
                data.DoDragDrop(DragDropEffects.Copy | DragDropEffects.Move, true, null, null);
            }
        }

        /// <summary>
        /// Returns at once and does the work on a thread-pool task, so callers get neither a result
        /// nor an error back.
        /// </summary>
        public void OpenDocument(string itemUri)
        {
            if (string.IsNullOrEmpty(itemUri))
                return;

            ItemURI parsedItemUri = null;
            // A malformed URI is logged and then treated like a URI without an Eid, which means
            // nothing opens.
            try
            {
                parsedItemUri = new ItemURI(itemUri);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Failed to parse itemUri='{ItemUri}'", itemUri);
            }

            if (parsedItemUri == null || !parsedItemUri.HasEid)
                return;


            // Outlook-site items are downloaded under a fresh GUID file name with a .msg
            // extension, so each open uses its own file name.
            if(_hierarchyProvider.HasSiteItemSync(HierarchySiteType.Outlook, parsedItemUri.HierarchyID))
            {
                _ = Task.Run(async () =>
                {
                    var name = Guid.NewGuid().ToString() + ".msg";
                    await _hierarchyProvider.Document_DownloadAndOpenAsync(parsedItemUri, name);
                });
                return;
            }

            _ = Task.Run(async () =>
            {
                // Other items are looked up again by the raw URI string and then opened. A failed
                // lookup does nothing, while a failed open shows a localized message naming the
                // document's WebDavName.
                var docTask = await _hierarchyProvider.Document_GetByItemUriAsync(itemUri, false);
                if (docTask.IsSuccess && docTask.Result != null)
                {
                    var openTask = await _hierarchyProvider.Document_OpenAsync(docTask.Result);
                    if (openTask.IsFailure)
                    {
                        cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowFailure(string.Format(Localization.Failure_OpenDocument, docTask.Result.WebDavName));
                    }
                }
            });
        }

        #region Public Properties

        /// <summary>
        /// Contains the currently displayed DocumentsList SearchQuery
        /// </summary>
        public SearchQuery CurrentSearchQuery
        {
            get => _currentSearchQuery;
            set
            {
                // Notify is raised only when a different query is assigned.
                if (_currentSearchQuery != value)
                {
                    _currentSearchQuery = value;
                    Notify(nameof(CurrentSearchQuery));
                }
            }
        }

        public IDocListDataProvider CurrentProvider
        {
            get => _currentProvider;
            // SetProperty raises change notification only when the value differs.
            set => SetProperty(ref _currentProvider, value);
        }

        private List<string> _selectedItemUris;
        /// <summary>
        /// Stores the list exactly as the view assigns it, with no change notification.
        /// StartDragDrop reads it fresh each time it runs.
        /// </summary>
        public List<string> SelectedItemUris
        {
            get { return _selectedItemUris; }
            set
            {
                if (_selectedItemUris != value)
                {
                    _selectedItemUris = value;
                }
            }
        }
        #endregion
    }
}
