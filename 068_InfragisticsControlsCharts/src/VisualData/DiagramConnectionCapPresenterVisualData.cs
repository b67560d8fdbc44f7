/*
 * Captures a cap presenter's offsets, rotation flag, canvas position and render transform as plain
 * properties.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramConnectionCapPresenterVisualData
	{
		#region Constructors

		public DiagramConnectionCapPresenterVisualData(DiagramConnectionCapPresenter dccp)
		{
			this.LineOffset = dccp.LineOffset;
			this.UseRotation = dccp.UseRotation;
			this.PlacementOffset = dccp.PlacementOffset;
            // Canvas.GetLeft and Canvas.GetTop return NaN when the attached values were never set.
            this.X = Canvas.GetLeft(dccp);
            this.Y = Canvas.GetTop(dccp);
			this.Transform = dccp.RenderTransform;
			// Angle stays 0 unless the render transform is itself a RotateTransform; a group
			// containing one does not count.
			if (this.Transform is RotateTransform)
				this.Angle = ((RotateTransform)this.Transform).Angle;
		}
		#endregion // Constructors

		#region Properties

		public double LineOffset { get; set; }

		public bool UseRotation { get; set; }

		public double PlacementOffset { get; set; }

		public double X { get; set; }

		public double Y { get; set; }

		public Transform Transform { get; set; }

		public double Angle { get; set; }

		#endregion
	}
}
