using System.Collections.Generic;

namespace Infragistics.Controls.Charts
{
    internal class TreeLayoutNodeInfo
    {
        public TreeLayoutNodeInfo(DiagramNode node)
        {
            // Children are the end nodes of outgoing connections, skipping connections with no end
            // node, captured when the info is created.
            this.Children = new List<DiagramNode>(node.OutgoingConnections.SelectWhere(c => c.EndNode, c => c.EndNode != null));
        }

        public List<DiagramNode> Children { get; private set; }
        /// <summary>
        /// Starts at zero. Orthogonal measuring adds into it, so each pass needs fresh infos.
        /// </summary>
        public double TotalSubtreeWidth { get; set; }
        public double TotalSubtreeHeight { get; set; }
        public bool IsArranged { get; set; }

        /// <summary>
        /// Set to true in the event that more than one node with no predecessors occurs in the diagram's nodes collection.
        /// </summary>
        public bool IsFake { get; set; }
    }
}
