/*
 * Places a square handle centered on the start or end point of a connection, and hands a drag on
 * it to a ConnectionDrawingController for that end. The constructor stores the connection and
 * which end it follows, then positions the handle and sets its cursor. UpdatePosition has to be
 * called again whenever the endpoints or the viewport change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Controls.Charts.DraggingControllers;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// A handle placed at the start or at the end of a <see cref="DiagramConnection"/> that can be used to redraw the connection.
    /// </summary>
    public class DiagramConnectionHandle : DiagramResizeHandleBase
    {
        #region Private members
        /// <summary>
        /// Selects the endpoint this handle follows. Any value other than Start or End leaves the
        /// handle on the viewport image of the world origin.
        /// </summary>
        DiagramConnectionHandleType _connectionHandleType;        
        DiagramConnection _connection;
        #endregion

        #region Constructor

        internal DiagramConnectionHandle(DiagramItem handledElement, DiagramConnectionHandleType type)
            : base(handledElement)
        {
            if (handledElement == null)
                throw new NullReferenceException("No element to handle!");
            this.DefaultStyleKey = typeof(DiagramConnectionHandle);
            // The cast requires the handled item to be a DiagramConnection; any other item type
            // throws InvalidCastException here.
            _connection = (DiagramConnection)handledElement;
            _connectionHandleType = type;
            // The single-argument base constructor does not position the handle. Positioning is
            // therefore done here, after _connection is assigned, because UpdatePosition reads it.
            UpdatePosition();
            ChangeCursor();
            
        }

        #endregion

        #region Overrides of HandlerBase

        internal override void UpdatePosition()
        {
            Point p = new Point();
            switch (_connectionHandleType)
            {
                case DiagramConnectionHandleType.Start:
                    p = _connection.StartPosition;
                    break;
                case DiagramConnectionHandleType.End:
                    p = _connection.EndPosition;
                    break;
                default:
                    break;
            }
            // Endpoints are in world coordinates, while the handle is placed in viewport
            // coordinates and shifted by half its size to center it. For example, an endpoint
            // mapped to (100, 60) with the default UniformHeight of 8 gives Left 96, Top 56.
            p = _connection.Diagram.WorldToViewport(p);
            Canvas.SetLeft(this, p.X - UniformHeight / 2);
            Canvas.SetTop(this, p.Y - UniformHeight / 2);
            
        }

        internal override void ChangeCursor()
        {
            this.Cursor = XamDiagram.s_connectionDrawCursor;
        }

        // Reassigning is not supported; the Clone method is used instead.
        internal override void Reasign(DiagramItem element)
        {
            throw new NotSupportedException();
        }

        protected override bool InitiateDrag(Point startPoint)
        {
            var editor = this.HandledElement.Diagram;
            if (editor != null)
            {
                // The base class passes the mouse-down point relative to the handle, so it is
                // converted into the diagram's coordinates before the controller uses it.
                startPoint = TransformToVisual(editor).Transform(startPoint);

                var controller = new ConnectionDrawingController(editor, _connection, _connectionHandleType, startPoint); 
                
                // Holding Control when the drag starts is passed as the first BeginDrag argument.
                // The method returns false when the item is not in a diagram.
                return editor.EditHelper.BeginDrag((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control, controller);
            }
            return false;
        }

        internal override Infragistics.Controls.Charts.VisualData.DiagramHandleVisualData ExportVisualData()
        {
            VisualData.DiagramConnectionDrawingHandleVisualData exportData = new VisualData.DiagramConnectionDrawingHandleVisualData()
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

            exportData.Appearance = appearanceData;
            return exportData;
        }

        internal override DiagramResizeHandleBase Clone()
        {
            // The new handle recomputes its position and cursor in its constructor, and the shared
            // base properties, including the rendered size, are then copied onto it.
            var handle = new DiagramConnectionHandle(this.HandledElement, _connectionHandleType);
            
            CloneDiagramResizeHandleBasePropetries(this, handle);

            return handle;
        }

        #endregion
    }
}
