/*
 * Wraps a diagram node with a nesting depth and a display string. The string is three spaces per
 * depth level followed by the node's content text, or "empty" when the node or its content is
 * null; for example, depth 2 gives six spaces before the text.
 */
using Infragistics.Controls.Charts;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    public class NodeVisual
    {
        private string toDisplay;

        DiagramNode _node;
        int _depth;

        public NodeVisual(DiagramNode node, int depth)
        {
            string conv = "empty";
            if (node != null && node.Content != null)
            {
                conv = node.Content.ToString();
            }

            toDisplay = new string(' ', depth * 3) + conv;
            _node = node;
            _depth = depth;
        }

        public DiagramNode Node
        {
            get
            {
                return _node;
            }
        }

        public int Depth
        {
            get
            {
                return _depth;
            }
            set
            {
                _depth = value;
            }
        }

        /// <summary>
        /// The text is fixed at construction, so setting Depth afterwards doesn't change what this
        /// returns.
        /// </summary>
        public override string ToString()
        {
            return toDisplay;
        }
    }
}
