/*
 * Draws and maintains the selection chrome for diagram items on a Canvas layer. A resizable item
 * gets a selection rectangle, four edge lines and four corner handles. A resizable connection gets
 * start and end handles. Anything else gets only a rectangle around its bounds. The handle lists
 * and the selection rectangle are attached to the item through attached properties so other code
 * can find them later. The layer's first child is kept as the rectangle: RemoveAllHandles strips
 * every later child but only hides that one, and PositionHandles and AddBoundingRectangle resize
 * it in place.
 */
using Infragistics.Controls.Charts.Primitives;
using Infragistics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace Infragistics.Controls.Charts
{
    internal static class HandlesManager
    {
        /// <summary>
        /// Holds the list of corner handles made for an item; it stays null until
        /// AddCornerResizeHandles sets it.
        /// </summary>
        public static readonly DependencyProperty HandlesProperty = DependencyProperty.RegisterAttached(
            "Handles",
            typeof(List<DiagramResizeHandle>),
            typeof(HandlesManager),
            new PropertyMetadata(null));

        /// <summary>
        /// Holds the four edge lines of an item, stored in left, bottom, right, top order.
        /// </summary>
        public static readonly DependencyProperty HandleLinesProperty = DependencyProperty.RegisterAttached(
            "HandleLines",
            typeof(List<DiagramResizeHandleLine>),
            typeof(HandlesManager),
            new PropertyMetadata(null));

        /// <summary>
        /// Points an item at the view's shared selection rectangle once AddResizingRectangle has
        /// placed it around that item.
        /// </summary>
        public static readonly DependencyProperty ResizeRectangleProperty = DependencyProperty.RegisterAttached(
            "ResizeRectangle",
            typeof(Rectangle),
            typeof(HandlesManager),
            new PropertyMetadata(null));

        /// <summary>
        /// Margin passed to Inflate around the combined viewport bounds of a group of items in
        /// CalculateItemsBounds.
        /// </summary>
        private static double MULTIPLE_ITEMS_OFFSET_THICKNESS = 5;
        /// <summary>
        /// Amount by which a non-resizable rectangular node's viewport bounds grow on each side, so
        /// the outline sits just outside the shape.
        /// </summary>
        private static double SELECTION_RECTANGLE_PADDING = 1;

        #region Attached Properties

        public static List<DiagramResizeHandle> GetHandles(DependencyObject obj)
        {
            return (List<DiagramResizeHandle>)obj.GetValue(HandlesProperty);
        }

        public static void SetHandles(DependencyObject obj, List<DiagramResizeHandle> value)
        {
            obj.SetValue(HandlesProperty, value);
        }

        public static List<DiagramResizeHandleLine> GetHandleLines(DependencyObject obj)
        {
            return (List<DiagramResizeHandleLine>)obj.GetValue(HandleLinesProperty);
        }

        public static void SetHandleLines(DependencyObject obj, List<DiagramResizeHandleLine> value)
        {
            obj.SetValue(HandleLinesProperty, value);
        }

        public static Rectangle GetResizeRectangle(DependencyObject obj)
        {
            return (Rectangle)obj.GetValue(ResizeRectangleProperty);
        }

        public static void SetResizeRectangle(DependencyObject obj, Rectangle value)
        {
            obj.SetValue(ResizeRectangleProperty, value);
        }

        #endregion Attached Properties

        #region Methods
        #region Internal
        /// <summary>
        /// Places the selection rectangle first, then adds lines before corner handles. With equal
        /// ZIndex a Canvas draws later children on top, so the corners render over the lines. A
        /// non-resizable item gets only the rectangle, and a null element is ignored.
        /// </summary>
        internal static void AddResizeHandles(DiagramItem element, Canvas handlesLayer)
        {
            if (element == null)
                return;


            AddResizingRectangle(element);
            if (element.AllowResizeResolved)
            {
                AddResizeHandleLines(element, handlesLayer);
                AddCornerResizeHandles(element, handlesLayer);
            }

        }
        /// <summary>
        /// A resizable connection gets one handle per end point and no rectangle. Otherwise the
        /// connection is outlined like a one-item group through AddBoundingRectangle.
        /// </summary>
        internal static void AddConnectionResizeHandles(DiagramItem element, Canvas handlesLayer)
        {
            if (element == null)
                return;


            if (element.AllowResizeResolved)
            {
                DiagramConnectionHandle startHandle = new DiagramConnectionHandle(element, DiagramConnectionHandleType.Start);
                DiagramConnectionHandle endHandle = new DiagramConnectionHandle(element, DiagramConnectionHandleType.End);
                handlesLayer.Children.Add(startHandle);
                handlesLayer.Children.Add(endHandle);
            }
            else
            {
                AddBoundingRectangle(new List<DiagramItem>() { element }, handlesLayer);
            }
        }

        internal static void RemoveAllHandles(Canvas handlesLayer)
        {
            if (handlesLayer != null)
            {
                UIElementCollection handles = handlesLayer.Children;

                //element [0] is the resizeRectangle - in that case we don't want to remove it.
                int i = 1;
                // Removing at index 1 shifts the next child down, so i never changes and the loop
                // ends when only child 0 remains. Each removed child has its own Handles value
                // cleared first.
                while (handles.Count > 1)
                {
                    SetHandles(handles[i], null);
                    handles.RemoveAt(i);
                }
                // The kept child is hidden rather than removed so later calls can reuse it.
                Rectangle rect = handles[0] as Rectangle;
                if (rect != null)
                    rect.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Snaps every child of the layer onto element. Rectangles take the element's actual size
        /// and its Canvas position, and handles rebind through Reasign. Any other kind of child
        /// raises ArgumentException, so the layer must hold only these two kinds.
        /// </summary>
        internal static void ReasignHandles(DiagramItem element, Canvas handlesLayer)
        {
            foreach (object handle in handlesLayer.Children)
            {
                if (handle is Rectangle)
                {
                    (handle as Rectangle).Width = element.ActualWidth;
                    (handle as Rectangle).Height = element.ActualHeight;
                    Canvas.SetLeft(handle as Rectangle, Canvas.GetLeft(element));
                    Canvas.SetTop(handle as Rectangle, Canvas.GetTop(element));
                }
                else if (handle is DiagramResizeHandleBase)
                {
                    (handle as DiagramResizeHandleBase).Reasign(element);
                }
                else
                {
                    throw new ArgumentException("Can't reasign handles to such object!");
                }
            }
        }

        /// <summary>
        /// Moves the selection rectangle to the item's current viewport bounds through
        /// AddResizingRectangle. It then asks each handle to recompute its own position and leaves
        /// other children as they are.
        /// </summary>
        internal static void MoveHandles(DiagramItem item, Canvas handlesLayer)
        {
            if (handlesLayer != null)
            {
                AddResizingRectangle(item);

                foreach (var handle in handlesLayer.Children)
                {
                    DiagramResizeHandleBase resizeHandle = handle as DiagramResizeHandleBase;
                    if (resizeHandle != null)
                        resizeHandle.UpdatePosition();
                }
            }
        }
        /// <summary>
        /// Sizes the layer's first child to the combined bounds of items, and leaves it untouched
        /// when those bounds are Rect.Empty. Child 0 is cast with as, so it has to be the
        /// Rectangle.
        /// </summary>
        internal static void PositionHandles(List<DiagramItem> items, Canvas handlesLayer)
        {
            //We use it to construct the bounding rectangle for the node.
            if (handlesLayer != null)
            {
                Rect bounds = CalculateItemsBounds(items);
                if (bounds != Rect.Empty)
                {
                    Rectangle resizeRectangle = handlesLayer.Children[0] as Rectangle;
                    resizeRectangle.Width = bounds.Width;
                    resizeRectangle.Height = bounds.Height;
                    Canvas.SetTop(resizeRectangle, bounds.Y);
                    Canvas.SetLeft(resizeRectangle, bounds.X);
                }
            }
        }
        #endregion Internal
        #region Private

        /// <summary>
        /// The four handles are added bottom-right, bottom-left, top-right, top-left, so top-left
        /// is drawn topmost. The list attached to the item keeps that same order. Each handle is
        /// given the two edges it moves, combined as EdgeType flags.
        /// </summary>
        private static void AddCornerResizeHandles(DiagramItem element, Canvas handlesLayer)
        {

            DiagramResizeHandle handleTopLeft = new DiagramResizeHandle(element, EdgeType.Top | EdgeType.Left);
            DiagramResizeHandle handleTopRight = new DiagramResizeHandle(element, EdgeType.Top | EdgeType.Right);
            DiagramResizeHandle handleBottomLeft = new DiagramResizeHandle(element, EdgeType.Left | EdgeType.Bottom);
            DiagramResizeHandle handleBottomRight = new DiagramResizeHandle(element, EdgeType.Bottom | EdgeType.Right);

            handlesLayer.Children.Add(handleBottomRight);
            handlesLayer.Children.Add(handleBottomLeft);
            handlesLayer.Children.Add(handleTopRight);
            handlesLayer.Children.Add(handleTopLeft);

            List<DiagramResizeHandle> handles = new List<DiagramResizeHandle>() { handleBottomRight, handleBottomLeft, handleTopRight, handleTopLeft };
            SetHandles(element, handles);
        }

        /// <summary>
        /// Adds one line per edge. They go into the layer in bottom, left, right, top order, while
        /// the list attached to the item is in left, bottom, right, top order.
        /// </summary>
        private static void AddResizeHandleLines(DiagramItem element, Canvas handlesLayer)
        {
            DiagramResizeHandleLine topLine = new DiagramResizeHandleLine(element, EdgeType.Top);
            DiagramResizeHandleLine rightLine = new DiagramResizeHandleLine(element, EdgeType.Right);
            DiagramResizeHandleLine bottomLine = new DiagramResizeHandleLine(element, EdgeType.Bottom);
            DiagramResizeHandleLine leftLine = new DiagramResizeHandleLine(element, EdgeType.Left);

            handlesLayer.Children.Add(bottomLine);
            handlesLayer.Children.Add(leftLine);
            handlesLayer.Children.Add(rightLine);
            handlesLayer.Children.Add(topLine);

            List<DiagramResizeHandleLine> handleLines = new List<DiagramResizeHandleLine>() { leftLine, bottomLine, rightLine, topLine };
            SetHandleLines(element, handleLines);
        }

        /// <summary>
        /// Uses the view's single SelectionRectangle rather than a child of a given layer. The
        /// item's world bounds are converted into viewport coordinates before any padding.
        /// </summary>
        internal static void AddResizingRectangle(DiagramItem element)
        {
            Rectangle selectionRectangle = element.Diagram.View.SelectionRectangle;
            Rect bounds = element.Diagram.WorldToViewport(element.Bounds);
            DiagramNode node = (element as DiagramNode);
            if ((node != null) && (node.ShapeType == DiagramShapeType.Rectangle && !node.AllowResizeResolved))
            {
                // Inflate with a Size changes the local Rect by that amount on each side. For
                // example, viewport bounds (10, 10, 100, 50) with padding 1 become (9, 9, 102,
                // 52).
                bounds.Inflate(new Size(SELECTION_RECTANGLE_PADDING, SELECTION_RECTANGLE_PADDING));
            }

            // Nothing is shown or attached when the converted bounds are Rect.Empty.
            if (bounds != Rect.Empty)
            {
                selectionRectangle.Width = bounds.Width;
                selectionRectangle.Height = bounds.Height;
                Canvas.SetLeft(selectionRectangle, bounds.X);
                Canvas.SetTop(selectionRectangle, bounds.Y);
                selectionRectangle.Visibility = Visibility.Visible;
                SetResizeRectangle(element, selectionRectangle);
            }
        }

        /// <summary>
        /// Moves only DiagramConnectionHandle children; every other child keeps its place.
        /// </summary>
        internal static void UpdateConnectionHandles(Canvas handlesLayer)
        {
            foreach (object handle in handlesLayer.Children)
            {
                DiagramConnectionHandle connHandle = handle as DiagramConnectionHandle;
                if (connHandle != null)
                    connHandle.UpdatePosition();
            }
        }

        /// <summary>
        /// elements must hold at least one item, since the view is reached through the first one.
        /// The rectangle is sized by PositionHandles and then made visible.
        /// </summary>
        internal static void AddBoundingRectangle(List<DiagramItem> elements, Canvas handlesLayer)
        {
            //We don't want resizing handles.
            //We use it to construct the bounding rectangle for the node.
            PositionHandles(elements, handlesLayer);
            elements[0].Diagram.View.SelectionRectangle.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Combines the items in world coordinates, then converts the result once to viewport
        /// coordinates and adds the margin.
        /// </summary>
        private static Rect CalculateItemsBounds(List<DiagramItem> elements)
        {
            // Calculate combined bounding box of selected objects.
            double minX = double.NaN;
            double minY = Double.NaN;
            double maxX = Double.NaN;
            double maxY = Double.NaN;

            // NaN marks a value not set yet, so the first item sets all four extremes. After that
            // the smallest left and top and the largest right and bottom are kept. For example,
            // items at (0, 0, 10, 10) and (20, 5, 10, 20) give min (0, 0) and max (30, 25), a 30
            // by 25 world rectangle.
            foreach (DiagramItem item in elements)
            {
                Rect objRect = item.Bounds;

                if (double.IsNaN(minX) || objRect.X < minX)
                {
                    minX = objRect.X;
                }

                if (double.IsNaN(minY) || objRect.Y < minY)
                {
                    minY = objRect.Y;
                }

                if (double.IsNaN(maxX) || (objRect.X + objRect.Width) > maxX)
                {
                    maxX = objRect.X + objRect.Width;
                }

                if (double.IsNaN(maxY) || (objRect.Y + objRect.Height) > maxY)
                {
                    maxY = objRect.Y + objRect.Height;
                }
            }
            // Constuct Rect from calculated coordinates.
            Rect bounds = new Rect(new Point(minX, minY), new Point(maxX, maxY));

            // The first item's diagram does the conversion, so all items are taken to belong to
            // the same diagram.
            bounds = elements[0].Diagram.WorldToViewport(bounds);
            // The margin is added only when the conversion does not return Rect.Empty.
            if (bounds != Rect.Empty)
            {
                bounds = bounds.Inflate(MULTIPLE_ITEMS_OFFSET_THICKNESS);
            }
            return bounds;
        }

        #endregion Private
        #endregion Methods
    }
}
