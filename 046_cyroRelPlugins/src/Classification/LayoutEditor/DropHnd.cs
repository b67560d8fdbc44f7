using GongSolutions.Wpf.DragDrop;
using Infragistics.Controls.Charts;
using System.Windows;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
		// Original drop-handler was static.
		public class DropHnd : IDropTarget
		{
			/// <summary>
			/// Set per instance, so each DropHnd forwards drops to the GuiEditor passed
			/// in.
			/// </summary>
			private GuiEditor _instance;

			/// <summary>
			/// Ctor stores the owning editor.
			/// </summary>
			public DropHnd(GuiEditor instance)
			{
				{
					_instance = instance;
				}
			}

			public void DragOver(DropInfo dropInfo)
			{
				dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
				dropInfo.Effects = DragDropEffects.Move;
			}

			public void Drop(DropInfo dropInfo)
			{
				// The target must be a XamDiagram and the data a toolbox item. Content and Tag are
				// copied so addItem can find the template.
				XamDiagram xam = (XamDiagram)dropInfo.VisualTarget;
				DiagramToolboxItem data = dropInfo.Data as DiagramToolboxItem;
				if (data == null)
				{
					return;
				}

				DiagramNode node = new DiagramNode();
				node.Content = data.Item.Content;
				node.Tag = data.Item.Tag;
				xam.Items.Add(node);

				_instance.addItem(xam, node, false);
			}
		}
}
