/*
 * An abstract base that holds the display state a tree node binds to: its TreeItem, icon and
 * overlay paths, visibility flags and whether it has children. Every property stores its value
 * through SetProperty from ViewModelBase.
 */
using Nornenia.Unify.Common;
using cyroRel.Forms.ViewModel;
using Prism.Mvvm;

namespace cyroRel.Forms.Controls.Tree
{
    public abstract class TreeNodeVisualBase : ViewModelBase
    {
        private TreeItem _item;
        private string _iconPath;
        private bool _iconVisibility;
        private string _iconOverlayPath;
        private string _iconOverlayPluginPath;
        private bool _iconOverlayVisible;

        private bool _hasChildren;


        public TreeItem Item { get => _item; set => this.SetProperty(ref _item, value); }

        public string IconPath { get => _iconPath; set => this.SetProperty(ref _iconPath, value); }

        public bool IconVisibility { get => _iconVisibility; set => this.SetProperty(ref _iconVisibility , value); }

        public string IconOverlayPath { get => _iconOverlayPath; set => this.SetProperty(ref _iconOverlayPath, value); }

        public string IconOverlayPluginPath { get => _iconOverlayPluginPath; set => this.SetProperty(ref _iconOverlayPluginPath, value); }

        public bool IconOverlayVisibility { get => _iconOverlayVisible; set => this.SetProperty(ref _iconOverlayVisible, value); }

        /// <summary>
        /// TreeNodeVisual initialises this from the item's HasAnyChild and clears it after a load
        /// that returns no children.
        /// </summary>
        public bool HasChildren { get => _hasChildren; set => this.SetProperty(ref _hasChildren, value); }
    }
}
