/*
 * Drags one end of a diagram connection: a new connection begun at a connection point, at a node
 * or at an empty spot, or the start or end handle of an existing connection. Once the pointer has
 * moved more than 5 world units, a new connection is added to the diagram one time. Each later
 * move looks at the nodes near the pointer and shows their connection point presenters when
 * needed. The dragged end then snaps to a connection point, else to a node, else to a free point.
 * UpdateNode and UpdatePoint raise a cancellable connecting event and record the end's old state
 * in a DiagramConnectionSideChangingInfo on the connection, which EndDrag uses to raise the
 * connected event before clearing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Infragistics.Collections;
using System.Windows.Input;
using Infragistics.Controls.Charts.Primitives;

namespace Infragistics.Controls.Charts.DraggingControllers
{
	/// <summary>
	/// Represents connection changing info.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// The <see cref="DiagramConnectionSideChangingInfo"/> is a helper entity that describes changes made to the connection point and can be 
	/// used to decide whether the change process should be canceled.
	/// </para>
	/// </remarks>
	internal class DiagramConnectionSideChangingInfo
	{
        #region Properties

		// Expose the info as a property so it can be reset as needed.
		//
		/// <summary>
		/// Returns or sets whether the connection was changed.
		/// </summary>
        public bool IsChanged
		{ 
			// Set to false when ConnectionDrawingController creates the info, and set to true
			// after a connecting event for that end is not canceled; EndDrag raises the connected
			// event only when this is true.
			get; set; 
		}

		// Expose the info as a property so it can be reset as needed.
		//
		/// <summary>
		/// Returns or sets the old connection point of the connection changed.
		/// </summary>
        public Point OldPoint
		{
			// Holds the StartPosition or EndPosition of the dragged end from before its first
			// change in the drag.
			get; 
			set; 
		}

		// Expose the info as a property so it can be reset as needed.
		//
		/// <summary>
		/// Returns or sets the old node of the connection changed.
		/// </summary>
        public DiagramNode OldNode
        {
			// Can be null when the dragged end was at a free point before the drag.
			get;
			set;
        }

		// Expose the info as a property so it can be reset as needed.
		//
		/// <summary>
		/// Returns or sets the old connection point name of the connection changed.
		/// </summary>
        public string OldConnectionPointName
        {
			get;
			set;
        }

        #endregion // Properties
	}

	/// <summary>
	/// Represents the connection drawing controller.
	/// </summary>
    internal class ConnectionDrawingController : DragControllerBase
    {
        #region Member Variables

        /// <summary>
        /// For the new-connection constructors this is created in the private constructor; for an
        /// existing connection it is the passed instance.
        /// </summary>
        private DiagramConnection _connection;
        /// <summary>
        /// Chooses which end every update writes to; new connections always drag their End.
        /// </summary>
        private DiagramConnectionHandleType _connectionSide;
        /// <summary>
        /// Together with _lastNode, this is what ClearLastHighlightedPoint unhighlights.
        /// </summary>
        private string _lastHighlightedPointId;
        private DiagramNode _lastNode;
        /// <summary>
        /// Latches once the threshold is crossed, so later moves skip the distance test and the
        /// one-time setup.
        /// </summary>
        private bool _wasMoved;
		/// <summary>
		/// True from the start for an existing connection, otherwise set on the first real move;
		/// mouse-up uses it to choose between selecting the connection and selecting the start
		/// node.
		/// </summary>
		private bool _connectionAdded;

		/// <summary>
		/// Set only when UpdateNode finishes without cancel or early return; EndDrag checks it to
		/// decide whether origin-bound relationships must be updated.
		/// </summary>
		private DiagramNode lastUpdatedNode;
		/// <summary>
		/// Captured once, on the first node snap, so it keeps the node the end was attached to
		/// before the drag.
		/// </summary>
		private DiagramNode previousConnectedNode;
		/// <summary>
		/// Tracks only the nodes whose presenters this controller turned on, so nodes that already
		/// showed them are not hidden.
		/// </summary>
		private List<DiagramNode> nodesWithAddedConnectionPointPresenters;
        #endregion // Member Variables

        #region Constructors
        /// <summary>
        /// Shared setup for all public constructors; connectionAdded is true only when an existing
        /// connection is being edited.
        /// </summary>
        private ConnectionDrawingController(XamDiagram diagram, Point mouseDownPoint, bool connectionAdded)
        {
			_connectionAdded = connectionAdded;

            _rootElement = diagram;
            _diagram = diagram;
            _startDragLocation = mouseDownPoint;
            _connectionSide = DiagramConnectionHandleType.End;
			
            // An existing connection is supplied by the fourth constructor, so a new one is
            // created only for drawing.
            if (!connectionAdded)
                _connection = new DiagramConnection();

			this.nodesWithAddedConnectionPointPresenters = new List<DiagramNode>();
        }

        /// <summary>
        /// Initializes new <see cref="ConnectionDrawingController"/> instance.
        /// </summary>
		/// <param name="diagram">The connection point owner</param>
		/// <param name="mouseDownPoint">The cursor position when dragging started</param>
		/// <param name="dcpp">The connection point presenter which creates the connection</param>
        public ConnectionDrawingController(XamDiagram diagram, Point mouseDownPoint, DiagramConnectionPointPresenter dcpp)
            : this(diagram, mouseDownPoint, false)
        {
            // The new connection starts attached to the presenter's node at its named connection
            // point.
            _connection.StartNode = dcpp.Node;
            _connection.StartNodeConnectionPointName = dcpp.ConnectionPoint.Name;
        }

		/// <summary>
		/// Initializes new <see cref="ConnectionDrawingController"/> instance.
		/// </summary>
		/// <param name="diagram">The connection point owner</param>
		/// <param name="mouseDownPoint">The cursor position when dragging started</param>
        public ConnectionDrawingController(XamDiagram diagram, Point mouseDownPoint)
            : this(diagram, mouseDownPoint, false)
        {
            // The start is stored in world coordinates, the same space that node bounds and later
            // end points use.
            _connection.StartPosition = diagram.ViewportToWorld(mouseDownPoint);
        }

        /// <summary>
        /// Initializes new <see cref="ConnectionDrawingController"/> instance.
        /// </summary>
		/// <param name="diagram">The connection point owner</param>
		/// <param name="mouseDownPoint">The cursor position when dragging started</param>
        public ConnectionDrawingController(XamDiagram diagram, Point mouseDownPoint, DiagramNode node)
            : this(diagram, mouseDownPoint, false)
        {
            // The start is attached to the node without a connection point name.
            _connection.StartNode = node;
        }

		/// <summary>
		/// Initializes new <see cref="ConnectionDrawingController"/> instance.
		/// </summary>
		/// <param name="diagram">The connection point owner</param>
		/// <param name="connection">The connection item.</param>
		/// <param name="mouseDownPoint">The cursor position when dragging started</param>
		public ConnectionDrawingController(XamDiagram diagram, DiagramConnection connection, DiagramConnectionHandleType side, Point mouseDownPoint)
			: this(diagram, mouseDownPoint, true)
		{
            // Replaces the null left by the private constructor, since connectionAdded was true
            // there.
            _connection = connection;
            _connectionSide = side;
		}
        #endregion // Constructors

        #region Base class overrides

        #region OnMouseMove

        /// <summary>
        /// <see cref="DragControllerBase.OnMouseMove"/>
        /// </summary>
        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
			// Set on every move, including those below the threshold; mouse-up resets it only when
			// the connection was added.
			Mouse.OverrideCursor = XamDiagram.s_connectionDrawCursor;

            double offsetX;
            double offsetY;

            Point point = e.GetPosition(_diagram);

            // Offsets are in world units; at zoom 2 a 12-pixel move gives 6, which passes the
            // test, while at zoom 0.5 a 2-pixel move gives 4, which does not.
            offsetX = (point.X - _startDragLocation.X) / _diagram.ZoomLevel;
            offsetY = (point.Y - _startDragLocation.Y) / _diagram.ZoomLevel;

            if (_wasMoved || Math.Abs(offsetX) > 5 || Math.Abs(offsetY) > 5)
            {
                // One-time start of a real drag: flags the diagram as dragging, refreshes command
                // state and hides the options pane button.
                if (!_wasMoved)
                {
                    _wasMoved = true;
                    _diagram.IsDragging = true;
                    CommandManager.InvalidateRequerySuggested();
                    _diagram.HideOptionsPaneButton();
                }
				
				// Adding happens on the first real move, so a plain click never adds a connection.
				if (!_connectionAdded)
				{
					_connectionAdded = true;

					// The drag is canceled if the connection could not be added.
					//
					if (!_diagram.AddDiagramItem(_connection))
					{
						CancelDrag();
						return;
					}
				}
                
				// Everything below compares in world coordinates.
				point = _diagram.ViewportToWorld(point);
                
				DiagramNode overedNode = null;
				Rect rect = XamDiagram.GetInflatedRectFromPoint(point, 10);

                // Candidate nodes are those whose Bounds intersect a small rectangle built around
                // the pointer.
                List<DiagramNode> nodes = _diagram.Items.OfType<DiagramNode>().Where<DiagramNode>(n => n.Bounds.IntersectsWith(rect)).ToList<DiagramNode>();

				// We only want to add connection points to those that 
				// intersect (could only have been added for those that 
				// intersect).
				//
				foreach (DiagramNode node in nodesWithAddedConnectionPointPresenters.Except(nodes).ToList())
				{
					if (node.HasConnectionPointPresenters)
						node.HideConnectionPointPresenters();

					// Removing here is allowed because the loop walks a ToList copy of the Except
					// result, not the list itself.
					this.nodesWithAddedConnectionPointPresenters.Remove(node);
				}

                foreach (DiagramNode node in nodes)
                {
                    // Nodes the connection's origin cannot bind to get no presenters and cannot
                    // become snap targets.
                    if (ValidateNode(node))
                    {
						// Since the user can set the setting to always 
						// show the connection points on the nodes, we only 
						// want to add the presenters here if we need to.
						//
						// Also we're storing the ones we added since we'll 
						// want to hide them when no longer over the proper 
						// region.
						//
						if (_diagram.ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.MouseOver)
						{
							if (!node.HasConnectionPointPresenters)
							{
								node.ShowConnectionPointPresenters();
								this.nodesWithAddedConnectionPointPresenters.Add(node);
							}
						}

						// Connection point positions are converted to absolute coordinates so they
						// can be tested against the pointer rectangle.
						var conPoints = node.ConnectionPoints;
                        // Verify the collection is not null.
                        //
                        if (null != conPoints)
                        {
                            foreach (DiagramConnectionPoint connectionPoint in conPoints)
                            {
                                Point conPointPosition = node.CalculateAbsolutePoint(connectionPoint.Position);
                                if (rect.Contains(conPointPosition))
                                {
                                    // Only the point name is compared, so repeated moves over the
                                    // same point raise no new connecting events.
                                    if (_lastHighlightedPointId != connectionPoint.Name)
                                    {
                                        ClearLastHighlightedPoint();
                                        _lastHighlightedPointId = connectionPoint.Name;
                                        _lastNode = node;
                                        UpdateNode(node, connectionPoint.Name);
                                    }

                                    // Snapping to a point ends the move here, with no fallback to
                                    // the node or to a free point.
                                    return;
                                }
                            }
                        }
                        // When no point is hit, the last valid node in list order becomes the node
                        // target.
                        overedNode = node;
                    }
                }

                // Reached only when no connection point was inside the rectangle.
                ClearLastHighlightedPoint();

                if (overedNode != null)
                {
                    _lastNode = overedNode;
                    // A null name attaches the end to the node itself instead of to a named point.
                    UpdateNode(overedNode, null);
                    return;
                }

                // Ends of Children- or ChildKeys-origin connections can never rest on a free
                // point, so they keep their last target.
                if (ValidatePoint(point))
                {
                    UpdatePoint(point);
                }
            }
        }

        #endregion // OnMouseMove

        #region OnMouseLeftButtonUp
        /// <summary>
		/// <see cref="DragControllerBase.OnMouseLeftButtonUp"/>
		/// </summary>
		protected override void OnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (_connectionAdded)
			{
				// For an added connection, the cursor is restored and the connection becomes the
				// only selected item.
				Mouse.OverrideCursor = null;

				_diagram.SelectedItems.Clear();
				_connection.IsSelected = true;
			}
			else if (_connection.StartNode != null && 
				!_connection.StartNode.IsSelected && 
				_diagram.SelectionMode != DiagramSelectionMode.None)
			{
				// A click that never crossed the threshold on a node-started connection selects
				// that start node instead.
				_diagram.SelectDiagramItem(_connection.StartNode, false);
			}

            // Removes any highlight left on the last hovered connection point.
            ClearLastHighlightedPoint();

            base.OnMouseLeftButtonUp(sender, e);
        }
        #endregion // OnMouseLeftButtonUp

        #region EndDrag

        /// <summary>
        /// <see cref="DragControllerBase.EndDrag"/>
        /// </summary>
        /// <param name="cancel">True if the drag operation was canceled.</param>
        protected override bool EndDrag(bool cancel)
        {
			// Let the listeners know that the connection was changed.
			//
			if (!cancel)
			{
				// A node snap happened, so for origin-bound connections the data relationship is
				// updated from previousConnectedNode to the new node.
				if (null != this.lastUpdatedNode)
				{
					if (this._connection.Origin == ConnectionOrigin.Children)
						_diagram.UpdateChildrenOriginConnection(_connection, this.previousConnectedNode, this._connectionSide);					
					else if (_connection.Origin == ConnectionOrigin.ChildKeys)
						_diagram.UpdateChildKeysOriginConnection(_connection, this.previousConnectedNode, this._connectionSide);					
				}

				// The connected event is raised only when at least one connecting event was not
				// canceled.
				if (null != _connection.SideChangingInfo && _connection.SideChangingInfo.IsChanged)
				{
					DiagramConnectionSideChangingInfo info = _connection.SideChangingInfo;

					if (_connectionSide == DiagramConnectionHandleType.Start)
					{
						DiagramConnectionConnectedEventArgs ev = new DiagramConnectionConnectedEventArgs(_connection,
							_connectionSide, info.OldPoint, info.OldNode, info.OldConnectionPointName, 
							_connection.StartPosition, _connection.StartNode, _connection.StartNodeConnectionPointName);

						_diagram.RaiseConnectionConnected(ev);
					}
					else if (_connectionSide == DiagramConnectionHandleType.End)
					{
						DiagramConnectionConnectedEventArgs ev = new DiagramConnectionConnectedEventArgs(_connection,
							_connectionSide, info.OldPoint, info.OldNode, info.OldConnectionPointName,
							_connection.EndPosition, _connection.EndNode, _connection.EndNodeConnectionPointName);
 
						_diagram.RaiseConnectionConnected(ev);
					}

					// Cleared so the next drag records a fresh old state.
					_connection.SideChangingInfo = null;
				}
			}

            // The base handles the rest even when the drag was canceled.
            return base.EndDrag(cancel);
        }
        #endregion // EndDrag

        #endregion // Base class overrides

        #region Methods

		#region Private Methods
		private void CreateConnectionSideChangingInfo()
		{
			// Only the first call in a drag records the old state; for example, dragging End from
			// node A over B to C keeps OldNode as A.
			if (null == _connection.SideChangingInfo)
			{
				if (_connectionSide == DiagramConnectionHandleType.Start)
					_connection.SideChangingInfo = new DiagramConnectionSideChangingInfo { IsChanged = false, OldPoint = _connection.StartPosition, 
						OldNode = _connection.StartNode, 
						OldConnectionPointName = _connection.StartNodeConnectionPointName };						
				else if (_connectionSide == DiagramConnectionHandleType.End)
					_connection.SideChangingInfo = new DiagramConnectionSideChangingInfo { IsChanged = false, OldPoint = _connection.EndPosition, 
						OldNode = _connection.EndNode, 
						OldConnectionPointName = _connection.EndNodeConnectionPointName };
			}					
		}
		#endregion //Private Methods
		
		#region UpdatePoint
		/// <summary>
		/// Moves the dragged end to a free world point after a cancellable connecting event.
		/// </summary>
		private void UpdatePoint(Point point)
        {
			CreateConnectionSideChangingInfo();

            switch (_connectionSide)
            {
                case DiagramConnectionHandleType.Start:
                    DiagramConnectionConnectingEventArgs e = new DiagramConnectionConnectingEventArgs(_connection,
                        _connectionSide, _connection.StartPosition, _connection.StartNode, _connection.StartNodeConnectionPointName, point, null, null);
					_diagram.RaiseConnectionConnecting(e);

					// A canceled event leaves the connection and IsChanged unchanged.
					if (e.Cancel)
						return;

					_connection.SideChangingInfo.IsChanged = true;
                    // A free end has no node and no point name.
                    _connection.StartNode = null;
                    _connection.StartPosition = point;
                    _connection.StartNodeConnectionPointName = null;
                    break;
                case DiagramConnectionHandleType.End:
                    DiagramConnectionConnectingEventArgs ev = new DiagramConnectionConnectingEventArgs(_connection,
                        _connectionSide, _connection.EndPosition, _connection.EndNode, _connection.EndNodeConnectionPointName, point, null, null);
                    _diagram.RaiseConnectionConnecting(ev);

					if (ev.Cancel)
						return;

					_connection.SideChangingInfo.IsChanged = true;
                    _connection.EndNode = null;
                    _connection.EndPosition = point;
                    _connection.EndNodeConnectionPointName = null;
                    break;
            }
        }
        #endregion // UpdatePoint

        #region UpdateNode
        /// <summary>
        /// Attaches the dragged end to a node, at the named point or at the node when the name is
        /// null.
        /// </summary>
        private void UpdateNode(DiagramNode node, string connectionPointName)
        {
			CreateConnectionSideChangingInfo();

			switch (_connectionSide)
            {
                case DiagramConnectionHandleType.Start:
                    // Re-targeting the same node and point returns before any event is raised.
                    if (_connection.StartNode == node && _connection.StartNodeConnectionPointName == connectionPointName)
                        return;

					// Set only once per drag, so later snaps do not overwrite the original node.
					if (null == this.previousConnectedNode)
						this.previousConnectedNode = _connection.StartNode;

                    // The proposed position comes from the node and is given to handlers as the
                    // new point.
                    Point movedStart = node.GetConnectionPoint(_connection, connectionPointName, DiagramConnectionHandleType.Start);
                    DiagramConnectionConnectingEventArgs eStart = new DiagramConnectionConnectingEventArgs(_connection,
                        _connectionSide, _connection.StartPosition, _connection.StartNode, _connection.StartNodeConnectionPointName, movedStart, node, connectionPointName);
                    _diagram.RaiseConnectionConnecting(eStart);

					if (eStart.Cancel)
						return;
					
					_connection.SideChangingInfo.IsChanged = true;

					// The new point is highlighted only after handlers accept the change.
					node.HighlightConnectionPoint(connectionPointName);
                    _connection.StartNodeConnectionPointName = connectionPointName;
                    _connection.StartNode = node;
                    break;

                case DiagramConnectionHandleType.End:
                    if (_connection.EndNode == node && _connection.EndNodeConnectionPointName == connectionPointName)
                        return;

					if (null == this.previousConnectedNode)
						this.previousConnectedNode = _connection.EndNode;

                    Point movedEnd = node.GetConnectionPoint(_connection, connectionPointName, DiagramConnectionHandleType.End);
                    DiagramConnectionConnectingEventArgs eEnd = new DiagramConnectionConnectingEventArgs(_connection,
                        _connectionSide, _connection.EndPosition, _connection.EndNode, _connection.EndNodeConnectionPointName, movedEnd, node, connectionPointName);
                    _diagram.RaiseConnectionConnecting(eEnd);

					if (eEnd.Cancel)
						return;

					_connection.SideChangingInfo.IsChanged = true;

					node.HighlightConnectionPoint(connectionPointName);
                    _connection.EndNodeConnectionPointName = connectionPointName;
                    _connection.EndNode = node;
                    break;
            }

			// Reached only after a break, meaning the change was accepted.
			this.lastUpdatedNode = node;
		}
        #endregion // UpdateNode

        #region ClearLastHighlightedPoint
        /// <summary>
        /// Uses _lastNode and _lastHighlightedPointId as a pair; _lastNode is not reset here.
        /// </summary>
        private void ClearLastHighlightedPoint()
        {
            if (_lastNode != null)
                _lastNode.UnhighlightConnectionPoint(_lastHighlightedPointId);

            _lastHighlightedPointId = null;
        }
        #endregion // ClearLastHighlightedPoint

        #region ValidateNode
        /// <summary>
        /// Decides whether a node can be a target for the dragged end, based on the connection's
        /// origin and side; other origins accept every node.
        /// </summary>
        private bool ValidateNode(DiagramNode node)
        {
            if (_connection.Origin == ConnectionOrigin.Children)
            {
                if (_connectionSide == DiagramConnectionHandleType.Start)
                {
					// For the Start side of a Children origin, both the current start node and the
					// candidate must have content.
					if (null == _connection.StartNode.Content || null == node.Content)
						return false;

                    Type nodeType = node.Content.GetType();
                    Type connectionType = _connection.StartNode.Content.GetType();

					// The candidate's content type must be the same as or a base of the start
					// content; with Derived start content, a Base candidate passes and the reverse
					// fails.
					if (!nodeType.IsAssignableFrom(connectionType))
					{
						return false;
					}

					if (!_diagram.CheckIfNodeChildrenSupportAddRemove(_connection.StartNode))
						return false;
					
					if (!_diagram.CheckIfNodeChildrenSupportAddRemove(node))
						return false;					
                }
                else if (_connectionSide == DiagramConnectionHandleType.End)
                {
					// For the End side of a Children origin, both the current end node and the
					// candidate must have content.
					if (null == _connection.EndNode.Content || null == node.Content)
						return false;

					// On the End side, only the start node's children are checked for add and
					// remove support.
					if (!_diagram.CheckIfNodeChildrenSupportAddRemove(_connection.StartNode))
						return false;

					Type nodeType = node.Content.GetType();
					Type connectionType = _connection.EndNode.Content.GetType();
                    // The End side accepts either direction of type assignability.
                    if (!(nodeType.IsAssignableFrom(connectionType) || connectionType.IsAssignableFrom(nodeType)))
                    {
                        return false;
                    }
                }
            }
            else if (_connection.Origin == ConnectionOrigin.ChildKeys)
            {
                if (_connectionSide == DiagramConnectionHandleType.Start)
                {
                    // A ChildKeys origin needs keys on both the current node of the dragged side
                    // and the candidate.
                    if (_connection.StartNode == null || _connection.StartNode.Key == null)
                        return false;
                    if (node.Key == null)
                        return false;

					if (!_diagram.CheckIfNodeChildKeysSupportAddRemove(_connection.StartNode))
						return false;

					if (!_diagram.CheckIfNodeChildKeysSupportAddRemove(node))
						return false;

                }
                else if (_connectionSide == DiagramConnectionHandleType.End)
                {
                    if (_connection.EndNode == null || _connection.EndNode.Key == null)
                        return false;
                    if (node.Key == null)
                        return false;

					// On the End side, only the start node is checked for child key support.
					if (!_diagram.CheckIfNodeChildKeysSupportAddRemove(_connection.StartNode))
						return false;

                }
            }

            return true;
        }
        #endregion // ValidateNode

        #region ValidatePoint
        private bool ValidatePoint(Point point)
        {
            // Origin-bound connections must always end on a node.
            if (_connection.Origin == ConnectionOrigin.Children || _connection.Origin == ConnectionOrigin.ChildKeys)
            {
                return false;
            }
            return true;
        }
        #endregion // ValidatePoint

		#endregion // Methods
    }
}
