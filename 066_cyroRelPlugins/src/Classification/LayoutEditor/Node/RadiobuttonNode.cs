/*
 * Supplies the shapes and template key that a layout editor uses for a radio-button element: a
 * small box for the toolbox, and a caption with a bar for display.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Shapes;

    internal class RadiobuttonNode : IEditorNode
    {
        public Geometry ToolboxGeometry
        {
            // Each read builds a new GeometryGroup, so callers never share one instance.
            get
            {
                var geometryGroup = new GeometryGroup();

                var rect = new RectangleGeometry();
                // Covers x 5 to 35 and y 5 to 25.
                rect.Rect = new Rect(5, 5, 30, 20);

                geometryGroup.Children.Add(rect);
                return geometryGroup;
            }
        }

        public Geometry DisplayGeometry
        {
            get
            {
                var geometryGroup = new GeometryGroup();

                var rect = new RectangleGeometry();
                rect.Rect = new Rect(140, 10, 100, 10);

                var path = new Path();
                path.StrokeThickness = 1;
                path.Data = rect;

                // The caption becomes outline geometry anchored at (5,5), so it can sit in the
                // same group as the bar at x 140.
                Geometry text = new FormattedText("Text to display", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Tahoma"), 12, Brushes.Yellow, 1.0).BuildGeometry(new Point(5, 5));
                geometryGroup.Children.Add(text);

                geometryGroup.Children.Add(rect);
                return geometryGroup;
            }
        }

        public string DataTemplateKey => "RadioControl";
    }
}
