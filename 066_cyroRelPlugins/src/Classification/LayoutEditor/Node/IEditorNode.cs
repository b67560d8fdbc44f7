/*
 * Describes an editor node by its toolbox geometry, data template key and property name.
 */
using System.Windows.Media;

namespace cyroRel.Plugins.Classification.LayoutEditor.Node;

public interface IEditorNode
{
    Geometry ToolboxGeometry { get; }

    string DataTemplateKey { get; }

    string PropertyName { get; }
}
