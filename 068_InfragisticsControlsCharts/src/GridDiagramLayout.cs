using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Provides position and size for the DiagramNodes in a grid.
    /// </summary>
    public class GridDiagramLayout : FrameworkElement, IDiagramLayout
    {
        /// <summary>
        /// Property names used at registration below. Each must match its CLR property name.
        /// </summary>
        private const string ColumnCountPropertyName = "ColumnCount";
        private const string ColumnWidthPropertyName = "ColumnWidth";
        private const string RowHeightPropertyName = "RowHeight";
        private const string StartPointPropertyName = "StartPoint";

        /// <summary>
        /// Returns or sets the number of columns to arrange the DiagramNodes in.
        /// </summary>
        public int ColumnCount
        {
            get { return (int)this.GetValue(ColumnCountProperty); }
            set { this.SetValue(ColumnCountProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ColumnCount"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColumnCountProperty = DependencyProperty.Register(ColumnCountPropertyName, typeof(int), typeof(GridDiagramLayout), new PropertyMetadata(0));

        /// <summary>
        /// Returns or sets the width of the columns the DiagramNodes will be placed in.
        /// </summary>
        public double ColumnWidth
        {
            get { return (double)this.GetValue(ColumnWidthProperty); }
            set { this.SetValue(ColumnWidthProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ColumnWidth"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthProperty = DependencyProperty.Register(ColumnWidthPropertyName, typeof(double), typeof(GridDiagramLayout), new PropertyMetadata(0d));

        /// <summary>
        /// Returns or sets the height of the rows that the DiagramNodes will be places in.
        /// </summary>
        public double RowHeight
        {
            get { return (double)this.GetValue(RowHeightProperty); }
            set { this.SetValue(RowHeightProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="RowHeight"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RowHeightProperty = DependencyProperty.Register(RowHeightPropertyName, typeof(double), typeof(GridDiagramLayout), new PropertyMetadata(0d));

        /// <summary>
        /// Returns or sets the first point that the DiagramNodes are placed in the diagram around.
        /// </summary>
        public Point StartPoint
        {
            get { return (Point)this.GetValue(StartPointProperty); }
            set { this.SetValue(StartPointProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="StartPoint"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register(StartPointPropertyName, typeof(Point), typeof(GridDiagramLayout));

        /// <summary>
        /// Positions and resizes the nodes
        /// </summary>
        /// <param name="nodes">The DiagramNodes in the diagram that are to be arranged.</param>
        public void ArrangeNodes(IEnumerable<DiagramNode> nodes)
        {
            // The nodes are materialized once so Count and indexing do not enumerate the source
            // again.
            var nodeList = nodes.ToList();
            // With no nodes there is nothing to place. Returning here also keeps nodeList[0] below
            // from failing on an empty list.
            if (nodeList.Count == 0)
            {
                return;
            }

            int columnCount = this.ColumnCount;
            if (columnCount <= 0)
            {
                // The automatic column count is the ceiling of the square root of the node count,
                // which gives a roughly square grid. For example, 10 nodes gives sqrt 3.16, so 4
                // columns and 3 rows, with the last row holding 2 nodes.
                columnCount = (int)Math.Ceiling(Math.Sqrt(nodeList.Count));
            }

            double columnWidth = this.ColumnWidth;
            if (columnWidth <= 0)
            {
                // Spacing is derived from the first node only and applied to all nodes. For
                // example, a UniformHeight of 40 gives a column width of 100.
                columnWidth = 2.5 * nodeList[0].UniformHeight;
            }

            double rowHeight = this.RowHeight;
            if (rowHeight <= 0)
            {
                // With a UniformHeight of 40 this gives a row height of 60, leaving a gap of about
                // 20 between rows of equal-height nodes.
                rowHeight = nodeList[0].UniformHeight * 1.5;
            }

            int index = 0;
            double currentX = this.StartPoint.X;
            double currentY = this.StartPoint.Y;
            while (index < nodeList.Count)
            {
                // index advances inside this loop and is bounded here too, so the final row may
                // stop short of columnCount.
                for (int column = 0; column < columnCount && index < nodeList.Count; index++, column++)
                {
                    // Nodes are placed in list order, left to right, then top to bottom.
                    nodeList[index].Position = new Point(currentX, currentY);
                    currentX += columnWidth;
                }

                // Each row starts again at StartPoint.X and moves down by one row height.
                currentX = this.StartPoint.X;
                currentY += rowHeight;
            }
        }
    }
}
