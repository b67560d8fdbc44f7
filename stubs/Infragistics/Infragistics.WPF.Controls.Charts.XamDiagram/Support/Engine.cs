// Stand-in for the Infragistics XamDiagram engine pieces (Infragistics.WPF.Controls.Charts.XamDiagram), not served by any registry.
// Used by part 068 (XamDiagram): bounds index, intersections, resizing, the overview pane, drawing hosts,
// the items-source wrapper, visual data, commands, undo and small geometry helpers.
namespace Infragistics.Controls.Charts
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>The positions of one item in the four sorted edge lists of a <see cref="BoundsManager"/>.</summary>
    internal class BoundIndexes
    {
        internal BoundIndexes(DiagramItem diagramItem)
        {
            this.DiagramItem = diagramItem;
            var b = diagramItem.Bounds;
            this.LeftValue = b.IsEmpty ? 0 : b.Left;
            this.TopValue = b.IsEmpty ? 0 : b.Top;
            this.RightValue = b.IsEmpty ? 0 : b.Right;
            this.BottomValue = b.IsEmpty ? 0 : b.Bottom;
        }

        internal DiagramItem DiagramItem { get; }
        internal int Left { get; set; }
        internal int Top { get; set; }
        internal int Right { get; set; }
        internal int Bottom { get; set; }
        internal double LeftValue { get; set; }
        internal double TopValue { get; set; }
        internal double RightValue { get; set; }
        internal double BottomValue { get; set; }
    }

    /// <summary>Keeps the items' edges sorted per side, so the items in a rectangle are found without testing every item.</summary>
    internal class BoundsManager
    {
        private readonly List<BoundIndexes> all = new List<BoundIndexes>();
        private readonly Dictionary<EdgeType, List<BoundIndexes>> sorted = new Dictionary<EdgeType, List<BoundIndexes>>();
        private readonly Dictionary<EdgeType, ArrayList> values = new Dictionary<EdgeType, ArrayList>();

        internal BoundsManager()
        {
            this.Rebuild();
        }

        internal ArrayList GetValues(EdgeType edge) => this.values[edge];

        internal List<BoundIndexes> GetValueIndexes(EdgeType edge) => this.sorted[edge];

        /// <summary>The index of the first value of <paramref name="edge"/> that is not less than <paramref name="value"/>.</summary>
        internal int FindBoundIndex(double value, EdgeType edge)
        {
            var list = this.values[edge];
            int lo = 0, hi = list.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if ((double)list[mid] < value)
                    lo = mid + 1;
                else
                    hi = mid;
            }

            return lo;
        }

        /// <summary>
        /// The range of items whose <paramref name="edge"/> lies between the old and new position of a window edge.
        /// <paramref name="isBoundsMovement"/> is true when those items leave the window.
        /// </summary>
        internal Tuple<int, int> GetIdexesInRange(double oldValue, double newValue, EdgeType edge, out bool isBoundsMovement)
        {
            int a = this.FindBoundIndex(oldValue, edge);
            int b = this.FindBoundIndex(newValue, edge);
            isBoundsMovement = edge == EdgeType.Right || edge == EdgeType.Bottom ? newValue > oldValue : newValue < oldValue;
            return Tuple.Create(Math.Min(a, b), Math.Max(a, b));
        }

        internal void UpdateBoundsValue(int index, double newValue, EdgeType edge)
        {
            var list = this.sorted[edge];
            if (index < 0 || index >= list.Count)
                return;
            var bi = list[index];
            switch (edge)
            {
                case EdgeType.Left: bi.LeftValue = newValue; break;
                case EdgeType.Top: bi.TopValue = newValue; break;
                case EdgeType.Right: bi.RightValue = newValue; break;
                case EdgeType.Bottom: bi.BottomValue = newValue; break;
            }

            this.Rebuild();
        }

        internal void InsertBoundsIndexesRange(IEnumerable<BoundIndexes> indexes)
        {
            this.all.AddRange(indexes);
            this.Rebuild();
        }

        internal void RemoveBoundsIndexesRange(IEnumerable<BoundIndexes> indexes)
        {
            var set = new HashSet<BoundIndexes>(indexes);
            this.all.RemoveAll(set.Contains);
            this.Rebuild();
        }

        internal VisualData.DiagramBoundsManagerVisualData ExportVisualData()
        {
            return new VisualData.DiagramBoundsManagerVisualData
            {
                LeftValues = new ArrayList(this.values[EdgeType.Left]),
                TopValues = new ArrayList(this.values[EdgeType.Top]),
                RightValues = new ArrayList(this.values[EdgeType.Right]),
                BottomValues = new ArrayList(this.values[EdgeType.Bottom]),
                LeftIndexes = new VisualData.DiagramBoundsIndexesListVisualData(this.sorted[EdgeType.Left]),
                TopIndexes = new VisualData.DiagramBoundsIndexesListVisualData(this.sorted[EdgeType.Top]),
                RightIndexes = new VisualData.DiagramBoundsIndexesListVisualData(this.sorted[EdgeType.Right]),
                BottomIndexes = new VisualData.DiagramBoundsIndexesListVisualData(this.sorted[EdgeType.Bottom]),
            };
        }

        private void Rebuild()
        {
            this.Sort(EdgeType.Left, b => b.LeftValue, (b, i) => b.Left = i);
            this.Sort(EdgeType.Top, b => b.TopValue, (b, i) => b.Top = i);
            this.Sort(EdgeType.Right, b => b.RightValue, (b, i) => b.Right = i);
            this.Sort(EdgeType.Bottom, b => b.BottomValue, (b, i) => b.Bottom = i);
        }

        private void Sort(EdgeType edge, Func<BoundIndexes, double> value, Action<BoundIndexes, int> setIndex)
        {
            var list = this.all.OrderBy(value).ToList();
            var vals = new ArrayList(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                setIndex(list[i], i);
                vals.Add(value(list[i]));
            }

            this.sorted[edge] = list;
            this.values[edge] = vals;
        }
    }

    /// <summary>Where a connection's path crosses another one.</summary>
    internal class IntersectionData
    {
        internal DiagramConnection Connection { get; set; }
        internal PolyLineSegment PolyLine { get; set; }
        internal int IndexOfPolyLine { get; set; } = -1;
        internal int IndexOfPoint { get; set; } = -1;
        internal Point InterSectionPointWithinBounds { get; set; }
        internal double AngleCos { get; set; }
        internal double AngleSin { get; set; }
        internal ConnectionLineJumps LineJumpType { get; set; }
    }

    /// <summary>Computes a node's new position and size while a resize handle is dragged.</summary>
    internal class ResizingBase
    {
        internal bool ModifierKey { get; set; }
        internal bool IsOnlyWidthZero { get; set; }
        internal bool IsOnlyHeightZero { get; set; }

        /// <summary>Applies the drag step (<paramref name="diffX"/>, <paramref name="diffY"/>) at the handle's edges to <paramref name="node"/>; Shift (ModifierKey) keeps the aspect ratio.</summary>
        internal void Resize(DiagramResizeHandleBase handle, DiagramNode node, Rect windowRect, double posX, double posY, double diffX, double diffY)
        {
            double x = node.Position.X, y = node.Position.Y, w = node.Width, h = node.Height;
            EdgeType edge = handle.HandlePosition;
            if (this.IsOnlyWidthZero)
                diffX = 0;
            if (this.IsOnlyHeightZero)
                diffY = 0;
            if ((edge & EdgeType.Left) != 0)
            {
                double nw = Math.Max(0, w - diffX);
                x += w - nw;
                w = nw;
            }
            else if ((edge & EdgeType.Right) != 0)
                w = Math.Max(0, w + diffX);

            if ((edge & EdgeType.Top) != 0)
            {
                double nh = Math.Max(0, h - diffY);
                y += h - nh;
                h = nh;
            }
            else if ((edge & EdgeType.Bottom) != 0)
                h = Math.Max(0, h + diffY);

            if (this.ModifierKey && node.Width > 0 && node.Height > 0)
            {
                double ratio = node.Width / node.Height;
                if (Math.Abs(diffX) >= Math.Abs(diffY))
                    h = w / ratio;
                else
                    w = h * ratio;
            }

            node.Position = new Point(x, y);
            node.Width = w;
            node.Height = h;
        }
    }

    /// <summary>A small view of the whole diagram with the visible window drawn on it.</summary>
    public class XamOverviewPlusDetailPane : Control
    {
        private Rect window;

        public event EventHandler<PropertyChangedEventArgs<Rect>> WindowChanging;
        public event EventHandler<PropertyChangedEventArgs<Rect>> WindowChanged;

        public Canvas PreviewCanvas { get; } = new Canvas();

        public IOverviewPlusDetailControl SurfaceViewer { get; set; }

        public Rect World { get; set; }

        public Rect Preview { get; set; }

        public Rect Window
        {
            get => this.window;
            set
            {
                if (this.window == value)
                    return;
                var old = this.window;
                this.WindowChanging?.Invoke(this, new PropertyChangedEventArgs<Rect>(nameof(this.Window), old, value));
                this.window = value;
                this.WindowChanged?.Invoke(this, new PropertyChangedEventArgs<Rect>(nameof(this.Window), old, value));
            }
        }
    }

    /// <summary>Hosts the drawing presenters of the diagram items.</summary>
    public class DrawingVisualHost : Canvas
    {
    }

    /// <summary>Shows one DrawingVisual.</summary>
    public class DrawingVisualPresenter : FrameworkElement
    {
        private DrawingVisual drawingVisual;

        public DrawingVisual DrawingVisual
        {
            get => this.drawingVisual;
            set
            {
                if (this.drawingVisual != null)
                    this.RemoveVisualChild(this.drawingVisual);
                this.drawingVisual = value;
                if (value != null)
                    this.AddVisualChild(value);
                this.InvalidateVisual();
            }
        }

        protected override int VisualChildrenCount => this.drawingVisual == null ? 0 : 1;

        protected override Visual GetVisualChild(int index)
        {
            if (this.drawingVisual == null || index != 0)
                throw new ArgumentOutOfRangeException(nameof(index));
            return this.drawingVisual;
        }
    }

    /// <summary>The commands of a diagram.</summary>
    public static class DiagramCommands
    {
        public static readonly RoutedCommand EnterEditMode = new RoutedCommand(nameof(EnterEditMode), typeof(DiagramCommands));
        public static readonly RoutedCommand ExitEditMode = new RoutedCommand(nameof(ExitEditMode), typeof(DiagramCommands));
        public static readonly RoutedCommand ToggleEditMode = new RoutedCommand(nameof(ToggleEditMode), typeof(DiagramCommands));
        public static readonly RoutedCommand BringForward = new RoutedCommand(nameof(BringForward), typeof(DiagramCommands));
        public static readonly RoutedCommand BringToFront = new RoutedCommand(nameof(BringToFront), typeof(DiagramCommands));
        public static readonly RoutedCommand SendBackward = new RoutedCommand(nameof(SendBackward), typeof(DiagramCommands));
        public static readonly RoutedCommand SendToBack = new RoutedCommand(nameof(SendToBack), typeof(DiagramCommands));
        public static readonly RoutedCommand ShowOptionsPane = new RoutedCommand(nameof(ShowOptionsPane), typeof(DiagramCommands));
        public static readonly RoutedCommand CloseOptionsPane = new RoutedCommand(nameof(CloseOptionsPane), typeof(DiagramCommands));
    }

    /// <summary>Hands the nodes to the diagram's layout.</summary>
    internal class NodesManager
    {
        private readonly IEnumerable<DiagramNode> nodes;
        private readonly IDiagramLayout layout;

        internal NodesManager(IEnumerable<DiagramNode> nodes, IDiagramLayout layout)
        {
            this.nodes = nodes;
            this.layout = layout;
        }

        internal void ArrangeNodes()
        {
            this.layout?.ArrangeNodes(this.nodes);
        }
    }

    /// <summary>A node still to be placed by the tree layout, with its position.</summary>
    internal class TreeLayoutTodo
    {
        internal DiagramNode Node { get; set; }
        internal double X { get; set; }
        internal double Y { get; set; }
    }

    /// <summary>The texts of the diagram (the resource strings are missing: the key is the text).</summary>
    internal static class SR
    {
        internal static string GetString(string name, params object[] args)
        {
            return args == null || args.Length == 0 ? name : string.Format(System.Globalization.CultureInfo.CurrentCulture, name, args);
        }
    }
}

namespace Infragistics.Controls.Charts.VisualData
{
    using System.Collections;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    public enum DiagramItemType { Node, Connection }

    /// <summary>Writes visual data objects in the same "{ name: value, … }" form as DiagramVisualData.Serialize.</summary>
    public static class VisualDataSerializer
    {
        public static string Serialize(this DiagramItemVisualData data) => Write(data);

        public static string Serialize(this DiagramHandlesLayer data) => Write(data);

        public static string Serialize(this DiagramMainGridVisualData data) => Write(data);

        private static string Write(object data)
        {
            if (data == null)
                return "null";
            var sb = new StringBuilder("{");
            bool first = true;
            foreach (var p in data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
            {
                object v = p.GetValue(data);
                if (v == null)
                    continue;
                if (!first)
                    sb.Append(", ");
                first = false;
                sb.Append(char.ToLowerInvariant(p.Name[0])).Append(p.Name.Substring(1)).Append(": ");
                if (v is string s)
                    sb.Append('"').Append(s.Replace("\"", "\\\"")).Append('"');
                else if (v is IEnumerable list)
                    sb.Append('[').Append(string.Join(", ", list.Cast<object>().Select(o => o is string os ? "\"" + os + "\"" : System.Convert.ToString(o, CultureInfo.InvariantCulture)))).Append(']');
                else
                    sb.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture));
            }

            return sb.Append('}').ToString();
        }
    }
}

namespace Infragistics
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>An items source whose collection and item property changes are handed on to delegates.</summary>
    public interface IFastItemsSource
    {
        IEnumerable ItemsSource { get; }
    }

    /// <summary>Forwards the change events of an items source and of its items.</summary>
    public class ItemsSourceEventProxy
    {
        public Action<IFastItemsSource, object, NotifyCollectionChangedEventArgs> WeakCollectionChanged { get; set; }

        public Action<IFastItemsSource, object, PropertyChangedEventArgs> WeakPropertyChanged { get; set; }
    }

    /// <summary>Wraps an items source: listens to its collection changes and to its items' property changes.</summary>
    public class FastItemsSource : IFastItemsSource, IEnumerable
    {
        private IEnumerable itemsSource;
        private readonly List<INotifyPropertyChanged> observedItems = new List<INotifyPropertyChanged>();

        public Dispatcher Dispatcher { get; set; }

        public ItemsSourceEventProxy ItemsSourceEventProxy { get; } = new ItemsSourceEventProxy();

        public IEnumerable ItemsSource
        {
            get => this.itemsSource;
            set
            {
                this.Detach();
                this.itemsSource = value;
                if (value is INotifyCollectionChanged incc)
                    incc.CollectionChanged += this.OnCollectionChanged;
                this.ObserveItems();
            }
        }

        /// <summary>The items as a list (a copy when the source is not a list).</summary>
        public IList ContentsAsIList() => this.itemsSource as IList ?? this.itemsSource?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>Stops listening to the source and its items.</summary>
        public void Detach()
        {
            if (this.itemsSource is INotifyCollectionChanged incc)
                incc.CollectionChanged -= this.OnCollectionChanged;
            foreach (var item in this.observedItems)
                item.PropertyChanged -= this.OnItemPropertyChanged;
            this.observedItems.Clear();
        }

        /// <summary>Called by the consumer after it handled a collection change: the item property listeners follow the change.</summary>
        public void OnItemsSourceEventProxyWeakCollectionChanged(IFastItemsSource source, object sender, NotifyCollectionChangedEventArgs args)
        {
            foreach (var item in this.observedItems)
                item.PropertyChanged -= this.OnItemPropertyChanged;
            this.observedItems.Clear();
            this.ObserveItems();
        }

        public IEnumerator GetEnumerator() => (this.itemsSource ?? Enumerable.Empty<object>()).GetEnumerator();

        private void ObserveItems()
        {
            if (this.itemsSource == null)
                return;
            foreach (var item in this.itemsSource.OfType<INotifyPropertyChanged>())
            {
                item.PropertyChanged += this.OnItemPropertyChanged;
                this.observedItems.Add(item);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.Invoke(() => this.ItemsSourceEventProxy.WeakCollectionChanged?.Invoke(this, sender, e));
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Invoke(() => this.ItemsSourceEventProxy.WeakPropertyChanged?.Invoke(this, sender, e));
        }

        private void Invoke(Action action)
        {
            if (this.Dispatcher == null || this.Dispatcher.CheckAccess())
                action();
            else
                this.Dispatcher.BeginInvoke(action);
        }
    }

    /// <summary>A color (ARGB) in visual data.</summary>
    public class ColorData
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", this.A, this.R, this.G, this.B);
    }

    /// <summary>One figure of a geometry in visual data (its points).</summary>
    public class GeometryData
    {
        public List<Point> Points { get; set; } = new List<Point>();
        public bool IsClosed { get; set; }
    }

    public class PathVisualData
    {
        public List<GeometryData> Data { get; set; } = new List<GeometryData>();
        public PrimitiveAppearanceData Appearance { get; set; } = new PrimitiveAppearanceData();
    }

    /// <summary>How a shape is drawn, in visual data.</summary>
    public class PrimitiveAppearanceData
    {
        public ColorData Fill { get; set; }
        public object FillExtended { get; set; }
        public ColorData Stroke { get; set; }
        public object StrokeExtended { get; set; }
        public double StrokeThickness { get; set; }
        public double Opacity { get; set; } = 1;
        public bool IsVisible { get; set; } = true;
        public int CanvaZIndex { get; set; }
        public double CanvasLeft { get; set; }
        public double CanvasTop { get; set; }
    }

    public class RectangleVisualData
    {
        public RectangleVisualData() { }

        public RectangleVisualData(string name, System.Windows.Shapes.Rectangle rectangle)
        {
            this.Name = name;
            if (rectangle == null)
                return;
            this.Width = rectangle.ActualWidth;
            this.Height = rectangle.ActualHeight;
            this.Appearance.Fill = AppearanceHelper.FromBrush(rectangle.Fill);
            this.Appearance.Stroke = AppearanceHelper.FromBrush(rectangle.Stroke);
            this.Appearance.StrokeThickness = rectangle.StrokeThickness;
            this.Appearance.Opacity = rectangle.Opacity;
            this.Appearance.IsVisible = rectangle.Visibility == Visibility.Visible;
        }

        public string Name { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public PrimitiveAppearanceData Appearance { get; set; } = new PrimitiveAppearanceData();
    }

    /// <summary>Turns brushes and geometries into visual data.</summary>
    public static class AppearanceHelper
    {
        public static ColorData FromBrush(Brush brush)
        {
            Color? c = brush is SolidColorBrush s ? s.Color
                : brush is GradientBrush g && g.GradientStops.Count > 0 ? g.GradientStops[0].Color
                : (Color?)null;
            return c == null ? null : new ColorData { A = c.Value.A, R = c.Value.R, G = c.Value.G, B = c.Value.B };
        }

        /// <summary>The gradient stops of a gradient brush (null for other brushes).</summary>
        public static object FromBrushExtended(Brush brush)
        {
            return brush is GradientBrush g ? g.GradientStops.Select(s => new { Offset = s.Offset, Color = FromBrush(new SolidColorBrush(s.Color)) }).ToList() : null;
        }

        public static List<GeometryData> FromGeometry(Geometry geometry)
        {
            var result = new List<GeometryData>();
            if (geometry == null)
                return result;
            var path = geometry.GetFlattenedPathGeometry();
            foreach (var figure in path.Figures)
            {
                var data = new GeometryData { IsClosed = figure.IsClosed };
                data.Points.Add(figure.StartPoint);
                foreach (var segment in figure.Segments)
                {
                    if (segment is LineSegment l)
                        data.Points.Add(l.Point);
                    else if (segment is PolyLineSegment pl)
                        data.Points.AddRange(pl.Points);
                }

                result.Add(data);
            }

            return result;
        }
    }

    public static class RectUtil
    {
        public static bool Contains(Rect outer, Rect inner) => !outer.IsEmpty && !inner.IsEmpty && outer.Contains(inner);

        public static Rect Inflate(this Rect rect, double amount)
        {
            if (rect.IsEmpty)
                return rect;
            rect.Inflate(amount, amount);
            return rect;
        }

        public static Rect Deflate(Rect rect, Thickness thickness)
        {
            if (rect.IsEmpty)
                return rect;
            double w = Math.Max(0, rect.Width - thickness.Left - thickness.Right);
            double h = Math.Max(0, rect.Height - thickness.Top - thickness.Bottom);
            return new Rect(rect.X + thickness.Left, rect.Y + thickness.Top, w, h);
        }

        public static double GetArea(Rect rect) => rect.IsEmpty ? 0 : rect.Width * rect.Height;

        public static Point GetCenter(Rect rect) => new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
    }

    public static class MathUtil
    {
        public static double Degrees(double radians) => radians * 180.0 / Math.PI;

        public static double Radians(double degrees) => degrees * Math.PI / 180.0;
    }

    public static class GeometryUtil
    {
        /// <summary>The angle (radians) of the line from <paramref name="from"/> to <paramref name="to"/>.</summary>
        public static double GetAngleTo(Point from, Point to) => Math.Atan2(to.Y - from.Y, to.X - from.X);

        public static double GetSegmentLength(Point a, Point b) => (b - a).Length;
    }

    public static class PointExtensions
    {
        /// <summary>True when both coordinates are finite numbers.</summary>
        public static bool IsPlottable(this Point point) => !double.IsNaN(point.X) && !double.IsInfinity(point.X) && !double.IsNaN(point.Y) && !double.IsInfinity(point.Y);
    }

    public static class EnumerableExtensions
    {
        /// <summary>The selected values of the items that pass <paramref name="predicate"/>.</summary>
        public static IEnumerable<TResult> SelectWhere<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector, Func<T, bool> predicate)
        {
            foreach (var item in source)
            {
                if (predicate(item))
                    yield return selector(item);
            }
        }
    }
}
