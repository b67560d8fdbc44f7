using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Controls.Charts.DraggingControllers;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// A base class for an adorning element of a XamDiagram used to resize the diagram's items.
    /// </summary>
    public abstract class DiagramResizeHandleBase : Control
    {
        #region Private members
        private const string UniformHeightPropertyName = "UniformHeight";
        #endregion

        #region Abstracts
        /// <summary>
        /// Called when the drag of the <see cref="DiagramResizeHandle"/> is initiated.
        /// </summary>
        /// <param name="startPoint">The startinng point from which the dragging is initiated.</param>
        /// <returns>True if the call succeeds; otherwise false. </returns>
        protected abstract bool InitiateDrag(Point startPoint);

        /// <summary>
        /// Updates the position of the handle.
        /// </summary>
        internal abstract void UpdatePosition();

        /// <summary>
        /// Returns altered values of the visual data of the handle.
        /// </summary>
        internal abstract Infragistics.Controls.Charts.VisualData.DiagramHandleVisualData ExportVisualData();

        /// <summary>
        /// Mehtod that provides the ability to change the handel element at which it is placed.
        /// </summary>
        /// <param name="element">The new element that the handle will adorn</param>
        internal abstract void Reasign(DiagramItem element);

        /// <summary>
        /// Changes the cursor based on the Task being executed.
        /// </summary>
        internal abstract void ChangeCursor();

        /// <summary>
        /// Creates a new instance of the handle class with its properties values.
        /// </summary>
        /// <returns>The exact equivalent of the handle object.</returns>
        internal abstract DiagramResizeHandleBase Clone();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="DiagramResizeHandleBase"/> class.
        /// </summary>
        /// <param name="handledElement"></param>
        internal DiagramResizeHandleBase(DiagramItem handledElement)
        {
            // This guard runs before any derived constructor body, so derived constructors cannot
            // see a null handled element.
            if (handledElement == null)
                throw new NullReferenceException("No element to handle!");
            this.HandledElement = handledElement;
            this.DefaultStyleKey = typeof(DiagramResizeHandleBase);
            // The size is set here from the default or styled UniformHeight. Derived overrides of
            // UpdateSize run before the derived constructor body has run.
            UpdateSize();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="DiagramResizeHandleBase"/> class.
        /// </summary>
        /// <param name="handledElement"></param>
        /// <param name="handlePosition"></param>
        internal DiagramResizeHandleBase(DiagramItem handledElement, EdgeType handlePosition) : this(handledElement)
        {
            // The position has to be assigned before UpdatePosition and ChangeCursor, because both
            // switch on it.
            this.HandlePosition = handlePosition;
            UpdatePosition();
            ChangeCursor();
        }
        #endregion

        #region Public Dependency Properties

        /// <summary>
        /// Identifies the <see cref="UniformHeight"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty UniformHeightProperty = DependencyProperty.Register(
            UniformHeightPropertyName, typeof(double), 
            typeof(DiagramResizeHandleBase), 
            new PropertyMetadata(8.0, OnUniformHeightChanged));

        /// <summary>
        /// Gets or sets the height of the handle
        /// </summary>
        public double UniformHeight
        {
            get { return (double)GetValue(UniformHeightProperty); }
            set { SetValue(UniformHeightProperty, value); }
        }

        private static void OnUniformHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This handler is registered only on this type, so the cast target is always a
            // DiagramResizeHandleBase.
            DiagramResizeHandleBase instance = d as DiagramResizeHandleBase;
            instance.OnUniformHeightChanged((double)e.OldValue, (double)e.NewValue);
        }

        /// <summary>
        /// Provides handling on <see cref="UniformHeight"/> property change
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        protected virtual void OnUniformHeightChanged(double oldValue, double newValue)
        {
            // The size is updated before the position, because positions subtract half of
            // UniformHeight to centre the handle.
            UpdateSize();
            UpdatePosition();
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Internal property to use while handling the mouse events.
        /// </summary>
        protected Point? MouseDownPoint { get; set; }

        #endregion

        #region Internal Properties

        /// <summary>
        /// The position from which the user clicked. Drag is initiated based on this offset.
        /// </summary>
        internal Point ClickedOffset { get; set; }

        /// <summary>
        /// Gets the Diagram element that the handle decorates.
        /// </summary>
        internal DiagramItem HandledElement { get; set; }

        /// <summary>
        /// Gets the type of handle that is drawn.
        /// </summary>
        internal EdgeType HandlePosition { get; set; }

        #endregion

        #region Protected methods

        /// <summary>
        /// Updates the width and height of the handle.
        /// </summary>
        protected virtual void UpdateSize()
        {
            this.Width = this.UniformHeight;
            this.Height = this.UniformHeight;
        }

        #endregion

        #region  Static methods

        /// <summary>
        /// Copies the properties of resize handle "source" into resize handle "target".
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        internal static void CloneDiagramResizeHandleBasePropetries(DiagramResizeHandleBase source, DiagramResizeHandleBase target)
        {
            // The mouse state is copied so that a clone made during a press keeps the pending drag
            // origin.
            target.MouseDownPoint = source.MouseDownPoint;
            target.ClickedOffset = source.ClickedOffset;
            target.HandledElement = source.HandledElement;
            target.HandlePosition = source.HandlePosition;
            target.UniformHeight = source.UniformHeight;

            // The target is given the source's rendered size. This replaces the width and height
            // set from UniformHeight in the target's constructor.
            target.Width = source.ActualWidth;
            target.Height = source.ActualHeight;
        }
        #endregion

        #region Mouse events

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // An event that is already handled is passed to the base class without recording a
            // drag origin.
            if (e.Handled)
            {
                base.OnMouseLeftButtonDown(e);
                return;
            }

            var mouseDownPoint = e.GetPosition(this);

            // store origin
            MouseDownPoint = mouseDownPoint;

            // Without mouse capture, the origin is cleared so that a later move does not start a
            // drag.
            if (!this.CaptureMouse())
                MouseDownPoint = null;

            e.Handled = true;
            base.OnMouseLeftButtonDown(e);
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The first move after a press hands control to a drag controller. Capture is released
            // first, which clears MouseDownPoint through OnLostMouseCapture, so the drag starts
            // only once.
            if (MouseDownPoint.HasValue)
            {
                Point startPoint = MouseDownPoint.Value;

                ReleaseMouseCapture();
                InitiateDrag(startPoint);
            }
            e.Handled = true;
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            MouseDownPoint = null;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // The override cursor is kept while a drag is running, so the drag cursor is not lost
            // when the pointer leaves the handle.
            if (HandledElement.Diagram != null && !HandledElement.Diagram.EditHelper.IsDragging)
                Mouse.OverrideCursor = null;
            base.OnMouseLeave(e);
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Capture is released only if a press stored an origin. Releasing it triggers
            // OnLostMouseCapture, which clears that origin.
            EndMouseCapture();
            base.OnMouseLeftButtonUp(e);
            e.Handled = true;
        }

        // releases the mouse capture taken when the mouse button was pressed
        private void EndMouseCapture()
        {
            if (MouseDownPoint != null)
            {
                ReleaseMouseCapture();
            }
        }
        #endregion

    }
}
