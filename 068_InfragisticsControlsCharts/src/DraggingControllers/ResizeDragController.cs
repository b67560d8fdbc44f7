using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics.Controls.Charts.Primitives;
using System.Windows.Input;

namespace Infragistics.Controls.Charts.DraggingControllers
{
    /// <summary>
    /// Represents resizing info of <see cref="DiagramNode"/> item.
    /// </summary>
    /// <remarks>
    /// <para class="body">
	/// The <see cref="DiagramNodeResizingInfo"/> is a helper entity that describes changes made by resizing operation and can be used
    /// to decide whether the resizing should be canceled.
    /// </para>
    /// </remarks>
    internal class DiagramNodeResizingInfo
    {
		#region Properties

		// Expose the old position and size as these will need to 
		// be reset when restarting the resizing.
		//
		/// <summary>
		/// Returns or sets old position that is being resized.
		/// </summary>
        public Point OldPosition
		{ get; set; }

		/// <summary>
        /// Returns or sets old size to which the item is to be resized.
		/// </summary>
        public Size OldSize
		{ get; set; }

		/// <summary>
        /// Returns or sets whether the item was resized.
		/// </summary>
        public bool IsResized
		{ get; set; }

		#endregion //Properties
    }

	/// <summary>
	/// Represents the controller of the <see cref="DiagramNode"/> item resizing.
	/// </summary>
    internal class ResizeDragController : DragControllerBase
    {
        #region Member Variables

        private DiagramNode _node;
        private ResizingBase _manipulate;
        private DiagramResizeHandleBase _handle;
        private bool _wasMoved;

        #endregion Member Variables

        #region Constructors
		/// <summary>
		/// Initializes new <see cref="ResizeDragController"/> object.
		/// </summary>
		/// <param name="rootElement">The rootElement host of the <see cref="DiagramNode"/> item being resized</param>
		/// <param name="element">The resize handle being dragged</param>
		/// <param name="startDragLocation">The cursor position when dragging started</param>
        public ResizeDragController(FrameworkElement rootElement, DiagramResizeHandleBase element, Point startDragLocation)
            : base(rootElement, element, startDragLocation)
        {
            // Each move clones the node and handle so the resize is computed on copies. The real
            // node changes only when the resizing notification is not cancelled.
            _manipulate = new ResizingBase();
            _node = element.HandledElement as DiagramNode;
            _handle = element;
        }
        #endregion Constructors

        #region Base class overrides

        #region BeginDrag
        /// <summary>
		/// <see cref="OnMouseMove"/>
		/// </summary>
        protected override bool BeginDrag(bool copy, bool calledFromPeer)
        {
            // The Shift state and zero-size flags are sampled once at drag start, so pressing
            // Shift during the drag has no effect.
            _manipulate.ModifierKey = ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift) ? true : false;
            _manipulate.IsOnlyWidthZero = (_node.ActualWidth.Equals(0) && (!_node.ActualHeight.Equals(0))) ? true : false;
            _manipulate.IsOnlyHeightZero = (_node.ActualHeight.Equals(0) && (!_node.ActualWidth.Equals(0))) ? true : false;

            return base.BeginDrag(copy, calledFromPeer);
        }
        #endregion BeginDrag

        #region OnMouseMove

        /// <summary>
        /// <see cref="DragControllerBase.OnMouseMove"/>
        /// </summary>
        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = _handle.Cursor;

            Point point = e.GetPosition(_rootElement);

            // Any movement at all resizes, with no threshold.
            if (Math.Abs(point.X - _startDragLocation.X) > 0 || Math.Abs(point.Y - _startDragLocation.Y) > 0)
            {
                if (!_wasMoved)
                {
                    _wasMoved = true;
                    _diagram.IsDragging = true;
                    CommandManager.InvalidateRequerySuggested();
                }

                _diagram.HideOptionsPaneButton();

                double zoom = _diagram.ZoomLevel;
                double diffX = (point.X - _startDragLocation.X) / zoom;
                double diffY = (point.Y - _startDragLocation.Y) / zoom;

                // The absolute cursor position, also unscaled by zoom, goes to the resize logic
                // along with the step offsets.
                double posX = point.X / zoom;
                double posY = point.Y / zoom;

                Point oldPosition = _node.Position;
                Size oldSize = new Size(_node.ActualWidth, _node.ActualHeight);

				// We need to create new resizing info as necessary.
				//
				if (null == _node.ResizingInfo)
					_node.ResizingInfo = new DiagramNodeResizingInfo { IsResized = false, OldPosition = oldPosition, OldSize = oldSize };

                DiagramNode newValuesHolder = (DiagramNode)_node.Clone(false);
                newValuesHolder.Position = _node.Position;
                newValuesHolder.Width = _node.ActualWidth;
                newValuesHolder.Height = _node.ActualHeight;

                newValuesHolder.Bounds = _node.Bounds;
                DiagramResizeHandleBase handle = this._handle.Clone() as DiagramResizeHandleBase;

                _manipulate.Resize(handle, newValuesHolder, _diagram.WindowRect, posX, posY, diffX, diffY);



                Point newPosition = newValuesHolder.Position;
                Size newSize = new Size(newValuesHolder.Width, newValuesHolder.Height);

                DiagramNodeResizingEventArgs e2 = new DiagramNodeResizingEventArgs(_node, oldSize, oldPosition, newSize, newPosition);
                _diagram.RaiseNodeResizing(e2);

                // Each step is applied as a delta, so the reference point is advanced even when
                // the step is cancelled. The movement during a cancelled step is lost, not added
                // to the next one.
                _startDragLocation = point;
                if (e2.Cancel)
                    return;

                _node.ResizingInfo.IsResized = true;
                _node.Position = newValuesHolder.Position;
                _node.Width = newValuesHolder.Width;
                _node.Height = newValuesHolder.Height;
            }
        }

        #endregion OnMouseMove

        #region OnMouseLeftButtonUp
        /// <summary>
		/// <see cref="DragControllerBase.OnMouseLeftButtonUp"/>
		/// </summary>
		protected override void OnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
            Mouse.OverrideCursor = null;

            // When MaintainAspectRatio was set explicitly to false, the ratio is refreshed from
            // the final size. The check against zero avoids dividing by zero.
            if (DependencyPropertyHelper.GetValueSource(_node, DiagramNode.MaintainAspectRatioProperty).BaseValueSource != BaseValueSource.Default 
                && !_node.MaintainAspectRatio)
            {
                if (!_node.ActualWidth.Equals(0))
                    if (!_node.ActualHeight.Equals(0))
                        _node.ResizeRatio = _node.ActualWidth / _node.ActualHeight;
            }
            base.OnMouseLeftButtonUp(sender, e);
        }
        #endregion // OnMouseLeftButtonUp

        #region EndDrag
        /// <summary>
        /// <see cref="DragControllerBase.EndDrag"/>
        /// </summary>
        /// <param name="cancel">True if dragging was canceled.</param>
        protected override bool EndDrag(bool cancel)
        {
			// We need to raise the resized event prior to clearing the 
			// resizing info.
			//
            if (!cancel && _node.ResizingInfo != null && _node.ResizingInfo.IsResized)
            {
				// The resized notification reports the size and position from the first step to
				// the final ones, and then the info is cleared.
				DiagramNodeResizingInfo info = _node.ResizingInfo;

                DiagramNodeResizedEventArgs ev = new DiagramNodeResizedEventArgs(_node, 
					info.OldSize, info.OldPosition, 				
					new Size(_node.ActualWidth, _node.ActualHeight), _node.Position);

                _diagram.RaiseNodeResized(ev);

                _node.ResizingInfo = null;
            }

            return base.EndDrag(cancel);
        } 
        #endregion // EndDrag
        #endregion // Base class overrides
    }
}
