/*
 * Base for tree nodes whose children are fetched on demand and merged into the existing child
 * list. A node starts with HasChildren true so it can be expanded, and subclasses supply
 * GetChildTreeItems. UpdateChildrenWithoutCheck runs the fetch inside a loading scope that is
 * counted per node and also registered with the view model. Once the children are published on the
 * UI thread, IsAlreadyUpdated is set, which hides the expander of an expanded node that turned out
 * empty.
 */
using cyroRel.Utils;

using System.Threading;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace cyroRel.Forms.Controls.Tree
{
    public abstract class LazyLoadingAdvancedTreeViewNode
        : AdvancedTreeViewNode<ElementTreeNodeModel>
    {
        protected readonly IAdvancedTreeViewModel _viewModel;
        protected readonly ITreeProvider _treeProvider;

        /// <summary>
        /// Counts overlapping loads so IsLoading stays true until the last scope ends; for example,
        /// two loads started and one finished leaves 1, so the node is still loading.
        /// </summary>
        private int _loadingCounter;
        private bool _isLoading;
        private bool _isAlreadyUpdated;

        protected LazyLoadingAdvancedTreeViewNode(IAdvancedTreeViewModel viewModel, [CanBeNull] ITreeProvider treeProvider = null)
        {
            _viewModel = viewModel ?? throw new System.ArgumentNullException(nameof(viewModel));
            _treeProvider = treeProvider;
            HasChildren = true;
        }

        /// <summary>
        /// The returned scope must be disposed exactly once. It releases the view model's loading
        /// scope first and then decrements the counter.
        /// </summary>
        private System.IDisposable EnterLoading()
        {
            IsLoading = Interlocked.Increment(ref _loadingCounter) > 0;
            var scope = _viewModel.EnterLoading();
            return new DisposableScope(() =>
            {
                scope.Dispose();
                IsLoading = Interlocked.Decrement(ref _loadingCounter) > 0;
            });
        }

        #region public

        public override bool IsLoading
        {
            get { return _isLoading; }
            protected set
            {
                DispatcherHelper.InvokeUi(() => SetProperty(ref _isLoading, value));
            }
        }

        public bool IsAlreadyUpdated
        {
            get { return _isAlreadyUpdated; }
            set
            {
                SetProperty(ref _isAlreadyUpdated, value);
                if (_isAlreadyUpdated && IsExpanded && Children.Count == 0)
                    HasChildren = false;
            }
        }

        #endregion

        #region protected

        protected internal async Task UpdateChildrenWithoutCheck()
        {
            using (EnterLoading())
            {
                try
                {
                    await Task.Delay(100);

                    var existingChildren = Children.ToList();
                    ElementTreeNodeModel selectedTreeItem = null;
                    var elementTreeItems = await GetChildTreeItems();

                    foreach (var treeItem in elementTreeItems)
                    {
                        // Children are matched by item URI, so items already shown keep their node
                        // instance and its loaded subtree; only unknown URIs get a new node.
                        var existingChild = existingChildren.FirstOrDefault(t => t.Item.ItemURI.Equals(treeItem.ItemURI));
                        if (existingChild == null)
                    {
                        existingChildren.Add(new ElementTreeNodeModel(treeItem, _viewModel, _treeProvider));
                    }
                        else if (existingChild == _viewModel.SelectedTreeNodeVisual)
                        {
                            selectedTreeItem = existingChild;
                        }
                    }

                    DispatcherHelper.InvokeUi(() =>
                    {
                        Children = existingChildren.OrderBy(t => t.ElementName).ToObservableOrDefault();
                        IsAlreadyUpdated = true;
                    });

                    if (selectedTreeItem != null)
                        _viewModel.SelectDataItem(selectedTreeItem);
                }
                catch (System.Exception e)
                {
                    _log.Error(e, "Error updating children for {ItemUri}", ItemUri);
                    throw;
                }
            }
        }

        #endregion

        #region abstract / virtual

        protected abstract Task<List<Nornenia.Unify.Common.TreeItem>> GetChildTreeItems();

        #endregion
    }
}
