/*
 * Code-behind for a WPF user control that hosts an Infragistics XamDataTree of
 * ElementTreeNodeVisual items. It translates drag-and-drop, keyboard, mouse and context-menu
 * events into calls on the view model in its DataContext, and the view model performs selection,
 * deletion, clipboard work, drops and drag starts. Typing a printable key selects the next node
 * whose display name starts with that character. The search covers expanded children, then
 * following nodes up the ancestor chain, then wraps around from the roots. Prism events from the
 * shared event aggregator let other components focus, jump to or activate nodes. Handlers share
 * three pieces of state: the drop location used for highlighting, the last typed key with its
 * time, and the mouse press point.
 */
using cyroRel.API;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.View;
using Infragistics;
using Infragistics.Controls.Menus;
using Infragistics.Windows;
using Prism.Events;
using Serilog;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace cyroRel.Forms.Controls.ElementTree
{
    public partial class ElementTreeControl : UserControl
    {
        #region "public members

        /// <summary>
        /// Milliseconds between two accepted typed keys below which SelectNodeForKey opens the jump
        /// window instead of doing a one-character type-ahead selection.
        /// </summary>
        public const double JumpToOpenTimeSpanInMilliSec = 1000;

        #endregion

        #region readonlys

        private static readonly ILogger _log = Serilog.Log.ForContext<ElementTreeControl>();

        #endregion

        /// <summary>
        /// Drives the highlight drawn by ShowTreeNodeDragOverVisuals. It is OnItem while the view
        /// model accepts a drop on the hovered node, and it is reset to None on drag leave and
        /// after every drop.
        /// </summary>
        private DropLocation _currentDropLocation = DropLocation.None;
        /// <summary>
        /// Time of the last accepted typed key. It starts at construction time, so a key typed
        /// within the first second after construction already takes the jump-window branch.
        /// </summary>
        private DateTime _jumpToFirstTime;
        /// <summary>
        /// Previous accepted character, which is the text handed to the jump window when a second
        /// key follows quickly.
        /// </summary>
        private string _jumpToFirstChar;

        // for start drag features
        private Point _dragStartPoint;

        #region public functions

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementTreeControl"/> class.
        /// </summary>
        public ElementTreeControl()
        {
            InitializeComponent();

            _jumpToFirstTime = DateTime.Now;
            // The origin (0,0) acts as the marker for "no press recorded". StackPanel_MouseMove
            // ignores movement while the point is at the origin.
            _dragStartPoint = new Point(0, 0);

            // Inter-component communication
            EventAggregatorService.Instance.EventAggregator.GetEvent<FocusSelectedNode>().Subscribe((o) => { FocusSelectedNode(); }, ThreadOption.UIThread);
            // Unlike the other two subscriptions, this one does not request ThreadOption.UIThread.
            // JumpToNode therefore marshals onto the dispatcher itself.
            EventAggregatorService.Instance.EventAggregator.GetEvent<JumpToNode>().Subscribe((o) => { JumpToNode(o); });
            // The payload is the scroll-into-view flag passed to ActiveSelectedNode.
            EventAggregatorService.Instance.EventAggregator.GetEvent<TreeActiveCurrentSelectedNode>().Subscribe((o) => { ActiveSelectedNode(o); }, ThreadOption.UIThread);
        }

        private void TreeNode_DragOver(object sender, DragEventArgs e)
        {
            XamDataTreeNodeControl node = e.Source as XamDataTreeNodeControl;

            if (node != null)
            {
                var nodeData = node.Node.Data as ElementTreeNodeVisual;
                // Assumes the control's DataContext is an ElementTreeViewModel, because the direct
                // cast throws otherwise. The tree view model decides the allowed effect for the
                // hovered node's data.
                e.Effects = ((ElementTreeViewModel)this.DataContext).SelectedElementTree.DragOverTreeNode(nodeData, e);
                e.Handled = true;

                // Only an accepted drop turns the highlight on. A refused effect leaves
                // _currentDropLocation as it was until DragLeave or Drop resets it.
                if (e.Effects != DragDropEffects.None)
                {
                    _currentDropLocation = DropLocation.OnItem;
                    this.ShowTreeNodeDragOverVisuals(node);
                }
            }
        }

        /// <summary>
        /// Same logic as DragOver, so the highlight appears as soon as the drag enters a node
        /// rather than on the first move.
        /// </summary>
        private void TreeNode_DragEnter(object sender, DragEventArgs e)
        {
            XamDataTreeNodeControl node = e.Source as XamDataTreeNodeControl;

            if (node != null)
            {
                var nodeData = node.Node.Data as ElementTreeNodeVisual;
                e.Effects = ((ElementTreeViewModel)this.DataContext).SelectedElementTree.DragOverTreeNode(nodeData, e);
                e.Handled = true;

                if (e.Effects != DragDropEffects.None)
                {
                    _currentDropLocation = DropLocation.OnItem;
                    this.ShowTreeNodeDragOverVisuals(node);
                }
            }
        }

        private void TreeNode_DragLeave(object sender, DragEventArgs e)
        {
            XamDataTreeNodeControl node = e.Source as XamDataTreeNodeControl;

            // Leaving a node always clears the highlight, whether or not a drop was possible
            // there.
            _currentDropLocation = DropLocation.None;
            this.ShowTreeNodeDragOverVisuals(node);
        }

        /// <summary>
        /// Delegates the drop to the tree view model. Exceptions are logged and swallowed so a
        /// failed drop does not propagate out of the WPF event.
        /// </summary>
        private void TreeNode_Drop(object sender, DragEventArgs e)
        {
            XamDataTreeNodeControl node = e.Source as XamDataTreeNodeControl;

            try
            {
                var nodeData = node.Node.Data as ElementTreeNodeVisual;
                ((ElementTreeViewModel)this.DataContext).SelectedElementTree.DropOnTreeNode(nodeData, e);
            }
            catch(Exception error)
            {
                _log.Error(error, "Error in TreeNode_Drop()");
                // The return inside catch still runs the finally block, so the highlight is
                // cleared on failure as well as on success.
                return;
            }
            finally
            {
                _currentDropLocation = DropLocation.None;
                this.ShowTreeNodeDragOverVisuals(node);
            }
        }

        private void ShowTreeNodeDragOverVisuals(XamDataTreeNodeControl node)
        {
            // Looks up the Grid named "main" inside the node control's visual tree. Its background
            // is LightCyan while the location is OnItem and Transparent otherwise.
            Grid main = Utilities.GetDescendantFromName(node, "main") as Grid;

            main.Background = (_currentDropLocation == DropLocation.OnItem) ? Brushes.LightCyan : Brushes.Transparent;
        }

        private void TreeNode_KeyDown(object sender, KeyEventArgs e)
        {
            // The view model comes from the tree's DataContext here, while the drag handlers use
            // the control's own DataContext.
            ElementTreeBaseViewModel treeModel = ElementTree.DataContext as ElementTreeBaseViewModel;
            ElementTreeNodeVisual nodeVisual = this.ElementTree.ActiveDataItem as ElementTreeNodeVisual;

            if(treeModel != null && nodeVisual != null)
            {
                // Enter selects and activates the active item. Delete and Ctrl+C/V/X go to the
                // model's delete and clipboard operations. The Ctrl checks compare Modifiers for
                // equality, so Ctrl+Shift+C does not count as copy and falls through to
                // type-ahead.
                if (e.Key == Key.Enter)
                {
                    treeModel.SelectNode(nodeVisual, true, true);
                }
                else if (e.Key == Key.Delete)
                {
                    treeModel.DeleteNode();
                }
                else if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    treeModel.CopyToClipboard();
                }
                else if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    treeModel.PasteFromClipboard();
                }
                else if (e.Key == Key.X && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    treeModel.CutElement();
                }
                else
                {
                    // Every other key, including arrows, is offered to type-ahead, which ignores
                    // anything that does not map to a printable character.
                    SelectNodeForKey(e.Key, treeModel);
                }
            }

            // Runs whether or not a view model or active item was found above. Right arrow expands
            // the tree's active node.
            XamDataTreeNode activeNode = ElementTree.ActiveNode;
            if (e.Key == Key.Right && activeNode != null)
            {
                activeNode.IsExpanded = true;
            }
        }

        /// <summary>
        /// Converts the key to a character and ignores space, control characters and failed
        /// conversions. If conversion throws, keyVal keeps its space default and the method
        /// returns. Example: typing 'a' and then 'b' 400 ms apart makes the second key see ts = 400
        /// &lt; 1000, so it opens the jump window seeded with "a". Typing 'a' two seconds after the
        /// last key selects the next node starting with "a".
        /// </summary>
        private void SelectNodeForKey(Key k, ElementTreeBaseViewModel treeViewModel)
        {
            char keyVal = ' ';
            
            try
            {
                keyVal = KeyEventUtility.GetCharFromKey(k);
            }
            catch(Exception e)
            {
                _log.Error(e, "Error convertion on Key to char={Key}", k);
            }


            if (keyVal == ' ' || char.IsControl(keyVal))
                return;

            string sKey = keyVal.ToString();
            // Elapsed time since the previous accepted key, built from the tick difference of the
            // two DateTime values.
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - _jumpToFirstTime.Ticks);

            if (ts.TotalMilliseconds < JumpToOpenTimeSpanInMilliSec)
            {
                JumpToWindow jumpWindow = JumpToWindow.CreateForElement(_jumpToFirstChar);
                Helper.SetWindowOwner(jumpWindow);
                jumpWindow.Show();
            }
            else
            {
                TrySelectNodeByName(treeViewModel, sKey);
            }

            // Updated after either branch, so each key is timed against the previous accepted key.
            // Keys rejected at the check above do not reset the timer.
            _jumpToFirstTime = DateTime.Now;
            _jumpToFirstChar = sKey;
        }

        /// <summary>
        /// This is the search text that can contain one or more chars.
        /// Next it select the element in the tree and scroll it into view.
        /// </summary>
        /// <param name="searchText"></param>
        private void JumpToNode(string searchText)
        {
            // execute all these stuff only in the UI thread. 
            Helper.CurrentDispatcher.Invoke(delegate
            {
                // Invoke is synchronous, so a publisher on another thread waits until the
                // selection has been made.
                ElementTreeBaseViewModel treeViewModel = ElementTree.DataContext as ElementTreeBaseViewModel;
                TrySelectNodeByName(treeViewModel, searchText);
            });
        }

        /// <summary>
        /// The search starts from the view model's active node when there is one, otherwise from
        /// the first root node of the tree. A match is selected with the third SelectNode argument
        /// false, and the tree then scrolls the first selected node into view. Without a view model
        /// or a match, nothing changes.
        /// </summary>
        private void TrySelectNodeByName(ElementTreeBaseViewModel treeViewModel, String sKey)
        {
            if (treeViewModel != null)    // should not happen
            {
                if (treeViewModel.ActiveTreeNode != null)
                {
                    var nodeVisual = treeViewModel.ActiveTreeNode as ElementTreeNodeVisual;
                    if (nodeVisual != null)
                    {
                        var firstSearchChar = findNextNodeStart(sKey, nodeVisual, treeViewModel);
                        if (firstSearchChar != null)
                        {
                            // found node with the first char
                            treeViewModel.SelectNode(firstSearchChar, true, false);
                            // Relies on SelectNode having made the found node the tree's selected
                            // node, so that SelectedNodes.First() is that node.
                            ElementTree.ScrollNodeIntoView(ElementTree.SelectionSettings.SelectedNodes.First());
                        }
                    }
                }
                else if (ElementTree != null && ElementTree.Nodes != null && ElementTree.Nodes.Count > 0)
                {
                    //no node is active - select first node
                    var firstRootNode = ElementTree.Nodes.ElementAt(0).Data as ElementTreeNodeVisual;
                    if (firstRootNode != null)
                    {
                        // The first root is used as the search start, so its own name is not
                        // tested until the wrap-around pass in findNextNodeStart.
                        var firstChar = findNextNodeStart(sKey, firstRootNode, treeViewModel);
                        if (firstChar != null)
                        {
                            treeViewModel.SelectNode(firstChar, true, false);
                            ElementTree.ScrollNodeIntoView(ElementTree.SelectionSettings.SelectedNodes.First());
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Try to expand all subnodes and look for the next node beginning with s
        /// </summary>
        /// <param name="s"></param>
        /// <param name="node"></param>
        /// <param name="treeViewModel"></param>
        /// <returns></returns>
        private ElementTreeNodeVisual findNextNodeStart(string s,
            ElementTreeNodeVisual node,
            ElementTreeBaseViewModel treeViewModel)
        {
            // Search order: first the start node's expanded children, then nodes following it in
            // tree order, then a wrap-around from the roots. Example with roots Alpha (expanded,
            // children Apple and Bee), Cat and Ant. Starting at Alpha, "a" finds Apple and "c"
            // finds Cat after Apple and Bee fail. Starting at Ant, "a" finds nothing after it, so
            // the wrap-around matches Alpha.
            ElementTreeNodeVisual result = null;

            // first try child nodes, skip this node, because, there might be other nodes, which are similar
            if (node.IsExpanded && node.Children != null && node.Children.Count > 0)
            {
                //try to find a child node matching this search (Only look at expanded childs)
                foreach (ElementTreeNodeVisual childNode in node.Children)
                {
                    // Each child is tested together with its expanded descendants in depth-first
                    // preorder, so the first match in display order wins.
                    var nextNode = findNextNode(s, childNode, treeViewModel);
                    if (nextNode != null)
                    {
                        result = nextNode;
                        break;
                    }
                }
            }

            if (result == null)
            {
                // second try previous nodes, next from given node
                result = findPreviousNode(s, node, treeViewModel);
            }

            if (result == null)
            {
                // third try first node
                ElementTreeNodeVisual stopAtNode = node;    // avoid search for the node, once more the second time

                // In the wrap-around pass, findNextNode returns null for the start node's subtree
                // only. Siblings after it are still visited.
                if (ElementTree != null && ElementTree.Nodes != null && ElementTree.Nodes.Count > 0)
                {
                    //try to find a child node matching this search (Only look at expanded childs)
                    foreach (XamDataTreeNode rootNode in ElementTree.Nodes)
                    {
                        var nodeTest = rootNode.Data as ElementTreeNodeVisual;
                        if (nodeTest != null)
                        {
                            var nextNode = findNextNode(s, nodeTest, treeViewModel, stopAtNode);
                            if (nextNode != null)
                            {
                                result = nextNode;
                                break;
                            }

                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Depth-first preorder test of node and then its expanded descendants. Collapsed subtrees
        /// are never entered. Reaching stopNode prunes just that branch, and the caller's loop
        /// continues with the next sibling.
        /// </summary>
        private ElementTreeNodeVisual findNextNode(string s, ElementTreeNodeVisual node, ElementTreeBaseViewModel treeViewModel, ElementTreeNodeVisual stopNode = null)
        {
            // if trying to find the first node, stop at the node
            if (stopNode != null && node == stopNode)
                return null;

            // The match is a case-insensitive prefix test under the invariant culture.
            // Multi-character search text from JumpToNode must match as a whole prefix.
            if (node.DisplayName.StartsWith(s, StringComparison.InvariantCultureIgnoreCase))
            {
                // found match
                return node;
            }

            // nothing  - also try to find next in child nodes
            if (node.IsExpanded && node.Children != null && node.Children.Count > 0)
            {
                //try to find a child node matching this search (Only look at expanded childs)
                foreach (ElementTreeNodeVisual childNode in node.Children)
                {
                    var nextNode = findNextNode(s, childNode, treeViewModel, stopNode);
                    if (nextNode != null)
                    {
                        return nextNode;
                    }
                }
            }

            // nothing found
            return null;
        }

        /// <summary>
        /// Focus selected node.
        /// </summary>
        private void FocusSelectedNode()
        {
            // Scrolls the tree's active node into view and gives the tree keyboard focus. Without
            // an active node it does nothing.
            if (ElementTree != null && ElementTree.ActiveNode != null)
            {
                ElementTree.ScrollNodeIntoView(ElementTree.ActiveNode);
                ElementTree.Focus();
            }
        }

        /// <summary>
        /// Trigger the execution of the active node.
        /// </summary>
        /// <param name="scrollIntoView">trigger scroll into view.</param>
        private void ActiveSelectedNode(bool scrollIntoView)
        {
            // Acts only when exactly one node is selected. An empty selection or a multi-selection
            // is ignored.
            if (ElementTree != null
                && ElementTree.DataContext != null
                && ElementTree.SelectionSettings != null
                && ElementTree.SelectionSettings.SelectedNodes != null
                && ElementTree.SelectionSettings.SelectedNodes.Count == 1)
            {
                ElementTreeBaseViewModel treeViewModel = ElementTree.DataContext as ElementTreeBaseViewModel;
                XamDataTreeNode dataTreeNode = ElementTree.SelectionSettings.SelectedNodes.First();
                if (dataTreeNode != null && treeViewModel != null)
                {
                    // Both flags are true here, unlike type-ahead, which passes false for the last
                    // argument.
                    treeViewModel.SelectNode(dataTreeNode.Data, true, true);
                    if (scrollIntoView)
                    {
                        ElementTree.ScrollNodeIntoView(dataTreeNode);
                    }
                }
            }
        }

        
        /// <summary>
        /// Search previous node, where the search string can be found
        /// </summary>
        /// <param name="s"></param>
        /// <param name="node"></param>
        /// <param name="treeViewModel"></param>
        /// <returns></returns>
        private ElementTreeNodeVisual findPreviousNode(string s,
            ElementTreeNodeVisual node,
            ElementTreeBaseViewModel treeViewModel)
        {
            // Despite its name, this searches forward in tree order. It scans the node's following
            // siblings with their expanded subtrees, then repeats from the parent, climbing until
            // top level, where it scans the view model's HierarchyNodeVisuals after the node.
            if (node != null) // to ensure we actually found a valid visual
            {
                if (node.ParentNode != null)
                {
                    if (node.ParentNode.Children != null && node.ParentNode.Children.Count > 0)
                    {
                        var nodeIndex = node.ParentNode.Children.IndexOf(node);
                        // Skip(nodeIndex + 1) starts just after the node, so the node and earlier
                        // siblings are not re-tested.
                        foreach (ElementTreeNodeVisual childNode in node.ParentNode.Children.Skip(nodeIndex+1))
                        {
                            var foundNode = findNextNode(s, childNode, treeViewModel);
                            if (foundNode != null)
                            {
                                return foundNode;
                            }
                        }
                    }
                    // The parent itself is not tested when climbing. Only the siblings that follow
                    // it are searched at the next level.
                    return findPreviousNode(s, node.ParentNode, treeViewModel);
                }
                else
                {
                    // top level node
                    var nodeIndex = treeViewModel.HierarchyNodeVisuals.IndexOf(node);
                    foreach (ElementTreeNodeVisual topLevelNode in treeViewModel.HierarchyNodeVisuals.Skip(nodeIndex + 1))
                    {
                        var foundNode = findNextNode(s, topLevelNode, treeViewModel);
                        if (foundNode != null)
                        {
                            return foundNode;
                        }
                    }
                }
            }
            return null;   
        }

        #endregion

        #region handling to enforce selection on right-click

        /// <summary>
        /// Selects and activates the node under the right-click so the context menu that follows
        /// acts on the clicked node.
        /// </summary>
        private void TreeNode_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ElementTreeBaseViewModel treeViewModel = ElementTree.DataContext as ElementTreeBaseViewModel;

            if (treeViewModel != null && e != null && e.OriginalSource != null)
            {
                SelectNode(treeViewModel, e.OriginalSource, true, true);
            }
        }

        /// <summary>
        /// A left press anywhere inside a node's visuals selects that node's data through the view
        /// model of the sending tree.
        /// </summary>
        private void XamDataTree_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            XamDataTree tree = sender as XamDataTree;

            if (tree != null && e != null && e.OriginalSource != null)
            {
                SelectNode(tree, e.OriginalSource, true, true);
            }
        }

        /// <summary>
        /// Refreshes command availability for the root-level context menu before it opens.
        /// </summary>
        private void XamDataTree_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ElementTreeBaseViewModel treeViewModel = ElementTree.DataContext as ElementTreeBaseViewModel;

            if (treeViewModel != null)
            {
                treeViewModel.RaiseCanExecuteContextMenuRoot();
            }
        }
        #endregion

        #region Selected Node
        private void SelectNode(XamDataTree tree, Object originalSource, bool checkEqual = true, bool activeIt = true)
        {
            // Walks up from the clicked element to the enclosing node control. Clicks outside any
            // node find none and change nothing.
            XamDataTreeNodeControl nodeControl = Utilities.GetAncestorFromType(originalSource as DependencyObject, typeof(XamDataTreeNodeControl), true) as XamDataTreeNodeControl;
            ElementTreeBaseViewModel treeViewModel = tree.DataContext as ElementTreeBaseViewModel;

            if(nodeControl != null && nodeControl.Node != null && nodeControl.Node.Data != null && treeViewModel != null)
            {
                treeViewModel.SelectNode(nodeControl.Node.Data, checkEqual, activeIt);
            }
        }

        /// <summary>
        /// Same as the overload above, except the caller supplies the view model instead of reading
        /// it from a tree's DataContext.
        /// </summary>
        private void SelectNode(ElementTreeBaseViewModel treeViewModel, Object originalSource, bool checkEqual = true, bool activeIt = true)
        {
            XamDataTreeNodeControl nodeControl = Utilities.GetAncestorFromType(originalSource as DependencyObject, typeof(XamDataTreeNodeControl), true) as XamDataTreeNodeControl;

            if (nodeControl != null && nodeControl.Node != null && nodeControl.Node.Data != null && treeViewModel != null)
            {
                treeViewModel.SelectNode(nodeControl.Node.Data, checkEqual, activeIt);
            }
        }
        #endregion

        #region forbid (de)selecting a new element
        private void ElementTree_NodeExpansionChanging(object sender, CancellableNodeExpansionChangedEventArgs e)
        {
        }

        private void ElementTree_KeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion


        /// <summary>
        /// Evaluates menu conditions and counts the items whose Visibility is Visible, skipping
        /// null entries. When none are visible, marking the event handled stops the empty menu from
        /// opening. Otherwise command availability is refreshed.
        /// </summary>
        private void StackPanel_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (DataContext is ElementTreeViewModel vm == false)
                return;

            // Runs before the visibility count below, which reads each item's Visibility.
            cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.ContextMenuManagerCommon.CheckMenuConditions(vm.SelectedElementTree.ContextMenuItems);

            if (vm.SelectedElementTree.ContextMenuItems != null)
            {
                var listVisibleItems = vm.SelectedElementTree.ContextMenuItems.Where(i => i?.Visibility == Visibility.Visible).Count();
                if (listVisibleItems == 0)
                {
                    e.Handled = true;
                    return;
                }

                vm.SelectedElementTree.RaiseCanExecuteContextMenu();
            }
        }

        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clearing the press point means a move that re-enters with the button held cannot
            // start a drag without a fresh press inside.
            _dragStartPoint = new Point(0, 0);
        }

        /// <summary>
        /// Starts a drag when the left button is held and the pointer has moved more than the
        /// system drag distance along either axis from the press point. Example: with a vertical
        /// minimum of 4, a press at (100,50) and a move to (100,55) give |diff.Y| = 5, which starts
        /// the drag.
        /// </summary>
        private void StackPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if(sender == null || (_dragStartPoint.X == 0 && _dragStartPoint.Y == 0))
                return;

            // Both this point and the press point use GetPosition(null), so they share the same
            // reference frame and their difference is meaningful.
            Point position = e.GetPosition(null);
            Vector diff = _dragStartPoint - position;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        ElementTreeViewModel vm = DataContext as ElementTreeViewModel;
                        ElementTreeNodeVisual nodeVisual = this.ElementTree.ActiveDataItem as ElementTreeNodeVisual;

                        if(vm == null || nodeVisual == null ||  vm.SelectedElementTree == null)
                            return;

                        // The dragged item is the tree's active data item, not necessarily the
                        // element under the press.
                        vm.SelectedElementTree.StartDragSelectedNodes(sender, nodeVisual);
                    }
            }
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press point for drag detection. A press exactly at (0,0) is
            // indistinguishable from "no press".
            _dragStartPoint = e.GetPosition(null);

            // On a double click, the view model's selected node has its expansion toggled. When no
            // node is selected, both null-conditional tests are false and nothing happens.
            if (e.ClickCount > 1)
            {
                ElementTreeViewModel vm = DataContext as ElementTreeViewModel;
                if(vm != null)
                {
                    ElementTreeBaseViewModel treeBase = vm.SelectedElementTree;
                    if(treeBase != null)
                    {
                        ElementTreeNodeVisual node = treeBase.SelectedElementTreeNodeVisual;
                        if(node?.IsExpanded == true)
                        {
                            node.IsExpanded = false;
                        }
                        else if(false == node?.IsExpanded)
                        {
                            node.IsExpanded = true;
                        }
                    }
                }
            }
        }
    }
}
