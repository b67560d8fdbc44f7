/*
 * Date picker node for the layout editor. Each read of its toolbox icon builds a new 30 by 20
 * rectangle at offset (5,5). It selects the ComboBoxControl data template.
 */
using System.Windows;
using System.Windows.Media;

namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
	class DatePickerNode : IEditorNode
	{
		public Geometry ToolboxGeometry
		{
			get
			{
				GeometryGroup group = new GeometryGroup();

				RectangleGeometry rectgeometry = new RectangleGeometry();
				rectgeometry.Rect = new Rect(5, 5, 30, 20);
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
			get { return "ComboBoxControl"; }
		}
	}
}
