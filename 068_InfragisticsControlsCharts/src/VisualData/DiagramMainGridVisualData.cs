/*
 * Offset and scale of the main grid, as plain numbers.
 */
namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramMainGridVisualData
	{
		#region Properties

		public double X { get; set; }

		public double Y { get; set; }

		public double ScaleX { get; set; }

		public double ScaleY { get; set; }

		#endregion // Properties
	}
}
