/*
 * Handles drag-and-drop of toolbox items onto a diagram: dragging shows a highlight with a copy
 * effect, and a drop adds a new node to the target diagram and passes it to the owning editor.
 */
using System.Windows;
using Infragistics.Controls.Charts;
using GongSolutions.Wpf.DragDrop;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    public class DropHnd : IDropTarget
    {
        /// <summary>
        /// Set per instance: each DropHnd forwards drops to the editor it was created for.
        /// </summary>
        private GuiEditor _instance;

        public DropHnd(GuiEditor instance)
        {
            _instance = instance;
        }

        public void DragOver(DropInfo dropInfo)
        {
            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
            dropInfo.Effects = DragDropEffects.Copy;
        }

        public void Drop(DropInfo dropInfo)
        {
            XamDiagram diagram = (XamDiagram)dropInfo.VisualTarget;
            DiagramToolboxItem toolboxItem = dropInfo.Data as DiagramToolboxItem;
            // Drops carrying any other kind of data are ignored, so nothing is added.
            if (toolboxItem == null)
            {
                return;
            }

            // A fresh node copies only the item's content and tag.
            DiagramNode zz = new DiagramNode();
            zz.Content = toolboxItem.Item.Content;
            zz.Tag = toolboxItem.Item.Tag;

            diagram.Items.Add(zz);
            _instance.addItem(diagram, zz, false);
        }
    }
}
