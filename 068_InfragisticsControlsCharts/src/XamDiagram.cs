using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;

using Infragistics.Undo;

namespace Infragistics.Controls.Charts
{
    [ContentProperty("Items")]
    [TemplatePart(Name = "ConnectionPointsLayer", Type = typeof(Canvas))]
    [TemplatePart(Name = "HandlesLayer", Type = typeof(Canvas))]
    [TemplatePart(Name = "DrawingPanel", Type = typeof(Panel))]
    [LicenseProvider(typeof(Windows.Licensing.UltraLicenseProvider))]
    [Windows.Licensing.UltraLicense("XamDiagram")]  
    /// <summary>
    /// Represents a control for viewing a diagram consisting of nodes and connections.
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// The <see cref="XamDiagram"/> represents a view on a diagram consisting of nodes and connections.
    /// In the diagram, nodes represent entities such as items, AD users, or computers on a network.
    /// Nodes can be connected with <see cref="DiagramConnection"/>s to indicate relationships.
    /// For example, each node might represent a folder on the file system,
    /// with connections representing the folder hierarchy.
    /// </para>
    /// <para class="body">
    /// As nodes and connections could represent an unlimited amount of data, the drawing area provides scrolling/panning 
    /// and zooming. The display can be also augmented with navigation controls.
    /// </para>
    /// </remarks>
    public partial class XamDiagram : Control, IOverviewPlusDetailControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The dispatcher operation queued to update the navigame panes
        /// </summary>
        private DispatcherOperation _pendingUpdateNavigators;

        #region Private Fields

        private const string ThumbnailName = "Thumbnail";
        private const double MinScale = 1e-05;
        internal const double MinimumNodeSpacing = 10d;
        internal const double MinimumConnectionCapSpacing = 5d;
        internal const double MinimumConnectionPointsHighlightDistance = 15d;
        internal const double MinimumItemMoveDistance = 5d;
        /// <summary>
        /// Keyed the opposite way to _nodeChildrenItemsSourcesReverse, so a node can be found from
        /// its children items source and the source from its node. The pair gives correct answers
        /// in both directions only while entries are added and removed in both maps together.
        /// </summary>
        private Dictionary<FastItemsSource, DiagramNode> _nodeChildrenItemsSourcesForward = new Dictionary<FastItemsSource, DiagramNode>();
        private Dictionary<DiagramNode, FastItemsSource> _nodeChildrenItemsSourcesReverse = new Dictionary<DiagramNode, FastItemsSource>();
        /// <summary>
        /// For each node, an int is kept per items source. _keyContainingItemsSources has the same
        /// inner shape, keyed by object instead of by node.
        /// </summary>
        private Dictionary<DiagramNode, Dictionary<FastItemsSource, int>> _nodeContainingItemsSources = new Dictionary<DiagramNode, Dictionary<FastItemsSource, int>>();
        // This stores node items that have been created, if they haven't been used and added to the collection yet.
        private Dictionary<object, DiagramNode> _createdNodes = new Dictionary<object, DiagramNode>();
        // This stores node items that have been created, but not added because they didn't pass DataErrorInfo validation.
        private Dictionary<object, DiagramNode> _notAddedNodes = new Dictionary<object, DiagramNode>();
        /// <summary>
        /// Same forward and reverse pairing as the children items source maps, here for child key
        /// collections. Both maps must change together.
        /// </summary>
        private Dictionary<FastItemsSource, DiagramNode> _nodeChildKeysCollectionsForward = new Dictionary<FastItemsSource, DiagramNode>();
        private Dictionary<DiagramNode, FastItemsSource> _nodeChildKeysCollectionsReverse = new Dictionary<DiagramNode, FastItemsSource>();
        private Dictionary<FastItemsSource, DiagramNode> _connectionPointCollections = new Dictionary<FastItemsSource, DiagramNode>();
        /// <summary>
        /// Keyed by object, like _createdNodes. Two data items that are equal under Equals share
        /// one entry.
        /// </summary>
        private Dictionary<object, DiagramConnectionPoint> _createdConnectionPoints = new Dictionary<object, DiagramConnectionPoint>();
        private Dictionary<object, DiagramConnection> _createdConnections = new Dictionary<object, DiagramConnection>();
        /// <summary>
        /// Counterpart of _notAddedNodes for connections, also keyed by object.
        /// </summary>
        private Dictionary<object, DiagramConnection> _notAddedConnections = new Dictionary<object, DiagramConnection>();
        private Dictionary<object, Dictionary<FastItemsSource, int>> _keyContainingItemsSources = new Dictionary<object, Dictionary<FastItemsSource, int>>();
        /// <summary>
        /// Starts as an empty sequence, not null, so it can be enumerated before any mouse position
        /// has been checked.
        /// </summary>
        private IEnumerable<DiagramNode> _nodesCloseToMousePoint = Enumerable.Empty<DiagramNode>();
        private List<DiagramItem> _sortedItems = new List<DiagramItem>();
        private IList<DiagramItem> _presentersToRemove = new List<DiagramItem>();
        private IList<DiagramItem> _itemsToAdd = new List<DiagramItem>();
        private IList<DiagramItem> _itemsToRemove = new List<DiagramItem>();

        private DiagramItemsCollection _items;
        private DiagramItemsCollection _copiedItems;
        private ObservableCollection<DiagramItem> _presenterItems;
        /// <summary>
        /// Rect.Empty marks the rectangle as not yet known. Test it with IsEmpty, because
        /// Rect.Empty's width and height are negative infinity, not zero.
        /// </summary>
        private Rect _initialWindowRect = Rect.Empty;
        private Rect _viewportRect = Rect.Empty;
        /// <summary>
        /// NaN marks the zoom level as not yet captured. Test it with double.IsNaN, because NaN
        /// compares unequal to every value, itself included.
        /// </summary>
        private double _initialZoomLevel = double.NaN;
        /// <summary>
        /// Starts at 1, which lies inside the default zoom range of 0.1 to 5 set by
        /// MinimumZoomLevelProperty and MaximumZoomLevelProperty.
        /// </summary>
        private double _lastValidZoomLevel = 1d;
        private UndoTransaction _itemsMovingTransaction;
        private bool _isPanning;
        private bool _isDraggingToZoom;
        private bool _isDraggingToSelect;
        private bool _placeOptionsPaneRight;
        private bool _isTemplateApplied;
        private bool _suspendUndoLogging;
        private bool _isUsingItemsSource;
        private bool _isInternalCollectionOperation;

        private DiagramEditHelper _editHelper;

        private TransformGroup _panZoomTransformGroup;
        private ScaleTransform _zoomTransform;
        private TranslateTransform _panTransform;

        private Point _draggingPoint;

        private readonly string ADVANCED_FOCUS_TEXTBOX_NAME = "EditTextBox";
        /// <summary>
        /// Thickness is a struct built by a constructor, so it cannot be const. A value of 2
        /// applies to all four sides.
        /// </summary>
        private readonly Thickness ADVANCED_FOCUS_TEXTBOX_MARGIN = new Thickness(2);
        private readonly TextAlignment ADVANCED_FOCUS_TEXTBOX_TEXT_ALIGNMENT = TextAlignment.Center;
        private readonly double ADVANCED_FOCUS_TEXTBOX_OPACITY = 0.82;

        /// <summary>
        /// 3 device-independent pixels on the left and right, 0 on the top and bottom.
        /// </summary>
        private readonly Thickness DIAGRAM_ITEM_CONTENT_PANEL_MARGIN = new Thickness { Top = 0, Bottom = 0, Left = 3, Right = 3 };

        private Dictionary<object, DiagramNode> _nodeIdsDictionary;

        // The unresolved connections dictionary associates target ids with the diagram connections that are trying to connect them.
        // If the target doesn't exist yet it waits for it to be added when someone tries to make a connection to it.
        private Dictionary<object, List<DiagramConnection>> _unresolvedConnectionTargets;
        /// <summary>
        /// Same arrangement as _unresolvedConnectionTargets, keyed by source id. A connection whose
        /// source is not present yet waits here until that source is added.
        /// </summary>
        private Dictionary<object, List<DiagramConnection>> _unresolvedConnectionSources;

        private Rectangle _rectangle;
        private Grid _helperPanel;
        private bool _isSettingSelectedDataItems;
        private object _pendingSelectedDataItemsOperation;
        private UndoTransaction _optionsPaneTransaction;
        private ControlTemplate _displayErrorTemplate;
        private FastItemsSource _rootNodesFastItemsSource;
        private FastItemsSource _connectionsFastItemsSource;

        #endregion //Private Fields

        #region Cursors and Masks

        /// <summary>
        /// The cursors are built once by the static initializers and shared by every XamDiagram. An
        /// exception while reading a resource surfaces as a TypeInitializationException on first
        /// use of the type, not where the cursor is used.
        /// </summary>
        private static readonly Cursor s_simpleCrossCursor; // loaded in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        private static readonly Cursor s_magnifierCursor; // loaded in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        internal static readonly Cursor s_connectionDrawCursor; // loaded in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        internal static readonly string s_assemblyName = "Infragistics.WPF.Controls.Charts.XamDiagram";

        #endregion //Cursors and Masks

#if XAMDIAGRAM_BUBBLE_ROUTED_EVENTS // the routed events as Bubble events with custom delegates; the product's handlers match the Direct EventHandler<T> events of XamDiagram.ConstructionAndEvents.cs
        #region Routed Events

        #region ItemAdding

        /// <summary>
        /// Identifies the <see cref="ItemAdding"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ItemAdding"/> routed event.
        /// </value>
        /// <see cref="ItemAdding"/>
        public static readonly RoutedEvent ItemAddingEvent = EventManager.RegisterRoutedEvent("ItemAdding", RoutingStrategy.Bubble,
            typeof(DiagramItemCancelRoutedEventHandler), typeof(XamDiagram));

        #endregion // ItemAdding

        #region ItemAdded

        /// <summary>
        /// Identifies the <see cref="ItemAdded"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ItemAdded"/> routed event.
        /// </value>
        /// <see cref="ItemAdded"/>
        public static readonly RoutedEvent ItemAddedEvent = EventManager.RegisterRoutedEvent("ItemAdded", RoutingStrategy.Bubble,
            typeof(DiagramItemRoutedEventHandler), typeof(XamDiagram));
        #endregion // ItemAdded

        #region ItemRemoving

        /// <summary>
        /// Identifies the <see cref="ItemRemoving"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ItemRemoving"/> routed event.
        /// </value>
        /// <see cref="ItemRemoving"/>
        public static readonly RoutedEvent ItemRemovingEvent = EventManager.RegisterRoutedEvent("ItemRemoving", RoutingStrategy.Bubble,
            typeof(DiagramItemCancelRoutedEventHandler), typeof(XamDiagram));
        #endregion // ItemRemoving

        #region ItemRemoved

        /// <summary>
        /// Identifies the <see cref="ItemRemoved"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ItemRemoved"/> routed event.
        /// </value>
        /// <see cref="ItemRemoved"/>
        public static readonly RoutedEvent ItemRemovedEvent = EventManager.RegisterRoutedEvent("ItemRemoved", RoutingStrategy.Bubble,
            typeof(DiagramItemRoutedEventHandler), typeof(XamDiagram));
        #endregion // ItemRemoved

        #region SelectionChanged

        /// <summary>
        /// Identifies the <see cref="SelectionChanged"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="SelectionChanged"/> routed event.
        /// </value>
        /// <see cref="SelectionChanged"/>
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(XamDiagram));
        #endregion // SelectionChanged

        #region NodeMoving

        /// <summary>
        /// Identifies the <see cref="NodeMoving"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="NodeMoving"/> routed event.
        /// </value>
        /// <see cref="NodeMoving"/>
        public static readonly RoutedEvent NodeMovingEvent = EventManager.RegisterRoutedEvent("NodeMoving", RoutingStrategy.Bubble,
            typeof(NodeMovingEventHandler), typeof(XamDiagram));

        #endregion // NodeMoving

        #region NodeMoved

        /// <summary>
        /// Identifies the <see cref="NodeMoved"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="NodeMoved"/> routed event.
        /// </value>
        /// <see cref="NodeMoved"/>
        public static readonly RoutedEvent NodeMovedEvent = EventManager.RegisterRoutedEvent("NodeMoved", RoutingStrategy.Bubble,
            typeof(DiagramNodeRoutedEventHandler), typeof(XamDiagram));

        #endregion // NodeMoved

        #region ConnectionMoving

        /// <summary>
        /// Identifies the <see cref="ConnectionMoving"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ConnectionMoving"/> routed event.
        /// </value>
        /// <see cref="ConnectionMoving"/>
        public static readonly RoutedEvent ConnectionMovingEvent = EventManager.RegisterRoutedEvent("ConnectionMoving", RoutingStrategy.Bubble,
            typeof(ConnectionMovingEventHandler), typeof(XamDiagram));
        #endregion // ConnectionMoving

        #region ConnectionMoved

        /// <summary>
        /// Identifies the <see cref="ConnectionMoved"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ConnectionMoved"/> routed event.
        /// </value>
        /// <see cref="ConnectionMoved"/>
        public static readonly RoutedEvent ConnectionMovedEvent = EventManager.RegisterRoutedEvent("ConnectionMoved", RoutingStrategy.Bubble,
            typeof(DiagramConnectionRoutedEventHandler), typeof(XamDiagram));
        #endregion // ConnectionMoved

        #region NodeResizing

        /// <summary>
        /// Identifies the <see cref="NodeResizing"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="NodeResizing"/> routed event.
        /// </value>
        /// <see cref="NodeResizing"/>
        public static readonly RoutedEvent NodeResizingEvent = EventManager.RegisterRoutedEvent("NodeResizing", RoutingStrategy.Bubble,
            typeof(NodeResizingEventHandler), typeof(XamDiagram));
        #endregion // NodeResizing

        #region NodeResized

        /// <summary>
        /// Identifies the <see cref="NodeResized"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="NodeResized"/> routed event.
        /// </value>
        /// <see cref="NodeResized"/>
        public static readonly RoutedEvent NodeResizedEvent = EventManager.RegisterRoutedEvent("NodeResized", RoutingStrategy.Bubble,
            typeof(DiagramNodeRoutedEventHandler), typeof(XamDiagram));
        #endregion // NodeResized

        #region ConnectionConnecting

        /// <summary>
        /// Identifies the <see cref="ConnectionConnecting"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ConnectionConnecting"/> routed event.
        /// </value>
        /// <see cref="ConnectionConnecting"/>
        public static readonly RoutedEvent ConnectionConnectingEvent = EventManager.RegisterRoutedEvent("ConnectionConnecting", RoutingStrategy.Bubble,
            typeof(ConnectionConnectingEventHandler), typeof(XamDiagram));
        #endregion // ConnectionConnecting

        #region ConnectionConnected

        /// <summary>
        /// Identifies the <see cref="ConnectionConnected"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ConnectionConnected"/> routed event.
        /// </value>
        /// <see cref="ConnectionConnected"/>
        public static readonly RoutedEvent ConnectionConnectedEvent = EventManager.RegisterRoutedEvent("ConnectionConnected", RoutingStrategy.Bubble,
            typeof(DiagramConnectionRoutedEventHandler), typeof(XamDiagram));

        #endregion // ConnectionConnected

        #region EditModeEnteringEvent

        /// <summary>
        /// Identifies the <see cref="EditModeEntering"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="EditModeEntering"/> routed event.
        /// </value>
        /// <see cref="EditModeEntering"/>
        public static readonly RoutedEvent EditModeEnteringEvent = EventManager.RegisterRoutedEvent("EditModeEntering", RoutingStrategy.Bubble,
            typeof(EditModeCancelRoutedEventHandler), typeof(XamDiagram));
        #endregion // EditModeEntering

        #region EditModeEnteredEvent

        /// <summary>
        /// Identifies the <see cref="EditModeEntered"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="EditModeEntered"/> routed event.
        /// </value>
        /// <see cref="EditModeEntered"/>
        public static readonly RoutedEvent EditModeEnteredEvent = EventManager.RegisterRoutedEvent("EditModeEntered", RoutingStrategy.Bubble,
            typeof(EditModeRoutedEventHandler), typeof(XamDiagram));
        #endregion // EditModeEntered

        #region EditModeExitingEvent

        /// <summary>
        /// Identifies the <see cref="EditModeExiting"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="EditModeExiting"/> routed event.
        /// </value>
        /// <see cref="EditModeExiting"/>
        public static readonly RoutedEvent EditModeExitingEvent = EventManager.RegisterRoutedEvent("EditModeExiting", RoutingStrategy.Bubble,
            typeof(EditModeCancelRoutedEventHandler), typeof(XamDiagram));
        #endregion // EditModeExiting

        #region EditModeExitedEvent

        /// <summary>
        /// Identifies the <see cref="EditModeExited"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="EditModeExited"/> routed event.
        /// </value>
        /// <see cref="EditModeExited"/>
        public static readonly RoutedEvent EditModeExitedEvent = EventManager.RegisterRoutedEvent("EditModeExited", RoutingStrategy.Bubble,
            typeof(EditModeRoutedEventHandler), typeof(XamDiagram));
        #endregion // EditModeExited

        #region CommandExecutingEvent

        /// <summary>
        /// Identifies the <see cref="CommandExecuting"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="CommandExecuting"/> routed event.
        /// </value>
        /// <see cref="CommandExecuting"/>
        public static readonly RoutedEvent CommandExecutingEvent = EventManager.RegisterRoutedEvent("CommandExecuting", RoutingStrategy.Bubble,
            typeof(DiagramEditingCommandCancelRoutedEventHandler), typeof(XamDiagram));
        #endregion // CommandExecuting

        #region CommandExecutedEvent

        /// <summary>
        /// Identifies the <see cref="CommandExecuted"/> routed event.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="CommandExecuted"/> routed event.
        /// </value>
        /// <see cref="CommandExecuted"/>
        public static readonly RoutedEvent CommandExecutedEvent = EventManager.RegisterRoutedEvent("CommandExecuted", RoutingStrategy.Bubble,
            typeof(DiagramEditingCommandRoutedEventHandler), typeof(XamDiagram));
        #endregion // CommandExecuted

        #endregion // Routed Events
#else
        // XamDiagram.ConstructionAndEvents.cs declares and registers the routed events (Direct, EventHandler<T>); these six are declared here only.
        public static readonly RoutedEvent EditModeEnteringEvent;
        public static readonly RoutedEvent EditModeEnteredEvent;
        public static readonly RoutedEvent EditModeExitingEvent;
        public static readonly RoutedEvent EditModeExitedEvent;
        public static readonly RoutedEvent CommandExecutingEvent;
        public static readonly RoutedEvent CommandExecutedEvent;
#endif

        #region Constructor

        /// <summary>
        /// Creates an instance of a <see cref="XamDiagram"/>.
        /// </summary>
        public XamDiagram()
        {
            this.View = new XamDiagramView(this);

            _items = new DiagramItemsCollection(this);
            // Subscribed while the collection is still new and empty, so no change to Items is
            // missed.
            _items.CollectionChanged += new NotifyCollectionChangedEventHandler(this.ItemsCollectionChanged);

            this._presenterItems = new ObservableCollection<DiagramItem>();

            // This dictionary and the two unresolved dictionaries below are keyed by plain
            // objects, so lookups depend on the ids' Equals and GetHashCode. For example, a boxed
            // int 1 and a boxed long 1 are different keys.
            this._nodeIdsDictionary = new Dictionary<object, DiagramNode>();

            this._unresolvedConnectionTargets = new Dictionary<object, List<DiagramConnection>>();
            this._unresolvedConnectionSources = new Dictionary<object, List<DiagramConnection>>();

            // Keep the default key
            this.DefaultStyleKey = typeof(XamDiagram);
            // A zero-sized rect at the origin, not Rect.Empty. Rect.Empty has infinite position
            // and negative-infinite size and reports IsEmpty as true, while this rect reports
            // false. WorldRect is read-only to outside code, and writes go through
            // WorldRectPropertyKey.
            this.WorldRect = new Rect(0d, 0d, 0d, 0d);

            //create the bakup collection
            _copiedItems = new DiagramItemsCollection(this);

            //create the selecteditemscollection
            _selectedItems = new SelectedDiagramItemCollection(this);
            // Subscribed before anything can be selected, so every selection change reaches the
            // handler.
            _selectedItems.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SelectedDiagramItemsCollectionChanged);

            // Each instance gets its own definitions collections. A collection given as the
            // metadata default would be a single object shared by every XamDiagram.
            // SetCurrentValue changes the effective value without turning it into a local value,
            // so the property's value source stays as it was.
            this.SetCurrentValue(NodeDefinitionsProperty, new NodeDefinitionCollection());
            this.SetCurrentValue(ConnectionDefinitionsProperty, new ConnectionDefinitionCollection());
            this.SetCurrentValue(ConnectionPointDefinitionsProperty, new ConnectionPointDefinitionCollection());

            this.Loaded += XamDiagram_Loaded;

            // create an undo manager, if the property hasn't been set yet
            if (null == this.UndoManager)
            {
                // UndoManagerProperty defaults to null, so a diagram that has not been given a
                // manager by this point creates its own.
                this.UndoManager = new UndoManager();
            }

            //don't log undo's until the view is ready to go
            _suspendUndoLogging = true;

            Windows.Utilities.ValidateLicense(typeof(XamDiagram), this);
        }

        /// <summary>
        /// Loaded can fire every time the control enters a visual tree. The handler detaches itself
        /// and turns undo logging on only once the template has been applied. If Loaded comes
        /// first, the handler stays attached and logging stays suspended until a later Loaded finds
        /// the template in place.
        /// </summary>
        private void XamDiagram_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isTemplateApplied)
            {
                this.Loaded -= XamDiagram_Loaded;
                // Clears the suspension set at the end of the constructor, so from this point item
                // changes are no longer kept out of the undo log.
                _suspendUndoLogging = false;
            }

            // Runs on every Loaded the handler receives, including the one that detaches it, and
            // on none after that.
            UpdateCollisionsForAllConnections();
        }

        #endregion //Constructor

        #region ItemsSource

        /// <summary>
        /// The name passed to Register must equal the CLR property name for XAML and bindings to
        /// resolve the property.
        /// </summary>
        private const string ItemsSourcePropertyName = "ItemsSource";

        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ItemsSource"/> dependency property.
        /// </value>
        public static readonly DependencyProperty ItemsSourceProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // ItemsSource

        #region ConnectionsSource

        private const string ConnectionsSourcePropertyName = "ConnectionsSource";

        /// <summary>
        /// Identifies the <see cref="ConnectionsSource"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ConnectionsSource"/> dependency property.
        /// </value>
        public static readonly DependencyProperty ConnectionsSourceProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // ConnectionsSource

        #region NodeDefinitions

        private const string NodeDefinitionsPropertyName = "NodeDefinitions";

        /// <summary>
        /// Identifies the <see cref="NodeDefinitions"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="NodeDefinitions"/> dependency property.
        /// </value>
        public static readonly DependencyProperty NodeDefinitionsProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)
        #endregion // NodeDefinitions

        #region ConnectionDefinitions

        private const string ConnectionDefinitionsPropertyName = "ConnectionDefinitions";

        /// <summary>
        /// Identifies the <see cref="ConnectionDefinitions"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ConnectionDefinitions"/> dependency property.
        /// </value>
        public static readonly DependencyProperty ConnectionDefinitionsProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // ConnectionDefinitions

        #region ConnectionPointDefinitions

        private const string ConnectionPointDefinitionsPropertyName = "ConnectionPointDefinitions";

        /// <summary>
        /// Identifies the <see cref="ConnectionPointDefinitions"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ConnectionPointDefinitions"/> dependency property.
        /// </value>
        public static readonly DependencyProperty ConnectionPointDefinitionsProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // ConnectionPointDefinitions

        #region Layout

        /// <summary>
        /// Identifies the <see cref="Layout"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="Layout"/> dependency property.
        /// </value>
        public static readonly DependencyProperty LayoutProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // Layout

        #region WorldRect

        private const string WorldRectPropertyName = "WorldRect";

        /// <summary>
        /// Read-only: only code holding this key can set WorldRect. Its change callback is the
        /// static OnWorldRectChanged, unlike the instance lambdas used by the other properties.
        /// </summary>
        private static readonly DependencyPropertyKey WorldRectPropertyKey; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        /// <summary>
        /// Identifies the <see cref="WorldRect"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="WorldRect"/> dependency property.
        /// </value>
        public static readonly DependencyProperty WorldRectProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)
        #endregion // WorldRect

        #region WindowRect

        private const string WindowRectPropertyName = "WindowRect";

        /// <summary>
        /// Identifies the <see cref="WindowRect"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="WindowRect"/> dependency property.
        /// </value>
        public static readonly DependencyProperty WindowRectProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // WindowRect

        #region PreviewRect

        private const string PreviewRectPropertyName = "PreviewRect";

        /// <summary>
        /// Identifies the <see cref="PreviewRect"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="PreviewRect"/> dependency property.
        /// </value>
        public static readonly DependencyProperty PreviewRectProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)
        #endregion // PreviewRect

        #region ViewportRect

        private const string ViewportRectPropertyName = "ViewportRect";

        #endregion // ViewportRect

        #region ZoomLevel

        private const string ZoomLevelPropertyName = "ZoomLevel";

        #endregion // ZoomLevel

        #region NavigationPaneHorizontalAlignment

        /// <summary>
        /// Identifies the <see cref="NavigationPaneHorizontalAlignment"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="NavigationPaneHorizontalAlignment"/> dependency property.
        /// </value>
        public static readonly DependencyProperty NavigationPaneHorizontalAlignmentProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // NavigationPaneHorizontalAlignment

        #region NavigationPaneVerticalAlignment

        /// <summary>
        /// Identifies the <see cref="NavigationPaneVerticalAlignment"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="NavigationPaneVerticalAlignment"/> dependency property.
        /// </value>
        public static readonly DependencyProperty NavigationPaneVerticalAlignmentProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // NavigationPaneVerticalAlignment

        #region NavigationPaneVisibility

        /// <summary>
        /// Identifies the <see cref="NavigationPaneVisibility"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="NavigationPaneVisibility"/> dependency property.
        /// </value>
        public static readonly DependencyProperty NavigationPaneVisibilityProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // NavigationPaneVisibility

        #region OptionsPaneVisibility

        private const string OptionsPaneVisibilityPropertyName = "OptionsPaneVisibility";

        /// <summary>
        /// Identifies the <see cref="OptionsPaneVisibility"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="OptionsPaneVisibility"/> dependency property.
        /// </value>
        public static readonly DependencyProperty OptionsPaneVisibilityProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // OptionsPaneVisibility

        #region OptionsPanePlacement

        private const string OptionsPanePlacementPropertyName = "OptionsPanePlacement";

        /// <summary>
        /// Identifies the <see cref="OptionsPanePlacement"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="OptionsPanePlacement"/> dependency property.
        /// </value>
        public static readonly DependencyProperty OptionsPanePlacementProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // OptionsPanePlacement

        #region SelectedDataItems

        //SelectedItems
        private SelectedDiagramItemCollection _selectedItems;

        private const string SelectedDataItemsPropertyName = "SelectedDataItems";

        /// <summary>
        /// Identifies the <see cref="SelectedDataItems"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="SelectedDataItems"/> dependency property.
        /// </value>
        public static readonly DependencyProperty SelectedDataItemsProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)
        #endregion // SelectedDataItems

        #region SelectionMode

        internal const string SelectionModePropertyName = "SelectionMode";

        /// <summary>
        /// Identifies the <see cref="SelectionMode"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="SelectionMode"/> dependency property.
        /// </value>
        public static readonly DependencyProperty SelectionModeProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // SelectionMode

        #region DefaultDragInteraction

        internal const string DefaultDragInteractionPropertyName = "DefaultDragInteraction";

        /// <summary>
        /// Identifies the <see cref="DefaultDragInteraction"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="DefaultDragInteraction"/> dependency property.
        /// </value>
        public static readonly DependencyProperty DefaultDragInteractionProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // DefaultDragInteraction

        #region Tool

        private const string ToolPropertyName = "Tool";

        /// <summary>
        /// Identifies the <see cref="Tool"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="Tool"/> dependency property.
        /// </value>
        public static readonly DependencyProperty ToolProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // Tool

        #region ConnectionPointsDisplayMode

        private const string ConnectionPointsDisplayModePropertyName = "ConnectionPointsDisplayMode";

        /// <summary>
        /// Identifies the <see cref="ConnectionPointsDisplayMode"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ConnectionPointsDisplayMode"/> dependency property.
        /// </value>
        public static readonly DependencyProperty ConnectionPointsDisplayModeProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // ConnectionPointsDisplayMode

        #region UndoManager

        internal const string UndoManagerPropertyName = "UndoManager";

        /// <summary>
        /// Identifies the <see cref="UndoManager"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="UndoManager"/> dependency property.
        /// </value>
        public static readonly DependencyProperty UndoManagerProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // UndoManager

        #region IsUndoEnabled

        internal const string IsUndoEnabledPropertyName = "IsUndoEnabled";

        /// <summary>
        /// Identifies the <see cref="IsUndoEnabled"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="IsUndoEnabled"/> dependency property.
        /// </value>
        public static readonly DependencyProperty IsUndoEnabledProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // IsUndoEnabled

        #region IsDragging

        private const string IsDraggingPropertyName = "IsDragging";
        /// <summary>
        /// Registered with no metadata, so the default is false, the default of bool, and no change
        /// callback runs.
        /// </summary>
        private static readonly DependencyPropertyKey IsDraggingPropertyKey; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        /// <summary>
        /// Identifies the <see cref="IsDragging"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="IsDragging"/> dependency property.
        /// </value>
        public static readonly DependencyProperty IsDraggingProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // IsDragging

        #region AllowEdit

        private const string AllowEditName = "AllowEdit";

        /// <summary>
        /// Identifies the <see cref="AllowEdit"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="AllowEdit"/> dependency property.
        /// </value>
        public static readonly DependencyProperty AllowEditProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // AllowEdit

        #region AllowDelete

        private const string AllowDeleteName = "AllowDelete";

        /// <summary>
        /// Identifies the <see cref="AllowDelete"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="AllowDelete"/> dependency property.
        /// </value>
        public static readonly DependencyProperty AllowDeleteProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // AllowDelete

        #region AllowResize

        private const string AllowResizeName = "AllowResize";

        /// <summary>
        /// Identifies the <see cref="AllowResize"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="AllowResize"/> dependency property.
        /// </value>
        public static readonly DependencyProperty AllowResizeProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // AllowResize

        #region EnterKeyBehavior

        private const string EnterKeyBehaviorName = "EnterKeyBehavior";

        /// <summary>
        /// Identifies the <see cref="EnterKeyBehavior"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="EnterKeyBehavior"/> dependency property.
        /// </value>
        public static readonly DependencyProperty EnterKeyBehaviorProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion //EnterKeyBehavior

        #region ConnectionLineJumps

        private const string ConnectionLineJumpsName = "ConnectionLineJumps";

        /// <summary>
        /// Identifies the <see cref="ConnectionLineJumps"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="ConnectionLineJumps"/> dependency property.
        /// </value>
        public static readonly DependencyProperty ConnectionLineJumpsProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // ConnectionLineJumps

        #region SupportDataErrorInfo

        private const string SupportDataErrorInfoPropertyName = "SupportDataErrorInfo";

        /// <summary>
        /// Identifies the <see cref="SupportDataErrorInfo"/> WPF dependency property.
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="SupportDataErrorInfo"/> dependency property.
        /// </value>
        public static readonly DependencyProperty SupportDataErrorInfoProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)
        #endregion // SupportDataErrorInfo

        #region Control

        /// <summary>
        /// Attached and internal. Plain PropertyMetadata carries no Inherits option, so the value
        /// is seen only on the element it is set on, not on its descendants.
        /// </summary>
        internal static readonly DependencyProperty ControlProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // Control

        #region MinimumZoomLevel

        private const string MinimumZoomLevelPropertyName = "MinimumZoomLevel";

        /// <summary>
        /// Identifies the <see cref="MinimumZoomLevel"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="MinimumZoomLevel"/> dependency property.
        /// </value>
        public static readonly DependencyProperty MinimumZoomLevelProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // MinimumZoomLevel

        #region MaximumZoomLevel

        private const string MaximumZoomLevelPropertyName = "MaximumZoomLevel";

        /// <summary>
        /// Identifies the <see cref="MaximumZoomLevel"/> WPF dependency property. 
        /// </summary>
        /// <value>
        /// The identifier for the <see cref="MaximumZoomLevel"/> dependency property.
        /// </value>
        public static readonly DependencyProperty MaximumZoomLevelProperty; // registered in the static constructor (XamDiagram.ConstructionAndEvents.cs)

        #endregion // MaximumZoomLevel

        #region ZoomLevelDisplayText

        private const string ZoomLevelDisplayTextPropertyName = "ZoomLevelDisplayText";
        private string _zoomLevelDisplayText;

        #endregion // ZoomLevelDisplayText
    }
}
