/*
 * Keeps a document view's first visible line and horizontal offset in step with a vertical and a
 * horizontal scroll bar, in both directions. Scroll commands and bar changes write
 * FirstVisibleLineNumber or HorizontalLineOffset on the view, clamped to valid ranges. View
 * changes come back through OnFirstVisibleLineChanged, which recomputes the bar ranges and pushes
 * the values into the bars. A flag held while a bar's own change is applied stops that round trip
 * from writing the bars again. Vertical values are line numbers and horizontal values are pixels.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Coordinates user scrolling actions with the document view.
    /// </summary>
    /// <remarks>
    /// <para>One of these is exposed by the document view.</para>
    /// </remarks>
    public class ScrollManager
    {
        #region Private Members

        private ScrollBar _verticalScrollBar;
        private ScrollBar _horizontalScrollBar;
        /// <summary>
        /// True only while a bar handler writes to the view, so OnFirstVisibleLineChanged does not
        /// write back into the bars during that write.
        /// </summary>
        private bool _ignoreFirstLineLocationChange;

        #endregion //Private Members

        #region Constructor

        internal ScrollManager(DocumentViewBase documentView)
        {
            // Both the view and its SyntaxEditor must be non-null; the editor is kept for range
            // calculations.
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            CoreUtilities.ValidateNotNull(documentView.SyntaxEditor, "documentView.SyntaxEditor");

            this.DocumentView = documentView;
            this.SyntaxEditor = documentView.SyntaxEditor;
        }

        #endregion //Constructor

        #region Internal Properties

        internal DocumentViewBase DocumentView { get; private set; }

        #region HorizontalScrollBar
        internal ScrollBar HorizontalScrollBar
        {
            get { return _horizontalScrollBar; }
            set
            {
                // Unhooks the previous bar so that a replaced bar no longer drives the view; the
                // new bar is subscribed without a null check, so it must not be null.
                if (null != _horizontalScrollBar)
                    _horizontalScrollBar.ValueChanged -= OnHorizontalScrollBarValueChanged;

                _horizontalScrollBar = value;
                _horizontalScrollBar.ValueChanged += OnHorizontalScrollBarValueChanged;
            }
        }
        #endregion //HorizontalScrollBar

        #region SyntaxEditor
        internal XamSyntaxEditor SyntaxEditor { get; private set; }
        #endregion //SyntaxEditor

        #region VerticalScrollBar
        internal ScrollBar VerticalScrollBar
        {
            get { return _verticalScrollBar; }
            set
            {                
                if (null != _verticalScrollBar)
                    _verticalScrollBar.ValueChanged -= OnVerticalScrollBarValueChanged;

                _verticalScrollBar = value;
                _verticalScrollBar.ValueChanged += OnVerticalScrollBarValueChanged;
            }
        }
        #endregion //VerticalScrollBar

        #endregion //Internal Properties

        #region Public Methods
        /// <summary>
        /// Scrolls up one line.
        /// </summary>
        public void ScrollLineUp()
        {
            this.ScrollLinesUp(1);
        }

        /// <summary>
        /// Scrolls up by a specified number of lines.
        /// </summary>
        public void ScrollLinesUp(int numberOfLinesToScroll)
        {
            DocumentViewBase documentView = this.DocumentView;

            // Do not scroll if all lines are visible already.
            if (documentView.AreAllLinesInView)
                return;                       

            documentView.FirstVisibleLineNumber = Math.Max(0, documentView.FirstVisibleLineNumber - numberOfLinesToScroll);
        }
    
        /// <summary>
        /// Scrolls down one line.
        /// </summary>
        public void ScrollLineDown()
        {
            this.ScrollLinesDown(1);
        }

        /// <summary>
        /// Scrolls down by a specified number of lines.
        /// </summary>
        public void ScrollLinesDown(int numberOfLinesToScroll)
        {
            DocumentViewBase documentView = this.DocumentView;

            // Clamps to the last line index: with 100 lines and the first line at 97, scrolling 5
            // lines gives 99.
            documentView.FirstVisibleLineNumber = Math.Min(documentView.CurrentSnapshot.LineCount - 1, documentView.FirstVisibleLineNumber + numberOfLinesToScroll);
        }
    
        /// <summary>
        /// Scrolls up one page.
        /// </summary>
        public void ScrollPageUp()
        {
            DocumentViewBase documentView = this.DocumentView;

            // Do not scroll if the first line is visible already.
            if (documentView.IsFirstLineInView)
                return;
                      
            // One page is the number of lines that fit; with 30 lines per page and the first line
            // at 20, the result clamps to 0.
            documentView.FirstVisibleLineNumber = Math.Max(0, documentView.FirstVisibleLineNumber - documentView.VisibleLines.ComputedMaxNumberOfVisibleLines);
        }

        /// <summary>
        /// Scrolls down one page.
        /// </summary>
        public void ScrollPageDown()
        {
            DocumentViewBase documentView = this.DocumentView;

            // Do not scroll if the last line is visible already.
            if (documentView.IsLastLineInView)
                return;
             
            // Moves down one page, clamped to the last line index.
            documentView.FirstVisibleLineNumber = Math.Min(documentView.CurrentSnapshot.LineCount - 1, documentView.FirstVisibleLineNumber + documentView.VisibleLines.ComputedMaxNumberOfVisibleLines);
        }
        #endregion //Public Methods

        #region Internal Methods

        #region GetMaxHorizontalScroll
        /// <summary>
        /// Leaves a third of the text area as slack. With a width of 600 the viewport counts as
        /// 396, and a longest line of 1000 gives a maximum of 604, so the end of that line can
        /// scroll to about two thirds of the way across.
        /// </summary>
        internal static double GetMaxHorizontalScroll(DocumentViewBase documentView)
        {
            double viewportSize = documentView.Presenter.TextArea.ActualWidth * .66;
            double widthOfLongestLine = documentView.VisibleLines.WidthOfLongestLine;

            // If none of the lines are wider than the viewable area, no need to scroll.
            if (widthOfLongestLine <= viewportSize)
                return 0;

            double max = widthOfLongestLine - viewportSize;
            return max;
        }
        #endregion //GetMaxHorizontalScroll

        #region OnFirstVisibleLineChanged
        internal void OnFirstVisibleLineChanged()
        {
            // Skipped while a bar handler is setting the view, so the bar that caused the change
            // is not overwritten.
            if (!_ignoreFirstLineLocationChange)
                this.UpdateScrollBarValuesFromFirstLineLocation();
        }
        #endregion //OnFirstVisibleLineChanged
    
        #region ScrollLeft
        internal void ScrollLeft(double pixelsToScroll)
        {
            if (null != this.HorizontalScrollBar)
                this.HorizontalScrollBar.Value = Math.Max(0, this.HorizontalScrollBar.Value - pixelsToScroll);
        }
        #endregion //ScrollLeft
    
        #region ScrollRight
        internal void ScrollRight(double pixelsToScroll)
        {
            if (null != this.HorizontalScrollBar)
            {
                double horizontalValue = this.HorizontalScrollBar.Value + pixelsToScroll;
                // Clamped at the bar's Maximum.
                this.HorizontalScrollBar.Value = Math.Min(horizontalValue, this.HorizontalScrollBar.Maximum);
            }
        }
        #endregion //ScrollRight
    
        #region UpdateScrollBarRanges
        /// <summary>
        /// Recomputes both bars' steps, ranges and viewports from the current view and editor
        /// measurements.
        /// </summary>
        internal void UpdateScrollBarRanges()
        {
            DocumentViewBase documentView = this.DocumentView;
            EditorDocumentViewTextArea textArea = documentView.Presenter.TextArea;
            ScrollBar horizontalScrollBar = this.HorizontalScrollBar;
            ScrollBar verticalScrollBar = this.VerticalScrollBar;
            
            if (null == this.SyntaxEditor)
                return;

            if (null != horizontalScrollBar)
            {
                // This is the scenario that we need to display the entire
                // width of the longest line.
                if (this.SyntaxEditor.MeasuredWithInfiniteWidth)
                {
                    // Measured with infinite width, the range collapses to 0, with the viewport
                    // equal to the text area width.
                    horizontalScrollBar.SmallChange = 0;
                    horizontalScrollBar.LargeChange = 0;
                    horizontalScrollBar.Minimum = 0;
                    horizontalScrollBar.Maximum = 0;
                    horizontalScrollBar.ViewportSize = textArea.ActualWidth;
                }
                else
                {
                    // A small step is the width of "W" in the keyword appearance, and a large step
                    // is 90% of the visible width.
                    horizontalScrollBar.SmallChange = this.SyntaxEditor.ClassificationAppearanceMapResolved.GetAppearance(ClassificationType.Keyword).GetStringSize("W", true).Width;
                    horizontalScrollBar.LargeChange = textArea.ActualWidth * .9;                    
                    horizontalScrollBar.Minimum = 0;
                    horizontalScrollBar.Maximum = GetMaxHorizontalScroll(documentView);
                    horizontalScrollBar.ViewportSize = textArea.ActualWidth;
                }
            }

            if (null != verticalScrollBar)
            {
                // In classic mode, we need to scroll through the entire
                // document because we don't virtualize 
                if (this.SyntaxEditor.MeasuredWithInfiniteHeight)
                {
                    // Measured with infinite height, all vertical values collapse to 0.
                    verticalScrollBar.SmallChange = 0;
                    verticalScrollBar.LargeChange = 0;
                    verticalScrollBar.Minimum = 0;
                    verticalScrollBar.Maximum = 0;
                    verticalScrollBar.ViewportSize = 0;
                }
                else
                {
                    // Vertical units are lines: Maximum is the last line index, and the viewport
                    // and large step are the number of lines that fit.
                    verticalScrollBar.SmallChange = 1;
                    verticalScrollBar.LargeChange = documentView.VisibleLines.ComputedMaxNumberOfVisibleLines;
                    verticalScrollBar.Minimum = 0;
                    verticalScrollBar.Maximum = documentView.CurrentSnapshot.LineCount - 1;
                    verticalScrollBar.ViewportSize = documentView.VisibleLines.ComputedMaxNumberOfVisibleLines;
                }
            }
        }
        #endregion //UpdateScrollBarRanges
    
        #region UpdateScrollBarValuesFromFirstLineLocation
        internal void UpdateScrollBarValuesFromFirstLineLocation()
        {
            // Ranges are updated first because a ScrollBar coerces Value into its Minimum–Maximum
            // range, so a value past a stale Maximum would be cut.
            this.UpdateScrollBarRanges();

            if (null != this.HorizontalScrollBar)
                this.HorizontalScrollBar.Value = this.DocumentView.HorizontalLineOffset;

            if (null != this.VerticalScrollBar)
                this.VerticalScrollBar.Value = this.DocumentView.FirstVisibleLineNumber;
        }
        #endregion //UpdateScrollBarValuesFromFirstLineLocation

        #endregion //Internal Methods

        #region Private Methods

        #region Event Handlers

        #region OnHorizontalScrollBarValueChanged
        private void OnHorizontalScrollBarValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DocumentViewBase documentView = this.DocumentView;

            // Prevent the repositioning of the first line when the horizontal scrollbar changes.
            _ignoreFirstLineLocationChange = true;
            // Negative values are clamped to 0.
            documentView.HorizontalLineOffset = Math.Max(0, e.NewValue);
            _ignoreFirstLineLocationChange = false;
        }
        #endregion //OnHorizontalScrollBarValueChanged

        #region OnVerticalScrollBarValueChanged
        private void OnVerticalScrollBarValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DocumentViewBase documentView = this.DocumentView;

            // Prevent the repositioning of the first line when the vertical scrollbar changes.
            _ignoreFirstLineLocationChange = true;
            documentView.FirstVisibleLineNumber = (int)Math.Max(0, e.NewValue);
            _ignoreFirstLineLocationChange = false;
        }
        #endregion //OnVerticalScrollBarValueChanged
        #endregion //Event Handlers

        #endregion //Private Methods
    }
}
