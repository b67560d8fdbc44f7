/*
 * Drives a tree of communication/mailbox folders. It loads the root level from the hierarchy
 * provider and fetches child and single items on demand. It builds the node and root context
 * menus, wiring an "AssignMailbox" action to a user/group picker. It opens folders by URI and
 * turns drag and drop off. Two shared flags, IsInitialized and ContextMenusInitialized, control
 * when menus and the root level are rebuilt. Initialize, ReInitialize and TryOpenItemURIs all go
 * through CreateFirstLevel.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.API.Service;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.ContextMenuManager;
using cyroRel.Forms.View;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.ElementTree;

public class ElementTreeMailBoxViewModel : ElementTreeBaseViewModel
{
    #region private members
    /// <summary>
    /// Static logger shared by all instances; used for failures while preparing menu actions and
    /// while opening a URI.
    /// </summary>
    private static readonly ILogger _log = Log.ForContext<ElementTreeMailBoxViewModel>();
    private readonly MainViewModel _mainViewModel;
    #endregion

    #region public props

    /// <summary>
    /// The null-conditional hands the base a null window instead of throwing when no main view
    /// model is given.
    /// </summary>
    public ElementTreeMailBoxViewModel(MainViewModel mainViewModel) : base(mainViewModel?.MainWindow)
    {
        _mainViewModel = mainViewModel;
    }

    #endregion

    #region interface impl. for ElementTreeBaseViewModel
    /// <summary>
    /// Create context menus and first level of childs
    /// </summary>
    /// <param name="selectFirstNode"></param>
    public override async Task Initialize(bool selectFirstNode = true)
    {
        // IsInitialized becomes true only after a successful root load, so after a failed load a
        // later call runs again and rebuilds both context menus.
        if (IsInitialized) return;
        CreateContextMenu();
        CreateContextMenuRoot();
        // Set before the menus finish building, because both builders are async void and run on
        // without being awaited; the flag only records that building has started.
        ContextMenusInitialized = true;
        await CreateFirstLevel(selectFirstNode);
    }

    /// <summary>
    /// Create first level of childs
    /// </summary>
    private async Task CreateFirstLevel(bool selectFirstNode = true)
    {
        // Fetches only the root level of the communication hierarchy; deeper levels come later
        // through GetTreeItemChilds.
        var items = await _hierarchyProvider.TreeItem_GetFirstLevelChildsWithLinksAsync(HierarchySiteType.Commmunication);

        if (items.IsSuccess && items.Result != null)
        {
            var nodes = new ObservableCollection<ElementTreeNodeVisual>();
            foreach (var item in items.Result)
            {
                nodes.Add(ElementTreeNodeVisual.CreateFirstNode(item, this));
            }
            // Swaps in a whole new collection, replacing any tree shown before.
            HierarchyNodeVisuals = nodes;

            // Selects the first root only if at least one exists and the caller asked; with zero
            // roots the tree stays empty, yet IsInitialized still becomes true.
            if (nodes.Count > 0 & selectFirstNode) SelectNode(nodes.ElementAt(0), true, true);
            IsInitialized = true;
        }
        else
        {
            // On a failed or null result the tree is cleared, null is published as the selection,
            // and IsInitialized keeps its value.
            HierarchyNodeVisuals = [];
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }

    public override async Task<HierarchyProviderResult<List<TreeItem>>> GetTreeItemChilds(string itemUri)
    {
        var result = await _hierarchyProvider.FolderItem_GetMultipleWithLinksAsync(itemUri);
        return result;
    }

    public override async Task<TreeItem> GetTreeItem(string itemUri)
    {
        var result = await _hierarchyProvider.FolderItem_GetWithLinksAsync(itemUri);
        // Maps a failed lookup to null, so callers cannot tell a missing item from an error.
        return result.IsSuccess ? result.Result : null;
    }

    public override async Task ReInitialize(bool selectFirstNode = true)
    {
        // Clearing the flag makes CreateFirstLevel reload the roots every time; menus are built
        // only if that never happened before.
        IsInitialized = false;
        if (!ContextMenusInitialized)
        {
            CreateContextMenu();
            CreateContextMenuRoot();
            ContextMenusInitialized = true;
        }
        await CreateFirstLevel(selectFirstNode);
    }

    [Obsolete("Replaced by TreeItemUriRefresh(UpdateItem). This event will be removed in the future!")]
    public override async Task RefreshCurrentSelectedNodeItem()
    {
        // Does nothing when no node is selected.
        if (null != SelectedElementTreeNodeVisual)
        {
            // Reloads the selected node's item itself.
            await SelectedElementTreeNodeVisual.UpdateItem();
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }

    [Obsolete("Replaced by TreeItemUriRefresh(UpdateChildren). NOT IN USE ANYMORE! This event will be removed 2015!", true)]
    public override async Task RefreshCurrentSelectedNodeChilds()
    {
        if (null != SelectedElementTreeNodeVisual)
        {
            await SelectedElementTreeNodeVisual.UpdateItem();
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }

    public override void RaiseCanExecuteContextMenuRoot()
    {
        ContextMenuManagerBase.RaiseCanExecuteChanged(ElementTreeContextMenuIdentifiers.ElementTreeMailBoxRootCtx.ToLongString());
    }

    public override async void CreateContextMenuRoot()
    {
        ContextMenuRootItems = await ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeMailBoxRootCtx.ToLongString());
    }

    public object SelectUserOrGroup()
    {
        // Modal picker for a user or any group, seeded with the URI of the currently selected
        // hierarchy element.
        var win = new SelectUserOrGroupWindow(_hierarchyProvider, SearchUserType.User | SearchUserType.AnyGroup, null, null, UIStateService.Instance.SelectedHierarchyElementStringItemUri, false, false);
        if (win.ShowDialog().GetValueOrDefault())
        {
            // A chosen user wins over a chosen group; cancelling or choosing neither returns null.
            var user = win.SelectedUser;
            if (user != null)
                return user;

            var group = win.SelectedGroup;
            if (group != null)
                return group;
        }

        return null;
    }

    private void preprocessContextMenuActions()
    {
        try
        {
            // Hands SelectUserOrGroup over as a deferred parameter, so the "AssignMailbox" action
            // can ask for its target when it runs; errors here are logged and menu building still
            // goes on.
            ICommandAction commandAction = CommandActionManager.GetCommandAction("AssignMailbox");
            if (commandAction != null)
            {
                commandAction.CommandParam = new Func<object>(SelectUserOrGroup);
                CommandActionManager.Register(commandAction);
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Error calling preprocessContextMenuActions");
        }
    }

    public override async void CreateContextMenu()
    {
        // Runs before BuildMenu so the registered action already carries its parameter when the
        // menu is built.
        preprocessContextMenuActions();
        ContextMenuItems = await ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeMailBoxCtx.ToLongString());
    }

    /// <summary>
    /// Drag and drop is off for this tree: no drag starts, drag-over always reports None, and drops
    /// are ignored.
    /// </summary>
    public override void StartDragSelectedNodes(object sender, ElementTreeNodeVisual node) { }

    public override DragDropEffects DragOverTreeNode(ElementTreeNodeVisual node, DragEventArgs e)
    {
        return DragDropEffects.None;
    }

    public override void DropOnTreeNode(ElementTreeNodeVisual targetNodeControl, DragEventArgs e) { }

    public override async Task RefreshTreeItem(string itemUri, TreeRefreshMode refreshMode)
    {
        var node = FindItemUriInTree(itemUri);

        await RefreshNodeWithMode(node, refreshMode);
    }

    public override async Task<bool> TryOpenItemURIs(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false)
    {
        // Reloads the roots without selecting one when the tree was never loaded or an update is
        // forced, so the search below starts from fresh roots.
        if (!IsInitialized || forceUpdate) await CreateFirstLevel(false);
        var itemnode = await OpenItemURI(openData.FolderURI, HierarchyNodeVisuals, new IndexRef(0), forceUpdate);

        if (itemnode != null)
        {
            // handle document preselect before select folder!!!
            if (openData.Documents.Any())
            {
                _eventAggregator.GetEvent<DocumentGrid.DocumentGridAddItemUrisForPreselect>().Publish(openData.Documents.Select(a => a.ShortUrl).ToArray());

                // need force update when documents to preselect
                forceUpdate = true;
            }

            // The two branches differ only in the second argument to SelectNode.
            if (forceUpdate)
                SelectNode(itemnode, false, true);
            else
                SelectNode(itemnode, true, true);

            _eventAggregator.GetEvent<FocusSelectedNode>().Publish(null);
            return true;
        }

        // On failure the message appears unless noErrorMessage is set, and false is returned.
        if (!noErrorMessage)
            CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_CantSelectFolder);
        return false;
    }

    public override async Task TryOpenItemUri(string itemUri, bool forceUpdate = false, bool noErrorMessage = false)
    {
        try
        {
            // The object is discarded; building it only lets a malformed string throw into the
            // catch before any open attempt.
            _ = new ItemURI(itemUri);
            // The bool result is dropped; a folder that is not found is handled inside
            // TryOpenItemURIs, which publishes no null selection.
            await TryOpenItemURIs(OpenItemURIsRequestedData.Create(itemUri), forceUpdate, noErrorMessage);
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Error in TryOpenItemUri({ItemUri})", itemUri);
            if (!noErrorMessage)
                CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_CantSelectFolder);
            // Publishes null after any exception so that listeners waiting on a selection are
            // still notified.
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
        }
    }
    #endregion interface impl. for ElementTreeBaseViewModel
}
