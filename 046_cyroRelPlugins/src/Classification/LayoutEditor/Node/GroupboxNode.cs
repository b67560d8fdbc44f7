/*
 * Group box node for the layout editor. Each read of its toolbox icon builds a new 20 by 20 square
 * at the origin (0,0). It selects the GroupboxControl data template.
 */
using System.Windows;
using System.Windows.Media;

namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
	class GroupboxNode : IEditorNode
	{

		public Geometry ToolboxGeometry
		{
			get
			{
				GeometryGroup group = new GeometryGroup();

				RectangleGeometry rectgeometry = new RectangleGeometry();
				rectgeometry.Rect = new Rect(0, 0, 20, 20);
				group.Children.Add(rectgeometry);

				return group;
			}
		}

		public string PropertyName
		{
			get { throw new System.NotImplementedException(); }
		}

		public string DataTemplateKey
		{
			get { return "GroupboxControl"; }
		}
	}
}
