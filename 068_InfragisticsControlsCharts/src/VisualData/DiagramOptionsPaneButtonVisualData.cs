using System.Windows;

namespace Infragistics.Controls.Charts.VisualData
{
	/// <summary>
	/// Represents the visual aspects of the OptionsPane button.
	/// </summary>
	public class DiagramOptionsPaneButtonVisualData
	{
		#region Properties

		/// <summary>
		/// Gets or sets whether the OptionsPane button should render.
		/// </summary>
		public bool IsVisible { get; set; }


		/// <summary>
		/// Gets or sets the width of the OptionsPane button.
		/// </summary>
		public double Width { get; set; }

		/// <summary>
		/// Gets or sets the height of the OptionsPane button.
		/// </summary>
		public double Height { get; set; }

		/// <summary>
		/// Gets or sets the X coordinate of the OptionsPane button.
		/// </summary>
		public double X { get; set; }

		/// <summary>
		/// Gets or sets the Y coordinate of the OptionsPane button.
		/// </summary>
		public double Y { get; set; }

		#endregion // Properties
	}
}
