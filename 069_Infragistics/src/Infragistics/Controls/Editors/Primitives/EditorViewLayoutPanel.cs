using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Infragistics;

namespace Infragistics.Controls.Editors.Primitives
{
    /// <summary>
    /// This panel arranges the elements inside a XamSyntaxEditor control.
    /// </summary>
    public class EditorViewLayoutPanel : Panel
    {
        /// <summary>
        /// The unique name of the splitter visually separating all instances of vertical splits.
        /// </summary>
        private const string VerticalSplitterName = "VerticalSplitter";

        /// <summary>
        /// The unique name of the splitter visually separating all instances of horizontal splits.
        /// </summary>
        private const string HorizontalSplitterName = "HorizontalSplitter";

        /// <summary>
        /// The splitter separating instances of vertical splits (default invisible).
        /// </summary>
        private EditorDocumentViewSplitter _verticalSplitter;

        /// <summary>
        /// The splitter separating instances of horizontal splits (default invisible).
        /// </summary>
        private EditorDocumentViewSplitter _horizontalSplitter;

        /// <summary>
        /// The owner of this instance.
        /// </summary>
        private XamSyntaxEditor _syntaxEditor;

        /// <summary>
        /// The current relative position of the splitter separating instances of vertical splits.
        /// </summary>
        private double _verticalSplitterPosition;

        /// <summary>
        /// The current relative position of the splitter separating instances of horizontal splits.
        /// </summary>
        private double _horizontalSplitterPosition;

        /// <summary>
        /// The orientation of the splitter being dragged when recognizing the user is dragging a splitter thumb.
        /// </summary>
        private Orientation _dragOperationOrientation;

        /// <summary>
        /// The splitter being dragged when recognizing the user is dragging a splitter thumb.
        /// </summary>
        private EditorDocumentViewSplitter _dragOperationSplitter;

        /// <summary>
        /// The available width or height at the start of the drag operation in pixels.
        /// </summary>
        private double _dragOperationOverallExtent;

        /// <summary>
        /// The starting position of the splitter when the drag operation started.
        /// </summary>
        private double _dragOperationStartingSplitPosition;

        /// <summary>
        /// The current cumulative change in splitter position since the drag operation started.
        /// </summary>
        private double _dragOperationCumulativeDelta;

        /// <summary>
        /// The minimum percentage threshold which should be used to hide the splitter altogether when resizing.
        /// </summary>
        private const double MIN_SPLITTER_PERCENTAGE = 0.003;

        public EditorViewLayoutPanel()
        {
            // Initially set the splitter position to mid-point or 50%.
            VerticalSplitterPosition = 0.5;
            HorizontalSplitterPosition = 0.5;
        }

        /// <summary>
        /// Arranges the views and splitters within the final layout space.
        /// </summary>
        /// <param name="finalSize">The final area within the parent to arrange the children in.</param>
        /// <returns>The actual size used.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // While a document change is still being processed, children are not arranged. NaN
            // dimensions are replaced so layout never receives NaN.
            if (SyntaxEditor.IsDocumentChangeProcessingPending)
            {
                return SyntaxEditorUtilities.GetNonNanSize(finalSize, new Size(0.0, 0.0));
            }

            XamSyntaxEditor syntaxEditor = SyntaxEditor;
            ObservableCollection<DocumentViewBase> views = syntaxEditor.Views;

            // End now if there are no views to be arranged.
            if (views.Count < 1)
            {
                // With no views, only the base panel behaviour applies, so the splitters are not
                // placed.
                return base.ArrangeOverride(finalSize);
            }

            // Arrange the one open view to occupy the entire available space.
            if (views.Count == 1)
            {
                views[0].Presenter.Arrange(
                    new Rect(
                        0.0,
                        0.0,
                        finalSize.Width,
                        finalSize.Height));
            }
            // Arrange the two views occupying the entire available space split vertically.
            else if (syntaxEditor.IsSplitVertically)
            {
                // Account for the verticalSplitter width when calculating the splitter width.
                double splitterWidth = _verticalSplitter.DesiredSize.Width;
                // The first view's width excludes the splitter width, so the splitter's right edge
                // lands at Position * Width. Example: a width of 1000, position 0.5 and a 6 px
                // splitter give a first view of 494 and a splitter at 494..500.
                double placementPoint = 0.0;

                // The minimum is 0.0.
                double firstViewWidth = Math.Max(
                    0.0,
                    finalSize.Width * VerticalSplitterPosition - splitterWidth);

                // Left.
                views[0].Presenter.Arrange(
                    new Rect(
                        placementPoint,
                        0.0,
                        firstViewWidth,
                        finalSize.Height));
                // Each child is placed immediately after the previous one. The three widths add up
                // to finalSize.Width, provided the first view width is not clamped.
                placementPoint += firstViewWidth;

                // Center.
                _verticalSplitter.Arrange(
                    new Rect(
                        placementPoint,
                        0.0,
                        splitterWidth,
                        finalSize.Height));
                placementPoint += splitterWidth;

                // Right.
                views[1].Presenter.Arrange(
                    new Rect(
                        placementPoint,
                        0.0,
                        finalSize.Width - firstViewWidth - splitterWidth,
                        finalSize.Height));
            }
            // Arrange the two views occupying the entire available space split horizontally.
            else
            {
                // Account for the horizontalSplitter height when calculating the splitter height.
                double splitterHeight = _horizontalSplitter.DesiredSize.Height;
                // This mirrors the vertical case along the Y axis. The splitter's bottom edge
                // lands at Position * Height.
                double placementPoint = 0.0;

                // The mimimum is 0.0.
                double firstViewHeight = Math.Max(
                    0.0,
                    finalSize.Height * HorizontalSplitterPosition - splitterHeight);

                // Top.
                views[0].Presenter.Arrange(
                    new Rect(
                        0.0,
                        placementPoint,
                        finalSize.Width,
                        firstViewHeight));
                placementPoint += firstViewHeight;

                // Center.
                _horizontalSplitter.Arrange(
                    new Rect(
                        0.0,
                        placementPoint,
                        finalSize.Width,
                        splitterHeight));
                placementPoint += splitterHeight;

                // Bottom.
                views[1].Presenter.Arrange(
                    new Rect(
                        0.0,
                        placementPoint,
                        finalSize.Width,
                        finalSize.Height - firstViewHeight - splitterHeight));
            }

            // The full final size is always claimed, regardless of child sizes.
            return finalSize;
        }

        /// <summary>
        /// Determines the desired size of the component's children.
        /// </summary>
        /// <param name="availableSize">The available size that this element can give to child elements.</param>
        /// <returns>The size that this element determines it needs during layout.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // This skips measuring while a document change is pending, matching ArrangeOverride.
            if (SyntaxEditor.IsDocumentChangeProcessingPending)
            {
                return SyntaxEditorUtilities.GetNonNanSize(availableSize, new Size(0.0, 0.0));
            }

            XamSyntaxEditor syntaxEditor = SyntaxEditor;
            ObservableCollection<DocumentViewBase> views = syntaxEditor.Views;

            // End now if there are no views to be measured.
            if (views.Count < 1)
            {
                return base.MeasureOverride(SyntaxEditorUtilities.GetNonNanSize(availableSize, new Size(0.0, 0.0)));
            }

            double measuredWidth = 0.0;
            double measuredHeight = 0.0;

            // Measure the one open view to occupy the entire available space.
            if (views.Count == 1)
            {
                views[0].Presenter.Measure(availableSize);
                measuredWidth = views[0].Presenter.DesiredSize.Width;
                measuredHeight = views[0].Presenter.DesiredSize.Height;
            }
            // Measure the two views occupying the entire available space split vertically.
            else if (syntaxEditor.IsSplitVertically)
            {
                // Account for the verticalSplitter width when calculating the splitter width.
                _verticalSplitter.Measure(new Size(availableSize.Width, 1.0));
                double splitterWidth = _verticalSplitter.DesiredSize.Width;

                // The minimum is 0.0.
                double firstViewWidth = Math.Max(
                    0.0,
                    availableSize.Width * VerticalSplitterPosition - splitterWidth);
                // This is clamped at 0 so a splitter wider than the remaining space never yields a
                // negative measure size.
                double secondViewWidth = Math.Max(
                    0.0,
                    availableSize.Width - firstViewWidth - splitterWidth);

                views[0].Presenter.Measure(new Size(firstViewWidth, availableSize.Height));
                views[1].Presenter.Measure(new Size(secondViewWidth, availableSize.Height));

                // The splitter's width is not included in the summed desired width.
                measuredWidth = views[0].Presenter.DesiredSize.Width + views[1].Presenter.DesiredSize.Width;
                measuredHeight = Math.Max(
                    views[0].Presenter.DesiredSize.Height,
                    views[1].Presenter.DesiredSize.Height);
            }
            // Measure the two views occupying the entire available space split horizontally.
            else
            {
                // Account for the horizontalSplitter height when calculating the splitter height.
                _horizontalSplitter.Measure(new Size(1.0, availableSize.Height));
                double splitterHeight = _horizontalSplitter.DesiredSize.Height;

                // The mimimum is 0.0.
                double firstViewHeight = Math.Max(
                    0.0,
                    availableSize.Height * HorizontalSplitterPosition - splitterHeight);
                double secondViewHeight = Math.Max(
                    0.0,
                    availableSize.Height - firstViewHeight - splitterHeight);

                views[0].Presenter.Measure(new Size(availableSize.Width, firstViewHeight));
                views[1].Presenter.Measure(new Size(availableSize.Width, secondViewHeight));

                measuredWidth = Math.Max(
                    views[0].Presenter.DesiredSize.Width,
                    views[1].Presenter.DesiredSize.Width);
                measuredHeight = views[0].Presenter.DesiredSize.Height + views[1].Presenter.DesiredSize.Height;
            }

            // An unbounded (NaN) available dimension falls back to the measured size.
            return SyntaxEditorUtilities.GetNonNanSize(availableSize, new Size(measuredWidth, measuredHeight));
        }

        /// <summary>
        /// Gets or sets the relative (0 to 1) value representing the relative horizontal position of the row splitter.
        /// </summary>
        internal double HorizontalSplitterPosition
        {
            get { return _horizontalSplitterPosition; }
            set { _horizontalSplitterPosition = value; }
        }

        /// <summary>
        /// Gets or sets the relative (0 to 1) value representing the relative vertical position of the column splitter.
        /// </summary>
        internal double VerticalSplitterPosition
        {
            get { return _verticalSplitterPosition; }
            set { _verticalSplitterPosition = value; }
        }

        /// <summary>
        /// Gets the owner of this instance.
        /// </summary>
        private XamSyntaxEditor SyntaxEditor
        {
            get { return _syntaxEditor; }
        }

        /// <summary>
        /// Adds the given view presenter to the set hosted within this instance.
        /// </summary>
        /// <param name="viewPresenter">The presenter to add.</param>
        internal void AddViewPresenter(EditorDocumentViewPresenter viewPresenter)
        {
            Children.Add(viewPresenter);
        }

        /// <summary>
        /// Initializes the instance owned by the supplied XamSyntaxEditor.
        /// </summary>
        /// <param name="syntaxEditor">The owner of this instance.</param>
        internal void Initialize(XamSyntaxEditor syntaxEditor)
        {
            _syntaxEditor = syntaxEditor;

            // Place the splitter within the view, if it has not been defined in the template.
            _verticalSplitter = FindName(VerticalSplitterName) as EditorDocumentViewSplitter;
            // The cast to object forces a reference comparison, avoiding any overloaded equality
            // operator. A splitter created here starts collapsed, and its visibility then follows
            // the editor property through the binding.
            if ((object)_verticalSplitter == null)
            {
                _verticalSplitter = new EditorDocumentViewSplitter(this)
                {
                    Orientation = Orientation.Vertical,
                    Visibility = Visibility.Collapsed
                };
                Children.Add(_verticalSplitter);
                // The binding is only set on splitters created here. A template-defined splitter
                // keeps whatever visibility its template gives it.
                BindSplitterVisibility(_verticalSplitter, XamSyntaxEditor.VerticalSplitterVisibilityProperty);
            }

            // Place the splitter within the view, if it has not been defined in the template.
            _horizontalSplitter = FindName(HorizontalSplitterName) as EditorDocumentViewSplitter;
            if ((object)_horizontalSplitter == null)
            {
                _horizontalSplitter = new EditorDocumentViewSplitter(this)
                {
                    Orientation = Orientation.Horizontal,
                    Visibility = Visibility.Collapsed
                };
                Children.Add(_horizontalSplitter);
                BindSplitterVisibility(_horizontalSplitter, XamSyntaxEditor.HorizontalSplitterVisibilityProperty);
            }
        }

        /// <summary>
        /// Handles the MiniSplitter.Thumb.DragStarted event.
        /// </summary>
        /// <param name="miniSplitter">The source.</param>
        /// <param name="e">The <see cref="DragStartedEventArgs"/> instance containing the event data.</param>
        internal void OnMiniSplitterDragStarted(EditorDocumentViewMiniSplitter miniSplitter, DragStartedEventArgs e)
        {
            // Reset the cumulative "delta" value used during the drag.
            _dragOperationCumulativeDelta = 0.0;

            // Remember the specific splitter instance being dragged and the current drag operation orientation.
            _dragOperationOrientation = miniSplitter.Orientation;
            // A horizontal mini splitter drives the horizontal splitter and a vertical one the
            // vertical splitter, so later deltas are routed by this orientation.
            _dragOperationSplitter = miniSplitter.Orientation == Orientation.Horizontal
                ? _horizontalSplitter
                : _verticalSplitter;

            // Remember the overall extent (height or width) which is available for the splitters and document views at the time the drag started.
            _dragOperationOverallExtent = miniSplitter.Orientation == Orientation.Horizontal
                ? ActualHeight
                : ActualWidth;

            // Notify the owning editor that a split operation is in progress.
            bool isMiniSplit = true;
            _syntaxEditor.OnSplitOperationStarted(isMiniSplit);

            // A mini-splitter drag always opens a new split from the edge, so the position starts
            // at 0.0 and grows as the user drags.
            _dragOperationStartingSplitPosition = 0.0;
            if (miniSplitter.Orientation == Orientation.Horizontal)
            {
                HorizontalSplitterPosition = 0.0;

                // Expose the splitter (owned by this instance) so it receive input.
                _syntaxEditor.HorizontalSplitterVisibility = Visibility.Visible;
            }
            else
            {
                VerticalSplitterPosition = 0.0;

                // Expose the splitter (owned by this instance) so it receive input.
                _syntaxEditor.VerticalSplitterVisibility = Visibility.Visible;
            }

            // Hook up the desired object to the MiniSplitter.Thumb.DragDelta event.
            miniSplitter.Thumb.DragDelta += new DragDeltaEventHandler(OnThumbDragDelta);

            // Hook up the desired object to the MiniSplitter.Thumb.DragCompleted event.
            miniSplitter.Thumb.DragCompleted += new DragCompletedEventHandler(OnThumbDragCompleted);

            // Refresh the splitter behind the newly opened view.
            InvalidateMeasure();
        }

        /// <summary>
        /// Handles the <see cref="EditorDocumentViewSplitter.Thumb"/> <see cref="Thumb.DragStarted"/> event.
        /// </summary>
        /// <param name="splitter">The source.</param>
        /// <param name="e">The <see cref="DragStartedEventArgs"/> instance containing the event data.</param>
        internal void OnSplitterDragStarted(EditorDocumentViewSplitter splitter, DragStartedEventArgs e)
        {
            // Reset the cumulative "delta" value used during the drag.
            _dragOperationCumulativeDelta = 0.0;

            // Remember the specific splitter instance being dragged and the current drag operation orientation.
            _dragOperationOrientation = splitter.Orientation;
            _dragOperationSplitter = splitter;

            // Remember the overall extent (height or width) which is available for the splitters and document views at the time the drag started.
            _dragOperationOverallExtent = splitter.Orientation == Orientation.Horizontal
                ? ActualHeight
                : ActualWidth;

            // Notify the owning editor that a split operation is in progress.
            bool isMiniSplit = false;
            // The editor is notified before the starting position is read or the handlers are
            // hooked, matching the order used for the mini splitter.
            _syntaxEditor.OnSplitOperationStarted(isMiniSplit);

            // Remember the starting position of the splitter, so when the drag changes the split status we know which was the initial position.
            _dragOperationStartingSplitPosition = splitter.Orientation == Orientation.Horizontal
                ? HorizontalSplitterPosition
                : VerticalSplitterPosition;

            // Hook up the desired object to the Thumb.DragDelta event.
            splitter.Thumb.DragDelta += new DragDeltaEventHandler(OnThumbDragDelta);

            // Hook up the desired object to the Thumb.DragCompleted event.
            splitter.Thumb.DragCompleted += new DragCompletedEventHandler(OnThumbDragCompleted);

            // Refresh the splitter behind the newly opened view.
            InvalidateMeasure();
        }

        /// <summary>
        /// Removes the given view presenter from the set hosted within this instance.
        /// </summary>
        /// <param name="viewPresenter">The presenter to remove.</param>
        internal void RemoveViewPresenter(EditorDocumentViewPresenter viewPresenter)
        {
            Children.Remove(viewPresenter);
        }

        /// <summary>
        /// Changes the given splitterPosition according to the deltaInPixels.
        /// </summary>
        /// <param name="splitterThickness">The thickness of the splitter being modified.</param>
        /// <param name="splitterPosition">The variable holding the position of the splitter to update.</param>
        /// <param name="deltaInPixels">The amount of change (in pixels) to apply to the assoicated splitter.</param>
        private void ApplyDeltaToSplitterPosition(double splitterThickness, ref double splitterPosition, double deltaInPixels)
        {
            // Adjust the cumulative change to account to the incremental change provided.
            deltaInPixels = GetCumulativeDelta(deltaInPixels);

            // Find the percentage change which the cumulative change represents in the available editor space.
            double deltaPercentage = Math.Abs(deltaInPixels) / _dragOperationOverallExtent;

            // Find the position of the splitter originally causing the drag operation.
            Point translatedPoint = _dragOperationSplitter.TranslatePoint(
                new Point(splitterThickness, splitterThickness), this);
            // The splitter's own far edge (its thickness translated into panel space) is taken as
            // the current split point, so the cumulative drag is measured from where the splitter
            // sits now rather than from the position recorded at drag start.
            double splitterOffset = _dragOperationOrientation == Orientation.Vertical
                ? translatedPoint.X
                : translatedPoint.Y;

            // Converts the pixel offset to a 0..1 fraction of the extent captured when the drag
            // began. Example: an offset of 300 in an extent of 1000 gives 0.3. A zero extent would
            // divide by zero here.
            double startingSplitPosition = Math.Max(0.0, splitterOffset / _dragOperationOverallExtent);
            // A negative delta moves the split toward the start (left or top) and is clamped at
            // 0.0, which closes the split. A positive delta is clamped at 1.0, so the stored
            // position stays within 0..1.
            if (deltaInPixels < 0.0)
            {
                // Example: start 0.3, delta -50 px in 1000 px gives 0.25. A delta of -400 px gives
                // max(0, -0.1) = 0.0.
                splitterPosition = Math.Max(0.0, startingSplitPosition - deltaPercentage);
                return;
            }

            splitterPosition = Math.Min(1.0, startingSplitPosition + deltaPercentage);
        }

        /// <summary>
        /// Binds the visibility of the splitter to a syntax editor property.
        /// </summary>
        /// <param name="splitter">The splitter for which to bind.</param>
        /// <param name="sourceVisibilityProperty">The source visibility property on the syntax editor to which to bind.</param>
        private void BindSplitterVisibility(EditorDocumentViewSplitter splitter, DependencyProperty sourceVisibilityProperty)
        {
            // A one-way binding by property name on the editor, so the panel toggles visibility by
            // setting the editor property, never the splitter directly.
            Binding binding = new Binding(DependencyPropertyUtilities.GetName(sourceVisibilityProperty));
            binding.Source = _syntaxEditor;
            binding.Mode = BindingMode.OneWay;
            splitter.SetBinding(UIElement.VisibilityProperty, binding);
        }

        /// <summary>
        /// Calculates the delta to use based on the given raw delta.
        /// </summary>
        /// <param name="changeValue">The new delta.</param>
        /// <returns>The delta to apply.</returns>
        private double GetCumulativeDelta(double changeValue)
        {
            // The incoming value replaces the stored total instead of being added to it, so the
            // caller's change value is returned as is.
            _dragOperationCumulativeDelta = changeValue;
            return _dragOperationCumulativeDelta;
        }

        /// <summary>
        /// Handles the Thumb.DragCompleted event.
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <param name="e">The <see cref="DragCompletedEventArgs"/> instance containing the event data.</param>
        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Limit the min to the splitter's visibility and the split status.
            if (_dragOperationOrientation == Orientation.Vertical && VerticalSplitterPosition <= MIN_SPLITTER_PERCENTAGE)
            {
                // Positions at or below 0.3% are treated as a closed split. Forcing exactly 0.0
                // here is what lets the check below collapse the splitter.
                VerticalSplitterPosition = 0.0;
                _syntaxEditor.SplitStatusInternal = EditorDocumentViewSplitStatus.NotSplit;
            }

            if (_dragOperationOrientation == Orientation.Horizontal && HorizontalSplitterPosition <= MIN_SPLITTER_PERCENTAGE)
            {
                HorizontalSplitterPosition = 0.0;
                _syntaxEditor.SplitStatusInternal = EditorDocumentViewSplitStatus.NotSplit;
            }

            // Collapse only on an exact 0.0. A split left open at a small nonzero position keeps
            // its splitter visible.
            if (_dragOperationOrientation == Orientation.Vertical && VerticalSplitterPosition == 0.0)
            {
                _syntaxEditor.VerticalSplitterVisibility = Visibility.Collapsed;
            }

            if (_dragOperationOrientation == Orientation.Horizontal && HorizontalSplitterPosition == 0.0)
            {
                _syntaxEditor.HorizontalSplitterVisibility = Visibility.Collapsed;
            }

            // Unhook the event handlers now that the drag is complete.
            ((Thumb)sender).DragDelta -= new DragDeltaEventHandler(OnThumbDragDelta);

            // Unhook the event handlers now that the drag is complete.
            ((Thumb)sender).DragCompleted -= new DragCompletedEventHandler(OnThumbDragCompleted);

            // Notify the syntax editor that the splitter drag is complete.
            _syntaxEditor.OnSplitOperationEnded();
        }

        /// <summary>
        /// Handles the Thumb.DragDelta event.
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <param name="e">The <see cref="DragDeltaEventArgs"/> instance containing the event data.</param>
        private void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Resize the vertical splitter position.
            if (_dragOperationOrientation == Orientation.Vertical)
            {
                ApplyDeltaToSplitterPosition(_verticalSplitter.DesiredSize.Width, ref _verticalSplitterPosition, e.HorizontalChange);
                // Any position above zero keeps the editor split vertically. Dragging all the way
                // to 0.0 un-splits it live during the drag.
                _syntaxEditor.SplitStatusInternal = _verticalSplitterPosition > 0.0
                    ? EditorDocumentViewSplitStatus.SplitVertically
                    : EditorDocumentViewSplitStatus.NotSplit;
            }
            // Resize the horizontal splitter position.
            else
            {
                ApplyDeltaToSplitterPosition(_horizontalSplitter.DesiredSize.Height, ref _horizontalSplitterPosition, e.VerticalChange);
                _syntaxEditor.SplitStatusInternal = _horizontalSplitterPosition > 0.0
                    ? EditorDocumentViewSplitStatus.SplitHorizontally
                    : EditorDocumentViewSplitStatus.NotSplit;
            }

            // Measure, not just arrange, is invalidated because MeasureOverride sizes each view
            // from the splitter position.
            InvalidateMeasure();
        }
    }
}
