/*
 * A view-model node for one element in a hierarchy tree that loads its children lazily and keeps
 * its icon, name and loading state in step with the wrapped TreeItem. Expanding the node starts
 * UpdateChildren on a background task; it checks one-shot flags, a per-item setting that can make
 * it ask the user, and a browse check before LoadChildren fetches children from the view model.
 * LoadChildren either continues a search, uncached, or does a normal cached fetch. SetTreeItem can
 * first place one known child under a node with IsAlreadyUpdated false, and StartLoadOtherChilds
 * later fills in its siblings around it in server order. Properties bound to the UI are written
 * through the dispatcher, and equality is decided by the wrapped Item.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Forms.Controls.Tree;
using cyroRel.Forms.Services;
using cyroRel.Common.WPF.CommonServices;
using Prism.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.Resources;
using cyroRel.Utils;
using Serilog;
using Nornenia.Security;
using System.ComponentModel;
using System.Xml.Serialization;
using cyroRel.Common.WPF;
using IconPaths = cyroRel.API.IconPaths;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.ElementTree
{
    public class ElementTreeNodeVisual : TreeNodeVisualBase, IEquatable<ElementTreeNodeVisual>
    {
        private static readonly ILogger _log = Log.ForContext<ElementTreeNodeVisual>();
        private ElementTreeBaseViewModel _viewModel;
        private ElementTreeNodeVisual _parent;
        private bool _isExpanded;
        private bool _isLoading;
        private bool _isSelected;
        private bool _isAlreadyUpdated;
        /// <summary>
        /// Starts as true so a user expanding the node loads children; SetExpanded only changes it
        /// for the length of its own call.
        /// </summary>
        private bool _shouldLoadChildren = true;
        private ObservableCollection<ElementTreeNodeVisual> _children;
        private ToolTipViewModel _toolTip;
        private string _displayName;
        /// <summary>
        /// Cached result of the per-item load-children setting; stays null until the setting has
        /// been read and parsed, so failed or empty reads are retried on the next call.
        /// </summary>
        private bool? _shouldLoadChildrenLastValue;
        /// <summary>
        /// Set while StartLoadOtherChilds runs so that UpdateChildren, started by an expansion at
        /// the same time, does not load the same children a second time.
        /// </summary>
        private bool _isLoadOtherChildsRunning;

        private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

        /// <summary>
        /// Return Owner window
        /// If not exist return <see cref="IMessageBoxHelper.NoOwner"/>
        /// </summary>
        public Window Owner => _viewModel.Owner ?? MessageBoxHelper.NoOwner;
        /// <summary>
        /// The search state that LoadChildren got for this node's children; children check their
        /// parent's value to decide whether they are still inside a search.
        /// </summary>
        private SearchQuery SearchQuery { get; set; }
        private int SearchLevel { get; set; }
        public ElementTreeNodeVisual ParentNode => _parent;
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // Loading only starts when the value actually changes to true and loading is
                // allowed; collapsing, or setting the same value again, starts nothing.
                if (SetProperty(ref _isExpanded, value) && _isExpanded && _shouldLoadChildren)
                {
                    Task.Run(() => UpdateChildren(true));
                }
            }
        }
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        public bool IsAlreadyUpdated { get => _isAlreadyUpdated; set => SetProperty(ref _isAlreadyUpdated, value); }
        public ObservableCollection<ElementTreeNodeVisual> Children
        {
            get => _children;
            set => SetProperty(ref _children, value);
        }
        public ToolTipViewModel ToolTip => _toolTip ?? (_toolTip = new ToolTipViewModel(Item.ItemURI, Item.WebDavName));
        public string ElementName => Item.WebDavName;
        public string DisplayName { get => _displayName; set => SetProperty(ref _displayName, value); }
        /// <summary>
        /// Sets IsExpanded on the dispatcher with _shouldLoadChildren swapped for the given flag,
        /// so the setter sees that flag. By default the node opens without loading children. The
        /// old flag is put back after the synchronous Invoke returns.
        /// </summary>
        public void SetExpanded(bool expanded, bool shouldLoadChildren = false)
        {
            var lastvalue = _shouldLoadChildren;
            _shouldLoadChildren = shouldLoadChildren;

            Helper.CurrentDispatcher.Invoke(() => IsExpanded = expanded);

            _shouldLoadChildren = lastvalue;
        }

        private async Task<bool> GetShouldLoadChildren()
        {
            // Only the first successful, parsable read is kept; a failed call, an empty value or
            // text that is not "true"/"false" logs an error and falls back to true without caching
            // it.
            if (_shouldLoadChildrenLastValue == null)
            {
                var shouldLoadChildren = await _hierarchyProvider.Setting_GetValueAsync(SettingsName.TreeLoadChildren, 0, 0, 0, Item.ItemURI);

                if (shouldLoadChildren.IsFailure)
                {
                    _log.Error(shouldLoadChildren.Exception, "Failed to get the setting {Setting} for itemUri={ItemUri}", SettingsName.TreeLoadChildren, Item.ItemURI);
                    return true; // safe default: continue load
                }

                if (!string.IsNullOrEmpty(shouldLoadChildren.Result))
                {
                    if (bool.TryParse(shouldLoadChildren.Result, out var boolResult))
                    {
                        _shouldLoadChildrenLastValue = boolResult;
                    }
                    else
                    {
                        _log.Error("Failed to parse the shouldLoadChildren.Result='{Result}' to Boolean", shouldLoadChildren.Result);
                    }
                }
                else
                {
                    _log.Error("Failed to get the {Setting} setting for itemUri='{ItemUri}': Result is empty", SettingsName.TreeLoadChildren, Item.ItemURI);
                }
            }

            return _shouldLoadChildrenLastValue ?? true;
        }

        /// <summary>
        /// Update childs if treeNode is expanded one time only
        /// </summary>
        public async Task UpdateChildren(bool treeNodeWasExpanded)
        {
            // These guards make the method a no-op unless the node has children, is expanded, has
            // not been filled yet, is not being filled by StartLoadOtherChilds, and loading is
            // allowed.
            if (_isAlreadyUpdated) return; // only one time load first layer
            if (!HasChildren) return;
            if (!IsExpanded) return;
            if (_isLoadOtherChildsRunning) return; // only one time load childs
            if (!_shouldLoadChildren) return;

            // Ask for update children if item is folder and no ancestor search is running
            if (Item != null && IsValidFolderItemUri(Item.ItemURI))
            {
                // Inside a running search, meaning the parent holds a SearchQuery, the
                // load-children setting and the question to the user are skipped.
                if (_parent?.SearchQuery == null)
                {
                    if (!await GetShouldLoadChildren())
                    {
                        var result = MessageBoxHelper.QueryYesNoUI(Owner, Localization.Question_LoadTreeItemChilds);
                        // When the user declines, the node stays expanded with its current
                        // children and only the loading indicator is cleared.
                        if (!result)
                        {
                            Helper.CurrentDispatcher.Invoke(() => IsLoading = false);
                            return;
                        }

                        // User wants load childs --> check if item is opened
                        var uiState = UIStateService.Instance;
                        var selectedHierarchyuri = uiState.SelectedHierarchyElementStringItemUri;
                        var itemUri = Item.ItemURI;
                        // The node counts as opened when the selected element's URI begins with
                        // this item's URI, so the selection lies at or below this node; it then
                        // loads and asks to open the selected element.
                        var isOpened = Item != null && selectedHierarchyuri.StartsWith(itemUri, StringComparison.OrdinalIgnoreCase);

                        if (isOpened)
                        {
                            await UpdateChildrenWithoutCheck();

                            // open file (item)
                            _eventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOne(uiState.SelectedHierarchyElementItemURI);
                            return;
                        }
                    }
                }
            }

            // The single & evaluates both operands, so the load always runs; the node is collapsed
            // only when the load failed and the call came from an expansion. SetExpanded(false,
            // false) does not start a load again.
            if (!await UpdateChildrenWithoutCheck() & treeNodeWasExpanded)
            {
                DispatcherHelper.InvokeUi(() => SetExpanded(false, false));
            }
        }
        /// <summary>
        /// Folder URIs must carry the item scheme prefix and must not start with the second prefix,
        /// which LoadChildren also treats as a search path.
        /// </summary>
        private bool IsValidFolderItemUri(string itemUri) => !string.IsNullOrEmpty(itemUri)
                                                             && itemUri.StartsWith("nornenia-item://")
                                                             && !itemUri.StartsWith("nornenia-item://hierarchy=0@sf=");

        /// <summary>
        /// Loads children without any guard. The new collection is built on the calling thread and
        /// swapped in on the UI thread in one step. Returns false after showing an error when the
        /// load failed or gave no list. IsLoading is cleared in finally even when an exception is
        /// thrown.
        /// </summary>
        public async Task<bool> UpdateChildrenWithoutCheck()
        {
            DispatcherHelper.InvokeUi(() => IsLoading = true);
            try
            {
                var hierarchyResult = await LoadChildren();

                if (hierarchyResult.IsSuccess && hierarchyResult.Result != null)
                {
                    var sub = hierarchyResult.Result;

                    var newNodes = new ObservableCollection<ElementTreeNodeVisual>();
                    foreach (var item in sub)
                    {
                        newNodes.Add(CreateChild(item));
                    }

                    DispatcherHelper.InvokeUi(() =>
                    {
                        Children = newNodes;
                        IsAlreadyUpdated = true;
                        // An empty successful result sets HasChildren to false, which removes the
                        // expander; a non-empty one also sets the item's HasAnyChild flag.
                        HasChildren = newNodes.Count > 0;

                        // repair the HasChildren state if the stale value was empty
                        if (newNodes.Count > 0)
                            Item.HasAnyChild = true;
                    });

                    return true;
                }

                await ShowLoadChildrenError(hierarchyResult);
                return false;
            }
            finally
            {
                DispatcherHelper.InvokeUi(() => IsLoading = false);
            }
        }

        /// <summary>
        /// Places one known child under this node, for example an element found by a search. When
        /// browsing is allowed and there are no loaded children yet, or forceUpdate is set, the
        /// children are replaced by just that child and IsAlreadyUpdated is reset. Otherwise the
        /// child is appended if no existing child has the same URI (exact string comparison).
        /// </summary>
        public void SetTreeItem(TreeItem treeItem, bool forceUpdate)
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                IsLoading = true;
            });

            var isBrowseAllowed = IsBrowseAllowed();

            if (isBrowseAllowed && (forceUpdate || HasChildren && (_children == null || _children.Count == 0)))
            {
                var newNodes = new ObservableCollection<ElementTreeNodeVisual> { CreateChild(treeItem) };

                Helper.CurrentDispatcher.Invoke(() =>
                {
                    Children = newNodes;
                    // Left false so that a later UpdateChildren or StartLoadOtherChilds still
                    // loads the siblings of the single inserted child.
                    IsAlreadyUpdated = false;
                    HasChildren = true;
                    Item.HasAnyChild = true;
                });
            }
            else if (treeItem != null && HasChildren && _children != null && _children.Count > 0 &&
              _children.FirstOrDefault(n => n.Item != null && string.Equals(n.Item.ItemURI, treeItem.ItemURI)) == null)
            {
                // Search not selecting the file when the file is in the last page of search.
                // (Files are only found in the first search page. Now files are found in all pages.)
                Helper.CurrentDispatcher.Invoke(() =>
                {
                    Children.Add(CreateChild(treeItem));
                    Item.HasAnyChild = true;
                });
            }

            Helper.CurrentDispatcher.Invoke(() =>
            {
                IsLoading = false;
            });
        }

        /// <summary>
        /// Quick sites always allow browsing; for other sites a folder-level settings provider is
        /// built on each call and the visibility of the item expander setting decides.
        /// </summary>
        private bool IsBrowseAllowed()
        {
            if (UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.Quick)
            {
                return true;
            }
            var visibleSettingsProvider = new SettingsProvider(_hierarchyProvider, SettingsLevel.Folder, [SettingsName.ItemExpander], itemUri: Item.ItemURI);
            var isVisible = visibleSettingsProvider.IsVisible(SettingsName.ItemExpander);
            return isVisible;
        }

        /// <summary>
        /// Fills in the children of a node that holds none, or only the one child placed by
        /// SetTreeItem. Returns early when the node is already updated or the setting turns loading
        /// off; in that case IsAlreadyUpdated stays false.
        /// </summary>
        public async Task StartLoadOtherChilds()
        {
            if (_isAlreadyUpdated)
                return;

            _isLoadOtherChildsRunning = true;

            try
            {
                if (!await GetShouldLoadChildren())
                    return;

                Helper.CurrentDispatcher.Invoke(() => IsLoading = true);

                try
                {
                    var hierarchyResult = await LoadChildren();
                    if (hierarchyResult.IsSuccess && hierarchyResult.Result != null)
                    {
                        var newChildren = hierarchyResult.Result;
                        // Only a single existing child is kept and merged; with zero or more than
                        // one existing child, every loaded item is appended.
                        var alreadyLoadedTreeNode = _children?.Count == 1 ? _children.First() : null;

                        Helper.CurrentDispatcher.Invoke(() =>
                        {
                            if (alreadyLoadedTreeNode == null)
                            {
                                foreach (var item in newChildren)
                                {
                                    Children.Add(CreateChild(item));
                                }
                            }
                            else
                            {
                                // reihenfolge beibehalten (z.B. falls sub.Count == 3, die (0 und 2) davor/danach und die (1) dazwischen hinzufügen
                                for (var i = 0; i < newChildren.Count; i++)
                                {
                                    // Each item that is not the existing child is inserted at its
                                    // own index. Example: loaded [A, X, C] with existing X gives
                                    // Insert(0, A) → [A, X], then X is skipped, then Insert(2, C)
                                    // → [A, X, C]. If X is not in the list, the result is [A, B,
                                    // C, X].
                                    var item = newChildren.ElementAt(i);
                                    // fehlende einfügen
                                    if (!string.Equals(item.ItemURI, alreadyLoadedTreeNode.Item.ItemURI, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        Children.Insert(i, CreateChild(item));
                                    }

                                }
                            }
                        });
                    }
                    else
                    {
                        await ShowLoadChildrenError(hierarchyResult);
                    }

                    Helper.CurrentDispatcher.Invoke(() =>
                    {
                        // This runs after a failed load as well, so the node is marked as updated
                        // and HasChildren follows whatever children are present.
                        IsAlreadyUpdated = true;
                        HasChildren = _children.Count > 0;

                        // repair the HasChildren state if the stale value was empty
                        if (_children.Count > 0)
                            Item.HasAnyChild = true;
                    });

                    // Published after every attempt that got past the setting check, so listeners
                    // can re-activate the currently selected node.
                    _eventAggregator.GetEvent<TreeActiveCurrentSelectedNode>().Publish(true);
                }
                finally
                {
                    Helper.CurrentDispatcher.Invoke(() => IsLoading = false);
                }
            }
            finally
            {
                _isLoadOtherChildsRunning = false;
            }
        }

        private async Task ShowLoadChildrenError(HierarchyProviderResult<List<TreeItem>> r)
        {
            // The last callback supplies the "NoAccess" marker; when VerifyCheckOutError returns
            // that marker, a missing-read-rights message is shown instead of the generic failure.
            var failureReason = await HierarchyProvider.VerifyCheckOutError(r, null, Localization.Failure_LoadingTreeItemChilds, null, () => "NoAccess");
            if (failureReason == "NoAccess") // special case
            {
                MessageBoxHelper.ShowNoRightUI(Owner, FolderRights.Read, null);
                return;
            }

            MessageBoxHelper.ShowFailureUI(Localization.Failure_LoadingTreeItemChilds, null, Owner);
                return;
            
        }

        private async Task<HierarchyProviderResult<List<TreeItem>>> LoadChildren()
        {
            var itemUri = Item.ItemURI;
            // Search path: URIs with that prefix, or nodes whose parent holds a search query, pass
            // the parent's query and level (this node's own level when there is no parent) and
            // bypass the cache.
            if (itemUri.StartsWith("nornenia-item://hierarchy=0@sf=") || (_parent != null && _parent.SearchQuery != null))
            {
                // no caching wanted
                var (result, searchQuery, searchLevel) = await _viewModel.GetTreeItemChilds(itemUri, _parent?.SearchQuery, _parent?.SearchLevel ?? SearchLevel);
                // Stored so that this node's children, which read _parent.SearchQuery, continue
                // the same search one level deeper.
                SearchQuery = searchQuery; // store query for recursive sub-searches
                SearchLevel = searchLevel;

                return result;
            }
            else
            {
                var isBrowseAllowed = IsBrowseAllowed();
                // When browsing is not allowed, a successful empty list is returned, so callers
                // treat the node as having no children rather than as a failure.
                return isBrowseAllowed? await _viewModel.GetTreeItemChilds(itemUri) : TaskResultTools.NewSuccessHierarchyProviderResult(new List<TreeItem>(), null);
            }

        }

        /// <summary>
        /// Clear cache for item and its children.
        /// Reload all items.
        /// </summary>
        /// <returns>Task</returns>
        public async Task UpdateItemWithChilds()
        {
            // Clear cache of element --> take from server
            await Helper.CurrentDispatcher.InvokeAsync(() => UpdateItem());

            // Clear cache of childs --> take from server
            await UpdateChildrenWithoutCheck();
        }

        /// <summary>
        /// Clear cache for item.
        /// </summary>
        /// <returns>Task</returns>
        public async Task UpdateItem()
        {
            // Clear cache element
            Item = await _viewModel.GetTreeItem(Item.ItemURI);
            // GetTreeItem may return null; Item is then null and none of the visual state below is
            // refreshed.
            if (Item != null)
            {
                // These refresh the visual state from the freshly loaded item. The overlay is
                // hidden for ItemStatuses.Nothing.
                HasChildren = Item.HasAnyChild;
                IconPath = IconPaths.IconPathFromElementType(Item.ElementType);
                DisplayName = NormalizeLength(Item.WebDavName);
                if (Item == null || Item.ItemStatus == ItemStatuses.Nothing)
                {
                    IconOverlayVisibility = false;
                }
                else
                {
                    IconOverlayVisibility = true;
                }
                IconOverlayPath = IconPaths.IconOverlayPathFromStatus(Item.ItemStatus);
                // ElementName reads Item.WebDavName and has no field of its own, so its change is
                // raised by hand after Item is replaced.
                Notify(nameof(ElementName));
            }
        }

        /// <summary>
        /// Reloads the parent's children from the view model and then selects the parent on the UI
        /// thread; a root node, which has no parent, does nothing.
        /// </summary>
        public async Task UpdateParent()
        {
            if (_parent != null)
            {
                await _parent.UpdateChildrenWithoutCheck();
                Helper.CurrentDispatcher.Invoke(() =>
                {
                    _viewModel.SelectNode(_parent, true, true);
                });
            }
        }

        private string NormalizeLength(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            // Names over 100 characters are cut to 97 characters plus "..." so the result is
            // exactly 100; for example, a 150-character name becomes 100 characters.
            if (name.Length > 100)
                return name.Substring(0, 97) + "...";
            return name;
        }

        /// <summary>
        /// Creates a root node; with no parent, LoadChildren uses this node's own SearchLevel, and
        /// UpdateParent does nothing.
        /// </summary>
        public static ElementTreeNodeVisual CreateFirstNode(TreeItem item, ElementTreeBaseViewModel viewModel)
        {
            return new ElementTreeNodeVisual(item, null, viewModel);
        }

        public ElementTreeNodeVisual CreateChild(TreeItem item)
        {
            return new ElementTreeNodeVisual(item, this, _viewModel);
        }

        /// <summary>
        /// Children start as an empty, non-null collection, so Add and Insert in the load methods
        /// work before the first load.
        /// </summary>
        internal ElementTreeNodeVisual(TreeItem item, ElementTreeNodeVisual parent, ElementTreeBaseViewModel viewModel)
        {
            // set empty children to let it look as if it has childs
            Children = new ObservableCollection<ElementTreeNodeVisual>();

            // save data
            Item = item;
            _parent = parent;
            _viewModel = viewModel;

            // fill content
            DisplayName = NormalizeLength(item.WebDavName);
            HasChildren = item.HasAnyChild;
            // An item with no icon path and an undefined element type gets no icon and no overlay;
            // the constructor stops there, so no overlay path is set.
            if (string.IsNullOrEmpty(item.IconPath) && (item == null || item.ElementType == ElementType.Undefined))
            {
                IconVisibility = false;
                IconOverlayVisibility = false;
                return;
            }
            if (string.IsNullOrEmpty(item.IconPath))
            {
                IconPath = IconPaths.IconPathFromElementType(item.ElementType);
            }
            else
            {
                IconPath = item.IconPath;
            }

            IconVisibility = true;

            // Items with status Nothing get an icon but no overlay.
            if (item.ItemStatus == ItemStatuses.Nothing)
            {
                IconOverlayVisibility = false;
                return;
            }

            IconOverlayPath = IconPaths.IconOverlayPathFromStatus(item.ItemStatus);
            IconOverlayVisibility = true;
        }

        #region Interface Implementations

        public bool Equals(ElementTreeNodeVisual other)
        {
            if (other == null)
                return false;

            // Nodes without an Item are never equal through Equals; == on the same instance still
            // returns true through its reference check.
            if (Item == null || other.Item == null)
                return false;

            // Equality is delegated to the TreeItem, so two distinct node objects for the same
            // item can compare equal.
            return Item.Equals(other.Item);
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            ElementTreeNodeVisual objAsPart = obj as ElementTreeNodeVisual;
            return Equals(objAsPart);
        }

        /// <summary>
        /// Both null is equal, exactly one null is not, the same reference short-cuts to true, and
        /// everything else falls back to Equals.
        /// </summary>
        public static bool operator ==(ElementTreeNodeVisual emp1, ElementTreeNodeVisual emp2)
        {
            if (emp1 is null && emp2 is null)
            {
                return true;
            }

            if (emp1 is null)
            {
                return false;
            }

            if (emp2 is null)
            {
                return false;
            }

            if (ReferenceEquals(emp1, emp2))
                return true;

            return emp1.Equals(emp2);
        }

        /// <summary>
        /// Mirrors the == operator case by case, so the two operators always give opposite results.
        /// </summary>
        public static bool operator !=(ElementTreeNodeVisual emp1, ElementTreeNodeVisual emp2)
        {
            if (emp1 is null && emp2 is null)
            {
                return false;
            }

            if (emp1 is null)
            {
                return true;
            }

            if (emp2 is null)
            {
                return true;
            }

            if (ReferenceEquals(emp1, emp2))
                return false;

            return !emp1.Equals(emp2);
        }

        /// <summary>
        /// XORs the hashes of the item's fields; string fields go through SafeHashCodeIfNotNull,
        /// and a node without an Item hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (Item == null)
                return 0;
            return Item.ItemURI.SafeHashCodeIfNotNull() ^
                   Item.ID.GetHashCode() ^
                   Item.WebDavName.SafeHashCodeIfNotNull() ^
                   Item.ElementType.GetHashCode() ^
                   Item.IconPath.SafeHashCodeIfNotNull() ^
                   Item.Deleted.GetHashCode() ^
                   Item.SiteId.GetHashCode() ^
                   Item.ItemStatus.GetHashCode() ^
                   Item.CustomStatus.SafeHashCodeIfNotNull();
        }

        public override string ToString()
        {
            // Returns the shortened display name, not the full WebDavName.
            return DisplayName;
        }
        #endregion // Interface Implementations
    }
}
