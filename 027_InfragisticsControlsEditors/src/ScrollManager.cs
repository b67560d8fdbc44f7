/*
 * Keeps a document view's horizontal and vertical view offsets in step with two ScrollBars. Each
 * bar's range comes from the view's maximum scroll extent minus the text area's visible size, and
 * its value comes from the view's offset. When the view's offset changes, OnOffsetChanged rebuilds
 * ranges and then values. When a bar's value changes, its ValueChanged handler writes the offset
 * with _ignoreOffsetChange raised, so the update does not echo back into the bars. The Scroll
 * methods move offsets by pixels or by pages with clamping, and the GetIs…Needed methods predict
 * whether a bar is needed given the other bar's expected visibility.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Infragistics.Controls.Editors.Primitives;

namespace Infragistics.Controls.Editors;

    /// <summary>
    /// Handles the sorrunding scrollbars and the scrolling of the respective <see cref="RichDocumentView"/>.
    /// </summary>
    public class ScrollManager
    {
        #region Private members

        private ScrollBar _verticalScrollBar;
        private ScrollBar _horizontalScrollBar;
        /// <summary>
        /// While true, OnOffsetChanged leaves the bars alone. It is raised only while a
        /// ValueChanged handler assigns a view offset.
        /// </summary>
        private bool _ignoreOffsetChange;
        /// <summary>
        /// True only while UpdateScrollBarValues assigns the vertical bar's value, so the
        /// ValueChanged handler can tell that programmatic change apart from one made by the user.
        /// </summary>
        private bool _verticalScrollbarValueChangedInternally;
        #endregion Private members

        #region Constructor

        internal ScrollManager(RichDocumentView documentView)
        {
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            CoreUtilities.ValidateNotNull(documentView.RichTextEditor, "documentView.RichTextEditor");

            this.DocumentView = documentView;
            this.RichTextEditor = documentView.RichTextEditor;
        }

        #endregion Constructor

        #region Internal properties

        /// <summary>
        /// Gets the <see cref="RichDocumentView"/> to be scrolled.
        /// </summary>
        internal RichDocumentView DocumentView { get; private set; }

        /// <summary>
        /// Gets the horizontal <see cref="ScrollBar"/> to use for scrolling.
        /// </summary>
        internal ScrollBar HorizontalScrollBar
        {
            get
            {
                return _horizontalScrollBar;
            }
            // The handler is removed from the previous bar first, so a replaced bar no longer
            // drives the view's horizontal offset.
            set
            {
                if (_horizontalScrollBar != null)
                {
                    _horizontalScrollBar.ValueChanged -= this.OnHorizontalScrollBarValueChanged;
                }

                _horizontalScrollBar = value;
                _horizontalScrollBar.ValueChanged += this.OnHorizontalScrollBarValueChanged;
            }
        }

        /// <summary>
        /// Gets the <see cref="XamRichTextEditor"/> that the <see cref="DocumentView"/> resides in.
        /// </summary>
        internal XamRichTextEditor RichTextEditor { get; private set; }

        /// <summary>
        /// Gets the vertical <see cref="ScrollBar"/> to use for scrolling.
        /// </summary>
        internal ScrollBar VerticalScrollBar
        {
            get
            {
                return _verticalScrollBar;
            }
            // As with the horizontal bar, the old bar is detached before the new one is wired up.
            set
            {
                if (_verticalScrollBar != null)
                {
                    _verticalScrollBar.ValueChanged -= this.OnVerticalScrollBarValueChanged;
                }

                _verticalScrollBar = value;
                _verticalScrollBar.ValueChanged += this.OnVerticalScrollBarValueChanged;
            }
        }

        #endregion Internal properties

        #region Public methods

        #region GetIsHorizontalScrollBarNeeded

        /// <summary>
        /// Returns false when no bar is assigned. Otherwise the bar is needed when the computed
        /// maximum is positive, meaning the content is wider than the usable width.
        /// </summary>
        internal bool GetIsHorizontalScrollBarNeeded(bool isVerticalScrollBarVisible)
        {
            if (_horizontalScrollBar == null)
            {
                return false;
            }

            double maximum = this.ComputeHorizontalScrollBarMaximum(isVerticalScrollBarVisible);

            return maximum > 0;
        }

        #endregion //GetIsHorizontalScrollBarNeeded	

        #region GetIsVerticalScrollBarNeeded

        /// <summary>
        /// Returns false when no bar is assigned. For example, with an extent of 600, an area
        /// height of 620 and a visible 17-pixel horizontal bar that is expected to hide, the
        /// maximum is 600 - (620 + 17) = -37, so no bar is needed.
        /// </summary>
        internal bool GetIsVerticalScrollBarNeeded(bool isHorizontalScrollBarVisible)
        {
            if (_verticalScrollBar == null)
            {
                return false;
            }

            double maximum = this.ComputeVerticalScrollBarMaximum(isHorizontalScrollBarVisible);
            
            return maximum > 0;
        }

        #endregion //GetIsVerticalScrollBarNeeded

        #region OnOffsetChanged

        /// <summary>
        /// Suppressed while a scrollbar handler is setting the offset, which stops a
        /// bar-to-view-to-bar loop.
        /// </summary>
        internal void OnOffsetChanged()
        {
            if (_ignoreOffsetChange == false)
            {
                this.UpdateScrollBarValues();
            }
        }
        #endregion //OnOffsetChanged	
    
        #region ScrollDown

        /// <summary>
        /// Clamped to the vertical bar's Maximum so the offset does not go past the last scrollable
        /// position. This needs the vertical bar to be assigned.
        /// </summary>
        internal void ScrollDown(int numberOfPixelsToScroll)
        {
            var rdv = this.DocumentView;
            rdv.VerticalViewOffset = System.Math.Min(this.VerticalScrollBar.Maximum, rdv.VerticalViewOffset + numberOfPixelsToScroll);
        }

        #endregion //ScrollDown	
    
        #region ScrollLeft

        /// <summary>
        /// Changes the bar rather than the view. The bar's ValueChanged handler then carries the
        /// new value into the view's horizontal offset, and the result is clamped at 0.
        /// </summary>
        internal void ScrollLeft(double pixelsToScroll)
        {
            this.HorizontalScrollBar.Value = System.Math.Max(0, this.HorizontalScrollBar.Value - pixelsToScroll);
        }

        #endregion //ScrollLeft	
    
        #region ScrollPageDown

        /// <summary>
        /// Does nothing when the last line is already visible. Otherwise it moves by LargeChange,
        /// which UpdateScrollBarRanges sets to the text area's height.
        /// </summary>
        internal void ScrollPageDown()
        {
            var rdv = this.DocumentView;

            if (rdv.IsLastDocumentLineInView == true)
            {
                return;
            }

            var newOffset = rdv.VerticalViewOffset + this.VerticalScrollBar.LargeChange;
            rdv.VerticalViewOffset = newOffset;
        }

        #endregion //ScrollPageDown	
    
        #region ScrollPageUp

        /// <summary>
        /// The mirror of ScrollPageDown: it stops when the first line is already visible.
        /// </summary>
        internal void ScrollPageUp()
        {
            var rdv = this.DocumentView;

            if (rdv.IsFirstDocumentLineInView == true)
            {
                return;
            }

            rdv.VerticalViewOffset -= this.VerticalScrollBar.LargeChange;
        }

        #endregion //ScrollPageUp

        #region ScrollRight

        /// <summary>
        /// Example: with a value of 100, a Maximum of 150 and 80 pixels to scroll, Min(180, 150)
        /// gives 150.
        /// </summary>
        internal void ScrollRight(double pixelsToScroll)
        {
            var viewOffset = this.HorizontalScrollBar.Value + pixelsToScroll;

            this.HorizontalScrollBar.Value = System.Math.Min(viewOffset, this.HorizontalScrollBar.Maximum);
        }

        #endregion //ScrollRight	
    
        #region ScrollUp

        internal void ScrollUp(int numberOfPixelsToScroll)
        {
            var rdv = this.DocumentView;
            rdv.VerticalViewOffset = System.Math.Max(0, rdv.VerticalViewOffset - numberOfPixelsToScroll);
        }

        #endregion //ScrollUp	
    
        #region UpdateScrollBarRanges

        /// <summary>
        /// Leaves the bars unchanged until the text area exists. Compute…Maximum is called with no
        /// argument here, so the bars' current visibility is taken as it is. ViewportSize equals
        /// the visible size, so the thumb is proportional to the share of content on screen.
        /// </summary>
        internal void UpdateScrollBarRanges()
        {
            var textArea = this.DocumentView.Presenter.TextArea;

            if (textArea == null)
            {
                return;
            }

            ScrollBar hsb = this.HorizontalScrollBar;
            ScrollBar vsb = this.VerticalScrollBar;

            if (this.RichTextEditor == null)
            {
                return;
            }

            if (hsb != null)
            {
                hsb.SmallChange = 14;
                // A page step is 90% of the width, so with an 800-pixel area it moves 720 pixels
                // and 80 pixels of the previous view stay on screen.
                hsb.LargeChange = textArea.ActualWidth * .9;
                hsb.Minimum = 0;
                hsb.Maximum = this.ComputeHorizontalScrollBarMaximum();
                hsb.ViewportSize = textArea.ActualWidth;
            }

            if (this.VerticalScrollBar != null)
            {
                vsb.SmallChange = 16;
                vsb.LargeChange = textArea.ActualHeight;
                vsb.Minimum = 0;
                vsb.Maximum = this.ComputeVerticalScrollBarMaximum();
                vsb.ViewportSize = textArea.ActualHeight;
            }
        }

        #endregion //UpdateScrollBarRanges

        #region UpdateScrollBarValues

        /// <summary>
        /// Ranges are refreshed first because a WPF ScrollBar coerces Value into the range from
        /// Minimum to Maximum. Assigning a value against a stale Maximum could clip the offset.
        /// </summary>
        internal void UpdateScrollBarValues()
        {
            this.UpdateScrollBarRanges();

            if (this.HorizontalScrollBar != null)
            {
                this.HorizontalScrollBar.Value = this.DocumentView.HorizontalViewOffset;
            }

            if (this.VerticalScrollBar != null)
            {
                // The flag is set only around this assignment, so the vertical handler skips its
                // user-scroll notification for this change.
                _verticalScrollbarValueChangedInternally = true;
                this.VerticalScrollBar.Value = this.DocumentView.VerticalViewOffset;
                _verticalScrollbarValueChangedInternally = false;
            }
        }

        #endregion //UpdateScrollBarValues	
    
        #endregion Public methods

        #region Private methods

        #region ComputeHorizontalScrollBarMaximum

        /// <summary>
        /// A null argument uses the current layout as it is. True adds the width of a collapsed bar
        /// whose Width is set explicitly (not NaN). False gives back the width of a visible bar, or
        /// of the presenter's bar area if the bar is collapsed but the area still has width.
        /// Example: extent 1000, area 800, caret 2, collapsed bar with Width 17 and true passed:
        /// 1000 - (800 - 17) + 2 = 219.
        /// </summary>
        private double ComputeHorizontalScrollBarMaximum(bool? isVerticalScrollBarVisible = default)
        {
            RichDocumentView documentView = this.DocumentView;

            double horizontalBound = 0;
            RichDocumentViewTextArea textArea = documentView.Presenter.TextArea;
            if (textArea != null)
            {
                horizontalBound = textArea.ActualWidth;
            }

            double verticalScrollbarWidth = 0;
            if (isVerticalScrollBarVisible.HasValue)
            {
                if (isVerticalScrollBarVisible.Value)
                {
                    // Assume the vScrollbar will be visible; if it is currently collapsed
                    // and its width is preset, account for that width.
                    if (_verticalScrollBar.Visibility == Visibility.Collapsed && !double.IsNaN(_verticalScrollBar.Width))
                    {
                        verticalScrollbarWidth = _verticalScrollBar.Width;
                    }
                }
                else
                {
                    if (_verticalScrollBar.Visibility != Visibility.Collapsed)
                    {
                        // if it is currently not collapsed, its width becomes available.
                        verticalScrollbarWidth = -_verticalScrollBar.ActualWidth;
                    }
                    else if (documentView.Presenter.VerticalScrollBarArea is not null
                        && documentView.Presenter.VerticalScrollBarArea.ActualWidth > 0)
                    {
                        verticalScrollbarWidth = -documentView.Presenter.VerticalScrollBarArea.ActualWidth;
                    }
                }
            }

            // The caret's width is added to the range, so the horizontal maximum is slightly
            // larger than the bare overflow.
            return documentView.MaximumHorizontalScrollExtent - (horizontalBound - verticalScrollbarWidth) + documentView.Caret.Width;
        }

        #endregion //ComputeHorizontalScrollBarMaximum

        #region ComputeVerticalScrollBarMaximum

        /// <summary>
        /// Works like ComputeHorizontalScrollBarMaximum but with heights and the horizontal bar,
        /// and adds no caret term.
        /// </summary>
        private double ComputeVerticalScrollBarMaximum(bool? isHorizontalScrollBarVisible = default)
        {
            RichDocumentView documentView = this.DocumentView;

            double verticalBound = 0;
            RichDocumentViewTextArea textArea = documentView.Presenter.TextArea;
            if (textArea != null)
            {
                verticalBound = textArea.ActualHeight;
            }

            double horizontalScrollbarHeight = 0;
            if (isHorizontalScrollBarVisible.HasValue)
            {
                if (isHorizontalScrollBarVisible.Value)
                {
                    // Assume the hScrollbar will be visible; if it is currently collapsed
                    // and its height is preset, account for that height.
                    if (_horizontalScrollBar.Visibility == Visibility.Collapsed && !double.IsNaN(_horizontalScrollBar.Height))
                    {
                        horizontalScrollbarHeight = _horizontalScrollBar.Height;
                    }
                }
                else
                {
                    if (_horizontalScrollBar.Visibility != Visibility.Collapsed)
                    {
                        // if it is currently not collapsed, its height becomes available.
                        horizontalScrollbarHeight = -_horizontalScrollBar.ActualHeight;
                    }
                    else if (documentView.Presenter.HorizontalScrollBarArea is not null
                        && documentView.Presenter.HorizontalScrollBarArea.ActualHeight > 0)
                    {
                        horizontalScrollbarHeight = -documentView.Presenter.HorizontalScrollBarArea.ActualHeight;
                    }
                }
            }

            return documentView.MaximumVerticalScrollExtent - (verticalBound - horizontalScrollbarHeight);
        }

        #endregion //ComputeVerticalScrollBarMaximum

        #region OnHorizontalScrollBarValueChanged

        /// <summary>
        /// Negative values are clamped to 0. The flag keeps the resulting OnOffsetChanged from
        /// writing the value back into the bars.
        /// </summary>
        private void OnHorizontalScrollBarValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RichDocumentView documentView = this.DocumentView;

            _ignoreOffsetChange = true;
            documentView.HorizontalViewOffset = System.Math.Max(0, e.NewValue);
            _ignoreOffsetChange = false;
        }

        #endregion OnHorizontalScrollBarValueChanged

        #region OnVerticalScrollBarValueChanged

        private void OnVerticalScrollBarValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RichDocumentView documentView = this.DocumentView;

            // Only changes that did not come from UpdateScrollBarValues are reported to the view
            // as user scrolling.
            if (_verticalScrollbarValueChangedInternally == false)
            {
                documentView.OnVerticalViewOffsetChangedByUser();
            }

            // As on the horizontal side, the flag suppresses the bar update that the offset change
            // would otherwise trigger.
            _ignoreOffsetChange = true;
            documentView.VerticalViewOffset = System.Math.Max(0, e.NewValue);
            _ignoreOffsetChange = false;
        }

        #endregion OnVerticalScrollBarValueChanged

        #endregion Private methods
    }
