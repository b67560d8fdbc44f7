/*
 * Lays out toolbox items in a grid where every column is as wide as the widest child.
 * MeasureOverride measures each child, works out how many of those widths fit across the available
 * width, and records a height for each row. ArrangeOverride reads the same fields, so it depends
 * on a measure pass having run first. For example, an available width of 250 and a widest child of
 * 120 give 2 columns, so 5 children fill 3 rows.
 */
using Infragistics.Controls.Charts;
using Infragistics.Controls.Charts.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// A Panel that lays its items out in a grid.
	/// </summary>
	public class DiagramToolboxItemsPanel : Panel
	{
		#region Fields

		int numberOfColumns = 0;
		int numberOfRows = 0;
		/// <summary>
		/// Height of each row, filled by MeasureOverride; with a single column it holds one entry
		/// per child.
		/// </summary>
		double[] rowHeights = null;
		readonly Size DEFAULT_TOOLBOX_ITEM_SIZE = new Size(120, 60);
		/// <summary>
		/// Width of the widest measured child. It is reset to -1 at the start of each measure and
		/// used as the column step when arranging.
		/// </summary>
		double largestWidth = -1;

		#endregion Fields

		#region Overrides

		/// <param name="availableSize">Available size.</param>
		/// <returns>Desired size.</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			UIElementCollection children = this.InternalChildren;
			var count = children.Count;

			if (count == 0)
			{
				return base.MeasureOverride(availableSize);
			}

			double desiredHeightSingleColumn = 0.0;
			double[] maximumHeightPerChild = new double[count];
			largestWidth = -1;
			for (int i = 0; i < count; i++)
			{
				var child = (DiagramToolboxCategoryItem)children[i];
				var item = (DiagramToolboxItem)child.Content;

				// Default toolbox items with no locally set Width or Height are measured against
				// the 120 by 60 default for that dimension instead of the available size.
				var measureSize = availableSize;
				if (item.IsDefaultItem)
				{
					measureSize.Width = child.ReadLocalValue(Control.WidthProperty) == DependencyProperty.UnsetValue ? DEFAULT_TOOLBOX_ITEM_SIZE.Width : availableSize.Width;
					measureSize.Height = child.ReadLocalValue(Control.HeightProperty) == DependencyProperty.UnsetValue ? DEFAULT_TOOLBOX_ITEM_SIZE.Height : availableSize.Height;
				}
				child.Measure(measureSize);

				desiredHeightSingleColumn += child.DesiredSize.Height;
				maximumHeightPerChild[i] = child.DesiredSize.Height;

				if (child.DesiredSize.Width > largestWidth)
				{
					largestWidth = child.DesiredSize.Width;
				}
			}

			double maximumDesiredHeight = 0.0;
			this.numberOfColumns = Math.Max((int)(availableSize.Width / largestWidth), 1);
			this.numberOfRows = (int)Math.Ceiling(count / (double)this.numberOfColumns);

			this.rowHeights = new double[this.numberOfRows];

			if (this.numberOfColumns > 1)
			{
				for (int i = 0; i < count; ++i)
				{
					// With several columns, child i sits in row i / numberOfColumns, and each row
					// takes the height of its tallest child.
					this.rowHeights[i / this.numberOfColumns] = Math.Max(maximumHeightPerChild[i], this.rowHeights[i / this.numberOfColumns]);
				}

				maximumDesiredHeight = this.rowHeights.Sum();
			}
			else
			{
				maximumDesiredHeight = desiredHeightSingleColumn;
				this.rowHeights = maximumHeightPerChild;
			}

			// An unbounded width is replaced by the widest child's width so the returned desired
			// size stays finite.
			if (double.IsInfinity(availableSize.Width))
			{
				availableSize.Width = largestWidth;
			}

			return new Size(availableSize.Width, maximumDesiredHeight);
		}

		/// <param name="finalSize">Final size.</param>
		/// <returns>Actual size.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			UIElementCollection children = this.InternalChildren;
			Point position = new Point(0, 0);
			for (int j = 0; j < this.numberOfRows; ++j)
			{
				Size desiredSize = new Size(0, 0);
				for (int i = 0; i < this.numberOfColumns && ((j * this.numberOfColumns) + i) < children.Count; ++i)
				{
					UIElement child = children[(j * this.numberOfColumns) + i];
					desiredSize = child.DesiredSize;
					// Each child is centred vertically in its row: a 40-high child in a 60-high
					// row moves down by 10. The offset is then undone and x advances by one column
					// width.
					double offset = (this.rowHeights[j] - desiredSize.Height) / 2;
					position.Offset(0, offset);
					child.Arrange(new Rect(position, desiredSize));
					position.Offset(this.largestWidth, -offset);
				}
				// Returns to x = 0 and moves down by the current row height to start the next row.
				position.Offset(-position.X, this.rowHeights[j]);
			}
			return finalSize;
		}

		#endregion Overrides

		/// <summary>
		/// A <see cref="DiagramToolboxItemsPanel"/> VisualData.
		/// </summary>
		public class DiagramToolboxItemsPanelVisualData
		{
			#region Public Properties

			/// <summary>
			/// Gets or sets the list of DiagramToolboxCategoryItems.
			/// </summary>
			public System.Collections.Generic.List<Infragistics.Controls.Charts.Primitives.DiagramToolboxCategoryItem> DiagramToolboxCategoryItems { get; set; }

			#endregion Public Properties
		}
	}
}
