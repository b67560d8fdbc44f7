using System;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Infragistics;

namespace Infragistics.Controls.Editors.Primitives
{
    /// <summary>
    /// Hosts the main text as well as the content and adornment layers.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class RichDocumentViewTextArea : Panel
    {
        #region Member Variables

        /// <summary>
        /// Panel that stacks the background, middle (text) and foreground layers over one another,
        /// along with any other children, and answers where a point lies relative to its edges.
        /// </summary>
        private RichDocumentViewPresenter _documentViewPresenter;
        private AdornmentLayersManager _layersManager;

        // These control how close the mouse has to be to the edges of 
        // the text area relative to the x or y axis, in pixels, for the
        // position to be considered inside an auto-scroll area.
        private const double AUTOSCROLLAREA_LEFTEDGE_EXTENT = 35f;
        private const double AUTOSCROLLAREA_TOPEDGE_EXTENT = 35f;
        private const double AUTOSCROLLAREA_RIGHTEDGE_EXTENT = 35d;
        private const double AUTOSCROLLAREA_BOTTOMEDGE_EXTENT = 35d;

        #endregion // Member Variables

        #region Framework Overrides

        #region Arrange

        /// <summary>
        /// Every child is arranged over the full final rect, so all layers share one coordinate
        /// space.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            UIElementCollection children = this.Children;
            int count = children.Count;

            Rect layersFinalRect = new Rect(0, 0, finalSize.Width, finalSize.Height);

            // The layers are arranged background, middle, then foreground, and a missing layer is
            // skipped.
            AdornmentLayer backgroundLayer = this.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.BackgroundContent);
            if (backgroundLayer != null)
            {
                backgroundLayer.Arrange(layersFinalRect);
            }

            AdornmentLayer middleLayer = this.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.MiddleContent);
            if (middleLayer != null)
            {
                middleLayer.Arrange(layersFinalRect);
            }

            AdornmentLayer foregroundLayer = this.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.ForegroundContent);
            if (foregroundLayer != null)
            {
                foregroundLayer.Arrange(layersFinalRect);
            }

            // All other children are arranged after the three known layers and take the same rect.
            for (int i = 0; i < count; i++)
            {
                if (this.Children[i] != backgroundLayer && this.Children[i] != middleLayer && this.Children[i] != foregroundLayer)
                {
                    this.Children[i].Arrange(layersFinalRect);
                }
            }

            // This queues a request to update the ScrollBar ranges.  The queue is required due
            // timing issues where the ScrollBars haven't updated
            // their VisualState yet, which will cause incorrect calculations of the ranges.
            RichTextEditor.Dispatcher.BeginInvoke(
                (Action)(() =>
                    {
                        this.DocumentView.ScrollManager.UpdateScrollBarRanges();

                    }));

            // The whole final size is claimed, whatever the children asked for.
            return finalSize;
        }

        #endregion // Arrange

        #region Measure

        /// <summary>
        /// The panel's desired size is the text layer's desired size; without a text layer it is 0
        /// by 0.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            UIElementCollection children = this.Children;
            int count = children.Count;

            Size desiredSize = availableSize;

            ContentAdornmentLayerBase textContentLayer = 
                this.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.MiddleContent) as ContentAdornmentLayerBase;
            
            // When the text layer is present, the background and foreground layers are expected to
            // exist too; they are dereferenced without a null check.
            if(textContentLayer != null)
            {
                // Measure the text content layer.
                textContentLayer.InvalidateMeasure();
                textContentLayer.Measure(availableSize);

                // get the size of the text content, we'll return this at the end of the method. 
                desiredSize = textContentLayer.DesiredSize;

                // Now measure the adornment layers and the content layers.
                AdornmentLayer backgroundLayer = this.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.BackgroundContent);
                backgroundLayer.InvalidateMeasure();
                backgroundLayer.Measure(availableSize);

                AdornmentLayer foregroundLayer = this.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.ForegroundContent);
                foregroundLayer.InvalidateMeasure();
                foregroundLayer.Measure(availableSize);

                for (int i = 0; i < count; i++)
                {
                    if (children[i] != backgroundLayer && children[i] != textContentLayer && children[i] != foregroundLayer)
                    {
                        children[i].InvalidateMeasure();
                        // Other children are measured against the text size rather than the
                        // available size, so they fit the text content.
                        children[i].Measure(desiredSize);
                    }
                }
            }
            else
            {
                desiredSize = new Size(0, 0);
            }

            return desiredSize;
        }

        #endregion // Measure

        #endregion // Framework Overrides

        #region Properties

        #region Internal Properties

        #region AdornmentLayersManager

        internal AdornmentLayersManager AdornmentLayersManager
        {
            get
            {
                // Created lazily on first access, so the layers exist from the first get.
                if (this._layersManager == null)
                {
                    this._layersManager = new AdornmentLayersManager(this);
                }
                return this._layersManager;
            }

        }

        #endregion // AdornmentLayersManager

        #region DocumentView

        internal RichDocumentView DocumentView
        {
            get;
            private set;
        }

        #endregion // DocumentView

        #region RichTextEditor

        internal XamRichTextEditor RichTextEditor
        {
            get;
            private set;
        }

        #endregion // RichTextEditor

        #endregion // Internal Properties

        #endregion // Properties

        #region Methods

        #region Internal Methods

        #region AdjustTextAreaPointForHorizontalViewOffset

        /// <summary>
        /// Subtracts the horizontal view offset from X; for example, with an offset of 20, a point
        /// at X=50 becomes X=30.
        /// </summary>
        internal Point AdjustTextAreaPointForHorizontalViewOffset(Point pointIntextAreaCoordinates)
        {
            return new Point(pointIntextAreaCoordinates.X - DocumentView.HorizontalViewOffset, pointIntextAreaCoordinates.Y);
        } 

        #endregion // AdjustTextAreaPointForHorizontalViewOffset

        #region ContainsPoint

        /// <summary>
        /// Returns whether the point falls within the TextArea
        /// </summary>
        /// <param name="pointInTextAreaCoordinates">A point in TextArea-relative coordinates.</param>
        /// <remarks>
        /// This method should only be called if HorizontalViewOffset is set
        /// to 0. When the HorizontalViewOffset is non-zero, word wrap is 
        /// turned on, so there will be no text extending beyond the current
        /// viewport width.
        /// </remarks>
        internal bool ContainsPoint(Point pointInTextAreaCoordinates)
        {
            double horizontalViewOffset = this.DocumentView.HorizontalViewOffset;
            // The rect starts at the view offset yet keeps the full ActualWidth, so its right edge
            // is offset + ActualWidth.
            Rect containingRect = new Rect(horizontalViewOffset, 0, this.ActualWidth, this.ActualHeight);

            bool returnValue = containingRect.Contains(pointInTextAreaCoordinates);
            return returnValue;
        }

        #endregion // ContainsPoint

        #region ContainsX

        /// <summary>
        /// Returns whether the x-coordinate of the given point falls within 
        /// the horizontal area spanned by the TextArea.
        /// </summary>
        /// <remarks>
        /// This method should only be called if HorizontalViewOffset is set
        /// to 0. When the HorizontalViewOffset is non-zero, word wrap is 
        /// turned on, so there will be no text extending beyond the current
        /// viewport width.
        /// </remarks>
        internal bool ContainsX(Point pointRelativeToTextArea)
        {
            double horizontalViewOffset = this.DocumentView.HorizontalViewOffset;
            // As in ContainsPoint, the right bound here is offset + ActualWidth.
            bool returnValue = pointRelativeToTextArea.X >= horizontalViewOffset &&
                               pointRelativeToTextArea.X <= horizontalViewOffset + this.ActualWidth;
            return returnValue;
        }

        #endregion //ContainsX

        #region ContainsY

        /// <summary>
        /// Returns whether the y-coordinate of the given point falls within the vertical area spanned by the TextArea.
        /// </summary>
        internal bool ContainsY(Point pointRelativeToTextArea)
        {
            // we assume there is only one view and the top of the view is visible 
            double horizontalViewOffset = this.DocumentView.HorizontalViewOffset;
            // Y is checked against 0 to ActualHeight; no vertical offset is applied.
            bool returnValue = pointRelativeToTextArea.Y >= 0 &&
                               pointRelativeToTextArea.Y <= this.ActualHeight;
            return returnValue;
        }

        #endregion //ContainsY

        #region Initialize

        /// <summary>
        /// Must run before layout, because measure and arrange read the layers manager and the
        /// arrange step reads RichTextEditor and DocumentView.
        /// </summary>
        internal void Initialize(RichDocumentView documentView)
        {
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            CoreUtilities.ValidateNotNull(documentView.Presenter, "documentView.Presenter");
            CoreUtilities.ValidateNotNull(documentView.RichTextEditor, "documentView.RichTextEditor");

            // The view, presenter and editor are stored before the layers are checked, so the
            // layers see a fully initialized area.
            this.DocumentView = documentView;
            this._documentViewPresenter = documentView.Presenter;
            this.RichTextEditor = documentView.RichTextEditor;

            // The layers aren't created until the first get/set
            this.AdornmentLayersManager.VerifyLayers();

            // The view is notified only after the layers exist.
            documentView.OnTextAreaInitialized();
        }

        #endregion // Initialize

        #region IsPointXXX

        /// <summary>
        /// Returns whether the y-coordinate of the given point falls before
        /// the vertical area spanned by the TextArea.
        /// </summary>
        /// <param name="pointInTextAreaCoordinates">The point to test, in TextArea coordinates.</param>
        /// <returns>True if the given point's Y value is less than zero.</returns>
        internal bool IsPointAbove(Point pointInTextAreaCoordinates)
        {
            bool returnValue = pointInTextAreaCoordinates.Y < 0;
            return returnValue;
        }

        /// <summary>
        /// Returns whether the y-coordinate of the given point falls after
        /// the vertical area spanned by the TextArea.
        /// </summary>
        /// <param name="pointInTextAreaCoordinates">The point to test, in TextArea coordinates.</param>
        /// <returns>True if the given point's Y value is greater than the height of the TextArea.</returns>
        internal bool IsPointBelow(Point pointInTextAreaCoordinates)
        {
            bool returnValue = pointInTextAreaCoordinates.Y > this.ActualHeight;
            return returnValue;
        }

        /// <summary>
        /// Returns whether the x-coordinate of the given point falls to the
        /// left of the horizontal area spanned by the TextArea.
        /// </summary>
        /// <param name="pointInTextAreaCoordinates">The point to test, in TextArea coordinates.</param>
        /// <returns>True if the given point's X value, adjusted for the horizontal view offset,
        /// is less than zero.</returns>
        internal bool IsPointLeft(Point pointInTextAreaCoordinates)
        {
            // Uses the offset-adjusted X, so with an offset of 20 a point at X=10 counts as left.
            bool returnValue = AdjustTextAreaPointForHorizontalViewOffset(pointInTextAreaCoordinates).X < 0;
            return returnValue;
        }
        /// <summary>
        /// Returns whether the x-coordinate of the given point falls to the
        /// right of the horizontal area spanned by the TextArea.
        /// </summary>
        /// <param name="pointInTextAreaCoordinates">The point to test, in TextArea coordinates.</param>
        /// <returns>True if the given point's X value, adjusted for the horizontal view offset,
        /// is greater than the width of the TextArea.</returns>
        internal bool IsPointRight(Point pointInTextAreaCoordinates)
        {
            bool returnValue = AdjustTextAreaPointForHorizontalViewOffset(pointInTextAreaCoordinates).X > this.ActualWidth;
            return returnValue;
        }
        /// <summary>
        /// True when the point lies in any edge band. Bands can overlap near the corners; every Get
        /// method returns -1 when the point is outside its band.
        /// </summary>
        internal bool IsPointInAnyAutoScrollArea(Point pointInTextAreaCoordinates)
        {
            bool returnValue = GetBottomAutoScrollAreaPenetrationPct(pointInTextAreaCoordinates) != -1
                            || GetLeftAutoScrollAreaPenetrationPct(pointInTextAreaCoordinates) != -1
                            || GetRightAutoScrollAreaPenetrationPct(pointInTextAreaCoordinates) != -1
                            || GetTopAutoScrollAreaPenetrationPct(pointInTextAreaCoordinates) != -1;

            return returnValue;
        }

        #endregion // IsPointXXX

        #region GetXXXAutoScrollAreaPenetrationPct

        /// <summary>
        /// Returns 0 at the inner edge of the band, rising to 1 at the bottom edge. With height 200
        /// and Y=190, the result is (35-10)/35, about 0.71; a point outside the band returns -1.
        /// </summary>
        internal double GetBottomAutoScrollAreaPenetrationPct(Point pointInTextAreaCoordinates)
        {
            Point pointInPainterCoordinatesAdjustedForHorizontalOffset = AdjustTextAreaPointForHorizontalViewOffset(pointInTextAreaCoordinates);

            // First, check the point against the bottom edge of painter.
            if (pointInPainterCoordinatesAdjustedForHorizontalOffset.Y <= this.ActualHeight &&
                pointInPainterCoordinatesAdjustedForHorizontalOffset.Y >= this.ActualHeight - RichDocumentViewTextArea.AUTOSCROLLAREA_BOTTOMEDGE_EXTENT)
            {
                return (RichDocumentViewTextArea.AUTOSCROLLAREA_BOTTOMEDGE_EXTENT - (this.ActualHeight - pointInPainterCoordinatesAdjustedForHorizontalOffset.Y)) / RichDocumentViewTextArea.AUTOSCROLLAREA_BOTTOMEDGE_EXTENT;
            }

            return -1;
        }

        /// <summary>
        /// Returns 1 at the adjusted X=0 and 0 at X=35; for example, X=7 gives 28/35 = 0.8. Points
        /// left of 0 are outside the band and return -1.
        /// </summary>
        internal double GetLeftAutoScrollAreaPenetrationPct(Point pointInTextAreaCoordinates)
        {
            Point pointInPainterCoordinatesAdjustedForHorizontalOffset = AdjustTextAreaPointForHorizontalViewOffset(pointInTextAreaCoordinates);

            // First, check the point against the left edge of painter.
            if (pointInPainterCoordinatesAdjustedForHorizontalOffset.X <= RichDocumentViewTextArea.AUTOSCROLLAREA_LEFTEDGE_EXTENT &&
                pointInPainterCoordinatesAdjustedForHorizontalOffset.X >= 0)
            {
                return (RichDocumentViewTextArea.AUTOSCROLLAREA_LEFTEDGE_EXTENT - pointInPainterCoordinatesAdjustedForHorizontalOffset.X) / RichDocumentViewTextArea.AUTOSCROLLAREA_LEFTEDGE_EXTENT;
            }

            return -1;
        }

        /// <summary>
        /// Mirror of the left band, measured against ActualWidth; with width 300 and adjusted
        /// X=300, the result is 1.
        /// </summary>
        internal double GetRightAutoScrollAreaPenetrationPct(Point pointInTextAreaCoordinates)
        {
            Point pointInPainterCoordinatesAdjustedForHorizontalOffset = AdjustTextAreaPointForHorizontalViewOffset(pointInTextAreaCoordinates);

            // First, check the point against the right edge of painter.
            if (pointInPainterCoordinatesAdjustedForHorizontalOffset.X <= this.ActualWidth &&
                pointInPainterCoordinatesAdjustedForHorizontalOffset.X >= this.ActualWidth - RichDocumentViewTextArea.AUTOSCROLLAREA_RIGHTEDGE_EXTENT)
            {
                return (RichDocumentViewTextArea.AUTOSCROLLAREA_RIGHTEDGE_EXTENT - (this.ActualWidth - pointInPainterCoordinatesAdjustedForHorizontalOffset.X)) / RichDocumentViewTextArea.AUTOSCROLLAREA_RIGHTEDGE_EXTENT;
            }

            return -1;
        }

        /// <summary>
        /// Returns 1 at Y=0 and 0 at Y=35. The X offset is applied but has no effect on this
        /// result.
        /// </summary>
        internal double GetTopAutoScrollAreaPenetrationPct(Point pointInTextAreaCoordinates)
        {
            Point pointInPainterCoordinatesAdjustedForHorizontalOffset = AdjustTextAreaPointForHorizontalViewOffset(pointInTextAreaCoordinates);

            // First, check the point against the top edge of painter.
            if (pointInPainterCoordinatesAdjustedForHorizontalOffset.Y <= RichDocumentViewTextArea.AUTOSCROLLAREA_TOPEDGE_EXTENT &&
                pointInPainterCoordinatesAdjustedForHorizontalOffset.Y >= 0)
            {
                return (RichDocumentViewTextArea.AUTOSCROLLAREA_TOPEDGE_EXTENT - pointInPainterCoordinatesAdjustedForHorizontalOffset.Y) / RichDocumentViewTextArea.AUTOSCROLLAREA_TOPEDGE_EXTENT;
            }

            return -1;
        }

        #endregion // GetXXXAutoScrollAreaPenetrationPct

        #endregion // Internal Methods

        #endregion // Methods
    }
}
