/*
 * Top-level diagram snapshot holding the size, items, handle and connection-point layers, grid,
 * bounds manager and options pane. Serialize writes part of this as brace-delimited text and hands
 * each nested part to that part's own Serialize.
 */
using System.Linq;
using System.Text;
using System.Windows;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramVisualData
	{
		#region Properties

		public double Width { get; set; }

		public double Height { get; set; }

		public DiagramItemsVisualData Items { get; set; }

		public DiagramHandlesLayer HandlesLayer { get; set; }

		public DiagramConnectionPointsLayerVisualData ConnectionPointsLayer { get; set; }

		public DiagramMainGridVisualData MainGrid { get; set; }

		public DiagramBoundsManagerVisualData BoundsManager { get; set; }

		public DiagramOptionsPaneVisualData OptionsPane { get; set; }

		public DiagramOptionsPaneButtonVisualData OptionsPaneButton { get; set; }


		#endregion //Properties

		#region Methods

		/// <summary>
		/// Scales the data by a Viewport.
		/// </summary>
		public virtual void ScaleByViewport()
		{
		}

		public string Serialize()
		{
			StringBuilder builder = new StringBuilder();
			// Puts ", " before every written entry except the first, so skipped entries leave no
			// stray separators. For example, Width 100, Height 50 and nothing else gives the lines
			// "{", "width: 100", ", height: 50" and "}".
			bool isFirstProperty = true;
			builder.AppendLine("{");

			// A NaN width or height is left out altogether.
			if (!double.IsNaN(this.Width))
			{
				if (isFirstProperty)
					isFirstProperty = false;
				else
					builder.Append(", ");

				builder.Append("width: ");
				builder.AppendLine(this.Width.ToString());
			}

			if (!double.IsNaN(this.Height))
			{
				if (isFirstProperty)
					isFirstProperty = false;
				else
					builder.Append(", ");

				builder.Append("height: ");
				builder.AppendLine(this.Height.ToString());
			}

			// Items are joined with ", " inside the brackets; an empty list still writes "items:
			// [" and "]".
			if (this.Items != null)
			{
				if (isFirstProperty)
					isFirstProperty = false;
				else
					builder.Append(", ");

				builder.AppendLine("items: [");
				for (int i = 0; i < this.Items.Count; i++)
				{
					if (i != 0)
						builder.Append(", ");

					builder.Append(this.Items[i].Serialize());
				}
				builder.AppendLine("]");
			}

			if (this.HandlesLayer != null)
			{
				if (isFirstProperty)
					isFirstProperty = false;
				else
					builder.Append(", ");

				builder.Append("handlesLayer: ");
				builder.AppendLine(this.HandlesLayer.Serialize());
			}

			if (this.MainGrid != null)
			{
				if (isFirstProperty)
					isFirstProperty = false;
				else
					builder.Append(", ");

				builder.Append("mainGrid: ");
				builder.AppendLine(this.MainGrid.Serialize());
			}


			// ConnectionPointsLayer, BoundsManager, OptionsPane, OptionsPaneButton and Viewport
			// are not written.
			builder.AppendLine("}");

			return builder.ToString();
		}

		#endregion //Methods

		#region Properties for internal use

		public Rect Viewport { get; set; }

		#endregion //Properties for internal use
	}
}
