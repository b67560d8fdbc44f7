/*
 * Places diagram nodes as a tree. It picks a root, or a synthetic parent over several roots,
 * measures each subtree reachable from it bottom-up, then walks the tree top-down with an explicit
 * stack to set each node's Position. The shared nodeInfos dictionary links the passes: measure
 * methods create entries and fill in subtree sizes, arrange methods read them and mark nodes
 * arranged, and ArrangeNodes clears it at the end, so measure must run on a root before it is
 * arranged. Orthogonal mode lines children up in one row or column beside their parent. Stagger
 * mode deals them into interleaved columns whose offsets are kept for a while in each child's
 * Position. NodeFlowDirection picks the growth axis and whether coordinates run back from the far
 * edge toward zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Represents the XamDiagram Tree data layout that arranges the nodes in a diagram in a hierarchical tree form.
	/// </summary>
	public class TreeDiagramLayout : FrameworkElement, IDiagramLayout
	{
		/// <summary>
		/// Names passed to DependencyProperty.Register below; each matches its CLR wrapper
		/// property, as WPF binding and XAML expect.
		/// </summary>
		private const string HorizontalBufferPropertyName = "HorizontalBuffer";
		private const string VerticalBufferPropertyName = "VerticalBuffer";
		private const string ModePropertyName = "Mode";
		private const string NodeFlowDirectionPropertyName = "NodeFlowDirection";

        /// <summary>
        /// Per-node working state for one ArrangeNodes call: measure passes add entries and subtree
        /// sizes, and arrange passes read them and set IsArranged. A synthetic root added by
        /// GetRootNode exists only here.
        /// </summary>
        private Dictionary<DiagramNode, TreeLayoutNodeInfo> nodeInfos = new Dictionary<DiagramNode, TreeLayoutNodeInfo>();

		#region Dependency Properties

		/// <summary>
		/// Identifies the <see cref="HorizontalBuffer"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty HorizontalBufferProperty = DependencyProperty.Register(HorizontalBufferPropertyName, typeof(double), typeof(TreeDiagramLayout), new PropertyMetadata(50.0));

		/// <summary>
		/// Identifies the <see cref="VerticalBuffer"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty VerticalBufferProperty = DependencyProperty.Register(VerticalBufferPropertyName, typeof(double), typeof(TreeDiagramLayout), new PropertyMetadata(50.0));

		/// <summary>
		/// Identifies the <see cref="Mode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ModeProperty = DependencyProperty.Register(ModePropertyName, typeof(TreeDiagramLayoutArrangementMode), typeof(TreeDiagramLayout), new PropertyMetadata(TreeDiagramLayoutArrangementMode.Orthogonal));

		/// <summary>
		/// Identifies the <see cref="NodeFlowDirection"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty NodeFlowDirectionProperty = DependencyProperty.Register(NodeFlowDirectionPropertyName, typeof(TreeDiagramLayoutNodeFlowDirection), typeof(TreeDiagramLayout), new PropertyMetadata(TreeDiagramLayoutNodeFlowDirection.Below));

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the distance between the bounds of two connected nodes horizontally, in screen coordinates.
		/// </summary>
		public double HorizontalBuffer
		{
			get { return (double)this.GetValue(TreeDiagramLayout.HorizontalBufferProperty); }
			set { this.SetValue(TreeDiagramLayout.HorizontalBufferProperty, value); }
		}

		/// <summary>
		/// Gets or sets the distance between the bounds of two connected nodes vertically, in screen coordinates.
		/// </summary>
		public double VerticalBuffer
		{
			get { return (double)this.GetValue(TreeDiagramLayout.VerticalBufferProperty); }
			set { this.SetValue(TreeDiagramLayout.VerticalBufferProperty, value); }
		}

		/// <summary>
		/// Gets or sets which type of arrangement the layout should use to arrange the diagram.
		/// </summary>
		public TreeDiagramLayoutArrangementMode Mode
		{
			get { return (TreeDiagramLayoutArrangementMode)this.GetValue(TreeDiagramLayout.ModeProperty); }
			set { this.SetValue(TreeDiagramLayout.ModeProperty, value); }
		}

		/// <summary>
		/// Gets or sets how the nodes should flow from the root of the data.  
		/// </summary>
		public TreeDiagramLayoutNodeFlowDirection NodeFlowDirection
		{
			get { return (TreeDiagramLayoutNodeFlowDirection)this.GetValue(TreeDiagramLayout.NodeFlowDirectionProperty); }
			set { this.SetValue(TreeDiagramLayout.NodeFlowDirectionProperty, value); }
		}

		/// <summary>
		/// True for Below and Above, where the tree grows along Y and siblings spread along X; Left
		/// and Right give false.
		/// </summary>
		private bool IsVertical
		{
			get 
			{ 
				return
					this.NodeFlowDirection == TreeDiagramLayoutNodeFlowDirection.Below ||
					this.NodeFlowDirection == TreeDiagramLayoutNodeFlowDirection.Above;
			}
		}

		/// <summary>
		/// True for Below and Right, the flows that grow toward larger coordinates; when it is
		/// false, ArrangeStagger negates the measured offsets along the flow axis.
		/// </summary>
		private bool IsLeftToRight
		{
			get
			{
				return
					this.NodeFlowDirection == TreeDiagramLayoutNodeFlowDirection.Below ||
					this.NodeFlowDirection == TreeDiagramLayoutNodeFlowDirection.Right;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Arranges the nodes using the TreeDiagramLayout.
		/// </summary>
		/// <param name="nodes"></param>
		public void ArrangeNodes(IEnumerable<DiagramNode> nodes)
		{
			// With no nodes there is nothing to place; without this check GetRootNode would call
			// First on an empty sequence.
			if (!nodes.Any())
			{
				return;
			}

			// May register a synthetic parent in nodeInfos before measuring; see GetRootNode.
			DiagramNode root = this.GetRootNode(nodes);

			// Each mode measures before it arranges, because the arrange passes look up every
			// node's subtree size in nodeInfos.
			if (this.Mode == TreeDiagramLayoutArrangementMode.Orthogonal)
			{
				this.MeasureNodesOrthogonal(root);

				if (this.IsVertical)
				{
					this.ArrangeOrthogonalVertically(root);
				}
				else
				{
					this.ArrangeOrthogonalHorizontally(root);
				}
			}
			else
			{
				this.MeasureNodesStagger(root);
				this.ArrangeStagger(root);
			}

			// Dropping sizes, IsArranged flags and any synthetic root lets the next call measure
			// from scratch instead of seeing every node as already measured.
			this.nodeInfos.Clear();
		}

		#endregion

		#region Private Methods

		#region Orthogonal Layout

		/// <summary>
		/// Computes subtree sizes bottom-up. In vertical flow a subtree is as wide as its
		/// children's widths summed, and as tall as the tallest child subtree plus the node's own
		/// height plus VerticalBuffer; horizontal flow swaps the axes. Example, vertical, buffers
		/// 50: two 100x40 leaves give 150x90 each, so an 80x40 parent gets 300 wide and 90+40+50 =
		/// 180 tall.
		/// </summary>
		private void MeasureNodesOrthogonal(DiagramNode root)
		{
			TreeLayoutNodeInfo rootInfo = this.GetMeasurePassNodeInfo(root);
			// Null means the node was already reached through another parent or a cycle; the
			// caller then reads whatever totals that entry already holds.
			if (rootInfo == null)
			{
				return;
			}

			bool isVertical = this.IsVertical;

			if (rootInfo.Children.Count > 0)
			{
				double maxOrthogonalSize = 0;
				foreach (var child in rootInfo.Children)
				{
					this.MeasureNodesOrthogonal(child);
					TreeLayoutNodeInfo childInfo = this.nodeInfos[child];

					if (isVertical)
					{
						rootInfo.TotalSubtreeWidth += childInfo.TotalSubtreeWidth;
						maxOrthogonalSize = Math.Max(childInfo.TotalSubtreeHeight, maxOrthogonalSize);
					}
					else
					{
						rootInfo.TotalSubtreeHeight += childInfo.TotalSubtreeHeight;
						maxOrthogonalSize = Math.Max(childInfo.TotalSubtreeWidth, maxOrthogonalSize);
					}
				}

				if (isVertical)
				{
					rootInfo.TotalSubtreeHeight += maxOrthogonalSize + root.DesiredSize.Height + this.VerticalBuffer;
				}
				else
				{
					rootInfo.TotalSubtreeWidth += maxOrthogonalSize + root.DesiredSize.Width + this.HorizontalBuffer;
				}
			}
			else
			{
				// A leaf reserves its own size plus one buffer on each axis.
				rootInfo.TotalSubtreeWidth = root.DesiredSize.Width + this.HorizontalBuffer;
				rootInfo.TotalSubtreeHeight = root.DesiredSize.Height + this.VerticalBuffer;
			}
		}

		/// <summary>
		/// Places nodes for Below or Above flow. Each popped node is centred horizontally in a box
		/// as wide as its subtree, starting at the X it was pushed with, and its children get
		/// consecutive slices of that box from left to right.
		/// </summary>
		private void ArrangeOrthogonalVertically(DiagramNode root)
		{
			bool flowNodesDown = this.NodeFlowDirection != TreeDiagramLayoutNodeFlowDirection.Above;

			TreeLayoutNodeInfo rootInfo = this.nodeInfos[root];

			double orthogonalPosition = 0;

			if (!flowNodesDown)
			{
				// For Above flow the root starts at the far end of its subtree height and children
				// are placed at decreasing Y, so the tree spans roughly 0 to that height.
				orthogonalPosition += (rootInfo.TotalSubtreeHeight - root.DesiredSize.Height);
			}
			else if (rootInfo.IsFake)
			{
				// Shifts a synthetic root up one buffer, so its children's band begins at Y equal
				// to its own height rather than one buffer lower.
				orthogonalPosition -= this.VerticalBuffer;
			}

			Stack<TreeLayoutTodo> todo = new Stack<TreeLayoutTodo>();

			todo.Push(new TreeLayoutTodo { Node = root, X = 0, Y = orthogonalPosition });

			while (todo.Count != 0)
			{
				TreeLayoutTodo current = todo.Pop();

				DiagramNode node = current.Node;
				TreeLayoutNodeInfo info = this.nodeInfos[node];

				Rect available = new Rect(current.X, current.Y, info.TotalSubtreeWidth, info.TotalSubtreeHeight);

				double nodeWidth = node.DesiredSize.Width;
				double nodeHeight = node.DesiredSize.Height;
				// Centres the node across its subtree width; for example, a 300-wide box at X 0
				// and an 80-wide node give nodeX 110.
				double nodeX = available.Left + 0.5 * (available.Width - nodeWidth);
				double nodeY = available.Top;

				// Infinite coordinates, which an infinite size or buffer would produce, are
				// clamped to the finite double extremes.
				if (Double.IsPositiveInfinity(nodeX)) nodeX = Double.MaxValue;
				if (Double.IsNegativeInfinity(nodeX)) nodeX = Double.MinValue;

				// Half the buffer comes before the node on the flow axis; the other half comes
				// after it, added in nodeBottom below.
				nodeY += flowNodesDown ? this.VerticalBuffer / 2 : -1 * this.VerticalBuffer / 2;

				if (Double.IsPositiveInfinity(nodeY)) nodeY = Double.MaxValue;
				if (Double.IsNegativeInfinity(nodeY)) nodeY = Double.MinValue;

				Rect final = new Rect(nodeX, nodeY, nodeWidth, nodeHeight);
				node.Position = final.TopLeft;
				info.IsArranged = true;

				if (info.Children.Count > 0)
				{
					double childX = current.X;

					double childY = this.VerticalBuffer / 2;
					// The children's band starts half a buffer past the parent's edge, and each
					// child's own half buffer makes a full VerticalBuffer gap.
					double nodeBottom = flowNodesDown ? final.Bottom + childY : final.Top - childY;

					for (int i = 0; i < info.Children.Count; i++)
					{
						DiagramNode child = info.Children[i];
						TreeLayoutNodeInfo childInfo = this.nodeInfos[child];

						// Children placed earlier through another parent keep their position and
						// take no slice of this row.
						if (childInfo.IsArranged) continue;

						double childAvailableY = nodeBottom;

						if (!flowNodesDown)
						{
							// In Above flow the band is anchored at the child's bottom edge, so it
							// moves up by the child's height; the child's node then ends one full
							// buffer above the parent's top.
							childAvailableY -= child.DesiredSize.Height;
						}

						Rect childAvailable = new Rect(childX, childAvailableY, childInfo.TotalSubtreeWidth, childInfo.TotalSubtreeHeight);
						todo.Push(new TreeLayoutTodo { Node = child, X = childX, Y = childAvailableY });
						
						// The next sibling starts after this child's whole subtree width.
						childX += childAvailable.Width;
					}
				}
			}
		}

		/// <summary>
		/// Mirror of ArrangeOrthogonalVertically for Right and Left flow: each node is centred
		/// vertically in its subtree height, and children are stacked downward in slices of their
		/// subtree heights, one HorizontalBuffer beside the parent.
		/// </summary>
		private void ArrangeOrthogonalHorizontally(DiagramNode root)
		{
			bool flowNodesRight = this.NodeFlowDirection != TreeDiagramLayoutNodeFlowDirection.Left;

			TreeLayoutNodeInfo rootInfo = this.nodeInfos[root];

			double orthogonalPosition = 0;

			if (!flowNodesRight)
			{
				// For Left flow the root sits at the right end of its subtree width and children
				// go to decreasing X.
				orthogonalPosition += (rootInfo.TotalSubtreeWidth - root.DesiredSize.Width);
			}
			else if (rootInfo.IsFake)
			{
				// Same shift as the vertical case: a synthetic root's children begin at X equal to
				// its width rather than one buffer further right.
				orthogonalPosition -= this.HorizontalBuffer;
			}

			Stack<TreeLayoutTodo> todo = new Stack<TreeLayoutTodo>();

			todo.Push(new TreeLayoutTodo { Node = root, X = orthogonalPosition, Y = 0 });

			while (todo.Count != 0)
			{
				TreeLayoutTodo current = todo.Pop();

				DiagramNode node = current.Node;
				TreeLayoutNodeInfo info = this.nodeInfos[node];

				Rect available = new Rect(current.X, current.Y, info.TotalSubtreeWidth, info.TotalSubtreeHeight);

				double nodeWidth = node.DesiredSize.Width;
				double nodeHeight = node.DesiredSize.Height;
				double nodeX = available.Left;
				// Centres across the subtree height: a 180-tall box and a 40-tall node put the
				// node 70 below the box top.
				double nodeY = available.Top + 0.5 * (available.Height - nodeHeight);

				nodeX += flowNodesRight ? this.HorizontalBuffer / 2 : -1 * this.HorizontalBuffer / 2;

				if (Double.IsPositiveInfinity(nodeX)) nodeX = Double.MaxValue;
				if (Double.IsNegativeInfinity(nodeX)) nodeX = Double.MinValue;

				if (Double.IsPositiveInfinity(nodeY)) nodeY = Double.MaxValue;
				if (Double.IsNegativeInfinity(nodeY)) nodeY = Double.MinValue;

				Rect final = new Rect(nodeX, nodeY, nodeWidth, nodeHeight);
				node.Position = final.TopLeft;
				info.IsArranged = true;

				if (info.Children.Count > 0)
				{
					double childY = current.Y;

					// Half a buffer beyond the parent's edge; the child's own half buffer
					// completes the HorizontalBuffer gap.
					double childX = flowNodesRight ? final.Right + this.HorizontalBuffer / 2 : final.Left - this.HorizontalBuffer / 2;

					for (int i = 0; i < info.Children.Count; i++)
					{
						DiagramNode child = info.Children[i];
						TreeLayoutNodeInfo childInfo = this.nodeInfos[child];

						if (childInfo.IsArranged) continue;

						double childAvailableX = childX;
						
						if (!flowNodesRight)
						{
							// Left flow anchors the child by its right edge, so its box starts one
							// child width further left.
							childAvailableX -= child.DesiredSize.Width;
						}

						Rect childAvailable = new Rect(childAvailableX, childY, childInfo.TotalSubtreeWidth, childInfo.TotalSubtreeHeight);
						todo.Push(new TreeLayoutTodo { Node = child, X = childAvailableX, Y = childY });
						
						// The next sibling starts below this child's whole subtree height.
						childY += childAvailable.Height;
					}
				}
			}
		}

		#endregion

		#region Staggered Layout

		/// <summary>
		/// Both variants store each child's offset from its parent's anchor in child.Position,
		/// which ArrangeStagger later reads and then overwrites.
		/// </summary>
		private void MeasureNodesStagger(DiagramNode root)
		{
			if (this.IsVertical)
			{
				this.MeasureNodesStaggerVertically(root);
			}
			else
			{
				this.MeasureNodesStaggerHorizontally(root);
			}
		}

		/// <summary>
		/// Stagger measure for Left and Right flow. Children are dealt round-robin into
		/// floor(sqrt(n)) columns (1 to 3 children give 1 column, 4 to 8 give 2, 9 to 15 give 3),
		/// at increasing X past the parent's own box, and each is given a Y so that neighbouring
		/// columns overlap by half a child height.
		/// </summary>
		private void MeasureNodesStaggerHorizontally(DiagramNode root)
		{
			TreeLayoutNodeInfo rootInfo = this.GetMeasurePassNodeInfo(root);
			if (rootInfo == null)
			{
				return;
			}

			// The parent's box including buffers sets where the first column begins and the least
			// height of this subtree.
			Size nodeSize = root.DesiredSize;
			nodeSize.Width += this.HorizontalBuffer;
			nodeSize.Height += this.VerticalBuffer;

			if (rootInfo.Children.Count > 0)
			{
				int columnCount = Math.Max(1, (int)Math.Floor(Math.Sqrt(rootInfo.Children.Count)));
				
				double[] childColumnWidths = new double[columnCount];
				double[] columnXs = new double[columnCount];

				for (int i = 0; i < rootInfo.Children.Count; i++)
				{
					DiagramNode child = rootInfo.Children[i];
					// Children are measured first so their subtree sizes are known before any
					// offset is computed.
					this.MeasureNodesStaggerHorizontally(child);
					int childColumn = i % columnCount;
					TreeLayoutNodeInfo childInfo = this.nodeInfos[child];

					childColumnWidths[childColumn] = Math.Max(childColumnWidths[childColumn], childInfo.TotalSubtreeWidth);
				}

				// Running sum: column k starts after the parent box and all earlier column widths.
				columnXs[0] = nodeSize.Width;

				for (int i = 1; i < columnCount; i++)
				{
					columnXs[i] = columnXs[i - 1] + childColumnWidths[i - 1];
				}

				// Hold the middle and the bottom of the last child placed in each column; both
				// start at 0.
				double[] columnTopYs = new double[columnCount];
				double[] columnBottomYs = new double[columnCount];

				double maxBottom = Double.NegativeInfinity;

				// Worked case with four 150x90 children and a 130x90 parent box: two columns at X
				// 130 and 280, and this loop yields Y 0, 45, 90, 135, each child half a height
				// below the last one in the other column.
				for (int i = 0; i < rootInfo.Children.Count; i++)
				{
					TreeLayoutNodeInfo childInfo = this.nodeInfos[rootInfo.Children[i]];

					int childColumn = i % columnCount;

					double columnTopY = Double.NegativeInfinity;

					// Earlier columns: the child may start no higher than half its height above
					// their current bottom.
					for (int j = 0; j < childColumn; j++)
					{
						columnTopY = Math.Max(columnTopY, columnBottomYs[j] - 0.5 * childInfo.TotalSubtreeHeight);
					}

					// Its own column: it must start below the previous child there.
					columnTopY = Math.Max(columnTopY, columnBottomYs[childColumn]);

					// Later columns: it must start no higher than the middle of their last child,
					// which keeps the staggered order.
					for (int j = childColumn + 1; j < columnCount; j++)
					{
						columnTopY = Math.Max(columnTopY, columnTopYs[j]);
					}

					rootInfo.Children[i].Position = new Point(columnXs[childColumn], columnTopY);

					columnTopYs[childColumn] = columnTopY + 0.5 * childInfo.TotalSubtreeHeight;
					columnBottomYs[childColumn] = columnTopY + childInfo.TotalSubtreeHeight;

					maxBottom = Math.Max(maxBottom, columnBottomYs[childColumn]);
				}

				// If the children together are shorter than the parent box, they all shift down by
				// half the gap so they sit centred on it, and the subtree takes the parent's
				// height.
				if (nodeSize.Height > maxBottom)
				{
					for (int i = 0; i < rootInfo.Children.Count; i++)
					{
						Point p = rootInfo.Children[i].Position;

						rootInfo.Children[i].Position = new Point(p.X, p.Y + 0.5 * (nodeSize.Height - maxBottom));	
					}

					maxBottom = nodeSize.Height;
				}

				rootInfo.TotalSubtreeWidth = columnXs[columnCount - 1] + childColumnWidths[columnCount - 1];
				rootInfo.TotalSubtreeHeight = maxBottom;
			}
			else
			{
				rootInfo.TotalSubtreeWidth = root.DesiredSize.Width + this.HorizontalBuffer;
				rootInfo.TotalSubtreeHeight = root.DesiredSize.Height + this.VerticalBuffer;
			}
		}

		/// <summary>
		/// Same algorithm as MeasureNodesStaggerHorizontally with X and Y swapped, for Below and
		/// Above flow: childRowHeight and rowYs describe bands that start below the parent's box,
		/// and within each band children spread along X with half-width overlaps between bands.
		/// </summary>
		private void MeasureNodesStaggerVertically(DiagramNode root)
		{
			TreeLayoutNodeInfo rootInfo = this.GetMeasurePassNodeInfo(root);
			if (rootInfo == null)
			{
				return;
			}

			bool isVertical = this.IsVertical;

			Size nodeSize = root.DesiredSize;
			nodeSize.Width += this.HorizontalBuffer;
			nodeSize.Height += this.VerticalBuffer;

			if (rootInfo.Children.Count > 0)
			{
				int columnCount = Math.Max(1, (int)Math.Floor(Math.Sqrt(rootInfo.Children.Count)));
				
				double[] childRowHeight = new double[columnCount];
				double[] rowYs = new double[columnCount];

				for (int i = 0; i < rootInfo.Children.Count; i++)
				{
					DiagramNode child = rootInfo.Children[i];
					this.MeasureNodesStaggerVertically(child);
					int childColumn = i % columnCount;
					TreeLayoutNodeInfo childInfo = this.nodeInfos[child];

					childRowHeight[childColumn] = Math.Max(childRowHeight[childColumn], childInfo.TotalSubtreeHeight);
				}

				// The first band starts one parent height plus VerticalBuffer past the parent's
				// anchor.
				rowYs[0] = nodeSize.Height;

				for (int i = 1; i < columnCount; i++)
				{
					rowYs[i] = rowYs[i - 1] + childRowHeight[i - 1];
				}

				double[] columnLeftXs = new double[columnCount];
				double[] columnRightXs = new double[columnCount];

				double maxRight = Double.NegativeInfinity;

				for (int i = 0; i < rootInfo.Children.Count; i++)
				{
					TreeLayoutNodeInfo childInfo = this.nodeInfos[rootInfo.Children[i]];

					int childColumn = i % columnCount;

					double rowTopX = Double.NegativeInfinity;

					// Same three limits as the horizontal case, now along X: no further left than
					// half its width before earlier bands' right edges, right of the previous
					// child in its own band, and no further left than the middle of later bands'
					// last child.
					for (int j = 0; j < childColumn; j++)
					{
						rowTopX = Math.Max(rowTopX, columnRightXs[j] - 0.5 * childInfo.TotalSubtreeWidth);
					}

					rowTopX = Math.Max(rowTopX, columnRightXs[childColumn]);

					for (int j = childColumn + 1; j < columnCount; j++)
					{
						rowTopX = Math.Max(rowTopX, columnLeftXs[j]);
					}

					rootInfo.Children[i].Position = new Point(rowTopX, rowYs[childColumn]);

					columnLeftXs[childColumn] = rowTopX + 0.5 * childInfo.TotalSubtreeWidth;
					columnRightXs[childColumn] = rowTopX + childInfo.TotalSubtreeWidth;

					maxRight = Math.Max(maxRight, columnRightXs[childColumn]);
				}

				// Centres a narrow group of children under a wider parent by shifting them right
				// by half the gap.
				if (nodeSize.Width > maxRight)
				{
					for (int i = 0; i < rootInfo.Children.Count; i++)
					{
						Point p = rootInfo.Children[i].Position;

						rootInfo.Children[i].Position = new Point(p.X + 0.5 * (nodeSize.Width - maxRight), p.Y);
					}

					maxRight = nodeSize.Width;
				}

				rootInfo.TotalSubtreeWidth = maxRight;
				rootInfo.TotalSubtreeHeight = rowYs[columnCount - 1] + childRowHeight[columnCount - 1];
			}
			else
			{
				rootInfo.TotalSubtreeWidth = root.DesiredSize.Width + this.HorizontalBuffer;
				rootInfo.TotalSubtreeHeight = root.DesiredSize.Height + this.VerticalBuffer;
			}
		}

		/// <summary>
		/// Places nodes for stagger mode by walking down from the root and adding each child's
		/// stored offset to its parent's anchor point; for Above and Left flow the offsets along
		/// the flow axis are subtracted instead.
		/// </summary>
		private void ArrangeStagger(DiagramNode root)
		{
			TreeLayoutNodeInfo rootInfo = this.nodeInfos[root];

			// Nothing is placed when the root subtree has no width or no height.
			if (rootInfo.TotalSubtreeHeight == 0 || rootInfo.TotalSubtreeWidth == 0)
			{
				return;
			}

			double rootX = 0;
			double rootY = 0;

			// Above and Left anchor the root at the far edge so the reversed offsets stay within
			// zero and the subtree size; a synthetic root under Below or Right is pulled back one
			// buffer, as in the orthogonal passes.
			switch (this.NodeFlowDirection)
			{
				case TreeDiagramLayoutNodeFlowDirection.Left:
					rootX += rootInfo.TotalSubtreeWidth;
					break;
				case TreeDiagramLayoutNodeFlowDirection.Above:
					rootY += rootInfo.TotalSubtreeHeight;
					break;
				case TreeDiagramLayoutNodeFlowDirection.Below:
					if (rootInfo.IsFake)
					{
						rootY -= this.VerticalBuffer;
					}
					break;
				case TreeDiagramLayoutNodeFlowDirection.Right:
					if (rootInfo.IsFake)
					{
						rootX -= this.HorizontalBuffer;
					}
					break;
			}

			bool isLeftRightOrder = this.IsLeftToRight;
			bool isVertical = this.IsVertical;

			Stack<TreeLayoutTodo> todo = new Stack<TreeLayoutTodo>();

			todo.Push(new TreeLayoutTodo { Node = root, X = rootX, Y = rootY });

			while (todo.Count != 0)
			{
				TreeLayoutTodo current = todo.Pop();

				DiagramNode node = current.Node;
				TreeLayoutNodeInfo info = this.nodeInfos[node];

				// A node queued twice before it was placed keeps its first position.
				if (info.IsArranged) continue;

				Rect available = new Rect(current.X, current.Y, info.TotalSubtreeWidth, info.TotalSubtreeHeight);
				double nodeWidth = node.DesiredSize.Width;
				double nodeHeight = node.DesiredSize.Height;

				double nodeX = available.Left;
				double nodeY = available.Top;

				// For Left and Above the node ends half a buffer before the anchor on the flow
				// axis; for Right and Below it starts half a buffer after it.
				switch (this.NodeFlowDirection)
				{
					case TreeDiagramLayoutNodeFlowDirection.Left:
						available.X -= available.Width;
						nodeX -= nodeWidth + this.HorizontalBuffer / 2;
						break;
					case TreeDiagramLayoutNodeFlowDirection.Above:
						available.Y -= available.Height;
						nodeY -= nodeHeight + this.VerticalBuffer / 2;
						break;
					case TreeDiagramLayoutNodeFlowDirection.Right:
						nodeX += this.HorizontalBuffer / 2;
						break;
					case TreeDiagramLayoutNodeFlowDirection.Below:
						nodeY += this.VerticalBuffer / 2;
						break;
				}

				// Across the flow axis the node is centred in its subtree box.
				if (isVertical)
				{
					nodeX += 0.5 * (available.Width - nodeWidth);
				}
				else
				{
					nodeY += 0.5 * (available.Height - nodeHeight);
				}

				Rect final = new Rect(nodeX, nodeY, nodeWidth, nodeHeight);
				node.Position = final.TopLeft;
				info.IsArranged = true;

				if (info.Children.Count > 0)
				{
					foreach (DiagramNode child in info.Children)
					{
						// A child already placed through another parent keeps its position.
						if (this.nodeInfos[child].IsArranged) continue;

						double childY;
						double childX;

						// Offsets come from the measure pass; for example, in Above flow a child
						// measured 90 below its parent is anchored 90 above it, and its node ends
						// half a buffer above that anchor.
						if (isVertical)
						{
							childY = current.Y + (isLeftRightOrder ? child.Position.Y : -child.Position.Y);
							childX = current.X + child.Position.X;
						}
						else
						{
							childY = current.Y + child.Position.Y;
							childX = current.X + (isLeftRightOrder ? child.Position.X : -child.Position.X);
						}

						todo.Push(new TreeLayoutTodo { Node = child, X = childX, Y = childY });
					}
				}
			}
		}

		#endregion

		#region Measure Helpers

		/// <summary>
		/// Creating the entry here, before the caller visits children, is what stops a cycle:
		/// reaching the node again returns null.
		/// </summary>
		private TreeLayoutNodeInfo GetMeasurePassNodeInfo(DiagramNode root)
		{
			TreeLayoutNodeInfo info;

			bool contained = this.nodeInfos.TryGetValue(root, out info);

			// If we found the node and it's not a fake node then return null to indicate this node has already been measured
			if (contained && !info.IsFake)
			{
				return null;
			}

			// Otherwise, if we didn't find the node then create it before returning
			if (!contained)
			{
				info = new TreeLayoutNodeInfo(root);
				this.nodeInfos.Add(root, info);
			}

			return info;
		}

		/// <summary>
		/// Roots are nodes with no incoming connections. Several roots get a synthetic DiagramNode
		/// parent whose info is marked IsFake and lists them as children; with no root at all, as
		/// when every node lies in a cycle, the first node is used.
		/// </summary>
		private DiagramNode GetRootNode(IEnumerable<DiagramNode> nodes)
		{
			List<DiagramNode> rootNodes = nodes.Where(n => n.IncomingConnections.Count == 0).ToList();

			if (rootNodes.Count == 1)
			{
				return rootNodes[0];
			}
			else if (rootNodes.Count > 1)
			{
				DiagramNode root = new DiagramNode();
				root.UpdateLayout();

				TreeLayoutNodeInfo fakeInfo = new TreeLayoutNodeInfo(root) { IsFake = true };
				fakeInfo.Children.AddRange(rootNodes);

				// Registered before measuring, so GetMeasurePassNodeInfo returns this info with
				// its preset children instead of building a new one.
				this.nodeInfos.Add(root, fakeInfo);

				return root;
			}
			else
			{
				return nodes.First();
			}
		}

		#endregion

		#endregion
	}

}
