/*
 * Underlines the clauses of an active IME composition on one canvas placed in its own adornment
 * layer. The canvas is added once the adornment layer exists, either in the constructor or later
 * in OnTextAreaInitialized. Small layout changes redraw at once. Larger changes and refresh
 * requests wait for an idle timer, and the current underlines stay hidden until then.
 * ProcessLayoutChanged draws a Line or Squiggle under each clause on the line holding the first
 * clause. It reuses elements already on the canvas through two pools and rebuilds those pools
 * after every pass.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;


using System;


using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents;
using Infragistics.Windows.Ime;

namespace 
    Infragistics.Controls.Editors
{
    internal class ImeClauseAdornmentGenerator : SyntaxEditorAdornmentGeneratorBase
    {
        /// <summary>
        /// Subscribed to in the constructor and unsubscribed and cleared in OnUnloaded;
        /// ProcessLayoutChanged only draws when it is an EditorDocumentView.
        /// </summary>
        private DocumentViewBase _documentView;

        /// <summary>
        /// Handle returned by AddAdornment for the single canvas; OnUnloaded passes it back to
        /// RemoveAdornment.
        /// </summary>
        private AdornmentInfo _adornmentInfo;
        private Canvas _adornmentCanvas;
        /// <summary>
        /// Pools of the Line and Squiggle children currently on the canvas; at the start of each
        /// ProcessLayoutChanged pass every such child is in one of them, and elements taken out
        /// during the pass are the ones reused.
        /// </summary>
        private List<Line> _lineElementCache;
        private List<Squiggle> _squiggleElementCache;

        private DispatcherTimer _layoutIdleTimer;
        /// <summary>
        /// Arguments of the most recent deferred layout change, kept for the timer tick; null when
        /// the deferral came from OnRefreshAdornments.
        /// </summary>
        private DocumentViewLayoutChangedEventArgs _lastLayoutChangedEventArgs;

        // we can't initialize adornments on startup so we need to track when they have been initialized
        private bool _adornmentsInitialized;

        /// <summary>
        /// The canvas may not be addable yet if the adornment layer does not exist;
        /// OnTextAreaInitialized calls InitializeAdornments again in that case.
        /// </summary>
        public ImeClauseAdornmentGenerator(DocumentViewBase documentView)
            : base(documentView, new AdornmentLayerInfo("ImeClauseLayer", new  string[]{"Caret" }, ["TextForeground"]))
        {
            _documentView = documentView;
            _documentView.LayoutChanged += this.documentView_LayoutChanged;

            this.InitializeAdornments();
        }

        protected internal override  void OnRefreshAdornments()
        {
            // Null arguments skip the immediate path in the handler, so a refresh is always
            // deferred through the idle timer.
            documentView_LayoutChanged(null, null);
        }

        protected internal override  void OnTextAreaInitialized()
        {
            base.OnTextAreaInitialized();

            this.InitializeAdornments();
        }

        protected internal override  void OnUnloaded()
        {
            // Stopping the timer first keeps a pending tick from running after the view reference
            // below is cleared.
            this.LayoutIdleTimer.Stop();

            this._documentView.LayoutChanged -= documentView_LayoutChanged;
            this._documentView = null;

            // The canvas is removed only if it was actually added, and the flag is reset so later
            // layout events are ignored.
            if (_adornmentsInitialized)
            {
                this.AdornmentLayer.RemoveAdornment(_adornmentInfo);
                _adornmentsInitialized = false;
            }
        }

        /// <summary>
        /// Created on demand with a 600 ms interval. The tick handler drops the timer, so each new
        /// deferral starts from a fresh 600 ms timer even if the last one had been shortened to 100
        /// ms.
        /// </summary>
        private DispatcherTimer LayoutIdleTimer
        {
            get
            {
                if (_layoutIdleTimer == null)
                {
                    _layoutIdleTimer = new DispatcherTimer();
                    _layoutIdleTimer.Interval = TimeSpan.FromMilliseconds(600);
                    _layoutIdleTimer.Tick +=  this.OnLayoutIdleTimerTick;
                }

                return _layoutIdleTimer;
            }
        }

        /// <summary>
        /// Created on first use; 30 is only the initial capacity, and the pool grows as needed.
        /// </summary>
        private List<Line> LineElementCache
        {
            get
            {
                if (_lineElementCache == null)
                    _lineElementCache = new List<Line>(30);

                return _lineElementCache;
            }
        }

        private List<Squiggle> SquiggleElementCache
        {
            get
            {
                if (_squiggleElementCache == null)
                    _squiggleElementCache = new List<Squiggle>(30);

                return _squiggleElementCache;
            }
        }

        private void InitializeAdornments()
        {
            // Runs at most once; AdornmentLayer can still be null before the text area is
            // initialized.
            if (_adornmentsInitialized || this.AdornmentLayer == null)
                return;

            _adornmentCanvas = new Canvas();
            var textArea = _documentView.Presenter.TextArea;
            // Sized to the text area when one exists, otherwise 0 by 0.
            _adornmentCanvas.Width = textArea == null ? 0 : textArea.ActualWidth;
            _adornmentCanvas.Height = textArea == null ? 0 : textArea.ActualHeight;

            _adornmentInfo = this.AdornmentLayer.AddAdornment(_adornmentCanvas, new Point(0, 0), null);
            _adornmentsInitialized = true;
        }

        private void documentView_LayoutChanged( object sender, DocumentViewLayoutChangedEventArgs e)
        {
            if (!_adornmentsInitialized)
                return;

            // A change that comes with arguments and deletes fewer than five lines is drawn
            // immediately; for example, deleting 2 lines redraws now, while deleting 5 lines, or a
            // refresh with null arguments, is deferred.
            if (e != null && e.DeletedLines.Count() < 5)
            {
                this.ProcessLayoutChanged(e);
                return;
            }

            // A deferral is already pending. The timer is restarted with 100 ms, so the first
            // change waits 600 ms and each further change in the burst pushes the redraw 100 ms
            // past itself.
            if (this.LayoutIdleTimer.IsEnabled)
            {
                this.LayoutIdleTimer.Stop();
                this.LayoutIdleTimer.Interval = TimeSpan.FromMilliseconds(100);
                this.LayoutIdleTimer.Start();
                _lastLayoutChangedEventArgs = e;
            }
            else
            {


                _lastLayoutChangedEventArgs = e;
                LayoutIdleTimer.Start();
                // Current underlines are hidden while waiting so they are not shown at stale
                // positions; ProcessLayoutChanged makes the reused ones visible again.
                foreach (UIElement child in this._adornmentCanvas.Children)
                {
                    if (child.Visibility != Visibility.Hidden)
                        child.Visibility = Visibility.Hidden;
                }
            }
        }

        private Rect GetCharBounds(int charIndex, DocumentViewLine viewLine, SnapshotLineInfo snapshotLineInfo)
        {
            Rect result = new();

            Point start = viewLine.PointFromCharacterIndex(charIndex);

            result.X = start.X;
            result.Y = start.Y;

            Point end;
            if (charIndex == snapshotLineInfo.Length - 1)
            {
                end = new Point(viewLine.Bounds.Right, viewLine.Bounds.Bottom);
            }
            else
            {
                end = viewLine.PointFromCharacterIndex(charIndex + 1);

                // draw it to the left of the next char
                end.X -= 1;

                // The above code would draw the squiggle too high if the rest of the line contains characters which don't need to be drawn to as high of a height.
                // We need to always extend it to the bottom of the line.
                end.Y = viewLine.Bounds.Bottom;
            }

            result.Width = end.X - start.X + 1;
            result.Height = end.Y - start.Y + 1;

            return result;
        }


        /// <summary>
        /// Any style other than the four listed yields null, and the caller then adds nothing for
        /// that clause.
        /// </summary>
        private UIElement GetClauseAdornmentElement(double xOffset, double yOffset, double length, ImeClauseAdornmentStyle clauseAdornmentStyle, Brush stroke)
        {
            UIElement adornmentElement = null;

            switch (clauseAdornmentStyle)
            {
                case ImeClauseAdornmentStyle.DottedLine:
                case ImeClauseAdornmentStyle.SolidLine:
                case ImeClauseAdornmentStyle.SolidThickLine:
                    adornmentElement = this.GetClauseLineElement(xOffset, yOffset, length, clauseAdornmentStyle, stroke);
                    break;
                case ImeClauseAdornmentStyle.WavyLine:
                    adornmentElement = this.GetClauseSquiggleElement(xOffset, yOffset, length, stroke);
                    break;
            }
            
            return adornmentElement;
        }

        /// <summary>
        /// Takes the first pooled Line or creates one, then sets every geometry and stroke
        /// property, since a pooled line may still carry the style of a different clause.
        /// </summary>
        private UIElement GetClauseLineElement(double xOffset, double yOffset, double length, ImeClauseAdornmentStyle clauseAdornmentStyle, Brush stroke)
        {
            Line lineElement = null;

            if (this.LineElementCache.Count > 0)
            {
                lineElement = this.LineElementCache[0];
                this.LineElementCache.RemoveAt(0);
            }
            else
            {
                lineElement = new Line();
            }

            lineElement.X1 = xOffset;
            lineElement.X2 = xOffset + length;
            lineElement.Y1 = yOffset;
            lineElement.Y2 = yOffset;
            lineElement.Stroke = stroke;
            lineElement.StrokeThickness = 1;
            // Cleared so that a line that was dotted on a previous pass draws solid unless this
            // clause is dotted again.
            lineElement.StrokeDashArray = null;

            switch (clauseAdornmentStyle)
            {
                case ImeClauseAdornmentStyle.DottedLine:
                    lineElement.StrokeDashArray = new DoubleCollection(new double[] { 2, 2 });
                    break;
                case ImeClauseAdornmentStyle.SolidThickLine:
                    lineElement.StrokeThickness = 2;
                    break;
                case ImeClauseAdornmentStyle.SolidLine:
                    break;
            }

            return lineElement;
        }

        private UIElement GetClauseSquiggleElement(double xOffset, double yOffset, double length, Brush stroke)
        {
            Squiggle squiggleElement = null;

            if (this.SquiggleElementCache.Count > 0)
            {
                squiggleElement = this.SquiggleElementCache[0];
                this.SquiggleElementCache.RemoveAt(0);

                // A pooled squiggle is rebuilt with the new length and brush, using the same
                // height 5 and size 2 as a freshly created one.
                squiggleElement.UpdateSquiggle(length, 5, 2, stroke);
            }
            else
            {
                squiggleElement = new Squiggle(length, 5, 2, stroke);
            }

            // Unlike a Line, which carries its own coordinates, a Squiggle is placed with the
            // canvas attached properties.
            Canvas.SetLeft(squiggleElement, xOffset);
            Canvas.SetTop(squiggleElement, yOffset);

            return squiggleElement;
        }

        /// <summary>
        /// Stops the timer and discards it so that it fires once per deferral; the next access
        /// creates a new 600 ms timer.
        /// </summary>
        private void OnLayoutIdleTimerTick( object sender, EventArgs e)
        {
            this.LayoutIdleTimer.Stop();
            _layoutIdleTimer = null;

            if (this.DocumentView != null && this.DocumentView.Document != null)
            {
                this.ProcessLayoutChanged(_lastLayoutChangedEventArgs);
            }
        }

        private void ProcessLayoutChanged(DocumentViewLayoutChangedEventArgs e)
        {
            EditorDocumentView documentView = _documentView as EditorDocumentView;
            if (documentView == null)
            {
                return;
            }

            // Null means no composition is in progress, so every underline is removed and both
            // pools are emptied.
            ImeClauseInfo[] clauses = documentView.ImeEditorHelperState.CurrentCompositionClauses;
            if (clauses == null)
            {
                this.RemoveAdornmentsAndClearCache();
                return;
            }

            XamSyntaxEditor syntaxEditor = documentView.SyntaxEditor;
            DocumentViewLineCollection viewLines = documentView.VisibleLines;
            // All clause underlines use the foreground of the Identifier classification
            // appearance.
            Brush foreground = syntaxEditor.ClassificationAppearanceMapResolved.GetAppearance(ClassificationType.Identifier).Foreground;

            UIElementCollection canvasChildren = this._adornmentCanvas.Children;

            foreach (DocumentViewLine viewLine in viewLines)
            {

                // Only the visible line that contains the first clause's offset is drawn; clauses
                // whose offsets fall on other lines are skipped, and the break ends the search
                // after that line.
                if (viewLine.ContainsOffset(clauses[0].Offset))
                {

                    SnapshotLineInfo snapshotLineInfo = viewLine.SnapshotLineInfo;

                    // The underline sits 20% of the line height above the line bottom; for
                    // example, bounds with Bottom 40 and Height 20 give y = 36.
                    double yOffset = viewLine.Bounds.Bottom - (0.2 * viewLine.Bounds.Height);

                    foreach(ImeClauseInfo currentClause in clauses)
                    {
                        if (viewLine.ContainsOffset(currentClause.Offset))
                        {
                            // Document offsets become character indexes within the line. For
                            // example, a line starting at 100 with a clause at 104 of length 3
                            // spans indexes 4 to 7, and the width is the x distance between those
                            // two indexes.
                            int clauseStartCharIndex = currentClause.Offset - snapshotLineInfo.OverallOffset;
                            int clauseEndCharIndex = clauseStartCharIndex + currentClause.Length;
                            double xOffset = viewLine.GetXOffsetFromCharacterIndex(clauseStartCharIndex);
                            double length = viewLine.GetXOffsetFromCharacterIndex(clauseEndCharIndex) - xOffset;

                            UIElement clauseAdornment = this.GetClauseAdornmentElement(
                                xOffset, yOffset, length, currentClause.AdornmentStyle,
                                foreground);

                            // A pooled element is already a canvas child, so only new ones are
                            // added; all are made visible because a deferral may have hidden them.
                            if (clauseAdornment != null && !canvasChildren.Contains(clauseAdornment))
                                canvasChildren.Add(clauseAdornment);

                            if (clauseAdornment != null && clauseAdornment.Visibility != Visibility.Visible)
                                clauseAdornment.Visibility = Visibility.Visible;
                        }
                    }
                    
                    break;
                }
            }

            // remove elements that are not in use in the cache due to the length change
            foreach(UIElement cachedLine in this.LineElementCache)
            {
                // Anything still in a pool was not reused this pass, for example when the
                // composition got shorter, so it is taken off the canvas.
                if (canvasChildren.Contains(cachedLine))
                    canvasChildren.Remove(cachedLine);
            }

            foreach(UIElement cachedSquiggle in this.SquiggleElementCache)
            {
                if (canvasChildren.Contains(cachedSquiggle))
                    canvasChildren.Remove(cachedSquiggle);
            }

            // add previously created all elements back into the cache in case some adornments can reuse it
            this.LineElementCache.Clear();
            this.SquiggleElementCache.Clear();

            // The pools are refilled from every remaining child, so the next pass reuses exactly
            // the elements now on screen.
            foreach(UIElement currentChild in canvasChildren)
            {
                if (currentChild is Line)
                    LineElementCache.Add(currentChild as Line);
                else if (currentChild is Squiggle)
                    SquiggleElementCache.Add(currentChild as Squiggle);
            }

        }



        /// <summary>
        /// Called when no composition is active; it empties the canvas and both pools.
        /// </summary>
        private void RemoveAdornmentsAndClearCache()
        {
            if (this._adornmentCanvas.Children.Count > 0)
                this._adornmentCanvas.Children.Clear();

            this.LineElementCache.Clear();
            this.SquiggleElementCache.Clear();
        }
    }
}
