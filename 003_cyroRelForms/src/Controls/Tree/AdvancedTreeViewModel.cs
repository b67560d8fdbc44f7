/*
 * Holds the state behind a tree view: its items source, the active and selected data items, and a
 * nested loading flag. The tree is filled either from archive suggestion targets, optionally
 * grouped under category nodes with every list kept sorted as items are inserted, or from the
 * first level of elements returned by the tree provider. Reset, Add, Remove and the All* views
 * only apply when the items source is one of the two suggestion-based collection types. Every
 * selection goes through SelectDataItem, which sets ActiveDataItem and SelectedDataItems on the UI
 * thread; a single selected node becomes SelectedTreeNodeVisual and raises NodeSelectedEvent.
 * TrySelectNode asks the helper to resolve an item URI to a node path, expands the path and
 * selects the node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Forms.Controls.Tree
{
    [System.Diagnostics.DebuggerDisplay("AdvancedTreeViewModel {Name}")]
    public class AdvancedTreeViewModel : ViewModelBase, IAdvancedTreeViewModel
    {
        private static readonly ILogger _log = Serilog.Log.ForContext<AdvancedTreeViewModel>();

        #region Fields

        /// <summary>
        /// Required collaborator that splits item URIs into path parts and walks the loaded nodes
        /// to find a path; FindNode depends on it.
        /// </summary>
        private readonly IAdvancedTreeViewModelHelper _helper;
        /// <summary>
        /// Optional source of tree elements; when null, InitialiteWithFirstLevel produces an empty
        /// tree and created node models receive null.
        /// </summary>
        private readonly ITreeProvider _treeProvider;

        private IEnumerable _itemsSource;
        private object _activeDataItem;
        private object[] _selectedDataItems;
        private IAdvancedTreeViewNode _selectedTreeNodeVisual;

        /// <summary>
        /// Nesting depth of open EnterLoading scopes, changed only with Interlocked so scopes may
        /// be opened and disposed from different threads.
        /// </summary>
        private int _loadingCounter;
        private bool _isLoading;

        #endregion

        #region Properties

        public string Name { get; }

        #endregion

        #region lifetime

        /// <summary>
        /// Uses a new helper and no tree provider, so a model created this way can show suggestions
        /// but loads no elements.
        /// </summary>
        [Obsolete("Empty ctor needed because this model is initialized from XAML")]
        public AdvancedTreeViewModel()
            : this(@"XAML Instance", new AdvancedTreeViewModelHelper())
        {
        }

        public AdvancedTreeViewModel(string name, IAdvancedTreeViewModelHelper helper, ITreeProvider treeProvider = null)
        {
            Name = name;

            _helper = helper ?? throw new ArgumentNullException(nameof(helper));
            _treeProvider = treeProvider;


        }

        #endregion

        #region Methods
        /// <summary> Initialisiert den Tree mit Kategorien und å∏vorschlagsvorlagen  </summary>
        public void InitializeWithSuggestionTargets(bool showCategories, IEnumerable<ArchiveSuggestionTarget> initialTargets = null)
        {
            // With categories the source becomes a collection of category nodes holding
            // suggestions; without them it is a flat collection of suggestion nodes.
            if (showCategories)
            {
                // init categories
                var categories = initialTargets?.Select(a => a.CategoryName).Distinct().Select(a => new CategoryTreeNodeModel(a) { IsExpanded = true }).ToArray()
                    ?? new CategoryTreeNodeModel[0];

                // Each category receives the targets whose CategoryName equals its name, inserted
                // in sorted order and collapsed.
                foreach (var category in categories)
                {
                    // assign templates
                    initialTargets
                        .Where(a => Equals(a.CategoryName, category.Category))
                        .Select(a => new SuggestionsTreeNodeModel(a, this, _treeProvider) { IsExpanded = false })
                        .ToArray()
                        .Foreach(model => insertOrdered(category.Children, model));
                }

                var categoryCollection = new ObservableCollection<CategoryTreeNodeModel>();
                // Categories are inserted one by one so the collection ends up sorted by the
                // nodes' own comparison.
                categories.ForEach(model => insertOrdered(categoryCollection, model));

                ItemsSource = categoryCollection;

                // focus first element
                SelectDataItem(categories.FirstOrDefault());
            }
            else
            {
                // init without categories
                var suggestionTargets = initialTargets?.Select(a => new SuggestionsTreeNodeModel(a, this, _treeProvider) { IsExpanded = false }).ToArray()
                    ?? new SuggestionsTreeNodeModel[0];

                var targetCollection = new ObservableCollection<SuggestionsTreeNodeModel>();
                suggestionTargets.ForEach(model => insertOrdered(targetCollection, model));

                ItemsSource = targetCollection;

                // focus first element
                SelectDataItem(suggestionTargets.FirstOrDefault());
            }
        }

        /// <summary>
        /// Replaces the items source with element nodes for the provider's first level; a failed
        /// fetch is logged and whatever nodes were built before the failure are still shown.
        /// </summary>
        public async Task InitialiteWithFirstLevel()
        {

            using var p = new PerfLogScope(_log, null, nameof(InitialiteWithFirstLevel));
            var hierarchyNodeVisuals = new ObservableCollection<ElementTreeNodeModel>();

            try
            {
                var treeItems = _treeProvider == null ? null : await _treeProvider.GetFirstLevel(true);
                if (treeItems != null)
                {
                    foreach (var item in treeItems)
                    {
                        hierarchyNodeVisuals.Add(new ElementTreeNodeModel(item, this, _treeProvider));
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex,"Error fetching the first level.");
            }

            p.Log(()=>$"Adding {hierarchyNodeVisuals.Count} visuals");
            // ItemsSource is bound to the view, so it is assigned through the dispatcher, since
            // this method continues after an await.
            Helper.CurrentDispatcher.Invoke(()=>ItemsSource = hierarchyNodeVisuals);
        }

        #endregion

                #region ItemsSource

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        /// <summary>
        /// Empty unless the items source is the category collection.
        /// </summary>
        public IEnumerable<CategoryTreeNodeModel> AllCategories => CategoryModels?.AsEnumerable() ?? new CategoryTreeNodeModel[0];
        /// <summary>
        /// Takes the flat suggestion list if present, otherwise flattens the children of all
        /// categories, otherwise returns an empty sequence.
        /// </summary>
        public IEnumerable<SuggestionsTreeNodeModel> AllSuggestions => SuggestionModels?.AsEnumerable()
                                                                       ?? CategoryModels?.SelectMany(a => a.Children).AsEnumerable()
                                                                       ?? new SuggestionsTreeNodeModel[0];
        /// <summary>
        /// Type tests on the current items source; an element tree from InitialiteWithFirstLevel
        /// matches neither, so both return null then.
        /// </summary>
        private ObservableCollection<CategoryTreeNodeModel> CategoryModels => ItemsSource as ObservableCollection<CategoryTreeNodeModel>;
        private ObservableCollection<SuggestionsTreeNodeModel> SuggestionModels => ItemsSource as ObservableCollection<SuggestionsTreeNodeModel>;

        #endregion

        #region Selection

        /// <summary>
        /// Returns true only when something would change: the active and selected states disagree
        /// on being null, the active item is not the first selected one, or the active item differs
        /// from dataItem. For example with active A and selection [A], calling with A returns false
        /// and raises nothing, while calling with B sets active B and selection [B].
        /// </summary>
        public bool SelectDataItem(IAdvancedTreeViewNode dataItem)
        {
            var nullActive = _activeDataItem == null;
            var nullItems = _selectedDataItems == null || (_selectedDataItems?.Length == 1 && _selectedDataItems[0] == null);
            if (nullActive && nullItems && dataItem == null)
            {
                // nothing to change, both are null
                return false;
            }

            var valueChanges = false;

            if (nullActive != nullItems)
            {
                valueChanges = true;
            }

            if (_activeDataItem != _selectedDataItems?.FirstOrDefault())
            {
                valueChanges = true;
            }

            if (_activeDataItem != dataItem)
            {
                valueChanges = true;
            }

            // Both properties are set together on the UI thread so SelectedTreeNodeVisual and its
            // event follow from the new selection.
            return valueChanges && DispatcherHelper.InvokeUi(
                () =>
                {
                    ActiveDataItem = dataItem;
                    SelectedDataItems = dataItem == null ? null : new IAdvancedTreeViewNode[] { dataItem };
                    return true;
                });
        }


        public object ActiveDataItem
        {
            get => _activeDataItem;
            set => SetProperty(ref _activeDataItem, value);
        }


        /// <summary>
        /// Only a one-element selection yields a node visual; an empty, null or multi-item
        /// selection clears it.
        /// </summary>
        public object[] SelectedDataItems
        {
            get => _selectedDataItems;
            set
            {
                SetArrayProperty(ref _selectedDataItems, value);

                if (value?.Length == 1)
                {
                    SelectedTreeNodeVisual = value[0] as IAdvancedTreeViewNode;
                }
                else
                {
                    SelectedTreeNodeVisual = null;
                }
            }
        }


        public IAdvancedTreeViewNode SelectedTreeNodeVisual
        {
            get => _selectedTreeNodeVisual;
            // NodeSelectedEvent fires only when SetProperty reports a change, so re-setting the
            // same node raises nothing.
            private set
            {
                if (SetProperty(ref _selectedTreeNodeVisual, value))
                {
                    NodeSelectedEvent?.Invoke(this, _selectedTreeNodeVisual);
                }
            }
        }

        public event EventHandler<IAdvancedTreeViewNode> NodeSelectedEvent;

        #endregion

        #region Loading


        /// <summary>
        /// Each call increments the counter and returns a scope whose disposal decrements it.
        /// IsLoadingEvent fires true only on the 0 to 1 step and false only on the 1 to 0 step: two
        /// nested scopes give 1 (true raised), 2, then 1 and 0 (false raised) as they are disposed.
        /// </summary>
        public IDisposable EnterLoading()
        {
            var loading = System.Threading.Interlocked.Increment(ref _loadingCounter);

            IsLoading = loading > 0;
            if (loading == 1)
            {
                IsLoadingEvent?.Invoke(this, true);
            }

            return new DisposableScope(() =>
            {
                loading = System.Threading.Interlocked.Decrement(ref _loadingCounter);
                if (loading == 0)
                {
                    IsLoadingEvent?.Invoke(this, false);
                }

                IsLoading = loading > 0;
            });
        }

        public bool IsLoading
        {
            get => _isLoading;
            // The flag is set on the UI thread because scopes may be opened or disposed off it.
            protected set => DispatcherHelper.InvokeUi(() => SetProperty(ref _isLoading, value));
        }

        public event EventHandler<bool> IsLoadingEvent;

        #endregion

        #region Manageing View Nodes

        /// <summary>
        /// With categories, keepCategories empties each category but keeps its node; a flat
        /// suggestion list is cleared; any other items source is left as it is.
        /// </summary>
        public void Reset(bool keepCategories = false)
        {
            var categories = CategoryModels;
            if (categories != null)
            {
                // nodes are of type categorie
                if (keepCategories)
                {
                    // clear category nodes
                    categories.Foreach((a) => a.Children.Clear());
                    return;
                }

                // Remove all node types (no matter what value is supplied at last parameter!)
                categories.Clear();
                return;
            }

            // Reached only when the source is not a category collection.
            var suggestions = SuggestionModels;
            if (suggestions != null)
            {
                suggestions.Clear();
                return;
            }
        }

        /// <summary>
        /// Returns true only when a new, collapsed category was inserted; an existing name or a
        /// tree without categories gives false.
        /// </summary>
        public bool EnsureOrAddCategory(string categoryName)
        {
            var categories = CategoryModels;
            if (categories != null)
            {
                if (categories.Any(a => Equals(a.Category, categoryName)))
                {
                    // category allready exists
                    return false;
                }

                insertOrdered(categories, new CategoryTreeNodeModel(categoryName));
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null list does nothing and null entries are skipped. In a category tree a target whose
        /// category is missing either creates an expanded category or throws, and targets handled
        /// before the throw stay inserted.
        /// </summary>
        public void Add(IEnumerable<ArchiveSuggestionTarget> newTargets, bool addMissingCategory = true)
        {
            if (newTargets == null)
            {
                return;
            }

            var categories = CategoryModels;
            if (categories != null)
            {
                foreach (var newTarget in newTargets.Where(a => a != null))
                {
                    var categoryNode = categories
                        .Where(a => Equals(a.Category, newTarget.CategoryName))
                        .FirstOrDefault();

                    if (categoryNode == null)
                    {
                        if (addMissingCategory)
                        {
                            insertOrdered(categories, categoryNode = new CategoryTreeNodeModel(newTarget.CategoryName) { IsExpanded = true });
                        }
                        else
                        {
                            throw new InvalidOperationException($"Category '{newTarget.CategoryName}' does not exist.");
                        }
                    }

                    insertOrdered(categoryNode.Children,
                        new SuggestionsTreeNodeModel(newTarget, this, _treeProvider) { IsExpanded = false });
                }
            }
            else
            {
                // destination is no category
                var suggestions = SuggestionModels;
                if (suggestions != null)
                {
                    foreach (var newTarget in newTargets.Where(a => a != null))
                    {
                        insertOrdered(suggestions,
                            new SuggestionsTreeNodeModel(newTarget, this, _treeProvider) { IsExpanded = false });
                    }

                    return;
                }

                // Thrown when the items source is null or holds element nodes rather than
                // suggestions.
                throw new InvalidOperationException("Cannot add items when ItemsSource was not iniitalized.");
            }
        }

        /// <summary>
        /// The new item is passed to InsertOrdered as both value and comparer, which is why
        /// TElement must implement IComparer&lt;TElement&gt;.
        /// </summary>
        private void insertOrdered<TElement>(IList<TElement> list, TElement newItem)
            where TElement : IComparer<TElement>
        {
            list.InsertOrdered(newItem, newItem);
        }

        /// <summary>
        /// Returns how many suggestion nodes were removed; every target is searched in every
        /// category, so removing two targets of which one is present returns 1. A null list returns
        /// 0.
        /// </summary>
        public int Remove(IEnumerable<ArchiveSuggestionTarget> oldTargets, bool removeEmptyCategories)
        {
            if (oldTargets == null)
            {
                return 0;
            }

            var ret = 0;

            var categories = CategoryModels;
            if (categories != null)
            {
                foreach (var category in categories)
                {
                    foreach (var target in oldTargets.Where(a => a != null))
                    {
                        if (removeTarget(category.Children, target))
                        {
                            ret++;
                        }
                    }
                }

                // Emptiness is checked after all removals and the empty nodes are collected into
                // an array before any is removed from the collection being scanned.
                if (removeEmptyCategories)
                {
                    var emptyCategories = categories
                        .Where(c => !(c.Children?.Any() ?? false))
                        .ToArray();

                    foreach (var emptyCategory in emptyCategories)
                    {
                        categories.Remove(emptyCategory);
                    }
                }
            }

            // destination is no category
            var suggestions = SuggestionModels;
            if (suggestions != null)
            {
                foreach (var target in oldTargets.Where(a => a != null))
                {
                    if (removeTarget(suggestions, target))
                    {
                        ret++;
                    }
                }
            }

            return ret;
        }

        private static bool removeTarget(ObservableCollection<SuggestionsTreeNodeModel> suggestionModels, ArchiveSuggestionTarget oldTarget)
        {
            // Matches on Target with ==; SingleOrDefault throws if two nodes in the list hold the
            // same target.
            var model = suggestionModels.SingleOrDefault(a => a.Target == oldTarget);
            return model != null && suggestionModels.Remove(model);
        }

        /// <summary> Sucht und w‰hlt die DataItem als auch den Visual ¸ber den angegebenen ItemURI. F¸r Categories wird "Category://" als ItemURI(Shema) verwendet!</summary>
        public async Task<NodeSelectResult> TrySelectNode(ItemURI itemURI, bool loadChilds, CancellationToken cancellationToken)
        {
            // Start time feeds the duration written to the warning and error logs below.
            var start = DateTime.Now;

            using var p = new PerfLogScope(_log, null, nameof(TrySelectNode));
            try
            {
                var nodes = await FindNode(itemURI, loadChilds, cancellationToken);

                if (nodes != null)
                {
                    return DispatcherHelper.InvokeUi(() =>
                    {


                        // Cancellation is checked again on the UI thread because the request may
                        // arrive while the search result is being handed over.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return NodeSelectResult.Create(NodeSelectResult.ResultValues.Canceled);
                        }

                        // expand parents
                        foreach (var node in nodes.Skip(1))
                        {
                            DispatcherHelper.InvokeUi(() => node.IsExpanded = true);
                        }

                        if (cancellationToken.IsCancellationRequested)
                        {
                            return NodeSelectResult.Create(NodeSelectResult.ResultValues.Canceled);
                        }
                        var selected = SelectDataItem(nodes.First());
                        p.Log(()=>$"node found: {nodes.First()}, selected: {selected}");
                        // A node that was already the active selection makes SelectDataItem return
                        // false, which is reported as NotFound.
                        return NodeSelectResult.Create(selected ? NodeSelectResult.ResultValues.Selected : NodeSelectResult.ResultValues.NotFound);
                    });
                }

                // No path was found; linked URIs are logged as errors, others as warnings with the
                // elapsed time.
                if (new ItemURI((string)itemURI).HasLink)
                {
                    // We have a linked raw or something(like Treppenhaus-Raw) that we cannot find in the  hierarchy tree.
                    _log.Error("Finding link-node {ItemURI} in browse tree is  not implemented (See ticket 48788)", itemURI);
                }
                else
                    _log.Warning("Error finding node {ItemURI} in browse tree after {Duration}.", itemURI, DateTime.Now - start);

                return NodeSelectResult.Create(NodeSelectResult.ResultValues.NotFound);
            }
            catch (Exception ex)
            {
                // Exceptions, including the cancellation exception thrown by FindNode, are logged
                // and reported as NotFound rather than rethrown.
                _log.Error(ex, "Error finding or selecting node {ItemURI} in browse tree after {Duration}.", itemURI, DateTime.Now - start);
                return NodeSelectResult.Create(NodeSelectResult.ResultValues.NotFound);
            }
        }

        /// <summary>
        /// Searches the children of the selected node's parent, the selected node included, for the
        /// first one that Matches sKey and selects it. Returns false when nothing is selected, the
        /// weakly held parent is gone or nothing matches.
        /// </summary>
        public bool TrySelectFirstNode(string sKey)
        {
            using var p = new PerfLogScope(_log, null, nameof(TrySelectFirstNode));
            IAdvancedTreeViewNode? firstNode = _selectedTreeNodeVisual;

            if (firstNode == null)
            {
                return false;
            }

            IAdvancedTreeViewNode nodeFound = null;
            if (firstNode != null)
            {
                var node = firstNode;
                IAdvancedTreeViewNode parent;
                if (node.Parent.TryGetTarget(out parent))
                {
                    // get local
                    nodeFound = parent.Children.OfType<IAdvancedTreeViewNode>().FirstOrDefault(p => p.Matches(sKey));

                    if (nodeFound != null)
                    {
                        return SelectDataItem(nodeFound);
                    }
                }
            }

            return false;
        }

        #endregion

        #region Helper

        /// <summary>
        /// The helper converts the URI into path parts, then searches from the current top-level
        /// nodes at depth 0; cancellation is checked before and after the search is started.
        /// </summary>
        internal Task<List<IAdvancedTreeViewNode>> FindNode(ItemURI itemURI, bool loadChilds, CancellationToken cancellationToken)
        {
            using var p = new PerfLogScope(_log, null, nameof(FindNode));
            var parts = _helper.GetFolderItemUriPath(itemURI);
            cancellationToken.ThrowIfCancellationRequested();

            var ret = _helper.FindNode(parts, ItemsSource?.OfType<IAdvancedTreeViewNode>(), loadChilds, 0);
            cancellationToken.ThrowIfCancellationRequested();
            return ret;
        }
        #endregion
    }
}
