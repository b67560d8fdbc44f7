using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using Infragistics;
using Infragistics.Controls.Charts.DraggingControllers;
using Infragistics.Controls.Charts.Primitives;
using Infragistics.Undo;
using Infragistics.Controls.Charts.VisualData;
using Infragistics.Windows;
using Infragistics.Windows.Licensing;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// An ultra-fast and flexible diagram control that allows users to pan, zoom and interact with content.
    /// </summary>
    public partial class XamDiagram : Control, IOverviewPlusDetailControl, INotifyPropertyChanged
    {
        #region Properties

        #region Public Properties

        #region AllowResize

        /// <summary>
        /// On AllowResize property changed.
        /// </summary>
        private void OnAllowResizeChanged(bool oldValue, bool newValue)
        {
            if (oldValue != newValue)
            {
                OnPropertyChanged(new PropertyChangedEventArgs("AllowResize"));
                this.UpdateHandles();
            }
        }

        #endregion //AllowResize

        #region EnterKeyBehavior

        /// <summary>
        ///  Gets or sets a value indicating what action XamDiagram performs when the user presses Enter key.
        /// </summary>
        public EnterKeyBehavior EnterKeyBehavior
        {
            get { return (EnterKeyBehavior)this.GetValue(EnterKeyBehaviorProperty); }
            set { this.SetValue(EnterKeyBehaviorProperty, value); }
        }

        /// <summary>
        /// EnterKeyBehaviorProperty property changed callback.
        /// </summary>
        private static void OnEnterKeyBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnEnterKeyBehaviorChanged((EnterKeyBehavior)e.OldValue, (EnterKeyBehavior)e.NewValue);
        }

        /// <summary>
        /// On EnterKeyBehaviorProperty changed
        /// </summary>
        private void OnEnterKeyBehaviorChanged(EnterKeyBehavior oldValue, EnterKeyBehavior newValue)
        {
            if (oldValue != newValue)
            {
                this.OnPropertyChanged(new PropertyChangedEventArgs("EnterKeyBehavior"));
            }
        }

        #endregion //EnterKeyBehavior

        #region ConnectionLineJumps

        /// <summary>
        /// Gets or sets the point where connection lines crossings are rendered. 
        /// </summary>
        public ConnectionLineJumps ConnectionLineJumps
        {
            get { return (ConnectionLineJumps)this.GetValue(ConnectionLineJumpsProperty); }
            set { this.SetValue(ConnectionLineJumpsProperty, value); }
        }

        /// <summary>
        /// ConnectionLineJumps property changed callback.
        /// </summary>
        private static void OnConnectionLineJumpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnConnectionLineJumpChanged((ConnectionLineJumps)e.OldValue, (ConnectionLineJumps)e.NewValue);
        }

        /// <summary>
        /// On ConnectionLineJumpProperty changed.
        /// </summary>
        private void OnConnectionLineJumpChanged(ConnectionLineJumps oldValue, ConnectionLineJumps newValue)
        {
            if (oldValue != newValue)
            {
                this.OnPropertyChanged(new PropertyChangedEventArgs("ConnectionLineJumps"));
                this.UpdateAllConnectionPaths(true);
            }
        }

        #endregion //ConnectionLineJumps

        #region SupportDataErrorInfo Property


        /// <summary>
        /// Gets/sets whether the XamDiagram supports validation through the IDataErrorInfo interface.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>SupportDataErrorInfo</b> determines whether the XamDiagram will try to validate the items in its ItemsSource by 
        /// verifying whether they implement <see cref="IDataErrorInfo"/> interface.
        /// </para>
        /// </remarks>
        public bool SupportDataErrorInfo
        {
            get
            {
                return (bool)this.GetValue(SupportDataErrorInfoProperty);
            }
            set
            {
                this.SetValue(SupportDataErrorInfoProperty, value);
            }
        }


        #endregion //SupportDataErrorInfo Property

        #endregion //Public Properties 

        #region Internal Properties

        #region RenderDirty

        /// <summary>
        /// Gets notified that it should perform delayed rendering during idle time.
        /// </summary>
        protected bool IsRenderDirty { get; set; }

        #endregion //RenderDirty

        #region ArrangeDirty

        /// <summary>
        /// Gets notified that it should perform delayed arrange during idle time.
        /// </summary>
        protected bool IsArrangeDirty { get; set; }

        #endregion //ArrangeDirty

        #region IOverviewPlusDetailControl Members

        bool IOverviewPlusDetailControl.IsIsoScaled
        {
            get { return false; }
        }

        #endregion //IOverviewPlusDetailControl Members

        #region View Property

        internal XamDiagramView View { get; set; }

        #endregion //View Property

        #region Control

        internal static XamDiagram GetControl(DependencyObject d)
        {
            return (XamDiagram)d.GetValue(ControlProperty);
        }

        internal static void SetControl(DependencyObject d, XamDiagram value)
        {
            d.SetValue(ControlProperty, value);
        }

        #endregion Control

        #region EditHelper

        internal DiagramEditHelper EditHelper
        {
            get
            {
                if (_editHelper == null)
                {
                    _editHelper = new DiagramEditHelper(this);
                }
                return _editHelper;
            }
        }

        #endregion //EditHelper

        #region IsCutCommandExecuted

        internal bool IsCutCommandExecuted { get; set; }
        #endregion //IsCutCommandExecuted

        #region DragRect

        internal Rect DragRect { get; set; }
        #endregion //DragRect

        #region IsUsingItemsSource

        internal bool IsUsingItemsSource
        {
            get { return _isUsingItemsSource; }
        }
        #endregion // IsUsingItemsSource

        #region SuspendUndoLogging
        internal bool SuspendUndoLogging
        {
            get { return _suspendUndoLogging; }
            set
            {
                if (value != _suspendUndoLogging)
                {
                    _suspendUndoLogging = value;
                }
            }
        }
        #endregion

        #region BoundsManager

        internal BoundsManager BoundsManager
        {
            get;
            set;
        }

        #endregion //BoundsManager

        #region EditedItem
        internal DiagramItem EditedItem { get; set; }
        #endregion //EditedItem

        internal Grid HelperPanel
        {
            get
            {
                return _helperPanel;
            }
        }

        #endregion //Internal Properties

        #endregion //Properties

        #region Public methods
        /// <summary>
        /// Exports view data.
        /// </summary>
        public DiagramVisualData ExportVisualData()
        {
            DiagramVisualData diagram = new DiagramVisualData();
            diagram.Viewport = this.ViewportRect;

            this.ExportViewShapes(diagram);
            return diagram;
        }

        /// <summary>
        /// Returns the items of type T whose bounds intersect the rectangle. The bounds manager is
        /// used to narrow the candidates first, and an exact intersection test is applied at the
        /// end.
        /// </summary>
        public IEnumerable<T> FindDiagramItemsInRect<T>(Rect rect) where T : DiagramItem
        {
            // With no bounds manager there is nothing to search, so an empty sequence is returned
            // rather than null.
            if (this.BoundsManager == null)
            {
                return Enumerable.Empty<T>();
            }

            // Used as a set. The value is always null and only the keys matter, so an item reached
            // through more than one bound is added once.
            IDictionary<T, object> items = new Dictionary<T, object>();

            ArrayList rightBounds = this.BoundsManager.GetValues(EdgeType.Right);
            ArrayList bottomBounds = this.BoundsManager.GetValues(EdgeType.Bottom);

            // Each index marks where the rectangle's opposite edge falls in one sorted edge list.
            // Candidates on one side of that index can overlap the rectangle along that axis.
            int leftBoundIndex = this.BoundsManager.FindBoundIndex(rect.Bottom, EdgeType.Top);
            int topBoundIndex = this.BoundsManager.FindBoundIndex(rect.Top, EdgeType.Bottom);
            int rightBoundIndex = this.BoundsManager.FindBoundIndex(rect.Left, EdgeType.Right);
            int bottomBoundIndex = this.BoundsManager.FindBoundIndex(rect.Right, EdgeType.Left);

            // This counts how many entries a scan of each edge list would visit, and keeps the
            // smallest. For example, counts of 40, 12, 30 and 8 choose the last list.
            int takenBoundIndexes = leftBoundIndex + 1;
            EdgeType edgeType = EdgeType.Top;
            if ((bottomBounds.Count - topBoundIndex) < takenBoundIndexes)
            {
                takenBoundIndexes = bottomBounds.Count - topBoundIndex;
                edgeType = EdgeType.Bottom;
            }
            if (bottomBoundIndex + 1 < takenBoundIndexes)
            {
                takenBoundIndexes = bottomBoundIndex + 1;
                edgeType = EdgeType.Left;
            }
            // This is the last comparison, so the count is not updated here. Only the chosen edge
            // type is used after this point.
            if (rightBounds.Count - rightBoundIndex < takenBoundIndexes)
            {
                edgeType = EdgeType.Right;
            }

            // Each branch scans only the chosen list and checks the matching opposite edge, so
            // candidates overlap on one axis. The final Where tests full intersection.
            switch (edgeType)
            {
                case EdgeType.Top:
                    List<BoundIndexes> topIndices = this.BoundsManager.GetValueIndexes(EdgeType.Top);
                    for (int i = 0; i < leftBoundIndex; i++)
                    {
                        BoundIndexes indexes = topIndices[i];
                        T node = indexes.DiagramItem as T;

                        if (node != null &&
                            (double)bottomBounds[indexes.Bottom] >= rect.Top &&
                            !items.ContainsKey(node))
                        {
                            items.Add((T)node, null);
                        }
                    }
                    break;

                case EdgeType.Bottom:
                    ArrayList tops = this.BoundsManager.GetValues(EdgeType.Top);
                    List<BoundIndexes> bottomIndices = this.BoundsManager.GetValueIndexes(EdgeType.Bottom);
                    for (int i = topBoundIndex; i < bottomBounds.Count; i++)
                    {
                        BoundIndexes indexes = bottomIndices[i];
                        T node = indexes.DiagramItem as T;

                        if (node != null &&
                            (double)tops[indexes.Top] <= rect.Bottom &&
                            !items.ContainsKey(node))
                        {
                            items.Add((T)node, null);
                        }
                    }
                    break;

                case EdgeType.Left:
                    List<BoundIndexes> leftIndices = this.BoundsManager.GetValueIndexes(EdgeType.Left);
                    for (int i = 0; i < bottomBoundIndex; i++)
                    {
                        BoundIndexes indexes = leftIndices[i];
                        T node = indexes.DiagramItem as T;

                        if (node != null &&
                            (double)rightBounds[indexes.Right] >= rect.Left &&
                            !items.ContainsKey(node))
                        {
                            items.Add((T)node, null);
                        }
                    }
                    break;

                case EdgeType.Right:
                    List<BoundIndexes> rightIndices = this.BoundsManager.GetValueIndexes(EdgeType.Right);
                    ArrayList lefts = this.BoundsManager.GetValues(EdgeType.Left);
                    for (int i = rightBoundIndex; i < rightBounds.Count; i++)
                    {
                        BoundIndexes indexes = rightIndices[i];
                        T node = indexes.DiagramItem as T;

                        if (node != null &&
                            (double)lefts[indexes.Left] <= rect.Right &&
                            !items.ContainsKey(node))
                        {
                            items.Add((T)node, null);
                        }
                    }
                    break;
            }

            // The earlier scans filter on a single axis only. This intersection test is what
            // excludes items that lie outside the rectangle on the other axis.
            return items.Keys.Where(item => ((DiagramItem)item).Bounds.IntersectsWith(rect));
        }

        /// <summary>
        /// Only undo units whose target is this diagram are removed. Units for other targets in a
        /// shared undo manager stay in place.
        /// </summary>
        public void ClearUndoRedoHistory(bool includeRootTransaction = true)
        {
            // Without an undo manager there is no history, and the call does nothing.
            if (UndoManager is not null)
            {
                UndoManager.RemoveAll(unit => unit.Target == this, includeRootTransaction);
            }
        }
        #endregion //Public methods

        #region Public Methods

        /// <summary>
        /// Does nothing when no Layout is set. Only DiagramNode items are passed to the layout, so
        /// connections are not arranged directly.
        /// </summary>
        public void RefreshLayout()
        {
            if (this.Layout != null)
            {
                // The arrange flag is set before ArrangeNodes runs, so any arrange work during
                // that call sees the diagram as dirty.
                this.IsArrangeDirty = true;
                IEnumerable<DiagramNode> items = this.Items.OfType<DiagramNode>();
                this.ArrangeNodes(items);
            }
        }
        #endregion // Public Methods

        #region Projection Methods

        /// <summary>
        /// Converts visual coordinates to underlying world coordinates.
        /// </summary>
        /// <param name="point">The visual position within the viewport to map to world coordinates.</param>
        /// <returns>The transformed world coordinates of the given point.</returns>
        public Point ViewportToWorld(Point point)
        {
            // A linear map from the viewport to the world window. For a viewport 800 wide and a
            // window starting at 100 and 200 wide, x=400 maps to 100 + 200*400/800 = 200.
            Rect viewport = this.ViewportRect;
            Rect extent = this.WindowRect;

            // If either rectangle is empty, the result is NaN on both axes. Callers should check
            // for NaN before using the point.
            if (viewport.IsEmpty || extent.IsEmpty)
            {
                return new Point(double.NaN, double.NaN);
            }

            double x = extent.Left + (extent.Width * (point.X - viewport.Left) / viewport.Width);
            double y = extent.Top + (extent.Height * (point.Y - viewport.Top) / viewport.Height);

            return new Point(x, y);
        }

        /// <summary>
        /// Converts world coordinates to visual coordinates.
        /// </summary>
        /// <param name="rect">The world rectangle to be mapped to the visual viewport.</param>
        /// <returns>The transformed visual coordinates of a given world rectangle.</returns>
        public Rect WorldToViewport(Rect rect)
        {
            Rect viewport = this.ViewportRect;
            Rect extent = this.WindowRect;

            // An empty input or an empty view gives Rect.Empty here, while the Point overload
            // returns (0,0) in the same case.
            if (viewport.IsEmpty || extent.IsEmpty || rect.IsEmpty)
            {
                return Rect.Empty;
            }

            // This is the inverse of ViewportToWorld. For example, a window of 100..300 shown in a
            // viewport 800 wide maps world x=200 to 400.
            double left = viewport.Left + viewport.Width * (rect.Left - extent.Left) / extent.Width;
            double top = viewport.Top + viewport.Height * (rect.Top - extent.Top) / extent.Height;
            double right = viewport.Left + viewport.Width * (rect.Right - extent.Left) / extent.Width;
            double bottom = viewport.Top + viewport.Height * (rect.Bottom - extent.Top) / extent.Height;

            // Right and bottom are mapped separately, so the width and height scale by
            // viewport/extent. A world width of 50 becomes 200 when that ratio is 4.
            return new Rect(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Converts world coordinates to visual coordinates.
        /// </summary>
        /// <param name="point">The world point to map to visual coordinates.</param>
        /// <returns>The transformed visual coordinates of the given world point.</returns>
        public Point WorldToViewport(Point point)
        {
            Rect viewport = this.ViewportRect;
            Rect extent = this.WindowRect;

            // An empty view returns (0,0) rather than NaN, which differs from ViewportToWorld.
            if (viewport.IsEmpty || extent.IsEmpty)
            {
                return new Point();
            }

            double x = viewport.Left + viewport.Width * (point.X - extent.Left) / extent.Width;
            double y = viewport.Top + viewport.Height * (point.Y - extent.Top) / extent.Height;

            return new Point(x, y);
        }

        #endregion // Projection Methods

        #region GetDiagramItemFromDataItem

        /// <summary>
        /// Retrieves a <see cref="DiagramItem"/> for a specified data item
        /// </summary>
        /// <param name="dataItem">A data item from the <see cref="ItemsSource"/></param>
        public DiagramItem GetDiagramItemFromDataItem(object dataItem)
        {
            if (dataItem == null)
            {
                return null;
            }

            DiagramNode node = null;
            DiagramConnection connection = null;

            // Nodes are looked up before connections. A data item found in both maps resolves to
            // its node.
            if (this._createdNodes.TryGetValue(dataItem, out node))
            {
                return node;
            }

            if (this._createdConnections.TryGetValue(dataItem, out connection))
            {
                return connection;
            }

            return null;
        }

        #endregion //GetDiagramItemFromDataItem

        #region GetDiagramItemsFromDataItems

        /// <summary>
        /// Retrieves an array of <see cref="DiagramItem"/> objects for a specified array of data items
        /// </summary>
        /// <param name="dataItems">An array of data items from the <see cref="ItemsSource"/></param>
        public DiagramItem[] GetDiagramItemsFromDataItems(object[] dataItems)
        {
            // Null entries and unknown data items are skipped. The result can be shorter than the
            // input and does not keep positions aligned with it.
            List<DiagramItem> diagramItems = new List<DiagramItem>();

            // A null array gives an empty array, never null.
            if (dataItems == null)
            {
                return diagramItems.ToArray();
            }

            foreach (object dataItem in dataItems)
            {
                if (dataItem == null)
                {
                    continue;
                }

                DiagramNode node = null;
                DiagramConnection connection = null;

                if (this._createdNodes.TryGetValue(dataItem, out node))
                {
                    diagramItems.Add(node);
                    continue;
                }

                if (this._createdConnections.TryGetValue(dataItem, out connection))
                {
                    diagramItems.Add(connection);
                    continue;
                }
            }

            return diagramItems.ToArray();
        }

        #endregion //GetDiagramItemsFromDataItems

        #region Base Class Overrides

        /// <summary>
        /// Is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The view must get its template parts before InitializeLayout, because layout setup
            // works through those parts.
            this.View.OnTemplateProvided(n => this.GetTemplateChild(n));

            this.InitializeLayout();
            // The flag is set only after layout is initialised, so code that checks it never sees
            // a half-initialised template.
            this._isTemplateApplied = true;

            this.ShowOptionsPaneButton();

            _displayErrorTemplate = this.TryFindResource("DisplayErrorTemplate") as ControlTemplate;
        }

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
        /// </summary>
        /// <param name="arrangeBounds">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>
        /// The actual size that is used after the element is arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Size actual = base.ArrangeOverride(arrangeBounds);

            // The viewport takes the main grid's size when the template provides one, and
            // otherwise falls back to the arranged size of the control.
            if (this.View.MainGrid != null)
            {
                this.ViewportRect = new Rect(0, 0, this.View.MainGrid.ActualWidth, this.View.MainGrid.ActualHeight);
            }
            else
            {
                this.ViewportRect = new Rect(0, 0, actual.Width, actual.Height);
            }
            // Clips rendering to the arranged size, so items panned outside the control are not
            // drawn over nearby elements.
            this.Clip = new RectangleGeometry(new Rect(actual));
            // Layout code goes here
            this.ArrangeDiagram();
            
            return actual;
        }

        private void UpdateClipBounds()
        {
            Rect drawingRect = this.GetDrawingRect();

            Clip = new RectangleGeometry()
            {
                Rect = drawingRect
            };

            this.ViewportRect = drawingRect;
        }

        /// <summary>
        /// Is invoked when an unhandled <see cref="E:System.Windows.Input.Mouse.MouseDown"/> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseButtonEventArgs"/> that contains the event data. This event data reports details about the mouse button that was pressed and the handled state.</param>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            //This call sets keyboard focus within the control itself. 
            //It is required in order to ensure that subsequent KeyDown/PreviewKeyDown events
            //(e.g. user pressing Tab key to initiate editing of the DiagramItem) are actually raised and bubbled properly.
            Focus(); 

            if (EditedItem != null)
            {
                EditedItem.EndEdit();
            }

            // Modifier keys override DefaultDragInteraction. Ctrl alone pans, Shift alone selects,
            // Ctrl+Shift zooms, and no modifier uses the default.
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            bool shiftAlone = shift && !ctrl;
            bool both = shift & ctrl;
            bool onlyCtrl = !shift & ctrl;

            // This is the anchor of the drag. Panning moves it on every mouse move, while select
            // and zoom keep it fixed as the rectangle's first corner.
            _draggingPoint = e.GetPosition(this);

            // Drawing a connection needs the connector tool, an interaction other than None, and
            // no modifier keys. Any modifier falls through to pan, select or zoom.
            if (Tool == DiagramTool.Connector && DefaultDragInteraction != DiagramDragInteraction.None && !shiftAlone && !both && !onlyCtrl)
            {
                ConnectionDrawingController cdc = new ConnectionDrawingController(this, _draggingPoint);
                EditHelper.BeginDrag((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control, cdc);
            }
            else if ((DefaultDragInteraction == DiagramDragInteraction.Pan && !both && !shiftAlone) || onlyCtrl)
            {
                _isPanning = true;
                Mouse.OverrideCursor = Cursors.Hand;
            }
            else if ((DefaultDragInteraction == DiagramDragInteraction.Select && !both && !onlyCtrl) || shiftAlone)
            {
                // With selection disabled, the method returns before capturing the mouse, so no
                // rubber band starts.
                if (SelectionMode == DiagramSelectionMode.None)
                {
                    return;
                }

                _isDraggingToSelect = true;
                this.DragRect = Rect.Empty;
                // Starting a rubber-band selection replaces the current selection rather than
                // adding to it.
                if (SelectedItems.Count > 0)
                {
                    SelectedItems.Clear();
                }
            }
            else if ((DefaultDragInteraction == DiagramDragInteraction.Zoom && !shiftAlone && !onlyCtrl) || both)
            {
                _isDraggingToZoom = true;
                this.DragRect = Rect.Empty;
            }

            // Mouse capture keeps move and button-up events arriving when the pointer leaves the
            // control. It is released in OnMouseLeftButtonUp or on Escape.
            if (_isPanning || _isDraggingToSelect || _isDraggingToZoom)
            {
                CaptureMouse();
            }
        }

        /// <summary>
        /// Is invoked during the movement of the mouse over this object.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point currentPoint = e.GetPosition(this);
            // Screen deltas are divided by ZoomLevel to give world units. At zoom 2, a 10 px move
            // becomes 5 world units.
            double dx = (currentPoint.X - _draggingPoint.X) / ZoomLevel;
            double dy = (currentPoint.Y - _draggingPoint.Y) / ZoomLevel;

            if (_isPanning)
            {
                // The window moves against the mouse delta, so the content appears to follow the
                // cursor.
                double x = WindowRect.X - dx;
                double y = WindowRect.Y - dy;
                WindowRect = new Rect(x, y, WindowRect.Width, WindowRect.Height);

                // The anchor is reset after each pan step, so the next delta is incremental rather
                // than measured from where the press began.
                _draggingPoint = currentPoint;
            }
            else if (_isDraggingToSelect)
            {
                // The rectangle is shown only after real movement, so a plain click does not flash
                // an empty rubber band.
                if (Math.Abs(dx) > 0 || Math.Abs(dy) > 0)
                {
                    Mouse.OverrideCursor = s_simpleCrossCursor;

                    View.DragRectangle.Visibility = Visibility.Visible;
                    var sp = ViewportToWorld(_draggingPoint);
                    var ep = ViewportToWorld(currentPoint);

                    // The corners are normalised with Min and Abs, so dragging up or left still
                    // gives a positive width and height.
                    var selectionRect = new Rect(
                        Math.Min(sp.X, ep.X), Math.Min(sp.Y, ep.Y),
                        Math.Abs(sp.X - ep.X), Math.Abs(sp.Y - ep.Y));

                    Rect screenRect = WorldToViewport(selectionRect);

                    Canvas.SetLeft(View.DragRectangle, screenRect.X);
                    Canvas.SetTop(View.DragRectangle, screenRect.Y);
                    View.DragRectangle.Width = screenRect.Width;
                    View.DragRectangle.Height = screenRect.Height;

                    // DragRect is stored in world coordinates and later used for selection or
                    // zooming. The on-screen rectangle is only the visual copy.
                    this.DragRect = new Rect(sp, ep);
                }
            }
            else if (_isDraggingToZoom)
            {
                if (Math.Abs(dx) > 0 || Math.Abs(dy) > 0)
                {
                    Mouse.OverrideCursor = s_magnifierCursor;

                    View.DragRectangle.Visibility = Visibility.Visible;
                    View.PreviewPath.Visibility = Visibility.Visible;

                    var sp = ViewportToWorld(_draggingPoint);
                    var ep = ViewportToWorld(currentPoint);

                    var zoomingRect = new Rect(
                        Math.Min(sp.X, ep.X), Math.Min(sp.Y, ep.Y),
                        Math.Abs(sp.X - ep.X), Math.Abs(sp.Y - ep.Y));

                    Rect screenRect = WorldToViewport(zoomingRect);

                    Canvas.SetLeft(View.DragRectangle, screenRect.X);
                    Canvas.SetTop(View.DragRectangle, screenRect.Y);
                    View.DragRectangle.Width = screenRect.Width;
                    View.DragRectangle.Height = screenRect.Height;

                    this.DragRect = new Rect(sp, ep);

                    // The preview shows the window the zoom would produce after Adjust, which can
                    // differ from the rectangle that was dragged.
                    this.PreviewRect = Adjust(this.DragRect, AdjustmentPriority.Worst);

                    // This assumes the preview path's data is a GeometryGroup whose second child
                    // is a RectangleGeometry, as the template supplies.
                    RectangleGeometry previewRect = (RectangleGeometry)((GeometryGroup)this.View.PreviewPath.Data).Children[1];
                    previewRect.Rect = screenRect;
                }
            }
            else if (!EditHelper.IsDrawingConnection && EditHelper.IsDragging)
            {
                if (EditHelper.IsDragging && !EditHelper.IsDrawingConnection
                    && ConnectionPointsDisplayMode != DiagramConnectionPointsDisplayMode.Always)
                {
                    HideConnectionPointPresenters();
                }
            }
            else
            {
                if (Tool == DiagramTool.Connector && DefaultDragInteraction != DiagramDragInteraction.None)
                {
                    Cursor = s_connectionDrawCursor;
                }
                else
                {
                    this.ClearValue(FrameworkElement.CursorProperty);
                }
                
                // The hover state refreshes connection points only when no drag or draw is in
                // progress.
                UpdateConnectionPointPresentersForMousePoint(currentPoint);                
            }
        }

        /// <summary>
        /// Is invoked before <see cref="E:System.Windows.UIElement.MouseLeftButtonUp"/> occurs.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (EditedItem != null)
            {
                EditedItem.EndEdit();
            }

            // Capture is released only if this control took it in OnMouseLeftButtonDown. A
            // connection drawing handled by the edit helper is left alone.
            bool releaseMouseCapture = false;
            if (this._isDraggingToSelect || this._isDraggingToZoom || this._isPanning)
            {
                releaseMouseCapture = true;
            }
            // The panning flag is cleared every time, whichever gesture was active.
            this._isPanning = false;
            if (_isDraggingToSelect)
            {
                _isDraggingToSelect = false;
                View.DragRectangle.Visibility = Visibility.Collapsed;

                if (!this.DragRect.IsEmpty)
                {
                    SelectItemsInRect(this.DragRect);
                }
            }
            else if (_isDraggingToZoom)
            {
                this._isDraggingToZoom = false;

                this.PreviewRect = Rect.Empty;
                View.DragRectangle.Visibility = Visibility.Collapsed;
                View.PreviewPath.Visibility = Visibility.Collapsed;

                // Zoom in only if dragging area larger than a certain amount
                // Otherwise it's just a click
                if (RectUtil.GetArea(WorldToViewport(this.DragRect)) > 16)
                {
                    this.WindowRect = Adjust(this.DragRect, AdjustmentPriority.Worst);
                }
            }
            Mouse.OverrideCursor = null;

            if (releaseMouseCapture)
            {
                ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Invoked when the <see cref="E:System.Windows.UIElement.MouseWheel"/> event occurs.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            Point viewPoint = this.ViewportToWorld(e.GetPosition(this));
            // Each wheel step changes the zoom by a factor that is clamped. A delta of 120 gives n
            // = 1/1.1, about 0.909, which is roughly a 9% zoom-in. A delta of -120 gives n of
            // about 1.111. n always stays between 0.667 and 2.
            double n = 1.0 / (1.0 + Math.Min(0.5, Math.Max(-0.5, e.Delta / 1200.0)));

            // Every edge is scaled about the world point under the cursor, so that point stays in
            // the same place on screen.
            double x = n * (this.WindowRect.Left - viewPoint.X) + viewPoint.X;
            double y = n * (this.WindowRect.Bottom - viewPoint.Y) + viewPoint.Y;
            double right = n * (this.WindowRect.Right - viewPoint.X) + viewPoint.X;
            double bottom = n * (this.WindowRect.Top - viewPoint.Y) + viewPoint.Y;

            // Here y holds the scaled bottom edge and bottom holds the scaled top, so the
            // rectangle starts at bottom and has a height of y - bottom.
            this.WindowRect = new Rect(x, bottom, right - x, y - bottom);

            e.Handled = true;
        }

        /// <summary>
        /// Is invoked just before the <see cref="E:System.Windows.UIElement.MouseLeave"/> event is raised by this element.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Called before the KeyDown event occurs.
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Let selected items to handle key events if there are any.
            if (SelectedItems.Count > 0 && HandleKeyDown(e.Key))
            {
                e.Handled = true;
            }
            else 
            {
                // The pan step is in world units, so each key press moves a fixed distance on
                // screen. MinimumNodeSpacing 20 at zoom 2 gives 10.
                double ps = MinimumNodeSpacing / ZoomLevel;
                switch (e.Key)
                {
                    case Key.Right:
                        this.WindowRect = new Rect(
                            this.WindowRect.Left + ps,
                            this.WindowRect.Top,
                            this.WindowRect.Width,
                            this.WindowRect.Height);
                        e.Handled = true;
                        break;
                    case Key.Left:
                        this.WindowRect = new Rect(
                            this.WindowRect.Left - ps,
                            this.WindowRect.Top,
                            this.WindowRect.Width,
                            this.WindowRect.Height);
                        e.Handled = true;
                        break;
                    case Key.Up:
                        this.WindowRect = new Rect(
                            this.WindowRect.Left,
                           this.WindowRect.Top - ps,
                            this.WindowRect.Width,
                            this.WindowRect.Height);
                        e.Handled = true;
                        break;
                    case Key.Down:
                        this.WindowRect = new Rect(
                            this.WindowRect.Left,
                            this.WindowRect.Top + ps,
                            this.WindowRect.Width,
                            this.WindowRect.Height);
                        e.Handled = true;
                        break;

                    case Key.Escape:
                        // If diagram is in a state of edit the Escape key ends this edit.
                        if (EditedItem != null)
                        {
                            EditedItem.EndEdit();
                            e.Handled = true;
                            break;
                        }
                        // If a panning is in progress the Escape key ends panning.
                        if (this._isPanning)
                        {
                            this._isPanning = false;
                            Mouse.OverrideCursor = null;
                            ReleaseMouseCapture();
                        }
                        // If a selection is in progress the Escape key ends selection.
                        if (this._isDraggingToSelect)
                        {
                            this._isDraggingToSelect = false;
                            View.DragRectangle.Visibility = Visibility.Collapsed;
                            Mouse.OverrideCursor = null;
                            ReleaseMouseCapture();
                        }
                        // If a zoom dragging is in progress the Escape key ends this drag.
                        else if (this._isDraggingToZoom)
                        {
                            this._isDraggingToZoom = false;

                            View.DragRectangle.Visibility = Visibility.Collapsed;
                            View.PreviewPath.Visibility = Visibility.Collapsed;
                            Mouse.OverrideCursor = null;
                            ReleaseMouseCapture();
                        }
                        // An open options pane takes precedence. Escape closes it and keeps the
                        // selection, and clears the selection only when no item drag is active.
                        if (View.OptionsPanePopup.IsOpen)
                        {
                            View.OptionsPanePopup.IsOpen = false;
                        }
                        else if (!EditHelper.IsDragging)
                        {
                            this.SelectedItems.Clear();
                        }
                        break;
                }
            }
            
        }

        /// <summary>
        /// Called before the KeyUp event occurs.
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (EditedItem != null && e.Key == Key.Escape)
            {
                EditedItem.EndEdit();
            }

            // Keyboard moves are collected in a single transaction, which is committed when a key
            // is released. A transaction that is already closed is just dropped.
            if (_itemsMovingTransaction != null)
            {
                if (!_itemsMovingTransaction.IsClosed)
                {
                    _itemsMovingTransaction.Commit();
                }
                _itemsMovingTransaction = null;
            }

            base.OnKeyUp(e);
        }

        /// <summary>
        /// Raises the initialized event.
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Items are built from data only when at least one source is set at initialisation.
            if (this.ItemsSource != null || this.ConnectionsSource != null)
            {
                this.InitializeItemsSource();
            }
        }

        /// <summary>
        /// Overridden. Returns class-specific instances of <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/> subclasses, to support UIA (UI Automation) infrastructure for this control.
        /// </summary>
        /// <returns>
        /// The class-specific subclass of <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/> for this <see cref="T:System.Windows.Controls.Control"/>.
        /// </returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new Infragistics.AutomationPeers.XamDiagramAutomationPeer(this);
        }

        /// <summary>
        /// Called before the <see cref="ItemAdding"/> event occurs.
        /// </summary>
        /// <param name="item">Associated <see cref="DiagramItem"/>.</param>
        /// <returns>True if item can be added, false if the operation is cancelled.</returns>
        protected virtual bool OnItemAdding(DiagramItem item)
        {
            // Raise the ItemAdding event. Provide a way for the handler to cancel addition, if necessary.
            DiagramItemAddingEventArgs e = new DiagramItemAddingEventArgs(item);
            e.RoutedEvent = XamDiagram.ItemAddingEvent;
            e.Source = this;
            RaiseEvent(e);
            // A cancelled add notifies the item before returning false, so the caller must not add
            // it.
            if (e.Cancel)
            {
                item.OnItemAddingCancelled();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called before the <see cref="ItemAdded"/> event occurs.
        /// </summary>
        /// <param name="item">Associated <see cref="DiagramItem"/>.</param>
        protected virtual void OnItemAdded(DiagramItem item)
        {
            DiagramItemAddedEventArgs e = new DiagramItemAddedEventArgs(item);
            e.RoutedEvent = XamDiagram.ItemAddedEvent;
            e.Source = this;
            RaiseEvent(e);
        }

        /// <summary>
        /// Called before the <see cref="ItemRemoving"/> event occurs.
        /// </summary>
        /// <param name="item">Associated <see cref="DiagramItem"/>.</param>
        /// <returns>True if item can be removed, false if the operation is cancelled.</returns>
        protected virtual bool OnItemRemoving(DiagramItem item)
        {
            // Raise the ItemRemoving event. Provide a way for the handler to cancel removal, if necessary.
            DiagramItemRemovingEventArgs e = new DiagramItemRemovingEventArgs(item);
            e.RoutedEvent = XamDiagram.ItemRemovingEvent;
            e.Source = this;
            RaiseEvent(e);
            if (e.Cancel)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called before the <see cref="ItemRemoved"/> event occurs.
        /// </summary>
        /// <param name="item">Associated <see cref="DiagramItem"/>.</param>
        protected virtual void OnItemRemoved(DiagramItem item)
        {
            DiagramItemRemovedEventArgs e = new DiagramItemRemovedEventArgs(item);
            e.RoutedEvent = XamDiagram.ItemRemovedEvent;
            e.Source = this;
            RaiseEvent(e);
        }

        #endregion //Base Class Overrides

        #region DiagramItem Methods

        private int AddContainerForItem(DiagramItem item)
        {
            item.IsInView = true;
            int index = this.AddContainerInZIndex(item);
            if (this.ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.Always)
            {
                item.ShowConnectionPointPresenters();
            }

            return index;
        }

        private int AddContainerInZIndex(DiagramItem item)
        {
            // The position is found among the items currently in view plus this item, in sorted
            // order. Children of DrawingPanel follow that order, so the z-order is preserved.
            int index = _sortedItems.Where(i => i.IsInView || i == item).ToList().IndexOf(item);

            // If the item is not found, or the index is beyond the current children, the item is
            // appended, which puts it on top.
            if (index == -1 || index >= View.DrawingPanel.Children.Count)
            {
                // No items present then add at the end
                View.DrawingPanel.Children.Add(item);
                index = View.DrawingPanel.Children.Count - 1;
            }
            else
            {
                View.DrawingPanel.Children.Insert(index, item);
            }
            return index;
        }
        #endregion //DiagramItem Methods

        #region View export/import

        private void ExportViewShapes(DiagramVisualData diagram)
        {
            diagram.Width = this.ActualWidth;
            diagram.Height = this.ActualHeight;

            diagram.Items = new DiagramItemsVisualData();

            if (this.Items != null)
            {
                for (int i = 0; i < this.Items.Count; i++)
                {
                    DiagramItemVisualData item = this.Items[i].ExportViewShapes();
                    diagram.Items.Add(item);
                }
            }

            diagram.MainGrid = this.ExportMainGridVisualData();
            diagram.HandlesLayer = this.ExportHandlesLayerVisualData();
            diagram.ConnectionPointsLayer = this.ExportConnectionPointsLayerVisualData();
            diagram.BoundsManager = this.BoundsManager != null ? this.BoundsManager.ExportVisualData() : null;

            // This walks a fixed path into the template, so it depends on the child order there.
            // The host's children at 2 and 3 must be the options button and popup.
            Panel popupHost = (Panel)VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(this, 0), 0), 1), 2);

            var optionsPaneButton = (Button)popupHost.Children[2];
            diagram.OptionsPaneButton = new DiagramOptionsPaneButtonVisualData();
            if (optionsPaneButton.Visibility == Visibility.Visible)
            {
                diagram.OptionsPaneButton.IsVisible = true;
                diagram.OptionsPaneButton.Width = optionsPaneButton.ActualWidth;
                diagram.OptionsPaneButton.Height = optionsPaneButton.ActualHeight;
                // Canvas positions are only read when the button is visible. A hidden button
                // exports only IsVisible = false.
                diagram.OptionsPaneButton.X = Canvas.GetLeft(optionsPaneButton);
                diagram.OptionsPaneButton.Y = Canvas.GetTop(optionsPaneButton);
            }
            else
            {
                diagram.OptionsPaneButton.IsVisible = false;
            }

            var optionsPanePopup = (Popup)popupHost.Children[3];
            var optionsPane = (DiagramOptionsPane)optionsPanePopup.Child;
            diagram.OptionsPane = optionsPane.ExportVisualData();
        }

        #endregion View export/import
    }
}
