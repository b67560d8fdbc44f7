/*
 * Position, size and appearance of one diagram handle. The handle snapshot subclasses derive from
 * it without adding anything, and ScaleByViewport is empty.
 */
using System.Windows;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramHandleVisualData
	{
		#region Properties

		public double X { get; set; }
		public double Y { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		public PrimitiveAppearanceData Appearance { get; set; }
		#endregion //Properties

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
