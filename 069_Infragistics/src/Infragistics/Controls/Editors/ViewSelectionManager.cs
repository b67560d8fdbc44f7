using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;
using Infragistics.Undo;
using Infragistics.Windows;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;


namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// Manages the selection state of a DocumentView.
	/// </summary>
	public class ViewSelectionManager : INotifyPropertyChanged
	{
		#region Member Variables

		private bool _isMouseSelectionInProgress;
		private bool _mouseIsDown;
		private bool _mouseDownOriginatedInLineNumberMargin;
		private Point _mouseDownPointInTextAreaCoordinates;
		private SnapshotPoint _selectionStart;
		private SnapshotPoint _selectionStartNormalized;
		private SnapshotPoint _selectionEnd;
		private SnapshotPoint _selectionEndNormalized;
		private bool _isNormalized;

		private bool _bypassCaretPositionUpdates;

		private bool _preserveSelectionOnSelectedTextSet;
		private bool _suppressPropertyChangedNotifications;
		private bool _suppressSelectionChangedEvents;

		private DispatcherTimer _timer;
		private Point _lastMouseMovePointInTextAreaCoordinates;

		private SnapshotPoint _lastEventSnapshotPoint;
		private SnapshotPoint _lastEventSelectionStart;

		#endregion Member Variables

		#region Constructor

		internal ViewSelectionManager(EditorDocumentView documentView)
		{
			CoreUtilities.ValidateNotNull(documentView, "documentView");
			CoreUtilities.ValidateNotNull(documentView.SyntaxEditor, "documentView.SyntaxEditor");


			this.DocumentView = documentView;
			this.SyntaxEditor = documentView.SyntaxEditor;
			this._selectionStart = documentView.Caret.SnapshotPoint;
			this._selectionEnd = this._selectionStart;
			this.UpdateNormalizedLocations();
		}

		#endregion Constructor

		#region Properties

		#region Public Properties

		/// <summary>
		/// Property that gets / sets the selected text. 
		/// </summary>
		public string SelectedText
		{
			get
			{
				return SyntaxEditorUtilities.GetTextBetweenSnapshotPoints(this.DocumentView.CurrentSnapshot, this.SelectionStartNormalized, this.SelectionEndNormalized);
			}
			set
			{
				TextDocument document = this.SyntaxEditor.Document;
				// The selection undo unit and the replace share one transaction, so undo restores
				// the text and the prior selection together.
				document.UndoManager.StartTransaction(null, null);
				// The unit records both raw endpoints and the direction flag so that undo can
				// restore which side the caret was on.
				document.UndoManager.AddChange(new SelectionUndoUnit(document, this.DocumentView, this.SelectionStart.GetTextLocation(), this.SelectionEnd.GetTextLocation(), this.IsNormalized));
				// The scroll request is queued before the replace so that the caret line is
				// brought into view after the layout the edit triggers.
				this.DocumentView.VerifyLineWithCaretIsFullyInViewAfterNextLayout();
				document.Replace(value, this.SelectionStartNormalized.Position, this.SelectionLength);
				document.UndoManager.CurrentTransaction.Commit();

				// Unless a caller asked to preserve it, the selection is collapsed after the
				// replace. Both branches are kept as written because each CancelCurrentSelection
				// path moves a different endpoint; the original direction decides which endpoint
				// the caret remains on.
				if (this._preserveSelectionOnSelectedTextSet == false)
				{
					if (this.IsNormalized)
					{
						this.CancelCurrentSelection(true);
					}
					else
					{
						this.CancelCurrentSelection(false);
					}
				}

				this.RaisePropertyChanged("SelectedText");
				this.UpdateCommandsStatus();
			}

		}

		/// <summary>
		/// Gets or sets the SnapshotPoint representing the end of the current selection.
		/// </summary>
		public SnapshotPoint SelectionEnd
		{
			get
			{
				return this._selectionEnd;
			}
			set
			{
				SnapshotPoint endPoint = SyntaxEditorUtilities.EnsureSnapshotPointIsValid(value);
				// An equal point is ignored entirely: no notification, caret move or command
				// status update.
				if (endPoint != this._selectionEnd)
				{
					this._selectionEnd = endPoint;
					this.UpdateNormalizedLocations();

					if (this._suppressPropertyChangedNotifications == false)
						this.RaisePropertyChanged("SelectionEnd");

					// The caret is moved from here only when this setter is not being driven by a
					// caret resync. Otherwise setting the end from the caret would write it
					// straight back.
					if (this._bypassCaretPositionUpdates == false)
					{
						// Validate and snap changes to the selected text end 
						// synchronously. This will ensure that callers of this 
						// method can safely query the SelectedText after this.
						TextLocation newTextLocation = SyntaxEditorUtilities.EnsureTextLocationIsValid(this.SyntaxEditor.Document.CurrentSnapshot, endPoint.GetTextLocation());

						EditorDocumentView documentView = this.DocumentView;
						DocumentViewLine viewLineFromLineIndex = documentView.ViewLineFromLineIndex(newTextLocation.Line);

						// If the target line has no laid-out view line the caret cannot be placed
						// yet. The line is scrolled in, and the rest of the work waits for the next
						// layout pass: the caret is then placed at the selection end as it stands,
						// and the selection changed event is raised.
						if (viewLineFromLineIndex == null)
						{
							documentView.BringLineIntoView(newTextLocation.Line, true);

							EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
							// This is a one-shot handler. It detaches itself on first invocation,
							// so each setter call that scrolls adds exactly one pending handler.
							layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
							{
								documentView.Caret.SetSnapshotPoint(SyntaxEditorUtilities.EnsureTextLocationIsValid(this.SyntaxEditor.Document.CurrentSnapshot, this._selectionEnd.GetTextLocation()), false);
								this.EnsureSelectionEndCharacterIsInView();

								// Unsubscribe from the event after all operations are complete
								documentView.LayoutChanged -= layoutChanged;

								if (this._suppressSelectionChangedEvents == false)
									this.RaiseSelectionChangedEvents();
							};
							documentView.LayoutChanged += layoutChanged;
						}
						else
						{
							documentView.Caret.SetSnapshotPoint(newTextLocation, false);
							this.EnsureSelectionEndCharacterIsInView();

							// Raise the Selection changed event only for when no scrolling is required.
							if (this._suppressSelectionChangedEvents == false)
								this.RaiseSelectionChangedEvents();
						}
					}

					this.UpdateCommandsStatus();
				}
			}
		}

		public SnapshotPoint SelectionEndNormalized
		{
			get
			{
				return this._selectionEndNormalized;
			}

			private set
			{
				this._selectionEndNormalized = value;
			}
		}

		public int SelectionLength
		{
			get
			{
				return SyntaxEditorUtilities.GetLengthBetweenSnapshotPoints(this.SelectionStartNormalized, this.SelectionEndNormalized);
			}
		}

		/// <summary>
		/// Gets or sets the SnapshotPoint representing the start of the current selection.
		/// </summary>
		public SnapshotPoint SelectionStart
		{
			get
			{
				return this._selectionStart;
			}
			set
			{
				SnapshotPoint startPoint = SyntaxEditorUtilities.EnsureSnapshotPointIsValid(value);

				// Setting the start never moves the caret and never raises selection changed
				// events; the caret and those events follow SelectionEnd.
				if (startPoint != this._selectionStart)
				{
					this._selectionStart = startPoint;
					this.UpdateNormalizedLocations();

					if (this._suppressPropertyChangedNotifications == false)
						this.RaisePropertyChanged("SelectionStart");

					this.UpdateCommandsStatus();
				}
			}
		}

		public SnapshotPoint SelectionStartNormalized
		{
			get
			{
				return this._selectionStartNormalized;
			}

			private set
			{
				this._selectionStartNormalized = value;
			}
		}

		#endregion Public Properties

		#region Internal Properties

		internal bool IsMouseSelectionInProgress
		{
			get
			{
				return this._isMouseSelectionInProgress;
			}

			private set
			{
				this._isMouseSelectionInProgress = value;

				if (this._suppressPropertyChangedNotifications == false)
					this.RaisePropertyChanged("IsMouseSelectionInProgress");
			}
		}

		internal int TotalLinesSpannedBySelection
		{
			get
			{
				// An empty selection still spans the caret's line, so indent commands affect one
				// line.
				if (this.SelectionLength == 0) { return 1; }

				// An end at character zero means the selection stops just before that line, so
				// that line is not counted. Example: start (3,2), end (6,0) counts lines 3 to 5,
				// which is 3 lines. Max stops the result from dropping below the start line.
				var lastLine = this.SelectionEndNormalized.GetTextLocation().Character == 0 ? Math.Max(this.SelectionStartNormalized.GetTextLocation().Line, this.SelectionEndNormalized.GetTextLocation().Line - 1) : this.SelectionEndNormalized.GetTextLocation().Line;

				return Math.Max(1, lastLine - this.SelectionStartNormalized.GetTextLocation().Line + 1);
			}
		}

		private EditorDocumentView DocumentView { get; set; }

		/// <summary>
		/// Gets or sets whether the currently selected start snapshot location occurs before the end 
		/// snapshot location. If this is true, then SelectionStartNormalized contains the values for
		/// SelectionStart and SelectionEndNormalized contains the values for SelectionEnd otherwise
		/// they contain the them in the switched order. If there is no current selection, then the
		/// normalized values for start and end, will contain the same as SelectionStart and
		/// SelectionEnd if IsNormalized is true otherwise they will contain them in the switched order.
		/// </summary>
		private bool IsNormalized
		{
			get
			{
				return this._isNormalized;
			}

			set
			{
				this._isNormalized = value;
			}
		}

		private XamSyntaxEditor SyntaxEditor { get; set; }

		private DispatcherTimer Timer
		{
			get
			{
				if (this._timer == null)
				{
					this._timer = new DispatcherTimer();
					// The auto-scroll tick runs every 100 ms while dragging outside the text area.
					// The scroll step per tick comes from the distance helpers below.
					this._timer.Interval = TimeSpan.FromMilliseconds(100);
					this._timer.Tick += this.OnTimerTick;
				}

				return this._timer;
			}
		}

		#endregion Internal Properties

		#endregion Properties

		#region Methods 

		#region Public Methods

		/// <summary>
		/// Converts current selection to lowercase.
		/// </summary>
		public void ConvertToLowercase()
		{
			this.ChangeCaseOfSelectedText(false);
		}

		/// <summary>
		/// Converts current selection to uppercase.
		/// </summary>
		public void ConvertToUppercase()
		{
			this.ChangeCaseOfSelectedText(true);
		}

		/// <summary>
		/// Copies current selection with the clipboard manager.
		/// </summary>
		public void Copy()
		{
			XamSyntaxEditor syntaxEditor = this.SyntaxEditor;
			ViewSelectionManager selectionManager = syntaxEditor.ActiveDocumentView.SelectionManager;

			if (selectionManager.SelectionLength > 0)
			{
				SyntaxEditorDataObject dataObject = new SyntaxEditorDataObject(selectionManager.SelectedText, SyntaxEditorDataFormats.Text);
				ClipboardOperationExecutingEventArgs eventArgs = new ClipboardOperationExecutingEventArgs(ClipboardOperation.Copy, dataObject);
				syntaxEditor.RaiseClipboardOperationExecuting(eventArgs);
				if (eventArgs.Cancel == false)
				{
					syntaxEditor.ClipboardManager.SetText(dataObject.GetData(SyntaxEditorDataFormats.Text) as string);
					syntaxEditor.RaiseClipboardOperationExecuted(new ClipboardOperationExecutedEventArgs(ClipboardOperation.Copy, dataObject));

				}
			}
		}

		/// <summary>
		/// Copies current selection to the clipboard then deletes the selection. 
		/// </summary>
		public void Cut()
		{
			XamSyntaxEditor syntaxEditor = this.SyntaxEditor;

			if (syntaxEditor.Document == null) { return; }
			if (syntaxEditor.Document.IsReadOnly) { return; }

			ViewSelectionManager selectionManager = syntaxEditor.ActiveDocumentView.SelectionManager;
			if (selectionManager.SelectionLength > 0)
			{
				SyntaxEditorDataObject dataObject = new SyntaxEditorDataObject(selectionManager.SelectedText, SyntaxEditorDataFormats.Text);
				ClipboardOperationExecutingEventArgs eventArgs = new ClipboardOperationExecutingEventArgs(ClipboardOperation.Cut, dataObject);
				syntaxEditor.RaiseClipboardOperationExecuting(eventArgs);
				if (eventArgs.Cancel == false)
				{
					this.EndCompositionIfActive();
					syntaxEditor.ClipboardManager.SetText(dataObject.GetData(SyntaxEditorDataFormats.Text) as string);
					selectionManager.SelectedText = "";
					syntaxEditor.RaiseClipboardOperationExecuted(new ClipboardOperationExecutedEventArgs(ClipboardOperation.Cut, dataObject));
				}
			}
		}

		/// <summary>
		/// Deletes the amount of characters per the document tab depth from the line that starts the selection
		/// until a line that is not in the selection has been met.
		/// </summary>
		public void DecreaseIndent()
		{
			this.SyntaxEditor.Document.OutdentLines(this.SelectionStartNormalized.GetTextLocation().Line, TotalLinesSpannedBySelection);
		}

		/// <summary>
		/// Deletes the character at the right of the caret.
		/// </summary>
		public void DeleteCurrentCharacter()
		{
			this.DeleteCharacterHelper(false);
		}

		/// <summary>
		/// Deletes the character to the left of the caret.
		/// </summary>
		public void DeletePreviousCharacter()
		{
			this.DeleteCharacterHelper(true);
		}

		/// <summary>
		/// Deletes content from the caret to the beginning of the current word.
		/// </summary>
		public void DeleteToBeginningOfCurrentWord()
		{
			this.DeleteWordHelper(true);
		}

		/// <summary>
		/// Deletes content from the caret to the end of the current word.
		/// </summary>
		public void DeleteToEndOfCurrentWord()
		{
			this.DeleteWordHelper(false);
		}

		/// <summary>
		/// Adds the amount of spaces per the document tab depth to the start of every line between the line that
		/// starts the selection until a line that is not in the selection has been met.
		/// </summary>
		public void IncreaseIndent()
		{
			this.SyntaxEditor.Document.IndentLines(this.SelectionStartNormalized.GetTextLocation().Line, TotalLinesSpannedBySelection);
		}

		/// <summary>
		/// Moves the caret one line down.
		/// </summary>
		public void MoveDown()
		{
			this.MoveUpDown(false, false);
		}

		/// <summary>
		/// Moves the caret one page down.
		/// </summary>
		public void MovePageDown()
		{
			this.MovePageUpDown(false, false, false);
		}

		/// <summary>
		/// Moves the caret one page up.
		/// </summary>
		public void MovePageUp()
		{
			this.MovePageUpDown(true, false, false);
		}

		/// <summary>
		/// Moves the caret to the bottom of the current page.
		/// </summary>
		public void MoveToBottomOfPage()
		{
			this.MovePageUpDown(false, false, true);
		}

		/// <summary>
		/// Moves the caret one character to the right.
		/// </summary>
		public void MoveToNextCharacter()
		{
			this.MoveLeftRight(false, false, false);
		}

		/// <summary>
		/// Moves the caret to the next word.
		/// </summary>
		public void MoveToNextWord()
		{
			this.MoveLeftRight(false, true, false);
		}

		/// <summary>
		/// Moves the caret one character to the left.
		/// </summary>
		public void MoveToPreviousCharacter()
		{
			this.MoveLeftRight(true, false, false);
		}

		/// <summary>
		/// Moves the caret to the previous word.
		/// </summary>
		public void MoveToPreviousWord()
		{
			this.MoveLeftRight(true, true, false);
		}

		/// <summary>
		/// Moves the caret to the end of document.
		/// </summary>
		public void MoveToEndOfDocument()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocumentSnapshot currentSnapshot = this.DocumentView.Document.CurrentSnapshot;

			documentView.GoToTextLocation(currentSnapshot.LocationFromOffset(currentSnapshot.Length));
		}

		/// <summary>
		/// Moves to end of the current line.
		/// </summary>
		public void MoveToEndOfLine()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			Caret caret = documentView.Caret;

			DocumentViewLine line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);

			if (line == null)
			{
				// If the line is not in view at this time, bring it into view and wait for the document view to be laid out before
				// updating the caret location.
				documentView.BringLineIntoView(caret.TextLocation.Line, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);
					if (line != null)
					{
						caret.SetSnapshotPoint(line.LineEndTextLocation, true);
						caret.PreferredCharacterPosition = line.LineEndTextLocation.Character;
						documentView.EnsureXOffsetInView(line.GetXOffsetFromCharacterIndex(line.LineEndTextLocation.Character));
					}

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				caret.SetSnapshotPoint(line.LineEndTextLocation, true);
				caret.PreferredCharacterPosition = line.LineEndTextLocation.Character;
				documentView.EnsureXOffsetInView(line.GetXOffsetFromCharacterIndex(line.LineEndTextLocation.Character));
			}
		}

		/// <summary>
		/// Moves to first non whitespace on the current line. If the caret is currently on the first
		/// non whitespace character then it moves to the first caret location on the line.
		/// </summary>
		public void MoveToFirstNonWhitespaceOnLine()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			TextLocation locationOfFirstNonWhitespaceTokenOnLine = SyntaxEditorUtilities.GetLocationOfFirstNonWhitespaceTokenOnLine(document.CurrentSnapshot, caret.TextLocation.Line);

			TextLocation newTextLocation;
			if (caret.TextLocation.Character == locationOfFirstNonWhitespaceTokenOnLine.Character)
			{
				newTextLocation = new TextLocation(caret.TextLocation.Line, 0);
			}
			else
			{
				newTextLocation = locationOfFirstNonWhitespaceTokenOnLine;
			}

			DocumentViewLine viewLineFromLineIndex = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);

			if (viewLineFromLineIndex == null)
			{
				// If the line is not in view at this time, bring it into view and wait for 
				// the document view to be laid out before updating the caret location.
				documentView.BringLineIntoView(caret.TextLocation.Line, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					viewLineFromLineIndex = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);
					if (viewLineFromLineIndex != null)
					{
						caret.SetSnapshotPoint(newTextLocation, true);
						caret.PreferredCharacterPosition = newTextLocation.Character;
						documentView.EnsureXOffsetInView(viewLineFromLineIndex.GetXOffsetFromCharacterIndex(newTextLocation.Character));
					}

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				caret.SetSnapshotPoint(newTextLocation, true);
				caret.PreferredCharacterPosition = newTextLocation.Character;

				documentView.EnsureXOffsetInView(viewLineFromLineIndex.GetXOffsetFromCharacterIndex(newTextLocation.Character));
			}
		}
		/// <summary>
		/// Moves the caret to the beginning of the document.
		/// </summary>
		public void MoveToStartOfDocument()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;

			TextDocumentSnapshot currentSnapshot = this.DocumentView.Document.CurrentSnapshot;
			Caret caret = documentView.Caret;

			// Scrolling to the first line about ensures you are on the first line. The difference is that MoveToEndOfDocument
			// has to move through every line until it hits the end. Here you're already on the first line and all you need to do
			// is set the scrollbars appropriately. Plus, more importantly, setting the caret here does not rely on EnsureInView
			// to position it at the right location because it is moving to the first line and zero character offset no matter what.
			documentView.FirstVisibleLineNumber = 0;

			// Wait until the document view layout is complete before setting the caret location as the current line offset determines the
			// new line that the caret will be set on. If the document view hasn't anticipated the scrolling yet and this method sets the
			// caret location, we don't have a way to tell the caret what the y-position should be.
			EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
			layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
			{
				DocumentViewLine currentLine = documentView.ViewLineFromVerticalOffset(0);
				TextLocation newTextLocation = new TextLocation(currentLine.SnapshotLineInfo.LineIndex, 0);

				caret.SetSnapshotPoint(newTextLocation, true);
				caret.PreferredCharacterPosition = 0;

				// Unsubscribe from the event after all operations are complete
				documentView.LayoutChanged -= layoutChanged;
			};

			documentView.LayoutChanged += layoutChanged;
		}

		/// <summary>
		/// Moves the caret to the start of the current line.
		/// </summary>
		public void MoveToStartOfLine()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			DocumentViewLine line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);

			if (line == null)
			{
				// If the line is not in view at this time, bring it into view and wait for the document view to be laid out before
				// updating the caret location.
				documentView.BringLineIntoView(caret.TextLocation.Line, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);
					if (line != null)
					{
						caret.SetSnapshotPoint(line.LineStartTextLocation, true);
						caret.PreferredCharacterPosition = 0;
						documentView.EnsureXOffsetInView(line.GetXOffsetFromCharacterIndex(line.LineStartTextLocation.Character));
					}

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				caret.SetSnapshotPoint(line.LineStartTextLocation, true);
				caret.PreferredCharacterPosition = 0;
				documentView.EnsureXOffsetInView(line.GetXOffsetFromCharacterIndex(line.LineStartTextLocation.Character));
			}
		}

		/// <summary>
		/// Moves to the top of the current page.
		/// </summary>
		public void MoveToTopOfPage()
		{
			this.MovePageUpDown(true, false, true);
		}

		/// <summary>
		/// Moves caret one line up.
		/// </summary>
		public void MoveUp()
		{
			this.MoveUpDown(true, false);
		}

		/// <summary>
		/// Pastes the contents of the clipboard on top of currently selected text if any exists. If there is no current selection
		/// the text will be added at the current caret location.
		/// </summary>
		public void Paste()
		{
			XamSyntaxEditor syntaxEditor = this.SyntaxEditor;

			if (syntaxEditor.Document == null) { return; }
			if (syntaxEditor.Document.IsReadOnly) { return; }

			if (syntaxEditor.ClipboardManager.ContainsText())
			{
				SyntaxEditorDataObject dataObject = new SyntaxEditorDataObject(syntaxEditor.ClipboardManager.GetText(), SyntaxEditorDataFormats.Text);
				ClipboardOperationExecutingEventArgs eventArgs = new ClipboardOperationExecutingEventArgs(ClipboardOperation.Paste, dataObject);
				syntaxEditor.RaiseClipboardOperationExecuting(eventArgs);

				if (eventArgs.Cancel == false)
				{
					this.EndCompositionIfActive();
					syntaxEditor.ActiveDocumentView.SelectionManager.SelectedText = dataObject.GetData(SyntaxEditorDataFormats.Text) as string;
					syntaxEditor.RaiseClipboardOperationExecuted(new ClipboardOperationExecutedEventArgs(ClipboardOperation.Paste, dataObject));
				}
			}
		}

		/// <summary>
		/// Redoes the last undone action.
		/// </summary>
		public void Redo()
		{
			XamSyntaxEditor syntaxEditor = this.SyntaxEditor;

			if (syntaxEditor.Document == null) { return; }
			if (syntaxEditor.Document.IsReadOnly) { return; }

			UndoManager undoManager = syntaxEditor.Document.UndoManager;

			if (undoManager.CanRedo)
			{
				undoManager.Redo(1);
			}
		}

		/// <summary>
		/// Expands the current selection to the end of the line on which the current end
		/// location is on. If the current end location is on a line that extends past the 
		/// current view area, this method changes the view to accommodate the current line.
		/// </summary>
		public void SelectDown()
		{
			this.MoveUpDown(false, true);
		}

		/// <summary>
		/// Selects an entire line.
		/// </summary>
		public void SelectLine()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			DocumentViewLine line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);

			if (line == null)
			{
				// If the line is not in view at this time, bring it into view and wait for the document view to be laid out before
				// updating the caret location.
				documentView.BringLineIntoView(caret.TextLocation.Line, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);
					if (line != null)
					{
						this.SelectionStart = SnapshotPoint.FromTextLocation(line.LineStartTextLocation, document.CurrentSnapshot);
						this.SelectionEnd = SnapshotPoint.FromTextLocation(line.LineEndTextLocation, document.CurrentSnapshot);
					}

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				this.SelectionStart = SnapshotPoint.FromTextLocation(line.LineStartTextLocation, document.CurrentSnapshot);
				this.SelectionEnd = SnapshotPoint.FromTextLocation(line.LineEndTextLocation, document.CurrentSnapshot);
			}
		}

		/// <summary>
		/// Expands the selection by the next character to the right.
		/// </summary>
		public void SelectNextCharacter()
		{
			this.MoveLeftRight(false, false, true);
		}

		/// <summary>
		/// Expands the current selection by the next word to the end of the word nearest
		/// to the end location. This is dependent on whether or not it is the beginning or end of 
		/// the word. May expand the selection to the next whitespace characters if
		/// the rest of the word is whitespace. 
		/// </summary>
		public void SelectNextWord()
		{
			this.MoveLeftRight(false, true, true);
		}

		/// <summary>
		/// Expands the selection to extend down until the bottom of the current view. 
		/// </summary>
		public void SelectPageDown()
		{
			this.MovePageUpDown(false, true, false);
		}

		/// <summary>
		/// Expands the selection to extend up until the top of the current view.
		/// </summary>
		public void SelectPageUp()
		{
			this.MovePageUpDown(true, true, false);
		}

		/// <summary>
		/// Expands the current selection by the previous character to the left.
		/// </summary>
		public void SelectPreviousCharacter()
		{
			this.MoveLeftRight(true, false, true);
		}

		/// <summary>
		/// Expands the current selection to the previous word located at the left of the end snapshot position.
		/// This is dependent on whether or not it is the beginning or end of the word. May expand the selection to 
		/// the previous whitespace characters if the rest of the word is whitespace. 
		/// </summary>
		public void SelectPreviousWord()
		{
			this.MoveLeftRight(true, true, true);
		}

		/// <summary>
		/// Expands the selection to extend down until the bottom of the current view.
		/// This differs from SelectPageDown in that if the bottom of the current view
		/// extends beyond the end of the document, the selection will only be expanded
		/// to the end of the document. In other words, this method will not cause the
		/// current view to scroll. 
		/// </summary>
		public void SelectToBottomOfPage()
		{
			this.MovePageUpDown(false, true, true);
		}

		/// <summary>
		/// Expands the current selection to the end of the document.
		/// </summary>
		public void SelectToEndOfDocument()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			TextDocumentSnapshot currentSnapshot = document.CurrentSnapshot;

			int lastLineIndex = currentSnapshot.LineCount - 1;
			DocumentViewLine line = documentView.ViewLineFromLineIndex(lastLineIndex);

			if (line == null)
			{
				// If the line is not in view at this time, bring it into view and wait for the document view to be laid out before
				// updating the caret location.
				documentView.BringLineIntoView(lastLineIndex, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					line = documentView.ViewLineFromLineIndex(lastLineIndex);
					if (line != null)
					{
						this.SelectionEnd = SnapshotPoint.FromTextLocation(line.LineEndTextLocation, document.CurrentSnapshot);
					}
					caret.PreferredCharacterPosition = caret.TextLocation.Character;

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				this.SelectionEnd = SnapshotPoint.FromTextLocation(line.LineEndTextLocation, document.CurrentSnapshot);
				caret.PreferredCharacterPosition = caret.TextLocation.Character;
			}
		}

		/// <summary>
		/// Expands the current selection to the end of the current line.
		/// </summary>
		public void SelectToEndOfLine()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			DocumentViewLine line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);

			if (line == null)
			{
				// If the line is not in view at this time, bring it into view and wait for the document view to be laid out before
				// updating the caret location.
				documentView.BringLineIntoView(caret.TextLocation.Line, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);
					if (line != null)
					{
						this.SelectionEnd = SnapshotPoint.FromTextLocation(line.LineEndTextLocation, document.CurrentSnapshot);
					}
					caret.PreferredCharacterPosition = caret.TextLocation.Character;

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				this.SelectionEnd = SnapshotPoint.FromTextLocation(line.LineEndTextLocation, document.CurrentSnapshot);
				caret.PreferredCharacterPosition = caret.TextLocation.Character;
			}
		}

		/// <summary>
		/// Expands the current selection up to the first non whitespace character. If the position
		/// is already at the first non whitespace character, then the caret will be moved to the beginning of the line.
		/// </summary>
		public void SelectToFirstNonWhitespaceOnLine()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			TextLocation locationOfFirstNonWhitespaceTokenOnLine = SyntaxEditorUtilities.GetLocationOfFirstNonWhitespaceTokenOnLine(document.CurrentSnapshot, caret.TextLocation.Line);

			TextLocation newTextLocation;
			if (caret.TextLocation.Character == locationOfFirstNonWhitespaceTokenOnLine.Character)
			{
				newTextLocation = new TextLocation(caret.TextLocation.Line, 0);
			}
			else
			{
				newTextLocation = locationOfFirstNonWhitespaceTokenOnLine;
			}

			DocumentViewLine viewLineFromLineIndex = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);

			if (viewLineFromLineIndex == null)
			{
				// If the line is not in view at this time, bring it into view and wait for the document view to be laid out before
				// updating the caret location.
				documentView.BringLineIntoView(caret.TextLocation.Line, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					viewLineFromLineIndex = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);
					if (viewLineFromLineIndex != null)
					{
						this.SelectionEnd = SnapshotPoint.FromTextLocation(newTextLocation, document.CurrentSnapshot);
					}
					caret.PreferredCharacterPosition = caret.TextLocation.Character;

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				this.SelectionEnd = SnapshotPoint.FromTextLocation(newTextLocation, document.CurrentSnapshot);

				caret.PreferredCharacterPosition = caret.TextLocation.Character;
			}
		}

		/// <summary>
		/// Expands the current selection to the start of the document.
		/// </summary>
		public void SelectToStartOfDocument()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			DocumentViewLine line = documentView.ViewLineFromLineIndex(0);

			if (line == null)
			{
				// If the line is not in view at this time, bring it into view and wait for the document view to be laid out before
				// updating the caret location.
				documentView.BringLineIntoView(0, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					line = documentView.ViewLineFromLineIndex(0);
					if (line != null)
					{
						this.SelectionEnd = SnapshotPoint.FromTextLocation(new TextLocation(0, 0), document.CurrentSnapshot);
					}

					caret.PreferredCharacterPosition = caret.TextLocation.Character;

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				this.SelectionEnd = SnapshotPoint.FromTextLocation(new TextLocation(0, 0), document.CurrentSnapshot);
				caret.PreferredCharacterPosition = caret.TextLocation.Character;
			}
		}

		/// <summary>
		/// Expands the current selection to the start of the current line.
		/// </summary>
		public void SelectToStartOfLine()
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			DocumentViewLine line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);

			if (line == null)
			{
				// If the line is not in view at this time, bring it into view and wait for the document view to be laid out before
				// updating the caret location.
				documentView.BringLineIntoView(caret.TextLocation.Line, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					line = documentView.ViewLineFromLineIndex(caret.TextLocation.Line);
					if (line != null)
					{
						this.SelectionEnd = SnapshotPoint.FromTextLocation(line.LineStartTextLocation, document.CurrentSnapshot);
					}
					caret.PreferredCharacterPosition = caret.TextLocation.Character;

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				this.SelectionEnd = SnapshotPoint.FromTextLocation(line.LineStartTextLocation, document.CurrentSnapshot);
				caret.PreferredCharacterPosition = caret.TextLocation.Character;
			}
		}

		/// <summary>
		/// Expands the selection to extend up until the top of the current view.
		/// This differs from SelectPageUp in that if the top of the current view
		/// extends beyond the beginning of the document, the selection will only be 
		/// expanded to the beginning of the document. In other words, this method 
		/// will not cause the current view to scroll. 
		/// </summary>
		public void SelectToTopOfPage()
		{
			this.MovePageUpDown(true, true, true);
		}

		/// <summary>
		/// Expands the current selection to the start of the line that includes the
		/// end snapshot point. This method will scroll the required line into view 
		/// if it is not already in view.
		/// </summary>
		public void SelectUp()
		{
			this.MoveUpDown(true, true);
		}

		/// <summary>
		/// Undoes the last action.
		/// </summary>
		public void Undo()
		{
			XamSyntaxEditor syntaxEditor = this.SyntaxEditor;

			if (syntaxEditor.Document == null) { return; }
			if (syntaxEditor.Document.IsReadOnly) { return; }

			UndoManager undoManager = syntaxEditor.Document.UndoManager;

			if (undoManager.CanUndo)
			{
				undoManager.Undo(1);
			}
		}

		#endregion Public Methods

		#region Internal Methods

		internal void CancelCurrentSelection(bool preserveCaretPosition)
		{
			if (preserveCaretPosition)
			{
				// Collapsing onto the end keeps the caret, which follows the end, where it is. The
				// start setter alone raises no selection changed event, so the notifications are
				// raised explicitly.
				this.SelectionStart = this.SelectionEnd;
				this.RaiseAllNotificationsHelper();
			}
			else
			{
				// Collapsing onto the start goes through the SelectionEnd setter, which moves the
				// caret and raises the events itself.
				this.SelectionEnd = this.SelectionStart;
			}
		}

		internal static bool GetIsTextAreaPointInSelection(Point pointInTextAreaCoordinates, EditorDocumentView documentView)
		{
			SnapshotPoint snapshotPointAtPoint = documentView.SnapshotPointFromScreenPoint(pointInTextAreaCoordinates);
			return (ViewSelectionManager.GetIsSnapshotPointInSelection(snapshotPointAtPoint, documentView));
		}

		internal static bool GetIsSnapshotPointInSelection(SnapshotPoint snapshotPoint, EditorDocumentView documentView)
		{
			// Both bounds are inclusive, so a point exactly at either edge, or at the caret when
			// nothing is selected, counts as inside the selection.
			if (snapshotPoint.Position >= documentView.SelectionManager.SelectionStartNormalized.Position &&
				snapshotPoint.Position <= documentView.SelectionManager.SelectionEndNormalized.Position)
			{
				return true;
			}

			return false;
		}

		internal void OnMouseLeftButtonDown(MouseButtonEventArgs e, bool mouseDownOriginatedInLineNumberMargin)
		{
			this._mouseIsDown = true;
			this._mouseDownPointInTextAreaCoordinates = e.GetPosition(this.DocumentView.Presenter.TextArea);
			this._mouseDownOriginatedInLineNumberMargin = mouseDownOriginatedInLineNumberMargin;

			this.ProcessMouseDownPoint(this._mouseDownPointInTextAreaCoordinates);

			// Mouse capture keeps move and up events arriving when the pointer leaves the
			// presenter during a drag.
			this.DocumentView.Presenter.CaptureMouse();
		}

		internal void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			this._mouseIsDown = false;
			this.IsMouseSelectionInProgress = false;
			// Stopping the timer here ends auto-scroll as soon as the drag ends. It is also
			// checked in the layout handler inside OnTimerTick.
			this.Timer.Stop();
			this.DocumentView.Presenter.ReleaseMouseCapture();

			// If we're in IME composition and there is a snapshot point selection ending the
			// composition should anchor the point selection at a character position to force
			// a range to exist.
			EditorDocumentView documentView = this.DocumentView;
			if (documentView.ImeEditorHelperState.IsInComposition)
			{
				if (this.SelectionLength > 0)
				{
					// Both endpoints are captured as raw offsets before the composition ends,
					// since ending it changes the snapshot. They are rebuilt against the new
					// snapshot afterwards. The local named length holds the end offset, not a
					// length.
					int start = (int)this.SelectionStart;
					int length = (int)this.SelectionEnd;
					documentView.ForceImeCompositionEnd();
					this.SelectionStart = new SnapshotPoint(documentView.CurrentSnapshot, start);
					this.SelectionEnd = new SnapshotPoint(documentView.CurrentSnapshot, length);
				}
			}
		}

		internal void OnMouseMove(MouseEventArgs e)
		{
			if (this._mouseIsDown)
			{
				EditorDocumentView documentView = this.DocumentView;
				EditorDocumentViewTextArea textArea = documentView.Presenter.TextArea;
				Point mousePointInTextArea = e.GetPosition(textArea);

				this._lastMouseMovePointInTextAreaCoordinates = mousePointInTextArea;

				// A margin drag uses only the vertical position, so the pointer may sit over the
				// margin left of the text area and still select.
				if (textArea.ContainsPoint(mousePointInTextArea) ||
					(_mouseDownOriginatedInLineNumberMargin && textArea.ContainsY(mousePointInTextArea)))
				{
					if (this.Timer.IsEnabled)
						this.Timer.Stop();

					TextLocation currentTextLocation = documentView.TextLocationFromScreenPoint(mousePointInTextArea);

					if (_mouseDownOriginatedInLineNumberMargin)
					{
						// Margin drags select whole lines. Dragging at or below the start line
						// extends the end to the start of the following line, or to the end of the
						// last line, so the line under the pointer is included. Dragging above
						// uses column zero of that line.
						currentTextLocation = new TextLocation(currentTextLocation.Line, 0);
						if (currentTextLocation.Line >= this.SelectionStart.GetTextLocation().Line)
						{
							if (currentTextLocation.Line < documentView.CurrentSnapshot.LineCount - 1)
							{
								currentTextLocation = new TextLocation(currentTextLocation.Line + 1, 0);
							}
							else
							{
								// int.MaxValue asks for the furthest column, and validation clamps
								// it to the last valid position on the final line.
								currentTextLocation = SyntaxEditorUtilities.EnsureTextLocationIsValid(documentView.CurrentSnapshot, new TextLocation(currentTextLocation.Line, int.MaxValue));
							}
						}
						else
						{
							currentTextLocation = new TextLocation(currentTextLocation.Line, 0);
						}
					}

					//Update the selection end snapshot point
					this.SelectionEnd = SnapshotPoint.FromTextLocation(currentTextLocation, documentView.CurrentSnapshot);
					// After a drag the preferred column follows the caret so that later up and
					// down moves keep this column.
					documentView.Caret.PreferredCharacterPosition = documentView.Caret.TextLocation.Character;

				}
				// Vertical range scrolling
				else if (textArea.ContainsY(mousePointInTextArea) && textArea.ContainsX(mousePointInTextArea) == false ||
					textArea.IsPointAbove(mousePointInTextArea) ||
					textArea.IsPointBelow(mousePointInTextArea))
				{
					if (this.Timer.IsEnabled == false)
						Timer.Start();
				}

				// Any move while the button is held marks a drag in progress, even if the
				// selection did not change.
				this.IsMouseSelectionInProgress = true;
			}
		}

		internal void ProcessMouseDownPoint(Point pointInTextAreaCoordinates)
		{
			// Don't process this section if the mouse down originated in the line number margin area
			if (_mouseDownOriginatedInLineNumberMargin)
				return;

			// Any property change notifications should be batched up to the end of this method.
			this._suppressPropertyChangedNotifications = true;
			this._suppressSelectionChangedEvents = true;
			try
			{
				// Start and end are both set from the same point, which collapses the selection at
				// the click. Suppression keeps each setter quiet so that listeners get one
				// consistent batch from RaiseAllNotificationsHelper.
				this.SelectionStart = this.SelectionEnd = this.DocumentView.SnapshotPointFromScreenPoint(pointInTextAreaCoordinates);
				// Raise property changed + selection changed events
				this.RaiseAllNotificationsHelper();
			}
			finally
			{
				this._suppressPropertyChangedNotifications = false;
				this._suppressSelectionChangedEvents = false;
			}

		}

		internal void RaiseSelectionChangedEvents()
		{
			// Listeners are notified only when the start or end point has moved since the last
			// notification. Repeated raises for the same selection are dropped.
			if (this.SelectionEnd != this._lastEventSnapshotPoint || this.SelectionStart != this._lastEventSelectionStart)
			{
				this.DocumentView.RaiseSelectionChanged(new SyntaxEditorSelectionChangedEventArgs(this.DocumentView));
				this.SyntaxEditor.RaiseSelectionChanged(new SyntaxEditorSelectionChangedEventArgs(this.DocumentView));
				this._lastEventSnapshotPoint = this.SelectionEnd;
				this._lastEventSelectionStart = this.SelectionStart;
			}
		}

		internal void SelectAll()
		{
			TextDocumentSnapshot currentSnapshot = this.DocumentView.Document.CurrentSnapshot;

			SnapshotPoint snapshotPointZero = new SnapshotPoint(currentSnapshot, 0);
			// End is set to zero first so that the selection is empty at the start of the document
			// before the end is extended. The final assignment then moves the caret to the
			// document end.
			this.SelectionEnd = snapshotPointZero;
			this.SelectionStart = snapshotPointZero;
			this.SelectionEnd = new SnapshotPoint(currentSnapshot, currentSnapshot.Length);
		}

		internal void TranslateStartEndPointsToCurrentSnapshot()
		{
			TextDocumentSnapshot currentSnapshot = this.DocumentView.CurrentSnapshot;

			// Only translate when the snapshots are compatible.
			if (this._selectionStart.Snapshot.IsCompatibleWith(currentSnapshot))
			{
				// While a line is being auto-indented, use positive tracking so that the
				// position stays anchored to the beginning of the line.
				if (this.DocumentView.IsLineIndentingInProgress)
				{
					// Positive tracking keeps the start anchored to the beginning of the line
					// while indentation is inserted in front of it. With Zero tracking the start
					// would stay ahead of the inserted indent.
					this._selectionStart = this._selectionStart.TranslateTo(currentSnapshot, PointTrackingMode.Positive);
				}
				else
					this._selectionStart = this._selectionStart.TranslateTo(currentSnapshot, PointTrackingMode.Zero);
			}

			// Only translate when the snapshots are compatible.
			if (this._selectionEnd.Snapshot.IsCompatibleWith(currentSnapshot))
				this._selectionEnd = this._selectionEnd.TranslateTo(currentSnapshot, PointTrackingMode.Zero);

			// Suppress any property changed notifications until the end of this method.
			this._suppressPropertyChangedNotifications = true;
			// The translation runs during document changes, so the normalized notifications are
			// held back here and never raised afterwards.
			try
			{
				this.UpdateNormalizedLocations();
			}
			finally
			{
				this._suppressPropertyChangedNotifications = false;
			}
		}

		/// <summary>
		/// Updates the selection start and end points with the current caret location. The selection start and end
		/// points will have the same values when this method returns.
		/// </summary>
		/// <remarks>
		/// This method is primarily used when the selection start and end have become invalid and need to be resynced.
		/// </remarks>
		internal void UpdateSelectionWithCaretLocation()
		{
			// All three flags are set before assigning so that the SelectionEnd setter neither
			// moves the caret back onto itself nor raises events in the middle of the resync; the
			// finally block restores them even if the assignment throws.
			this._bypassCaretPositionUpdates = true;
			this._suppressPropertyChangedNotifications = true;
			this._suppressSelectionChangedEvents = true;
			try
			{
				// The private field is written for start, which skips the SelectionStart setter
				// and its notifications and snapping. SelectionEnd goes through the setter, which
				// validates the point and recomputes the normalized pair.
				this.SelectionEnd = this._selectionStart = this.DocumentView.Caret.SnapshotPoint;
				// This raises the notifications directly because the suppression flags block the
				// setter's own.
				this.RaiseAllNotificationsHelper();
				// This recomputes again in case SelectionEnd was already equal to the caret point.
				// In that case the setter returns early and leaves the normalized pair stale after
				// _selectionStart changed.
				this.UpdateNormalizedLocations();
			}
			finally
			{
				this._bypassCaretPositionUpdates = false;
				this._suppressPropertyChangedNotifications = false;
				this._suppressSelectionChangedEvents = false;
			}
		}

		#endregion Internal Methods

		#region Private Methods

		private void ChangeCaseOfSelectedText(bool toUpper)
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }
			if (this.DocumentView.Document.IsReadOnly) { return; }

			if (this.SelectionLength == 0)
			{
				// With no selection the single character after the caret is the target. At the end
				// of the document there is nothing to change, so nothing happens.
				if (this.SelectionStart.Position + 1 <= this.SelectionStart.Snapshot.Length)
				{
					this.SelectionEnd = this.SelectionStart + 1;
					String selectedTextCopy = this.SelectedText;
					// The selection is preserved through the replace so that the start can then be
					// collapsed onto the end, leaving the caret after the changed character.
					this.SetSelectedText(toUpper ? selectedTextCopy.ToUpper() : selectedTextCopy.ToLower(), false);
					this.SelectionStart = this.SelectionEnd;
				}
			}
			else
			{
				// A non-empty selection stays selected after the case change.
				this.SetSelectedText(toUpper ? this.SelectedText.ToUpper() : this.SelectedText.ToLower(), true);
			}
		}

		private void DeleteCharacterHelper(bool previous)
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			if (document.IsReadOnly) { return; }

			if (this.SelectionLength > 0)
			{
				this.SelectedText = "";
			}
			else
			{
				TextDocumentSnapshot currentSnapshot = document.CurrentSnapshot;

				// Make sure the caret snapshot point is in sync with the current snapshot.
				if (caret.SnapshotPoint.Snapshot.Version.VersionNumber != currentSnapshot.Version.VersionNumber)
					caret.SnapshotPoint = caret.SnapshotPoint.TranslateTo(currentSnapshot, PointTrackingMode.Zero);

				SnapshotLineInfo lineFromIndex = currentSnapshot.LineFromIndex(caret.TextLocation.Line);

				if (previous == false)
				{
					// Forward delete removes one character. At the end of a line it removes the
					// whole line ending, one or two characters as the lexer counted them, so a
					// two-character break never splits.
					Token eolToken = lineFromIndex.GetTokenAtIndex(lineFromIndex.TokenCount - 1, true);
					int deleteLength = lineFromIndex.OverallOffset + caret.TextLocation.Character == eolToken.OverallOffset ? Math.Max(1, eolToken.LexerToken.NewLineCharCount) : 1;
					SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, "", Math.Max(0, lineFromIndex.OverallOffset + caret.TextLocation.Character), deleteLength);
				}
				else
				{
					if (caret.TextLocation.Character == 0)
					{
						if (caret.TextLocation.Line != 0)
						{
							// Remove all newline characters at the end of the previous line.
							var previousLine = document.CurrentSnapshot.LineFromIndex(caret.TextLocation.Line - 1);
							var previousLineToken = previousLine.GetTokenAtIndex(previousLine.TokenCount - 1, true);
							// Backspace at column zero removes the whole line ending of the
							// previous line, one or two characters as the lexer counted them, so a
							// two-character break never splits.
							var newlineCharsStrip = previousLineToken.LexerToken.NewLineCharCount;
							SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, "", Math.Max(0, lineFromIndex.OverallOffset + caret.TextLocation.Character - newlineCharsStrip), newlineCharsStrip);
						}
					}
					else
					{
						SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, "", Math.Max(0, lineFromIndex.OverallOffset + caret.TextLocation.Character - 1), 1);
					}
				}
			}
		}

		private void DeleteWordHelper(bool previous)
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;

			if (document.IsReadOnly) { return; }

			if (this.SelectionLength > 0)
			{
				this.SelectedText = "";
			}
			else
			{
				Caret caret = documentView.Caret;
				TextDocumentSnapshot currentSnapshot = document.CurrentSnapshot;
				TextLocation currentTextLocation = caret.TextLocation;

				TextSpan currentWordSpan = SyntaxEditorUtilities.GetSpanOfWordOrTokenAtLocation(currentSnapshot, currentTextLocation);

				// Not previous, get the offset and length between the current caret location and the end of the word.
				if (previous == false)
				{
					// The length runs from the caret to the end of the word or token span around
					// it. If the caret sits at the span end it is zero.
					int wordLength = currentWordSpan.End - caret.SnapshotPoint.Position;
					SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, "",
						caret.SnapshotPoint.Position,
						wordLength);
				}
				// Previous, get the offset and length between the beginning of the word and the current caret location.
				else
				{
					int wordLength = 0;
					int offset;

					if (caret.SnapshotPoint.Position != currentWordSpan.Start)
					{
						// Inside a word, the part from the word start to the caret is deleted.
						offset = caret.SnapshotPoint.Position - currentWordSpan.Start;
						SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, "", caret.SnapshotPoint.Position - offset, offset);
					}
					else
					{
						currentSnapshot.LineFromIndex(caret.TextLocation.Line);

						if (currentTextLocation.Character == 0)
						{
							if (currentTextLocation.Line != 0)
							{
								// Delete the newline characters of the previous line together with the word
								// at the end of the previous line.
								SnapshotLineInfo previousLine = document.CurrentSnapshot.LineFromIndex(currentTextLocation.Line - 1);
								// At column zero the previous line's break is removed together
								// with the word or token at the end of that line. The length is
								// the break plus that span, starting at the span's offset.
								wordLength = previousLine.GetTokenAtIndex(previousLine.TokenCount - 1, true).LexerToken.NewLineCharCount;

								TextSpan previousLineEoLWord = SyntaxEditorUtilities.GetSpanOfWordOrTokenAtLocation(currentSnapshot,
									new TextLocation(previousLine.LineIndex, Math.Max(0, previousLine.TextLength - 1)));

								wordLength += previousLineEoLWord.Length;
								SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, "", previousLineEoLWord.Offset, wordLength);
							}
						}

						// If on first character of current caret text location, then move to the previous text location and
						// calculate the offset and length of the word.
						else
						{
							// At the start of a word the span just to the left, one column back,
							// is deleted.
							TextLocation previousTextLocation = new TextLocation(currentTextLocation.Line, currentTextLocation.Character - 1);
							TextSpan previousWordSpan = SyntaxEditorUtilities.GetSpanOfWordOrTokenAtLocation(currentSnapshot, previousTextLocation);
							wordLength = previousWordSpan.Length;
							SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, "", previousWordSpan.Offset, wordLength);
						}
					}
				}
			}
		}

		private void EndCompositionIfActive()
		{
			// SetSelectText causes the IME to end the composition. In order to keep the 
			// caret in the same place as the view we store the current selection start/end
			// and use it later once the reparenting is complete.
			if (this.DocumentView.ImeEditorHelperState.IsInComposition)
			{
				EditorDocumentView documentView = this.DocumentView;
				int start = (int)this.SelectionStart;
				int length = (int)this.SelectionEnd;
				documentView.ForceImeCompositionEnd();
				// Offsets taken before the composition ended are rebound to the snapshot the IME
				// leaves behind so that the selection survives the change.
				this.SelectionStart = new SnapshotPoint(documentView.CurrentSnapshot, start);
				this.SelectionEnd = new SnapshotPoint(documentView.CurrentSnapshot, length);
			}
		}

		private void EnsureSelectionEndCharacterIsInView()
		{
			// This is deferred to the dispatcher so that it runs after the layout or caret update
			// in progress. The end is reread when it runs, so it reflects the latest value rather
			// than the one at call time.
			this.SyntaxEditor.Dispatcher.BeginInvoke(new Action(() =>
			{
				DocumentViewBase documentView = this.DocumentView;
				DocumentViewLine viewLine = documentView.ViewLineFromLineIndex(this._selectionEnd.GetTextLocation().Line);

				if (viewLine != null)
					documentView.EnsureCharacterInView(viewLine, this._selectionEnd.GetTextLocation().Character, PointTrackingMode.Zero);
			}));
		}
		private int GetPixelsToScrollFromDistance(double distance)
		{
			if (distance < 30.0)
				return 1;
			else if (distance < 50.0)
				return 2;
			else if (distance < 70.0)
				return 3;
			else if (distance < 100.0)
				return 4;
			else
				return 5;
		}

		/// <summary>
		/// Auto-scroll speed grows with how far the pointer is outside the text area, in pixels.
		/// Example: 40 px above scrolls 3 lines per tick, and 120 px scrolls 10.
		/// </summary>
		private int GetLinesToScrollFromDistance(double distance)
		{
			if (distance < 30.0)
				return 1;
			else if (distance < 50.0)
				return 3;
			else if (distance < 70.0)
				return 5;
			else if (distance < 100.0)
				return 7;
			else
				return 10;
		}

		private void MoveLeftRight(bool moveLeft, bool moveByWord, bool select)
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			int increment = moveLeft ? -1 : 1;

			TextLocation caretTextLocation = caret.TextLocation;

			if (increment == -1 && caretTextLocation.Character == 0)
			{
				if (caretTextLocation.Line != 0)
				{
					TextDocumentSnapshot currentSnapshot = document.CurrentSnapshot;
					SnapshotLineInfo previousLine = currentSnapshot.LineFromIndex(caretTextLocation.Line - 1);
					Token eolToken = previousLine.GetTokenAtIndex(previousLine.TokenCount - 1, true);
					// Moving left from column zero steps back over the previous line's whole
					// break. Its length comes from the lexer, so it may be 1 or 2.
					increment = -1 * eolToken.LexerToken.NewLineCharCount;
				}
			}
			else
			{
				// If this is a newline token then skip over it as a whole.
				SnapshotLineInfo currentLine = document.CurrentSnapshot.LineFromIndex(caretTextLocation.Line);
				Token eolToken = currentLine.GetTokenAtIndex(currentLine.TokenCount - 1, true);

				// Moving right from the start of the line-break token skips the whole break in one
				// step.
				if (increment == 1 && document.CurrentSnapshot.OffsetFromLocation(caretTextLocation) == eolToken.OverallOffset)
					increment = eolToken.LexerToken.NewLineCharCount;
			}

			// If line is visible use the view to offset otherwise use the document
			if (!documentView.GetIsLineInView(caretTextLocation.Line, false))
			{
				documentView.BringLineIntoView(caretTextLocation.Line, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					this.MoveLeftRightHelper(document, increment, caret, moveByWord, select);

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				this.MoveLeftRightHelper(document, increment, caret, moveByWord, select);
			}
		}

		private void MoveLeftRightHelper(TextDocument document, int increment, Caret caret, bool moveByWord, bool select)
		{
			#region Cancel Selection

			// A zero step, for example at column zero of line 0, does nothing.
			if (increment == 0) { return; }
			// A plain character move with a selection only collapses it, leaving the caret at the
			// edge in the direction of travel. IsNormalized decides which raw endpoint lies on
			// that side.
			if (moveByWord == false && select == false && SelectionLength > 0)
			{
				if (increment < 0)
				{
					if (this.IsNormalized)
					{
						this.SelectionStart = this.SelectionEnd;
						this.RaiseAllNotificationsHelper();
					}
					else
					{
						this.CancelCurrentSelection(false);
					}
				}
				else
				{
					if (this.IsNormalized)
					{
						this.CancelCurrentSelection(false);
					}
					else
					{
						this.SelectionStart = this.SelectionEnd;
						this.RaiseAllNotificationsHelper();
					}
				}

				return;
			}

			#endregion Cancel Selection

			if (moveByWord == false && select)
			{
				// Update the selection end snapshot point
				this.SelectionEnd = SyntaxEditorUtilities.NewSnapshotPointFromOldSnapshotPointAddingCharacters(document.CurrentSnapshot, this.SelectionEnd, increment);
			}
			else
			{
				#region MoveToWord

				if (moveByWord)
				{
					// Word moves start from the selection end, which the caret follows, not from
					// the caret itself.
					TextLocation textLocationToMoveTo = SyntaxEditorUtilities.GetAdjacentTokenOrWordLocation(document.CurrentSnapshot, this.SelectionEnd.GetTextLocation(), (increment > 0));

					// Update the selection if a shift key is down.
					if (select == false)
					{
						if (this.SelectionLength > 0)
							this.CancelCurrentSelection(true);
						// The caret is moved by the difference between the target and its own
						// location.
						caret.Move(textLocationToMoveTo.Line - caret.TextLocation.Line, textLocationToMoveTo.Character - caret.TextLocation.Character, true, true);

					}
					else
					{
						//Update the selection end snapshot point
						this.SelectionEnd = SnapshotPoint.FromTextLocation(textLocationToMoveTo, document.CurrentSnapshot);
					}
				}
				#endregion MoveToWord
				#region Not MoveToWord
				else
				{
					if (increment < 0)
					{
						caret.MoveLeft();
					}
					else
					{
						caret.MoveRight();
					}
				}

				#endregion Not MoveToWord

				DocumentViewLine viewLine = this.DocumentView.ViewLineFromLineIndex(caret.TextLocation.Line);

				// Ensure the caret is visible
				if (viewLine != null)
					this.DocumentView.EnsureCharacterInView(viewLine, caret.TextLocation.Character, PointTrackingMode.Zero, true);
			}

			// Every horizontal move resets the preferred column, so the next vertical move starts
			// from here.
			caret.PreferredCharacterPosition = caret.TextLocation.Character;
		}

		private void MovePageUpDown(bool moveUp, bool select, bool restrictToCurrentPage)
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			// The caret pixel position is taken before scrolling. After the page scroll the same
			// screen point maps to the line one page away.
			Point oldCaretPixelLocation = caret.PixelLocation;

			// With the first or last line already visible a page move cannot scroll, so it jumps
			// to that end line at the preferred column.
			if (moveUp && documentView.IsFirstLineInView)
			{
				TextLocation firstTextLocationInMoveUpDownHelper = SyntaxEditorUtilities.EnsureTextLocationIsValid(document.CurrentSnapshot, new TextLocation(0, caret.PreferredCharacterPosition));
				if (select)
				{
					this.SelectionEnd = SnapshotPoint.FromTextLocation(firstTextLocationInMoveUpDownHelper, document.CurrentSnapshot);
				}
				else
				{
					caret.SetSnapshotPoint(firstTextLocationInMoveUpDownHelper, true);
				}
				return;
			}
			else if (moveUp == false && documentView.IsLastLineInView)
			{
				TextLocation firstTextLocationInMoveUpDownHelper = SyntaxEditorUtilities.EnsureTextLocationIsValid(document.CurrentSnapshot, new TextLocation(document.CurrentSnapshot.LineCount - 1, caret.PreferredCharacterPosition));
				if (select)
				{
					this.SelectionEnd = SnapshotPoint.FromTextLocation(firstTextLocationInMoveUpDownHelper, document.CurrentSnapshot);
				}
				else
				{
					caret.SetSnapshotPoint(firstTextLocationInMoveUpDownHelper, true);
				}
				return;
			}

			// If restrict to page is true and the caret/selection end is currently on the first/last line in view,
			// you should not be able to move past the end of the view.
			if (restrictToCurrentPage)
			{
				if (select)
				{
					if (moveUp)
					{
						if (this.SelectionEnd.GetTextLocation().Line == documentView.FirstVisibleLineNumber) { return; }
					}
					if (moveUp == false)
					{
						if (this.SelectionEnd.GetTextLocation().Line == documentView.LastVisibleLineNumber) { return; }
					}
				}
				else
				{
					if (moveUp)
					{
						if (caret.TextLocation.Line == documentView.FirstVisibleLineNumber) { return; }
					}
					if (moveUp == false)
					{
						if (caret.TextLocation.Line == documentView.LastVisibleLineNumber) { return; }
					}
				}
			}

			// Bring one page up / down in view if restriction is false.
			if (restrictToCurrentPage == false)
			{
				if (moveUp) { documentView.ScrollManager.ScrollPageUp(); }
				else { documentView.ScrollManager.ScrollPageDown(); }

				// Wait for the document to be laid out to calculate the new line indexes using the DocumentViewLines
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					this.MovePageUpDownHelper(moveUp, select, restrictToCurrentPage, documentView, document, this, caret, oldCaretPixelLocation);

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				this.MovePageUpDownHelper(moveUp, select, restrictToCurrentPage, documentView, document, this, caret, oldCaretPixelLocation);
			}
		}


		private void MovePageUpDownHelper(bool moveUp, bool select, bool restrictToCurrentPage, EditorDocumentView documentView, TextDocument document, ViewSelectionManager selectionManager, Caret caret, Point oldCaretPixelLocation)
		{
			// This assumes a view line exists at the old caret height after layout.
			DocumentViewLine currentViewLine = documentView.ViewLineFromVerticalOffset(oldCaretPixelLocation.Y);


			TextLocation newTextLocation;
			if (restrictToCurrentPage == true)
			{
				if (moveUp == true)
				{
					newTextLocation = SyntaxEditorUtilities.EnsureTextLocationIsValid(document.CurrentSnapshot, new TextLocation(documentView.FirstVisibleLineNumber, caret.PreferredCharacterPosition));
				}
				else
				{
					newTextLocation = SyntaxEditorUtilities.EnsureTextLocationIsValid(document.CurrentSnapshot, new TextLocation(documentView.LastVisibleLineNumber, caret.PreferredCharacterPosition));
				}
			}
			else
			{
				newTextLocation = currentViewLine.TextLocationFromPoint(oldCaretPixelLocation);
			}

			// Check the index of the first visible view line against the document's first line index
			// to determine whether the view shows the first line of the document.
			DocumentViewLineCollection viewLines = documentView.VisibleLines;
			if (moveUp == true && viewLines.Count > 0)
			{
				if (viewLines[0].SnapshotLineInfo.LineIndex == 0)
				{
					newTextLocation = new TextLocation(0, newTextLocation.Character);
				}
			}

			if (select)
			{
				//Update the selection end snapshot point
				selectionManager.SelectionEnd = SnapshotPoint.FromTextLocation(newTextLocation, document.CurrentSnapshot);
			}
			else
			{
				caret.SetSnapshotPoint(newTextLocation, true);
			}
		}

		private void MoveUpDown(bool moveUp, bool select)
		{
			if (this.DocumentView == null || this.DocumentView.Document == null) { return; }

			EditorDocumentView documentView = this.DocumentView;
			TextDocument document = documentView.Document;
			Caret caret = documentView.Caret;

			int increment = moveUp ? -1 : 1;

			if (select)
			{
				TextLocation currentTextLocation = this.SelectionEnd.GetTextLocation();

				DocumentViewLine viewLineFromLineIndex = documentView.ViewLineFromLineIndex(currentTextLocation.Line);
				bool isViewSynchronous = false;

				if (viewLineFromLineIndex == null)
				{
					// If none of the line is visible, then the offset or the line cannot be calculated, so bring that entire line into view.
					if (increment == 1) { documentView.BringLineIntoView(currentTextLocation.Line + 1, true); }
					else { documentView.BringLineIntoView(currentTextLocation.Line - 1, true); }

					isViewSynchronous = true;
				}
				// Bring the view down per line if moving down
				else if (increment == 1 && viewLineFromLineIndex.IsLastVisibleLine == true && viewLineFromLineIndex.IsLastLine == false)
				{
					documentView.ScrollManager.ScrollLineDown();

					isViewSynchronous = true;
				}
				// Bring the view up per line if moving up
				else if (increment == -1 && viewLineFromLineIndex.IsFirstVisibleLine == true && viewLineFromLineIndex.IsFirstLine == false)
				{
					documentView.ScrollManager.ScrollLineUp();

					isViewSynchronous = true;
				}

				// The preferred column is used rather than the current one, so moving through
				// short lines keeps the original column.
				TextLocation oldLocation = new TextLocation(currentTextLocation.Line, caret.PreferredCharacterPosition);

				// The snapshot is captured now, so a deferred handler works against the snapshot
				// of the keypress.
				TextDocumentSnapshot currentSnapshot = document.CurrentSnapshot;

				// If the line needed to be scrolled into view, wait for view to be laid out before updating the caret location.
				if (isViewSynchronous)
				{
					EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
					layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
					{
						//Update the selection end snapshot point
						this.SelectionEnd = SyntaxEditorUtilities.SnapshotPointFromTextLocationAddingLines(currentSnapshot, oldLocation, increment);

						// Unsubscribe from the event after all operations are complete
						documentView.LayoutChanged -= layoutChanged;
					};
					documentView.LayoutChanged += layoutChanged;
				}
				else
				{
					//Update the selection end snapshot point
					this.SelectionEnd = SyntaxEditorUtilities.SnapshotPointFromTextLocationAddingLines(currentSnapshot, oldLocation, increment);
				}

				return;
			}

			TextLocation location = caret.TextLocation;

			if (documentView.GetIsLineInView(location.Line, false) == false)
			{
				documentView.BringLineIntoView(location.Line, true);
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = delegate (object sender, DocumentViewLayoutChangedEventArgs args)
				{
					this.MoveUpDownHelper(increment, caret);

					// Unsubscribe from the event after all operations are complete
					documentView.LayoutChanged -= layoutChanged;
				};
				documentView.LayoutChanged += layoutChanged;
			}
			else
			{
				this.MoveUpDownHelper(increment, caret);
			}
		}

		private void MoveUpDownHelper(int increment, Caret caret)
		{
			if (increment == -1)
			{
				caret.MoveUp();
			}
			else
			{
				caret.MoveDown();
			}

			DocumentViewLine viewLine = this.DocumentView.ViewLineFromLineIndex(caret.TextLocation.Line);

			// Ensure the caret is visible
			if (viewLine != null)
				this.DocumentView.EnsureCharacterInView(viewLine, caret.TextLocation.Character, PointTrackingMode.Zero, true);
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			int linesToScrollPerTick = 1;

			EditorDocumentView documentView = this.DocumentView;
			EditorDocumentViewTextArea textArea = documentView.Presenter.TextArea;

			// The last move point is reused on every tick because the timer keeps going while the
			// mouse is still.
			bool mouseAboveTextArea = textArea.IsPointAbove(this._lastMouseMovePointInTextAreaCoordinates);
			bool mouseBelowTextArea = textArea.IsPointBelow(this._lastMouseMovePointInTextAreaCoordinates);
			bool mouseLessThanMinX = textArea.IsPointLeft(this._lastMouseMovePointInTextAreaCoordinates);
			bool mouseGreaterThanMaxX = textArea.IsPointRight(this._lastMouseMovePointInTextAreaCoordinates);

			double distance = 0;
			double horizontalDistance = 0;

			if (mouseAboveTextArea)
			{
				// Above the area Y is negative, so its magnitude is the distance.
				linesToScrollPerTick = this.GetLinesToScrollFromDistance(Math.Abs(this._lastMouseMovePointInTextAreaCoordinates.Y));
				documentView.ScrollManager.ScrollLinesUp(linesToScrollPerTick);
			}
			else if (mouseBelowTextArea)
			{
				linesToScrollPerTick = this.GetLinesToScrollFromDistance(this._lastMouseMovePointInTextAreaCoordinates.Y - textArea.ActualHeight);
				documentView.ScrollManager.ScrollLinesDown(linesToScrollPerTick);
			}
			// Handle a selection that started in the line number margin
			else if (this._mouseDownOriginatedInLineNumberMargin)
			{
				TextLocation currentTextLocation = documentView.TextLocationFromScreenPoint(this._lastMouseMovePointInTextAreaCoordinates);
				if (currentTextLocation.Line >= this.SelectionStart.GetTextLocation().Line)
				{
					if (currentTextLocation.Line < documentView.CurrentSnapshot.LineCount - 1)
					{
						currentTextLocation = new TextLocation(currentTextLocation.Line + 1, 0);
					}
					else
					{
						currentTextLocation = SyntaxEditorUtilities.EnsureTextLocationIsValid(documentView.CurrentSnapshot, new TextLocation(currentTextLocation.Line, int.MaxValue));
					}
				}
				else
				{
					currentTextLocation = new TextLocation(currentTextLocation.Line, 0);
				}

				//Update the selection end snapshot point
				this.SelectionEnd = SnapshotPoint.FromTextLocation(currentTextLocation, documentView.CurrentSnapshot);
			}

			if (mouseLessThanMinX && !_mouseDownOriginatedInLineNumberMargin)
			{
				// Horizontal range scrolling
				distance = 3 * Math.Abs(textArea.AdjustTextAreaPointForHorizontalLineOffset(this._lastMouseMovePointInTextAreaCoordinates).X);
				documentView.ScrollManager.ScrollLeft(distance);

				this.SelectionEnd = documentView.SnapshotPointFromScreenPoint(
					new Point(
						this._lastMouseMovePointInTextAreaCoordinates.X - distance, this._lastMouseMovePointInTextAreaCoordinates.Y));
			}
			else if (mouseGreaterThanMaxX && !_mouseDownOriginatedInLineNumberMargin)
			{
				DocumentViewLine line = documentView.ViewLineFromVerticalOffset(this._lastMouseMovePointInTextAreaCoordinates.Y);

				double maxLineWidth = line.LineWidth - textArea.ActualWidth;
				// Scrolling right happens only while the line under the pointer is wider than the
				// area and not yet fully scrolled.
				if (maxLineWidth > 0 && documentView.HorizontalLineOffset < maxLineWidth)
				{
					// Horizontal range scrolling
					horizontalDistance = 3 * (textArea.AdjustTextAreaPointForHorizontalLineOffset(this._lastMouseMovePointInTextAreaCoordinates).X - textArea.ActualWidth);
					documentView.ScrollManager.ScrollRight(horizontalDistance);

					this.SelectionEnd = documentView.SnapshotPointFromScreenPoint(
						new Point(
							this._lastMouseMovePointInTextAreaCoordinates.X + horizontalDistance, this._lastMouseMovePointInTextAreaCoordinates.Y));
				}
			}
			EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
			layoutChanged = delegate (object s, DocumentViewLayoutChangedEventArgs args)
			{
				// After the scroll's layout the end is placed on the first or last visible line.
				// This is skipped if the drag ended or the timer stopped in the meantime.
				if (this.Timer.IsEnabled == true && this._mouseIsDown)
				{
					DocumentViewLineCollection viewLines = documentView.VisibleLines;

					if (_mouseDownOriginatedInLineNumberMargin)
					{
						var cursorYLocation = mouseAboveTextArea ? new Point(0, 0) : new Point(0, viewLines[viewLines.Count - 1].Bounds.Top);
						TextLocation currentTextLocation = documentView.TextLocationFromScreenPoint(cursorYLocation);
						if (currentTextLocation.Line >= this.SelectionStart.GetTextLocation().Line)
						{
							if (currentTextLocation.Line < documentView.CurrentSnapshot.LineCount - 1)
							{
								currentTextLocation = new TextLocation(currentTextLocation.Line + 1, 0);
							}
							else
							{
								currentTextLocation = SyntaxEditorUtilities.EnsureTextLocationIsValid(documentView.CurrentSnapshot, new TextLocation(currentTextLocation.Line, int.MaxValue));
							}
						}
						else
						{
							currentTextLocation = new TextLocation(currentTextLocation.Line, 0);
						}

						//Update the selection end snapshot point
						this.SelectionEnd = SnapshotPoint.FromTextLocation(currentTextLocation, documentView.CurrentSnapshot);
					}
					// If the mouse is outside the bounds of the text area, select the line beyond the view
					else if (mouseAboveTextArea)
					{
						// Expand the selection to the first view line
						this.SelectionEnd = documentView.SnapshotPointFromScreenPoint(new Point(this._lastMouseMovePointInTextAreaCoordinates.X, 0));
					}
					else if (mouseBelowTextArea)
					{
						// Expand the selection to the last view line
						this.SelectionEnd = documentView.SnapshotPointFromScreenPoint(new Point(this._lastMouseMovePointInTextAreaCoordinates.X, viewLines[viewLines.Count - 1].Bounds.Top));
					}
				}

				// Unsubscribe from the event after all operations are complete
				documentView.LayoutChanged -= layoutChanged;
			};
			// The layout handler is attached only for vertical scrolling. Horizontal scrolling
			// already set the end above, and the handler would otherwise stay attached with no
			// layout change pending.
			if (mouseAboveTextArea | mouseBelowTextArea)
			{
				documentView.LayoutChanged += layoutChanged;
			}
		}

		private void RaiseAllNotificationsHelper()
		{
			this.RaisePropertyChanged("SelectionStart");
			this.RaisePropertyChanged("SelectionEnd");
			this.RaiseSelectionChangedEvents();
		}
		private void RaisePropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void SetSelectedText(string text, bool preserveSelection)
		{
			// The flag is read by the SelectedText setter, and the finally block restores it even
			// if the replace throws. The preserveSelection argument is not read here, so the
			// selection is always preserved on this path.
			this._preserveSelectionOnSelectedTextSet = true;
			try
			{
				this.SelectedText = text;
			}
			finally
			{
				this._preserveSelectionOnSelectedTextSet = false;
			}
		}

		private void UpdateCommandsStatus()
		{
			// Inform the commanding system that the command status has changed.
			CommandSourceManager.NotifyCanExecuteChanged(typeof(SyntaxEditorCommand));
		}

		private void UpdateNormalizedLocations()
		{
			// Normalization rule: when start lies after end the normalized pair is swapped and
			// IsNormalized is true; otherwise it mirrors start and end and IsNormalized is false.
			// Example: start at 12, end at 5 gives normalized 5..12 with IsNormalized true. Equal
			// points take the else branch, so an empty selection is never marked normalized.
			if (SyntaxEditorUtilities.IsFirstSnapshotPointAfterSecondSnapshotPoint(this._selectionStart, this._selectionEnd) == true)
			{
				if (this._selectionEndNormalized != this._selectionStart || this._selectionStartNormalized != this._selectionEnd)
				{
					this._selectionEndNormalized = this._selectionStart;
					this._selectionStartNormalized = this._selectionEnd;
				}

				this.IsNormalized = true;
			}
			else
			{
				if (this._selectionEndNormalized != this._selectionEnd || this._selectionStartNormalized != this._selectionStart)
				{
					this._selectionEndNormalized = this._selectionEnd;
					this._selectionStartNormalized = this._selectionStart;
				}

				this.IsNormalized = false;
			}

			// The normalized change notifications follow the same suppression flag as the others,
			// so batched callers see them only through their own final raise.
			if (this._suppressPropertyChangedNotifications == false)
			{
				this.RaisePropertyChanged("SelectionStartNormalized");
				this.RaisePropertyChanged("SelectionEndNormalized");
			}
		}

		#endregion Private Methods

		#endregion Methods

		#region Events

		/// <summary>
		/// This event is raised when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion Events
	}
}
