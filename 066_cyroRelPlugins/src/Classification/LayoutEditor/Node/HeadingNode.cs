/*
 * Supplies the heading item for the layout editor, whose toolbox icon is the outline of the text
 * "Abc" rather than a rectangle.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;

    internal class HeadingNode : IEditorNode
    {
        public Geometry ToolboxGeometry
        {
            get
            {
                var geometryGroup = new GeometryGroup();

                // BuildGeometry keeps only the glyph outlines from (5,5), and the yellow brush is
                // not carried into the geometry.
                Geometry text = new FormattedText("Abc", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Tahoma"), 12, Brushes.Yellow, 1.0).BuildGeometry(new Point(5, 5));

                geometryGroup.Children.Add(text);
                return geometryGroup;
            }
        }

        public string DataTemplateKey => "HeadingControl";
    }
}
