/*
 * Draws the drop-insertion marker for drag and drop over an items control: a gray line along the
 * edge of the item container where the drop will insert, with a small filled triangle at each end.
 * The static constructor builds one pen and one triangle geometry, frozen and shared by every
 * instance. OnRender reads the DropInfo held by the base adorner to place the line, and
 * DrawTriangle moves and turns the shared triangle onto each end.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
  public class DropTargetInsertionAdorner : DropTargetAdorner
  {
    static DropTargetInsertionAdorner()
    {
      m_Pen = new Pen(Brushes.Gray, 2);
      m_Pen.Freeze();
      var l1 = new LineSegment(new Point(0, -3), false);
      l1.Freeze();
      var l2 = new LineSegment(new Point(0, +3), false);
      l2.Freeze();
      // The figure runs from (3,0) to (0,-3) to (0,3), so the triangle points along +X; its
      // segments are not stroked and it is only filled with the pen's brush.
      var f = new PathFigure {StartPoint = new Point(3, 0)};
      f.Segments.Add(l1);
      f.Segments.Add(l2);
      f.Freeze();
      m_Triangle = new PathGeometry();
      m_Triangle.Figures.Add(f);
      m_Triangle.Freeze();
    }

    public DropTargetInsertionAdorner(UIElement adornedElement)
      : base(adornedElement)
    {
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      if (DropInfo.VisualTarget is ItemsControl ic)
      {
        // When the pointer is over an item, the items control that owns that item's container is
        // used, so nested items controls resolve to the inner one.
        var ic2 = DropInfo.VisualTargetItem != null
          ? ItemsControl.ItemsControlFromItemContainer(DropInfo.VisualTargetItem)
          : ic;

        // Inserting after the last item gives an index equal to the count, which has no container;
        // the index is clamped to the last item and the line is moved to its far edge below (3
        // items, InsertIndex 3 gives index 2, then the line is shifted one item height down).
        var index = System.Math.Min(DropInfo.InsertIndex, ic2.Items.Count - 1);
        if (ic2.ItemContainerGenerator.ContainerFromIndex(index) is UIElement element)
        {
          var rect = new Rect(element.TranslatePoint(new Point(), AdornedElement), element.RenderSize);
          Point corner1, corner2;
          double rotate = 0;
          if (DropInfo.VisualTargetOrientation == Orientation.Vertical)
          {
            if (DropInfo.InsertIndex == ic2.Items.Count)
              rect.Y += element.RenderSize.Height;
            corner1 = new Point(rect.X, rect.Y);
            corner2 = new Point(rect.Right, rect.Y);
          }
          else
          {
            if (DropInfo.InsertIndex == ic2.Items.Count)
              rect.X += element.RenderSize.Width;
            corner1 = new Point(rect.X, rect.Y);
            corner2 = new Point(rect.X, rect.Bottom);
            // In a horizontal layout the line is vertical, so the triangles are turned 90 degrees
            // to point down from the top end and up from the bottom end.
            rotate = 90;
          }
          drawingContext.DrawLine(m_Pen, corner1, corner2);
          DrawTriangle(drawingContext, corner1, rotate);
          DrawTriangle(drawingContext, corner2, 180 + rotate);
        }
      }
    }

    private static void DrawTriangle(DrawingContext drawingContext, Point origin,
                                     double rotation)
    {
      // The translate is pushed before the rotate, so the triangle turns about the line end rather
      // than about the adorner's origin; the two Pops undo both in reverse order.
      drawingContext.PushTransform(new TranslateTransform(origin.X, origin.Y));
      drawingContext.PushTransform(new RotateTransform(rotation));
      drawingContext.DrawGeometry(m_Pen.Brush, null, m_Triangle);
      drawingContext.Pop();
      drawingContext.Pop();
    }

    private static Pen m_Pen;
    private static PathGeometry m_Triangle;
  }
}
