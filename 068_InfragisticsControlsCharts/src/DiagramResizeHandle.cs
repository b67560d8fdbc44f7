/*
 * Corner handle that sits on one of the four corners of an item's bounds and starts a resize drag
 * through a ResizeDragController. The base constructor sets the corner and calls UpdatePosition
 * and ChangeCursor, so an EdgeType that is not a corner combination throws during construction. A
 * press records the mouse-down point and click offset and captures the mouse, and the base
 * mouse-move handler then releases capture and calls InitiateDrag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Controls.Charts.DraggingControllers;
using Infragistics.Controls.Charts.VisualData;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// A rectangular handle that can be used to change the size of the <see cref="DiagramShapeNode"/>.
    /// </summary>
    public class DiagramResizeHandle : DiagramResizeHandleBase
    {
        #region Constructor

        internal DiagramResizeHandle(DiagramItem handledElement, EdgeType handlePosition)
            : base(handledElement, handlePosition)
        {
            this.DefaultStyleKey = typeof(DiagramResizeHandle);
        }

        #endregion

        #region Overrides of HandlerBase

        protected override bool InitiateDrag(Point startPoint)
        {
            var editor = this.HandledElement.Diagram;
            if (editor != null)
            {
                // Unlike the connection handle, this passes the start point in the handle's own
                // coordinates. Control held at drag start is the first BeginDrag argument, and the
                // method returns false when the item has no diagram.
                var controller = new ResizeDragController(editor, this, startPoint);
                return editor.EditHelper.BeginDrag((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control, controller);
            }
            return false;
        }

        internal override void Reasign(DiagramItem element)
        {
            base.HandledElement = element;
            UpdatePosition();
        }

        /// <summary>
        /// Handles the MouseLeftButtonDown event to support drag operations.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Store origin
            MouseDownPoint = e.GetPosition(this);
            // ClickedOffset is the absolute distance of the press from the handle's center on each
            // axis. For example, with UniformHeight 8, a press at (1, 7) gives (3, 3).
            ClickedOffset = new Point(Math.Abs(MouseDownPoint.Value.X - UniformHeight / 2), Math.Abs(MouseDownPoint.Value.Y - UniformHeight / 2));


            // If capture fails, the stored point is cleared, so the base mouse-move handler will
            // not start a drag.
            if (!this.CaptureMouse())
                MouseDownPoint = null;
            e.Handled = true;
            // Because e is already marked handled, the base override skips its own storing and
            // capture logic.
            base.OnMouseLeftButtonDown(e);
        }

        internal override void UpdatePosition()
        {
            Rect localBounds = HandledElement.Bounds;
            Point newTopLeft = new Point();
            switch (HandlePosition)
            {

                // Each corner maps to a point of the world-space bounds. For example, bounds (10,
                // 20, 100, 50) with Bottom|Right give (110, 70).
                case EdgeType.Top | EdgeType.Left:
                    newTopLeft.X = localBounds.X;
                    newTopLeft.Y = localBounds.Y;
                    break;
                case EdgeType.Top | EdgeType.Right:
                    newTopLeft.X = localBounds.Right;
                    newTopLeft.Y = localBounds.Y;
                    break;
                case EdgeType.Bottom | EdgeType.Left:
                    newTopLeft.X = localBounds.X;
                    newTopLeft.Y = localBounds.Bottom;
                    break;
                case EdgeType.Bottom | EdgeType.Right:
                    newTopLeft.X = localBounds.Right;
                    newTopLeft.Y = localBounds.Bottom;
                    break;
                default:
                    throw new InvalidOperationException("ResizeHandle's position cannot accept a value of: " + HandlePosition.ToString());
            }

            newTopLeft = HandledElement.Diagram.WorldToViewport(newTopLeft);

            // The point is shifted by half the handle size to center the handle on the corner. A
            // corner mapped to (110, 70) with UniformHeight 8 gives Left 106, Top 66.
            newTopLeft = new Point(newTopLeft.X - UniformHeight / 2, newTopLeft.Y - UniformHeight / 2);

            Canvas.SetLeft(this, newTopLeft.X);
            Canvas.SetTop(this, newTopLeft.Y);

        }

        internal override void ChangeCursor()
        {
            Cursor currentCursor = null;
            // These are exact zero comparisons. Zero width with some height gives a
            // horizontal-only cursor, and zero height with some width gives a vertical-only one.
            // Otherwise, including when both are zero, the cursor follows the corner's diagonal,
            // and a non-corner position leaves it null.
            if (HandledElement.Width.Equals(0) &&
                !HandledElement.Height.Equals(0))

                currentCursor = Cursors.SizeWE;
            else if (HandledElement.Height.Equals(0) &&
                !HandledElement.Width.Equals(0))

                currentCursor = Cursors.SizeNS;
            else
                switch (HandlePosition)
                {
                    case EdgeType.Top | EdgeType.Left:
                    case EdgeType.Bottom | EdgeType.Right:
                        currentCursor = Cursors.SizeNWSE;
                        break;
                    case EdgeType.Bottom | EdgeType.Left:
                    case EdgeType.Top | EdgeType.Right:
                        currentCursor = Cursors.SizeNESW;
                        break;
                }
            this.Cursor = currentCursor;
        }
        
        internal override DiagramHandleVisualData ExportVisualData()
        {
            VisualData.DiagramCornerResizeHandleVisualData exportData = new VisualData.DiagramCornerResizeHandleVisualData()
            {
                X = Canvas.GetLeft(this),
                Y = Canvas.GetTop(this),
                Width = this.ActualWidth,
                Height = this.ActualHeight
            };
            PrimitiveAppearanceData appearanceData = new PrimitiveAppearanceData();
            appearanceData.Fill = AppearanceHelper.FromBrush(base.Background);
            appearanceData.FillExtended = AppearanceHelper.FromBrushExtended(base.Background);
            appearanceData.Stroke = AppearanceHelper.FromBrush(base.BorderBrush);
            appearanceData.StrokeExtended = AppearanceHelper.FromBrushExtended(base.BorderBrush);
            appearanceData.StrokeThickness = base.BorderThickness.Left;
            // This export also records z-index, visibility (only Visible counts as visible) and
            // opacity.
            appearanceData.CanvaZIndex = Panel.GetZIndex(this);
            appearanceData.IsVisible = this.Visibility == System.Windows.Visibility.Visible ? true : false;
            appearanceData.Opacity = this.Opacity;

            exportData.Appearance = appearanceData;
            return exportData;
        }
        
        internal override DiagramResizeHandleBase Clone()
        {
            // The constructor positions the copy and sets its cursor before the shared base
            // properties, including the rendered size, are copied over.
            var handle = new DiagramResizeHandle(this.HandledElement, this.HandlePosition);
            CloneDiagramResizeHandleBasePropetries(this, handle);
            
            return handle;
        }
        #endregion

    }
}
