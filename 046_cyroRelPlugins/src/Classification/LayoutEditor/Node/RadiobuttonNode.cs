/*
 * Describes a radio button element for the layout editor as WPF geometry: a plain rectangle as its
 * toolbox icon, and a display shape that joins a text outline with a bar to its right. Each getter
 * builds a new GeometryGroup on every call, so callers never share an instance.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
	class RadiobuttonNode : IEditorNode
	{
		public Geometry ToolboxGeometry
		{
			get
			{
				GeometryGroup group = new GeometryGroup();

				RectangleGeometry rectgeometry = new RectangleGeometry();
				// The icon box spans x 5 to 35 and y 5 to 25.
				rectgeometry.Rect = new Rect(5, 5, 30, 20);
				group.Children.Add(rectgeometry);


				return group;
			}
		}

		public Geometry DisplayGeometry
		{
			get
			{
				GeometryGroup group = new GeometryGroup();

				RectangleGeometry rectgeometry = new RectangleGeometry();
				rectgeometry.Rect = new Rect(140, 10, 100, 10);
				Path path = new Path();
				path.StrokeThickness = 1;
				path.Data = rectgeometry;

				FormattedText text = new FormattedText(
					"Text to display", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
					new Typeface("Tahoma"), 12, System.Windows.Media.Brushes.Yellow, 1);

				// The label becomes outline geometry at (5, 5), so the yellow brush is not kept in
				// the result.
				Geometry toolbox = text.BuildGeometry(new System.Windows.Point(5, 5));
				group.Children.Add(toolbox);

				// The bar spans x 140 to 240 and y 10 to 20, clear of the label at its left.
				group.Children.Add(rectgeometry);
				return group;
			}
		}

		public string PropertyName
		{
			get { throw new System.NotImplementedException(); }
		}

		public string DataTemplateKey
		{
			get { return "RadioControl"; }
		}
	}
}
