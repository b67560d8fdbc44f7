/*
 * Accepts drops of toolbox items onto a diagram for the GuiEditor it was created with. Any drag
 * over the target shows a highlight and a move effect. A dropped DiagramToolboxItem becomes a new
 * DiagramNode with the item's content and tag; the node is added to the diagram and then passed to
 * the editor's addItem.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor
{
  using GongSolutions.Wpf.DragDrop;
  using Infragistics.Controls.Charts;
  using System.Windows;

  public class DropHnd : IDropTarget
  {
    /// <summary>
    /// Set per instance: each handler forwards drops to the editor it was created for.
    /// </summary>
    private GuiEditor _instance;

    public DropHnd(GuiEditor instance)
    {
      _instance = instance;
    }

    public void DragOver(DropInfo dropInfo)
    {
      dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
      dropInfo.Effects = DragDropEffects.Move;
    }

    public void Drop(DropInfo dropInfo)
    {
      XamDiagram xamDiagram = (XamDiagram)dropInfo.VisualTarget;
      DiagramToolboxItem diagramToolboxItem = dropInfo.Data as DiagramToolboxItem;
      // Drops whose data is not a toolbox item leave the diagram unchanged.
      if (diagramToolboxItem == null)
      {
        return;
      }
      DiagramNode node = new DiagramNode();
      node.Content = diagramToolboxItem.Item.Content;
      node.Tag = diagramToolboxItem.Item.Tag;
      xamDiagram.Items.Add(node);
      
      _instance.addItem(xamDiagram, node, false);
    }
  }
}
