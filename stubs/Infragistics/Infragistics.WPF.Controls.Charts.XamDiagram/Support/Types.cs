// Stand-in for the Infragistics XamDiagram support types (Infragistics.WPF.Controls.Charts.XamDiagram), not served by any registry:
// the classes the repo's fragment 068 (XamDiagram) needs and that the fragment does not hold, written minimally.
namespace Infragistics.Controls.Charts
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Infragistics.Controls.Charts.DraggingControllers;

    /// <summary>Arranges the nodes of a diagram.</summary>
    public interface IDiagramLayout
    {
        void ArrangeNodes(IEnumerable<DiagramNode> nodes);
    }

    /// <summary>An object a selection holds.</summary>
    public interface ISelectableObject
    {
        void SetSelected(bool isSelected);
    }

    public interface IOverviewPlusDetailControl
    {
        bool IsDirty { get; set; }
        bool IsIsoScaled { get; }
        InteractionState DefaultInteraction { get; set; }
        void ScaleToFit();
        void ZoomTo100();
        void RenderPreview();
    }

    public enum InteractionState { None, Pan, Zoom, Both }

    public class PropertyChangedEventArgs<T> : EventArgs
    {
        public PropertyChangedEventArgs(string propertyName, T oldValue, T newValue)
        {
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public string PropertyName { get; }
        public T OldValue { get; }
        public T NewValue { get; }
    }

    /// <summary>A line between two points or nodes of a diagram. An end attached to a node follows the node.</summary>
    public partial class DiagramConnection : DiagramItem
    {
        public static readonly DependencyProperty StartPositionProperty =
            DependencyProperty.Register(nameof(StartPosition), typeof(Point), typeof(DiagramConnection), new PropertyMetadata(new Point(), OnGeometryPropertyChanged));
        public static readonly DependencyProperty EndPositionProperty =
            DependencyProperty.Register(nameof(EndPosition), typeof(Point), typeof(DiagramConnection), new PropertyMetadata(new Point(), OnGeometryPropertyChanged));
        public static readonly DependencyProperty StartNodeProperty =
            DependencyProperty.Register(nameof(StartNode), typeof(DiagramNode), typeof(DiagramConnection), new PropertyMetadata(null, (d, e) => ((DiagramConnection)d).OnNodeChanged((DiagramNode)e.OldValue, (DiagramNode)e.NewValue, DiagramConnectionHandleType.Start)));
        public static readonly DependencyProperty EndNodeProperty =
            DependencyProperty.Register(nameof(EndNode), typeof(DiagramNode), typeof(DiagramConnection), new PropertyMetadata(null, (d, e) => ((DiagramConnection)d).OnNodeChanged((DiagramNode)e.OldValue, (DiagramNode)e.NewValue, DiagramConnectionHandleType.End)));
        public static readonly DependencyProperty StartNodeConnectionPointNameProperty =
            DependencyProperty.Register(nameof(StartNodeConnectionPointName), typeof(string), typeof(DiagramConnection), new PropertyMetadata(null, (d, e) => ((DiagramConnection)d).UpdateEnds()));
        public static readonly DependencyProperty EndNodeConnectionPointNameProperty =
            DependencyProperty.Register(nameof(EndNodeConnectionPointName), typeof(string), typeof(DiagramConnection), new PropertyMetadata(null, (d, e) => ((DiagramConnection)d).UpdateEnds()));
        public static readonly DependencyProperty ConnectionTypeProperty =
            DependencyProperty.Register(nameof(ConnectionType), typeof(DiagramConnectionType), typeof(DiagramConnection), new PropertyMetadata(DiagramConnectionType.Straight, OnGeometryPropertyChanged));
        public static readonly DependencyProperty StartCapTypeProperty =
            DependencyProperty.Register(nameof(StartCapType), typeof(DiagramConnectionCapType), typeof(DiagramConnection), new PropertyMetadata(DiagramConnectionCapType.None, OnGeometryPropertyChanged));
        public static readonly DependencyProperty EndCapTypeProperty =
            DependencyProperty.Register(nameof(EndCapType), typeof(DiagramConnectionCapType), typeof(DiagramConnection), new PropertyMetadata(DiagramConnectionCapType.Arrow, OnGeometryPropertyChanged));
        public static readonly DependencyProperty StartCapSizeProperty =
            DependencyProperty.Register(nameof(StartCapSize), typeof(Size), typeof(DiagramConnection), new PropertyMetadata(new Size(10, 10), OnGeometryPropertyChanged));
        public static readonly DependencyProperty EndCapSizeProperty =
            DependencyProperty.Register(nameof(EndCapSize), typeof(Size), typeof(DiagramConnection), new PropertyMetadata(new Size(10, 10), OnGeometryPropertyChanged));

        private readonly PathFigure startPath = new PathFigure();
        private readonly PathGeometry pathGeometry = new PathGeometry();

        public DiagramConnection()
        {
            this.pathGeometry.Figures.Add(this.startPath);
        }

        public Point StartPosition { get => (Point)this.GetValue(StartPositionProperty); set => this.SetValue(StartPositionProperty, value); }
        public Point EndPosition { get => (Point)this.GetValue(EndPositionProperty); set => this.SetValue(EndPositionProperty, value); }
        public DiagramNode StartNode { get => (DiagramNode)this.GetValue(StartNodeProperty); set => this.SetValue(StartNodeProperty, value); }
        public DiagramNode EndNode { get => (DiagramNode)this.GetValue(EndNodeProperty); set => this.SetValue(EndNodeProperty, value); }
        public string StartNodeConnectionPointName { get => (string)this.GetValue(StartNodeConnectionPointNameProperty); set => this.SetValue(StartNodeConnectionPointNameProperty, value); }
        public string EndNodeConnectionPointName { get => (string)this.GetValue(EndNodeConnectionPointNameProperty); set => this.SetValue(EndNodeConnectionPointNameProperty, value); }
        public DiagramConnectionType ConnectionType { get => (DiagramConnectionType)this.GetValue(ConnectionTypeProperty); set => this.SetValue(ConnectionTypeProperty, value); }
        public DiagramConnectionCapType StartCapType { get => (DiagramConnectionCapType)this.GetValue(StartCapTypeProperty); set => this.SetValue(StartCapTypeProperty, value); }
        public DiagramConnectionCapType EndCapType { get => (DiagramConnectionCapType)this.GetValue(EndCapTypeProperty); set => this.SetValue(EndCapTypeProperty, value); }
        public Size StartCapSize { get => (Size)this.GetValue(StartCapSizeProperty); set => this.SetValue(StartCapSizeProperty, value); }
        public Size EndCapSize { get => (Size)this.GetValue(EndCapSizeProperty); set => this.SetValue(EndCapSizeProperty, value); }

        /// <summary>The key of the start node, for connections made from a data source.</summary>
        public object StartNodeKey { get; set; }

        /// <summary>The key of the end node, for connections made from a data source.</summary>
        public object EndNodeKey { get; set; }

        /// <summary>How the connection was made (by the user, from ConnectionsSource, from a node's children…).</summary>
        internal ConnectionOrigin Origin { get; set; }

        internal ConnectionDefinitionBase ConnectionDefinition { get; set; }

        internal DiagramConnectionSideChangingInfo SideChangingInfo { get; set; }

        internal DiagramConnectionMovingInfo MovingInfo { get; set; }

        internal bool IsStartNodeMoved { get; set; }

        internal bool IsEndNodeMoved { get; set; }

        /// <summary>The path of the connection; its first figure is <see cref="StartPath"/>.</summary>
        internal PathGeometry PathGeometry => this.pathGeometry;

        internal PathFigure StartPath => this.startPath;

        public override DiagramItem Clone() => this.Clone(true);

        public override DiagramItem Clone(bool cloneContent)
        {
            var clone = new DiagramConnection
            {
                StartPosition = this.StartPosition,
                EndPosition = this.EndPosition,
                ConnectionType = this.ConnectionType,
                StartCapType = this.StartCapType,
                EndCapType = this.EndCapType,
                StartCapSize = this.StartCapSize,
                EndCapSize = this.EndCapSize,
            };
            if (cloneContent)
                clone.Content = this.Content;
            return clone;
        }

        /// <summary>Moves both free ends by the offset (ends attached to nodes follow their nodes instead).</summary>
        public override void Move(double offsetX, double offsetY)
        {
            if (this.SimulateMove(offsetX, offsetY, out Point start, out Point end))
            {
                this.StartPosition = start;
                this.EndPosition = end;
            }
        }

        /// <summary>The ends the connection would have after moving by the offset; false when neither end can move.</summary>
        internal bool SimulateMove(double offsetX, double offsetY, out Point startPosition, out Point endPosition)
        {
            startPosition = this.StartNode == null ? new Point(this.StartPosition.X + offsetX, this.StartPosition.Y + offsetY) : this.StartPosition;
            endPosition = this.EndNode == null ? new Point(this.EndPosition.X + offsetX, this.EndPosition.Y + offsetY) : this.EndPosition;
            return this.StartNode == null || this.EndNode == null;
        }

        /// <summary>Attaches the start or end of the connection to <paramref name="node"/>.</summary>
        internal void SetNode(DiagramNode node, DiagramConnectionHandleType handleType)
        {
            if (handleType == DiagramConnectionHandleType.Start)
                this.StartNode = node;
            else
                this.EndNode = node;
        }

        /// <summary>The key of the node the start or end refers to (its node, else the node key).</summary>
        internal object GetNodeId(DiagramConnectionHandleType handleType)
        {
            if (handleType == DiagramConnectionHandleType.Start)
                return this.StartNode?.Key ?? this.StartNodeKey;
            return this.EndNode?.Key ?? this.EndNodeKey;
        }

        /// <summary>Builds the path between the ends: a straight line, or horizontal-vertical-horizontal for right-angle connections.</summary>
        internal void UpdateMiddlePoints()
        {
            var start = this.StartPosition;
            var end = this.EndPosition;
            this.startPath.StartPoint = start;
            this.startPath.Segments.Clear();
            while (this.pathGeometry.Figures.Count > 1)
                this.pathGeometry.Figures.RemoveAt(1);
            var line = new PolyLineSegment();
            if (this.ConnectionType == DiagramConnectionType.RightAngle)
            {
                double midX = (start.X + end.X) / 2;
                line.Points.Add(new Point(midX, start.Y));
                line.Points.Add(new Point(midX, end.Y));
            }

            line.Points.Add(end);
            this.startPath.Segments.Add(line);
            this.Bounds = new Rect(start, end);
        }

        /// <summary>Adds line jumps where this connection crosses the straight parts of earlier connections of the diagram.</summary>
        internal void DetectCollisions()
        {
            var diagram = this.Diagram;
            if (diagram == null || diagram.ConnectionLineJumps == ConnectionLineJumps.None)
                return;
            if (!(this.startPath.Segments.FirstOrDefault() is PolyLineSegment line))
                return;
            var points = new List<Point> { this.startPath.StartPoint };
            points.AddRange(line.Points);
            foreach (var other in diagram.Items.OfType<DiagramConnection>())
            {
                if (other == this)
                    break;
                for (int i = 0; i + 1 < points.Count; i++)
                {
                    if (Intersect(points[i], points[i + 1], other.StartPosition, other.EndPosition, out Point crossing))
                    {
                        double length = (points[i + 1] - points[i]).Length;
                        if (length < 1e-6)
                            continue;
                        IntersectionHelper.AddIntersectionToConnection(new IntersectionData
                        {
                            Connection = this,
                            PolyLine = line,
                            IndexOfPolyLine = 0,
                            IndexOfPoint = i,
                            InterSectionPointWithinBounds = crossing,
                            AngleCos = (points[i + 1].X - points[i].X) / length,
                            AngleSin = (points[i + 1].Y - points[i].Y) / length,
                            LineJumpType = diagram.ConnectionLineJumps,
                        });
                        return;
                    }
                }
            }
        }

        internal override DrawingVisual GetDrawingVisual()
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
                dc.DrawGeometry(null, new Pen(this.Stroke ?? Brushes.Black, this.StrokeThickness > 0 ? this.StrokeThickness : 1), this.pathGeometry);
            return visual;
        }

        internal override void CreateEditControls()
        {
        }

        internal override void Resize(double offset, EdgeType handlePosition)
        {
        }

        internal override void Unregister()
        {
            this.StartNode = null;
            this.EndNode = null;
            this.Diagram = null;
        }

        private static bool Intersect(Point a1, Point a2, Point b1, Point b2, out Point crossing)
        {
            crossing = new Point();
            double d = (a2.X - a1.X) * (b2.Y - b1.Y) - (a2.Y - a1.Y) * (b2.X - b1.X);
            if (Math.Abs(d) < 1e-9)
                return false;
            double t = ((b1.X - a1.X) * (b2.Y - b1.Y) - (b1.Y - a1.Y) * (b2.X - b1.X)) / d;
            double u = ((b1.X - a1.X) * (a2.Y - a1.Y) - (b1.Y - a1.Y) * (a2.X - a1.X)) / d;
            if (t <= 0 || t >= 1 || u <= 0 || u >= 1)
                return false;
            crossing = new Point(a1.X + t * (a2.X - a1.X), a1.Y + t * (a2.Y - a1.Y));
            return true;
        }

        private static void OnGeometryPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (DiagramConnection)d;
            c.UpdateMiddlePoints();
            c.Diagram?.AddUndoPropertyChange(c, e);
        }

        private void OnNodeChanged(DiagramNode oldNode, DiagramNode newNode, DiagramConnectionHandleType handleType)
        {
            if (handleType == DiagramConnectionHandleType.Start)
            {
                oldNode?.RemoveOutgoingConnection(this);
                newNode?.AddOutgoingConnection(this);
            }
            else
            {
                oldNode?.RemoveIncomingConnection(this);
                newNode?.AddIncomingConnection(this);
            }

            this.UpdateEnds();
        }

        private void UpdateEnds()
        {
            if (this.StartNode != null)
                this.StartPosition = this.StartNode.GetConnectionPoint(this, this.StartNodeConnectionPointName, DiagramConnectionHandleType.Start);
            if (this.EndNode != null)
                this.EndPosition = this.EndNode.GetConnectionPoint(this, this.EndNodeConnectionPointName, DiagramConnectionHandleType.End);
        }
    }
}

