/*
 * Supplies the checkbox item for the layout editor: a toolbox icon and the data template key
 * "CheckboxControl".
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
    using System.Windows;
    using System.Windows.Media;

    internal class CheckboxNode : IEditorNode
    {
        public Geometry ToolboxGeometry
        {
            get
            {
                var geometryGroup = new GeometryGroup();

                var rect = new RectangleGeometry();
                // Each read builds a fresh group holding one rectangle from (5,5), 30 wide and 20
                // high.
                rect.Rect = new Rect(5, 5, 30, 20);

                geometryGroup.Children.Add(rect);
                return geometryGroup;
            }
        }

        public string DataTemplateKey => "CheckboxControl";
    }
}
