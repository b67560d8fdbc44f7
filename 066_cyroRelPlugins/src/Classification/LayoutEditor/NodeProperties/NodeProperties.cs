/*
 * Base wrapper around a diagram node, giving an editable width plus read-only location and size
 * taken from the node.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties
{
    using System.ComponentModel;
    using System.Windows;
    using Infragistics.Controls.Charts;

    public class NodeProperties
    {
        public static string WidthKey = "Width";
        private readonly DiagramNode _node;
        private double _width;

        public NodeProperties(DiagramNode node)
        {
            _node = node;
        }

        public int WidthDefault;

        [Category("Node properties")]
        [DisplayName("Width")]
        [Description("Width of the node")]
        [DefaultValue("0")]
        public double Width
        {
            get => _width;
            set => _width = value;
        }

        [Browsable(false)]
        public DiagramNode Node => _node;

        /// <summary>
        /// Without a node, Location and Size fall back to zero values instead of throwing.
        /// </summary>
        public Point Location => _node != null ? _node.Position : new Point(0, 0);

        public Size Size => _node != null ? new Size(_node.Width, _node.Height) : new Size(0, 0);
    }
}
