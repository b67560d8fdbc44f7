/*
 * A lazily loaded tree node for one TreeItem. The constructor works out once which icon and status
 * overlay to show. Children are fetched from the tree provider under the item's URI only when
 * first needed. The icon comes from the item's own path, or else from its element type. Dummy
 * items show no icon and no overlay, and a status of zero shows no overlay.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;

using System.Diagnostics.CodeAnalysis;
using Nornenia.Unify.Common;
using JetBrains.Annotations;

namespace cyroRel.Forms.Controls.Tree
{
    public class ElementTreeNodeModel : LazyLoadingAdvancedTreeViewNode
    {
        private readonly TreeItem _item;
        private readonly string _iconPath;
        private readonly bool _iconVisibility;
        private readonly string _iconOverlayPath;

        private readonly bool _isIconOverlayVisible;

        public ElementTreeNodeModel(TreeItem item, IAdvancedTreeViewModel viewModel, [CanBeNull] ITreeProvider treeProvider = null)
            : base(viewModel, treeProvider)
        {
            // A null item is replaced by a placeholder named "<null>", so ElementName and ItemUri
            // can be read without a null check.
            _item = item ?? new TreeItem { WebDavName = "<null>" };
            // Overrides the base default of true, so the expander follows the item's own child
            // flag.
            HasChildren = _item.HasAnyChild;

            if (!string.IsNullOrEmpty(_item.IconPath))
            {
                _iconPath = _item.IconPath;
                _iconVisibility = true;
            }
            else if (_item.ElementType == ElementType.ETDummy)
            {
                // show nothing for virtual items
                _iconVisibility = false;
                _isIconOverlayVisible = false;
            }
            else
            {
                _iconVisibility = true;
                _iconPath = IconPaths.IconPathFromElementType(_item.ElementType);
            }

            // This is decided separately from the icon choice because the overlay depends only on
            // type and status; for example, a document with status 0 gets an icon but no overlay.
            if(_item.ElementType == ElementType.ETDummy || _item.ItemStatus == 0)
            {
                _isIconOverlayVisible = false;
                }

            else
            {
                _isIconOverlayVisible = true;
                _iconOverlayPath = IconPaths.IconOverlayPathFromStatus(_item.ItemStatus);
            }
        }

        public TreeItem Item
        {
            get { return _item; }
            set
            {
                RaisePropertyChanged(nameof(Item));
            }
        }

        public string IconPath
        {
            get { return _iconPath; }
            set
            {
                RaisePropertyChanged(nameof(IconPath));
            }
        }

        public bool IconVisibility
        {
            get { return _iconVisibility; }
            set
            {
                RaisePropertyChanged(nameof(IconVisibility));
            }
        }

        public string IconOverlayPath
        {
            get { return _iconOverlayPath; }
            set
            {
                RaisePropertyChanged(nameof(IconOverlayPath));
            }
        }

        public bool IconOverlayVisibility
        {
            get { return _isIconOverlayVisible; }
            set
            {
                RaisePropertyChanged(nameof(IconOverlayVisibility));
            }
        }

        public string ElementName
        {
            get { return Item.WebDavName; }
        }

        public override string ItemUri
        {
            get { return Item.ItemURI; }
        }

        /// <summary>
        /// Loads once, and only for nodes with children. The collection is reset on the dispatcher
        /// thread first, so the shared loading routine starts from an empty list and builds every
        /// child anew.
        /// </summary>
        public override async Task UpdateChildren()
        {
            if (!IsAlreadyUpdated && HasChildren)
            {
                Helper.CurrentDispatcher.Invoke(() => Children = new System.Collections.ObjectModel.ObservableCollection<ElementTreeNodeModel>());
                await UpdateChildrenWithoutCheck();
            }
        }

        /// <summary>
        /// Without a provider the node gets no children, and IsAlreadyUpdated then clears
        /// HasChildren if the node is expanded.
        /// </summary>
        protected override async Task<List<TreeItem>> GetChildTreeItems()
        {
            if (_treeProvider == null)
                return new List<TreeItem>();
            return await _treeProvider.GetTreeItems(_item.ItemURI);
        }

        public override bool Matches(string pattern)
            => ElementName?.StartsWith(pattern, StringComparison.InvariantCultureIgnoreCase) ?? false;

        public override string ToString()
            => $"ElementTreeNodeModel({ElementName}, {ItemUri})";
    }
}
