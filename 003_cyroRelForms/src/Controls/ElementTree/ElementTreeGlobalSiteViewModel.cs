/*
 * Runs the global-dictionary element tree. It loads the top-level nodes from the hierarchy
 * provider and switches between a global-site and a flat AU-site context menu to match the current
 * selection. It also sends clipboard, delete, drag-and-drop and open-by-URI requests to shared
 * command actions and base-class helpers. Initialize and ReInitialize build the menus before
 * CreateFirstLevel loads nodes, but the menu builders are async void and are not awaited, so menus
 * can arrive after Initialize returns. IsInitialized is set only by a successful load, so a failed
 * load makes the next TryOpenItemURIs call load again.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.ContextMenuManager;
using cyroRel.Forms.View;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Serilog;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.ElementTree;

public class ElementTreeGlobalSiteViewModel : ElementTreeBaseViewModel
{
    #region private members
    private static readonly ILogger _log = Log.ForContext<ElementTreeGlobalSiteViewModel>();
    /// <summary>
    /// Records which of the two menus is active. It starts false, so the global-site menu is the
    /// default, and FlatAUFolderSelection swaps ContextMenuItems only when the newly computed value
    /// differs from this one.
    /// </summary>
    private bool isFlatAUFolderSelected = false;
    private readonly MainViewModel _mainViewModel;
    /// <summary>
    /// Both menus are built once by CreateContextMenu and kept here, so a selection change only
    /// reassigns ContextMenuItems and never rebuilds a menu.
    /// </summary>
    private ObservableCollection<ContextMenuItemVisual> _globalSiteCtxItems;
    private ObservableCollection<ContextMenuItemVisual> _flatSiteCtxItems;
    #endregion

    #region public props

    public ElementTreeGlobalSiteViewModel(MainViewModel mainViewModel) : base(mainViewModel?.MainWindow)
    {
        _mainViewModel = mainViewModel;
        // The event payload is ignored; FlatAUFolderSelection reads the current selection from
        // UIStateService itself.
        EventAggregatorService.Instance.EventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(o => FlatAUFolderSelection());
        EventAggregatorService.Instance.EventAggregator.GetEvent<TreeItemUriRemoveAll>().Subscribe(itemUri => RemoveAllFoundItemUris(itemUri));
    }

    #endregion

    #region interface impl. for ElementTreeBaseViewModel
    /// <summary>
    /// Create context menus and first level of childs
    /// </summary>
    /// <param name="selectFirstNode"></param>
    public override async Task Initialize(bool selectFirstNode = true)
    {
        // A second call does nothing once the first level has loaded; ReInitialize is the path for
        // reloading.
        if (IsInitialized) return;
        CreateContextMenu();
        CreateContextMenuRoot();
        // The flag is set right after the unawaited menu builders start, not when they finish;
        // ReInitialize checks it so the menus are never built twice.
        ContextMenusInitialized = true;
        await CreateFirstLevel(selectFirstNode);
    }

    private void FlatAUFolderSelection()
    {
        var selectedItemUri = UIStateService.Instance.SelectedHierarchyElementItemURI;
        // A null selection counts as not an AU folder. Otherwise the provider is asked
        // synchronously whether the selection's hierarchy id belongs to the AU sites.
        var flatAUFolderSelected = selectedItemUri != null && _hierarchyProvider.HasSiteItemSync(HierarchySiteType.AUSites, selectedItemUri.HierarchyID);

        if (flatAUFolderSelected != isFlatAUFolderSelected)
        {
            isFlatAUFolderSelected = flatAUFolderSelected;
            if (isFlatAUFolderSelected)
            {
                ContextMenuItems = _flatSiteCtxItems;
            }
            else
            {
                ContextMenuItems = _globalSiteCtxItems;
            }
        }

    }

    /// <summary>
    /// Create first level of childs
    /// </summary>
    private async Task CreateFirstLevel(bool selectFirstNode = true)
    {
        // Top-level nodes come from the GlobalDictionary site.
        var items = await _hierarchyProvider.TreeItem_GetFirstLevelChildsWithLinksAsync(HierarchySiteType.GlobalDictionary);

        if (items.IsSuccess && items.Result != null)
        {
            var nodes = new ObservableCollection<ElementTreeNodeVisual>();
            foreach (var item in items.Result)
            {
                nodes.Add(ElementTreeNodeVisual.CreateFirstNode(item, this));
            }
            HierarchyNodeVisuals = nodes;

            // The first node is selected only when the caller asked and at least one node exists;
            // TryOpenItemURIs passes false so it can choose the node itself.
            if (nodes.Count > 0 & selectFirstNode) SelectNode(nodes.ElementAt(0), true, true);
            // Set on any successful load, even one that returns no nodes.
            IsInitialized = true;
        }
        else
        {
            // On failure the tree is emptied and a null selection-changed event is published, and
            // IsInitialized stays false so the next open request tries again.
            HierarchyNodeVisuals = [];
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }

    public override async Task ReInitialize(bool selectFirstNode = true)
    {
        // Clearing the flag first means a failed reload leaves the tree uninitialized, and the
        // next TryOpenItemURIs then loads the first level again.
        IsInitialized = false;
        if (!ContextMenusInitialized)
        {
            CreateContextMenu();
            CreateContextMenuRoot();
            ContextMenusInitialized = true;
        }
        await CreateFirstLevel(selectFirstNode);
    }

    public override void RaiseCanExecuteContextMenu()
    {
        // CanExecute is refreshed only for the menu that is currently shown.
        if (isFlatAUFolderSelected)
            ContextMenuManagerBase.RaiseCanExecuteChanged(ElementTreeContextMenuIdentifiers.ElementTreeFlatSiteCtx.ToLongString());
        else
            ContextMenuManagerBase.RaiseCanExecuteChanged(ElementTreeContextMenuIdentifiers.ElementTreeGlobalSiteCtx.ToLongString());
    }

    public override void RaiseCanExecuteContextMenuRoot()
    {
        ContextMenuManagerBase.RaiseCanExecuteChanged(ElementTreeContextMenuIdentifiers.ElementTreeGlobalSiteRootCtx.ToLongString());
    }

    public override void DeleteNode()
    {
        // The Folder* command actions are null-conditional, so each of these four operations does
        // nothing when its action is not available.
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

    private void PreprocessContextMenuActions()
    {
        try
        {
            // The ExportFiles action is re-registered before the menus are built. Any exception is
            // logged and swallowed, so menu building still goes ahead.
            ICommandAction commandAction = CommandActionManager.GetCommandAction("ExportFiles");
            if (commandAction != null)
            {
                CommandActionManager.Register(commandAction);
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Error calling PreprocessContextMenuActions");
        }
    }

    public override async void CreateContextMenu()
    {
        PreprocessContextMenuActions();
        // Both menus are awaited one after the other. The global-site menu is shown first,
        // whatever the current selection, until the next selection-change event runs
        // FlatAUFolderSelection.
        _globalSiteCtxItems = await ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeGlobalSiteCtx.ToLongString());
        _flatSiteCtxItems = await ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeFlatSiteCtx.ToLongString());

        ContextMenuItems = _globalSiteCtxItems;
    }

    public override async void CreateContextMenuRoot()
    {
        ContextMenuRootItems = await ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeGlobalSiteRootCtx.ToLongString());
    }

    public override void StartDragSelectedNodes(object sender, ElementTreeNodeVisual node)
    {
        // Only items that are neither Folder nor FolderOrDocument and that have a URI can be
        // dragged.
        if (sender == null
            || node == null
            || node.Item == null
            || node.Item.ElementType == ElementType.Folder
            || node.Item.ElementType == ElementType.FolderOrDocument
            || string.IsNullOrEmpty(node.Item.ItemURI)) return;

        // The data object carries the item URI, a "Cut" marker and the WebDav name. If it cannot
        // be built, no drag starts.
        var data = DataObjectEx.CreateForFolder(node.Item.ItemURI, "Cut", node.Item.WebDavName);
        if (data == null) return;

        DragDrop.DoDragDrop(sender as DependencyObject, data, DragDropEffects.Copy | DragDropEffects.Move);
    }

    public override DragDropEffects DragOverTreeNode(ElementTreeNodeVisual node, DragEventArgs e)
    {
        // Unlike drag start, Folder nodes are valid drop targets here. Only FolderOrDocument nodes
        // and nodes without a URI refuse, and the base GetEffects decides the effect for the
        // wrapped data.
        if (null == e ||
            null == e.Data ||
            null == node ||
            null == node.Item ||
            node.Item.ElementType == ElementType.FolderOrDocument ||
            string.IsNullOrEmpty(node.Item.ItemURI)) return DragDropEffects.None;

        var doData = DataObjectEx.CreateDataObject(e.Data);
        return GetEffects(e, doData);
    }

    public override void DropOnTreeNode(ElementTreeNodeVisual node, DragEventArgs e)
    {
        if (null == node
            || null == e
            || null == e.Data
            || null == node.Item
            || node.Item.ElementType == ElementType.FolderOrDocument
            || string.IsNullOrEmpty(node.Item.ItemURI)) return;

        // The drop becomes an import into the target node's URI, built from the drag arguments. It
        // is marked handled so that parent elements do not process it again.
        var info = new ImportValues(node.Item.ItemURI);
        info.SetDragEventArgs(e);

        MainViewModel.ExecuteImport(info);
        e.Handled = true;
    }

    public override async Task RefreshTreeItem(string itemUri, TreeRefreshMode refreshMode)
    {
        // The lookup may return null; RefreshNodeWithMode receives whatever it finds.
        var node = FindItemUriInTree(itemUri);

        await RefreshNodeWithMode(node, refreshMode);
    }

    public override async Task<bool> TryOpenItemURIs(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false)
    {
        // The tree is reloaded when it is not initialized or an update is forced. Passing false
        // stops CreateFirstLevel from selecting a node before the requested one is found.
        if (!IsInitialized || forceUpdate) await CreateFirstLevel(false);
        ElementTreeNodeVisual itemnode = null;

        // This shortcut runs only when the folder URI has no first primary key. For an AU-site
        // hierarchy id it matches a top-level node by ShortItemUrl, ignoring case; for any other
        // hierarchy it takes the first top-level node, which is null when the tree is empty.
        if (openData.FolderURI.FirstPrimaryKeyAsString == null && HierarchyNodeVisuals != null)
        {
            // open some flat views directly in the flatSite, even if items lie in globalsite tree
            if (_hierarchyProvider.HasSiteItemSync(HierarchySiteType.AUSites, openData.FolderURI.HierarchyID))
            {
                foreach (var item in HierarchyNodeVisuals)
                {
                    if (item != null && item.Item != null && string.Equals(item.Item.ItemURI, openData.FolderURI.ShortItemUrl, StringComparison.InvariantCultureIgnoreCase))
                    {
                        itemnode = item;
                        break;
                    }
                }
            }
            else
            {
                itemnode = HierarchyNodeVisuals.FirstOrDefault();
            }
        }
        // When the shortcut finds nothing, the base OpenItemURI searches from the top-level nodes,
        // starting at index 0.
        if (itemnode == null)
            itemnode = await OpenItemURI(openData.FolderURI, HierarchyNodeVisuals, new IndexRef(0), forceUpdate);

        if (itemnode != null)
        {
            // handle document preselect before select folder!!!
            if (openData.Documents.Any())
            {
                _eventAggregator.GetEvent<DocumentGrid.DocumentGridAddItemUrisForPreselect>().Publish(openData.Documents.Select(a => a.ShortUrl).ToArray());

                // need force update when documents to preselect
                forceUpdate = true;
            }

            // Document preselection forces forceUpdate to true, so in that case the first
            // SelectNode argument is always false.
            if (forceUpdate)
                SelectNode(itemnode, false, true);
            else
                SelectNode(itemnode, true, true);

            _eventAggregator.GetEvent<FocusSelectedNode>().Publish(null);
            return true;
        }

        // Returns false when no node was found, showing the failure message unless it is
        // suppressed.
        if (!noErrorMessage)
            CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_CantSelectFolder);
        return false;
    }

    public override async Task TryOpenItemUri(string itemUri, bool forceUpdate = false, bool noErrorMessage = false)
    {
        try
        {
            // The ItemURI is built only to validate the string. Any exception from it or from
            // opening is caught, logged and reported, and a null selection-changed event is
            // published; a false result from TryOpenItemURIs is not handled here.
            _ = new ItemURI(itemUri);
            await TryOpenItemURIs(OpenItemURIsRequestedData.Create(itemUri), forceUpdate, noErrorMessage);
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Error in TryOpenItemUri()");
            if (!noErrorMessage)
                CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_CantSelectFolder);
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }

    #endregion interface impl. for ElementTreeBaseViewModel
}
