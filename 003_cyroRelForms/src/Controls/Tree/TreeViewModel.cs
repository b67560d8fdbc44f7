/*
 * Keeps a tree view's state in sync with a tree provider created for the current root URI. The
 * first level of nodes is fetched in the background and published on the dispatcher. Single
 * selections are reported through NodeSelectedEvent. TryOpenItemURI walks an item URI level by
 * level from its site-type root node, expanding each parent and finally selecting the target node.
 * Overlapping loads are tracked by a counter, so listeners see one combined loading flag.
 */
using cyroRel.API;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.Tree
{
    public class TreeViewModel : ViewModelBase
    {
        public event EventHandler<string> NodeSelectedEvent;
        public event EventHandler<bool>? IsLoadingEvent;
        
        ITreeProvider _treeProvider;

        public string RootItemUri
        {
            get
            {
                return _rootItemUri;
            }
            set
            {
                // The shortcut applies only once a provider exists, so the first assignment from
                // the constructor always builds one, even for a value equal to the default.
                if (Equals(_rootItemUri, value) && _treeProvider != null)
                    return;
                _treeProvider = new DefaultTreeProvider(value);

                // Clearing the nodes before the background load means the view shows nothing until
                // CreateFirstLevel assigns the new collection. The provider is assigned first, so
                // the task reads the new one.
                HierarchyNodeVisuals = null;
                Task.Run(() => CreateFirstLevel());

                _rootItemUri = value;
                RaisePropertyChanged("RootItemUri");
            }
        }

        /// <summary>
        /// Построенные визуальные элементы иерархии (Первый уровень)
        /// </summary>
        public ObservableCollection<TreeNodeVisual>? HierarchyNodeVisuals
        {
            get => _hierarchyNodeVisuals;
            set => SetProperty(ref _hierarchyNodeVisuals, value);
        }


        int _isLoadingCounter;
        bool _isLoading;
		private string _rootItemUri;
        private ObservableCollection<TreeNodeVisual> _hierarchyNodeVisuals;
        private object? _activeTreeNode;
        private object[]? _selectedTreeNode;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                SetProperty(ref _isLoading, value);
                // Each set moves the counter, even when the value is unchanged. For example, true,
                // true, false leaves 1, so the event still reports true while one load is pending.
                _isLoadingCounter += value ? +1 : -1;
                IsLoadingEvent?.Invoke(this, _isLoadingCounter > 0);
            }
        }

        /// <summary>
        /// контейнер влеменя на которое указывает текущий itemUri
        /// 
        /// для отслеживания текущего итема и подсвечивания его нужно использовать
        /// </summary>
        public object? ActiveTreeNode
        {
            get => _activeTreeNode;
            set => SetProperty(ref _activeTreeNode, value);
        }

        /// <summary>
        /// Выделенная запись в дереве
        /// </summary>
        public TreeNodeVisual SelectedTreeNodeVisual { get; private set; }

        /// <summary>
        /// Выделенные записи в дереве
        /// </summary>
        public object[]? SelectedTreeNode
        {
            get => _selectedTreeNode;
            set
            {
                SetProperty(ref _selectedTreeNode, value);
                // Only a one-item selection updates SelectedTreeNodeVisual and raises the event. A
                // null or multi-item selection leaves the previous visual in place. The element is
                // cast, so it must be a TreeNodeVisual.
                if (value?.Length == 1)
                {
                    SelectedTreeNodeVisual = (TreeNodeVisual)value[0];
                    NodeSelectedEvent?.Invoke(this, 
                                              SelectedTreeNodeVisual.Item.ItemURI);
                }
            }
        }

        public TreeViewModel(string rootItemUri)
        {
            RootItemUri = rootItemUri;
        }

        /// <summary>
        /// Создает визуальные элементы для первого уровня
        /// </summary>
        /// <returns></returns>
        public async Task CreateFirstLevel()
        {
            List<TreeItem>? items;

            try
            {
                items = await _treeProvider.GetFirstLevel(waitForResult: true);
            }
            catch
            {
                // Any provider failure is swallowed, which leaves HierarchyNodeVisuals null, as
                // the RootItemUri setter left it.
                return;
            }

            var treeNodes = new ObservableCollection<TreeNodeVisual>();

            foreach (var item in items)
            {
                // First-level nodes get a null parent and share this view model.
                treeNodes.Add(new TreeNodeVisual(item, null, this));
            }

            // The collection is built off the dispatcher, and only the assignment, which raises
            // the change notification, is marshalled to it.
            Helper.CurrentDispatcher.Invoke(() => HierarchyNodeVisuals = treeNodes);
        }

        /// <summary>
        /// Получить элемент дерева
        /// </summary>
        /// <param name="itemUri">Uri элемента</param>
        /// <returns>элемент или null</returns>
        public Task<TreeItem> GetTreeItem(string itemUri)
        {
            return _treeProvider.GetTreeItem(itemUri);
        }

        /// <summary>
        /// Получить дочерние элементы родителя
        /// </summary>
        /// <param name="itemUri">Родитель</param>
        /// <returns>Список дочерних элементов</returns>
        public Task<List<TreeItem>> GetTreeItems(string itemUri)
        {
            return _treeProvider.GetTreeItems(itemUri);
        }

        /// <summary>
        /// Обработать открытие по uri (открыть узел дерева)
        /// </summary>
        /// <param name="itemUri"></param>
        public async Task TryOpenItemURI(ItemURI itemUri)
        {
            //если парент в списках
            TreeNodeVisual? parentNode = null;
            int levels = itemUri.GetLevelCount();

            if (HierarchyNodeVisuals == null)
                return;

            // The full tree is collapsed first, so only the path opened below ends up expanded.
            SetNodeExpandedState(HierarchyNodeVisuals, false); //Collapse все узлы

            var rootSize = _hierarchyProvider.GetSiteItemsSync().ByHierarchyId(itemUri.HierarchyID);
            if (rootSize == null)
            {
                return;
            }

            var siteType = rootSize.SiteType;

            // The root is found by matching a first-level node's URI against the site type's
            // string form. If nothing matches, nothing opens.
            parentNode = HierarchyNodeVisuals!.FirstOrDefault
                (n => n.Item.ItemURI.Equals(siteType.ToString()));

            if (parentNode == null)
                return;

            if (!parentNode.IsAlreadyUpdated)
            {
                var rootNode = parentNode;
                // The local copy gives the lambda its own captured variable. The update is not
                // awaited, so the walk below may see the node as not yet updated.
                Task.Run(() => rootNode.UpdateChildren());
            }

            for (int lvl = 1; lvl <= levels; lvl++)
            {
                ItemURI? curItemURI = null;
                try
                {
                    // GetUri(lvl) yields the URI for depth lvl of itemUri. If that URI can't be
                    // parsed, the walk stops and the deepest node reached stays expanded without a
                    // selection.
                    curItemURI = new ItemURI(itemUri.GetUri(lvl));
                }
                catch (Exception)
                {
                    break;
                }

                if (curItemURI != null && parentNode != null)
                {
                    TreeNodeVisual? curNode = null;

                    if (parentNode.IsAlreadyUpdated)
                    {
                        var URIStr = curItemURI.FirstPrimaryKeyAsString;
                        int primKeyInt = 0;
                        // Children are matched by an integer ID. A non-numeric key leaves curNode
                        // null, so this level is skipped and the next level searches the same
                        // parent.
                        if (Int32.TryParse(URIStr, out primKeyInt))
                            curNode = parentNode.Children.FirstOrDefault(n => n.Item.ID.Equals(primKeyInt));
                    }
                    else
                    {
                        // When the parent is not loaded, it gets a single child for the path node,
                        // so the walk can continue at once. The full child list is loaded in the
                        // background without the usual check.
                        curNode = new TreeNodeVisual(await _treeProvider.GetTreeItem((string)curItemURI), parentNode, this);

                        parentNode.Children = new ObservableCollection<TreeNodeVisual>();
                        parentNode.Children.Add(curNode);
                        var nodeToUpdate = parentNode;
                        Task.Run(() => nodeToUpdate.UpdateChildrenWithoutCheck());
                    }


                    if (curNode != null)
                    {
                        // The parent is flagged as updated before any background load finishes.
                        // Later walks therefore search its current Children, which may still be
                        // just the single path child.
                        parentNode.IsAlreadyUpdated = true;
                        parentNode.IsExpanded = true;

                        if (lvl == levels)
                        {
                            ActiveTreeNode = curNode;
                            // Selection goes through the SelectedTreeNode setter, so
                            // NodeSelectedEvent fires for the opened node.
                            SelectedTreeNode = new object[] { curNode };
                            curNode.IsExpanded = true;
                        }
                        else
                        {
                            parentNode = curNode;
                        }
                    }
                }
            }
        }

        #region Вспомогательные функции

        private void SetNodeExpandedState(IEnumerable<TreeNodeVisual> nodes, bool expandNode)
        {
            foreach (var node in nodes)
            {
                node.IsExpanded = expandNode;
                // The recursion is depth-first over every node and expects Children to be non-null
                // at each level.
                SetNodeExpandedState(node.Children, expandNode);
            }
        }

        #endregion
    }
}
