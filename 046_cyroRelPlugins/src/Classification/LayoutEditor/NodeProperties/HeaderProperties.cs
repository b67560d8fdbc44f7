/*
 * Property-grid wrapper that adds an editable Header entry to a node's common properties.
 */
using System.ComponentModel;
using System.Windows;
using Infragistics.Controls.Charts;

namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties
{
	class HeaderProperties : NodeProperties
	{
		private DiagramNode _node;
		[Category("Header properties"), DisplayName("Header"), System.ComponentModel.Description("Header text"), DefaultValue("")]
		public string Headertext
		{
			// The header text is the node's Content, so reading it needs a node with non-null
			// Content.
			get { return _node.Content.ToString(); }
			set { _node.Content = value; }
		}

		public HeaderProperties(DiagramNode node)
			: base(node)
		{
			_node = node;
		}
	}
}
