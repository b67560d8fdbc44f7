/*
 * A WPF user control that shows an Infragistics XamDataTree bound to a TreeViewModel. The
 * RootItemUri dependency property drives setup. On the first change, an ArchiveSuggestionTarget
 * DataContext is swapped for a new TreeViewModel, and later changes only update that model's
 * RootItemUri. The selected node is scrolled into view when the tree loads or becomes visible.
 * Expanding a node starts loading its children on a background task.
 */
using Infragistics.Controls.Menus;
using cyroRel.API.Plugins;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Tree
{
    /// <summary>
    /// Interaction logic for TreeControl.xaml
    /// </summary>
    public partial class TreeControl : UserControl
    {
        public static readonly DependencyProperty RootItemUriProperty =
           DependencyProperty.Register(nameof(RootItemUri), typeof(string), typeof(TreeControl), new PropertyMetadata(null, new PropertyChangedCallback(rootItemUriChanged)));

        [System.ComponentModel.Bindable(true)]
        public string RootItemUri { get => (string)GetValue(RootItemUriProperty); set => SetValue(RootItemUriProperty, value); }

        /// <summary>
        /// Because the first branch replaces DataContext with the new view model, every later
        /// change falls into the TreeViewModel branch. Any other DataContext, including null,
        /// throws.
        /// </summary>
        private static void rootItemUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TreeControl tree)) throw new InvalidOperationException($"Invalid control: {d}");

            string rootElement = e.NewValue as string;

            if (tree.DataContext is ArchiveSuggestionTarget initTarget)
            {
                var vm = new TreeViewModel(rootElement);
                initTarget.ChildTreeViewModel = vm;

                // The handler reads ChildTreeViewModel when the event fires, not when it was
                // created. Closing the target (IsOpen becoming false) therefore clears the
                // selection of whichever TreeViewModel is current at that moment.
                initTarget.PropertyChanged += (s, ev) =>
                {
                    if (ev.PropertyName == nameof(initTarget.IsOpen))
                    {
                        if (!initTarget.IsOpen)
                        {
                            if (initTarget.ChildTreeViewModel is TreeViewModel vm)
                            {
                                vm.SelectedTreeNode = null;
                                vm.ActiveTreeNode = null;
                            }
                        }
                    }
                };                

                tree.DataContext = vm;
            }
            else if (tree?.DataContext is TreeViewModel viewModel)
            {
                viewModel.RootItemUri = rootElement;
            }
            else
            {
                throw new InvalidOperationException($"Invalid DataContext: {tree.DataContext}");
            }
        }

        private DropLocation _currentDropLocation = DropLocation.None;

        public TreeControl()
        {
            InitializeComponent();
            this.elementTree.IsVisibleChanged += ElementTree_IsVisibleChanged;
            this.elementTree.Loaded += ElementTree_Loaded;
        }

        private void ElementTree_Loaded(object sender, RoutedEventArgs e)
        {
            this.ScrollSelectedNodeIntoView();
        }

        private void ElementTree_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue arrives boxed, and a value that is not a bool is treated as false.
            if (e.NewValue as bool? ?? false)
            {
                this.ScrollSelectedNodeIntoView();
            }
        }

        /// <summary>
        /// Only the first selected node is scrolled to. Any missing part of the selection chain
        /// makes this a no-op.
        /// </summary>
        public void ScrollSelectedNodeIntoView()
        {
            XamDataTreeNode node = this.elementTree?.SelectionSettings?.SelectedNodes?.FirstOrDefault();
            if (node != null)
            {
                this.elementTree.ScrollNodeIntoView(node);
            }
        }

        private void ShowTreeNodeDragOverVisuals(XamDataTreeNodeControl node)
        {
            // Only takes effect if the node template contains a Grid named main. The highlight is
            // shown only while the drop location is OnItem and is cleared for any other location.
            if (Infragistics.Windows.Utilities.GetDescendantFromName(node, "main") is Grid mainGrid)
            {
                mainGrid.Background = (_currentDropLocation == DropLocation.OnItem) ? System.Windows.Media.Brushes.LightCyan
                                                                                     : System.Windows.Media.Brushes.Transparent;
            }
        }


        private void TreeNode_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void TreeNode_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void XamDataTree_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void XamDataTree_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Only TreeNodeVisual data triggers loading. The task is not awaited, so expansion
        /// proceeds while UpdateChildren fetches items and applies the results through the
        /// dispatcher.
        /// </summary>
        private void tree_NodeExpansionChanging(object sender, CancellableNodeExpansionChangedEventArgs e)
        {
            if (e?.Node?.Data != null)
            {
                if (e.Node.Data is TreeNodeVisual node)
                {
                    Task.Run(async () =>
                    {
                        return await node.UpdateChildren();
                    });
                }
            }
        }
    }
}
