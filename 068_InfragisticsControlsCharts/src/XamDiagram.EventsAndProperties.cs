namespace Infragistics.Controls.Charts
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Infragistics.Controls;
    using Infragistics.Undo;
    using Infragistics.Windows.Licensing;

    public partial class XamDiagram : Control, IOverviewPlusDetailControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Routed event arguments are stamped with the event and this control as source before the
        /// virtual hook runs, so overrides see complete arguments.
        /// </summary>
        internal void RaiseConnectionConnected(DiagramConnectionConnectedEventArgs args)
        {
            args.RoutedEvent = ConnectionConnectedEvent;
            args.Source = this;
            OnConnectionConnected(args);
        }

        /// <summary>Called when a new Connection is established between two <see cref="DiagramConnectionPoint"></see>s.  Equivalent to the ConnectionConnected event.</summary>
        protected virtual void OnConnectionConnected(DiagramConnectionConnectedEventArgs args)
        {
            this.RaiseEvent(args);
        }

        /// <summary>Occurs when the diagram is switching into edit mode.</summary>
        /// <remarks>
        /// <para>This event can be canceled to prevent entering edit mode.</para>
        /// </remarks>
        /// <seealso cref="DiagramNode.IsInEditMode"/>
        /// <seealso cref="XamDiagram.EditedItem"/>
        /// <seealso cref="DiagramEditModeEnteringEventArgs.CancelEditing"/>
        /// <seealso cref="XamDiagram.EditModeEnteringEvent">Routed event</seealso>
        /// <seealso cref="XamDiagram.OnEditModeEntering"/>
        /// <seealso cref="DiagramEditModeEnteringEventArgs"/>
        /// <seealso cref="XamDiagram.EditModeEntered"/>
        /// <seealso cref="XamDiagram.EditModeExiting"/>
        /// <seealso cref="XamDiagram.EditModeExited"/>
        /// <seealso cref="XamDiagram.AllowEdit"/>
        /// <seealso cref="AllowEditName"/>
        public event EventHandler<DiagramEditModeEnteringEventArgs> EditModeEntering
        {
            add { this.AddHandler(EditModeEnteringEvent, value); }
            remove { this.RemoveHandler(EditModeEnteringEvent, value); }
        }

        /// <summary>
        /// The Raise methods below follow the same pattern: they fill in the routed event and
        /// source, then call the overridable On method, which raises the event.
        /// </summary>
        internal void RaiseEditModeEntering(DiagramEditModeEnteringEventArgs args)
        {
            args.RoutedEvent = XamDiagram.EditModeEnteringEvent;
            args.Source = this;
            this.OnEditModeEntering(args);
        }

        /// <summary>
        /// Called when the diagram is switching into <see cref="DiagramNode.IsInEditMode">edit mode</see>.  Equivalent to the EditModeEntering event.
        /// </summary>
        /// <seealso cref="XamDiagram.EditModeEntering"/>
        /// <seealso cref="XamDiagram.EditModeEnteringEvent">Routed event</seealso>
        /// <seealso cref="DiagramEditModeEnteringEventArgs"/>
        /// <seealso cref="XamDiagram.AllowEdit"/>
        /// <seealso cref="AllowEditName"/>
        protected virtual void OnEditModeEntering(DiagramEditModeEnteringEventArgs args)
        {
            this.RaiseEvent(args);
        }

        /// <summary>Occurs after the diagram has switched into edit mode.</summary>
        /// <seealso cref="DiagramNode.IsInEditMode"/>
        /// <seealso cref="XamDiagram.EditedItem"/>
        /// <seealso cref="XamDiagram.EditModeEnteredEvent">Routed event</seealso>
        /// <seealso cref="XamDiagram.OnEditModeEntered"/>
        /// <seealso cref="DiagramEditModeEnteredEventArgs"/>
        /// <seealso cref="XamDiagram.EditModeEntering"/>
        /// <seealso cref="XamDiagram.EditModeExiting"/>
        /// <seealso cref="XamDiagram.EditModeExited"/>
        public event EventHandler<DiagramEditModeEnteredEventArgs> EditModeEntered
        {
            add { this.AddHandler(EditModeEnteredEvent, value); }
            remove { this.RemoveHandler(EditModeEnteredEvent, value); }
        }

        internal void RaiseEditModeEntered(DiagramEditModeEnteredEventArgs args)
        {
            args.RoutedEvent = XamDiagram.EditModeEnteredEvent;
            args.Source = this;
            this.OnEditModeEntered(args);
        }

        /// <summary>Called after the diagram has switched into <see cref="DiagramNode.IsInEditMode">edit mode</see>.  Equivalent to the EditModeEntered event.</summary>
        /// <seealso cref="XamDiagram.EditModeEntered"/>
        /// <seealso cref="XamDiagram.EditModeEnteredEvent">Routed event</seealso>
        /// <seealso cref="DiagramEditModeEnteredEventArgs"/>
        protected virtual void OnEditModeEntered(DiagramEditModeEnteredEventArgs args)
        {
            this.RaiseEvent(args);
        }

        /// <summary>Occurs when the diagram is switching out of edit mode.</summary>
        /// <remarks>
        /// <para>This event can be canceled to prevent finishing edit mode.</para>
        /// </remarks>
        /// <seealso cref="DiagramNode.IsInEditMode"/>
        /// <seealso cref="XamDiagram.EditedItem"/>
        /// <seealso cref="DiagramEditModeEnteringEventArgs.CancelEditing"/>
        /// <seealso cref="XamDiagram.EditModeExitingEvent">Routed event</seealso>
        /// <seealso cref="XamDiagram.OnEditModeExiting"/>
        /// <seealso cref="DiagramEditModeExitingEventArgs"/>
        /// <seealso cref="XamDiagram.EditModeEntering"/>
        /// <seealso cref="XamDiagram.EditModeEntered"/>
        /// <seealso cref="XamDiagram.EditModeExited"/>
        public event EventHandler<DiagramEditModeExitingEventArgs> EditModeExiting
        {
            add { this.AddHandler(EditModeExitingEvent, value); }
            remove { this.RemoveHandler(EditModeExitingEvent, value); }
        }

        internal void RaiseEditModeExiting(DiagramEditModeExitingEventArgs args)
        {
            args.RoutedEvent = XamDiagram.EditModeExitingEvent;
            args.Source = this;
            this.OnEditModeExiting(args);
        }

        /// <summary>Called when the diagram is switching out of <see cref="DiagramNode.IsInEditMode">edit mode</see>.  Equivalent to the EditModeExiting event.</summary>
        /// <seealso cref="XamDiagram.EditModeExiting"/>
        /// <seealso cref="XamDiagram.EditModeExitingEvent">Routed event</seealso>
        /// <seealso cref="DiagramEditModeExitingEventArgs"/>
        protected virtual void OnEditModeExiting(DiagramEditModeExitingEventArgs args)
        {
            this.RaiseEvent(args);
        }

        /// <summary>Occurs after the diagram has switched out of edit mode.</summary>
        /// <seealso cref="DiagramNode.IsInEditMode"/>
        /// <seealso cref="XamDiagram.EditedItem"/>
        /// <seealso cref="XamDiagram.EditModeExitedEvent">Routed event</seealso>
        /// <seealso cref="XamDiagram.OnEditModeExited"/>
        /// <seealso cref="DiagramEditModeExitedEventArgs"/>
        /// <seealso cref="XamDiagram.EditModeEntering"/>
        /// <seealso cref="XamDiagram.EditModeEntered"/>
        /// <seealso cref="XamDiagram.EditModeExiting"/>
        public event EventHandler<DiagramEditModeExitedEventArgs> EditModeExited
        {
            add { this.AddHandler(EditModeExitedEvent, value); }
            remove { this.RemoveHandler(EditModeExitedEvent, value); }
        }

        internal void RaiseEditModeExited(DiagramEditModeExitedEventArgs args)
        {
            args.RoutedEvent = XamDiagram.EditModeExitedEvent;
            args.Source = this;
            this.OnEditModeExited(args);
        }

        /// <summary>Called after the diagram has switched out of <see cref="DiagramNode.IsInEditMode">edit mode</see>.  Equivalent to the EditModeExited event.</summary>
        /// <seealso cref="XamDiagram.EditModeExited"/>
        /// <seealso cref="XamDiagram.EditModeExitedEvent">Routed event</seealso>
        /// <seealso cref="DiagramEditModeExitedEventArgs"/>
        protected virtual void OnEditModeExited(DiagramEditModeExitedEventArgs args)
        {
            this.RaiseEvent(args);
        }

        /// <summary>Occurs before a command is executed.</summary>
        /// <remarks>
        /// <para>This event can be canceled to prevent executing the command.</para>
        /// </remarks>
        /// <seealso cref="DiagramCommand"/>
        /// <seealso cref="DiagramCommandExecutingEventArgs.Cancel"/>
        /// <seealso cref="XamDiagram.CommandExecutingEvent">Routed event</seealso>
        /// <seealso cref="XamDiagram.OnCommandExecuting"/>
        /// <seealso cref="DiagramCommandExecutingEventArgs"/>
        /// <seealso cref="XamDiagram.CommandExecuted"/>
        public event EventHandler<DiagramCommandExecutingEventArgs> CommandExecuting
        {
            add { this.AddHandler(CommandExecutingEvent, value); }
            remove { this.RemoveHandler(CommandExecutingEvent, value); }
        }

        internal void RaiseCommandExecuting(DiagramCommandExecutingEventArgs args)
        {
            args.RoutedEvent = XamDiagram.CommandExecutingEvent;
            args.Source = this;
            this.OnCommandExecuting(args);
        }

        /// <summary>
        /// Called before a command is executed.  Equivalent to the CommandExecuting event.
        /// </summary>
        /// <seealso cref="DiagramCommand"/>
        /// <seealso cref="XamDiagram.CommandExecuting"/>
        /// <seealso cref="XamDiagram.CommandExecutingEvent">Routed event</seealso>
        /// <seealso cref="DiagramCommandExecutingEventArgs"/>
        protected virtual void OnCommandExecuting(DiagramCommandExecutingEventArgs args)
        {
            this.RaiseEvent(args);
        }

        /// <summary>Occurs after a command has been executed.</summary>
        /// <seealso cref="DiagramCommand"/>
        /// <seealso cref="XamDiagram.CommandExecutedEvent">Routed event</seealso>
        /// <seealso cref="XamDiagram.OnCommandExecuted"/>
        /// <seealso cref="DiagramCommandExecutedEventArgs"/>
        /// <seealso cref="XamDiagram.CommandExecuting"/>
        public event EventHandler<DiagramCommandExecutedEventArgs> CommandExecuted
        {
            add { this.AddHandler(CommandExecutedEvent, value); }
            remove { this.RemoveHandler(CommandExecutedEvent, value); }
        }

        internal void RaiseCommandExecuted(DiagramCommandExecutedEventArgs args)
        {
            args.RoutedEvent = XamDiagram.CommandExecutedEvent;
            args.Source = this;
            this.OnCommandExecuted(args);
        }

        /// <summary>Called after a command has been executed.  Equivalent to the CommandExecuted event.</summary>
        /// <seealso cref="DiagramCommand"/>
        /// <seealso cref="XamDiagram.CommandExecuted"/>
        /// <seealso cref="XamDiagram.CommandExecutedEvent">Routed event</seealso>
        /// <seealso cref="DiagramCommandExecutedEventArgs"/>
        protected virtual void OnCommandExecuted(DiagramCommandExecutedEventArgs args)
        {
            this.RaiseEvent(args);
        }

        #region Items
        /// <summary>Collection used to manage DiagramItems.</summary>
        /// <seealso cref="XamDiagram.ItemsSource"/>
        public DiagramItemsCollection Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>Collection used to manage DiagramItems.</summary>
        /// <seealso cref="XamDiagram.ItemsSource"/>
        public DiagramItemsCollection CopiedItems
        {
            get
            {
                return _copiedItems;
            }
        }
        #endregion //Items

        #region ItemsSource

        /// <summary>
        /// Gets/sets the collection used to generate the items of the diagram.
        /// </summary>
        /// <seealso cref="XamDiagram.ItemsSource"/>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(XamDiagram.ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnItemsSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
        }
        /// <summary>
        /// Invoked when the ItemsSource property is changed.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        /// <seealso cref="XamDiagram.ItemsSource"/>
        protected virtual void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            this.InitializeItemsSource();
        }

        #endregion //ItemsSource

        #region ConnectionsSource

        /// <summary>
        /// Gets/sets the collection used to generate the connections of the diagram.
        /// </summary>
        /// <seealso cref="XamDiagram.ConnectionsSource"/>
        public IEnumerable ConnectionsSource
        {
            get { return (IEnumerable)this.GetValue(XamDiagram.ConnectionsSourceProperty); }
            set { this.SetValue(ConnectionsSourceProperty, value); }
        }

        private static void OnConnectionsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnConnectionsSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
        }

        /// <summary>
        /// Invoked when the ConnectionsSource property is changed.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        /// <seealso cref="XamDiagram.ConnectionsSource"/>
        protected virtual void OnConnectionsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Connections are built together with the items, so a new connections source rebuilds
            // everything from both sources.
            this.InitializeItemsSource();
        }

        #endregion //ConnectionsSource

        #region NodeDefinitions

        /// <summary>Definitions used to defined the nodes drawn.</summary>
        /// <seealso cref="XamDiagram.ItemsSource"/>
        /// <seealso cref="XamDiagram.Items"/>
        /// <seealso cref="NodeDefinition"/>
        public NodeDefinitionCollection NodeDefinitions
        {
            get { return (NodeDefinitionCollection)this.GetValue(XamDiagram.NodeDefinitionsProperty); }
            set { this.SetValue(NodeDefinitionsProperty, value); }
        }

        private static void OnNodeDefinitionsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnNodeDefinitionsChanged((NodeDefinitionCollection)e.OldValue, (NodeDefinitionCollection)e.NewValue);
        }

        /// <summary>Invoked when the NodeDefinitions property has been changed.</summary>
        /// <param name="oldValue">The previous node definition collection that was assigned to this control.</param>
        /// <param name="newValue">The new node definition collection assigned to this control.</param>
        /// <seealso cref="XamDiagram.NodeDefinitions"/>
        protected void OnNodeDefinitionsChanged(NodeDefinitionCollection oldValue, NodeDefinitionCollection newValue)
        {
            // The items are rebuilt before the definitions are reattached, so the rebuild runs
            // while the old and new definitions are still each attached to the diagram or not.
            this.InitializeItemsSource();

            if (null != oldValue)
            {
                // Detached definitions are taken out of the helper panel and lose their diagram
                // link, so a collection that has been replaced no longer affects this control.
                oldValue.Diagram = null;

                foreach (NodeDefinition info in oldValue)
                {
                    PresentationUtilities.ReparentElement(_helperPanel, info, false);
                    info.Diagram = null;
                }
            }
            if (null != newValue)
            {
                newValue.Diagram = this;

                foreach (NodeDefinition info in newValue)
                {
                    // Definitions are hosted in the helper panel, which keeps them in the element
                    // tree of this control while they are not drawn themselves.
                    PresentationUtilities.ReparentElement(_helperPanel, info, true);
                    info.Diagram = this;
                }
            }

        }
        #endregion //NodeDefinitions

        #region ConnectionDefinitions

        /// <summary> Definitions used to defined the connections drawn.</summary>
        /// <seealso cref="XamDiagram.ConnectionsSource"/>
        /// <seealso cref="XamDiagram.Items"/>
        /// <seealso cref="ConnectionDefinitionStraight"/>
        public ConnectionDefinitionCollection ConnectionDefinitions
        {
            get { return (ConnectionDefinitionCollection)this.GetValue(XamDiagram.ConnectionDefinitionsProperty); }
            set { this.SetValue(ConnectionDefinitionsProperty, value); }
        }

        private static void OnConnectionDefinitionsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnConnectionDefinitionsChanged((ConnectionDefinitionCollection)e.OldValue, (ConnectionDefinitionCollection)e.NewValue);
        }

        /// <summary>Invoked when the ConnectionDefinitions property has been changed.</summary>
        /// <param name="oldValue">The previous connection definition collection that was assigned to this control.</param>
        /// <param name="newValue">The new connection definition collection assigned to this control.</param>
        /// <seealso cref="XamDiagram.ConnectionDefinitions"/>
        protected void OnConnectionDefinitionsChanged(ConnectionDefinitionCollection oldValue, ConnectionDefinitionCollection newValue)
        {
            // This follows the same order as node definitions: rebuild the items, then detach the
            // old collection and attach the new one.
            this.InitializeItemsSource();

            if (null != oldValue)
            {
                oldValue.Diagram = null;

                foreach (ConnectionDefinitionBase info in oldValue)
                {
                    PresentationUtilities.ReparentElement(_helperPanel, info, false);
                    info.Diagram = null;
                }
            }
            if (null != newValue)
            {
                newValue.Diagram = this;

                foreach (ConnectionDefinitionBase info in newValue)
                {
                    PresentationUtilities.ReparentElement(_helperPanel, info, true);
                    info.Diagram = this;
                }
            }

        }
        #endregion //ConnectionDefinitions

        #region ConnectionPointDefinitions

        private static void OnConnectionPointDefinitionsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnConnectionPointDefinitionsChanged((ConnectionPointDefinitionCollection)e.OldValue, (ConnectionPointDefinitionCollection)e.NewValue);
        }

        /// <summary>Invoked when the ConnectionPointDefinitions property has been changed.</summary>
        /// <param name="oldValue">The previous connection point definition collection that was assigned to this control.</param>
        /// <param name="newValue">The new connection point definition collection assigned to this control.</param>
        /// <seealso cref="XamDiagram.ConnectionPointDefinitions"/>
        protected void OnConnectionPointDefinitionsChanged(ConnectionPointDefinitionCollection oldValue, ConnectionPointDefinitionCollection newValue)
        {
            // This follows the same order as node definitions: rebuild the items, then detach the
            // old collection and attach the new one.
            this.InitializeItemsSource();

            if (null != oldValue)
            {
                oldValue.Diagram = null;

                foreach (ConnectionPointDefinition info in oldValue)
                {
                    PresentationUtilities.ReparentElement(_helperPanel, info, false);
                    info.Diagram = null;
                }
            }
            if (null != newValue)
            {
                newValue.Diagram = this;

                foreach (ConnectionPointDefinition info in newValue)
                {
                    PresentationUtilities.ReparentElement(_helperPanel, info, true);
                    info.Diagram = this;
                }
            }
        }

        /// <summary>Collection of ConnectionPointDefinition.</summary>
        /// <seealso cref="XamDiagram.ConnectionsSource"/>
        /// <seealso cref="XamDiagram.Items"/>
        /// <seealso cref="ConnectionPointDefinition"/>
        public ConnectionPointDefinitionCollection ConnectionPointDefinitions
        {
            get { return (ConnectionPointDefinitionCollection)this.GetValue(ConnectionPointDefinitionsProperty); }
            set { this.SetValue(ConnectionPointDefinitionsProperty, value); }
        }

        #endregion //ConnectionPointDefinitions

        #region Layout

        /// <summary>The Instance of layout that is used to layout the Diagram.</summary>
        /// <seealso cref="DiagramGridLayout"/>
        /// <seealso cref="DiagramForceDirectedLayout"/>
        /// <seealso cref="DiagramHierarchicalTreeLayout"/>
        /// <seealso cref="DiagramLayeredLayout"/>
        /// <seealso cref="DiagramRadialTreeLayout"/>
        public IDiagramLayout Layout
        {
            get { return (IDiagramLayout)this.GetValue(XamDiagram.LayoutProperty); }
            set { this.SetValue(LayoutProperty, value); }
        }

        private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            ((XamDiagram)d).OnLayoutChanged((IDiagramLayout)args.OldValue, (IDiagramLayout)args.NewValue);
        }
        /// <summary>Invoked when the Layout property has been changed.</summary>
        /// <param name="oldValue">The previous layout that was assigned to this control.</param>
        /// <param name="newValue">The new layout assigned to this control.</param>
        private void OnLayoutChanged(IDiagramLayout oldValue, IDiagramLayout newValue)
        {
            // Only a layout that is a FrameworkElement is moved in or out of the helper panel; any
            // other IDiagramLayout is used as it is.
            FrameworkElement item = oldValue as FrameworkElement;

            if (null != item)
                PresentationUtilities.ReparentElement(_helperPanel, item, false);

            FrameworkElement newItem = newValue as FrameworkElement;

            if (null != newItem)
                PresentationUtilities.ReparentElement(_helperPanel, newItem, true);

            // Changing the layout only marks the arrange as dirty and schedules it, so several
            // changes made together cause one arrange.
            this.IsArrangeDirty = true;
            this.View.ScheduleArrange();
        }
        #endregion //Layout

        #region Zooming/Panning

        #region WorldRect

        /// <summary>
        /// Gets the bounding rectangle of all of the items in the diagram in world coordinates (1:1 with logical device coordinates, e.g. before being affected by the Dpi or the ZoomLevel of the diagram).  This may include space for connections that do not visually intersect the bounding rectangles of their targets.
        /// </summary>
        /// <seealso cref="WindowRectProperty"/>
        /// <seealso cref="XamDiagram.ZoomLevel"/>
        public Rect WorldRect
        {
            get { return (Rect)this.GetValue(XamDiagram.WorldRectProperty); }
            private set { this.SetValue(WorldRectPropertyKey, value); }
        }

        private static void OnWorldRectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnWorldRectChanged((Rect)e.OldValue, (Rect)e.NewValue);
        }

        /// <summary>Called when WorldRectProperty has been changed.</summary>
        protected virtual void OnWorldRectChanged(Rect oldValue, Rect newValue)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(WorldRectPropertyName));
            this.UpdateNavigators();
        }

        #endregion //WorldRect

        #region WindowRect

        /// <summary>Gets/sets the origin and dimensions of the visible window in the virtual coordinate system of the diagram control.</summary>
        /// <seealso cref="ViewportRectProperty"/>
        /// <seealso cref="WorldRectProperty"/>
        public Rect WindowRect
        {
            get { return (Rect)this.GetValue(XamDiagram.WindowRectProperty); }
            set { this.SetValue(WindowRectProperty, value); }
        }

        /// <summary>
        /// Adjustment needs the viewport size, so before the first measure the requested value
        /// passes through unchanged and is handled later by the window change handler.
        /// </summary>
        private static object CoerceWindowRect(DependencyObject d, object baseValue)
        {
            var diagram = (XamDiagram)d;

            if (!diagram.ViewportRect.IsEmpty)
                return diagram.Adjust((Rect)baseValue, AdjustmentPriority.Worst);

            return baseValue;
        }

        private static void OnWindowRectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnWindowRectChanged((Rect)e.OldValue, (Rect)e.NewValue);
        }

        /// <summary>Called when WindowRectProperty has been changed.</summary>
        protected virtual void OnWindowRectChanged(Rect oldValue, Rect newValue)
        {
            // ZoomLevel is derived from WindowRect and has no storage of its own, so its change is
            // raised on every window change, even the ones that are later replaced.
            this.OnPropertyChanged(new PropertyChangedEventArgs(ZoomLevelPropertyName));

            // An empty window rect is replaced by the full viewport as soon as the viewport has a
            // size, so the window is never left empty once the control is laid out.
            if (newValue.IsEmpty)
            {
                if (!ViewportRect.IsEmpty)
                    WindowRect = ViewportRect;
            }
            else
            {
                if (ViewportRect.IsEmpty)
                {
                    _initialWindowRect = newValue;
                }
                else if (!_initialWindowRect.IsEmpty)
                {
                    // position the window rect
                    Rect initialWindowRect = _initialWindowRect;
                    _initialWindowRect = Rect.Empty;
                    _initialZoomLevel = double.NaN;
                    this.WindowRect = initialWindowRect;
                }
                else if (!double.IsNaN(_initialZoomLevel))
                {
                    this.ZoomLevel = _initialZoomLevel;
                }
                else
                {
                    // The scale is taken from the width alone and applied to both axes, so the
                    // drawing keeps its aspect ratio. A 1000 wide viewport showing a 500 wide
                    // window scales by 2.
                    var w = ViewportRect.Width / newValue.Width;
                    _zoomTransform.ScaleX = w;
                    _zoomTransform.ScaleY = w;
                    // The pan moves the drawing by the negated window origin, so the window's top
                    // left corner lands at the viewport origin after scaling.
                    _panTransform.X = -this.WindowRect.X;
                    _panTransform.Y = -this.WindowRect.Y;
                    this.UpdateZoomLevelDisplayText();

                    this.OnPropertyChanged(new PropertyChangedEventArgs(WindowRectPropertyName));
                    this.UpdateNavigators();
                    this.UpdateHandles();
                    this.UpdateConnectionPointPresenters();

                    // An open options pane popup is closed and replaced by its button on every pan
                    // or zoom, since the popup would otherwise stay at a position that no longer
                    // matches the view; a closed pane is only repositioned.
                    var optionsPanePopup = View.OptionsPanePopup;
                    var isOpen = optionsPanePopup != null ? optionsPanePopup.IsOpen : false;
                    if (isOpen)
                    {
                        View.OptionsPanePopup.IsOpen = false;
                        this.ShowOptionsPaneButton();
                    }
                    else
                        this.RepositionOptionsPane();

                    // Virtualize objects relative to the current window rect
                    if (this.BoundsManager != null)
                    {
                        // Left to Right (items added to the left and right)
                        UpdateVirtualizedContent(oldValue.Right, newValue.Right, EdgeType.Left);
                        UpdateVirtualizedContent(oldValue.Left, newValue.Left, EdgeType.Right);

                        // Top to Bottom (items added to the top and bottom side's)
                        UpdateVirtualizedContent(oldValue.Top, newValue.Top, EdgeType.Bottom);
                        UpdateVirtualizedContent(oldValue.Bottom, newValue.Bottom, EdgeType.Top);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the scene based on the view rect changes.
        /// </summary>
        /// <param name="oldValue">The old value of the <see cref="WindowRect"/>.</param>
        /// <param name="newValue">The new value of the <see cref="WindowRect"/>.</param>
        /// <param name="edgeType">The edge type.</param>
        private void UpdateVirtualizedContent(double oldValue, double newValue, EdgeType edgeType)
        {
            bool isBoundsMovement;
            var range = this.BoundsManager.GetIdexesInRange(oldValue, newValue, edgeType, out isBoundsMovement);

            // Only act when the window rect crossed item bounds.
            if (range.Item1 != range.Item2)
            {
                // Current objects in view
                IList<BoundIndexes> indexes = this.BoundsManager.GetValueIndexes(edgeType);

                // Remove the items (move towards an object)
                if (isBoundsMovement)
                {
                    // Items crossed while the edge moves toward them are dropped with no
                    // intersection test, which relies on the bounds manager's range holding only
                    // items that have left the view.
                    for (int index = range.Item1; index < range.Item2; index++)
                    {
                        // Virtualized the item
                        BoundIndexes bIndex = indexes[index];
                        DiagramItem diagramItem = bIndex.DiagramItem;
                        this.VirtualizeItem(diagramItem);
                    }
                }
                else // Add the items (move away from an object)
                {
                    // An item crossed while moving away is revealed only when it really intersects
                    // the new window, because crossing one edge does not mean the item is inside
                    // on the other axis.
                    for (int index = range.Item1; index < range.Item2; index++)
                    {
                        BoundIndexes bIndex = indexes[index];
                        DiagramItem diagramItem = bIndex.DiagramItem;
                        Rect bounds = diagramItem.Bounds;
                        Rect worldRect = this.WindowRect;
                        if (bounds.IntersectsWith(worldRect))
                        {
                            // Reveal the item
                            this.DevirtualizeItem(diagramItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the item from the drawing panel while it is out of view.
        /// </summary>
        /// <param name="diagramItem">The diagram item to virtualize.</param>
        internal void VirtualizeItem(DiagramItem diagramItem)
        {
            // The IsInView check makes virtualizing idempotent, so an item reached through two
            // edges in one move is not removed twice.
            if (diagramItem.IsInView)
            {
                // Connection point presenters are hidden before the item leaves the panel, so none
                // are left showing for an item that is no longer drawn.
                diagramItem.HideConnectionPointPresenters();

                View.DrawingPanel.Children.Remove(diagramItem);
                diagramItem.IsInView = false;
            }
        }

        /// <summary>
        /// Adds the item back to the drawing panel when it comes into view.
        /// </summary>
        /// <param name="diagramItem">The diagram item to reveal.</param>
        internal void DevirtualizeItem(DiagramItem diagramItem)
        {
            // Revealing is idempotent as well; an item already in view is never given a second
            // container.
            if (!diagramItem.IsInView)
            {
                AddContainerForItem(diagramItem);
            }
        }

        #endregion //WindowRect

        #region PreviewRect

        /// <summary>Gets/sets the dimensions of the preview window for the overview area of the navigator.</summary>
        public Rect PreviewRect
        {
            get { return (Rect)this.GetValue(XamDiagram.PreviewRectProperty); }
            set { this.SetValue(PreviewRectProperty, value); }
        }

        private static void OnPreviewRectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnPreviewRectChanged((Rect)e.OldValue, (Rect)e.NewValue);
        }

        /// <summary>Called when PreviewRectProperty has been changed.</summary>
        protected virtual void OnPreviewRectChanged(Rect oldValue, Rect newValue)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(PreviewRectPropertyName));
            this.UpdateNavigators();
        }

        #endregion //PreviewRect

        #region ViewportRect

        /// <summary>Gets the size and position of the rectangle that contains the diagram and other controls.</summary>
        public Rect ViewportRect
        {
            get
            {
                return _viewportRect;
            }
            private set
            {
                // Equal values are ignored, so the change handler runs only for a real change and
                // its WindowRect sets cannot loop through here.
                if (this.ViewportRect != value)
                {
                    Rect oldValue = this.ViewportRect;
                    _viewportRect = value;
                    this.OnViewportRectChanged(oldValue, this.ViewportRect);
                }
            }
        }

        /// <summary>Called when ViewportRect has been changed.</summary>
        protected virtual void OnViewportRectChanged(Rect oldValue, Rect newValue)
        {
            if (!newValue.IsEmpty && null != View.PreviewPath)
            {
                ((this.View.PreviewPath.Data as GeometryGroup).Children[0] as RectangleGeometry).Rect = newValue;

                if (this.WindowRect.IsEmpty)
                {
                    // initialize the rect to the default position and restored size
                    WindowRect = newValue;
                }
                else
                {
                    // if the viewport size changes, don't change the size of the window
                    Rect windowRect = this.WindowRect;
                    windowRect.Width = newValue.Width / _lastValidZoomLevel;
                    windowRect.Height = newValue.Height / _lastValidZoomLevel;
                    WindowRect = windowRect;
                }
            }

            // An arrange is scheduled even for an empty viewport, so layout keeps running when the
            // control collapses to zero size.
            View.ScheduleArrange();
            this.OnPropertyChanged(new PropertyChangedEventArgs(ViewportRectPropertyName));
        }

        #endregion //ViewportRect

        #region ZoomLevel Property

        /// <summary>Gets/sets the zoom level in a percent form i.e. <b>1.0</b> = <b>100%</b>.</summary>
        [DefaultValue(1.0)]
        public double ZoomLevel
        {
            get
            {
                // A zoom level waiting for the viewport is reported as is, so reading back a value
                // set before layout returns that same value.
                if (!double.IsNaN(_initialZoomLevel))
                    return _initialZoomLevel;

                if (this.WindowRect.IsEmpty || this.ViewportRect.IsEmpty)
                    return 1.0;

                // The smaller of the two axis ratios is used, so the whole window always fits the
                // viewport. A 1000 by 500 viewport on a 500 by 500 window gives min(2, 1) = 1.
                double result = Math.Min(this.ViewportRect.Width / this.WindowRect.Width,
                                         this.ViewportRect.Height / this.WindowRect.Height);

                // A zero window size gives infinity or NaN, and 1.0 is used in its place so
                // zooming and resizing never work with a value that is not a number.
                if (double.IsNaN(result) || double.IsInfinity(result))
                    result = 1.0;

                // Only a zoom taken from a non-zero viewport is cached, since the viewport resize
                // handler divides by this cached value to size the window.
                if (this.ViewportRect.Width != 0 && this.ViewportRect.Height != 0)
                    _lastValidZoomLevel = result;

                return result;
            }
            set
            {
                // Before the viewport and world rect exist the value is only stored and not
                // clamped; it is applied and clamped later through the window change handler.
                if (this.ViewportRect.IsEmpty || this.WorldRect.IsEmpty)
                {
                    _initialZoomLevel = value;
                    return;
                }
                _initialZoomLevel = double.NaN;

                double currentZoomLevel = this.ZoomLevel;
                // The requested value is clamped first, so the ratio below is always between two
                // allowed zoom levels.
                double newZoomLevel = this.ClampZoomLevel(value);

                // A ratio above 1 means zooming out and the window grows by that factor. Going
                // from zoom 1 to 2 gives 0.5, halving the window around its centre.
                double ratio = currentZoomLevel / newZoomLevel;

                // We want to zoom in on the middle of the current view window point 
                Point midPoint = this.ViewportToWorld(new Point(this.ViewportRect.Width / 2, this.ViewportRect.Height / 2));

                // Each side is scaled about the world point under the viewport centre, so that
                // point stays fixed on screen during the zoom.
                double leftSide = (ratio * (this.WindowRect.Left - midPoint.X)) + midPoint.X;
                double bottomSide = (ratio * (this.WindowRect.Bottom - midPoint.Y)) + midPoint.Y;
                double rightSide = (ratio * (this.WindowRect.Right - midPoint.X)) + midPoint.X;
                double topSide = (ratio * (this.WindowRect.Top - midPoint.Y)) + midPoint.Y;

                WindowRect = new Rect(leftSide, topSide, rightSide - leftSide, bottomSide - topSide);

            }
        }
        #endregion //ZoomLevel

        #region NavigationPane

        /// <summary>Gets the pane used to display the preview of the Diagram. This property is explicitly exposed to allow for the rearrangement of the UI.</summary>
        /// <remarks>
        /// <para>The placement and look of the NavigationPane can be modified through the following XamDiagram properties:
        /// <list type="bullet">
        /// <item><see cref="XamDiagram.NavigationPaneVisibility"/></item>
        /// <item><see cref="XamDiagram.NavigationPaneHorizontalAlignment"/></item>
        /// <item><see cref="XamDiagram.NavigationPaneVerticalAlignment"/></item>
        /// <item><see cref="XamDiagram.ViewportRect"/></item>
        /// <item><see cref="XamDiagram.WindowRect"/></item>
        /// </list></para>
        /// </remarks>
        [Browsable(false)]
        public XamOverviewPlusDetailPane NavigationPane { get; internal set; }


        #region NavigationPaneHorizontalAlignment Property

        /// <summary>Gets/sets the value for horizontal placement of the navigation pane within the xamDiagram.</summary>
        /// <seealso cref="XamDiagram.NavigationPaneHorizontalAlignmentProperty"/>
        public HorizontalAlignment NavigationPaneHorizontalAlignment
        {
            get { return (HorizontalAlignment)this.GetValue(XamDiagram.NavigationPaneHorizontalAlignmentProperty); }
            set { this.SetValue(NavigationPaneHorizontalAlignmentProperty, value); }
        }
        #endregion //NavigationPaneHorizontalAlignment Property


        #region NavigationPaneVerticalAlignment Property

        /// <summary>Gets/sets the value for vertical placement of the navigation pane within the xamDiagram.</summary>
        /// <seealso cref="XamDiagram.NavigationPaneVerticalAlignmentProperty"/>
        public VerticalAlignment NavigationPaneVerticalAlignment
        {
            get { return (VerticalAlignment)this.GetValue(XamDiagram.NavigationPaneVerticalAlignmentProperty); }
            set { this.SetValue(NavigationPaneVerticalAlignmentProperty, value); }
        }
        #endregion //NavigationPaneVerticalAlignment Property


        #region NavigationPaneVisibility

        /// <summary>Gets/sets the visibility of the navigation pane.</summary>
        /// <remarks>
        /// <para>The placement and look of the NavigationPane can be modified through the following XamDiagram properties:
        /// <list type="bullet">
        /// <item><see cref="XamDiagram.NavigationPane"/></item>
        /// <item><see cref="XamDiagram.NavigationPaneHorizontalAlignment"/></item>
        /// <item><see cref="XamDiagram.NavigationPaneVerticalAlignment"/></item>
        /// <item><see cref="XamDiagram.ViewportRect"/></item>
        /// <item><see cref="XamDiagram.WindowRect"/></item>
        /// </list></para>
        /// </remarks>
        /// <seealso cref="XamDiagram.NavigationPane"/>
        /// <seealso cref="XamDiagram.NavigationPaneVisibilityProperty"/>
        /// <seealso cref="XamDiagram.NavigationPaneHorizontalAlignment"/>
        /// <seealso cref="XamDiagram.NavigationPaneVerticalAlignment"/>
        public Visibility NavigationPaneVisibility
        {
            get { return (Visibility)this.GetValue(XamDiagram.NavigationPaneVisibilityProperty); }
            set { this.SetValue(NavigationPaneVisibilityProperty, value); }
        }

        private static void OnNavigationPaneVisibilityPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).UpdatePreviewItemsState();
        }

        private void UpdatePreviewItemsState()
        {
            // Nothing can be done until the template supplies the preview host; this returns
            // early, so the state is not applied then.
            if (this.View.VisualHost == null)
                return;

            Visibility visibility = this.NavigationPaneVisibility;
            if (visibility == Visibility.Visible)
            {
                // Showing the pane adds a preview for every item, while hiding it drops all
                // previews, so the previews are only built while the pane is visible.
                foreach (DiagramItem item in this.Items)
                    AddPreviewItemInZIndex(item, null);
            }
            else
                this.View.VisualHost.Children.Clear();
        }
        #endregion //NavigationPaneVisibility


        #region OptionsPaneVisibility

        /// <summary>Gets/sets the visibility of the options pane of the Diagram.</summary>
        /// <seealso cref="XamDiagram.OptionsPaneVisibilityProperty"/>
        /// <seealso cref="XamDiagram.NavigationPane"/>
        /// <seealso cref="XamDiagram.NavigationPaneHorizontalAlignment"/>
        /// <seealso cref="XamDiagram.NavigationPaneVerticalAlignment"/>
        /// <seealso cref="XamDiagram.NavigationPaneVisibility"/>
        public Visibility OptionsPaneVisibility
        {
            get { return (Visibility)this.GetValue(XamDiagram.OptionsPaneVisibilityProperty); }
            set { this.SetValue(OptionsPaneVisibilityProperty, value); }
        }

        private static void OnOptionsPaneVisibilityChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnOptionsPaneVisibilityChanged((Visibility)e.OldValue, (Visibility)e.NewValue);
        }

        /// <summary>Invoked when the <see cref="P:Infragistics.Controls.Charts.XamDiagram.OptionsPaneVisibility"/> property is changed.</summary>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        protected virtual void OnOptionsPaneVisibilityChanged(Visibility oldValue, Visibility newValue)
        {
            // The button is removed and then shown again so it picks up the new visibility, but
            // only once the template parts exist.
            if (_isTemplateApplied)
            {
                this.HideOptionsPaneButton();
                this.ShowOptionsPaneButton();
            }
        }
        #endregion //OptionsPaneVisibility


        #region OptionsPanePlacement Property

        /// <summary>Gets/sets the placement of the <see cref="XamDiagram"/> options when the <see cref="XamDiagram.OptionsPaneVisibility"/> is <b>Visible</b>.</summary>
        /// <seealso cref="XamDiagram.OptionsPanePlacementProperty"/>
        /// <seealso cref="XamDiagram.NavigationPane"/>
        /// <seealso cref="XamDiagram.NavigationPaneHorizontalAlignment"/>
        /// <seealso cref="XamDiagram.NavigationPaneVerticalAlignment"/>
        /// <seealso cref="XamDiagram.NavigationPaneVisibility"/>
        /// <seealso cref="XamDiagram.OptionsPaneVisibility"/>
        public DiagramOptionsPanePlacementMode OptionsPanePlacement
        {
            get { return (DiagramOptionsPanePlacementMode)this.GetValue(XamDiagram.OptionsPanePlacementProperty); }
            set { this.SetValue(OptionsPanePlacementProperty, value); }
        }

        private static void OnOptionsPanePlacementChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnOptionsPanePlacementChanged((DiagramOptionsPanePlacementMode)e.OldValue, (DiagramOptionsPanePlacementMode)e.NewValue);
        }

        /// <summary>Invoked when the <see cref="P:Infragistics.Controls.Charts.XamDiagram.OptionsPanePlacement"/> property is changed.</summary>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        protected virtual void OnOptionsPanePlacementChanged(DiagramOptionsPanePlacementMode oldValue, DiagramOptionsPanePlacementMode newValue)
        {
            this.RepositionOptionsPane();
        }
        #endregion //OptionsPanePlacement Property

        #endregion //NavigationPane


        #endregion //Zooming/Panning


        #region Selection

        #region SelectedItems

        /// <summary>A collection of selected items.</summary>
        /// <seealso cref="SelectedItem"/>
        /// <seealso cref="SelectedDataItems"/>
        [Browsable(false)]
        public SelectedDiagramItemCollection SelectedItems
        {
            get
            {
                return _selectedItems;
            }
        }
        #endregion //SelectedItems

        #region SelectedDataItems

        /// <summary>Collection of the data items currently selected</summary>
        /// <seealso cref="SelectedItems"/>
        /// <seealso cref="DiagramSelectionMode"/>
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object[] SelectedDataItems
        {
            get { return (object[])this.GetValue(XamDiagram.SelectedDataItemsProperty); }
            set { this.SetValue(SelectedDataItemsProperty, value); }
        }

        private static void OnSelectedDataItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnSelectedDataItemsChanged((object[])e.OldValue, (object[])e.NewValue);
        }

        /// <summary>Called when SelectedDataItemsProperty has been changed.</summary>
        protected virtual void OnSelectedDataItemsChanged(object[] oldValue, object[] newValue)
        {
            // if we are currently in the process of setting the data items, we don't want to 
            // do any work in response to the property changing
            if (!_isSettingSelectedDataItems)
            {
                this.SetSelectedDataItemsExternal(newValue);
            }
        }
        #endregion //SelectedDataItems

        #region SelectionMode

        /// <summary>Gets/Sets the selection mode used for selecting <see cref="DiagramItem"/>s</summary>
        public DiagramSelectionMode SelectionMode
        {
            get { return (DiagramSelectionMode)this.GetValue(XamDiagram.SelectionModeProperty); }
            set { this.SetValue(XamDiagram.SelectionModeProperty, value); }
        }

        private static void SelectionModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            XamDiagram diagram = (XamDiagram)obj;
            diagram.OnPropertyChanged(new PropertyChangedEventArgs(SelectionModePropertyName));
            // A mode that cannot hold the current selection clears all of it rather than trimming
            // it: None always clears, and Single clears only when more than one item is selected.
            if (diagram.SelectionMode == DiagramSelectionMode.None || (diagram.SelectionMode == DiagramSelectionMode.Single && diagram.SelectedItems.Count > 1))
                diagram.SelectedItems.Clear();
        }
        #endregion //SelectionMode

        #region DefaultDragInteraction

        /// <summary>
        /// Specifies the type of interaction to perform when dragging on a node or the canvas of the diagram.
        /// </summary>
        public DiagramDragInteraction DefaultDragInteraction
        {
            get { return (DiagramDragInteraction)this.GetValue(DefaultDragInteractionProperty); }
            set { this.SetValue(DefaultDragInteractionProperty, value); }
        }
        #endregion //DefaultDragInteraction

        #region Tool

        /// <summary>Gets/sets the tool used for interacting with the diagram.</summary>
        public DiagramTool Tool
        {
            get { return (DiagramTool)this.GetValue(ToolProperty); }
            set { this.SetValue(ToolProperty, value); }
        }
        #endregion //Tool 

        #region ConnectionPointsDisplayMode

        /// <summary>Gets or sets the view options when connection points should be shown relative to the nodes in the XamDiagram.</summary>
        /// <seealso cref="ConnectionPointDefinitions"/>
        /// <seealso cref="ConnectionPointDefinitionsProperty"/>
        /// <seealso cref="ConnectionPointsDisplayModeProperty"/>
        public DiagramConnectionPointsDisplayMode ConnectionPointsDisplayMode
        {
            get { return (DiagramConnectionPointsDisplayMode)this.GetValue(XamDiagram.ConnectionPointsDisplayModeProperty); }
            set { this.SetValue(ConnectionPointsDisplayModeProperty, value); }
        }

        private static void OnConnectionPointsDisplayModeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnConnectionPointsDisplayModeChanged((DiagramConnectionPointsDisplayMode)e.OldValue, (DiagramConnectionPointsDisplayMode)e.NewValue);
        }

        /// <summary>Called when the ConnectionPointsDisplayMode property has changed.</summary>
        protected virtual void OnConnectionPointsDisplayModeChanged(DiagramConnectionPointsDisplayMode oldValue, DiagramConnectionPointsDisplayMode newValue)
        {
            // The hidden check runs before a switch to Hidden, so a change that touches Hidden
            // updates the presenters only once.
            if (DiagramConnectionPointsDisplayMode.Hidden == newValue)
            {
                foreach (DiagramNode item in this.Items.OfType<DiagramNode>())
                {
                    item.HideConnectionPointPresenters();
                }
            }
            else if (DiagramConnectionPointsDisplayMode.Hidden == oldValue)
            {
                this.ShowConnectionPointPresenters();
            }


        }
        #endregion //ConnectionPointsDisplayMode

        #endregion //Selection


        #region Editing

        #region UndoManager

        private static void UndoManagerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            XamDiagram diagram = (XamDiagram)obj;

            diagram.OnUndoManagerChanged((UndoManager)e.OldValue, (UndoManager)e.NewValue);

            diagram.OnPropertyChanged(new PropertyChangedEventArgs(UndoManagerPropertyName));
        }

        /// <summary>Invoked when the <see cref="P:Infragistics.Controls.Charts.XamDiagram.UndoManager"/> dependency property is changed.</summary>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        /// <seealso cref="P:Infragistics.Controls.Charts.XamDiagram.UndoManager"/>
        /// <seealso cref="P:Infragistics.Controls.Charts.XamDiagram.IsUndoEnabled"/>
        protected virtual void OnUndoManagerChanged(UndoManager oldValue, UndoManager newValue)
        {
            if (oldValue != null)
            {
                // Only the undo units that target this diagram are removed from the old manager,
                // so a manager shared with other controls keeps their history.
                oldValue.RemoveAll(unit => unit.Target == this, true);
            }
        }

        /// <summary>Gets/sets the undo manager used for the Diagram.</summary>
        /// <seealso cref="P:Infragistics.Controls.Charts.XamDiagram.UndoManagerProperty"/>
        /// <seealso cref="P:Infragistics.Controls.Charts.XamDiagram.IsUndoEnabled"/>
        public UndoManager UndoManager
        {
            get { return (UndoManager)this.GetValue(XamDiagram.UndoManagerProperty); }
            set { this.SetValue(UndoManagerProperty, value); }
        }
        #endregion //UndoManager

        #region IsUndoEnabled

        private static void IsUndoEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            XamDiagram diagram = (XamDiagram)obj;
            diagram.OnIsUndoEnabledChanged((bool)e.OldValue, (bool)e.NewValue);
            diagram.OnPropertyChanged(new PropertyChangedEventArgs(IsUndoEnabledPropertyName));
        }

        /// <summary>Called when the <see cref="P:Infragistics.Controls.Charts.XamDiagram.IsUndoEnabled"/> dependency property has been changed.</summary>
        /// <param name="oldValue">The <see cref="P:Infragistics.Controls.Charts.XamDiagram.IsUndoEnabled"/> property's prior value.</param>
        /// <param name="newValue">The <see cref="P:Infragistics.Controls.Charts.XamDiagram.IsUndoEnabled"/> property's new value.</param>
        /// <seealso cref="P:Infragistics.Controls.Charts.XamDiagram.IsUndoEnabled"/>
        /// <seealso cref="P:Infragistics.Controls.Charts.XamDiagram.UndoManager"/>
        protected virtual void OnIsUndoEnabledChanged(bool oldValue, bool newValue)
        {
            // Turning undo off clears the history, so turning it back on cannot replay actions
            // taken while it was off.
            if (newValue == false)
                this.ClearUndoRedoHistory(true);
        }

        /// <summary>
        /// Gets/sets a value indicating whether the undo and redo functionality for this Diagram is enabled.
        /// </summary>
        /// <seealso cref="P:Infragistics.Controls.Charts.XamDiagram.IsUndoEnabledProperty"/>
        /// <seealso cref="P:Infragistics.Controls.Charts.XamDiagram.UndoManager"/>
        public bool IsUndoEnabled
        {
            get { return (bool)this.GetValue(XamDiagram.IsUndoEnabledProperty); }
            set { this.SetValue(IsUndoEnabledProperty, value); }
        }
        #endregion //IsUndoEnabled

        #region IsDragging

        /// <summary>
        /// Gets a value indicating whether the user is currently dragging a node or connector.
        /// </summary>
        /// <seealso cref="P:Infragistics.Controls.Charts.XamDiagram.IsDraggingProperty"/>
        public bool IsDragging
        {
            get { return (bool)this.GetValue(IsDraggingProperty); }
            internal set { this.SetValue(IsDraggingPropertyKey, value); }
        }
        #endregion

        #region AllowEdit

        /// <summary>Determines whether editing is enabled for the Diagram</summary>
        public bool AllowEdit
        {
            get { return (bool)this.GetValue(XamDiagram.AllowEditProperty); }
            set { this.SetValue(XamDiagram.AllowEditProperty, value); }
        }

        private static void OnAllowEditChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnAllowEditChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>Called when AllowEditProperty has been changed.</summary>
        protected virtual void OnAllowEditChanged(bool oldValue, bool newValue)
        {
            // The edited item ends its edit when needed, so turning AllowEdit off does not leave
            // an editor open.
            if (oldValue != newValue)
            {
                this.OnPropertyChanged(new PropertyChangedEventArgs(XamDiagram.AllowEditName));
                if (null != EditedItem)
                    EditedItem.EndEditIfNecessary();
            }
        }
        #endregion //AllowEdit

        #region AllowDelete

        /// <summary>
        /// Gets or sets whether users are allowed to delete nodes and/or connections with the Delete key.
        /// </summary>
        public bool AllowDelete
        {
            get { return (bool)this.GetValue(XamDiagram.AllowDeleteProperty); }
            set { this.SetValue(XamDiagram.AllowDeleteProperty, value); }
        }

        private static void OnAllowDeleteChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnAllowDeleteChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>Called when AllowDeleteProperty has been changed.</summary>
        protected virtual void OnAllowDeleteChanged(bool oldValue, bool newValue)
        {
            if (oldValue != newValue)
                this.OnPropertyChanged(new PropertyChangedEventArgs(XamDiagram.AllowDeleteName));
        }
        #endregion //AllowDelete

        #region AllowResize

        /// <summary>Determines whether resizing is enabled for the Diagram</summary>
        public bool AllowResize
        {
            get { return (bool)this.GetValue(XamDiagram.AllowResizeProperty); }
            set { this.SetValue(XamDiagram.AllowResizeProperty, value); }
        }

        private static void OnAllowResizeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((XamDiagram)d).OnAllowResizeChanged((bool)e.OldValue, (bool)e.NewValue);
        }
        #endregion //AllowResize


        #endregion //Editing
    }
}
