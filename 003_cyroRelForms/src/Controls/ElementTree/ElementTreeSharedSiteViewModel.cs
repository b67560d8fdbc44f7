/*
 * Drives a tree of items shared with the user: a fixed "shareddocuments" entry plus shared
 * folders, loaded as the first level from the hierarchy provider. Initialize and ReInitialize
 * build the two context menus and then load that first level, and clipboard and delete actions go
 * to the folder command actions. The "shareddocuments" entry is kept out of refresh, drag and
 * drop. Opening a URI first checks the list of shared documents and selects the first root node on
 * a match. Otherwise it walks down from the matching root node along a path fetched from the
 * provider, reloading the first level once if allowed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Controls.DocumentGrid;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.Services.ContextMenuManager;
using cyroRel.Resources;
using cyroRel.Utils;
using Prism.Events;
using Serilog;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.ElementTree
{
    public class ElementTreeSharedSiteViewModel : ElementTreeBaseViewModel
    {
        /// <summary>
        /// Logger tagged with this view model's type, used for the open-URI failure paths.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<ElementTreeSharedSiteViewModel>();
        #region Initialize
        // ReSharper disable once UnusedMember.Global
        public ElementTreeSharedSiteViewModel(MainViewModel mainViewModel) : base(mainViewModel?.MainWindow)
        {
            // Kept so the failure message box in TryOpenItemURIs_Internal can be owned by the main
            // window.
            _mainViewModel = mainViewModel;
        }

        #region Private Members
        private readonly MainViewModel _mainViewModel;
        #endregion

        // ReSharper disable once InconsistentNaming
        public override async Task Initialize(bool selectFirstNode = true)
        {
            // IsInitialized is only set by CreateFirstLevel after a successful load, so a failed
            // load lets the next Initialize call try again.
            if (IsInitialized) return;
            CreateContextMenu();
            CreateContextMenuRoot();
            // Both menu builders are async void, so their items are assigned whenever BuildMenu
            // completes, which may be after this flag is set; the flag only stops ReInitialize
            // from building them again.
            ContextMenusInitialized = true;
            await CreateFirstLevel(selectFirstNode).ConfigureAwait(true);
        }

        private async Task CreateFirstLevel(bool selectFirstNode = true)
        {

            // Returns the root-level shared entries; a failed result empties the tree in the else
            // branch.
            var result = await _hierarchyProvider.TreeItem_GetSharedWithLinksAsync().ConfigureAwait(true);
            if (result.IsSuccess)
            {
                var allNodes = new ObservableCollection<ElementTreeNodeVisual>();
                foreach (var folder in result.Result)
                {
                    // The fixed "shareddocuments" URI gets the localized display name; the
                    // comparison is ordinal and case-sensitive.
                    if (folder.ItemURI.Equals("shareddocuments"))
                    {
                        folder.WebDavName = Localization.SharedDocumentsFolderName;
                    }

                    var newNode = ElementTreeNodeVisual.CreateFirstNode(folder, this);
                    allNodes.Add(newNode);
                }

                // The whole collection is replaced rather than cleared, so the tree rebinds to the
                // new set of root nodes.
                HierarchyNodeVisuals = allNodes;
                // Non-short-circuit & on two bools gives the same result as &&; selection happens
                // only when there is at least one node and the caller asked for it.
                if (allNodes.Count > 0 & selectFirstNode)
                    SelectNode(allNodes.ElementAt(0), true);

                IsInitialized = true;
            }
            else
            {
                // On failure the tree is emptied and IsInitialized stays false, and the select
                // event is published with null.
                HierarchyNodeVisuals = new ObservableCollection<ElementTreeNodeVisual>();
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }

        // ReSharper disable once InconsistentNaming
        public override async Task ReInitialize(bool selectFirstNode = true)
        {
            // Cleared first so that if the reload fails the view model counts as not initialized
            // and Initialize will load again.
            IsInitialized = false;

            if (!ContextMenusInitialized)
            {
                CreateContextMenu();
                CreateContextMenuRoot();
                ContextMenusInitialized = true;
            }

            await CreateFirstLevel(selectFirstNode).ConfigureAwait(true);
        }

        #endregion Initialize

        #region Basics

        public override void DeleteNode()
        {
            // Each clipboard and delete action runs the matching folder command with a null
            // parameter; if that command is null nothing happens.
            CommandActionRetriever.FolderDelete?.Execute(null);
        }

        public override void PasteFromClipboard()
        {
            CommandActionRetriever.FolderPaste?.Execute(null);
        }

        public override void CutElement()
        {
            CommandActionRetriever.FolderCut?.Execute(null);
        }

        public override void CopyToClipboard()
        {
            CommandActionRetriever.FolderCopy?.Execute(null);
        }

        public override void RaiseCanExecuteContextMenu()
        {
            // Signals a can-execute refresh for every item of the node context menu, looked up by
            // its identifier string.
            ContextMenuManagerBase.RaiseCanExecuteChanged(ElementTreeContextMenuIdentifiers.ElementTreeSharedSiteCtx.ToLongString());
        }


        public override void RaiseCanExecuteContextMenuRoot()
        {
            ContextMenuManagerBase.RaiseCanExecuteChanged(ElementTreeContextMenuIdentifiers.ElementTreeSharedSiteRootCtx.ToLongString());
        }

        [Obsolete("Not needed anymore when RefreshCurrentSelectedNodeItemAndChilds was replaced by TreeItemUriRefresh(UpdateItemWithChilds)")]
        public override async Task RefreshCurrentSelectedNodeItemAndChilds()
        {
            // The obsolete refreshes all skip the "shareddocuments" entry, and after updating they
            // publish the select event with null.
            if (SelectedElementTreeNodeVisual != null && !string.Equals(SelectedElementTreeNodeVisual.Item.ItemURI, "shareddocuments"))
            {
                await SelectedElementTreeNodeVisual.UpdateItemWithChilds();
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }

        [Obsolete("Replaced by TreeItemUriRefresh(UpdateChildren). NOT IN USE ANYMORE! This event will be removed 2015!", true)]
        public override async Task RefreshCurrentSelectedNodeChilds()
        {
            if (SelectedElementTreeNodeVisual != null && !string.Equals(SelectedElementTreeNodeVisual.Item.ItemURI, "shareddocuments"))
            {
                await SelectedElementTreeNodeVisual.UpdateChildrenWithoutCheck();
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }

        [Obsolete("Replaced by TreeItemUriRefresh(UpdateItem). This event will be removed in the future!")]
        public override async Task RefreshCurrentSelectedNodeItem()
        {
            if (SelectedElementTreeNodeVisual != null && !string.Equals(SelectedElementTreeNodeVisual.Item.ItemURI, "shareddocuments"))
            {
                await SelectedElementTreeNodeVisual.UpdateItem();
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }

        [Obsolete("Replaced by TreeItemUriRefresh(UpdateParent). NOT IN USE ANYMORE! This event will be removed 2015!", true)]
        public override async Task RefreshCurrentSelectedNodeParent()
        {
            if (SelectedElementTreeNodeVisual != null && !string.Equals(SelectedElementTreeNodeVisual.Item.ItemURI, "shareddocuments"))
            {
                // A root node has no ParentNode, so refreshing a root's parent falls back to
                // reloading the whole first level and selecting its first node.
                if (SelectedElementTreeNodeVisual.ParentNode != null)
                {
                    await SelectedElementTreeNodeVisual.UpdateParent();
                    _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
                }
                else
                    await ReInitialize(true);
            }
        }

        public override async void CreateContextMenu()
        {
            // Builds the node menu from its identifier; being async void, exceptions here are not
            // observed by callers.
            ContextMenuItems = await ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeSharedSiteCtx.ToLongString()).ConfigureAwait(true);
        }

        public override async void CreateContextMenuRoot()
        {
            ContextMenuRootItems = await ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeSharedSiteRootCtx.ToLongString()).ConfigureAwait(true);
        }

        #endregion Basics

        #region Drag&Drop&Import

        public override void StartDragSelectedNodes(object sender, ElementTreeNodeVisual node)
        {
            // Only folders can be dragged: documents, undefined items, items without a URI and the
            // "shareddocuments" entry are rejected.
            if (sender == null || node == null || node.Item == null || node.Item.ElementType == ElementType.Document || node.Item.ElementType == ElementType.Undefined || string.IsNullOrEmpty(node.Item.ItemURI) || string.Equals(node.Item.ItemURI, "shareddocuments"))
                return;

            // The payload is marked as "Cut" and the drag allows only Move, so a drop elsewhere
            // treats it as a move of the folder.
            var dataObject = DataObjectEx.CreateForFolder(node.Item.ItemURI, "Cut", node.Item.WebDavName);
            if (dataObject == null)
                return;

            // If sender is not a DependencyObject, the as-cast passes null as the drag source.
            DragDrop.DoDragDrop(sender as DependencyObject, dataObject, DragDropEffects.Move);
        }

        public override DragDropEffects DragOverTreeNode(ElementTreeNodeVisual node, DragEventArgs e)
        {
            // Unlike dragging, document nodes are valid targets here; only undefined items, empty
            // URIs and the "shareddocuments" entry refuse the drop.
            if (e == null || e.Data == null || node == null || node.Item == null || node.Item.ElementType == ElementType.Undefined || string.IsNullOrEmpty(node.Item.ItemURI) || string.Equals(node.Item.ItemURI, "shareddocuments"))
                return DragDropEffects.None;
            var dataObject = DataObjectEx.CreateDataObject(e.Data);

            return GetEffects(e, dataObject);
        }

        public override void DropOnTreeNode(ElementTreeNodeVisual node, DragEventArgs e)
        {
            if (node == null || e == null || e.Data == null || node.Item == null || node.Item.ElementType == ElementType.Undefined || string.IsNullOrEmpty(node.Item.ItemURI) || string.Equals(node.Item.ItemURI, "shareddocuments"))
                return;

            // The drop becomes an import into the target node's URI, built from the drag arguments
            // and run by the main view model.
            var import = new ImportValues(node.Item.ItemURI);
            import.SetDragEventArgs(e);
            MainViewModel.ExecuteImport(import);

            // Marked handled so parent elements do not process the same drop.
            e.Handled = true;
        }

        #endregion Drag&Drop&Import
        public override async Task RefreshTreeItem(string itemUri, TreeRefreshMode refreshMode)
        {
            // "shareddocuments" lives only at the root level, so just the root nodes are searched
            // and the loop stops at the first match.
            if (itemUri.Equals("shareddocuments"))
            {
                if (HierarchyNodeVisuals != null && HierarchyNodeVisuals.Count > 0)
                {
                    foreach (var node in HierarchyNodeVisuals)
                    {
                        if (node.Item != null && node.Item.ItemURI.Equals("shareddocuments"))
                        {
                            await RefreshNodeWithMode(node, refreshMode).ConfigureAwait(true);
                            break;
                        }
                    }
                }

                return;
            }
            // Any other URI is located anywhere in the loaded tree before being refreshed with the
            // given mode.
            var oldNode = FindItemUriInTree(itemUri);

            await RefreshNodeWithMode(oldNode, refreshMode).ConfigureAwait(true);
        }


        #region OpenItemURI

        public override async Task TryOpenItemUri(string itemUri, bool forceUpdate = false, bool noErrorMessage = false)
        {
            // Non-short-circuit | evaluates both flags; the first level is loaded without
            // selecting anything when not yet initialized or when an update is forced.
            if (!IsInitialized | forceUpdate)
            {
                await CreateFirstLevel(false).ConfigureAwait(true);
            }

            if (itemUri.Equals("shareddocuments"))
            {
                if (HierarchyNodeVisuals != null && HierarchyNodeVisuals.Count > 0)
                {
                    foreach (var newNode in HierarchyNodeVisuals)
                    {
                        if (newNode.Item != null && newNode.Item.ItemURI.Equals("shareddocuments"))
                        {
                            SelectNode(newNode, true);
                            break;
                        }
                    }
                }

                return;
            }

            try
            {
                // The constructed ItemURI is discarded; it serves only to make a malformed URI
                // throw into the catch, which logs, shows a message unless suppressed, and
                // publishes the select event with null.
                new ItemURI(itemUri);
                await TryOpenItemURIs_Internal(OpenItemURIsRequestedData.Create(itemUri), forceUpdate, noErrorMessage).ConfigureAwait(true);
            }
            catch (Exception e)
            {
                _log.Error(e, "Error in TryOpenItemUri([{ItemUri})", itemUri);
                if(!noErrorMessage)
                    CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_CantSelectFolder);

                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }
        public override async Task<bool> TryOpenItemURIs(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false)
        {
            // When the first level was just loaded here, the internal search is told not to reload
            // it again if the folder is not found.
            var reloadFirstLevelAllowed = true;
            if (!IsInitialized | forceUpdate)
            {
                await CreateFirstLevel(false).ConfigureAwait(true);
                reloadFirstLevelAllowed = false;
            }

            return await TryOpenItemURIs_Internal(openData, forceUpdate, noErrorMessage, reloadFirstLevelAllowed).ConfigureAwait(true);
        }

        private async Task<bool> TryOpenItemURIs_Internal(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false, bool reloadFirstLevelAllowed = true)
        {
            // The shared documents list is checked before any folder walk; a failed or null result
            // goes straight to the folder search.
            var allSharedDocs = await _hierarchyProvider.Document_GetSharedAsync().ConfigureAwait(true);
            if (allSharedDocs.IsFailure || allSharedDocs.Result == null)
            {
                _log.Information("failed getting Shared Documents, try select on of the shared folders");
            }
            else
            {
                if (openData.Documents.Any())
                {
                    // Requested documents are matched by comparing their string form with each
                    // shared document's ItemUri, exactly and case-sensitively.
                    var dList = allSharedDocs.Result
                        .Select(a => a.ItemUri).ToList();

                    var sdListCorrected = openData.Documents
                        .Where(a => dList.Contains(a.ToString()))
                        .ToList();

                    if (sdListCorrected.Any())
                    {
                        // If any requested document is shared, the first root node is selected and
                        // only the matched documents' ShortUrls are sent to the document grid for
                        // preselection.
                        SelectNode(HierarchyNodeVisuals.First(), false);
                        _eventAggregator.GetEvent<DocumentGridAddItemUrisForPreselect>()
                            .Publish(sdListCorrected.Select(a=>a.ShortUrl).ToArray());
                        return true;
                    }


                    // When none of the requested documents is shared, only a log entry is written
                    // and the code falls through to the folder search.
                    if (allSharedDocs.Result.Any())
                    {
                        _log.Information("failed getting Shared Documents, try select on of the shared folders");
                    }
                    else
                    {
                        _log.Information("no Shared Documents found, try select on of the shared folders");
                    }
                }
                else
                {
                    // With no documents requested, each shared document URI has Eid set to null
                    // and the resulting strings are compared with FolderUri ignoring case; a match
                    // selects the first root node.
                    if (allSharedDocs.Result.Select(a =>
                    {
                        var itemUri = new ItemURI(a.ItemUri);
                        itemUri.Eid = null;
                        return $"{itemUri}";
                    }).Distinct().Any(x => x.Equals(openData.FolderUri, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        SelectNode(HierarchyNodeVisuals.First(), false);
                        return true;
                    }
                }
            }

            // Folder search through the tree; returns the deepest node found or null.
            var firstFolderFound = await OpenItemURI_Internal(openData.FolderURI, forceUpdate, reloadFirstLevelAllowed).ConfigureAwait(true);
            if (firstFolderFound != null)
            {
                // Here all requested documents are sent for preselection, unfiltered, and
                // forceUpdate is set so the node is selected with false as its second argument.
                if (openData.Documents.Any())
                {
                    _eventAggregator.GetEvent<DocumentGridAddItemUrisForPreselect>()
                        .Publish(openData.Documents.Select(a=>a.ShortUrl).ToArray());
                    forceUpdate = true;
                }

                if (forceUpdate)
                    SelectNode(firstFolderFound, false);
                else
                    SelectNode(firstFolderFound, true);

                // Asks the view to bring the newly selected node into focus.
                _eventAggregator.GetEvent<FocusSelectedNode>().Publish(null);
                return true;
            }

            // Reaching here means neither the shared documents nor the tree walk found a target;
            // the message box is owned by the main window.
            if (!noErrorMessage)
            {
                CommonService.MessageBoxHelper.ShowFailure(_mainViewModel.MainWindow, Localization.Failure_CantSelectFolder);
            }


            return false;
        }

        private async Task<ElementTreeNodeVisual> OpenItemURI_Internal(ItemURI searchitemURI, bool forceUpdate = false, bool reloadFirstLevelAllowed = true)
        {
            // Null URI or an empty first level gives null without any provider call.
            if (searchitemURI == null || HierarchyNodeVisuals == null || HierarchyNodeVisuals.Count < 1)
                return null;

            // RemovePaging changes the ItemURI object passed in, so the caller's
            // openData.FolderURI loses its paging too.
            searchitemURI.RemovePaging();
            // The string form is taken once after paging removal and reused for the prefix test
            // and the provider path lookup.
            var searchItemUri = searchitemURI.ToString();


            var found = await OpenItemURI_FindFirstNode(searchitemURI, forceUpdate, searchItemUri).ConfigureAwait(true);
            if (found != null)
                return found;

            // One retry after reloading the first level, for root entries that were not loaded
            // yet; the retry's result is returned as is.
            if (reloadFirstLevelAllowed)
            {
                await CreateFirstLevel(false).ConfigureAwait(true);
                return await OpenItemURI_FindFirstNode(searchitemURI, forceUpdate, searchItemUri).ConfigureAwait(true);
            }

            return null;
        }

        private async Task<ElementTreeNodeVisual> OpenItemURI_FindFirstNode(ItemURI searchitemURI, bool forceUpdate, string searchItemUri)
        {
            // Root nodes are tried in order; the first that either equals the target or leads to
            // it by a successful path lookup wins.
            foreach (var newNode in HierarchyNodeVisuals)
            {
                ItemURI itemNode = null;
                // ReSharper disable once EmptyGeneralCatchClause
                try
                {
                    // Root entries whose URI cannot be parsed are skipped silently.
                    itemNode = new ItemURI(newNode.Item.ItemURI);
                }
                catch (Exception)
                {
                }

                if (itemNode != null)
                {
                    itemNode.RemovePaging();
                    // An exact match with a root node returns that root without any provider call.
                    if (searchitemURI == itemNode)
                    {
                        return newNode;
                    }

                    // A prefix test on the URI strings picks the root the target lies under, for
                    // example a root "a/b" for a target "a/b/c"; if the path lookup then fails,
                    // the loop goes on with the next root.
                    if (searchItemUri.StartsWith(itemNode))
                    {

                        // RunSync blocks on the provider call that returns the chain of items from
                        // the root down to the target.
                        var path = AsyncHelpers.RunSync(() => _hierarchyProvider.TreeItem_GetDownToItemAsync(searchItemUri));
                        if (path.IsSuccess && path.Result != null)
                        {
                            // ReSharper disable once AsyncConverter.AsyncAwaitMayBeElidedHighlighting
                            newNode.SetExpanded(true, false);
                            // The IndexRef starts at the root's level count, so the walk along the
                            // returned path begins at the level under this root.
                            var found = await OpenItemURI(searchitemURI, newNode, path.Result, new IndexRef(itemNode.GetLevelCount()), forceUpdate).ConfigureAwait(true);
#pragma warning disable 4014
                            // The remaining children of the root are loaded in the background and
                            // not awaited, so the found node is returned before they finish.
                            Task.Run(newNode.StartLoadOtherChilds);
#pragma warning restore 4014
                            // ReSharper disable once AsyncConverter.AsyncAwaitMayBeElidedHighlighting
                            return found;
                        }
                    }


                }

            }
            // No root matched or led to the target, so the caller may reload the first level once
            // or report failure.
            return null;
        }

        #endregion OpenItemURI
    }
}
