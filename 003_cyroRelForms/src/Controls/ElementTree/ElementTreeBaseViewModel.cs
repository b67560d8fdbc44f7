/*
 * Holds the shared state and logic of a navigation tree of ElementTreeNodeVisual nodes, while
 * subclasses supply initialization, context menus, drag-and-drop handling and URI opening.
 * SelectNode drives selection by filling SelectedTreeNode, ActiveTreeNode and
 * SelectedElementTreeNodeVisual. The last two setters copy the current node and its item URI into
 * the UIStateService singleton, which other views share. OpenItemURI walks an ItemURI level by
 * level from the root nodes: it fetches the path once from the hierarchy provider, then descends,
 * expands and finally selects the target node. Removal, search and refresh helpers recurse through
 * node Children, and GetEffects maps drag data and modifier keys to a drop effect.
 */
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.API.Events;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.ElementTree
{
    public abstract class ElementTreeBaseViewModel : ViewModelBase
    {
        /// <summary>
        /// Checked by RemoveAllFoundItemUris, which does nothing while this is false; the
        /// constructor starts it at false, so some other code must set it before removals take
        /// effect.
        /// </summary>
        public bool IsInitialized;
        public bool ContextMenusInitialized;

        private ObservableCollection<ContextMenuItemVisual> _contextMenuItems;
        private ObservableCollection<ContextMenuItemVisual> _contextMenuRootItems;
        private ObservableCollection<ElementTreeNodeVisual> _hierarchyNodeVisuals;

        /// <summary>
        /// Held as object; the setter casts it to ElementTreeNodeVisual when copying it into
        /// UIStateService, so a value of any other type arrives there as null.
        /// </summary>
        private object _activeTreeNode;
        /// <summary>
        /// SelectNode sets this to a one-element array, or to null when it is given no node.
        /// </summary>
        private object[] _selectedTreeNode;

        /// <summary>
        /// Selected nodes of the main navigation tree.
        /// </summary>
        private ElementTreeNodeVisual _selectedElementTreeNodeVisual;

        /// <summary>
        /// Detailed initialization (only called once)
        /// </summary>
        public abstract Task Initialize(bool selectFirstNode = true);

        /// <summary>
        /// Reinitialize (after e.g. ElementTree has been changed)
        /// </summary>
        public abstract Task ReInitialize(bool selectFirstNode = true);

        public abstract void CreateContextMenuRoot();
        public abstract void CreateContextMenu();

        public abstract void StartDragSelectedNodes(object sender, ElementTreeNodeVisual node);
        public abstract DragDropEffects DragOverTreeNode(ElementTreeNodeVisual node, DragEventArgs e);
        public abstract void DropOnTreeNode(ElementTreeNodeVisual targetNodeControl, DragEventArgs e);

        public abstract Task<bool> TryOpenItemURIs(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false);

        public abstract Task TryOpenItemUri(string itemUri, bool forceUpdate = false, bool noErrorMessage = false);

        public abstract Task RefreshTreeItem(string itemUri, TreeRefreshMode refreshMode);

        public Window Owner { get; }

        public ElementTreeBaseViewModel(Window owner)
        {
            // Both flags start false, so RemoveAllFoundItemUris ignores calls made before the tree
            // is built.
            Owner = owner;
            IsInitialized = false;
            ContextMenusInitialized = false;
        }

        #region Property

        public ObservableCollection<ContextMenuItemVisual> ContextMenuItems
        {
            get => _contextMenuItems;
            set => SetProperty(ref _contextMenuItems, value);
        }

        public ObservableCollection<ContextMenuItemVisual> ContextMenuRootItems
        {
            get => _contextMenuRootItems;
            set => SetProperty(ref _contextMenuRootItems, value);
        }

        public ObservableCollection<ElementTreeNodeVisual> HierarchyNodeVisuals
        {
            get => _hierarchyNodeVisuals;
            set => SetProperty(ref _hierarchyNodeVisuals, value);
        }

        public object ActiveTreeNode
        {
            get => _activeTreeNode;
            set
            {
                // SetProperty returns true only when the stored value changed; the new node, or
                // null if it is not an ElementTreeNodeVisual, then becomes the shared active node.
                if (SetProperty(ref _activeTreeNode, value))
                {
                    UIStateService.Instance.ActiveTreeNode = _activeTreeNode as ElementTreeNodeVisual;
                }
                else
                {
                    // Setting the same non-null node again raises no notification, but it still
                    // copies the currently selected hierarchy URI into the element view's
                    // last-focused item.
                    if (_activeTreeNode != null)
                    {
                        UIStateService.Instance.ElementViewLastFocusedItem.SetElementItemUri(UIStateService.Instance
                            .SelectedHierarchyElementStringItemUri);
                    }
                }
            }
        }

        /// <summary>
        /// Tree  nodes (main navigation tree).
        /// </summary>
        public object[] SelectedTreeNode
        {
            get => _selectedTreeNode;
            set => SetProperty(ref _selectedTreeNode, value);
        }

        public virtual async Task<TreeItem> GetTreeItem(string itemUri)
        {
            // A failed provider call yields null here rather than an exception, so a missing item
            // and a failure look the same to callers.
            var result = await _hierarchyProvider.TreeItem_GetWithLinksAsync(itemUri);
            return result.IsSuccess ? result.Result : null;
        }

        public virtual async Task<HierarchyProviderResult<List<TreeItem>>> GetTreeItemChilds(string itemUri)
        {
            // The provider result is passed through unchecked, so callers must test IsSuccess
            // themselves.
            var childItems = await _hierarchyProvider.TreeItem_GetChildsWithLinksAsync(itemUri);
            return childItems;
        }

        public virtual async Task<(HierarchyProviderResult<List<TreeItem>>, SearchQuery, int)> GetTreeItemChilds(
            string itemUri, SearchQuery query, int level)
        {
            return default;
        }

        /// <summary>
        /// The selected node in the navigation tree.
        /// </summary>
        public ElementTreeNodeVisual SelectedElementTreeNodeVisual
        {
            get => _selectedElementTreeNodeVisual;
            set
            {
                // The field is written with no change notification; the setter only mirrors the
                // selection into UIStateService.
                _selectedElementTreeNodeVisual = value;
                // The shared selected URI is cleared when there is no node or the node has no
                // item, for example after SelectNode with null.
                if (_selectedElementTreeNodeVisual == null || _selectedElementTreeNodeVisual.Item == null)
                {
                    UIStateService.Instance.SelectedHierarchyElementStringItemUri = null;
                }
                else
                {
                    UIStateService.Instance.SelectedHierarchyElementStringItemUri =
                        _selectedElementTreeNodeVisual.Item.ItemURI;
                }
            }
        }

        #endregion Property

        #region Base Methods

        /// <summary>
        /// Finds the most deep node which have the given ItemUri
        /// </summary>
        /// <returns>The most deep node or NULL if no node was not found!</returns>
        internal ElementTreeNodeVisual FindItemUriInTree(string itemUri)
        {
            // Null or empty URIs return null at once, without walking the tree.
            if (string.IsNullOrEmpty(itemUri))
            {
                return null;
            }

            return FindNode(HierarchyNodeVisuals, itemUri);
        }

        /// <summary>
        /// Find a node recursive.
        /// </summary>
        internal ElementTreeNodeVisual FindNode(ObservableCollection<ElementTreeNodeVisual> nodes, string itemUri)
        {
            if (nodes == null || nodes.Count <= 0)
            {
                return null;
            }

            // The walk is depth-first pre-order: each node is tested before its children, so when
            // an ancestor and a descendant share the URI, the ancestor is returned. Matching
            // ignores case, and nodes without an Item are skipped, but their children are still
            // searched.
            foreach (var node in nodes)
            {
                if (node.Item != null && node.Item.ItemURI.Equals(itemUri, StringComparison.InvariantCultureIgnoreCase))
                {
                    return node;
                }

                var foundNode = FindNode(node.Children, itemUri);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null;
        }

        internal void SelectNode(object p, bool checkEqual = true, bool activeIt = true)
        {
            // Only ElementTreeNodeVisual values are forwarded, and the typed overload is chosen
            // for that static type. Any other value, including null, is ignored here, whereas the
            // typed overload clears the selection on null.
            if (p is ElementTreeNodeVisual node)
            {
                SelectNode(node, checkEqual, activeIt);
            }
        }

        internal async Task RefreshNodeWithMode(ElementTreeNodeVisual node, TreeRefreshMode refreshMode)
        {
            if (node == null)
            {
                return;
            }

            // Each mode maps to one node refresh method; a mode not listed leaves the node
            // untouched.
            switch (refreshMode)
            {
                case TreeRefreshMode.UpdateChildren:
                    await node.UpdateChildren(false); // a refresh, not an expand
                    break;
                case TreeRefreshMode.UpdateChildrenWithoutCheck:
                    await node.UpdateChildrenWithoutCheck();
                    break;
                case TreeRefreshMode.UpdateItem:
                    await node.UpdateItem();
                    break;
                case TreeRefreshMode.UpdateItemWithChilds:
                    await node.UpdateItemWithChilds();
                    break;
                case TreeRefreshMode.UpdateParent:
                    await node.UpdateParent();
                    break;
            }
        }

        internal void SelectNode(ElementTreeNodeVisual node, bool checkEqual = true, bool activeIt = true)
        {
            if (node != null)
            {
                // A new array is assigned each time, so SetProperty always sees a change and
                // notifies, even when the same node is selected again.
                SelectedTreeNode = new[] { node };
                // With activeIt false, the active node keeps its previous value while the
                // selection moves.
                if (activeIt)
                {
                    ActiveTreeNode = node;
                }

                if (_selectedTreeNode?.Length == 1)
                {
                    if (_selectedTreeNode[0] is ElementTreeNodeVisual visual)
                    {
                        // With checkEqual, the selected-node setter runs only for a different
                        // node, which avoids rewriting the shared selected URI.
                        if (checkEqual)
                        {
                            if (visual != SelectedElementTreeNodeVisual)
                            {
                                SelectedElementTreeNodeVisual = visual;
                            }
                        }
                        else
                        {
                            // Setting null first makes the setter clear and then rewrite the
                            // shared selected URI even when the node is unchanged.
                            SelectedElementTreeNodeVisual = null;
                            SelectedElementTreeNodeVisual = visual;
                        }
                    }
                    else
                    {
                        SelectedElementTreeNodeVisual = null;
                    }
                }
                else
                {
                    SelectedElementTreeNodeVisual = null;
                }
            }
            else
            {
                // A null node clears the selection, the active node and the shared selected URI
                // together.
                SelectedTreeNode = null;
                ActiveTreeNode = null;
                SelectedElementTreeNodeVisual = null;
            }
        }

        public void SelectNodeAfterElementTreeChanged()
        {
            // Reads the field directly and passes checkEqual false and activeIt true, so the
            // current node's shared state is written again; if nothing is selected, everything is
            // cleared.
            SelectNode(_selectedElementTreeNodeVisual, false);
        }

        /// <summary>
        /// A mutable integer shared across the recursive OpenItemURI calls. ++ increments the same
        /// instance and returns it, so every level a callee consumes is visible to its caller. The
        /// implicit int conversion lets it be compared with GetLevelCount and passed to GetUri.
        /// </summary>
        [DebuggerDisplay("{_index}")]
        public class IndexRef
        {
            private int _index;

            public IndexRef(int index = 0)
            {
                _index = index;
            }

            public static IndexRef operator ++(IndexRef i)
            {
                i._index++;
                return i;
            }

            public static implicit operator int(IndexRef i) => i._index;
        }

        /// <summary>
        /// Select the Node (e.g. Project or Functional Aspect)
        /// </summary>
        /// <returns>null -> part of fullItemUri not found in nodes
        /// (ElementTreeNodeVisual) item -> found!</returns>
        public virtual async Task<ElementTreeNodeVisual> OpenItemURI(
            ItemURI itemUri,
            ObservableCollection<ElementTreeNodeVisual> nodes,
            IndexRef index,
            bool forceUpdate = false)
        {
            if (nodes == null)
            {
                return null;
            }

            // The index is advanced before use, so a caller starting with new IndexRef() at 0
            // looks at level 1 first. For example, with a level count of 3, this call matches a
            // root node at level 1; the overload below then handles levels 2 and 3 and selects the
            // level-3 node.
            index++;
            if (index > itemUri.GetLevelCount())
            {
                return null;
            }

            var newItemUri = itemUri.GetUri(index);
            if (string.IsNullOrEmpty(newItemUri))
            {
                return null;
            }

            foreach (var node in nodes)
            {
                // Root matching is case-sensitive, unlike FindNode. The first matching node
                // decides the outcome, and null comes back if the path cannot continue below it.
                if (string.Equals(node?.Item?.ItemURI, newItemUri, StringComparison.InvariantCulture))
                {
                    if (index == itemUri.GetLevelCount())
                    {
                        // IsSelected is set through Helper.CurrentDispatcher.Invoke, so the change
                        // runs on that dispatcher's thread whichever thread reaches this line.
                        Helper.CurrentDispatcher.Invoke(() => node.IsSelected = true);
                        return node;
                    }

                    // Every tree item along the path down to the target is fetched in one provider
                    // call and handed to the overload below, which descends without further
                    // lookups.
                    var parenTreeItems = await _hierarchyProvider.TreeItem_GetDownToItemAsync(itemUri.ShortItemUrl);

                    if (parenTreeItems.IsSuccess && parenTreeItems.Result != null)
                    {
                        node.SetExpanded(true, false);
                        var x = await OpenItemURI(itemUri, node, parenTreeItems.Result, index, forceUpdate);
                        // Loading of the node's remaining children starts on the thread pool and
                        // is not awaited, so the result can return before that load ends.
                        _ = Task.Run(node.StartLoadOtherChilds);
                        return x;
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the root overload, this returns the deepest node reached instead of null when the
        /// path stops early, such as when a level's tree item is missing from treeItems or no child
        /// matches.
        /// </summary>
        public async Task<ElementTreeNodeVisual> OpenItemURI(
            ItemURI itemUri,
            ElementTreeNodeVisual node,
            List<TreeItem> treeItems,
            IndexRef index,
            bool forceUpdate = false)
        {
            if (node == null)
            {
                return node;
            }

            index++;
            if (index > itemUri.GetLevelCount())
            {
                return node;
            }

            // The level URI is cut to its ShortItemUrl form. The fetched tree items are matched
            // against it ignoring case, while child nodes below are compared case-sensitively.
            var newItemUri = new ItemURI(itemUri.GetUri(index)).ShortItemUrl;

            if (string.IsNullOrEmpty(newItemUri))
            {
                return node;
            }

            //Update Item
            var treeItem = treeItems.Find(t => string.Equals(t.ItemURI, newItemUri, StringComparison.InvariantCultureIgnoreCase));
            if (treeItem == null)
            {
                return node;
            }

            // The tree item found for this level's URI is given to the current node, with
            // forceUpdate passed through, before the node's children are searched.
            node.SetTreeItem(treeItem, forceUpdate);

            //Search item und update their treeitem!!!! (Recursive!)
            foreach (var childNode in node.Children)
            {
                if (string.Equals(childNode?.Item?.ItemURI, newItemUri, StringComparison.InvariantCulture))
                {
                    if (index == itemUri.GetLevelCount())
                    {
                        Helper.CurrentDispatcher.Invoke(() => childNode.IsSelected = true);
                        return childNode;
                    }

                    // Each intermediate child on the path is expanded before the recursion moves
                    // into it, and its other children load afterwards on the thread pool without
                    // being awaited.
                    childNode.SetExpanded(true, false);

                    var result = await OpenItemURI(itemUri, childNode, treeItems, index, forceUpdate);
                    _ = Task.Run(childNode.StartLoadOtherChilds);
                    return result;
                }
            }

            return node;
        }

        public void RemoveAllFoundItemUris(string itemUri)
        {
            // Does nothing until initialization is flagged or while there are no root nodes.
            if (!IsInitialized || HierarchyNodeVisuals == null || HierarchyNodeVisuals.Count == 0)
            {
                return;
            }

            CheckNodesForRemove(itemUri, HierarchyNodeVisuals);
        }

        public void CheckNodesForRemove(string itemUri, ObservableCollection<ElementTreeNodeVisual> nodes)
        {
            //We need to create a temporary List for our deleted nodes, cause we cannot delete the nodes every time.
            var deletedItem = new List<ElementTreeNodeVisual>();

            // There are two removal modes. When the URI is itself a link, only nodes with exactly
            // that URI, ignoring case, are removed. Otherwise every node whose linked item URI
            // equals the given URI's linked item URI is removed, so all nodes for one linked item
            // disappear together.
            var discText = new ItemURI(itemUri);
            if (discText.IsLinkItselve)
            {
                foreach (var childNode in nodes.Where(a => a?.Item != null))
                {
                    if (childNode?.Item != null)
                    {
                        if (string.Equals(childNode.Item.ItemURI, itemUri, StringComparison.InvariantCultureIgnoreCase))
                        {
                            deletedItem.Add(childNode);
                        }
                    }
                }
            }
            else
            {
                var disc1 = (string)discText.GetLinkedItemUri();
                foreach (var childNode in nodes.Where(a => a?.Item != null))
                {
                    var disc2 = (string)new ItemURI(childNode.Item.ItemURI).GetLinkedItemUri();
                    if (string.Equals(disc2, disc1, StringComparison.InvariantCultureIgnoreCase))
                    {
                        deletedItem.Add(childNode);
                    }
                }
            }

            //We has remove here, cause of using a extra list(deletedItem).
            foreach (var lostNode in deletedItem)
            {
                nodes.Remove(lostNode);
            }

            //Call Remove in children recursive
            foreach (var childNode in nodes)
            {
                // Recursion runs over the already pruned list, so children of removed nodes are
                // never visited.
                if (childNode != null && childNode.Children != null && childNode.Children.Count > 0)
                {
                    CheckNodesForRemove(itemUri, childNode.Children);

                    // Only a node that had children and lost all of them in this pass is reset:
                    // collapsed, marked childless on both node and item, and flagged as already
                    // updated.
                    if (childNode.Children.Count == 0)
                    {
                        childNode.IsExpanded = false;
                        childNode.HasChildren = false;
                        childNode.Item.HasAnyChild = false;
                        childNode.IsAlreadyUpdated = true;
                    }
                }
            }
        }

        /// <summary>
        /// These context-menu and clipboard hooks do nothing in the base class; subclasses override
        /// the ones they need.
        /// </summary>
        public virtual void DeleteNode()
        {
        }

        public virtual void CopyToClipboard()
        {
        }

        public virtual void PasteFromClipboard()
        {
        }

        public virtual void CutElement()
        {
        }

        public virtual void RaiseCanExecuteContextMenu()
        {
        }

        public virtual void RaiseCanExecuteContextMenuRoot()
        {
        }

        #endregion Base Methods

        #region TreeItem Update

        [Obsolete(
            "Not needed anymore when RefreshCurrentSelectedNodeItemAndChilds was replaced by TreeItemUriRefresh(UpdateItemWithChilds)")]
        public virtual async Task RefreshCurrentSelectedNodeItemAndChilds()
        {
            // Refreshes the selected node's item and children, then publishes
            // SelectNodeAfterElementTreeChangedEvent with a null payload; with no selection,
            // nothing happens.
            if (SelectedElementTreeNodeVisual != null)
            {
                await SelectedElementTreeNodeVisual.UpdateItemWithChilds();
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }

        [Obsolete(
            "Replaced by TreeItemUriRefresh(UpdateChildren). NOT IN USE ANYMORE! This event will be removed 2015!",
            true)]
        public virtual async Task RefreshCurrentSelectedNodeChilds()
        {
            if (SelectedElementTreeNodeVisual != null)
            {
                await SelectedElementTreeNodeVisual.UpdateChildrenWithoutCheck();
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }

        [Obsolete("Replaced by TreeItemUriRefresh(UpdateItem). This event will be removed in the future!")]
        public virtual async Task RefreshCurrentSelectedNodeItem()
        {
            if (SelectedElementTreeNodeVisual != null)
            {
                // Only the selected node's own item is refreshed before the same event is
                // published.
                await SelectedElementTreeNodeVisual.UpdateItem();
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }

        [Obsolete(
            "Replaced by TreeItemUriRefresh(UpdateParent). NOT IN USE ANYMORE! This event will be removed 2015!",
            true)]
        public virtual async Task RefreshCurrentSelectedNodeParent()
        {
            // A selected root node has no parent to refresh, so the whole tree is reinitialized
            // instead, which selects the first node by default.
            if (SelectedElementTreeNodeVisual != null)
            {
                if (SelectedElementTreeNodeVisual.ParentNode != null)
                {
                    await SelectedElementTreeNodeVisual.UpdateParent();
                    _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
                }
                else
                {
                    await ReInitialize();
                }
            }
        }

        #endregion TreeItem Update

        #region Drag and Drop

        /// <summary>
        /// Copy needs both the Control key held and Copy among the source's allowed effects;
        /// otherwise the fallback depends on the kind of data.
        /// </summary>
        public DragDropEffects GetEffects(DragEventArgs e, DataObjectEx dataObject)
        {
            if (dataObject == null)
            {
                return DragDropEffects.None;
            }

            if (dataObject.IsCyroRel)
            {
                // One missing or empty item URI rejects the whole drag.
                if (dataObject.SelectedItems == null
                    || dataObject.SelectedItems.Length == 0
                    || dataObject.SelectedItems.Any(x => string.IsNullOrEmpty(x.ItemUri)))
                {
                    return DragDropEffects.None;
                }

                // When every item URI contains eid=, the drop is a move by default and a copy with
                // Control.
                if (dataObject.SelectedItems.All(x => x.ItemUri.Contains("eid=")))
                {
                    if (e.KeyStates.HasFlag(DragDropKeyStates.ControlKey) &&
                        e.AllowedEffects.HasFlag(DragDropEffects.Copy))
                    {
                        return DragDropEffects.Copy;
                    }

                    return DragDropEffects.Move;
                }

                // A single item without eid= can only be copied, so without Control the drop is
                // refused. Several items that mix both kinds match neither branch and end at None.
                if (dataObject.SelectedItems.Length == 1 && !dataObject.SelectedItems[0].ItemUri.Contains("eid="))
                {
                    if (e.KeyStates.HasFlag(DragDropKeyStates.ControlKey) &&
                        e.AllowedEffects.HasFlag(DragDropEffects.Copy))
                    {
                        return DragDropEffects.Copy;
                    }
                    else
                    {
                        return DragDropEffects.None;
                    }
                }
            }
            else
            {
                // IsMsgFromOutlook and IsOS data follow the same rule: copy with Control,
                // otherwise move.
                if (dataObject.IsMsgFromOutlook)
                {
                    if (e.KeyStates.HasFlag(DragDropKeyStates.ControlKey) &&
                        e.AllowedEffects.HasFlag(DragDropEffects.Copy))
                    {
                        return DragDropEffects.Copy;
                    }

                    return DragDropEffects.Move;
                }

                if (dataObject.IsOS)
                {
                    if (e.KeyStates.HasFlag(DragDropKeyStates.ControlKey) &&
                        e.AllowedEffects.HasFlag(DragDropEffects.Copy))
                    {
                        return DragDropEffects.Copy;
                    }

                    return DragDropEffects.Move;
                }
            }

            // Anything not matched above, such as external data of neither kind, gets None.
            return DragDropEffects.None;
        }

        #endregion Drag and Drop
    }
}
