using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace Infragistics.Controls.Charts.DraggingControllers
{
    /// <summary>
    /// Represents moving info of <see cref="DiagramNode"/> item.
    /// </summary>
    /// <remarks>
    /// <para class="body">
	/// The <see cref="DiagramNodeMovingInfo"/> is a helper entity that describes changes made by moving operation and can be used
    /// to decide whether the move should be canceled.
    /// </para>
    /// </remarks>
    internal class DiagramNodeMovingInfo
    {
		#region Properties

		// Expose the info as a property since they will need to be 
		// reset as needed during the move.
		//
		/// <summary>
		/// Returns or sets the old position of the node.
		/// </summary>
        public Point OldPosition
		{ get; set; }

		/// <summary>
        /// Returns or sets whether the node was moved.
		/// </summary>
        public bool IsMoved
		{ get; set; }

		#endregion //Properties
    }

    /// <summary>
    /// Represents moving info of <see cref="DiagramConnection"/> item.
    /// </summary>
    /// <remarks>
    /// <para class="body">
	/// The <see cref="DiagramConnectionMovingInfo"/> is a helper entity that describes changes made by moving operation and can be used
    /// to decide whether the move should be canceled.
    /// </para>
    /// </remarks>
    internal class DiagramConnectionMovingInfo
    {
		#region Properties

        /// <summary>
		/// Returns or sets the old start point of the connection.
		/// </summary>
        public Point OldStartPoint
		{
			get; set;
		}

		/// <summary>
        /// Returns or sets the old end point of the connection.
		/// </summary>
        public Point OldEndPoint
		{
			get; set;
		}

		/// <summary>
        /// Returns or sets whether the node was moved.
		/// </summary>
        public bool IsMoved
		{
			get; set; 
		}

		#endregion //Properties
    }

	/// <summary>
	/// Represents the dragging controller of an <see cref="DiagramItem"/> item.
	/// </summary>
    internal class DragController : DragControllerBase
    {
        #region Member Variables

        /// <summary>
        /// True once the cursor has passed the 5 unit threshold, which turns a click into a drag.
        /// </summary>
        private bool _wasMoved;
        private Point _lastMouseMovePoint;
        private DiagramItem _diagramItem;

        #endregion // Member Variables

        #region Constructors

		/// <summary>
		/// Initializes new <see cref="DragController"/> object.
		/// </summary>
		/// <param name="rootElement">The rootElement host of the diagram item</param>
		/// <param name="element">The diagram item which should be dragged</param>
		/// <param name="startDragLocation">The cursor position when dragging started</param>
		public DragController(FrameworkElement rootElement, Control element, Point startDragLocation)
            : base(rootElement, element, startDragLocation)
        {
            // The dragged control must be a DiagramItem, or this cast throws.
            _diagramItem = (DiagramItem)element;
        }

        #endregion // Constructors

        #region Overriden methods

        #region OnMouseMove

        /// <summary>
        /// <see cref="DragControllerBase.OnMouseMove"/>
        /// </summary>
        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(_rootElement);

            double offsetX;
            double offsetY;

            // After the threshold, each move uses the step since the last event, because items are
            // offset by small increments. Before it, the total distance from the press decides
            // when the threshold is crossed.
            if (_wasMoved)
            {
                Mouse.OverrideCursor = Cursors.SizeAll;

                offsetX = (point.X - _lastMouseMovePoint.X) / _diagram.ZoomLevel;
                offsetY = (point.Y - _lastMouseMovePoint.Y) / _diagram.ZoomLevel;
            }
            else
            {
                offsetX = (point.X - _startDragLocation.X) / _diagram.ZoomLevel;
                offsetY = (point.Y - _startDragLocation.Y) / _diagram.ZoomLevel;
            }

            if (_wasMoved || Math.Abs(offsetX) > 5 || Math.Abs(offsetY) > 5)
            {
                if (!_wasMoved)
                {
                    StartMoving();
                }

                // Items move only when the pressed item is in the selection, for example when
                // selection mode None left it unselected.
                if (_diagram.SelectedItems.Contains(_diagramItem))
                {
                    MoveSelectedDiagramItems(offsetX, offsetY);
                }
            }

            // Updated on every event, including those below the threshold, so the first increment
            // starts from the last position.
            _lastMouseMovePoint = point;
        }

        #endregion // OnMouseMove

        #region MoveSelectedDiagramItems

        private void MoveSelectedDiagramItems(double offsetX, double offsetY)
        {
            // Notifications are per item. A cancel skips Move for that item only and leaves the
            // rest of the selection moving.
            foreach (DiagramItem diagramItem in _diagram.SelectedItems)
            {
                DiagramNode node = diagramItem as DiagramNode;
                Point oldPosition = new Point();
                Point newPosition = new Point();

                if (node != null)
                {
                    oldPosition = node.Position;
                    newPosition = new Point(node.Position.X, node.Position.Y);
                    newPosition.Offset(offsetX, offsetY);

					// We need to create new moving info as necessary.
					//
					if (null == node.MovingInfo)
					{
						// Old values are stored only on the first step of the gesture, so the
						// moved notification covers the whole drag.
						node.MovingInfo = new DiagramNodeMovingInfo 
						{
							OldPosition = oldPosition,
							IsMoved = false
						};
					}

                    DiagramNodeMovingEventArgs e = new DiagramNodeMovingEventArgs(node, oldPosition, newPosition);
                    _diagram.RaiseNodeMoving(e);

					if (e.Cancel)
						continue;

					node.MovingInfo.IsMoved = true;
                }

                DiagramConnection connection = diagramItem as DiagramConnection;
                Point startPoint, endPoint;

                // SimulateMove reports where the ends would go. When it returns false, no
                // connecting notification is raised and Move still runs.
                if (connection != null && connection.SimulateMove(offsetX, offsetY, out startPoint, out endPoint))
                {
					// We need to create new moving info as necessary.
					//
					if (null == connection.MovingInfo)
					{
						connection.MovingInfo = new DiagramConnectionMovingInfo
						{
							OldEndPoint = connection.EndPosition,
							OldStartPoint = connection.StartPosition,
							IsMoved = false
						};
					}

                    DiagramConnectionMovingEventArgs ev = new DiagramConnectionMovingEventArgs(connection,
                        connection.StartPosition, connection.EndPosition, startPoint, endPoint);
                    _diagram.RaiseConnectionMoving(ev);

					if (ev.Cancel)
						continue;

					connection.MovingInfo.IsMoved = true;
                }

                diagramItem.Move(offsetX, offsetY);
            }
        }
        #endregion // MoveSelectedDiagramItems

        #region StartMoving
        private void StartMoving()
        {
            _wasMoved = true;
            _diagram.IsDragging = true;
            CommandManager.InvalidateRequerySuggested();

            if (_diagramItem != null)
            {
                if (!_diagramItem.IsSelected && _diagram.SelectionMode != DiagramSelectionMode.None)
                {
                    _diagramItem.Diagram.SelectDiagramItem(_diagramItem, false);
                }
            }
            // A copy clones the selection, then drags the clones while the originals stay in
            // place.
            if (_shouldCopy)
            {
                List<DiagramItem> cloned_items = new List<DiagramItem>();
                DiagramItem last_dItem = _diagramItem;
                foreach (DiagramItem dItem in _diagram.SelectedItems)
                {
                    DiagramItem dItem_cloned = dItem.Clone();
                    cloned_items.Add(dItem_cloned);
                    if (dItem == _diagramItem)
                        _diagramItem = dItem_cloned;
                }

                // Clones sit at the same index as their sources in SelectedItems. Connections
                // whose end nodes are also selected are rewired to the cloned nodes so the copy
                // stays connected.
                for (int i = 0; i < _diagram.SelectedItems.Count; i++)
                {
                    if (_diagram.SelectedItems[i] is DiagramConnection)
                    {
                        DiagramConnection path = _diagram.SelectedItems[i] as DiagramConnection;
                        DiagramConnection temppath = cloned_items[i] as DiagramConnection;
                        if (path.StartNode != null && path.StartNode.IsSelected)
                        {
                            int i_start = _diagram.SelectedItems.IndexOf(path.StartNode);
                            temppath.StartNode = cloned_items[i_start] as DiagramNode;
                        }
                        if (path.EndNode != null && path.EndNode.IsSelected)
                        {
                            int i_end = _diagram.SelectedItems.IndexOf(path.EndNode);
                            temppath.EndNode = cloned_items[i_end] as DiagramNode;
                        }
                    }
                }

                // Prevent the drag from resetting the selection back to
                // just the newly added diagram items.
                _diagram.SelectedItems.BeginSelectionChange();

                // We may have cancelled the add of all the nodes.
                bool addedSelection = false;

                foreach (DiagramItem cloned in cloned_items)
                {
                    // Items a handler refused to add are left out. The selection is cleared only
                    // when the first clone is accepted.
                    if (_diagram.AddDiagramItem(cloned))
                    {
                        if (!addedSelection)
                        {
                            addedSelection = true;
                            _diagram.SelectedItems.Clear();
                        }

                        _diagram.SelectedItems.Add(cloned);                      

                    }
                }

                _diagram.SelectedItems.EndSelectionChange();

                // If every clone was refused, the original item is dragged again.
                if (!addedSelection)
                    _diagramItem = last_dItem;

            }
            _diagram.HideOptionsPaneButton();
        }
        #endregion // StartMoving

        #region OnMouseLeftButtonUp
        /// <summary>
		/// <see cref="DragControllerBase.OnMouseLeftButtonUp"/>
		/// </summary>
		protected override void OnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
            base.OnMouseLeftButtonUp(sender, e);
				
            // A press without a drag selects the item on release.
            if (!_wasMoved)
            {
                if (_diagramItem != null && _diagram.SelectionMode != DiagramSelectionMode.None)
                {
                    _diagramItem.Diagram.SelectDiagramItem(_diagramItem, false);
                }
            }

            else
            {
                Mouse.OverrideCursor = null;
            }

            _wasMoved = false;
        }
        #endregion //OnMouseLeftButtonUp
        #endregion // Overriden methods

        #region EndDrag
        /// <summary>
        /// <see cref="DragControllerBase.EndDrag"/>
        /// </summary>
        /// <param name="cancel">Signifies that dragging was canceled</param>
        protected override bool EndDrag(bool cancel)
        {
            if (!cancel && _wasMoved)
            {

                // The moved notifications go to the current selection, which after a copy holds
                // the clones.
                foreach (DiagramItem diagramItem in _diagram.SelectedItems)
                {
					// The event needs to be raised before clearing the 
					// moving info.
					//
					#region Moved
                    DiagramNode node = diagramItem as DiagramNode;

                    if (node != null)
                    {
						DiagramNodeMovingInfo moving = node.MovingInfo;

						if (null != moving && moving.IsMoved)
						{
							DiagramNodeMovedEventArgs e = new DiagramNodeMovedEventArgs(node, moving.OldPosition, 
								node.Position);

							_diagram.RaiseNodeMoved(e);
						}

						// Cleared even when nothing moved, so the next drag captures new old
						// values.
						node.MovingInfo = null;
                    }

                    DiagramConnection connection = diagramItem as DiagramConnection;

					if (null != connection && null != connection.MovingInfo)
                    {
						DiagramConnectionMovingInfo moving = connection.MovingInfo;

						if (moving.IsMoved)
						{
							DiagramConnectionMovedEventArgs e = new DiagramConnectionMovedEventArgs(connection, moving.OldStartPoint, moving.OldEndPoint, 
									connection.StartPosition, connection.EndPosition);

							_diagram.RaiseConnectionMoved(e);
						}

						connection.MovingInfo = null;
                    }
					#endregion //Moved
                }
            }

            return base.EndDrag(cancel);
        } 
        #endregion // EndDrag
    }
}
