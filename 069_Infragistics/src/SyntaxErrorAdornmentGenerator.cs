/*
 * Draws a wavy underline, with a tooltip, under each diagnostic tagged in the visible text. Each
 * squiggle is its own adornment in the SyntaxError layer. Layout changes are deferred by a 1000 ms
 * idle timer, and existing squiggles are hidden while it runs. When the editor's
 * ShouldDisplaySyntaxErrors is off, all squiggles are removed instead. On the tick,
 * ProcessLayoutChanged collects the diagnostic tags for the visible range and walks them per
 * visible line. It reuses cached adornments in order or adds new ones, then removes any cached
 * adornment left unused.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;

using Infragistics.Controls.Editors.Primitives;

using System;

using Infragistics.Documents;
using Infragistics.Documents.Parsing;
using Infragistics.Documents.Tagging;
using System.Windows.Media;












namespace 
    Infragistics.Controls.Editors
{
    internal class SyntaxErrorAdornmentGenerator : SyntaxEditorAdornmentGeneratorBase
    {
        private EditorDocumentView _documentView;
        /// <summary>
        /// Adornments placed by the previous pass; the next pass takes them from the front for
        /// reuse, and whatever is left afterwards is removed from the layer.
        /// </summary>
        private List<AdornmentInfo> _adornmentCache;

        private DispatcherTimer _layoutIdleTimer;
        private DocumentViewLayoutChangedEventArgs _lastLayoutChangedEventArgs;

        // we can't initialize adornments on startup so we need to track when they have been initialized
        private bool _adornmentsInitialized;

        internal SyntaxErrorAdornmentGenerator(DocumentViewBase documentView)
            : base(documentView, AdornmentLayerInfo.SyntaxError)
        {
            _documentView = (documentView as EditorDocumentView);
            _documentView.LayoutChanged += this._documentView_LayoutChanged;

            this.InitializeAdornments();
        }

        /// <summary>
        /// Refresh requests do nothing; squiggles are only redrawn through layout changes.
        /// </summary>
        protected internal override  void OnRefreshAdornments()
        {
           
        }

        protected internal override  void OnTextAreaInitialized()
        {
            base.OnTextAreaInitialized();

            this.InitializeAdornments();
        }

        protected internal override  void OnUnloaded()
        {
            this._documentView.LayoutChanged -= this._documentView_LayoutChanged;
            _documentView = null;

            // The timer is stopped so a pending tick cannot redraw after unload.
            this.LayoutIdleTimer.Stop();

            if (_adornmentsInitialized)
            {
                this.RemoveAdornmentsAndClearAdornmentCache();

                _adornmentsInitialized = false;
            }
        }

        private List<AdornmentInfo> AdornmentCache
        {
            get
            {
                if (_adornmentCache == null)
                    _adornmentCache = new List<AdornmentInfo>(10);

                return _adornmentCache;
            }
        }

        /// <summary>
        /// Created on demand; unlike the IME generator, this timer is kept and reused for every
        /// deferral.
        /// </summary>
        private DispatcherTimer LayoutIdleTimer
        {
            get
            {
                if (_layoutIdleTimer == null)
                {
                    _layoutIdleTimer = new DispatcherTimer();
                    _layoutIdleTimer.Interval = TimeSpan.FromMilliseconds(1000);
                    _layoutIdleTimer.Tick +=  this.OnLayoutIdleTimerTick;
                }

                return _layoutIdleTimer;
            }
        }

        /// <summary>
        /// Removes each cached adornment from the layer, then empties the cache; nothing happens
        /// when the cache was never filled.
        /// </summary>
        private void RemoveAdornmentsAndClearAdornmentCache()
        {
            if (_adornmentCache == null || _adornmentCache.Count < 1)
                return;

            foreach (AdornmentInfo adornment in this.AdornmentCache)
            {
                this.AdornmentLayer.RemoveAdornment(adornment);
            }
            _adornmentCache.Clear();
        }

        private void _documentView_LayoutChanged( object sender, DocumentViewLayoutChangedEventArgs e)
        {
            if (!_adornmentsInitialized)
                return;

            // With syntax errors turned off, any pending redraw is cancelled and every squiggle is
            // removed at once.
            if (!SyntaxEditor.ShouldDisplaySyntaxErrors)
            {
                if (this.LayoutIdleTimer.IsEnabled)
                {
                    this.LayoutIdleTimer.Stop();
                }

                this.RemoveAdornmentsAndClearAdornmentCache();

                return;
            }

            // Each change during a pending wait restarts the full 1000 ms, so the redraw happens
            // only after a second without layout changes.
            if (this.LayoutIdleTimer.IsEnabled)
            {
                this.LayoutIdleTimer.Stop();
                this.LayoutIdleTimer.Start();
                _lastLayoutChangedEventArgs = e;
            }
            else
            {
                
                
                _lastLayoutChangedEventArgs = e;
                LayoutIdleTimer.Start();
                // Squiggles are hidden while waiting so they are not shown at stale positions;
                // reused ones are made visible again in ProcessLayoutChanged.
                foreach (var child in this.AdornmentCache)
                {
                    if (child.Element.Visibility != Visibility.Hidden)
                        child.Element.Visibility = Visibility.Hidden;
                }
            }
        }

        private TextSpan GetNormalizedTextSpan(TextSpan textspan)
        {
            // For example, a zero-length span at offset 42 becomes offset 42, length 1, so it
            // still gets a one-character squiggle.
            if (textspan.Length > 0)
                return textspan;

            // if the span has no length then give it length of one
            return new TextSpan(textspan.Offset, 1);
        }

        private UIElement GetSquiggle(double length, double height = 5, double size = 2, Brush brush = null)
        {
            return new Squiggle(length, height, size, brush);
        }

        /// <summary>
        /// No element is created up front; the flag only records that the adornment layer exists,
        /// and squiggles are added per diagnostic later.
        /// </summary>
        private void InitializeAdornments()
        {
            if (_adornmentsInitialized || this.AdornmentLayer == null)
                return;

            _adornmentsInitialized = true;
        }

        private void OnLayoutIdleTimerTick( object sender, EventArgs e)
        {
            // Returning before Stop leaves the timer running, so while a parse is in progress the
            // redraw is retried every 1000 ms until the parse ends.
            if (DocumentView.Document.ParseInProgress) return;
            this.LayoutIdleTimer.Stop();

            if (!_adornmentsInitialized)
                return;

            if (this.DocumentView != null && this.DocumentView.Document != null)
            {
                this.ProcessLayoutChanged(_lastLayoutChangedEventArgs);
            }
        }

        private void ProcessLayoutChanged(DocumentViewLayoutChangedEventArgs e)
        {
            var documentView = DocumentView;

            TextDocument document = documentView.Document;
            DocumentTagAggregator<IDiagnosticTag> aggregator = document.CreateTagAggregator<IDiagnosticTag>();

            DocumentViewLineCollection viewLines = documentView.VisibleLines;

            if (viewLines.Count < 1)
                return;

            // loop through all of the tags for the text currently visible in the text area to create the squiggles
            SnapshotSpan rangeToGetTagsFor = new SnapshotSpan(document.CurrentSnapshot, new TextSpan(viewLines[0].SnapshotLineInfo.OverallOffset, viewLines.TotalLength));
            NormalizedSnapshotSpanCollection rangesToGetTagsFor = new NormalizedSnapshotSpanCollection(new List<SnapshotSpan> { rangeToGetTagsFor });

            // materialize into a list to avoid analyzing the document every time we loop through below
            List<ITagSpan<IDiagnosticTag>> diagnosticTags = new List<ITagSpan<IDiagnosticTag>>(100);
            // Tags are copied into a list once because each visible line walks the list again.
            foreach (ITagSpan<IDiagnosticTag> tagSpan in aggregator.GetTags(rangesToGetTagsFor))
            {
                diagnosticTags.Add(tagSpan);
            }

            // Collects every adornment used this pass, both reused and new, and becomes the cache
            // for the next pass.
            List<AdornmentInfo> updatedAdornmentCache = new List<AdornmentInfo>(10);
            int snapshotLength = document.CurrentSnapshot.Length;

            foreach (DocumentViewLine viewLine in viewLines)
            {
                // Each line scans the tag list from the start.
                int viewLineTagIndex = 0;
                SnapshotSpan lineSpan = new SnapshotSpan(viewLine.SnapshotLineInfo.Snapshot, viewLine.SnapshotLineInfo.OverallOffset, viewLine.SnapshotLineInfo.Length);
                double squiggleHeight = viewLine.DefaultAppearance.GetStringSize("W", true).Height;

                while (viewLineTagIndex < diagnosticTags.Count)
                {
                    ITagSpan<IDiagnosticTag> tagSpan = diagnosticTags[viewLineTagIndex];

                    // The loop breaks when a tag starts after the line end, or starts exactly at
                    // the line end unless that point is also the end of the document, so a tag at
                    // the very end still reaches the last line; later tags in the list are not
                    // examined for this line.
                    SnapshotSpan convertedSpan = tagSpan.Span.TranslateTo(lineSpan.Snapshot, SpanTrackingMode.EdgeInclusive);

                    //fail fast if the span comes after the last char of the line
                    if (convertedSpan.Start > lineSpan.End || (convertedSpan.Start == lineSpan.End && snapshotLength != convertedSpan.Start))
                        break;

                    // push past the tags that occur before the start of the line
                    if (convertedSpan.End < lineSpan.Start)
                    {
                        // The tag ends before this line starts, so the scan moves on to the next
                        // tag.
                        viewLineTagIndex++;
                        continue;
                    }

                    // The tag span is widened to one character if empty, then clipped to the part
                    // inside this view line.
                    TextSpan normalizedSquiggleSpan = GetNormalizedTextSpan(convertedSpan.TextSpan);

                    // get the intersection with the view line span to be the squiggle span
                    TextSpan squiggleSpanInView = viewLine.GetIntersectionWithTextSpan(normalizedSquiggleSpan);

                    // if the squiggle span doesn't intersect then there is nothing to squiggle in this line
                    if (squiggleSpanInView == TextSpan.Empty)
                    {
                        // The tag touches the line's range but shares no characters with it, so
                        // nothing is drawn.
                        viewLineTagIndex++;
                        continue;
                    }

                    // Pixel width of the clipped span in this line's layout becomes the squiggle
                    // length.
                    double squiggleLength = viewLine.GetPixelLengthOfTextSpan(squiggleSpanInView);

                    ClassificationType classificationType;
                    switch (tagSpan.Tag.Diagnostic.Severity)
                    {
                        case DiagnosticSeverity.Error:
                            classificationType = ClassificationType.DiagnosticError;
                            break;
                        case DiagnosticSeverity.Warning:
                            classificationType = ClassificationType.DiagnosticWarning;
                            break;
                        case DiagnosticSeverity.Information:
                            classificationType = ClassificationType.DiagnosticInformation;
                            break;
                        // Severities other than Warning and Information use the error color.
                        default:
                            classificationType = ClassificationType.DiagnosticError;
                            break;
                    }
                    AdornmentInfo currentAdornment;
                    // A cached adornment is reused by rebuilding its squiggle with the new length
                    // and color; otherwise a new squiggle is added to the layer. Both use height 5
                    // and size 2.5, and both go into the new cache.
                    if (this.AdornmentCache.Count > 0)
                    {

                        currentAdornment = this.AdornmentCache[0];
                        this.AdornmentCache.RemoveAt(0);

                        updatedAdornmentCache.Add(currentAdornment);

                        ((Squiggle)currentAdornment.Element).UpdateSquiggle(squiggleLength, 5, 2.5, this.SyntaxEditor.ClassificationAppearanceMapResolved.GetAppearance(classificationType).Foreground);
                    }
                    else
                    {
                        currentAdornment = this.AdornmentLayer.AddAdornment(
                            this.GetSquiggle(squiggleLength, 5, 2.5, this.SyntaxEditor.ClassificationAppearanceMapResolved.GetAppearance(classificationType).Foreground),
                        new Point(0, 0), null);

                        updatedAdornmentCache.Add(currentAdornment);
                    }

                    // Placed at the x of the span's first character within the line, 2 pixels
                    // above the line bottom.
                    currentAdornment.PixelLocation = new Point(viewLine.PointFromCharacterIndex(squiggleSpanInView.Start - (int)lineSpan.Start).X, viewLine.Bounds.Bottom - 2);

                    if (currentAdornment.Element.Visibility != Visibility.Visible)
                        currentAdornment.Element.Visibility = Visibility.Visible;

                    // The tooltip shows the diagnostic's string form.
                    ToolTipService.SetToolTip(currentAdornment.Element, tagSpan.Tag.Diagnostic.ToString());

                    viewLineTagIndex++;
                }
            }

            // remove the previously cached adornments that were not reused
            this.RemoveAdornmentsAndClearAdornmentCache();

            // Unused adornments from the old cache were removed just above, so the new cache holds
            // exactly the squiggles now shown.
            _adornmentCache = updatedAdornmentCache;
        }

        
    }
}
