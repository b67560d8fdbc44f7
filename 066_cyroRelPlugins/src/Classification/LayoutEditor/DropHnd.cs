/*
 * Handles drops for the drag-and-drop library. A drop copies the dragged toolbox item's content
 * and tag into a new node, adds it to the target diagram and registers it through the editor.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor
{
  using GongSolutions.Wpf.DragDrop;
  using Infragistics.Controls.Charts;
  using System.Windows;

  public class DropHnd : IDropTarget
  {
    private static GuiEditor _instance;

    /// <summary>
    /// Only the first constructed handler stores its editor; later ones keep using that first
    /// editor.
    /// </summary>
    public DropHnd(GuiEditor instance)
    {
      if (_instance == null)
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
      XamDiagram xamDiagram = (XamDiagram)dropInfo.VisualTarget;
      DiagramToolboxItem diagramToolboxItem = (DiagramToolboxItem)dropInfo.Data;
      DiagramNode node = new DiagramNode();
      node.Content = diagramToolboxItem.Item.Content;
      node.Tag = diagramToolboxItem.Item.Tag;
      xamDiagram.Items.Add(node);
      
      _instance.addItem(xamDiagram, node, false);
    }
  }
}
