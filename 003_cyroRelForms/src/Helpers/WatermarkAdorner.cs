/*
 * Draws a watermark as a half-transparent overlay on a control. The adorner hosts one
 * ContentPresenter holding the watermark and ignores hit testing, so input reaches the control
 * beneath. It shows only while the control is visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace cyroRel.Forms.Helpers
{
    internal class WatermarkAdorner : Adorner
    {
        private readonly ContentPresenter contentPresenter;

        public WatermarkAdorner(UIElement adornedElement, object watermark)
            : base(adornedElement)
        {
            IsHitTestVisible = false;

            contentPresenter = new ContentPresenter();
            contentPresenter.Content = watermark;
            contentPresenter.Opacity = 0.5d;

            // Offsets by the control's margin plus padding so the watermark starts where the
            // control's content does.
            contentPresenter.Margin = new Thickness(Control.Margin.Left + Control.Padding.Left, Control.Margin.Top + Control.Padding.Top, 0, 0);
            // Item lists other than combo boxes get the watermark centered instead.
            if(Control is ItemsControl && !(Control is ComboBox))
            {
                contentPresenter.VerticalAlignment = VerticalAlignment.Center;
                contentPresenter.HorizontalAlignment = HorizontalAlignment.Center;
            }

            // A watermark element without its own DataContext takes the control's, so its bindings
            // resolve against the same data.
            if (watermark is FrameworkElement element && element.DataContext == null)
            {
                element.DataContext = Control.DataContext;
            }

            Binding binding = new Binding("IsVisible");
            binding.Source = adornedElement;
            binding.Converter = new BooleanToVisibilityConverter();
            SetBinding(VisibilityProperty, binding);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        /// <summary>
        /// The adorned element must be a Control; the constructor reads it, so any other element
        /// throws InvalidCastException there.
        /// </summary>
        private Control Control
        {
            get { return (Control)this.AdornedElement; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return contentPresenter;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Sizes the presenter and the adorner to the control's rendered size, ignoring the
            // constraint.
            contentPresenter.Measure(Control.RenderSize);
            return Control.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
