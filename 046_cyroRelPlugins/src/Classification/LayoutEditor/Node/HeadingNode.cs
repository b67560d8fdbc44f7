/*
 * Heading node for the layout editor whose toolbox icon is the text "Abc" turned into outline
 * geometry, rebuilt on every read. It selects the HeadingControl data template.
 */
using System.Windows;
using System.Windows.Media;

namespace cyroRel.Plugins.Classification.LayoutEditor.Node
{
	class HeadingNode : IEditorNode
	{
		public Geometry ToolboxGeometry
		{
			get
			{
				GeometryGroup group = new GeometryGroup();

				FormattedText text = new FormattedText(
					"Abc", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
					new Typeface("Tahoma"), 12, System.Windows.Media.Brushes.Yellow, 1);

				// BuildGeometry keeps only the glyph outlines starting at (5,5), so the Tahoma 12
				// font and the current culture shape the icon but the brush does not.
				Geometry toolbox = text.BuildGeometry(new System.Windows.Point(5, 5));
				group.Children.Add(toolbox);

				return group;
			}
		}

		public string PropertyName
		{
			get { throw new System.NotImplementedException(); }
		}

		public string DataTemplateKey
		{
			get { return "HeadingControl"; }
		}
	}
}
