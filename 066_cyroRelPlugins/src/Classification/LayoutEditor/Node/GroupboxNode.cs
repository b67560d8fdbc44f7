/*
 * Supplies the groupbox item for the layout editor: a toolbox icon and the template key
 * "GroupboxControl".
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
    using System.Windows;
    using System.Windows.Media;

    internal class GroupboxNode : IEditorNode
    {
        public Geometry ToolboxGeometry
        {
            get
            {
                var geometryGroup = new GeometryGroup();

                var rect = new RectangleGeometry();
                // Unlike the 30 by 20 icons at (5,5), this is a 20 by 20 square at the origin.
                rect.Rect = new Rect(0, 0, 20, 20);

                geometryGroup.Children.Add(rect);
                return geometryGroup;
            }
        }

        public string DataTemplateKey => "GroupboxControl";
    }
}
