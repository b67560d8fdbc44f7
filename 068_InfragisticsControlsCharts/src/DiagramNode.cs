/*
 * Implements a diagram node whose shape, default size, content alignment and default connection
 * points all follow from ShapeType, unless the user has given a value (a DependencyPropertyHelper
 * BaseValueSource of Default counts as not set). OnApplyTemplate fetches the template panels and
 * then runs the Resolve chain; changing ShapeType or Geometry runs that chain again. Position,
 * size and Bounds changes flow into Canvas placement, selection handles, the end points of
 * attached connections and the connection point presenters on the diagram's layer. The Width and
 * Height callbacks share _coerceFlag and ResizeRatio to keep the aspect ratio. Position, Width and
 * Height changes are recorded for undo while the node belongs to a diagram.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Infragistics.AutomationPeers;
using Infragistics.Controls.Charts.DraggingControllers;
using Infragistics.Controls.Charts.Primitives;
using Infragistics.Controls.Charts.VisualData;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// A visual element that can be displayed within an <see cref="XamDiagram"/> control.
	/// </summary>
	[DebuggerDisplay("Node Content: {Content}, Position: ({Position.X}, {Position.Y}), AWidth: {ActualWidth}, AHeight: {ActualHeight}")]
	public class DiagramNode : DiagramItem
	{
		#region Static Members

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

		/// <summary>
		/// Width factor for rectangle-like shapes in OnResolveNodeSize; with the default
		/// UniformHeight of 80 it gives a 120 x 80 node.
		/// </summary>
		internal const double RectWidthToHeightRatio = 1.5d;

		/// <summary>
		/// Hexagon width factor: a UniformHeight of 80 gives a width of 92.
		/// </summary>
		private const double HexagonWidthToHeightRatio = 1.15d;
		/// <summary>
		/// Pentagon width factor: a UniformHeight of 80 gives a width of 84.
		/// </summary>
		private const double PentagonWidthToHeightRatio = 1.05d;
		/// <summary>
		/// Floor used by Resize: when shrinking would leave a dimension at or below this value, the
		/// dimension is set to exactly 0 instead.
		/// </summary>
		private const double MinSize = 1E-11;
		/// <summary>
		/// Passed to Measure for each connection point presenter so that its DesiredSize is its
		/// unconstrained size, which UpdateConnectionPointPresenter halves to center it.
		/// </summary>
		private static Size s_infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

		#endregion Static Members

		#region Fields

		/// <summary>
		/// Cached width-to-height ratio used to keep the aspect ratio. NaN means not known yet, and
		/// the ResizeRatio getter then computes it from the actual size.
		/// </summary>
		private double _ratio = double.NaN;
		/// <summary>
		/// Re-entrancy guard shared by the Width and Height callbacks and Resize. While it is set,
		/// the next dimension callback skips the aspect-ratio coupling and clears it, so writing
		/// Width from the Height callback does not bounce back into Height again.
		/// </summary>
		private bool _coerceFlag = false;

		/// <summary>
		/// Mutable backing list for connections that end here; it changes only through
		/// AddIncomingConnection and RemoveIncomingConnection and is exposed through a read-only
		/// wrapper.
		/// </summary>
		private ObservableCollection<DiagramConnection> _incommingConnections;
		/// <summary>
		/// Mutable backing list for connections that start here; it changes only through
		/// AddOutgoingConnection and RemoveOutgoingConnection.
		/// </summary>
		private ObservableCollection<DiagramConnection> _outgoingConnections;
		private ReadOnlyDiagramConnectionCollection _readOnlyIncommingConnections;
		private ReadOnlyDiagramConnectionCollection _readOnlyOutgoingConnections;
		/// <summary>
		/// "ShapePart" template part that receives the ShapePath. It is null until OnApplyTemplate
		/// runs, and while it is null ResolveNodeGeometry only updates ActualGeometry.
		/// </summary>
		private Panel _shapePanel;
		/// <summary>
		/// Panel built by AttachContent around the content presenter. NodeItem_PropertyChanged
		/// pushes layout properties into it and does nothing while it is null.
		/// </summary>
		private DiagramItemContentPanel _diagramItemContentPanel;
		/// <summary>
		/// Presenters currently placed on the diagram's connection points layer, at most one per
		/// shown point. Its Count is compared with ConnectionPoints.Count to tell whether the
		/// points are already shown.
		/// </summary>
		private List<DiagramConnectionPointPresenter> _connectorPointControls;

		#endregion Fields

		#region Properties

		#region ResizeRatio

		/// <summary>
		/// Gets or sets the ratio of the node's width to its height.
		/// </summary>
		public double ResizeRatio
		{
			// Falls back to the rendered size whenever the cache is NaN or infinite; a 120 x 80
			// node gives 1.5. With an ActualHeight of 0 the result is infinite or NaN, so the next
			// read recomputes it.
			get
			{
				if (double.IsNaN(this._ratio) || double.IsInfinity(this._ratio))
					this._ratio = this.ActualWidth / this.ActualHeight;
				return this._ratio;
			}
			internal set
			{
				// Rejects NaN and infinite values, and values equal to the cache after rounding
				// both to 10 decimals, so tiny floating-point differences leave the stored ratio
				// untouched.
				if (!double.IsNaN(value) && !double.IsInfinity(value) && !Math.Round(value, 10).Equals(Math.Round(this._ratio, 10)))
					this._ratio = value;
			}
		}
		#endregion // ResizeRatio

		#region MaintainAspectRatio

		private const string MaintainAspectRatioName = "MaintainAspectRatio";

		/// <summary>
		/// Identifies the <see cref="MaintainAspectRatio"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MaintainAspectRatioProperty =
			DependencyProperty.Register(MaintainAspectRatioName, typeof(bool), typeof(DiagramNode),
				new PropertyMetadata(OnMaintainAspectRatioChanged));

		/// <summary>
		/// Gets or sets a value indicating whether the node should have a fixed aspect ratio, this property is not available with custom geometry.
		/// </summary>
		public bool MaintainAspectRatio
		{
			get
			{
				// MaintainAspectRatio only couples Width and Height in the size callbacks when its
				// value source is not Default.
				return (bool)this.GetValue(MaintainAspectRatioProperty);
			}

			set
			{
				this.SetValue(MaintainAspectRatioProperty, value);
			}
		}

		/// <summary>
		/// Static callback required by the dependency property system; it forwards to the virtual
		/// instance hook, which does nothing here so that derived classes can react.
		/// </summary>
		private static void OnMaintainAspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnMaintainAspectRatioChanged((bool)e.OldValue, (bool)e.NewValue);
		}

		/// <exclude />
		protected virtual void OnMaintainAspectRatioChanged(bool oldValue, bool newValue)
		{

		}
		#endregion // MaintainAspectRatio

		#region UniformHeight

		/// <summary>
		/// The default of 80 only feeds OnResolveNodeSize, which applies it only to Width or Height
		/// values that have not been set.
		/// </summary>
		private const string UniformHeightPropertyName = "UniformHeight";

		/// <summary>
		/// Identifies the <see cref="UniformHeight"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty UniformHeightProperty =
			DependencyProperty.Register(UniformHeightPropertyName, typeof(double), typeof(DiagramNode), new PropertyMetadata(80d));

		/// <summary>
		/// Gets or sets the height that will be used when calculating the default size of this node.
		/// </summary>
		public double UniformHeight
		{
			get
			{
				return (double)this.GetValue(UniformHeightProperty);
			}

			set
			{
				this.SetValue(UniformHeightProperty, value);
			}
		}
		#endregion // UniformHeight

		#region LeftContentOffset

		/// <summary>
		/// NaN is the default and means no offset. ResolveNodeContentLayout replaces it with 0.5
		/// for RightTriangleMirrored while the property is still at its default.
		/// </summary>
		private const string LeftContentOffsetPropertyName = "LeftContentOffset";

		/// <summary>
		/// Identifies the <see cref="LeftContentOffset"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LeftContentOffsetProperty =
			DependencyProperty.Register(LeftContentOffsetPropertyName, typeof(double), typeof(DiagramNode),
				new PropertyMetadata(double.NaN, OnLeftContentOffsetChanged));

		/// <summary>
		/// Gets or sets the offset for the left bound in order for the content to be displayed naturally.
		/// </summary>
		public double LeftContentOffset
		{
			get
			{
				return (double)this.GetValue(LeftContentOffsetProperty);
			}

			set
			{
				this.SetValue(LeftContentOffsetProperty, value);
			}
		}

		private static void OnLeftContentOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnLeftContentOffsetChanged((double)e.OldValue, (double)e.NewValue);
		}

		/// <exclude />
		protected virtual void OnLeftContentOffsetChanged(double oldValue, double newValue)
		{
			// Setting NaN re-runs the content layout defaults instead of notifying. Any other
			// value raises PropertyChanged, and NodeItem_PropertyChanged copies it to the content
			// panel.
			if (double.IsNaN(newValue))
			{
				this.ResolveNodeContentLayout();
			}
			else
			{
				this.OnPropertyChanged(LeftContentOffsetPropertyName);
			}
		}
		#endregion // LeftContentOffset

		#region RightContentOffset

		/// <summary>
		/// NaN is the default and means no offset. ResolveNodeContentLayout replaces it with 0.5
		/// for RightTriangle while the property is still at its default.
		/// </summary>
		private const string RightContentOffsetPropertyName = "RightContentOffset";

		/// <summary>
		/// Identifies the <see cref="RightContentOffset"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RightContentOffsetProperty =
			DependencyProperty.Register(RightContentOffsetPropertyName, typeof(double), typeof(DiagramNode),
				new PropertyMetadata(double.NaN, OnRightContentOffsetChanged));

		/// <summary>
		/// Gets or sets the offset for the right bound in order for the content to be displayed naturally.
		/// </summary>
		public double RightContentOffset
		{
			get
			{
				return (double)this.GetValue(RightContentOffsetProperty);
			}

			set
			{
				this.SetValue(RightContentOffsetProperty, value);
			}
		}

		private static void OnRightContentOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnRightContentOffsetChanged((double)e.OldValue, (double)e.NewValue);
		}

		/// <exclude />
		protected virtual void OnRightContentOffsetChanged(double oldValue, double newValue)
		{
			// Works like the left offset hook: NaN re-runs the defaults, and any other value is
			// announced and then forwarded to the content panel.
			if (double.IsNaN(newValue))
			{
				this.ResolveNodeContentLayout();
			}
			else
			{
				this.OnPropertyChanged(RightContentOffsetPropertyName);
			}
		}
		#endregion // RightContentOffset

		#region VerticalContentAlignment

		private const string VerticalContentAlignmentPropertyName = "VerticalContentAlignment";

		/// <summary>
		/// Registered in the static constructor through OverrideMetadata; raising PropertyChanged
		/// lets NodeItem_PropertyChanged copy the alignment to the content panel.
		/// </summary>
		private static void OnVerticalContentAlignmentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnPropertyChanged(VerticalContentAlignmentPropertyName);
		}
		#endregion // VerticalContentAlignment

		#region HorizontalContentAlignment

		private const string HorizontalContentAlignmentPropertyName = "HorizontalContentAlignment";

		/// <summary>
		/// Horizontal counterpart, registered the same way in the static constructor.
		/// </summary>
		private static void OnHorizontalContentAlignmentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnPropertyChanged(HorizontalContentAlignmentPropertyName);
		}
		#endregion // HorizontalContentAlignment

		#region ActualGeometry
		/// <summary>
		/// Internal so that other classes can match this name in PropertyChanged notifications.
		/// </summary>
		internal const string ActualGeometryPropertyName = "ActualGeometry";

		/// <summary>
		/// The geometry actually drawn: either the user's Geometry or a template resource chosen by
		/// ShapeType, assigned by ResolveNodeGeometry.
		/// </summary>
		private Geometry _actualGeometry = null;

		/// <summary>
		/// Gets the geometry of the shape that is actually used to render this node.
		/// </summary>
		/// <remarks>
		/// The value of this property will be evaluated and set in this property.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public Geometry ActualGeometry
		{
			get
			{
				return this._actualGeometry;
			}
			internal set
			{
				// Compared by reference. Only a different instance refreshes the visual presenter
				// and raises PropertyChanged.
				if (this._actualGeometry != value)
				{
					this._actualGeometry = value;
					this.UpdateVisualPresenter();
					this.OnPropertyChanged(ActualGeometryPropertyName);
				}
			}
		}
		#endregion // ActualGeometry

		#region Geometry

		private const string GeometryPropertyName = "Geometry";

		/// <summary>
		/// Identifies the <see cref="Geometry"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty GeometryProperty =
			DependencyProperty.Register(GeometryPropertyName, typeof(Geometry), typeof(DiagramNode),
				new PropertyMetadata(OnGeometryChanged));

		/// <summary>
		/// Gets or sets the geometry of this node.
		/// </summary>
		/// <remarks>
		/// When the <see cref="ShapeType"/> property is set to the DiagramShapeType.Custom value, then the node will render its shape according to this property.
		/// </remarks>
		public Geometry Geometry
		{
			get
			{
				return (Geometry)this.GetValue(GeometryProperty);
			}

			set
			{
				this.SetValue(GeometryProperty, value);
			}
		}

		private static void OnGeometryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnGeometryChanged((Geometry)e.OldValue, (Geometry)e.NewValue);
		}

		/// <exclude />
		protected virtual void OnGeometryChanged(Geometry oldValue, Geometry newValue)
		{
			// An explicit Geometry takes precedence over ShapeType in OnResolveNodeGeometry.
			// Unlike a ShapeType change, this path does not re-resolve size, content layout or
			// connection points.
			this.ResolveMaintainAspectRatio();
			this.ResolveNodeGeometry();

			this.OnPropertyChanged(GeometryPropertyName);
		}
		#endregion // Geometry

		#region ContentLayoutBehavior

		private const string ContentLayoutBehaviorPropertyName = "ContentLayoutBehavior";

		/// <summary>
		/// Identifies the <see cref="ContentLayoutBehavior"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ContentLayoutBehaviorProperty =
			DependencyProperty.Register(ContentLayoutBehaviorPropertyName, typeof(DiagramItemContentLayoutBehavior), typeof(DiagramNode),
				new PropertyMetadata(DiagramItemContentLayoutBehavior.Overflow,OnContentLayoutBehaviorChanged));

		/// <summary>
		/// Gets or sets the behavior for the content when it overflows the clipping bounds.
		/// </summary>
		/// <remarks>
		/// If custom geometry or non-rectangular shape is applied, you may want to use 'None' or 'CropThenScroll' as values for this property.
		/// </remarks>
		public DiagramItemContentLayoutBehavior ContentLayoutBehavior
		{
			get
			{
				return (DiagramItemContentLayoutBehavior)this.GetValue(ContentLayoutBehaviorProperty);
			}

			set
			{
				this.SetValue(ContentLayoutBehaviorProperty, value);
			}
		}

		private static void OnContentLayoutBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnContentLayoutBehaviorChanged((DiagramItemContentLayoutBehavior)e.OldValue,
					(DiagramItemContentLayoutBehavior)e.NewValue);
		}

		/// <exclude />
		protected virtual void OnContentLayoutBehaviorChanged(DiagramItemContentLayoutBehavior oldValue,
			DiagramItemContentLayoutBehavior newValue)
		{
			// The notification is what moves the new behavior into the content panel, through
			// NodeItem_PropertyChanged.
			this.OnPropertyChanged(ContentLayoutBehaviorPropertyName);
		}
		#endregion // ContentLayoutBehavior

		#region Position

		private const string PositionPropertyName = "Position";

		/// <summary>
		/// Identifies the <see cref="Position"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty PositionProperty =
			DependencyProperty.Register(PositionPropertyName, typeof(Point), typeof(DiagramNode),
				new PropertyMetadata(OnPositionChanged));

		/// <summary>
		/// Gets or sets the position of this node.
		/// </summary>
		public Point Position
		{
			get
			{
				return (Point)this.GetValue(PositionProperty);
			}

			set
			{
				this.SetValue(PositionProperty, value);
			}
		}

		private static void OnPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnPositionChanged((Point)e.OldValue, (Point)e.NewValue);
		}

		/// <exclude />
		protected virtual void OnPositionChanged(Point oldPosition, Point newPosition)
		{
			// Bounds keeps its current size and takes the new origin. Setting it runs
			// OnBoundsChanged, which re-routes attached connections and repositions the
			// presenters.
			this.Bounds = new Rect(this.Position.X, this.Position.Y, this.Bounds.Width, this.Bounds.Height);
			// The Canvas attached properties place the node on the diagram's canvas; Y goes to Top
			// and X goes to Left.
			Canvas.SetTop(this, this.Position.Y);
			Canvas.SetLeft(this, this.Position.X);

			if (this.Diagram != null)
			{
				// Handle handling depends on the selection. When this node is the only selected
				// item, its own handles move. When several items are selected, the group handles
				// are placed again. A selected node with an empty SelectedItems collection is
				// treated as an invalid state and throws.
				if (this.IsSelected)
				{
					SelectedDiagramItemCollection sdic = this.Diagram.SelectedItems;
					if (1 == sdic.Count)
					{
						if (sdic[0] is DiagramNode)
						{
							HandlesManager.MoveHandles(this, this.Diagram.View.HandlesLayer);
						}
					}
					else if (1 < sdic.Count)
					{
						HandlesManager.PositionHandles((sdic).ToList(), this.Diagram.View.HandlesLayer);
					}
					else
					{
						throw new Exception("The node can not be selected, when Diagram.SelectedItems.Count is 0!");
					}
				}
				// The old and new points go onto the undo stack, but only while the node is
				// attached to a diagram.
				this.Diagram.AddUndoPropertyChange(this, PositionPropertyName, oldPosition, newPosition);
			}

			this.OnPropertyChanged(PositionPropertyName);
		}
		#endregion // Position

		#region IncomingConnections

		/// <summary>
		/// Gets the collection of connections that end at this node.
		/// </summary>
		public ReadOnlyDiagramConnectionCollection IncomingConnections
		{
			get
			{
				// Read-only view over _incommingConnections; it reflects later Add and Remove
				// calls on the backing list.
				return this._readOnlyIncommingConnections;
			}
		}
		#endregion // IncomingConnections

		#region OutgoingConnections

		/// <summary>
		/// Gets the collection of connections that start at this node.
		/// </summary>
		public ReadOnlyDiagramConnectionCollection OutgoingConnections
		{
			get
			{
				return this._readOnlyOutgoingConnections;
			}
		}
		#endregion // OutgoingConnections

		#region ShapeType

		private const string ShapeTypePropertyName = "ShapeType";

		/// <summary>
		/// Identifies the <see cref="ShapeType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShapeTypeProperty =
			DependencyProperty.Register(ShapeTypePropertyName, typeof(DiagramShapeType), typeof(DiagramNode),
				new PropertyMetadata(DiagramShapeType.Rectangle, OnShapeTypeChanged));

		/// <summary>
		/// Gets or sets the shape type of this node.
		/// </summary>
		public DiagramShapeType ShapeType
		{
			get
			{
				return (DiagramShapeType)this.GetValue(ShapeTypeProperty);
			}

			set
			{
				this.SetValue(ShapeTypeProperty, value);
			}
		}

		private static void OnShapeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnShapeTypeChanged((DiagramShapeType)e.OldValue, (DiagramShapeType)e.NewValue);
		}

		/// <exclude />
		protected virtual void OnShapeTypeChanged(DiagramShapeType oldValue, DiagramShapeType newValue)
		{
			// The order matters. The aspect-ratio default and the geometry come first, then
			// content alignment, then the default size, and last the default connection points,
			// which are added only if the collection is still empty.
			this.ResolveMaintainAspectRatio();
			this.ResolveNodeGeometry();
			this.ResolveNodeContentLayout();
			this.ResolveNodeSize();
			this.ResolveConnectionPoints();
			this.OnPropertyChanged(ShapeTypePropertyName);
		}
		#endregion // ShapeType

		#region ConnectionPoints

		private const string ConnectionPointsPropertyName = "ConnectionPoints";

		/// <summary>
		/// Identifies the <see cref="ConnectionPoints"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ConnectionPointsProperty =
			DependencyProperty.Register(ConnectionPointsPropertyName, typeof(DiagramConnectionPointCollection), typeof(DiagramNode),
				new PropertyMetadata(OnConnectionPointsChanged));

		/// <summary>
		/// Gets or sets the connection points of this node.
		/// </summary>
		public DiagramConnectionPointCollection ConnectionPoints
		{
			get
			{
				return (DiagramConnectionPointCollection)this.GetValue(ConnectionPointsProperty);
			}

			set
			{
				this.SetValue(ConnectionPointsProperty, value);
			}
		}

		private static void OnConnectionPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnConnectionPointsChanged((DiagramConnectionPointCollection)e.OldValue, (DiagramConnectionPointCollection)e.NewValue);
		}

		/// <exclude />
		protected virtual void OnConnectionPointsChanged(DiagramConnectionPointCollection oldValue, DiagramConnectionPointCollection newValue)
		{
			// The handler moves from the old collection to the new one, so only edits to the
			// current collection affect the presenters; all presenters are then rebuilt for the
			// new set.
			if (oldValue != null)
			{
				oldValue.CollectionChanged -= ConnectionPointsCollectionChanged;
			}
			if (newValue != null)
			{
				newValue.CollectionChanged += ConnectionPointsCollectionChanged;
			}

			this.RefreshConnectionPointPresenters();
		}

		private void ConnectionPointsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only the first item of OldItems or NewItems is handled. Remove and Replace drop the
			// presenter of the old point. Add and Replace show a presenter for the new point, and
			// only in Always display mode with an existing layer. Reset rebuilds everything.
			if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
			{
				// Remove the control which has the ConnectionPoint property
				DiagramConnectionPointPresenter dcpp = this._connectorPointControls.FirstOrDefault(delegate (DiagramConnectionPointPresenter _dcpp)
				{
					return _dcpp.ConnectionPoint == e.OldItems[0];
				});
				// No presenter is found when points are not currently shown, so there is nothing
				// to hide.
				if (dcpp != null)
					this.HideConnectionPointPresenter(dcpp);
			}
			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
			{
				if (this.Diagram != null && this.Diagram.ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.Always && this.Diagram.View.ConnectionPointsLayer != null)
				{
					this.ShowConnectionPointPresenter((DiagramConnectionPoint)e.NewItems[0]);
				}
			}
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				this.RefreshConnectionPointPresenters();
			}
		}
		#endregion // ConnectionPoints

		#region Key

		private const string KeyPropertyName = "Key";

		/// <summary>
		/// Identifies the <see cref="Key"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty KeyProperty =
			DependencyProperty.Register(KeyPropertyName, typeof(object), typeof(DiagramNode),
				new PropertyMetadata(OnKeyChanged));

		/// <summary>
		/// Gets or sets a value used as a unique identifier for this node.
		/// </summary>
		/// <seealso cref="ConnectionSettings"/>
		[TypeConverter(typeof(StringConverter))]
		public object Key
		{
			get
			{
				return this.GetValue(KeyProperty);
			}

			set
			{
				this.SetValue(KeyProperty, value);
			}
		}

		private static void OnKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramNode)d).OnKeyChanged(e.OldValue, e.NewValue);
		}

		/// <exclude />
		protected virtual void OnKeyChanged(object oldValue, object newValue)
		{
			// Key registration needs a diagram; a node attached later registers through
			// OnDiagramChanged.
			if (this.Diagram != null)
			{
				SynchronizeID(oldValue);
			}
		}
		#endregion // Key
		#region NodeDefinition
		private const string NodeDefinitionPropertyName = "NodeDefinition";

		private NodeDefinition _nodeDefinition;

		/// <summary>
		/// Get the <see cref="NodeDefinition"/> object which describes this <see cref="DiagramNode"/>.
		/// </summary>
		public NodeDefinition NodeDefinition
		{
			get
			{
				return this._nodeDefinition;
			}

			internal set
			{
				// A definition that carries a NodeStyle replaces this node's Style. A null
				// definition, or one without a style, leaves the current Style in place but is
				// still stored and announced.
				if (value != this._nodeDefinition)
				{
					this._nodeDefinition = value;
					if (this._nodeDefinition != null && this._nodeDefinition.NodeStyle != null)
						this.Style = this._nodeDefinition.NodeStyle;

					this.OnPropertyChanged(NodeDefinitionPropertyName);
				}
			}
		}

		#endregion // NodeDefinition

		#endregion Properties

		#region Constructor

		/// <summary>
		/// Overrides metadata of the inherited properties. Both content alignments default to
		/// Stretch and notify on change, and Width and Height gain callbacks for aspect-ratio
		/// coupling and undo.
		/// </summary>
		static DiagramNode()
		{
			VerticalContentAlignmentProperty.OverrideMetadata(typeof(DiagramNode),
				new FrameworkPropertyMetadata(VerticalAlignment.Stretch, OnVerticalContentAlignmentPropertyChanged));
			HorizontalContentAlignmentProperty.OverrideMetadata(typeof(DiagramNode),
				new FrameworkPropertyMetadata(HorizontalAlignment.Stretch, OnHorizontalContentAlignmentPropertyChanged));
			WidthProperty.OverrideMetadata(typeof(DiagramNode), new FrameworkPropertyMetadata(WidthPropertyChanged));
			HeightProperty.OverrideMetadata(typeof(DiagramNode), new FrameworkPropertyMetadata(HeightPropertyChanged));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DiagramNode"/> class.
		/// </summary>
		public DiagramNode()
		{
			// The constructor wires the handlers first, then creates the presenter list, then
			// assigns ConnectionPoints. That assignment fires OnConnectionPointsChanged, which
			// reads _connectorPointControls.Count, so the list must exist before it.
			DefaultStyleKey = typeof(DiagramNode);
			this.SizeChanged += new SizeChangedEventHandler(this.NodePresenter_SizeChanged);
			this.PropertyChanged += new PropertyChangedEventHandler(NodeItem_PropertyChanged);

			this._connectorPointControls = new List<DiagramConnectionPointPresenter>();

			// SetCurrentValue gives each node its own collection without turning it into a local
			// value, so the property's value source stays non-local.
			this.SetCurrentValue(ConnectionPointsProperty, new DiagramConnectionPointCollection());
			// Links the new collection back to this node.
			this.ConnectionPoints.OwnerNode = this;

			// Create the collection for the incoming and outgoing connections!
			this._incommingConnections = new ObservableCollection<DiagramConnection>();
			this._outgoingConnections = new ObservableCollection<DiagramConnection>();
			// The public collections wrap the private lists, so callers can watch changes but
			// cannot add or remove connections.
			this._readOnlyIncommingConnections = new ReadOnlyDiagramConnectionCollection(this._incommingConnections);
			this._readOnlyOutgoingConnections = new ReadOnlyDiagramConnectionCollection(this._outgoingConnections);

			// On Loaded the explicit Width and Height are turned into the cached ResizeRatio.
			this.Loaded += new RoutedEventHandler(this.Node_Loaded);
		}
		#endregion // Constructor 

		#region Overrides

		#region OnApplyTemplate
		/// <inheritdoc/>
		public override void OnApplyTemplate()
		{
			// Template parts are looked up by name. A missing part gives null, and a part of
			// another type throws on the cast. ContentPanel must be present, because AttachContent
			// adds its child to it.
			this._shapePanel = (Panel)GetTemplateChild("ShapePanel");
			this.EditPanel = (Panel)GetTemplateChild("EditPanel");
			this.ContentPanel = (Panel)GetTemplateChild("ContentPanel");

			// Resolution runs after the parts are fetched, so that ResolveNodeGeometry can insert
			// the ShapePath into the shape panel and the geometry lookup can read
			// Template.Resources.
			this.ResolveNodeProperties();
			this.AttachContent();

			base.OnApplyTemplate();
		}
		#endregion // OnApplyTemplate

		#region InitiateDrag
		/// <summary>
		/// Initiates dragging with the specified point as the origin of the drag
		/// </summary>
		/// <param name="mouseDownPoint">The point at which the drag originates</param>
		/// <returns>True if the drag is initiated successfully, false if not</returns>
		protected override bool InitiateDrag(Point mouseDownPoint)
		{
			// The node takes over the drag only when the diagram's default drag is not Pan and the
			// Connector tool is active. It converts the point to diagram coordinates and starts a
			// connection-drawing drag, passing whether Ctrl is held. Every other case goes to the
			// base drag.
			if (Diagram != null && Diagram.DefaultDragInteraction != DiagramDragInteraction.Pan)
			{
				if (Diagram.Tool == DiagramTool.Connector)
				{
					mouseDownPoint = this.TransformToVisual(this.Diagram).Transform(mouseDownPoint);
					ConnectionDrawingController dragController = new ConnectionDrawingController(this.Diagram, mouseDownPoint, this);
					this.Diagram.EditHelper.BeginDrag((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control, dragController);

					return true;
				}
			}

			return base.InitiateDrag(mouseDownPoint);
		}
		#endregion // InitiateDrag

		#region OnFillChanged
		/// <inheritdoc/>
		protected override void OnFillChanged(Brush oldValue, Brush newValue)
		{
			base.OnFillChanged(oldValue, newValue);
			// The fill change is pushed to the visual presenter after the base handling.
			this.UpdateVisualPresenter();
		}
		#endregion // OnFillChanged

		#region OnCreateAutomationPeer

		/// <summary>
		/// Called to create automation peer
		/// </summary>
		/// <returns>The automation peer instance</returns>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new DiagramNodeAutomationPeer(this);
		}

		#endregion //OnCreateAutomationPeer

		#region Clone

		/// <inheritdoc/>
		public override DiagramItem Clone()
		{
			// Without an argument the clone includes the content.
			return this.CloneNode(true);
		}

		/// <inheritdoc/>
		public override DiagramItem Clone(bool cloneContent)
		{
			return this.CloneNode(cloneContent);
		}
		#endregion // Clone

		#region Move

		/// <inheritdoc/>
		public override void Move(double offsetX, double offsetY)
		{
			// Adds the offsets to Position; for example (100, 50) moved by (10, -5) becomes (110,
			// 45). Setting Position updates Bounds, Canvas placement and undo.
			double x = this.Position.X + offsetX;
			double y = this.Position.Y + offsetY;
			this.Position = new Point(x, y);

			// During a move the connection point presenters are removed unless the diagram always
			// displays them.
			if (this.Diagram != null && this.Diagram.ConnectionPointsDisplayMode != DiagramConnectionPointsDisplayMode.Always)
				this.HideConnectionPointPresenters();
		}
		#endregion // Move

		#region ExportViewShapes

		/// <inheritdoc/>
		public override DiagramItemVisualData ExportViewShapes()
		{
			// Builds a snapshot from the actual rendered size and the resolved geometry; the
			// displayed text is read from the visual tree by GetDisplayedMemberPathValue.
			return new DiagramNodeVisualData(base.ExportViewShapes())
			{
				Key = this.Key,
				X = this.Position.X,
				Y = this.Position.Y,
				Width = this.ActualWidth,
				Height = this.ActualHeight,
				IsVisible = this.IsVisible,
				IsSelected = this.IsSelected,
				ShapeType = this.ShapeType,
				Geometry = AppearanceHelper.FromGeometry(this.ActualGeometry),
				DisplayedMemberPathValue = this.GetDisplayedMemberPathValue()
			};
		}
		#endregion // ExportViewShapes

		#endregion // Overrides

		#region Methods

		#region Internal Methods

		#region ResolveNodeProperties
		internal void ResolveNodeProperties()
		{
			// Order of resolution: layout, aspect-ratio default, geometry, content alignment,
			// default size, default connection points. Later steps read values set by earlier
			// ones, for example the geometry when the ShapePath is built.
			this.ResolveNodeLayout();
			this.ResolveMaintainAspectRatio();
			this.ResolveNodeGeometry();
			this.ResolveNodeContentLayout();
			this.ResolveNodeSize();
			this.ResolveConnectionPoints();
		}
		#endregion // ResolveNodeProperties

		#region ResolveMaintainAspectRatio

		internal void ResolveMaintainAspectRatio()
		{
			// Applies only while MaintainAspectRatio has no value of its own. Square, Circle and
			// Rhombus turn it on, and every other shape turns it off.
			ValueSource source = DependencyPropertyHelper.GetValueSource(this, MaintainAspectRatioProperty);
			if (source.BaseValueSource == BaseValueSource.Default)
			{
				switch (this.ShapeType)
				{
					case DiagramShapeType.Square:
					case DiagramShapeType.Circle:
					case DiagramShapeType.Rhombus:
						this.MaintainAspectRatio = true;

						return;
				}
				this.MaintainAspectRatio = false;
			}
		}
		#endregion // ResolveMaintainAspectRatio

		#region ResolveNodeSize
		/// <summary>
		/// Takes the default size from OnResolveNodeSize and writes each dimension only if Width or
		/// Height has a Default value source. SetCurrentValue does not mark the values as local, so
		/// a later ShapeType change can resize them again.
		/// </summary>
		internal void ResolveNodeSize()
		{
			DiagramNode node = this;
			bool resizeHorizontal = false;
			bool resizeVertical = false;

			ValueSource widthSource = DependencyPropertyHelper.GetValueSource(this, WidthProperty);
			ValueSource heightSource = DependencyPropertyHelper.GetValueSource(this, HeightProperty);

			Size vettedSize = this.OnResolveNodeSize(node);
			// Size.Empty, returned for custom geometry or ShapeType None, means the current size
			// is left as it is.
			if (!vettedSize.IsEmpty)
			{
				if (!resizeHorizontal && widthSource.BaseValueSource == BaseValueSource.Default)
					this.SetCurrentValue(WidthProperty, vettedSize.Width);
				if (!resizeVertical && heightSource.BaseValueSource == BaseValueSource.Default)
					this.SetCurrentValue(HeightProperty, vettedSize.Height);
			}
		}
		#endregion // ResolveNodeSize

		#region ResolveNodeContentLayout
		internal void ResolveNodeContentLayout()
		{
			this.OnResolveNodeContentLayout();
		}
		#endregion // ResolveNodeContentLayout

		#region ResolveNodeGeometry

		/// <summary>
		/// ActualGeometry is set first, which refreshes the presenter. If the shape panel exists,
		/// the shape is not None and a geometry was found, a ShapePath stretched to fill is added
		/// once at index 0 and its Data is replaced on every call.
		/// </summary>
		internal void ResolveNodeGeometry()
		{
			Geometry geo = this.OnResolveNodeGeometry();
			this.ActualGeometry = geo;

			DiagramNode node = this;
			if (this._shapePanel != null)
			{
				if (node.ShapeType != DiagramShapeType.None && node.ActualGeometry != null)
				{
					if (!this._shapePanel.Children.Contains(this.ShapePath))
					{
						this.ShapePath = new Path
						{
							Stretch = Stretch.Fill
						};

						// Index 0 puts the shape path first in the panel's child order, so the
						// panel's other children draw over it.
						this._shapePanel.Children.Insert(0, this.ShapePath);
					}

					this.ShapePath.Data = this.ActualGeometry;
					InitializeShapePath();
				}
			}
		}
		#endregion // ResolveNodeGeometry

		#region ResolveNodeTemplate
		/// <summary>
		/// Thin wrapper so that ApplyContentPanelProperties gets the content template through the
		/// node's own method.
		/// </summary>
		internal System.Windows.DataTemplate ResolveNodeTemplate()
		{
			return this.ResolveContentTemplate();
		}
		#endregion // ResolveNodeTemplate

		#region ResolveNodeLayout

		internal void ResolveNodeLayout()
		{
		}
		#endregion // ResolveNodeLayout

		#region ResolveConnectionPoints
		internal void ResolveConnectionPoints()
		{
			// Default points are added only when no custom Geometry is set, a collection exists
			// and it is still empty, so user points are never replaced. Positions are fractions of
			// the node box: on a 120 x 80 node at (0, 0) with no stroke, Right (1, 0.5) resolves
			// to (120, 40).
			if (this.Geometry != null || this.ConnectionPoints == null || this.ConnectionPoints.Count > 0)
				return;

			if (this.ShapeType == DiagramShapeType.None)
				return;

			switch (ShapeType)
			{
				case DiagramShapeType.Rectangle:
				case DiagramShapeType.RoundedRectangle:
				case DiagramShapeType.Square:
				case DiagramShapeType.Ellipse:
				case DiagramShapeType.Circle:
				case DiagramShapeType.Rhombus:
				case DiagramShapeType.Cross:
				case DiagramShapeType.ThinCross:
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Left", new Point(0, 0.5)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Top", new Point(0.5, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Right", new Point(1, 0.5)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Bottom", new Point(0.5, 1)));
					break;
				case DiagramShapeType.Triangle:
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomLeft", new Point(0, 1)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Top", new Point(0.5, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomRight", new Point(1, 1)));
					break;
				case DiagramShapeType.RightTriangle:
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomLeft", new Point(0, 1)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("TopLeft", new Point(0, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomRight", new Point(1, 1)));
					break;
				case DiagramShapeType.RightTriangleMirrored:
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomLeft", new Point(0, 1)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("TopRight", new Point(1, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomRight", new Point(1, 1)));
					break;
				case DiagramShapeType.Hexagon:
					this.ConnectionPoints.Add(new DiagramConnectionPoint("TopLeft", new Point(0.25, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("TopRight", new Point(0.75, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Left", new Point(0, 0.5)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Right", new Point(1, 0.5)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomLeft", new Point(0.25, 1)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomRight", new Point(0.75, 1)));
					break;
				case DiagramShapeType.Pentagon:
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Top", new Point(0.5, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Left", new Point(0, 0.4)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Right", new Point(1, 0.4)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomLeft", new Point(0.2, 1)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomRight", new Point(0.8, 1)));
					break;
				case DiagramShapeType.Heptagon:
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Top", new Point(0.5, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("MiddleTopRight", new Point(0.9, 0.19)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("MiddleBottomRight", new Point(1, 0.62)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomRight", new Point(0.73, 1)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomLeft", new Point(0.27, 1)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("MiddleBottomLeft", new Point(0, 0.62)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("MiddleTopLeft", new Point(0.1, 0.19)));
					break;
				case DiagramShapeType.Octagon:
					this.ConnectionPoints.Add(new DiagramConnectionPoint("TopLeft", new Point(0.3, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("TopRight", new Point(0.7, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("MiddleTopRight", new Point(1, 0.3)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("MiddleBottomRight", new Point(1, 0.7)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomRight", new Point(0.7, 1)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("BottomLeft", new Point(0.3, 1)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("MiddleBottomLeft", new Point(0, 0.7)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("MiddleTopLeft", new Point(0, 0.3)));
					break;
				case DiagramShapeType.Chevron:
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Top", new Point(0.25, 0)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Right", new Point(1, 0.5)));
					this.ConnectionPoints.Add(new DiagramConnectionPoint("Bottom", new Point(0.25, 1)));
					break;
				// Custom and any unlisted shapes get no default points; GetClosestConnectionPoint
				// then falls back to an edge midpoint of the bounds.
				case DiagramShapeType.Custom:
				default:
					break;
			}
		}
		#endregion // ResolveConnectionPoints

		#region ShowConnectionPointPresenters
		/// <exclude/>
		protected internal override void ShowConnectionPointPresenters()
		{
			// Does nothing without a diagram, without a layer or without points. It also does
			// nothing when the presenter count already equals the point count, which is taken to
			// mean every point is shown.
			if (this.Diagram == null || this.Diagram.View.ConnectionPointsLayer == null || this.ConnectionPoints == null ||
				this.ConnectionPoints.Count < 1 || this._connectorPointControls.Count == this.ConnectionPoints.Count)
				return;

			foreach (DiagramConnectionPoint connectionPoint in this.ConnectionPoints)
			{
				this.ShowConnectionPointPresenter(connectionPoint);
			}

		}
		#endregion // ShowConnectionPointPresenters

		#region UpdateConnectionPointPresenters
		/// <exclude/>
		protected internal override void UpdateConnectionPointPresenters()
		{
			// Each shown presenter is moved to its point's current viewport position, and then the
			// diagram's arrange is invalidated so the layer lays out again.
			if (this.Diagram == null || this.Diagram.View.ConnectionPointsLayer == null ||
				this._connectorPointControls.Count == 0)
				return;

			foreach (DiagramConnectionPointPresenter dcpp in this._connectorPointControls)
			{
				this.UpdateConnectionPointPresenter(dcpp);
			}
			this.Diagram.InvalidateArrange();
		}
		#endregion // UpdateConnectionPointPresenters

		#region UpdateConnectionPointPresenter

		/// <summary>
		/// Updates a <see cref="DiagramConnectionPointPresenter"/> so it can be positioned correctly.
		/// </summary>
		/// <param name="presenter">The <see cref="DiagramConnectionPointPresenter"/> control to update.</param>
		protected virtual void UpdateConnectionPointPresenter(DiagramConnectionPointPresenter presenter)
		{
			// Update the Canvas.Left and Canvas.Top properties!			
			Point absoluteCP = CalculateAbsolutePoint(presenter.ConnectionPoint.Position);
			// Get the viewport position!
			absoluteCP = this.Diagram.WorldToViewport(absoluteCP);
			//let's update the presenter's position!
			Canvas.SetLeft(presenter, absoluteCP.X - presenter.DesiredSize.Width / 2);
			// Subtracting half the measured size centers the presenter on the point; a 10 x 10
			// presenter at viewport (200, 150) gets Left 195 and Top 145. This depends on the
			// presenter having been measured, which ShowConnectionPointPresenter does first.
			Canvas.SetTop(presenter, absoluteCP.Y - presenter.DesiredSize.Height / 2);
		}
		#endregion // UpdateConnectionPointPresenter

		#region HighlightConnectionPoint
		/// <exclude/>
		protected internal virtual void HighlightConnectionPoint(string name)
		{
			// Takes the first presenter whose point name equals the given name (case-sensitive).
			// An unknown name, or points that are not shown, leave everything unchanged.
			DiagramConnectionPointPresenter dcpp = this._connectorPointControls.FirstOrDefault(delegate (DiagramConnectionPointPresenter cpc)
			{
				return cpc.ConnectionPoint.Name == name;
			});

			if (dcpp != null)
			{
				dcpp.IsHighlighted = true;
			}
		}

		#endregion // HighlightConnectionPoint

		#region UnhighlightConnectionPoint
		/// <exclude/>
		protected internal virtual void UnhighlightConnectionPoint(string name)
		{
			// Same lookup as HighlightConnectionPoint, but it clears the flag instead.
			DiagramConnectionPointPresenter dcpp = this._connectorPointControls.FirstOrDefault(delegate (DiagramConnectionPointPresenter cpc)
			{
				return cpc.ConnectionPoint.Name == name;
			});

			if (dcpp != null)
			{
				dcpp.IsHighlighted = false;
			}
		}
		#endregion // UnhighlightConnectionPoint

		#endregion // Internal Methods

		#region Protected Methods

		#region OnResolveNodeSize
		/// <summary>
		/// Resolves the default size of the <see cref="DiagramNode"/>.
		/// </summary>
		/// <param name="node">The node to be resolved.</param>
		/// <returns>The default size of the <see cref="DiagramNode"/>.</returns>
		protected virtual Size OnResolveNodeSize(DiagramNode node)
		{
			// Custom geometry and ShapeType None return Size.Empty, so the size is left alone.
			// With a UniformHeight of 100, Rectangle gives 150 x 100, Hexagon 115 x 100, Pentagon
			// 105 x 100, and Square, Circle, Triangle and the other shapes 100 x 100.
			if (node.Geometry != null)//Resolve only default shapes
			{
				return Size.Empty;
			}

			switch (node.ShapeType)
			{
				case DiagramShapeType.None:
					return Size.Empty;
				case DiagramShapeType.Rectangle:
				case DiagramShapeType.RoundedRectangle:
				case DiagramShapeType.Ellipse:
				case DiagramShapeType.RightTriangle:
				case DiagramShapeType.RightTriangleMirrored:
					return new Size(RectWidthToHeightRatio * this.UniformHeight, this.UniformHeight);
				case DiagramShapeType.Hexagon:
					return new Size(HexagonWidthToHeightRatio * this.UniformHeight, this.UniformHeight);
				case DiagramShapeType.Pentagon:
					return new Size(PentagonWidthToHeightRatio * this.UniformHeight, this.UniformHeight);
				default:
					return new Size(this.UniformHeight, this.UniformHeight);
			}
		}
		#endregion // OnResolveNodeSize

		#region OnResolveNodeContentLayout
		/// <summary>
		/// Resolves the layout properties for the content of the <see cref="DiagramNode"/>.
		/// </summary>
		protected virtual void OnResolveNodeContentLayout()
		{
			// Applies only without custom geometry, and each property is touched only while its
			// value source is Default. Vertical alignment is Stretch for None, Bottom for the
			// three triangle types and Center for the rest. Chevron gets right alignment, and the
			// two right triangles get a 0.5 offset on one side. These assignments raise the change
			// hooks above, which forward the values to the content panel.
			if (this.Geometry == null)//Resolve only default shapes
			{
				ValueSource verticalSource = DependencyPropertyHelper.GetValueSource(this, VerticalContentAlignmentProperty);
				if (verticalSource.BaseValueSource == BaseValueSource.Default)
				{
					DiagramShapeType type = this.ShapeType;
					switch (type)
					{
						case DiagramShapeType.None:
							this.VerticalContentAlignment = VerticalAlignment.Stretch;
							break;
						case DiagramShapeType.Triangle:
						case DiagramShapeType.RightTriangle:
						case DiagramShapeType.RightTriangleMirrored:
							this.VerticalContentAlignment = VerticalAlignment.Bottom;
							break;
						default:
							this.VerticalContentAlignment = VerticalAlignment.Center;
							break;
					}
				}
				if (this.ShapeType == DiagramShapeType.Chevron)
				{
					ValueSource horizontalSource = DependencyPropertyHelper.GetValueSource(this, HorizontalContentAlignmentProperty);
					if (horizontalSource.BaseValueSource == BaseValueSource.Default)
					{
						this.HorizontalContentAlignment = HorizontalAlignment.Right;
					}
				}
				if (this.ShapeType == DiagramShapeType.RightTriangle)
				{
					ValueSource rightOffsetSource = DependencyPropertyHelper.GetValueSource(this, RightContentOffsetProperty);
					if (rightOffsetSource.BaseValueSource == BaseValueSource.Default)
					{
						this.RightContentOffset = 0.5;
					}
				}
				if (this.ShapeType == DiagramShapeType.RightTriangleMirrored)
				{
					ValueSource leftOffsetSource = DependencyPropertyHelper.GetValueSource(this, LeftContentOffsetProperty);
					if (leftOffsetSource.BaseValueSource == BaseValueSource.Default)
					{
						this.LeftContentOffset = 0.5;
					}
				}
			}
		}
		#endregion // OnResolveNodeContentLayout

		#region OnResolveNodeGeometry

		/// <summary>
		/// Resolves the Geometry for shape that renders the <see cref="DiagramNode"/>.
		/// </summary>
		protected virtual Geometry OnResolveNodeGeometry()
		{
			// An explicit Geometry always wins. Otherwise the geometry is looked up by key in the
			// control template's resources, so a Template must already be assigned. None, Custom
			// and unlisted shapes return null, and ResolveNodeGeometry then leaves the shape path
			// alone.
			if (this.Geometry != null)
			{
				return this.Geometry;
			}

			Geometry geo = null;
			switch (this.ShapeType)
			{
				case DiagramShapeType.Ellipse:
				case DiagramShapeType.Circle:
					geo = (Geometry)this.Template.Resources["EllipseNodeGeometry"];
					break;
				case DiagramShapeType.Rectangle:
				case DiagramShapeType.Square:
					geo = (Geometry)this.Template.Resources["RectangleNodeGeometry"];
					break;
				case DiagramShapeType.RoundedRectangle:
					geo = (Geometry)this.Template.Resources["RoundedRectangleNodeGeometry"];
					break;
				case DiagramShapeType.Rhombus:
					geo = (Geometry)this.Template.Resources["RhombusNodeGeometry"];
					break;
				case DiagramShapeType.Triangle:
					geo = (Geometry)this.Template.Resources["TriangeNodeGeometry"];
					break;
				case DiagramShapeType.RightTriangle:
					geo = (Geometry)this.Template.Resources["RightTriangeNodeGeometry"];
					break;
				case DiagramShapeType.RightTriangleMirrored:
					geo = (Geometry)this.Template.Resources["RightTriangeMirroredNodeGeometry"];
					break;
				case DiagramShapeType.Octagon:
					geo = (Geometry)this.Template.Resources["OctagonNodeGeometry"];
					break;
				case DiagramShapeType.Chevron:
					geo = (Geometry)this.Template.Resources["ChevronNodeGeometry"];
					break;
				case DiagramShapeType.Hexagon:
					geo = (Geometry)this.Template.Resources["HexagonNodeGeometry"];
					break;
				case DiagramShapeType.Pentagon:
					geo = (Geometry)this.Template.Resources["PentagonNodeGeometry"];
					break;
				case DiagramShapeType.Heptagon:
					geo = (Geometry)this.Template.Resources["HeptagonNodeGeometry"];
					break;
				case DiagramShapeType.Cross:
					geo = (Geometry)this.Template.Resources["CrossNodeGeometry"];
					break;
				case DiagramShapeType.ThinCross:
					geo = (Geometry)this.Template.Resources["ThinCrossNodeGeometry"];
					break;
				default:
					break;
			}
			return geo;
		}
		#endregion //OnResolveNodeGeometry

		#region OnConnectionPointUpdated
		/// <summary>
		/// When a point changes, the connections attached to it by name are re-snapped: the end
		/// positions of incoming connections and the start positions of outgoing ones. If the point
		/// moved and the node is loaded, its presenter is replaced with a new one at the new place.
		/// </summary>
		internal void OnConnectionPointUpdated(DiagramConnectionPoint point, string propertyName)
		{
			if (this.IncomingConnections != null && this.IncomingConnections.Count > 0)
			{
				foreach (DiagramConnection connection in this.IncomingConnections)
				{
					if (connection.EndNodeConnectionPointName == point.Name)
						this.SetConnectionEndPositionSilently(connection);
				}
			}
			if (this.OutgoingConnections != null && this.OutgoingConnections.Count > 0)
			{
				foreach (DiagramConnection connection in this.OutgoingConnections.Where((DiagramConnection c) => c.StartNodeConnectionPointName == point.Name))
				{
					if (connection.StartNodeConnectionPointName == point.Name)
						this.SetConnectionStartPositionSilently(connection);
				}
			}

			if (this.IsLoaded && propertyName == PositionPropertyName)
			{
				if (this._connectorPointControls != null)
				{
					DiagramConnectionPointPresenter dcpp = this._connectorPointControls.FirstOrDefault(delegate (DiagramConnectionPointPresenter cpp)
					{
						return cpp.ConnectionPoint == point;
					});
					if (dcpp != null)
						this.HideConnectionPointPresenter(dcpp);
				}
				// The presenter is created even if none existed before, as long as the change was
				// a Position change on a loaded node.
				this.ShowConnectionPointPresenter(point);
			}
		}
		#endregion // OnConnectionPointUpdated

		#region CloneDiagramNodeProperties
		internal protected static void CloneDiagramNodeProperties(DiagramNode original, DiagramNode clone)
		{
			// Convenience overload that always copies the content.
			CloneDiagramNodeProperties(original, clone, true);
		}

		internal protected static void CloneDiagramNodeProperties(DiagramNode original, DiagramNode clone, bool cloneContent)
		{
			// Base item properties are copied first, then the node's own dependency properties.
			// ResizeRatio is copied last, and its setter ignores a NaN or infinite source ratio.
			CloneDiagramItemProperties(original, clone, cloneContent);

			CloneDependencyProperty(original, clone, DiagramNode.ShapeTypeProperty);
			CloneDependencyProperty(original, clone, DiagramNode.GeometryProperty);
			CloneDependencyProperty(original, clone, DiagramNode.PositionProperty);
			CloneDependencyProperty(original, clone, WidthProperty);
			CloneDependencyProperty(original, clone, HeightProperty);
			CloneDependencyProperty(original, clone, VerticalContentAlignmentProperty);
			CloneDependencyProperty(original, clone, HorizontalContentAlignmentProperty);
			CloneDependencyProperty(original, clone, ContentLayoutBehaviorProperty);
			CloneDependencyProperty(original, clone, LeftContentOffsetProperty);
			CloneDependencyProperty(original, clone, RightContentOffsetProperty);
			CloneDependencyProperty(original, clone, ConnectionPointsProperty);
			CloneDependencyProperty(original, clone, MaintainAspectRatioProperty);
			clone.ResizeRatio = original.ResizeRatio;
		}
		#endregion // CloneDiagramNodeProperties

		#region OnDiagramChanged
		/// <inheritdoc/>
		protected override void OnDiagramChanged(XamDiagram oldValue, XamDiagram newValue)
		{
			base.OnDiagramChanged(oldValue, newValue);

			// Registers the Key with the newly assigned diagram. Passing null means no key rename
			// is synchronized.
			SynchronizeID(null);
		}
		#endregion // OnDiagramChanged

		#region OnBoundsChanged
		/// <inheritdoc/>
		protected override void OnBoundsChanged(Rect oldValue, Rect newValue)
		{
			base.OnBoundsChanged(oldValue, newValue);

			// Any Bounds change, from a move or a resize, recomputes the end points of attached
			// connections and the presenter positions. The selection handles are refreshed only
			// when the node is not in text edit mode.
			this.UpdateConnectionsPoints();
			this.UpdateConnectionPointPresenters();
			if (this.Diagram != null && !this.IsInEditMode)
			{
				this.Diagram.UpdateHandles();
			}
		}
		#endregion // OnBoundsChanged
		#region CalculateAbsolutePointInBounds
		/// <exclude/>
		protected internal Point CalculateAbsolutePointInBounds(Point relativePoint)
		{
			// Insets the bounds by half the stroke on each side, with a NaN thickness counted as
			// 0, and scales the relative point. The result is relative to the node's origin: 120 x
			// 80 with stroke 2 and (0.5, 0.5) deflates to 118 x 78 and gives (59, 39).
			double thickness = double.IsNaN(this.StrokeThickness) ? 0 : this.StrokeThickness;

			Rect innerBounds = RectUtil.Deflate(this.Bounds, new Thickness(thickness / 2));
			return new Point(innerBounds.Width * relativePoint.X, innerBounds.Height * relativePoint.Y);
		}

		#endregion // CalculateAbsolutePointInBounds
		#region CalculateAbsolutePoint
		/// <exclude/>
		protected internal Point CalculateAbsolutePoint(Point relativePoint)
		{
			// Adds Position and the half-stroke inset to get diagram coordinates. Continuing the
			// example at Position (10, 20): (10 + 1 + 59, 20 + 1 + 39) = (70, 60), the center of
			// the node box.
			double thickness = double.IsNaN(this.StrokeThickness) ? 0 : this.StrokeThickness;

			Point absolutePoint = CalculateAbsolutePointInBounds(relativePoint);
			return new Point(this.Position.X + thickness / 2 + absolutePoint.X, this.Position.Y + thickness / 2 + absolutePoint.Y);
		}
		#endregion // CalculateAbsolutePoint
		#region AddIncomingConnection
		/// <exclude/>
		protected internal void AddIncomingConnection(DiagramConnection connection)
		{
			// No duplicate check: adding the same connection twice lists it twice.
			this._incommingConnections.Add(connection);
		}
		#endregion // AddIncomingConnection
		#region AddOutgoingConnection
		/// <exclude/>
		protected internal void AddOutgoingConnection(DiagramConnection connection)
		{
			this._outgoingConnections.Add(connection);
		}
		#endregion // AddOutgoingConnection
		#region RemoveIncomingConnection
		/// <exclude/>
		protected internal void RemoveIncomingConnection(DiagramConnection connection)
		{
			// Removes the first occurrence; a connection that is not listed is ignored.
			this._incommingConnections.Remove(connection);
		}
		#endregion // RemoveIncomingConnection
		#region RemoveOutgoingConnection
		/// <exclude/>
		protected internal void RemoveOutgoingConnection(DiagramConnection connection)
		{
			this._outgoingConnections.Remove(connection);
		}
		#endregion // RemoveOutgoingConnection
		#region GetConnectionPoint
		/// <summary>
		/// Calculates the position of the connection to which the specified connection needs to touch with its start and end points.
		/// </summary>
		/// <param name="connection">The connection which requires its start and end points to be calculated.</param>
		/// <param name="connectionPointName">The name of the connection point which the calculated connectiong point needs to snap to.</param>
		/// <param name="handleType">The type of the connection handle that corresponds to the connection start or end point.</param>
		/// <returns>A connection point, representing the coordinates of the connection start or end point.</returns>
		protected internal virtual Point GetConnectionPoint(DiagramConnection connection, string connectionPointName, DiagramConnectionHandleType handleType)
		{
			// A named point that exists resolves to its absolute position. An empty name, or a
			// name with no match, falls back to the point nearest the other end of the connection.
			if (!string.IsNullOrEmpty(connectionPointName) && this.ConnectionPoints != null)
			{
				DiagramConnectionPoint cp = this.ConnectionPoints.FirstOrDefault(delegate (DiagramConnectionPoint _cp) { return _cp.Name == connectionPointName; });
				if (cp != null)
					return this.CalculateAbsolutePoint(cp.Position);
			}

			return this.GetClosestConnectionPoint(connection, handleType);
		}
		#endregion // GetConnectionPoint
		#region Unregister
		internal override void Unregister()
		{
			// The Key is removed from the diagram's registry before Diagram is cleared, because
			// the registry belongs to the current diagram.
			if (this.Key != null)
			{
				this.Diagram.UnregisterNode(this.Key);
			}

			this.Diagram = null;
		}
		#endregion // Unregister
		#region HideConnectionPointPresenters
		/// <exclude/>
		protected internal override void HideConnectionPointPresenters()
		{
			// Removes every presenter from the layer and empties the list. Without a diagram or a
			// layer the list is left as it is.
			if (this.Diagram == null || this.Diagram.View.ConnectionPointsLayer == null)
				return;

			Canvas layer = this.Diagram.View.ConnectionPointsLayer;
			foreach (DiagramConnectionPointPresenter dcpp in this._connectorPointControls)
			{
				layer.Children.Remove(dcpp);
			}

			this._connectorPointControls.Clear();
		}
		#endregion // HideConnectionPointPresenters
		#region HideConnectionPointPresenter
		private void HideConnectionPointPresenter(DiagramConnectionPointPresenter dcpp)
		{
			// Requires Diagram and its connection points layer; callers check these before getting
			// here.
			this.Diagram.View.ConnectionPointsLayer.Children.Remove(dcpp);
			this._connectorPointControls.Remove(dcpp);
		}
		#endregion // HideConnectionPointPresenter
		#region ShowConnectionPointPresenter
		private void ShowConnectionPointPresenter(DiagramConnectionPoint point)
		{
			// The presenter is bound to this node and point, added to the layer and to the
			// tracking list, then measured unconstrained so it can be centered on the point.
			Canvas connectionPointsLayer = this.Diagram.View.ConnectionPointsLayer;
			DiagramConnectionPointPresenter cpp = new DiagramConnectionPointPresenter();
			cpp.Node = this;
			cpp.ConnectionPoint = point;
			connectionPointsLayer.Children.Add(cpp);

			this._connectorPointControls.Add(cpp);

			cpp.Measure(DiagramNode.s_infiniteSize);
			UpdateConnectionPointPresenter(cpp);
		}
		#endregion // ShowConnectionPointPresenter

		#region AttachContent
		private void AttachContent()
		{
			// The content is wrapped in a fresh presenter inside a DiagramItemContentPanel that is
			// added to the template's ContentPanel; the node's layout settings are then copied
			// onto it.
			this.ContentPresenter = new DiagramItemContentPresenter();
			this.ContentPresenter.Content = this.Content;

			this._diagramItemContentPanel = new DiagramItemContentPanel();
			this._diagramItemContentPanel.Children.Add(this.ContentPresenter);

			this.ContentPanel.Children.Add(this._diagramItemContentPanel);
			this.ApplyContentPanelProperties();
		}
		#endregion // AttachContent

		#region DetachContent
		private void DetachContent()
		{
			// Drops both references and empties ContentPanel; after this,
			// ApplyContentPanelProperties and NodeItem_PropertyChanged have nothing to update.
			this.ContentPresenter = null;
			this._diagramItemContentPanel = null;
			this.ContentPanel.Children.Clear();
		}
		#endregion // DetachContent

		#region ApplyContentPanelProperties

		internal void ApplyContentPanelProperties()
		{
			if (this.ContentPresenter == null)
				return;

			// Does nothing before AttachContent has run. The template is resolved again on every
			// call, and the panel always gets a fixed horizontal margin of 3.
			this.ContentPresenter.ContentTemplate = this.ResolveNodeTemplate();

			if (this._diagramItemContentPanel != null)
			{
				this._diagramItemContentPanel.ContentLayoutBehavior = this.ContentLayoutBehavior;
				this._diagramItemContentPanel.VerticalAlignment = this.VerticalContentAlignment;
				this._diagramItemContentPanel.HorizontalAlignment = this.HorizontalContentAlignment;
				this._diagramItemContentPanel.LeftContentOffset = this.LeftContentOffset;
				this._diagramItemContentPanel.RightContentOffset = this.RightContentOffset;
				this._diagramItemContentPanel.Margin = new Thickness(3, 0, 3, 0);
			}
		}
		#endregion ApplyContentPanelProperties

		#region GetDrawingVisual
		/// <summary>
		/// Renders the node into a standalone visual at its Bounds. With a geometry, a frozen
		/// DrawingBrush holding the filled and stroked geometry is drawn over the Bounds rectangle,
		/// and the brush's default Fill stretch scales the geometry to it. Without one, a plain
		/// filled and stroked rectangle is drawn.
		/// </summary>
		internal override DrawingVisual GetDrawingVisual()
		{
			var visual = new DrawingVisual
			{

			};
			var dc = visual.RenderOpen();
			if (this.ActualGeometry != null)
			{
				var brush = new DrawingBrush();
				brush.Drawing = new GeometryDrawing(this.Fill, new Pen(this.Stroke, this.StrokeThickness), this.ActualGeometry);
				brush.Freeze();
				dc.DrawRectangle(brush, null, this.Bounds);
			}
			else
			{
				dc.DrawRectangle(this.Fill, new Pen(this.Stroke, this.StrokeThickness), this.Bounds);
			}
			// Closing the drawing context commits the recorded drawing to the visual.
			dc.Close();
			return visual;
		}
		#endregion // GetDrawingVisual

		#region CreateEditControls
		/// <summary>
		/// Builds the in-place edit UI: a focusable content panel that copies the current layout
		/// settings and holds a semi-transparent, centered text box filled with Content.ToString(),
		/// or with an empty string when Content is null.
		/// </summary>
		internal override void CreateEditControls()
		{
			DiagramItemContentPanel p = new DiagramItemContentPanel
			{
				ContentLayoutBehavior = this.ContentLayoutBehavior,
				VerticalAlignment = this.VerticalContentAlignment,
				LeftContentOffset = this.LeftContentOffset,
				RightContentOffset = this.RightContentOffset,
				Focusable = true,
				Margin = new Thickness(3, 0, 3, 0)
			};

			AdvancedFocusTextBox textBox = new AdvancedFocusTextBox
			{

				Text = (this.Content != null) ? this.Content.ToString() : string.Empty,
				Margin = new Thickness(2),
				TextAlignment = TextAlignment.Center,
				Opacity = 0.82
			};
			// Focus is requested on Loaded, because an element that is not yet part of the visual
			// tree cannot take keyboard focus.
			textBox.Loaded += delegate (object obj, RoutedEventArgs e)
			{
				textBox.Focus();
			};

			this.AdvancedTextBox = textBox;
			p.Children.Add(textBox);

			this.EditPanel.Children.Add(p);
		}
		#endregion // CreateEditControls

		#region UpdateResizeHandles

		internal override void UpdateResizeHandles()
		{
			// Requires Diagram to be set, since the handles go on its view's handles layer.
			HandlesManager.AddResizeHandles(this, this.Diagram.View.HandlesLayer);
		}
		#endregion // UpdateResizeHandles

		#region UpdateConnectionsPoints

		/// <summary>
		/// Re-snaps every attached connection: the end point of each incoming one and the start
		/// point of each outgoing one.
		/// </summary>
		internal void UpdateConnectionsPoints()
		{
			foreach (DiagramConnection inC in this.IncomingConnections)
			{
				this.SetConnectionEndPositionSilently(inC);
			}

			foreach (DiagramConnection outC in this.OutgoingConnections)
			{
				this.SetConnectionStartPositionSilently(outC);
			}
		}
		#endregion // UpdateConnectionsPoints

		#region Resize

		/// <summary>
		/// Executed when a node resize operation is initiated
		/// </summary>
		/// <param name="offset">The distance by which the dragged edge is moved.</param>
		/// <param name="handlePosition">The edge that is being dragged.</param>
		internal override void Resize(double offset, EdgeType handlePosition)
		{
			// Setting the flag makes the first Width or Height callback of this resize skip the
			// aspect-ratio coupling. For Top and Left, the position moves by the offset and the
			// size shrinks by the same amount, so the opposite edge stays fixed: y 50 with height
			// 80 and offset 10 becomes y 60 with height 70, and the bottom stays at 130.
			_coerceFlag = true;
			switch (handlePosition)
			{
				case EdgeType.Top:
					// An unset (NaN) Height is first replaced with the rendered height, so the
					// arithmetic below starts from a real number.
					if (double.IsNaN(this.Height))
						this.Height = this.ActualHeight;
					this.Position = new Point(this.Position.X, this.Position.Y + offset);
					// Shrinking to or below MinSize clamps the height to 0; an offset of 90 on a
					// height of 80 gives 0 while the position still moves by 90.
					if (this.Height - offset > MinSize)
						this.Height -= offset;
					else
						this.Height = 0;
					break;
				case EdgeType.Left:
					if (double.IsNaN(this.Width))
						this.Width = this.ActualWidth;
					this.Position = new Point(this.Position.X + offset, this.Position.Y);
					if (this.Width - offset > MinSize)
						this.Width -= offset;
					else
						this.Width = 0;
					break;
				case EdgeType.Bottom:
					if (double.IsNaN(this.Height))
						this.Height = this.ActualHeight;
					if (this.Height + offset > MinSize)
						this.Height += offset;
					else
						this.Height = 0;
					break;
				case EdgeType.Right:
					if (double.IsNaN(this.Width))
						this.Width = this.ActualWidth;
					if (this.Width + offset > MinSize)
						this.Width += offset;
					else
						this.Width = 0;
					break;
				default:
					break;
			}

			// Presenters are hidden during a resize unless the diagram always displays them.
			if (this.Diagram != null && this.Diagram.ConnectionPointsDisplayMode != DiagramConnectionPointsDisplayMode.Always)
				this.HideConnectionPointPresenters();
		}
		#endregion // Resize

		#endregion // Public Methods

		#region Private Methods

		#region NodePresenter_SizeChanged
		private void NodePresenter_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Bounds follow the rendered size at the current Position; the change runs
			// OnBoundsChanged.
			this.Bounds = new Rect(this.Position.X, this.Position.Y, this.ActualWidth, this.ActualHeight);
		}
		#endregion // NodePresenter_SizeChanged

		#region NodeItem_PropertyChanged
		private void NodeItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Before AttachContent has created the panel there is nothing to forward to.
			if (this._diagramItemContentPanel == null)
				return;

			// The cases use the same names that the property hooks pass to OnPropertyChanged;
			// other names are ignored.
			switch (e.PropertyName)
			{
				case LeftContentOffsetPropertyName:
					this._diagramItemContentPanel.LeftContentOffset = this.LeftContentOffset;
					break;
				case RightContentOffsetPropertyName:
					this._diagramItemContentPanel.RightContentOffset = this.RightContentOffset;
					break;
				case VerticalContentAlignmentPropertyName:
					this._diagramItemContentPanel.VerticalAlignment = this.VerticalContentAlignment;
					break;
				case HorizontalContentAlignmentPropertyName:
					this._diagramItemContentPanel.HorizontalAlignment = this.HorizontalContentAlignment;
					break;
				case ContentLayoutBehaviorPropertyName:
					this._diagramItemContentPanel.ContentLayoutBehavior = this.ContentLayoutBehavior;
					break;
			}
		}
		#endregion // NodeItem_PropertyChanged

		#region RefreshConnectionPointPresenters
		private void RefreshConnectionPointPresenters()
		{
			// Clears any shown presenters, then shows them again only in Always mode, so they stay
			// hidden in the other modes.
			if (this._connectorPointControls.Count > 0)
				this.HideConnectionPointPresenters();
			if (this.Diagram != null && this.Diagram.ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.Always)
				this.ShowConnectionPointPresenters();
		}
		#endregion // RefreshConnectionPointPresenters

		#region SetConnectionEndPositionSilently
		private void SetConnectionEndPositionSilently(DiagramConnection connection)
		{
			// The flag is raised only while EndPosition is written and is cleared right after it.
			connection.IsEndNodeMoved = true;
			connection.EndPosition = this.GetConnectionPoint(connection, connection.EndNodeConnectionPointName, DiagramConnectionHandleType.End);
			connection.IsEndNodeMoved = false;
		}
		#endregion // SetConnectionEndPositionSilently

		#region SetConnectionStartPositionSilently
		private void SetConnectionStartPositionSilently(DiagramConnection connection)
		{
			// Same bracketing for the start side of outgoing connections.
			connection.IsStartNodeMoved = true;
			connection.StartPosition = this.GetConnectionPoint(connection, connection.StartNodeConnectionPointName, DiagramConnectionHandleType.Start);
			connection.IsStartNodeMoved = false;
		}
		#endregion // SetConnectionStartPositionSilently

		#region CloneNode
		private DiagramNode CloneNode(bool cloneContent)
		{
			// The clone is always a plain DiagramNode, whatever the runtime type of the original.
			DiagramNode clone = new DiagramNode();
			CloneDiagramNodeProperties(this, clone, cloneContent);
			return clone;
		}
		#endregion // CloneNode

		#region GetDisplayedMemberPathValue
		private string GetDisplayedMemberPathValue()
		{
			// Walks a fixed path through the visual tree: root Grid, its second child Grid, the
			// visual child of that Grid's first child as a ContentPresenter, and its first child
			// as a TextBlock. Any missing step or type mismatch returns null.
			if (VisualTreeHelper.GetChildrenCount(this) <= 0)
				return null;

			Grid rootGrid = VisualTreeHelper.GetChild(this, 0) as Grid;
			if (rootGrid == null)
				return null;

			Grid contentGrid = rootGrid.Children[1] as Grid;
			if (contentGrid == null)
				return null;

			if (VisualTreeHelper.GetChildrenCount(contentGrid.Children[0]) <= 0)
				return null;

			ContentPresenter presenter = VisualTreeHelper.GetChild(contentGrid.Children[0], 0) as ContentPresenter;
			if (presenter == null || VisualTreeHelper.GetChildrenCount(presenter) <= 0)
				return null;

			TextBlock textBlock = VisualTreeHelper.GetChild(presenter, 0) as TextBlock;
			if (textBlock != null)
				return textBlock.Text;

			return null;
		}
		#endregion // GetDisplayedMemberPathValue

		#region GetClosestConnectionPoint
		private Point GetClosestConnectionPoint(DiagramConnection connection, DiagramConnectionHandleType handleType)
		{
			// Fallback used when no named point matched: aim at the other end's current position,
			// or at the center of the other node if that position is NaN, or return this node's
			// Position if there is no other node.
			Point center = RectUtil.GetCenter(this.Bounds);
			double width = Bounds.Width;
			double height = Bounds.Height;

			bool isEndHandleType = handleType == DiagramConnectionHandleType.End;
			Point otherPoint = isEndHandleType ? connection.StartPosition : connection.EndPosition;
			if (double.IsNaN(otherPoint.X) || double.IsNaN(otherPoint.Y))
			{
				DiagramNode otherNode = isEndHandleType ? connection.StartNode : connection.EndNode;
				if (otherNode != null)
					otherPoint = RectUtil.GetCenter(otherNode.Bounds);
				else
					return this.Position;
			}
			double angle = MathUtil.Degrees(GeometryUtil.GetAngleTo(center, otherPoint));
			Point closestDockingPoint = new Point(double.NaN, double.NaN);

			// Starts at double.MaxValue so the first point always wins. The strict less-than keeps
			// the earlier point on ties.
			double segmentLength = double.MaxValue;
			if (this.ConnectionPoints != null)
			{
				foreach (DiagramConnectionPoint dockP in this.ConnectionPoints)
				{
					Point closestConnectionPoint = this.CalculateAbsolutePoint(dockP.Position);
					double segLength = GeometryUtil.GetSegmentLength(closestConnectionPoint, otherPoint);
					if (segLength < segmentLength)
					{
						segmentLength = segLength;
						closestDockingPoint = closestConnectionPoint;
					}
				}
			}
			// The X coordinate stays NaN only when there were no connection points at all; in that
			// case the side is chosen from the angle.
			if (!double.IsNaN(closestDockingPoint.X))
				return closestDockingPoint;

			return this.GetPointOnBoundsRectangle(width, height, center, angle);
		}
		#endregion // GetClosestConnectionPoint
		#region GetPointOnBoundsRectangle
		/// <summary>
		/// Chooses the midpoint of one edge from an angle in degrees. Over 315 up to 360 and 0 up
		/// to 45 give the right edge, over 45 up to 135 the bottom (larger Y), over 135 up to 225
		/// the left, and every other value the top. An angle of 100 gives (center.X, Position.Y +
		/// height).
		/// </summary>
		private Point GetPointOnBoundsRectangle(double width, double height, Point center, double angle)
		{
			if ((angle > 315 && angle <= 360) || (angle >= 0 && angle <= 45))
			{
				return new Point(this.Position.X + width, center.Y);
			}
			else if (angle > 45 && angle <= 135)
			{
				return new Point(center.X, this.Position.Y + height);
			}
			else if (angle > 135 && angle <= 225)
			{
				return new Point(this.Position.X, center.Y);
			}
			else
			{
				return new Point(center.X, this.Position.Y);
			}
		}
		#endregion // GetPointOnBoundsRectangle
		#region SynchronizeID
		private void SynchronizeID(object oldValue)
		{
			// Without a diagram there is no registry to update.
			if (this.Diagram == null)
				return;

			if (this.Key != null)
			{
				// A non-null Key is registered with the diagram; a null Key is not registered.
				Diagram.RegisterNode(this);
			}

			// When the key changed from a previous value, the diagram is told to move the old
			// key's entries to this node.
			if (oldValue != null)
			{
				Diagram.SynchronizeNodeKey(oldValue, this);
			}
		}
		#endregion // SynchronizeID

		#region Node_Loaded
		private void Node_Loaded(object sender, RoutedEventArgs e)
		{
			// Caches Width divided by Height; 120 / 80 gives 1.5. If either is unset (NaN) the
			// result is NaN, the setter ignores it, and the getter later computes the ratio from
			// the actual size.
			this.ResizeRatio = ((double)this.GetValue(WidthProperty)) / (double)this.GetValue(HeightProperty);
		}
		#endregion // Node_Loaded
		#endregion

		#region Internal Properties

		#region BoundsWithSpacing
		internal Rect BoundsWithSpacing
		{
			get
			{
				// Bounds grown by 10 through RectUtil.Inflate.
				return RectUtil.Inflate(this.Bounds, 10);
			}
		}
		#endregion // BoundsWithSpacing

		#region MovingInfo

		internal DiagramNodeMovingInfo MovingInfo { get; set; }

		#endregion // MovingInfo

		#region ResizingInfo

		internal DiagramNodeResizingInfo ResizingInfo { get; set; }

		#endregion // ResizingInfo

		#region HasConnectionPointPresenters

		internal bool HasConnectionPointPresenters
		{
			get
			{
				// True while at least one connection point presenter is on the layer.
				return this._connectorPointControls.Count > 0;
			}
		}
		#endregion // HasConnectionPointPresenters

		#endregion // Internal Properties

		#region Private Methods

		#region HeightPropertyChanged
		/// <summary>
		/// Coupling runs only when the node is loaded, MaintainAspectRatio has a non-Default source
		/// and is true, and the guard is clear. It then sets the guard and writes Width = ratio *
		/// height, for example 1.5 * 100 = 150; the Width callback that follows sees the guard,
		/// clears it and does not write Height back. A height of 0 forces the width to 0.
		/// </summary>
		private static void HeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
			DiagramNode n = (DiagramNode)d;
			double height = (double)args.NewValue;
			double width = (double)args.OldValue;

			bool changeDimanically = DependencyPropertyHelper.GetValueSource(n, DiagramNode.MaintainAspectRatioProperty).BaseValueSource != BaseValueSource.Default;
			if (n.IsLoaded)
			{
				// A ratio that is still NaN is seeded from Width divided by the previous Height,
				// unless that previous value is 0.
				if (double.IsNaN(n.ResizeRatio))
				{
					if (!width.Equals(0))
					{
						n.ResizeRatio = n.Width / width;
					}
				}

				if (changeDimanically && n.MaintainAspectRatio && (n._coerceFlag == false))
				{
					n._coerceFlag = true;
					n.Width = n.ResizeRatio * height;
				}
				else
				{
					n._coerceFlag = false;
				}

				if (height.Equals(0) && changeDimanically && n.MaintainAspectRatio)
					n.Width = 0;
			}

			if (n.Diagram != null)
			{
				// For a node out of view whose IsInView has a non-default value, only Bounds takes
				// the new height, at the current Position.
				if (!n.IsInView)
				{
					if (DependencyPropertyHelper.GetValueSource(n, DiagramNode.IsInViewProperty).BaseValueSource != BaseValueSource.Default)
						n.Bounds = new Rect(n.Position, new Size(n.Bounds.Width, height));
				}

				// Every Height change on an attached node is recorded for undo through the raw
				// change arguments.
				n.Diagram.AddUndoPropertyChange(d, args);
			}
		}
		#endregion // HeightPropertyChanged

		#region WidthPropertyChanged
		/// <summary>
		/// Mirror of the Height callback: with coupling active it writes Height = width / ratio, so
		/// a width of 150 with a ratio of 1.5 gives 100. The guard stops the nested Height callback
		/// from writing Width back, and a width of 0 forces the height to 0.
		/// </summary>
		private static void WidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
			DiagramNode n = (DiagramNode)d;
			double width = (double)args.NewValue;
			double height = (double)args.OldValue;

			bool changeDimanically = DependencyPropertyHelper.GetValueSource(n, DiagramNode.MaintainAspectRatioProperty).BaseValueSource != BaseValueSource.Default;
			if (n.IsLoaded)
			{
				// A ratio that is still NaN is seeded from the previous Width divided by Height,
				// unless that previous value is 0.
				if (double.IsNaN(n.ResizeRatio))
				{
					if (!height.Equals(0))
					{
						n.ResizeRatio = height / n.Height;
					}
				}

				if (changeDimanically && n.MaintainAspectRatio && (n._coerceFlag == false))
				{
					n._coerceFlag = true;
					n.Height = width / n.ResizeRatio;
				}
				else
				{
					n._coerceFlag = false;
				}

				if (width.Equals(0) && changeDimanically && n.MaintainAspectRatio)
					n.Height = 0;
			}

			if (n.Diagram != null)
			{
				// For an out-of-view node whose IsInView has a non-default value, only Bounds
				// takes the new width.
				if (!n.IsInView)
				{
					if (DependencyPropertyHelper.GetValueSource(n, DiagramNode.IsInViewProperty).BaseValueSource != BaseValueSource.Default)
						n.Bounds = new Rect(n.Position, new Size(width, n.Bounds.Height));
				}

				// Every Width change on an attached node is recorded for undo.
				n.Diagram.AddUndoPropertyChange(d, args);
			}
		}
		#endregion // WidthPropertyChanged

		#endregion // Private Methods

		#endregion // Methods
	}

#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}
