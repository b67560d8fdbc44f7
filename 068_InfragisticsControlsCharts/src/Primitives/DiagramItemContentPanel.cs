using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts.Primitives
{
    /// <summary>
    /// A <see cref="Panel"/> used inside a DiagramItem for measuring and layout of a generated <see cref="DiagramItemContentPresenter"/>.
    /// </summary>
    public class DiagramItemContentPanel : Panel
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the LeftContentOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty LeftContentOffsetProperty = DependencyProperty.Register("LeftContentOffset",
            typeof(double),
            typeof(DiagramItemContentPanel),
            new PropertyMetadata(0.0, OnContentLayoutInvalidated));

        /// <summary>
        /// Identifies the RightContentOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty RightContentOffsetProperty = DependencyProperty.Register("RightContentOffset",
            typeof(double),
            typeof(DiagramItemContentPanel),
            new PropertyMetadata(1.0, OnContentLayoutInvalidated));

        /// <summary>
        /// Identifies the ContentLayoutBehavior dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentLayoutBehaviorProperty = DependencyProperty.Register("ContentLayoutBehavior",
            typeof(DiagramItemContentLayoutBehavior),
            typeof(DiagramItemContentPanel),
            new PropertyMetadata(DiagramItemContentLayoutBehavior.Overflow, OnContentLayoutInvalidated));

        /// <summary>
        /// Gets or sets the left offset for the single DiagramItemContentPresenter child of the panel, relative to its parent.
        /// The default value is 0.0. The value must be between 0 and 1!
        /// </summary>        
        public double LeftContentOffset
        {
            get { return (double)GetValue(LeftContentOffsetProperty); }
            set { SetValue(LeftContentOffsetProperty, value); }
        }

        /// <summary>
        /// Gets or sets the right offset for the single DiagramItemContentPresenter child of the panel, relative to its parent.
        /// The default value is 1.0. The value must be between 0 and 1!
        /// </summary>
        public double RightContentOffset
        {
            get { return (double)GetValue(RightContentOffsetProperty); }
            set { SetValue(RightContentOffsetProperty, value); }
        }

        private static void OnContentLayoutInvalidated(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DiagramItemContentPanel panel = d as DiagramItemContentPanel;
            panel.InvalidateMeasure();
        }

        /// <summary>
        /// <para>Gets or sets the logic of the layout in the <see cref="DiagramItemContentPanel"/>.</para>
        /// <para>This property is ignored in the design mode for an <see cref="DiagramShapeNode"/> when the <see cref="DiagramShapeNode.AllowDynamicSizing"/>
        /// is explicetly set to true.</para>
        /// </summary>        
        public DiagramItemContentLayoutBehavior ContentLayoutBehavior
        {
            get { return (DiagramItemContentLayoutBehavior)GetValue(ContentLayoutBehaviorProperty); }
            set { SetValue(ContentLayoutBehaviorProperty, value as object); }
        }

        #endregion

        #region Layout

        /// <summary>
        /// Arranges the single child element of the panel
        /// </summary>
        /// <param name="finalSize">The size of the panel computed by the parent.</param>
        /// <returns>The arranged size</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Only the first child is arranged; any further children are measured with a zero size
            // in MeasureOverride and never arranged here.
            if (this.Children.Count > 0)
            {
                UIElement presenter = this.Children[0];

                #region Height
                double height;
                // SizeToParent always fills the final height; otherwise the presenter keeps its
                // desired height unless the panel stretches vertically and has more room than the
                // presenter asked for.
                if (this.ContentLayoutBehavior == DiagramItemContentLayoutBehavior.SizeToParent)
                    height = finalSize.Height;
                else
                {
                    if ((finalSize.Height > presenter.DesiredSize.Height) &&
                        (this.VerticalAlignment == VerticalAlignment.Stretch))
                        height = finalSize.Height;
                    else
                        height = presenter.DesiredSize.Height;
                }
                #endregion

                #region Width
                // An out-of-range left offset (below 0, above 1 or NaN) leaves the presenter at x
                // = 0 rather than moving it outside the panel.
                double x = 0;
                if (this.LeftContentOffset >= 0 && this.LeftContentOffset <= 1)
                    x = finalSize.Width * this.LeftContentOffset;

                double width = finalSize.Width;

                // NaN offsets fall back to the full span, 0 on the left and 1 on the right, so a
                // NaN never reaches the width.
                double rightOffset = double.IsNaN(this.RightContentOffset) ? 1 : this.RightContentOffset;
                double leftOffset = double.IsNaN(this.LeftContentOffset) ? 0 : this.LeftContentOffset;
                double contentMargin = rightOffset - leftOffset;

                // The width is narrowed only for a span strictly between 0 and 1. For example,
                // offsets 0.2 and 0.7 on a 200 wide panel give x = 40 and width = 100. A span of
                // 0, 1 or a negative span keeps the full width.
                if (contentMargin > 0 && contentMargin < 1)
                    width = finalSize.Width * contentMargin;
                #endregion

                // The presenter is centred vertically. A 40 high presenter in a 100 high panel
                // gets y = 30, and y is 0 when the height fills the panel.
                double y = (finalSize.Height - height) / 2;

                presenter.Arrange(new Rect(x, y, width, height));
            }
            // The panel always claims the full final size, whatever size the presenter was given.
            return finalSize;
        }

        /// <summary>
        /// Determines the desired size that the panel wants to be with the single child taken into consideration. 
        /// </summary>
        /// <param name="availableSize">The available size</param>
        /// <returns>The desired size</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            double desiredWidth = 0;
            double desiredHeight = 0;
            double hHeight = 0;

            // An infinite width is passed through unchanged, because scaling infinity by the span
            // would still be infinite.
            var width = availableSize.Width;

            if (!double.IsPositiveInfinity(width))
            {
                double rightOffset = double.IsNaN(this.RightContentOffset) ? 1 : this.RightContentOffset;
                double leftOffset = double.IsNaN(this.LeftContentOffset) ? 0 : this.LeftContentOffset;
                double contentMargin = rightOffset - leftOffset;

                // Unlike ArrangeOverride, a span of exactly 0 or 1 is accepted here. A span of 0
                // measures the presenter with zero width.
                if (contentMargin >= 0 && contentMargin <= 1)
                    width = width * contentMargin;
            }

            // The height is left unbounded so the presenter reports its natural height. The panel
            // then clips that height to the available height below.
            Size infiniteArea = new Size(width, double.PositiveInfinity);
            Size availableArea = new Size();

            // measure first child
            if (this.Children.Count > 0)
            {
                UIElement presenter = this.Children[0];
                presenter.Measure(infiniteArea);
                var presenterSize = presenter.DesiredSize;
                desiredWidth = presenterSize.Width;
                hHeight = presenterSize.Height;
            }

            // measure the rest children
            for (int i = 1; i < this.Children.Count; i++)
                this.Children[i].Measure(availableArea);

            double ddw = desiredWidth;

            // The desired height never exceeds the available height. The desired width is the
            // presenter's own width, with no cap.
            if (hHeight < availableSize.Height)
                desiredHeight = hHeight;
            else
                desiredHeight = availableSize.Height;

            return new Size(ddw, desiredHeight);
        }

        #endregion
    }        
}
