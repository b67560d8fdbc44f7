/*
 * Textbox node with no toolbox icon: ToolboxGeometry returns null, so callers must handle a
 * missing geometry. It selects the TextboxControl template.
 */
using System.Windows;
using System.Windows.Media;

namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
	class TextboxNode : IEditorNode
	{

		public Geometry ToolboxGeometry
		{
			get { return null; }
		}

		public string PropertyName
		{
			get { throw new System.NotImplementedException(); }
		}

		public string DataTemplateKey
		{
			get { return "TextboxControl"; }
		}
	}
}
