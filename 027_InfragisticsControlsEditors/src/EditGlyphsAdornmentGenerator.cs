/*
 * Keeps three dashed resize guides (a vertical line, a horizontal line and a rectangle) on the
 * edit-glyph adornment layer of a rich document view in step with the view's resize-indicator
 * properties. The elements are built once and added to the layer at the origin. After that they
 * are moved only through their TranslateTransform and sized through X2, Y2, Width and Height. A
 * PropertyChanged from the view runs UpdateEditGlyphElements, which does nothing until the
 * elements exist. When the layer is missing at construction, creation waits for
 * OnTextAreaInitialized, and OnUnloaded detaches the handlers and removes the elements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Shapes;
using System.Windows.Media;
using System.ComponentModel;
using Infragistics.Documents.RichText;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Each guide is a plain WPF shape that starts collapsed and is shown only when its visibility
    /// property on the view becomes true.
    /// </summary>
    internal class EditGlyphsAdornmentGenerator : RichTextAdornmentGeneratorBase
    {
        RichDocumentView _documentView;
        /// <summary>
        /// Set only after all three elements are added to the layer; update and removal both do
        /// nothing while it is false, so it guards against touching null fields.
        /// </summary>
        bool _adornmentsInitialized;
        Line _verticalResizeIndicator;
        Line _horizontalResizeIndicator;
        Rectangle _rectangleResizeIndicator;
        AdornmentInfo _verticalResizeIndicatorAdornmentInfo;
        AdornmentInfo _horizontalResizeIndicatorAdornmentInfo;
        AdornmentInfo _rectangleResizeIndicatorAdornmentInfo;
        [ThreadStatic]
        static Brush s_transparentBrush;

        internal EditGlyphsAdornmentGenerator(RichDocumentView documentView)
            : base(documentView, AdornmentLayerInfo.EditGlyphs)
        {
            this._documentView = documentView;
            this._documentView.LayoutChanged += this._documentView_LayoutChanged;
            this._documentView.PropertyChanged += this.documentView_PropertyChanged;

            this.InitializeAdornments();
        }

        static Brush TransparentBrush
        {
            get
            {
                if (s_transparentBrush == null)
                {
                    s_transparentBrush = Brushes.Transparent;
                }
                return s_transparentBrush;
            }
        }

        private void documentView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the six resize-indicator properties trigger a refresh, and any one of them
            // refreshes all three guides, since UpdateEditGlyphElements has no per-glyph entry.
            if (e.PropertyName == "HorizontalResizeIndicatorIsVisible"
                || e.PropertyName == "HorizontalResizeIndicatorYOffset"
                || e.PropertyName == "VerticalResizeIndicatorIsVisible"
                || e.PropertyName == "VerticalResizeIndicatorXOffset"
                || e.PropertyName == "RectangleResizeIndicatorIsVisible"
                || e.PropertyName == "RectangleResizeIndicatorRect")
            {
                this.UpdateEditGlyphElements();
            }

        }

        void _documentView_LayoutChanged(object sender, RichDocumentViewLayoutChangedEventArgs e)
        {
        }

        private Rectangle CreateRectangleResizeIndicatorElement()
        {
            Rectangle rect = new Rectangle();
            // The stroke comes from the document's automatic foreground color, resolved once when
            // the element is created; this class never sets it again.
            rect.Stroke = XamRichTextEditor.GetBrushFromColorInfo(null, this.DocumentView.Document, AutomaticColorUsageType.Foreground, null, null);
            rect.StrokeThickness = 1d;
            // A transparent fill instead of none leaves the interior invisible but still part of
            // hit testing, unlike a null fill.
            rect.Fill = TransparentBrush;
            rect.RenderTransform = new TranslateTransform();
            rect.Visibility = Visibility.Collapsed;
            rect.SetValue(Primitives.AdornmentLayer.ShouldArrangeAdornmentWithFinalSizePropertyKey, true);
            rect.HorizontalAlignment = HorizontalAlignment.Left;
            rect.VerticalAlignment = VerticalAlignment.Top;
            // Dash lengths are multiples of StrokeThickness: at 1 this gives three 1-pixel dashes
            // separated by 1-pixel gaps, then a 4-pixel gap, repeating every 9 pixels.
            DoubleCollection col = new DoubleCollection();
            col.Add(1);
            col.Add(1);
            col.Add(1);
            col.Add(1);
            col.Add(1);
            col.Add(4);
            rect.StrokeDashArray = col;
            return rect;
        }

        /// <summary>
        /// Both lines start as a single point at (0,0); UpdateEditGlyphElements later stretches the
        /// vertical one with Y2 and the horizontal one with X2, and slides each across with its
        /// transform.
        /// </summary>
        private Line CreateResizeIndicatorElement(bool isVertical)
        {
            Line line = new Line();
            line.Stroke = XamRichTextEditor.GetBrushFromColorInfo(null, this.DocumentView.Document, AutomaticColorUsageType.Foreground, null, null);
            line.StrokeThickness = 1d;
            line.RenderTransform = new TranslateTransform();
            line.Visibility = Visibility.Collapsed;
            line.SetValue(Primitives.AdornmentLayer.ShouldArrangeAdornmentWithFinalSizePropertyKey, true);

            // A vertical line has no width from its geometry and a horizontal one no height, so
            // the minimum keeps the cross dimension at one pixel for layout.
            if (isVertical)
            {
                line.MinWidth = 1;
            }
            else
            {
                line.MinHeight = 1;
            }

            DoubleCollection col = new DoubleCollection();
            col.Add(1);
            col.Add(1);
            col.Add(1);
            col.Add(1);
            col.Add(1);
            col.Add(4);
            line.StrokeDashArray = col;


            return line;
        }

        private void InitializeAdornments()
        {
            // Returning early when the layer is absent is not final: OnTextAreaInitialized calls
            // this again, and the flag makes any second call do nothing.
            if (this._adornmentsInitialized || this.AdornmentLayer == null)
                return;

            this._verticalResizeIndicator = this.CreateResizeIndicatorElement(true);
            this._horizontalResizeIndicator = this.CreateResizeIndicatorElement(false);
            this._rectangleResizeIndicator = this.CreateRectangleResizeIndicatorElement();

            // All three are placed at (0,0); their real positions come only from the transforms
            // set in UpdateEditGlyphElements.
            this._verticalResizeIndicatorAdornmentInfo = this.AdornmentLayer.AddAdornment(this._verticalResizeIndicator, new Point(0, 0));
            this._horizontalResizeIndicatorAdornmentInfo = this.AdornmentLayer.AddAdornment(this._horizontalResizeIndicator, new Point(0, 0));
            this._rectangleResizeIndicatorAdornmentInfo = this.AdornmentLayer.AddAdornment(this._rectangleResizeIndicator, new Point(0, 0));
            this._adornmentsInitialized = true;
        }

        protected internal override void OnRefreshAdornments()
        {
        }

        protected internal override void OnTextAreaInitialized()
        {
            base.OnTextAreaInitialized();
            this.InitializeAdornments();
        }

        protected internal override void OnUnloaded()
        {
            this._documentView.PropertyChanged -= this.documentView_PropertyChanged;
            this._documentView.LayoutChanged -= this._documentView_LayoutChanged;
            if (this._adornmentsInitialized)
            {
                this.AdornmentLayer.RemoveAdornment(this._verticalResizeIndicatorAdornmentInfo);
                this.AdornmentLayer.RemoveAdornment(this._horizontalResizeIndicatorAdornmentInfo);
                this.AdornmentLayer.RemoveAdornment(this._rectangleResizeIndicatorAdornmentInfo);

                this._verticalResizeIndicatorAdornmentInfo = null;
                this._horizontalResizeIndicatorAdornmentInfo = null;
                this._rectangleResizeIndicatorAdornmentInfo = null;
                // Clearing the flag means a later InitializeAdornments call would build and add
                // new elements rather than reuse these.
                this._adornmentsInitialized = false;
            }
        }

        /// <summary>
        /// Each guide follows the same pattern: collapse it when its flag on the view is false,
        /// otherwise show it and apply the current offsets; Visibility is written only when it
        /// actually changes.
        /// </summary>
        private void UpdateEditGlyphElements()
        {
            if (this._adornmentsInitialized == false)
                return;

            RichDocumentView docView = this._documentView;

            // Vertical ResizeIndicator
            Line verticalResizeIndicator = this._verticalResizeIndicator;
            if (docView.VerticalResizeIndicatorIsVisible == false)
            {
                if (verticalResizeIndicator.Visibility == Visibility.Visible)
                    verticalResizeIndicator.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (verticalResizeIndicator.Visibility != Visibility.Visible)
                    verticalResizeIndicator.Visibility = Visibility.Visible;

                // The vertical guide spans the full text area height, e.g. with
                // VerticalResizeIndicatorXOffset 120 and an ActualHeight of 500 it runs from
                // (120,0) to (120,500).
                verticalResizeIndicator.Y2 = docView.Presenter.TextArea.ActualHeight;
                ((TranslateTransform)verticalResizeIndicator.RenderTransform).X = docView.VerticalResizeIndicatorXOffset;
            }

            // Horizontal ResizeIndicator
            Line horizontalResizeIndicator = this._horizontalResizeIndicator;
            if (docView.HorizontalResizeIndicatorIsVisible == false)
            {
                if (horizontalResizeIndicator.Visibility == Visibility.Visible)
                    horizontalResizeIndicator.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (horizontalResizeIndicator.Visibility != Visibility.Visible)
                    horizontalResizeIndicator.Visibility = Visibility.Visible;

                // Mirrors the vertical case: the line spans the text area width and the transform
                // moves it down to HorizontalResizeIndicatorYOffset.
                horizontalResizeIndicator.X2 = docView.Presenter.TextArea.ActualWidth;
                ((TranslateTransform)horizontalResizeIndicator.RenderTransform).Y = docView.HorizontalResizeIndicatorYOffset;
            }

            Rectangle rectangleResizeIndicator = this._rectangleResizeIndicator;
            if (docView.RectangleResizeIndicatorIsVisible == false)
            {
                if (rectangleResizeIndicator.Visibility == Visibility.Visible)
                    rectangleResizeIndicator.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (rectangleResizeIndicator.Visibility != Visibility.Visible)
                    rectangleResizeIndicator.Visibility = Visibility.Visible;

                // The rect's top-left goes to the transform and its size to the element, e.g.
                // Rect(10,20,100,50) gives a 100 by 50 box whose corner sits at (10,20).
                Rect rect = docView.RectangleResizeIndicatorRect;
                ((TranslateTransform)rectangleResizeIndicator.RenderTransform).X = rect.Left;
                ((TranslateTransform)rectangleResizeIndicator.RenderTransform).Y = rect.Top;
                rectangleResizeIndicator.Width = rect.Width;
                rectangleResizeIndicator.Height = rect.Height;
            }

        }
    }
}
