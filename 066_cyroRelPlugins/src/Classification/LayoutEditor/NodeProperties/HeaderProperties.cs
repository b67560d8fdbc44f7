/*
 * Lets the header text be edited as a property that reads and writes the wrapped diagram node's
 * Content directly.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties
{
    using System.ComponentModel;
    using Infragistics.Controls.Charts;

    internal class HeaderProperties : NodeProperties
    {
        private readonly DiagramNode _node;

        public HeaderProperties(DiagramNode node)
            : base(node)
        {
            _node = node;
        }

        [Category("Header properties")]
        [DisplayName("Header")]
        [Description("Header text")]
        [DefaultValue("")]
        public string Headertext
        {
            // Content goes through ToString, so a null Content makes the getter throw.
            get => _node.Content.ToString();
            set => _node.Content = value;
        }
    }
}
