/*
 * Snapshot of a diagram node: the shared item data plus shape type, displayed text value and a
 * list of geometry pieces.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramNodeVisualData : DiagramItemVisualData
	{

		#region Constructors

		public DiagramNodeVisualData() : base() { }

		/// <summary>
		/// Works the same way as the DiagramConnectionVisualData copy constructor. Every base
		/// property is assigned and reference values are shared. ShapeType,
		/// DisplayedMemberPathValue and Geometry are left at their defaults.
		/// </summary>
		public DiagramNodeVisualData(DiagramItemVisualData item)
		{
			this.Key = item.Key;
			this.X = item.X;
			this.Y = item.Y;
			this.Width = item.Width;
			this.Height = item.Height;
			this.Content = item.Content;
			this.IsSelected = item.IsSelected;
			this.IsAttached = item.IsAttached;
			this.IsVisible = item.IsVisible;
			this.Appearance = item.Appearance;
			this.StrokeDashArray = item.StrokeDashArray;
			this.FontBrush = item.FontBrush;
			this.FontFamily = item.FontFamily;
			this.FontSize = item.FontSize;
			this.FontStyle = item.FontStyle;
			this.FontWeight = item.FontWeight;
			this.ActualFill = item.ActualFill;
			this.ActualFontBrush = item.ActualFontBrush;
			this.ActualFontFamily = item.ActualFontFamily;
			this.ActualFontSize = item.ActualFontSize;
			this.ActualFontStyle = item.ActualFontStyle;
			this.ActualFontWeight = item.ActualFontWeight;
			this.ActualStroke = item.ActualStroke;
			this.ActualStrokeThickness = item.ActualStrokeThickness;
			this.ActualStrokeDashArray = item.ActualStrokeDashArray;
			this.ActualOpacity = item.ActualOpacity;
			this.ZIndex = item.ZIndex;
		}
		#endregion //Constructors

		#region Properties

		public DiagramShapeType ShapeType { get; set; }

		public string DisplayedMemberPathValue { get; set; }

		/// <summary>
		/// Null unless set; this type never creates the list.
		/// </summary>
		public List<GeometryData> Geometry { get; set; }

		#endregion //Properties
		
	}
}
