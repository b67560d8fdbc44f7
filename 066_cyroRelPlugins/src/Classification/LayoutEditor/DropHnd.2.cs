/*
 * Turns toolbox items dropped on a diagram into new diagram nodes. DragOver highlights the target
 * and offers a copy. Drop builds a fresh node from the toolbox item's content and tag, adds it to
 * the diagram, and hands it to the shared editor.
 */
using System.Windows;
using Infragistics.Controls.Charts;
using GongSolutions.Wpf.DragDrop;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    public class DropHnd : IDropTarget
    {
        private static GuiEditor _instance;

        public DropHnd(GuiEditor instance)
        {
            // The editor is static, so only the first instance's editor is kept and every later
            // handler reports to it.
            if (_instance == null)
            {
                _instance = instance;
            }
        }

        public void DragOver(DropInfo dropInfo)
        {
            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
            dropInfo.Effects = DragDropEffects.Copy;
        }

        public void Drop(DropInfo dropInfo)
        {
            // Both casts throw if the drop did not land on a diagram or did not carry a toolbox
            // item.
            XamDiagram diagram = (XamDiagram)dropInfo.VisualTarget;
            DiagramToolboxItem toolboxItem = (DiagramToolboxItem)dropInfo.Data;

            DiagramNode zz = new DiagramNode();
            zz.Content = toolboxItem.Item.Content;
            zz.Tag = toolboxItem.Item.Tag;

            diagram.Items.Add(zz);
            _instance.addItem(diagram, zz, false);
        }
    }
}
