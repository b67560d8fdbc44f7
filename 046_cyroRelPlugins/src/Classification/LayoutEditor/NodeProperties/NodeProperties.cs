/*
 * Base property-grid wrapper for a diagram node. It reports the node's position and size, falling
 * back to zero when no node was given. Width is kept separately from the node.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Infragistics.Controls.Charts;

namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties
{
	public class NodeProperties
	{
		private DiagramNode _node;
		private Double _width;
		public static string WidthKey = "Width";
		public int WidthDefault;

		[Category("Node properties"), DisplayName("Width"), System.ComponentModel.Description("Width of the node"), DefaultValue("0")]
		public double Width
		{
			get { return _width; }
			// Width lives only in this object, so setting it leaves the node's own width
			// unchanged.
			set { _width = value; }
		}

		[Browsable(false)]
		public DiagramNode Node
		{
			get { return _node; }
		}

		public Point Location
		{
			get	{ return _node != null ? _node.Position : new Point(0, 0); }
		}

		public Size Size
		{
			get { return _node != null ? new Size(_node.Width, _node.Height) : new Size(0, 0); }
		}

		public NodeProperties(DiagramNode node)
		{
			_node = node;
		}
	}
}
