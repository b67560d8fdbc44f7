/*
 * Common snapshot of a diagram item: key, bounds, content, flags, appearance, and font and stroke
 * settings. Each set value is paired with an Actual counterpart.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramItemVisualData
	{
		#region Properties

		public object Key { get; set; }

		public double X { get; set; }

		public double Y { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		public object Content { get; set; }

		public bool IsSelected { get; set; }

		public bool IsVisible { get; set; }

		public PrimitiveAppearanceData Appearance { get; set; }

		public List<double> StrokeDashArray { get; set; }

		public ColorData FontBrush { get; set; }

		public FontFamily FontFamily { get; set; }

		public double FontSize { get; set; }

		/// <summary>
		/// These are nullable, so an unset style or weight can be told apart from an explicit
		/// value.
		/// </summary>
		public FontStyle? FontStyle { get; set; }

		public FontWeight? FontWeight { get; set; }

		public ColorData ActualFill { get; set; }

		public ColorData ActualFontBrush { get; set; }

		public FontFamily ActualFontFamily { get; set; }

		public double ActualFontSize { get; set; }

		public FontStyle? ActualFontStyle { get; set; }

		public FontWeight? ActualFontWeight { get; set; }

		public ColorData ActualStroke { get; set; }

		public double ActualStrokeThickness { get; set; }

		public List<double> ActualStrokeDashArray { get; set; }

		public double ActualOpacity { get; set; }

		public bool IsAttached { get; set; }

        /// <summary>
        /// Both derived copy constructors assign this and every other property here one by one, so
        /// adding a property means updating both of them.
        /// </summary>
        public int ZIndex { get; set; }

		#endregion //Properties
	}
}
