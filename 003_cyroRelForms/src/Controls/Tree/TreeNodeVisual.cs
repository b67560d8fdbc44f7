/*
 * Represents one node of a lazily loaded tree. Each node wraps a TreeItem, keeps its parent node
 * and the shared TreeViewModel, and loads its children on demand. UpdateChildren loads them once,
 * while IsAlreadyUpdated is false and HasChildren is true, by resetting Children and calling
 * UpdateChildrenWithoutCheck. That method asks the view model for the items under this node's URI,
 * merges them with the existing child nodes, and sorts the result. Changes to the collection and
 * the loading state run through the current dispatcher.
 */
using Nornenia.Unify.Common;
using cyroRel.API;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.Tree
{
    public class TreeNodeVisual : TreeNodeVisualBase
    {
        private readonly TreeViewModel _viewModel;
        private TreeNodeVisual _parent;
        private bool _isExpanded;
        private bool _isLoading;
        private bool _isAlreadyUpdated;
        private ObservableCollection<TreeNodeVisual> _children;

        public TreeNodeVisual ParentNode => _parent;

        public bool IsExpanded
        {
            get => _isExpanded;

            set => this.SetProperty(ref _isExpanded, value);
        }

        public bool IsLoading
        {
            get => _isLoading;

            set
            {
                // The node's own flag is set on the dispatcher, but the view model's flag is set
                // afterwards on the calling thread, so the view model shows whichever node changed
                // its flag last.
                Helper.CurrentDispatcher.Invoke(() =>
                {
                    return this.SetProperty(ref _isLoading, value);
                });
                _viewModel.IsLoading = value;
            }
        }

        public bool IsAlreadyUpdated
        {
            get => _isAlreadyUpdated;

            set
            {
                this.SetProperty(ref _isAlreadyUpdated, value);

                // Once an expanded node has loaded and got no children, HasChildren is cleared so
                // the node stops showing as expandable; a collapsed node keeps its flag.
                if (_isAlreadyUpdated)
                {
                    if (IsExpanded)
                    {
                        if (Children.Count == 0)
                        {
                            HasChildren = false;
                        }
                    }
                }
            }
        }

        public ObservableCollection<TreeNodeVisual> Children { get => _children; set => this.SetProperty(ref _children, value); }

        public string ElementName => this.Item.WebDavName;

        public async Task<ObservableCollection<TreeNodeVisual>> UpdateChildren()
        {
            if (!_isAlreadyUpdated)
            {
                // Children is emptied first, so the merge in UpdateChildrenWithoutCheck finds no
                // earlier nodes and builds every child node new.
                if (HasChildren)
                {
                    Helper.CurrentDispatcher.Invoke(() =>
                    {
                        return Children = new ObservableCollection<TreeNodeVisual>();
                    });
                    await this.UpdateChildrenWithoutCheck();
                }
            }

            return Children;
        }

        public async Task UpdateChildrenWithoutCheck()
        {
            IsLoading = true;

            TreeNodeVisual selectedTreeItem = null;

            List<TreeItem> treeItems;
            try
            {
                // If loading fails, the loading flag is reset and the exception is rethrown;
                // Children and IsAlreadyUpdated stay as they were.
                treeItems = await _viewModel.GetTreeItems(Item.ItemURI);
            }
            catch
            {
                IsLoading = false;
                throw;
            }

            // All existing children are kept, and each fetched item whose URI matches none of them
            // gets a new node parented to this one. For example, old children A and B with fetched
            // items B and C give A, B and C.
            List<TreeNodeVisual> oldChildren = new List<TreeNodeVisual>(Children);

            foreach (TreeItem treeItem in treeItems)
            {
                TreeNodeVisual node = oldChildren.FirstOrDefault(t => t.Item.ItemURI.Equals(treeItem.ItemURI));
                if (node == null)
                {
                    oldChildren.Add(new TreeNodeVisual(treeItem, this, _viewModel));
                }
                else
                {
                    // Remembers a matched node that is currently selected so it can be selected
                    // again after Children is replaced.
                    if (node == _viewModel.SelectedTreeNodeVisual)
                    {
                        selectedTreeItem = node;
                    }
                }
            }

            Helper.CurrentDispatcher.Invoke(() =>
            {
                // Sorts by WebDavName using the default string comparison, and marks the node as
                // loaded in the same dispatcher call.
                Children = new ObservableCollection<TreeNodeVisual>(oldChildren.OrderBy(t => t.ElementName));
                IsAlreadyUpdated = true;

                if (selectedTreeItem != null)
                {
                    _viewModel.SelectedTreeNode = new object[] { selectedTreeItem };
                }
                IsLoading = false;
            });
        }

        public TreeNodeVisual(TreeItem item, TreeNodeVisual parent, TreeViewModel viewModel)
        {
            Children = new ObservableCollection<TreeNodeVisual>();

            this.Item = item;
            _parent = parent;
            _viewModel = viewModel;

            this.HasChildren = item.HasAnyChild;

            // An icon path supplied by the item takes priority. Otherwise an Undefined element
            // type hides both the icon and the overlay, and any other type gets its icon from the
            // element type.
            if (!string.IsNullOrEmpty(item.IconPath))
            {
                this.IconPath = item.IconPath;
                this.IconVisibility = true;
            }
            else if (item == null || item.ElementType == ElementType.Undefined)
            {
                this.IconOverlayVisibility = false;
                this.IconVisibility = false;
            }
            else
            {
                this.IconPath = IconPaths.IconPathFromElementType(item.ElementType);
                this.IconVisibility = true;
            }

            // The overlay shows only when both the element type and the status are known, and its
            // path comes from the item's status.
            if (item.ElementType == ElementType.Undefined || item.ItemStatus == ItemStatuses.Unknown)
            {
                this.IconOverlayVisibility = false;
            }
            else
            {
                this.IconOverlayPath = IconPaths.IconOverlayPathFromStatus(item.ItemStatus);
                this.IconOverlayVisibility = true;
            }
        }
    }
}
