using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Controls.Menus;
using Infragistics.Windows.Helpers;
using Serilog;

namespace cyroRel.Forms.Controls.Tree
{
    /// <summary>
    /// Interaction logic for AdvancedTreeControl.xaml
    /// </summary>
    public partial class AdvancedTreeControl : UserControl
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(AdvancedTreeViewModel), typeof(AdvancedTreeControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, (s, e) => (s as AdvancedTreeControl)?.viewModelChanged(e.NewValue as AdvancedTreeViewModel)));

        private AdvancedTreeViewModel _viewModel;
        public AdvancedTreeViewModel ViewModel
        {
            // The cached value set by the change callback wins; otherwise the dependency property
            // value is read.
            get { return _viewModel ?? ((AdvancedTreeViewModel)GetValue(ViewModelProperty)); }
            set { SetValue(ViewModelProperty, value); }
        }

        private void viewModelChanged(AdvancedTreeViewModel newViewModel)
        {
            // The grid, not the control, receives the data context, so bindings set on the control
            // from outside are not overridden.
            grid.DataContext = _viewModel = newViewModel;
        }

        public XamDataTreeNode ActiveNode
        {
            get { return xamDataTree.ActiveNode; }
        }

        public AdvancedTreeControl()
        {
            this.InitializeComponent();

            // Picks up a view model set as the grid's data context in XAML.
            ViewModel = (AdvancedTreeViewModel)grid.DataContext;
            xamDataTree.IsVisibleChanged += xamDataTree_IsVisibleChanged;
            xamDataTree.Loaded += xamDataTree_Loaded;
            // The node the user activates becomes the view model's selection (NodeSelectedEvent).
            xamDataTree.ActiveNodeChanged += (s, e) => ViewModel?.SelectDataItem(e.NewActiveTreeNode?.Data as IAdvancedTreeViewNode);
        }

        private void xamDataTree_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollSelectedNodeIntoView();
        }

        private void xamDataTree_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Scrolls only when the tree becomes visible, since scrolling into view has no effect
            // while hidden.
            if ((e.NewValue as Boolean?).Value)
                ScrollSelectedNodeIntoView();
        }

        public void ScrollSelectedNodeIntoView()
        {
            // Only the first selected node is scrolled into view.
            var node = xamDataTree?.SelectionSettings?.SelectedNodes?.FirstOrDefault();
            if (node != null)
                xamDataTree.ScrollNodeIntoView(node);
        }

        private DropLocation _currentDropLocation = DropLocation.None;
        private void ShowTreeNodeDragOverVisuals(XamDataTreeNodeControl node)
        {
            var grid = Infragistics.Windows.Utilities.GetDescendantFromName(node, "main") as Grid;
            // Only a drop directly on an item is highlighted; every other location resets the
            // background.
            grid.Background = (_currentDropLocation == DropLocation.OnItem) ? System.Windows.Media.Brushes.LightCyan : System.Windows.Media.Brushes.Transparent;
        }

        /// <summary>
        /// Key down is handled, to invoke commands that are bound to a key combination. This
        /// also used to indicate that a key was pressed on a tree node.
        /// </summary>
        private void treeNode_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// MouseRightButtonDown is handled when right click on a Tree Node , select all records
        /// that are already selected as this is not handled by the Infragistics control.
        /// </summary>
        private void treeNode_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void xamDataTree_NodeExpansionChanging(object sender, CancellableNodeExpansionChangedEventArgs e)
        {
            // Children load on a background thread without blocking expansion; the returned task
            // is not awaited, so failures are not observed here.
            if (e?.Node?.Data != null)
                if (e.Node.Data is IAdvancedTreeViewNode node)
                    System.Threading.Tasks.Task.Run(async () => await node.UpdateChildren());
        }
    }
}
