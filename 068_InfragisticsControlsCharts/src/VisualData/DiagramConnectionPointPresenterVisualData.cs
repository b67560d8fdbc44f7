/*
 * Position, size, visibility and inner and outer rectangles of one connection point presenter.
 * ScaleByViewport is virtual and does nothing here.
 */
using System.Windows;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramConnectionPointPresenterVisualData
	{
		#region Properties

		public double X { get; set; }

		public double Y { get; set; }

		public double InnerRectangleX { get; set; }

		public double InnerRectangleY { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		public Visibility Visibility { get; set; }

		public RectangleVisualData InnerRectangle { get; set; }

		public RectangleVisualData OuterRectangle { get; set; }

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Scales the data by a Viewport.
		/// </summary>
		public virtual void ScaleByViewport()
		{
		}

		#endregion //Methods
	}
}
