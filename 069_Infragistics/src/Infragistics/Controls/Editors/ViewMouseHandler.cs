/*
 * Translates mouse input on an editor view into caret moves, selection changes, selection dragging
 * and scrolling. A left button down records the press point in text-area coordinates and either
 * changes the selection at once or, when it lands inside a selection that may be dragged, only
 * marks a drag as pending. The next move then either starts the drag, once the pointer leaves a
 * small square around the press point, or keeps waiting. A button up while the drag is still
 * pending treats the press as an ordinary click. Wheel deltas are turned into line counts by a
 * nested helper that ranks each delta's magnitude among the magnitudes seen so far.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Infragistics.Controls.Editors.Primitives;

using Infragistics.Documents;
using Infragistics.Documents.Parsing;

namespace Infragistics.Controls.Editors
{
    internal class ViewMouseHandler
    {
        #region Private Members

        private MouseWheelHelper _mouseWheelHelper;
        /// <summary>
        /// Press point of the last left button down, relative to the text area; for a press in the
        /// line number margin its X is forced to 0. The move threshold test and the deferred click
        /// on button up both read it.
        /// </summary>
        private Point _mouseDownPointInTextAreaCoordinates;
        private bool _mouseDownOriginatedInLineNumberMargin;
        /// <summary>
        /// Set only by a left button down inside a non-empty selection while dragging is allowed;
        /// cleared when the pointer leaves the threshold square or when the button is released.
        /// </summary>
        private bool _selectionDragPending;

        /// <summary>
        /// Half the side of the square that a move must leave before a drag starts, e.g. a press at
        /// (10,10) gives a 4x4 square from (8,8) to (12,12).
        /// </summary>
        private const double SELECTION_DRAG_THRESHOLD = 2;

        #endregion //Private Members

        #region Constructor
        /// <summary>
        /// Both the view and its editor are validated before anything is stored, so the handler
        /// never holds a view without an editor.
        /// </summary>
        internal ViewMouseHandler(EditorDocumentView documentView)
        {
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            CoreUtilities.ValidateNotNull(documentView.SyntaxEditor, "documentView.SyntaxEditor");

            this.DocumentView = documentView;
            this.SyntaxEditor = documentView.SyntaxEditor;

            _mouseWheelHelper = new MouseWheelHelper();
        }
        #endregion //Constructor

        #region Properties

        #region Private Properties

		private EditorDocumentView DocumentView { get; set; }
        private XamSyntaxEditor SyntaxEditor { get; set; }

        #endregion //Private Properties

        #endregion //Properties

        #region Methods

        #region Internal Methods

        /// <summary>
        /// Selects the word or token at the caret's current text location rather than converting
        /// the click point, and does so only when the click lies inside the text area.
        /// </summary>
        internal void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            if (this.SyntaxEditor == null || this.SyntaxEditor.Document == null)
                return;

            var documentView = this.DocumentView;
            var currentSnapshot = this.SyntaxEditor.Document.CurrentSnapshot;
            var textArea = documentView.Presenter.TextArea;

            var mouseDownPoint = e.GetPosition(textArea);

            if (textArea.ContainsPoint(mouseDownPoint))
            {
                this.SelectWordOrTokenAtTextLocation(currentSnapshot, documentView.Caret.TextLocation);
            }
        }

        internal void OnMouseEnter(MouseEventArgs e)
        {
        }

        internal void OnMouseLeave(MouseEventArgs e)
        {
        }

        /// <summary>
        /// The branches below are tried in order: Shift click, Ctrl click outside the selection,
        /// the combined modifier case, and finally the plain click, which may defer itself as a
        /// pending drag. None of the first three runs for a margin press or while a drag is in
        /// progress.
        /// </summary>
        internal void OnMouseLeftButtonDown(MouseButtonEventArgs e, bool mouseDownOriginatedInLineNumberMargin)
        {
            var documentView = this.DocumentView;
            var textArea = documentView.Presenter.TextArea;
            var syntaxEditor = this.SyntaxEditor;
            var dragManager = syntaxEditor.SelectionDragManager;
            _mouseDownPointInTextAreaCoordinates = e.GetPosition(textArea);
            _mouseDownOriginatedInLineNumberMargin = mouseDownOriginatedInLineNumberMargin;
            
            if ( mouseDownOriginatedInLineNumberMargin )
            {
                // Simulate a Home key press when clicking in the line number margin.
                _mouseDownPointInTextAreaCoordinates = new Point(0, _mouseDownPointInTextAreaCoordinates.Y);
                // For a margin press the caret goes to the start of the view line under the
                // pointer and that whole line is selected; if no view line is found there, nothing
                // changes here.
                var relevantViewLine = documentView.ViewLineFromVerticalOffset(_mouseDownPointInTextAreaCoordinates.Y);

                if ( relevantViewLine != null )
                {
                    documentView.Caret.SetSnapshotPoint(SnapshotPoint.FromTextLocation(relevantViewLine.LineStartTextLocation, documentView.CurrentSnapshot), true);
                    documentView.SelectionManager.SelectLine();
                }
            }

            if ( textArea.ContainsPoint(_mouseDownPointInTextAreaCoordinates) )
            {
                // Shift+left click selects to the snapshot point instead of the text location
                // so that the behavior is consistent in word wrap mode.
                if (!mouseDownOriginatedInLineNumberMargin &&
                    !dragManager.IsDragInProgress &&
                    PresentationUtilities.IsModifierPressed(ModifierKeys.Shift) &&
                    !PresentationUtilities.IsModifierPressed(ModifierKeys.Control))
                {
                    // Only the selection end and the caret move, so the existing selection start
                    // is kept as the anchor.
                    var snapshotPoint = documentView.SnapshotPointFromScreenPoint(_mouseDownPointInTextAreaCoordinates);
                    documentView.SelectionManager.SelectionEnd = snapshotPoint;
                    documentView.Caret.SetSnapshotPoint(snapshotPoint, false);
                }
                else if (!mouseDownOriginatedInLineNumberMargin 
                        && !dragManager.IsDragInProgress
                        // A ctrl+mouse down inside the selection is left to selection dragging.
                        && !ViewSelectionManager.GetIsTextAreaPointInSelection(_mouseDownPointInTextAreaCoordinates, documentView)
                        && PresentationUtilities.IsModifierPressed(ModifierKeys.Control)
                        && !PresentationUtilities.IsModifierPressed(ModifierKeys.Shift))
                {
                    // Selects the whole word or token under the pointer; a newline-only token
                    // produces no change.
                    var tl = documentView.TextLocationFromScreenPoint(_mouseDownPointInTextAreaCoordinates);

                    this.SelectWordOrTokenAtTextLocation(documentView.CurrentSnapshot, tl);
                }
                else if (!mouseDownOriginatedInLineNumberMargin 
                        && !dragManager.IsDragInProgress
                        && PresentationUtilities.IsModifierPressed(ModifierKeys.Shift | ModifierKeys.Control))
                {
                    // Extends the selection to whole words at both ends: with the start in "foo"
                    // and the pointer in a later "bar", the selection runs from the start of "foo"
                    // to the end of "bar"; with the pointer before the start, it runs from the
                    // start of the pointer's word to the end of the start's word.
                    var startTextLoc = documentView.SelectionManager.SelectionStart.GetTextLocation();
                    var endTextLoc = documentView.TextLocationFromScreenPoint(_mouseDownPointInTextAreaCoordinates);

                    // Get the span of word or token in which the selection start point and current mouse location reside.
                    var selectedSpan = GetSpanOfWordOrTokenAtLocation(documentView.CurrentSnapshot, startTextLoc, allowNewline: false);
                    var mouseSpan = GetSpanOfWordOrTokenAtLocation(documentView.CurrentSnapshot, endTextLoc, allowNewline: false);

                    // If either location sits on a newline-only token, its span is Empty and the
                    // selection is left unchanged.
                    if (selectedSpan != TextSpan.Empty && mouseSpan != TextSpan.Empty )
                    {
                        // If end is after start, then start selection orig start and end mouse.  Otherwise, use mouse start and orig end.
                        if (SyntaxEditorUtilities.IsFirstTextLocationAfterSecondTextLocation(documentView.CurrentSnapshot, endTextLoc, startTextLoc))
                        {
                            documentView.SelectionManager.SelectionStart = new SnapshotPoint(documentView.CurrentSnapshot, selectedSpan.Start);
                            documentView.SelectionManager.SelectionEnd = new SnapshotPoint(documentView.CurrentSnapshot, mouseSpan.End);
                        }
                        else
                        {
                            documentView.SelectionManager.SelectionStart = new SnapshotPoint(documentView.CurrentSnapshot, mouseSpan.Start);
                            documentView.SelectionManager.SelectionEnd = new SnapshotPoint(documentView.CurrentSnapshot, selectedSpan.End);
                        }
                    }
                }
                else
                {
                    // A mouse down inside an existing selection may start a selection drag
                    // once the mouse has moved beyond the drag threshold.
                    if (!mouseDownOriginatedInLineNumberMargin
                        && !dragManager.IsDragInProgress
                        && documentView.SelectionManager.SelectionLength > 0
                        && syntaxEditor.AllowDrag
                        && ViewSelectionManager.GetIsTextAreaPointInSelection(_mouseDownPointInTextAreaCoordinates, documentView))
                    {
                        // Returning here skips caret and selection updates, so the existing
                        // selection survives until the move or button up handler decides between a
                        // drag and a click.
                        _selectionDragPending = true;
                        return;
                    }

                    // Only update the caret position if the mouse down did not originate in the line number margin.
                    // The caret is updated above for the line number margin.
                    if (!mouseDownOriginatedInLineNumberMargin) 
                        documentView.Caret.ProcessMouseLeftButtonDownInView(documentView, e);

                    // The selection manager still sees margin presses, with the flag telling it
                    // the caret was already placed above.
                    documentView.SelectionManager.OnMouseLeftButtonDown(e, mouseDownOriginatedInLineNumberMargin);
                }
            }
        }

        /// <summary>
        /// When a pending drag never started, the press is replayed as a normal click at the stored
        /// press point.
        /// </summary>
        internal void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            var documentView = this.DocumentView;

            if (_selectionDragPending)
            {
                // Cleared first so that the next move is not treated as part of this press.
                _selectionDragPending = false;

                // re-sync the caret position with the point where the mouse was first pressed
                documentView.Caret.ProcessMouseLeftButtonDownInView(documentView, e);

                documentView.SelectionManager.ProcessMouseDownPoint(_mouseDownPointInTextAreaCoordinates);
                return;
            }

            // Without a pending drag, the button up is passed to the selection manager, the same
            // way as in the other handlers.
            documentView.SelectionManager.OnMouseLeftButtonUp(e);
        }

        internal void OnMouseMove(MouseEventArgs e)
        {
            var dragManager = this.SyntaxEditor.SelectionDragManager;
            var documentView = this.DocumentView;
            var textArea = documentView.Presenter.TextArea;

            var mouseLocation = e.GetPosition(textArea);

            XamSyntaxEditor syntaxEditor = this.SyntaxEditor;

            if (_selectionDragPending)
            {
                // The square is centred on the press point and measured in text-area coordinates,
                // the same space as the pointer location.
                var threshold = new Rect(_mouseDownPointInTextAreaCoordinates.X - SELECTION_DRAG_THRESHOLD, _mouseDownPointInTextAreaCoordinates.Y - SELECTION_DRAG_THRESHOLD, SELECTION_DRAG_THRESHOLD * 2, SELECTION_DRAG_THRESHOLD * 2);
                if (threshold.Contains(mouseLocation))
                {
                    return;
                }

                // Cleared before the event is raised, so each press raises the dragging event at
                // most once, whether or not the drag is cancelled.
                _selectionDragPending = false;

                // raise the SelectionDragging event to give the caller a final chance to cancel the drag
                SyntaxEditorDataObject data = new SyntaxEditorDataObject(documentView.SelectionManager.SelectedText, SyntaxEditorDataFormats.Text);
                SelectionDraggingEventArgs selectionDraggingEventArgs = new SelectionDraggingEventArgs(documentView, data);
                // A handler can set Cancel; the move then falls through to the normal cursor and
                // selection handling below.
                syntaxEditor.RaiseSelectionDragging(selectionDraggingEventArgs);

                // cancel the drag if the caller did
                if (!selectionDraggingEventArgs.Cancel)
                {
                    // start the drag and return
                    dragManager.StartDrag(data);
                    return;
                }
            }

            // A drag still in progress handles its own moves, so the cursor and selection
            // updates below are skipped while it is active.
            if (dragManager.IsDragInProgress)
            {
                return;
            }

            // Over a non-empty selection the cursor becomes an arrow to show that the text can be
            // dragged; elsewhere it becomes an I-beam. Each assignment is skipped when the cursor
            // already matches.
            if (syntaxEditor.AllowDrag && !dragManager.IsDragInProgress)
            {
                // Handle the case where the mouse is over the selection when dragging is allowed
                if (documentView.SelectionManager.SelectionLength > 0 && ViewSelectionManager.GetIsTextAreaPointInSelection(mouseLocation, documentView))
                {
                    if (textArea.Cursor != Cursors.Arrow)
                    {
                        textArea.Cursor = Cursors.Arrow;
                    }
                    // if no selection or mouse not in selection, show IBeam and allow selection
                }
                else
                    if (textArea.Cursor != Cursors.IBeam)
                {
                    textArea.Cursor = Cursors.IBeam; 
                }
            }

            // Every move that is not consumed by a drag reaches the selection manager, which
            // extends the selection while the button is held.
            documentView.SelectionManager.OnMouseMove(e);
        }

        /// <summary>
        /// The sign of the delta picks the direction (negative scrolls down), and the magnitude's
        /// rank from the helper gives the number of lines.
        /// </summary>
        internal void OnMouseWheel(MouseWheelEventArgs e)
        {
            int linesToScroll = _mouseWheelHelper.GetLinesToScrollForDelta(e.Delta);

            if (e.Delta < 0)
            {
                DocumentView.ScrollManager.ScrollLinesDown(linesToScroll);
            }
            else
            {
                DocumentView.ScrollManager.ScrollLinesUp(linesToScroll);
            }
        }
        #endregion //Internal Methods 

        #region Private Methods
        /// <summary>
        /// With allowNewline false, a location whose token holds only newline characters yields
        /// TextSpan.Empty; otherwise the span comes straight from the shared utility.
        /// </summary>
        private TextSpan GetSpanOfWordOrTokenAtLocation(TextDocumentSnapshot snapshot, TextLocation location, bool allowNewline)
        {
            if (allowNewline == false)
            {
                var token = SyntaxEditorUtilities.GetTokenAtLocation(snapshot, location);

                if (token != null && SyntaxEditorUtilities.ContainsOnlyNewLineChars((Token)token))
                {
                    return TextSpan.Empty;
                }
            }

            return SyntaxEditorUtilities.GetSpanOfWordOrTokenAtLocation(snapshot, location);
        }

        /// <summary>
        /// After selecting the span, the caret's current character position is stored as the
        /// preferred position; an Empty span changes nothing.
        /// </summary>
        private void SelectWordOrTokenAtTextLocation(TextDocumentSnapshot snapshot, TextLocation location)
        {
            var span = this.GetSpanOfWordOrTokenAtLocation(snapshot, location, allowNewline: false);

            if (span != TextSpan.Empty)
            {
                this.DocumentView.SelectionManager.SelectionStart = new SnapshotPoint(snapshot, span.Start);
                this.DocumentView.SelectionManager.SelectionEnd = new SnapshotPoint(snapshot, span.End);

                this.DocumentView.Caret.PreferredCharacterPosition = this.DocumentView.Caret.TextLocation.Character;
            }
        }
		#endregion //Private Methods

		#endregion //Methods

		#region Nested Classes

		#region MouseWheelHelper

		/// <summary>
		/// Keeps per-view wheel history, so the same delta can map to a different line count once
		/// other deltas have been seen.
		/// </summary>
		private class MouseWheelHelper
		{
			/// <summary>
			/// Smallest and largest magnitudes seen so far; both are set by the first call.
			/// </summary>
			int? _mouseWheelDeltaMinimum;
			int? _mouseWheelDeltaMaximum;
			/// <summary>
			/// Distinct absolute deltas, kept sorted in ascending order.
			/// </summary>
			List<int> _mouseWheelDeltasSeen;


			internal MouseWheelHelper()
			{
				_mouseWheelDeltasSeen = new List<int>();
			}

			/// <summary>
			/// Returns the 1-based rank of |delta| among the magnitudes seen so far. For example,
			/// 120 first gives [120] and 1, then 240 gives [120,240] and 2, then 60 gives
			/// [60,120,240] and 1, after which 120 gives 2.
			/// </summary>
			internal int GetLinesToScrollForDelta(int delta)
			{
				var noComponent_delta = Math.Abs(delta);

				if (_mouseWheelDeltasSeen.Contains(noComponent_delta) == false)
				{
					_mouseWheelDeltasSeen.Add(noComponent_delta);

					// Sorting after each insert keeps the ranks ascending; it runs only when a new
					// magnitude is added.
					_mouseWheelDeltasSeen.Sort();
				}

				if (_mouseWheelDeltaMinimum == null)
				{
					_mouseWheelDeltaMinimum = _mouseWheelDeltaMaximum = noComponent_delta;
				}
				else
				{
					if (noComponent_delta < _mouseWheelDeltaMinimum)
						_mouseWheelDeltaMinimum = noComponent_delta;
					if (noComponent_delta > _mouseWheelDeltaMaximum)
						_mouseWheelDeltaMaximum = noComponent_delta;
				}

				// The magnitude is always present in the list at this point, so the index is never
				// -1 and the result is at least 1.
				var index = _mouseWheelDeltasSeen.IndexOf(noComponent_delta);

				return index + 1;
			}
		}

		#endregion //MouseWheelHelper

		#endregion //Nested Classes
	}
}
