using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Infragistics.Controls.Charts.DraggingControllers;
using Infragistics.Controls.Charts.VisualData;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Visual component that displays <see cref="DiagramConnectionPoint"/> of a <see cref="DiagramNode"/>.
    /// </summary>
    /// <remarks>       
    ///<para>The look of the <see cref="DiagramConnectionPointPresenter"/> can be customized through a <see cref="System.Windows.Style"/>.
    /// </para></remarks>
    public class DiagramConnectionPointPresenter : Control
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of DiagramConnectionPointPresenter class.
        /// </summary>
        public DiagramConnectionPointPresenter()
        {
            this.DefaultStyleKey = typeof(DiagramConnectionPointPresenter);
            this.Cursor = XamDiagram.s_connectionDrawCursor;
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="HighlightBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightBrushProperty = DependencyProperty.Register("HighlightBrush", typeof(Brush), typeof(DiagramConnectionPointPresenter));

        /// <summary>
        /// Identifies the <see cref="IsHighlighted"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register("IsHighlighted", typeof(bool), typeof(DiagramConnectionPointPresenter));
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the <see cref="System.Windows.Media.Brush"/> that will be applied to the Fill of <see cref="DiagramConnectionPointPresenter"/>
        /// when its state is switched to Highlighted.
        /// </summary>
        public Brush HighlightBrush
        {
            get { return (Brush)GetValue(HighlightBrushProperty); }
            set { SetValue(HighlightBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="DiagramConnectionPointPresenter"/> is highlighted.
        /// </summary>
        public bool IsHighlighted
        {
            get { return (bool)GetValue(IsHighlightedProperty); }
            set { SetValue(IsHighlightedProperty, value); }
        }

        /// <summary>
        /// Returns the Node which presenter is the <see cref="DiagramConnectionPointPresenter"/>
        /// </summary>
        public DiagramNode Node { get; protected internal set; }

        /// <summary>
        /// Returns the connection point wiht which its attached <see cref="DiagramNode"/>.
        /// </summary>
        public DiagramConnectionPoint ConnectionPoint { get; protected internal set; }
        #endregion

        #region Mouse events

        /// <summary>
        /// Handles the MouseLeftButtonDown event to support the dragging of
        /// new <see cref="DiagramConnection"/> objects.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // This assumes the presenter is attached to a node that belongs to a diagram with a
            // view.
            XamDiagram diagram = this.Node.Diagram;

            // The press is taken in drawing-panel coordinates, because the connection is drawn in
            // that panel.
            var mouseDownPoint = e.GetPosition(diagram.View.DrawingPanel);
            ConnectionDrawingController controller = new ConnectionDrawingController(diagram, mouseDownPoint, this);

            // The drag starts at once on mouse down. No capture is taken and there is no move
            // threshold, unlike the resize handles.
            diagram.EditHelper.BeginDrag((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control, controller);

            e.Handled = true;
            base.OnMouseLeftButtonDown(e);
        }


        #endregion

        #region IExportableVisual

        internal DiagramConnectionPointPresenterVisualData ExportVisualData()
        {
            DiagramConnectionPointPresenterVisualData exportData = new DiagramConnectionPointPresenterVisualData();

            // This relies on the template root being a Grid whose first two children are the inner
            // and outer rectangles, in that order.
            Grid presenterGrid = this.GetVisualChild(0) as Grid;

            Rectangle innerRectangle = presenterGrid.Children[0] as Rectangle;
            Rectangle outerRectangle = presenterGrid.Children[1] as Rectangle;
            exportData.InnerRectangle = new RectangleVisualData("InnerRectangle", innerRectangle);
            exportData.OuterRectangle = new RectangleVisualData("OuterRectangle", outerRectangle);
            exportData.Height = this.ActualHeight;
            exportData.Width = this.ActualWidth;
            exportData.X = Canvas.GetLeft(this);
            exportData.Y = Canvas.GetTop(this);
            // The inner rectangle's position is absolute. It is the presenter's canvas position
            // plus the rectangle's margin.
            exportData.InnerRectangleX = exportData.X + innerRectangle.Margin.Left;
            exportData.InnerRectangleY = exportData.Y + innerRectangle.Margin.Top;
            exportData.Visibility = this.Visibility;

            return exportData;
        }
        #endregion
    }
}
