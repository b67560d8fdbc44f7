/*
 * Snapshot of a diagram connection: the shared item data plus end node keys, connection type, cap
 * types and sizes, path, end positions, cap presenters and line jumps. The plain cap values and
 * their Actual counterparts are kept side by side.
 */
using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramConnectionVisualData : DiagramItemVisualData
	{
		#region Constructors

		public DiagramConnectionVisualData() { }

		/// <summary>
		/// Copies every DiagramItemVisualData property by plain assignment, so reference values
		/// such as Appearance, Content and the dash lists are shared with the source.
		/// Connection-specific properties keep their defaults. Any property added to the base class
		/// must be added here by hand, and also in the matching DiagramNodeVisualData constructor.
		/// </summary>
		public DiagramConnectionVisualData(DiagramItemVisualData item)
		{
			this.Key = item.Key;
			this.X = item.X;
			this.Y = item.Y;
			this.Width = item.Width;
			this.Height = item.Height;
			this.Content = item.Content;
			this.IsSelected = item.IsSelected;
			this.IsVisible = item.IsVisible;
			this.IsAttached = item.IsAttached;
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

		public object StartNodeKey { get; set; }

		public object EndNodeKey { get; set; }

		public DiagramConnectionType ConnectionType { get; set; }

		public DiagramConnectionCapType StartCapType { get; set; }

		public DiagramConnectionCapType EndCapType { get; set; }

		public PathVisualData Path { get; set; }

		public Point StartPosition { get; set; }

		public Point EndPosition { get; set; }

		public Size StartCapSize { get; set; }

		public Size EndCapSize { get; set; }

		/// <summary>
		/// The Actual cap types and sizes sit beside StartCapType, EndCapType and their sizes;
		/// nothing in this type links the two sets.
		/// </summary>
		public DiagramConnectionCapType ActualStartCapType { get; set; }

		public DiagramConnectionCapType ActualEndCapType { get; set; }

		public Size ActualStartCapSize { get; set; }

		public Size ActualEndCapSize { get; set; }

		public string DisplayedMemberPathValue { get; set; }

		public DiagramConnectionCapPresenterVisualData StartCapPresenter { get; set; }

		public DiagramConnectionCapPresenterVisualData EndCapPresenter { get; set; }

		#endregion //Properties

        /// <summary>
        /// Maps each connection to a list of points; it is null unless set.
        /// </summary>
        public Dictionary<DiagramConnection, List<Point>> ConnectionLineJumps { get; set; }
    }
}
