/*
 * Supplies the textbox item with template key "TextboxControl" and no toolbox geometry, returning
 * null.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
    using System.Windows.Media;

    internal class TextboxNode : IEditorNode
    {
        public Geometry ToolboxGeometry => null;

        public string DataTemplateKey => "TextboxControl";
    }
}
