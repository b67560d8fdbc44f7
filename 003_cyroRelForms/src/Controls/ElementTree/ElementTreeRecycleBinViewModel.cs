/*
 * View model for the recycle-bin variant of the element tree. CreateFirstLevel fetches the
 * recycle-bin items from the hierarchy provider, gives the "recycleddocuments" item a localized
 * name and builds the top-level node visuals. Opening a URI goes through TryOpenItemUri or
 * TryOpenItemURIs, which reload the first level when needed and then search from the matching root
 * node, either through already loaded children or through a fetched sub tree. Drag and drop are
 * switched off, and context menus are built by async void calls that their callers cannot await.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API.Events;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using CommonServices = cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms.Controls.ElementTree;
using Resources = cyroRel.Resources;

public class ElementTreeRecycleBinViewModel : ElementTreeBaseViewModel
{
    private static readonly ILogger _log = Log.ForContext<ElementTreeRecycleBinViewModel>();

    private readonly MainViewModel _mainViewModel;

    /// <summary>
    /// A null mainViewModel passes a null window to the base constructor instead of throwing here.
    /// </summary>
    public ElementTreeRecycleBinViewModel(MainViewModel mainViewModel)
        : base(mainViewModel?.MainWindow) => _mainViewModel = mainViewModel;

    /// <summary>
    /// The context menus are created before the first level loads, and only when the tree is not
    /// yet initialized.
    /// </summary>
    public override async Task Initialize(bool selectFirstNode = true)
    {
        if (IsInitialized) return;

        CreateContextMenu();
        CreateContextMenuRoot();
        ContextMenusInitialized = true;

        await CreateFirstLevel(selectFirstNode);
    }

    /// <summary>
    /// Clearing IsInitialized means it becomes true again only if CreateFirstLevel succeeds; the
    /// menus are built at most once, guarded by ContextMenusInitialized.
    /// </summary>
    public override async Task ReInitialize(bool selectFirstNode = true)
    {
        IsInitialized = false;

        if (!ContextMenusInitialized)
        {
            CreateContextMenu();
            CreateContextMenuRoot();
            ContextMenusInitialized = true;
        }

        await CreateFirstLevel(selectFirstNode);
    }

    /// <summary>
    /// On success this replaces HierarchyNodeVisuals and sets IsInitialized. On failure it installs
    /// an empty collection and publishes a null selection event, leaving IsInitialized false so the
    /// next TryOpen call loads again. Provider exceptions propagate to the caller.
    /// </summary>
    private async Task CreateFirstLevel(bool selectFirstNode = true)
    {
        var stopWatch = Stopwatch.StartNew();
        try
        {
            _log.Debug("loading first level...");

            var hierarchyResult = await _hierarchyProvider.TreeItem_GetRecycleBinAsync();
            if (hierarchyResult.IsSuccess)
            {
                _log.Debug("updating result ({Elapsed})", stopWatch.Elapsed);


                var visuals = new ObservableCollection<ElementTreeNodeVisual>();
                foreach (var treeItem in hierarchyResult.Result)
                {
                    // The recycled-documents root shows a localized folder name instead of its
                    // stored WebDavName.
                    if (treeItem.ItemURI.Equals("recycleddocuments"))
                        treeItem.WebDavName = Resources.Localization.RecycledDocumentsFolderName;

                    visuals.Add(ElementTreeNodeVisual.CreateFirstNode(treeItem, this));
                }

                HierarchyNodeVisuals = visuals;

                // The single & evaluates both operands, but the result is the same as &&: the
                // first node is selected only when at least one exists and selectFirstNode is
                // true.
                if (visuals.Count > 0 & selectFirstNode) SelectNode(visuals.ElementAt(0), true, true);
                IsInitialized = true;

                stopWatch.Stop();
                _log.Debug("{Count} nodes loaded after {Elapsed}!", visuals.Count, stopWatch.Elapsed);
            }
            else
            {
                stopWatch.Stop();
                _log.Debug("no nodes loaded after {Elapsed}!", stopWatch.Elapsed);
                HierarchyNodeVisuals = new ObservableCollection<ElementTreeNodeVisual>();
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }
        finally
        {
            // Runs on every exit, including an exception from the provider, so the stopwatch never
            // keeps running.
            stopWatch.Stop();
        }
    }

    public override void RaiseCanExecuteContextMenu()
    {
        // Re-evaluates the CanExecute state of commands registered under the node context menu
        // identifier.
        Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.RaiseCanExecuteChanged(
            ElementTreeContextMenuIdentifiers.ElementTreeRecycleBinCtx.ToLongString());
    }

    public override void RaiseCanExecuteContextMenuRoot()
    {
        // Same as above, for the root context menu identifier.
        Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.RaiseCanExecuteChanged(
            ElementTreeContextMenuIdentifiers.ElementTreeRecycleBinRootCtx.ToLongString());
    }

    [Obsolete("Not needed anymore when RefreshCurrentSelectedNodeItemAndChilds was replaced by TreeItemUriRefresh(UpdateItemWithChilds)")]
    public override async Task RefreshCurrentSelectedNodeItemAndChilds()
    {
        if (SelectedElementTreeNodeVisual != null)
        {
            await SelectedElementTreeNodeVisual.UpdateItem();
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }

    /// <summary>
    /// Marked with error true, so any compiled call to this method fails; its body matches the
    /// non-error variant above.
    /// </summary>
    [Obsolete("Replaced by TreeItemUriRefresh(UpdateChildren). NOT IN USE ANYMORE! This event will be removed 2015!", true)]
    public override async Task RefreshCurrentSelectedNodeChilds()
    {
        if (SelectedElementTreeNodeVisual != null)
        {
            await SelectedElementTreeNodeVisual.UpdateItem();
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }

    [Obsolete("Replaced by TreeItemUriRefresh(UpdateParent). NOT IN USE ANYMORE! This event will be removed 2015!", true)]
    public override async Task RefreshCurrentSelectedNodeParent()
    {
        if (SelectedElementTreeNodeVisual != null)
        {
            await SelectedElementTreeNodeVisual.UpdateItem();
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }

    public override async void CreateContextMenu()
    {
        // As an async void method, this assigns ContextMenuItems whenever BuildMenu completes,
        // possibly after Initialize has already set ContextMenusInitialized.
        ContextMenuItems = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeRecycleBinCtx.ToLongString());
    }

    public override async void CreateContextMenuRoot()
    {
        ContextMenuRootItems = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeRecycleBinRootCtx.ToLongString());
    }

    /// <summary>
    /// Drag and drop are disabled in the recycle bin: nothing starts a drag, DragOver reports None,
    /// and drops are ignored.
    /// </summary>
    public override void StartDragSelectedNodes(object sender, ElementTreeNodeVisual node)
    {
    }

    public override DragDropEffects DragOverTreeNode(ElementTreeNodeVisual node, DragEventArgs e) => DragDropEffects.None;

    public override void DropOnTreeNode(ElementTreeNodeVisual targetNodeControl, DragEventArgs e)
    {
    }

    /// <summary>
    /// The recycle-bin URI is only searched among top-level nodes, and nothing is refreshed if that
    /// node is absent. Other URIs go through FindItemUriInTree, and the result, which may be null,
    /// is passed straight to RefreshNodeWithMode.
    /// </summary>
    public override async Task RefreshTreeItem(string itemUri, TreeRefreshMode refreshMode)
    {
        if (itemUri.Equals("recycleddocuments"))
        {
            if (HierarchyNodeVisuals != null && HierarchyNodeVisuals.Count > 0)
            {
                foreach (var node in HierarchyNodeVisuals)
                {
                    if (node.Item != null && node.Item.ItemURI.Equals("recycleddocuments"))
                    {
                        await RefreshNodeWithMode(node, refreshMode);
                        return;
                    }
                }
            }

            return;
        }

        var foundNode = FindItemUriInTree(itemUri);
        await RefreshNodeWithMode(foundNode, refreshMode);
    }

    public override async Task TryOpenItemUri(string itemUri, bool forceUpdate = false,
        bool noErrorMessage = false)
    {
        // The reload passes false so the first node is not selected before the requested one is.
        if (!IsInitialized || forceUpdate) await CreateFirstLevel(false);

        // Selects the top-level recycle-bin node directly, without URI parsing; if no such node
        // exists, nothing is selected.
        if (itemUri.Equals("recycleddocuments"))
        {
            if (HierarchyNodeVisuals != null && HierarchyNodeVisuals.Count > 0)
            {
                foreach (var node in HierarchyNodeVisuals)
                {
                    if (node.Item != null && node.Item.ItemURI.Equals("recycleddocuments"))
                    {
                        SelectNode(node, true, true);
                        break;
                    }
                }
            }

            return;
        }

        try
        {
            // The ItemURI is built only to parse itemUri before the open call. Any exception from
            // it or from the open is logged, shown unless noErrorMessage is set, and followed by a
            // null selection event.
            var _ = new ItemURI(itemUri);
            await TryOpenItemURIs_Internal(OpenItemURIsRequestedData.Create(itemUri), forceUpdate, noErrorMessage);
        }
        catch (Exception exc)
        {
            _log.Error(exc, "Error in TryOpenItemUri({ItemUri})", itemUri);

            if (!noErrorMessage) Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowFailure(Resources.Localization.Failure_CantSelectFolder);
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }

    public override async Task<bool> TryOpenItemURIs(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false)
    {
        if (!IsInitialized || forceUpdate) await CreateFirstLevel(false);

        return await TryOpenItemURIs_Internal(openData, forceUpdate, noErrorMessage);
    }

    private async Task<bool> TryOpenItemURIs_Internal(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false)
    {
        ElementTreeNodeVisual? foundNode = null;
        // SingleOrDefault expects at most one top-level node with the recycle-bin URI. Other roots
        // are resolved through OpenItemURI, starting at index 0.
        if (openData.RootFolderUri == "recycleddocuments")
            foundNode = HierarchyNodeVisuals.SingleOrDefault(a => a.Item.ItemURI == "recycleddocuments");
        else
            foundNode = await OpenItemURI(openData, HierarchyNodeVisuals, new IndexRef(0), forceUpdate);

        if (foundNode != null)
        {
            // Document URLs are published for preselection in the document grid, and forceUpdate
            // is set so the node is selected with false as its second argument.
            if (openData.Documents.Any())
            {
                _eventAggregator.GetEvent<Forms.Controls.DocumentGrid.DocumentGridAddItemUrisForPreselect>().Publish(openData.Documents.Select(a => a.ShortUrl).ToArray());
                forceUpdate = true;
            }

            if (forceUpdate)
                SelectNode(foundNode, false, true);
            else
                SelectNode(foundNode, true, true);

            return true;
        }
        else
        {
            if (!noErrorMessage) Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowFailure(Resources.Localization.Failure_CantSelectFolder);

            // The failure path yields once before returning false.
            await Task.Yield();
            return false;
        }
    }

    /// <summary>
    /// Finds the top-level node matching the linked root URI. If the folder is the root itself or
    /// the recycle bin, that node is selected and returned. Otherwise the search descends toward
    /// the folder and returns the deepest node reached, or null when nothing matches or the
    /// sub-tree fetch fails.
    /// </summary>
    public async Task<ElementTreeNodeVisual?> OpenItemURI(OpenItemURIsRequestedData openData,
        ObservableCollection<ElementTreeNodeVisual> nodes, IndexRef index, bool forceUpdate = false)
    {
        if (nodes != null)
        {
            var rootUri = openData.RootFolderUri == "recycleddocuments"
                ? "recycleddocuments"
                : (string) new ItemURI(openData.RootFolderUri).GetLinkedItemUri();
            var uri = new ItemURI(openData.FolderUri).GetLinkedItemUri();
            // Descent is needed only when the target folder differs from a root that is not the
            // recycle bin.
            var updateRootFolder = openData.RootFolderUri != "recycleddocuments" && rootUri != (string) uri;
            foreach (var node in nodes)
            {
                // Null nodes or items are skipped by the null-conditional access instead of
                // throwing.
                if (string.Equals(node?.Item?.ItemURI, rootUri, StringComparison.InvariantCulture))
                {
                    if (updateRootFolder)
                    {
                        var root = new ItemURI(rootUri);

                        var rootLevelCount = root.GetLevelCount();

                        var childLevelCount = uri.GetLevelCount();

                        var childItemUri = uri.GetUri(rootLevelCount);

                        // The target cut to the root's level count must equal the root; otherwise
                        // the target is not below it and an exception is thrown.
                        if (childItemUri != (string) root)
                            throw new InvalidOperationException(
                                $"Child URI '{uri}' is not a sub of root URI '{root}'!");

                        // load childs
                        if (node.Children?.Any() == true)
                        {
                            var currentNode = node;
                            // Walks one level per pass. For example, with a root of 2 levels and a
                            // target of 4, it looks up GetUri(3) and then GetUri(4) among the
                            // current node's children. If the level-3 child is missing, the root
                            // node is selected and returned.
                            while (childLevelCount > rootLevelCount)
                            {
                                childItemUri = uri.GetUri(++rootLevelCount);
                                ElementTreeNodeVisual? foundChild = null;
                                // Iterates a snapshot so the children collection can change
                                // meanwhile; if several children match, the last one wins.
                                foreach (var childNode in currentNode.Children?.ToArray() ?? Array.Empty<ElementTreeNodeVisual>())
                                {
                                    if (string.Equals(childNode?.Item?.ItemURI, childItemUri, StringComparison.InvariantCulture))
                                        foundChild = childNode;
                                }

                                if (foundChild == null)
                                {
                                    // IsSelected is set through the dispatcher so the UI-bound
                                    // property changes on the UI thread.
                                    Helper.CurrentDispatcher.Invoke(() => currentNode.IsSelected = true);
                                    return currentNode;
                                }

                                currentNode = foundChild;
                                root = new ItemURI(childItemUri);
                            }

                            Helper.CurrentDispatcher.Invoke(() => currentNode.IsSelected = true);
                            return currentNode;
                        }

                        // Used when the root has no loaded children: it fetches the item chain
                        // down to the target in one call.
                        var subTreeResult = await _hierarchyProvider.TreeItem_GetDownToItemAsync((string) uri, true);
                        if (subTreeResult.IsSuccess && subTreeResult.Result != null)
                        {
                            node.SetExpanded(true, false);

                            while ((int) index < rootLevelCount) index++;

                            // skip root item
                            var skiped = subTreeResult.Result.Where(a => a.ItemURI.StartsWith(rootUri)).Skip(1).ToList();

                            var subNode = await OpenItemURI(uri, node, skiped, index, forceUpdate);

                            // Loading the root's remaining children is started on the thread pool
                            // without awaiting it, so the found sub node is returned first.
                            _ = Task.Run(node.StartLoadOtherChilds);
                            return subNode;
                        }

                        return null;
                    }
                    else
                    {
                        // The folder is the root itself, so the root node is selected on the UI
                        // thread and returned.
                        Helper.CurrentDispatcher.Invoke(() => node.IsSelected = true);
                        return node;
                    }
                }
            }
        }

        return null;
    }
}
