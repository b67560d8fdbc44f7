/*
 * Draws an editor view's text selection as one filled Path of per-line rectangles on a selection
 * adornment layer. The constructor subscribes to layout, activation and selection-manager events
 * and tries to create a Canvas holding that Path. If no adornment layer exists yet, creation is
 * retried when the text area is initialized, and handlers do nothing until it succeeds. Selection
 * and layout changes rebuild the geometry from the visible lines and refresh the brush, which
 * depends on activation and focus. Unloading detaches the four handlers and removes the adornment.
 */
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;
using System.Windows.Shapes;


namespace Infragistics.Controls.Editors
{
    internal class SelectionAdornmentGenerator : SyntaxEditorAdornmentGeneratorBase
    {
        private Canvas _selectionPathCanvas;
        private Path _selectionPath;
        /// <summary>
        /// Handle returned by AddAdornment, kept so OnUnloaded can remove the canvas from the
        /// layer.
        /// </summary>
        private AdornmentInfo _selectionAdornmentInfo;

        private EditorDocumentView _documentView;
        private ViewSelectionManager _selectionManager;

        // we can't initialize adornments on startup so we need to track when they have been initialized
        private bool _adornmentsInitialized;

        /// <summary>
        /// Extra width added to a zero-width rectangle on a line holding only an end-of-stream or
        /// line-break token, so a selected empty line stays visible.
        /// </summary>
        private const double MIN_LINE_SELECTION_WIDTH = 6;

        internal SelectionAdornmentGenerator(EditorDocumentView documentView)
            : base(documentView, AdornmentLayerInfo.Selection)
        {
            // The event handlers below dereference both the view and its selection manager without
            // further checks.
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            CoreUtilities.ValidateNotNull(documentView.SelectionManager, "documentView.SelectionManager");

            _documentView = documentView;
            _selectionManager = documentView.SelectionManager;

            documentView.LayoutChanged += this._documentView_LayoutChanged;

            _documentView.Activated += this._documentView_ActivationChanged;
            _documentView.Deactivated += this._documentView_ActivationChanged;

            _selectionManager.PropertyChanged += this._selectionManager_PropertyChanged;

            // Does nothing while the adornment layer is still null; OnTextAreaInitialized calls it
            // again.
            this.InitializeAdornments();
        }

        protected internal override  void OnRefreshAdornments()
        {
            // An empty selection leaves the old geometry in place; the PropertyChanged handler has
            // already hidden the path.
            if (_selectionManager.SelectionStart != _selectionManager.SelectionEnd)
                this.UpdateSelectionPathGeometry();
        }

        protected internal override  void OnTextAreaInitialized()
        {
            base.OnTextAreaInitialized();

            this.InitializeAdornments();
        }

        protected internal override  void OnUnloaded()
        {
            _documentView.LayoutChanged -= this._documentView_LayoutChanged;
            _documentView.Activated -= this._documentView_ActivationChanged;
            _documentView.Deactivated -= this._documentView_ActivationChanged;
            // Cleared only after the handlers above are detached, since they read this field.
            _documentView = null;

            _selectionManager.PropertyChanged -= this._selectionManager_PropertyChanged;

            // The adornment exists only if InitializeAdornments got past its null-layer check.
            if (_adornmentsInitialized)
            {
                this.AdornmentLayer.RemoveAdornment(_selectionAdornmentInfo);
                _selectionAdornmentInfo = null;
                _selectionPathCanvas = null;

                _adornmentsInitialized = false;
            }
        }

        private void _documentView_ActivationChanged( object sender, EventArgs e)
        {
            // Events can arrive before the canvas and path have been created.
            if (!_adornmentsInitialized)
                return;

            this.UpdateSelectionPathColors();
        }

        

        private void _documentView_LayoutChanged( object sender, DocumentViewLayoutChangedEventArgs e)
        {
            if (!_adornmentsInitialized)
                return;

            // The visible lines may have moved, so both the brush and the rectangles are
            // recomputed.
            this.UpdateSelectionPathColors();
            this.UpdateSelectionPathGeometry();
        }

        private void InitializeAdornments()
        {
            // Returns early after a first success, and also while there is no layer, leaving the
            // flag false so a later call can still succeed.
            if (_adornmentsInitialized || this.AdornmentLayer == null)
                return;

            _selectionPathCanvas = new Canvas();

            _selectionPath = new Path();
            _selectionPathCanvas.Children.Add(_selectionPath);
            // The canvas sits at the layer origin, so the line points used for the rectangles need
            // no offset.
            _selectionAdornmentInfo = this.AdornmentLayer.AddAdornment(_selectionPathCanvas, new Point(0, 0), null);
            _adornmentsInitialized = true;
        }

        private void _selectionManager_PropertyChanged( object sender, PropertyChangedEventArgs e)
        {
            if (!_adornmentsInitialized)
                return;

            // Only SelectionStart and SelectionEnd changes are handled here.
            if (e.PropertyName == "SelectionEnd" || e.PropertyName == "SelectionStart")
            {
                // A collapsed selection only hides the path; its Data is rebuilt before the path
                // is shown again.
                if (_selectionManager.SelectionStart == _selectionManager.SelectionEnd)
                {
                    _selectionPath.Visibility = Visibility.Hidden;
                    return;
                }

                this.UpdateSelectionPathColors();
                this.UpdateSelectionPathGeometry();

                _selectionPath.Visibility = Visibility.Visible;
            }
        }

        private void UpdateSelectionPathGeometry()
        {

            var documentView = _documentView;
            DocumentViewLineCollection viewLines = documentView.VisibleLines;

            // With no visible lines the previous geometry is kept unchanged.
            if (viewLines.Count < 1)
                return;

            ViewSelectionManager selectionManager = _selectionManager;
            // These ends are treated as ordered by the range checks below: the start is clamped
            // with Math.Max and the end with Math.Min.
            TextLocation selectionStartLocation = selectionManager.SelectionStartNormalized.GetTextLocation();
            TextLocation selectionEndLocation = selectionManager.SelectionEndNormalized.GetTextLocation();

            if (selectionEndLocation.Line < viewLines[0].SnapshotLineInfo.LineIndex ||
                selectionStartLocation.Line > viewLines[viewLines.Count - 1].SnapshotLineInfo.LineIndex)
            {
                _selectionPath.Data = null;
                return;
            }

            int firstVisibleLineIndex = Math.Max(selectionStartLocation.Line, viewLines[0].SnapshotLineInfo.LineIndex);
            int firstLineSelectionStartCharIndex = firstVisibleLineIndex == selectionStartLocation.Line ? selectionStartLocation.Character : 0;
            int lastVisibleLineIndex = Math.Min(selectionEndLocation.Line, viewLines[viewLines.Count - 1].SnapshotLineInfo.LineIndex);
            int lastLineSelectionEndCharIndex = lastVisibleLineIndex == selectionEndLocation.Line ? selectionEndLocation.Character : int.MaxValue;

            GeometryGroup drawing = new GeometryGroup();

            for (int i = firstVisibleLineIndex; i <= lastVisibleLineIndex; i++)
            {
                DocumentViewLine viewLine = documentView.ViewLineFromLineIndex(i);

                // Line indexes in the range that have no view line get no rectangle.
                if (viewLine == null)
                    continue;

                // default selection goes from the beginning of the line
                Point selectionStartPoint;
                if (i == firstVisibleLineIndex)
                {
                    selectionStartPoint = viewLine.PointFromCharacterIndex(firstLineSelectionStartCharIndex);
                }
                else
                {
                    selectionStartPoint = viewLine.LineFirstCharacterPoint;
                }

                // default selection goes to the end of the line
                Point selectionEndPoint;
                if (i == lastVisibleLineIndex)
                {
                    selectionEndPoint = viewLine.PointFromCharacterIndex(lastLineSelectionEndCharIndex);
                }
                else
                {
                    selectionEndPoint = viewLine.LineEndPoint;
                }

                SnapshotLineInfo viewLineInfo = viewLine.SnapshotLineInfo;

                // Applies only to a line with a single token whose start and end points coincide
                // while the overall selection is not empty.
                if (viewLineInfo.TokenCount == 1)
                {
                    if (selectionStartPoint == selectionEndPoint && selectionManager.SelectionStart != selectionManager.SelectionEnd)
                    {
                        Token lineToken = viewLineInfo.GetTokenAtIndex(0, true);

                        // show a minimum selection width of MIN_LINE_SELECTION_WIDTH for empty lines (or when the selection includes the newline char)
                        if (lineToken.IsEndOfStream || lineToken.LexerToken.NewLineCharCount != 0)
                        {

                            selectionEndPoint = new Point(selectionEndPoint.X + MIN_LINE_SELECTION_WIDTH, selectionEndPoint.Y);

                        }
                    }
                }

                double horizontalLineOffset = documentView.HorizontalLineOffset;

                RectangleGeometry lineRect = new RectangleGeometry();

                // Each rectangle runs from the start point to the end point, dropped by the line's
                // height so it covers the full row.
                lineRect.Rect = new Rect(new Point(selectionStartPoint.X, selectionStartPoint.Y), new Point(selectionEndPoint.X, selectionEndPoint.Y + viewLine.Bounds.Height));
                drawing.Children.Add(lineRect);
            }

            // A new GeometryGroup replaces the old geometry on every rebuild.
            _selectionPath.Data = drawing;

        }



        private void UpdateSelectionPathColors()
        {
            EditorDocumentView documentView = _documentView;

            // The active brush is used only when the view is active and its presenter reports
            // resolved focus. Otherwise the inactive brush is used.
            if (documentView.IsActive && documentView.Presenter.HasFocusResolved)
                _selectionPath.Fill = this.SyntaxEditor.SelectionHighlightActiveBrush;
            else
                _selectionPath.Fill = this.SyntaxEditor.SelectionHighlightInactiveBrush;
        }
    }
}
