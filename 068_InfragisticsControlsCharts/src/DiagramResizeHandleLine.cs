/*
 * Side handle drawn as a thin bar along one edge of an item's bounds, which starts a resize drag
 * through a ResizeDragController. Unlike the corner handle, it sets both its position and its size
 * in UpdatePosition, so its length follows the edge and must be refreshed when the bounds or the
 * viewport change. Only the four single edge values are accepted.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Controls.Charts.DraggingControllers;
using Infragistics.Controls.Charts.VisualData;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Vertical or horizontal lines that can be used to change the width or the height of the <see cref="DiagramShapeNode"/>.
    /// </summary>
    [DebuggerDisplay("HandlePosition: {HandlePosition}")]
    public class DiagramResizeHandleLine : DiagramResizeHandleBase
    {
        #region Constructor

        internal DiagramResizeHandleLine(DiagramItem element, EdgeType handlePosition) : base(element, handlePosition)
        {
            this.DefaultStyleKey = typeof(DiagramResizeHandleLine);
        }

        internal override void Reasign(DiagramItem element)
        {
            // The cursor is not recomputed here, since it depends only on the edge, which stays
            // the same.
            base.HandledElement = element;
            UpdatePosition();
        }

        #endregion

        #region Overrides of HandlerBase

        protected override bool InitiateDrag(Point startPoint)
        {
            var editor = this.HandledElement.Diagram;

            if (editor != null)
            {
                ResizeDragController controller = new ResizeDragController(editor, this, startPoint);
                // The start point stays in the handle's own coordinates. Control held at drag
                // start is the first BeginDrag argument, and the method returns false when the
                // item has no diagram.
                return editor.EditHelper.BeginDrag((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control, controller);
            }
            return false;
        }
        internal override void UpdatePosition()
        {
            // Nothing is placed until the item has been measured. A handle created before layout
            // therefore gets no position or size and does not validate its edge until a later
            // call.
            if (this.HandledElement == null || !this.HandledElement.IsMeasureValid)
                return;
            // The whole bounds rectangle is converted, so the bar's length below is in viewport
            // units.
            Rect localBounds = this.HandledElement.Diagram.WorldToViewport(this.HandledElement.Bounds);

            Point newTopLeft = new Point();
            switch (HandlePosition)
            {

                case EdgeType.Left://vertical
                    // Vertical bars center their thickness on the edge's x, and horizontal bars
                    // center it on the edge's y. For example, viewport bounds (50, 40, 200, 100)
                    // with Right and UniformHeight 8 give Left 246, Top 40.
                    newTopLeft.X = localBounds.X - (UniformHeight / 2);
                    newTopLeft.Y = localBounds.Y;
                    break;
                case EdgeType.Top://horizontal
                    newTopLeft.X = localBounds.X;
                    newTopLeft.Y = localBounds.Y - (UniformHeight / 2);
                    break;
                case EdgeType.Right://vertical
                    newTopLeft.X = localBounds.Right - (UniformHeight / 2);
                    newTopLeft.Y = localBounds.Y;
                    break;
                case EdgeType.Bottom://horizontal
                    newTopLeft.X = localBounds.X;
                    newTopLeft.Y = localBounds.Bottom - (UniformHeight / 2);
                    break;

                default:
                    throw new InvalidOperationException("ResizeHandle's position cannot accept a value of: " + HandlePosition.ToString());
            }

            Canvas.SetLeft(this, newTopLeft.X);
            Canvas.SetTop(this, newTopLeft.Y);
            switch (HandlePosition)
            {
                case EdgeType.Left://vertical
                case EdgeType.Right:
                    // Continuing the example, the Right bar gets Width 8 and Height 100.
                    this.Width = this.UniformHeight;
                    this.Height = localBounds.Height;
                    break;
                case EdgeType.Top://horizontal
                case EdgeType.Bottom:
                    this.Width = localBounds.Width;
                    this.Height = this.UniformHeight;
                    break;
                default:
                    throw new InvalidOperationException("ResizeHandle's position cannot accept a value of: " + HandlePosition.ToString());
            }
        }
        /// <summary>
        /// The base constructor and the UniformHeight change handler both call UpdateSize. Leaving
        /// it empty keeps the base square sizing from overwriting the bar's length.
        /// </summary>
        protected override void UpdateSize()
        {
            //do nothing
            
        }

        internal override void ChangeCursor()
        {
            switch (this.HandlePosition)
            {
                case EdgeType.Left://vertical
                case EdgeType.Right:
                    // Left and Right resize the width, and Top and Bottom resize the height. Any
                    // other position leaves the cursor unchanged.
                    this.Cursor = Cursors.SizeWE;
                    break;
                case EdgeType.Top://horizontal
                case EdgeType.Bottom:
                    this.Cursor = Cursors.SizeNS;
                    break;
            }
        }

        internal override DiagramHandleVisualData ExportVisualData()
        {
            VisualData.DiagramSideResizeHandleVisualData exportData = new VisualData.DiagramSideResizeHandleVisualData()
            {
                X = Canvas.GetLeft(this),
                Y = Canvas.GetTop(this),
                Width = this.ActualWidth,
                Height = this.ActualHeight
            };
            PrimitiveAppearanceData appearanceData = new PrimitiveAppearanceData();
            appearanceData.Fill = AppearanceHelper.FromBrush(base.Background);
            appearanceData.FillExtended = AppearanceHelper.FromBrushExtended(base.Background);
            // Only the fill is exported for side handles.
            exportData.Appearance = appearanceData;
            return exportData;
        }

        internal override DiagramResizeHandleBase Clone()
        {
            var handle = new DiagramResizeHandleLine(this.HandledElement, this.HandlePosition);
            CloneDiagramResizeHandleBasePropetries(this, handle);
            return handle;
        }
        #endregion
    }
}
