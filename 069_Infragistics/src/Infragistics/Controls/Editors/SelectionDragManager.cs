using System;
using System.Linq;
using System.Windows;
using Infragistics.Documents;
using Infragistics.Controls.Editors.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;

namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// Handles dragging of the selected text via mouse.
	/// </summary>
	internal class SelectionDragManager
	{
		/// <summary>
		/// Owns one drag session at a time; the view, selection manager and start caret fields are
		/// set only between StartDrag and CancelDrag or ProcessDrop, and are null otherwise.
		/// </summary>
		private XamSyntaxEditor _syntaxEditor;
		private ViewSelectionManager _activeViewSelectionManager;
		private EditorDocumentView _activeDocumentView;
		private SnapshotPoint _activeViewCaretPositionAtStartOfDrag;
		private bool _isDragInProgress;
		private DispatcherTimer _timer;
		private Point _lastDragOverPointInTextAreaCoordinates;
		private EditorDocumentView _lastDragOverDocumentView;
		private SyntaxEditorDataObject _dataObject;
		/// <summary>
		/// Set by the drop-target handlers while DoDragDrop is blocking in StartDrag, so StartDrag
		/// can tell afterwards whether this editor itself took the drop.
		/// </summary>
		private bool _dragOverReceived, _dropReceived;

		internal SelectionDragManager(XamSyntaxEditor syntaxEditor)
		{
			CoreUtilities.ValidateNotNull(syntaxEditor, "syntaxEditor");

			_syntaxEditor = syntaxEditor;
		}

		internal SyntaxEditorDataObject DataObject
		{
			get { return _dataObject; }
		}

		internal bool IsDragInProgress
		{
			get { return _isDragInProgress; }
			private set
			{
				_isDragInProgress = value;

				// Setting true dereferences _activeDocumentView without a null check, so StartDrag
				// must assign the view before raising the flag.
				if (value == true)
				{
					// A transparent background makes the foreground adornment layer hit-testable
					// over its whole area during the drag, so the drag events keep arriving
					// between glyphs.
					_activeDocumentView.Presenter.TextArea.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.TextForeground).Background = Brushes.Transparent;
				}
				else
				{
					// ProcessDrop clears the flag after its own drop handling, and the view may
					// already be null by then, hence the guard before restoring the default
					// background.
					if (_activeDocumentView != null)
					{
						_activeDocumentView.Presenter.TextArea.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.TextForeground).ClearValue(Panel.BackgroundProperty);
					}
				}
			}
		}

		/// <summary>
		/// Created lazily, so an editor that never starts an auto-scroll drag never allocates a
		/// timer; ticks every 100 ms while the pointer sits in an auto-scroll area.
		/// </summary>
		private DispatcherTimer Timer
		{
			get
			{
				if (_timer == null)
				{
					_timer = new DispatcherTimer();
					_timer.Interval = TimeSpan.FromMilliseconds(100);
					_timer.Tick += new EventHandler(OnTimerTick);
				}

				return _timer;
			}
		}

		/// <summary>
		/// Cancels the drag if one is in progress.
		/// </summary>
		internal void CancelDrag()
		{
			if (_isDragInProgress == true)
			{
				// Restore the caret and clear selection in the origination view, (this way if we
				// remove the selected text in response to the drop event, the undo history position
				// should also reflect the proper caret location).
				//
				_activeDocumentView.Caret.SetSnapshotPoint(_activeViewCaretPositionAtStartOfDrag, false);

				// Passing null clears the forced-visible state on every view, not only on the one
				// under the pointer.
				UpdateCaretVisibilityForSelectionDrag(null, false);

				// The backing field is written directly, so the adornment background set when the
				// drag started is not restored on this path.
				_isDragInProgress = false;
				_activeDocumentView = null;
				_activeViewSelectionManager = null;

				if (this.Timer.IsEnabled)
				{
					_timer.Stop();
				}
			}
		}

		/// <summary>
		/// Only Copy and Move are mapped; every other flag (Scroll, Link and so on) is dropped, so
		/// the result is None, Copy, Move or both.
		/// </summary>
		internal static SelectionDragDropEffects ConvertFromDragDropEffects(DragDropEffects dragDropEffects)
		{
			SelectionDragDropEffects selectionDragDropEffects = SelectionDragDropEffects.None;

			if (dragDropEffects.HasFlag(DragDropEffects.Copy)) selectionDragDropEffects |= SelectionDragDropEffects.Copy;
			if (dragDropEffects.HasFlag(DragDropEffects.Move)) selectionDragDropEffects |= SelectionDragDropEffects.Move;

			return selectionDragDropEffects;
		}

		internal static DragDropEffects ConvertToDragDropEffects(SelectionDragDropEffects selectionDragDropEffects)
		{
			DragDropEffects dragDropEffects = DragDropEffects.None;

			if (selectionDragDropEffects.HasFlag(SelectionDragDropEffects.Copy)) dragDropEffects |= DragDropEffects.Copy;
			if (selectionDragDropEffects.HasFlag(SelectionDragDropEffects.Move)) dragDropEffects |= DragDropEffects.Move;
			
			return dragDropEffects;
		}

		internal void OnDragEnter(Point pointInSyntaxEditorCoordinates, SelectionDragDropEffects effects, SyntaxEditorDataObject data)
		{
			ProcessDragEnter(pointInSyntaxEditorCoordinates, effects, data);
		}

		internal void OnDragLeave(Point pointInSyntaxEditorCoordinates, SelectionDragDropEffects effects, SyntaxEditorDataObject data)
		{
			ProcessDragLeave(pointInSyntaxEditorCoordinates, effects, data);
		}

		internal SelectionDragDropEffects OnDragOver(Point pointInSyntaxEditorCoordinates, SelectionDragDropEffects effects, SyntaxEditorDataObject data)
		{
			return ProcessDragOver(pointInSyntaxEditorCoordinates, effects, data);
		}

		internal SelectionDragDropEffects OnDrop(Point pointInSyntaxEditorCoordinates, SelectionDragDropEffects effects, SyntaxEditorDataObject data)
		{
			return ProcessDrop(pointInSyntaxEditorCoordinates, effects, data);
		}

		/// <summary>
		/// Performs a DoDragDrop on the current selection if one exists.
		/// </summary>
		internal bool StartDrag(SyntaxEditorDataObject dataObject)
		{
			// Re-entrancy guard: DoDragDrop runs a nested message loop, and a second StartDrag
			// during it would overwrite the session state.
			if (this.IsDragInProgress == true)
				return false;

			_activeDocumentView = _syntaxEditor.ActiveDocumentView;
			_activeViewSelectionManager = _activeDocumentView.SelectionManager;
			// Recorded before the empty-selection check, so a refused drag still leaves these
			// fields pointing at the active view.
			_activeViewCaretPositionAtStartOfDrag = _activeDocumentView.Caret.SnapshotPoint;

			// cannot drag if empty selection
			if (_activeViewSelectionManager.SelectionLength < 1)
				return false;

			// Must come after _activeDocumentView is set, because the setter reaches into that
			// view.
			this.IsDragInProgress = true;
			_dataObject = dataObject;
			_dragOverReceived = _dropReceived = false;

			// Blocks until the drag ends. The OnDragOver and OnDrop handlers of this or another
			// editor run inside this call, and a drop on this editor sets _dropReceived.
			DragDropEffects dragDropEffects = System.Windows.DragDrop.DoDragDrop(_syntaxEditor, new System.Windows.DataObject(DataFormats.Text, dataObject.GetData(SyntaxEditorDataFormats.Text)), DragDropEffects.Move | DragDropEffects.Copy);

			// No drop reached this manager, so the text went to some other target or the drag was
			// cancelled; only then does the source delete its own text for a Move.
			if (_dropReceived == false)
			{
				// Remove selected text if a Move operation occurred (as in Word)
				// This will be skipped if the user presses ESC key to terminate the drag.
				if (dragDropEffects.HasFlag(DragDropEffects.Move) && !_activeDocumentView.Document.IsReadOnly)
					_activeViewSelectionManager.SelectedText = "";

				CancelDrag();
			}

			
			return true;
		}

		/// <summary>
		/// Ctrl alone means Copy, anything else means Move, but only if the drag source allows that
		/// effect; otherwise None. For example, Ctrl with only Move allowed gives None.
		/// </summary>
		private SelectionDragDropEffects GetAllowedEffectResolved(SelectionDragDropEffects effectsAllowedByDragSource)
		{
			SelectionDragDropEffects resultEffect = SelectionDragDropEffects.None;

			if (PresentationUtilities.IsModifierPressed(ModifierKeys.Control, ModifierKeys.None))
				resultEffect = SelectionDragDropEffects.Copy;
			else
				resultEffect = SelectionDragDropEffects.Move;

			if ((resultEffect == SelectionDragDropEffects.Copy) && effectsAllowedByDragSource.HasFlag(SelectionDragDropEffects.Copy))
				return resultEffect;
			else if ((resultEffect == SelectionDragDropEffects.Move) && effectsAllowedByDragSource.HasFlag(SelectionDragDropEffects.Move))
				return resultEffect;

			return SelectionDragDropEffects.None;
		}

		/// <summary>
		/// Given a point on the screen converts it to a valid drop location.
		/// </summary>
		/// <param name="documentView">ref param reflects view for drop position</param>
		/// <param name="snapshotPoint">ref param reflects drop position</param>
		/// <param name="isOverTextArea">ref param that reflects whether the point was either over read-only region of a document view or over a valid drop location for the editor</param>
		/// <returns>Whether point is over valid drop location.</returns>
		private bool GetIsPointOverValidDropArea(Point pointInSyntaxEditorCoordinates, ref EditorDocumentView documentView, ref SnapshotPoint snapshotPoint, ref bool isOverTextArea)
		{
			// The ref outputs are left unchanged when no view contains the point, so a caller's
			// overDocView stays null in that case.
			isOverTextArea = false;

			// The first view whose text area contains the point wins, so overlapping views resolve
			// in the order of Views.
			foreach (DocumentViewBase viewBase in _syntaxEditor.Views)
			{
				EditorDocumentView docView = viewBase as EditorDocumentView;

				if (docView == null)
					continue;

				EditorDocumentViewTextArea textArea = docView.Presenter.TextArea;
				Point textAreaPoint = TransformSyntaxEditorPointToTextAreaPoint(pointInSyntaxEditorCoordinates, textArea);

				if (textArea.ContainsPoint(textAreaPoint))
				{
					isOverTextArea = true;
					documentView = docView;
					snapshotPoint = docView.SnapshotPointFromScreenPoint(textAreaPoint);

					if (!_syntaxEditor.AllowDrop)
						return false;

					if (documentView.Document.IsReadOnly)
						return false;

					// Dropping into the dragged selection of the source view is refused, which
					// keeps a move from landing inside its own text.
					if (docView.IsActive && IsDragInProgress && ViewSelectionManager.GetIsTextAreaPointInSelection(textAreaPoint, docView))
						return false;

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Buckets, e.g. 0.1 → 1 line, 0.3 → 3, 0.6 → 5, 0.9 → 7.
		/// </summary>
		private int GetLinesToScrollFromAutoScrollAreaPenetration(double penetrationPercentage)
		{
			// penetrationPercentage is a percentage (0 to 1) representing how far the user has dragged the mouse past the 
			// boundaries of the document view's text area auto-scroll region. We map this arbitrary percentage to a more 
			// intuitive line scroll amount.

			if (penetrationPercentage < 0.25)
				return 1;
			else if (penetrationPercentage < 0.5)
				return 3;
			else if (penetrationPercentage < 0.75)
				return 5;
			else
				return 7;
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			// We need to handle the auto-scroll scenario on tick. Here's the scenario:
			//
			//	- User drags mouse past an edge/border of the text area region (in an auto-scroll region as defined in the EditorDocumentViewPresenter)
			//	- View scrolls
			//	- As content scrolls you can surpass (or scroll) past the user's mouse
			//	
			//	How do we detect this? The only way we've determined up to the present moment, is that we need a DispatcherTimer which
			//	ticks and sees of the mouse is still inside an auto-scroll region.

			int linesToScroll = 1;

			EditorDocumentView docView = _lastDragOverDocumentView;
			EditorDocumentViewTextArea textArea = docView.Presenter.TextArea;

			double topAutoAreaPenetrationPct = textArea.GetTopAutoScrollAreaPenetrationPct(_lastDragOverPointInTextAreaCoordinates);
			double bottomAutoAreaPenetrationPct = textArea.GetBottomAutoScrollAreaPenetrationPct(_lastDragOverPointInTextAreaCoordinates);
			double leftAutoAreaPenetrationPct = textArea.GetLeftAutoScrollAreaPenetrationPct(_lastDragOverPointInTextAreaCoordinates);
			double rightAutoAreaPenetrationPct = textArea.GetRightAutoScrollAreaPenetrationPct(_lastDragOverPointInTextAreaCoordinates);

			// A value of -1 means the point is outside that auto-scroll area. Vertical and
			// horizontal scroll are each checked, so a corner scrolls both ways at once.
			if (topAutoAreaPenetrationPct != -1)
			{
				linesToScroll = GetLinesToScrollFromAutoScrollAreaPenetration(topAutoAreaPenetrationPct);
				docView.ScrollManager.ScrollLinesUp(linesToScroll);
			}
			else if (bottomAutoAreaPenetrationPct != -1)
			{
				linesToScroll = GetLinesToScrollFromAutoScrollAreaPenetration(bottomAutoAreaPenetrationPct);
				docView.ScrollManager.ScrollLinesDown(linesToScroll);
			}

			if (leftAutoAreaPenetrationPct != -1)
			{
				// Each step covers 40 % of the current offset scaled by penetration, so it slows
				// as it nears zero. For example, offset 200 at 0.5 penetration scrolls 40.
				docView.ScrollManager.ScrollLeft(docView.HorizontalLineOffset * leftAutoAreaPenetrationPct * 0.4);
			}
			else if (rightAutoAreaPenetrationPct != -1)
			{
				// Determine actual max horizontal width of content.
				double maxHorizontalWidthToScroll = docView.ViewLineFromVerticalOffset(_lastDragOverPointInTextAreaCoordinates.Y).LineWidth - textArea.ActualWidth;

				if (maxHorizontalWidthToScroll > 0 && docView.HorizontalLineOffset < maxHorizontalWidthToScroll)
				{
					docView.ScrollManager.ScrollRight((maxHorizontalWidthToScroll - docView.HorizontalLineOffset) * rightAutoAreaPenetrationPct * 0.4);
				}
			}
		}

		private void ProcessDragEnter(Point pointInSyntaxEditorCoordinates, SelectionDragDropEffects effects, SyntaxEditorDataObject data)
		{
			UpdateActiveViewCaretPosition(pointInSyntaxEditorCoordinates);
		}

		private void ProcessDragLeave(Point pointInSyntaxEditorCoordinates, SelectionDragDropEffects effects, SyntaxEditorDataObject data)
		{
			UpdateActiveViewCaretPosition(pointInSyntaxEditorCoordinates);
		}

		/// <summary>
		/// Iterates over all view presenters, and updates caret states as well as drag/drop effects.
		/// If mouse is over valid text area point when view presenter not active, will start displaying
		/// a caret.
		/// If view is active, only shows caret if over valid drop location.
		/// Inactive views with not valid points, hide the caret.
		/// </summary>
		private SelectionDragDropEffects ProcessDragOver(Point pointInSyntaxEditorCoordinates, SelectionDragDropEffects effects, SyntaxEditorDataObject data)
		{
			// Allow/disallow a drop if inside a valid region. Appropriate effects are set earlier (i.e. Move or Copy)
			// via the GiveFeedback event, and it can be overridden here if necessary.
			//
			SelectionDragDropEffects allowedEffectResolved = GetAllowedEffectResolved(effects);
			EditorDocumentView overDocView = null;
			SnapshotPoint overSnapshotPoint = new SnapshotPoint();
			EditorDocumentViewTextArea overTextArea;
			Point overPoint;
			bool isValidDropArea = false;
			bool isOverTextArea = false;

			// Records that DragOver arrived at all; ProcessDrop treats its absence as a drop it
			// cannot place.
			_dragOverReceived = true;

			isValidDropArea = GetIsPointOverValidDropArea(pointInSyntaxEditorCoordinates, ref overDocView, ref overSnapshotPoint, ref isOverTextArea);

			if (isValidDropArea || isOverTextArea)
			{
				// In order to show the user where the drop will occur (or show them they're over the same view as drag source),
				// update the caret and active view to the mouse position. This will update the view being displayed to the user
				// whether it be the same view (i.e. Presenter) or another.
				//
				if (isValidDropArea)
				{
					overDocView.Caret.SetSnapshotPoint(overSnapshotPoint, false);
					UpdateCaretVisibilityForSelectionDrag(overDocView, true);
				}
				else
				{
					UpdateCaretVisibilityForSelectionDrag(overDocView, false);
					UpdateActiveViewCaretPosition(pointInSyntaxEditorCoordinates);
					allowedEffectResolved = SelectionDragDropEffects.None;
				}

				// Store last values needed for auto-scroll on tick (since we don't have mouse position in the tick handler)
				_lastDragOverDocumentView = overDocView;
				overTextArea = overDocView.Presenter.TextArea;
				overPoint = TransformSyntaxEditorPointToTextAreaPoint(pointInSyntaxEditorCoordinates, overTextArea);

				_lastDragOverPointInTextAreaCoordinates = overPoint;

				if (overDocView.Presenter.TextArea.IsPointInAnyAutoScrollArea(_lastDragOverPointInTextAreaCoordinates) == true)
				{
					if (Timer.IsEnabled == false)
						Timer.Start();
				}
				else if (Timer.IsEnabled == true)
				{
					Timer.Stop();
				}

				return allowedEffectResolved;
			}
			else
			{
				// Restore visibility of caret, (if hidden) and show original position.
				UpdateCaretVisibilityForSelectionDrag(overDocView, false);
				UpdateActiveViewCaretPosition(pointInSyntaxEditorCoordinates);

				if (Timer.IsEnabled)
					Timer.Stop();

				return SelectionDragDropEffects.None;
			}
		}

		/// <summary>
		/// Process the dropping of text (using StartDrag) into the control.
		/// </summary>
		/// <returns>The effects actually used. (None if drop occurred in invalid location, etc)</returns>
		private SelectionDragDropEffects ProcessDrop(Point pointInSyntaxEditorCoordinates, SelectionDragDropEffects effects, SyntaxEditorDataObject data)
		{
			// Allow/disallow a drop if inside a valid region. Appropriate effects are set earlier (i.e. Move or Copy)
			// via the GiveFeedback event, and it can be overridden here if necessary.
			//
			SelectionDragDropEffects allowedEffectResolved = GetAllowedEffectResolved(effects);

			EditorDocumentView overDocView = null;
			SnapshotPoint overSnapshotPoint = new SnapshotPoint();
			TextDocument textDocument = _syntaxEditor.Document;
			bool isOverTextArea = false;

			_dropReceived = true;

			// Process the drop only if AllowDrop is true.
			if (_syntaxEditor.AllowDrop)
			{
				// This could happen if the StartDrag differs in the placement of the selected text. 
				// This is most common with read-only documents because the window that accepts the drag will not register DragOver events, and will only process the 
				// DragEnter and Drop events.
				if (this._dragOverReceived == false)
				{
					EditorDocumentView activeView = _activeDocumentView ?? _syntaxEditor.ActiveDocumentView;
					activeView.SelectionManager.CancelCurrentSelection(true);

					Point overPoint = TransformSyntaxEditorPointToTextAreaPoint(pointInSyntaxEditorCoordinates, activeView.Presenter.TextArea);
					activeView.Caret.SetSnapshotPoint(activeView.TextLocationFromScreenPoint(overPoint), true);
					allowedEffectResolved = SelectionDragDropEffects.None;
				}
				else
				{
					if (this.Timer.IsEnabled)
						this.Timer.Stop();

					// Check to see whether the point is over a valid drop area.
					if (GetIsPointOverValidDropArea(pointInSyntaxEditorCoordinates, ref overDocView, ref overSnapshotPoint, ref isOverTextArea))
					{
						// The fourth argument is true when the drag came from outside this
						// manager; the fifth is true for a move.
						SelectionDroppingEventArgs args = new SelectionDroppingEventArgs(overDocView, data, overSnapshotPoint, this.IsDragInProgress == false, allowedEffectResolved == SelectionDragDropEffects.Move);
						_syntaxEditor.RaiseSelectionDropping(args);

						if (args.Cancel == false)
						{
							// The source text is removed before inserting, so overSnapshotPoint
							// must then be translated to the new snapshot; the caller's StartDrag
							// skips its own deletion because _dropReceived is set.
							if (allowedEffectResolved == SelectionDragDropEffects.Move && _isDragInProgress)
								_activeDocumentView.SelectionManager.SelectedText = "";

							SnapshotPoint overInsertPoint = overSnapshotPoint.TranslateTo(textDocument.CurrentSnapshot);

							string textToInset = data.GetData(SyntaxEditorDataFormats.Text) as string;

							SyntaxEditorUtilities.InsertTextHelper(overDocView, textDocument, overInsertPoint, textToInset, overInsertPoint.Position);

							// Check to see whether the drop view is differnet from the original view (if there was one). If so make it active.
							if (overDocView != this._activeDocumentView)
							{
								if (this._activeDocumentView != null)
									this._activeDocumentView.SelectionManager.CancelCurrentSelection(true);

								_syntaxEditor.ActiveDocumentView = overDocView;
							}

							// Set selection immediately after text was just added on drop location.
							//
							overInsertPoint = overInsertPoint.TranslateTo(textDocument.CurrentSnapshot, PointTrackingMode.PositionOnPlusLengthOn);
							overDocView.SelectionManager.SelectionStart = overInsertPoint;
							overDocView.SelectionManager.SelectionEnd = new SnapshotPoint(overInsertPoint.Snapshot, overInsertPoint.Position + textToInset.Length);
						}
						else
						{
							allowedEffectResolved = SelectionDragDropEffects.None;
						}
					}
				}
			}

			// Goes through the property so the adornment background is restored while
			// _activeDocumentView is still set.
			this.IsDragInProgress = false;
			this._activeDocumentView = null;
			this._activeViewSelectionManager = null;

			UpdateCaretVisibilityForSelectionDrag(null, false);

			return allowedEffectResolved;
		}

		private Point TransformSyntaxEditorPointToTextAreaPoint(Point pointInSyntaxEditorCoordinates, EditorDocumentViewTextArea textArea)
		{
			return _syntaxEditor.TransformToVisual(textArea).Transform(pointInSyntaxEditorCoordinates);
		}

		/// <summary>
		/// Updates the caret position for the only view that contains it (and has an active view), while a drag is
		/// in operation.
		/// </summary>
		private void UpdateActiveViewCaretPosition(Point currentMousePointInSyntaxEditorCoordinates)
		{
			// During an external drag there is no source view, and _activeDocumentView is null.
			if (IsDragInProgress == false)
				return;

			EditorDocumentViewTextArea activeTextArea = _activeDocumentView.Presenter.TextArea;

			Point pointInActiveDocViewTextAreaCoords = TransformSyntaxEditorPointToTextAreaPoint(currentMousePointInSyntaxEditorCoordinates, activeTextArea);

			// Restore caret if not over text area. Update caret to where it was prior to drag start in case
			// the mouse is over selected text.
			if (activeTextArea.ContainsPoint(pointInActiveDocViewTextAreaCoords) == false ||
				ViewSelectionManager.GetIsTextAreaPointInSelection(pointInActiveDocViewTextAreaCoords, _activeDocumentView) == true)
			{
				_activeDocumentView.Caret.SetSnapshotPoint(_activeViewCaretPositionAtStartOfDrag, false);
			}
		}

		/// <summary>
		/// Iterates through each view in the _syntaxEditor.Views collection to determine
		/// which views needs to assert the caret is visible during a drag/drop.
		/// </summary>
		/// <param name="targetDocumentView">The DocumentView whose context is relevant to the currently happening drag.</param>
		/// <param name="forceVisible">Whether to force the caret visible on the view identified by parameter 1.</param>
		private void UpdateCaretVisibilityForSelectionDrag(EditorDocumentView targetDocumentView, bool forceVisible)
		{
			foreach (DocumentViewBase viewBase in _syntaxEditor.Views)
			{
				EditorDocumentView documentView = viewBase as EditorDocumentView;

				if (documentView == null)
					continue;

				// A null target applies forceVisible to all views; otherwise only the target gets
				// it and all other views are cleared.
				if (targetDocumentView == null || documentView == targetDocumentView)
				{	
					documentView.Caret.IsRequiredToBeVisibleForSelectionDrag = forceVisible;
				}
				else
				{	
					documentView.Caret.IsRequiredToBeVisibleForSelectionDrag = false;
				}

				documentView.Caret.UpdateVisibility();
			}
		}

		private enum SelectionDragCursor
		{
			NoDrop = 0,
			Copy,
			Move
		}
	}
}
