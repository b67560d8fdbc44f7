using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics.Controls.Editors;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace Infragistics.Controls.Editors.Primitives
{
    /// <summary>
    /// Multi-document view layout panel.
    /// </summary>
    public class RichDocumentViewLayoutPanel : Panel
    {
        #region Constructor

		/// <summary>
		/// Initializes a new <see cref="RichDocumentViewLayoutPanel"/> instance.
		/// </summary>
        public RichDocumentViewLayoutPanel()
        {
            // The position is the fraction of the panel height taken by the top view plus
            // splitter; 0.5 means an even split.
            this.HorizontalSplitterPosition = 0.5;
        } 

        #endregion //Constructor

        #region Base class overrides

        #region ArrangeOverride

        /// <summary>
        /// The size the panel will use to arrange its children.
        /// </summary>
        /// <param name="finalSize">Size that parent wants to use for the panel.</param>
        /// <returns>The panel's arranged size.</returns>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            // RichTextEditor is null until Initialize runs, so layout before that point would
            // throw.
            ObservableCollection<RichDocumentView> views = this.RichTextEditor.Views;

            // Only the first two views are ever laid out; any further presenters stay unarranged.
            if (views.Count < 1)
                return base.ArrangeOverride(finalSize);

            if (views.Count == 1)
            {
                views[0].Presenter.Arrange(
                    new Rect(0, 0, finalSize.Width, finalSize.Height));
            }
            else
            {
                // Arrange horizontal splitter first.
                double splitterHeight = this._horizontalSplitter.DesiredSize.Height;

                double yPos = 0;

                // Example: a height of 400, position 0.5 and a 6 px splitter give a top view of
                // 194, with the splitter at 194 to 200 and the bottom view 200 high.
                double top1Height = finalSize.Height * this.HorizontalSplitterPosition - splitterHeight;
                
                top1Height = Math.Max(0, top1Height);

                views[0].Presenter.Arrange(
                    new Rect(0, yPos, finalSize.Width, top1Height));

                yPos += top1Height;

                this._horizontalSplitter.Arrange(
                    new Rect(0, yPos, finalSize.Width, splitterHeight));

                yPos += splitterHeight;

                views[1].Presenter.Arrange(
                    new Rect(0, yPos, finalSize.Width, Math.Max(0, finalSize.Height - top1Height - splitterHeight)));
            }

            return finalSize;
        }

        #endregion //ArrangeOverride

        #region MeasureOverride

        /// <summary>
        /// The size the panel want to use to arrange its children.
        /// </summary>
        /// <param name="availableSize">Available size.</param>
        /// <returns>The size the panel want to use to arrange its children.</returns>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            ObservableCollection<RichDocumentView> views = this.RichTextEditor.Views;

            if (views.Count < 1)
            {
                return base.MeasureOverride(RichTextEditorUtilities.GetNonNanSize(availableSize, new Size(0, 0)));                
            }

            double resultWidth = 0;
            double resultHeight = 0;
            // While a drag is in progress the height is fixed to ActualHeight captured at drag
            // start, so the panel does not grow or shrink as the views are re-measured.
            bool dragOperationInProgress = (this._dragOperationSplitter != null);

            if (dragOperationInProgress)
                availableSize = new Size(availableSize.Width, this._dragOperationOverallExtent);

            if (views.Count == 1)
            {
                views[0].Presenter.Measure(availableSize);

                resultWidth = views[0].Presenter.DesiredSize.Width;

                resultHeight = views[0].Presenter.DesiredSize.Height;
            }
            else
            {
                // Measure splitter first.
                this._horizontalSplitter.Measure(new Size(1, availableSize.Height));
                var splitterSize = this._horizontalSplitter.DesiredSize.Height;

                // Compute top/bottom for two views.
                var top1Height = availableSize.Height * this.HorizontalSplitterPosition - splitterSize;

                top1Height = Math.Max(0, top1Height);

                var top2Height = availableSize.Height - top1Height - splitterSize;

                top2Height = Math.Max(0, top2Height);

                // Measure 1st Rich Document View.  Height may be NaN
                if (double.IsNaN( top1Height ) == false)
                {
                	views[0].Presenter.Measure(
                    new Size(availableSize.Width, top1Height));
                }

                // Measure 2nd View.  Height may be NaN
                if (double.IsNaN( top2Height ) == false)
                {
                    views[1].Presenter.Measure(
                    	new Size(availableSize.Width, top2Height));
                }

                // Compute final result;
                resultWidth = Math.Max(views[0].Presenter.DesiredSize.Width, views[1].Presenter.DesiredSize.Width);

                // Height sums only the two views and leaves the splitter out, unlike the arrange
                // pass.
                resultHeight = views[0].Presenter.DesiredSize.Height + views[1].Presenter.DesiredSize.Height;

                
            }

            return new Size(resultWidth, dragOperationInProgress ? this._dragOperationOverallExtent : resultHeight);
        }

        #endregion //MeasureOverride

        #endregion //Base class overrides

        #region Properties
        
        
        internal double HorizontalSplitterPosition
        {
            get
            {
                return this._horizontalSplitterPosition;
            }
            set
            {
                this._horizontalSplitterPosition = value;
            }
        }

        private XamRichTextEditor RichTextEditor
        {
            get
            {
                return _richTextEditor;
            }
        }

        #endregion //Properties

        #region Methods

        #region Internal

        internal void AddViewPresenter(RichDocumentViewPresenter viewPresenter)
        {
            this.Children.Add(viewPresenter);
        }

        internal void Initialize(XamRichTextEditor RichTextEditor)
        {
            _richTextEditor = RichTextEditor;

            // Try to locate named elements in the template.
            _horizontalSplitter = this.FindName(HorizontalSplitterName) as RichDocumentViewSplitter;

            // If the splitter wasn't found, create it right now.
            if (_horizontalSplitter == null)
            {
                _horizontalSplitter = new RichDocumentViewSplitter(this)
                {
                    Orientation = System.Windows.Controls.Orientation.Horizontal,
                    Visibility = Visibility.Collapsed
                };

                this.Children.Add(_horizontalSplitter);

                // The visibility follows the editor's HorizontalSplitterVisibility one way, so
                // setting that editor property is how the splitter is shown or hidden.
                BindSplitterVisibility(_horizontalSplitter, XamRichTextEditor.HorizontalSplitterVisibilityProperty);
            }
        }

		internal void OnMiniSplitterDragStarted(RichDocumentViewMiniSplitter miniSplitter, System.Windows.Controls.Primitives.DragStartedEventArgs e)
		{
			// reset the cumulative delta
			this._dragOperationCumulativeDelta = 0d;

			// remember our vertical splitter and our overall extent
			this._dragOperationSplitter = _horizontalSplitter;
			// The extent is the base of every percentage computed during the drag, and it also
			// pins the measured height until the drag completes.
			this._dragOperationOverallExtent = this.ActualHeight;

			// notify our editor that we are begining a split
			this._richTextEditor.OnSplitOperationStarted(true);

			// the split starts at the top
			this._dragOperationStartingSplitPosition = 0d;

			// temporarily set it to 0
			this.HorizontalSplitterPosition = 0d;

			this._richTextEditor.HorizontalSplitterVisibility = Visibility.Visible;

			// subscribe for the delta event so we can know when the user has finished
			// changing the vsplitter pos
			miniSplitter.Thumb.DragDelta += this.OnThumbDragDelta;
			// These handlers are removed again in OnThumbDragCompleted; a drag that never
			// completes leaves them attached to the thumb.
			miniSplitter.Thumb.DragCompleted += this.OnThumbDragCompleted;

			// invalidate the measure to cause a redraw
			this.InvalidateMeasure();
		}

		internal void OnSplitterDragStarted(RichDocumentViewSplitter splitter, System.Windows.Controls.Primitives.DragStartedEventArgs e)
		{
			// reset the cumulative delta
			this._dragOperationCumulativeDelta = 0d;

			// remember our vertical splitter and our overall extent
			this._dragOperationSplitter = splitter;
			this._dragOperationOverallExtent = this.ActualHeight;

			// notify our editor that we are begining a split
			this._richTextEditor.OnSplitOperationStarted(false);

			// remember the provided start vsplit pos
			this._dragOperationStartingSplitPosition = HorizontalSplitterPosition;

			// subscribe for the delta event so we can know when the user has finished
			// changing the vsplitter pos
			splitter.Thumb.DragDelta += this.OnThumbDragDelta;
			// The same handlers serve both drag sources, and they are removed by using the sender
			// thumb.
			splitter.Thumb.DragCompleted += this.OnThumbDragCompleted;

			// invalidate the measure to cause a relayout
			this.InvalidateMeasure();
		}

        internal void RemoveViewPresenter(RichDocumentViewPresenter viewPresenter)
        {
            this.Children.Remove(viewPresenter);
        }

		#endregion //Internal	

		#region Private

		#region ApplyDeltaToSplitterPosition

		private void ApplyDeltaToSplitterPosition(double splitterThickness, ref double splitterPosition, double deltaInPixels)
		{
			// DragDelta reports the offset from the start of the drag, not from the last event, so
			// the value is resolved against the stored cumulative delta.
			deltaInPixels = this.GetCumulativeDelta(deltaInPixels);

			// determine how far we should move the splitter based on the delta and the overall extent
			double percentDelta = Math.Abs(deltaInPixels) / this._dragOperationOverallExtent;

			// compute the top of the splitter line
			// use a point offset by the splitter thickness since the fetched splitter
			// location otherwise ends up one pixel too low
			var pt2 = this._dragOperationSplitter.TranslatePoint(new Point(splitterThickness, splitterThickness), this);
			// The new position is based on where the splitter actually sits now rather than on the
			// stored position, so the measure pass's clamping is respected.
			var splitterTop = pt2.Y;

			// compute the percentage based on the top of the splitter
			double actualSplitterPercent = Math.Max(0D, splitterTop / this._dragOperationOverallExtent);

			// determine whether the splitter moved up or down
			if (deltaInPixels < 0)
			{
				// we moved up, so subtract the percentDelta
				splitterPosition = Math.Max(0D, actualSplitterPercent - percentDelta);

			}
			else
			{
				// we moved down, so add the percentDelta
				splitterPosition = Math.Min(1d, actualSplitterPercent + percentDelta);

			}
		} 

		#endregion //ApplyDeltaToSplitterPosition	

		#region BindSplitterVisibility

		private void BindSplitterVisibility(RichDocumentViewSplitter splitter, DependencyProperty sourceVisibilityProperty)
		{
			System.Windows.Data.Binding binding = new System.Windows.Data.Binding(DependencyPropertyUtilities.GetName(sourceVisibilityProperty));
			binding.Source = _richTextEditor;
			binding.Mode = System.Windows.Data.BindingMode.OneWay;

			splitter.SetBinding(UIElement.VisibilityProperty, binding);		
		}

		#endregion //BindSplitterVisibility	

		#region GetCumulativeDelta

		/// <summary>
		/// We have received a Change event for the delta; but it doesn't have any memory
		/// so we need to provide it as a delta from the start of the panel resize
		/// </summary>
		/// <param name="changeValue"></param>
		/// <returns></returns>
		private double GetCumulativeDelta(double changeValue)
		{
			// A value of 0 doubles as "drag just started", so an exact zero change in the middle
			// of a drag resets tracking to the next value.
			if (this._dragOperationCumulativeDelta == 0)
			{
				this._dragOperationCumulativeDelta = changeValue;
			}
			else
			{
				// subtract our old delta from the incremental change
				double incrementalDelta = changeValue - this._dragOperationCumulativeDelta;

				// compute the new cumulative delta for use next time around
				this._dragOperationCumulativeDelta += incrementalDelta;

				return this._dragOperationCumulativeDelta;
			}

			return changeValue;
		}

		#endregion //GetCumulativeDelta	
    
		#region OnThumbDragCompleted

		private void OnThumbDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
		{
			// hide the splitter if it was dragged all the way to the top
			if (HorizontalSplitterPosition == 0)
				_richTextEditor.HorizontalSplitterVisibility = Visibility.Collapsed;

			// we are done with the drag so remove the event handlers
			Thumb thumb = (Thumb)sender;
			thumb.DragDelta -= this.OnThumbDragDelta;
			thumb.DragCompleted -= this.OnThumbDragCompleted;

			// reset our drag operation members
			this._dragOperationSplitter = null;

			this._richTextEditor.OnSplitOperationEnded();

			// ensure that the scrollbar visibility is proper
			this._richTextEditor.UpdateScrollBarVisibilityAllViews(false);
		}

		#endregion //OnThumbDragCompleted	
    
		#region OnThumbDragDelta

		private void OnThumbDragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
		{
			this.ApplyDeltaToSplitterPosition(_horizontalSplitter.DesiredSize.Height, ref _horizontalSplitterPosition, e.VerticalChange);

			// Any position above 0 counts as split, so a drag that has barely started already
			// marks the editor as split.
			_richTextEditor.IsDocumentViewSplitInternal = _horizontalSplitterPosition > 0;

			// invalidate the measurement so the panel will be relaid out
			this.InvalidateMeasure();

			// post a callback to ensure that the scroll bar visibilities are updated
			this.RichTextEditor.Dispatcher.BeginInvoke(new Action(() =>
			{
				this._richTextEditor.UpdateScrollBarVisibilityAllViews(false);
			}));
		}

		#endregion //OnThumbDragDelta	    

		#endregion //Private

		#endregion //Methods

		#region Member Variables

		private const string HorizontalSplitterName = "HorizontalSplitter";

		private RichDocumentViewSplitter _horizontalSplitter;
		private XamRichTextEditor _richTextEditor;

		private double _horizontalSplitterPosition;

		private RichDocumentViewSplitter _dragOperationSplitter;
		private double _dragOperationOverallExtent;
		private double _dragOperationStartingSplitPosition;

		private double _dragOperationCumulativeDelta;

        private const double MIN_SPLITTER_PERCENTAGE = 0.003;

        #endregion //Member Variables
	}
}
