/*
 * Turns keyboard and text-input events for a syntax editor view into caret moves, selection
 * changes, clipboard calls, undo/redo and text edits. OnKeyDown dispatches on the key and the
 * modifier state. It handles navigation and commands directly, and encodes Enter, Escape,
 * Backspace and Tab as one-character strings for ProcessText, the same routine that OnTextInput
 * feeds typed text into. ProcessText first re-anchors the caret to the current snapshot. It then
 * chooses between replacing the selection, indenting or outdenting lines, soft or hard tab entry,
 * Ctrl+Enter line insertion, and insert or overtype editing. Shift+Tab removal relies on
 * GetColumnFromCharacterOffset, and Ctrl+Up/Down scrolls first and corrects the caret on the next
 * layout pass.
 */
using Infragistics;
using Infragistics.Controls;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;
using Infragistics.Windows.Ime;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Holds no editing state of its own; every operation reads the caret, selection manager and
    /// document from the view and editor each time it runs, so it always works against whatever
    /// document is current.
    /// </summary>
    internal class ViewKeyboardHandler
    {
        /// <summary>
        /// Matched against typed text and line contents to detect tab entry, soft-tab expansion and
        /// Shift+Tab outdenting.
        /// </summary>
        private readonly char TABCHAR = '\t';
        /// <summary>
        /// ASCII escape character; OnKeyDown sends it through ProcessText for the Escape key, where
        /// it cancels a drag or the selection.
        /// </summary>
        private readonly char ESCAPECHAR = (char)27;
        /// <summary>
        /// Counted as removable whitespace, along with tabs, when Shift+Tab walks back from the
        /// caret.
        /// </summary>
        private readonly char SPACECHAR = ' ';

        /// <summary>
        /// Both the view and its SyntaxEditor must be non-null. The editor reference is captured
        /// once here, so later handling uses this instance rather than re-reading it from the view.
        /// </summary>
        internal ViewKeyboardHandler(EditorDocumentView documentView)
        {
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            CoreUtilities.ValidateNotNull(documentView.SyntaxEditor, "documentView.SyntaxEditor");
            this.DocumentView = documentView;
            this.SyntaxEditor = documentView.SyntaxEditor;
        }

        #region Properties

        private EditorDocumentView DocumentView
        {
            get;
            set;
        }

        private XamSyntaxEditor SyntaxEditor
        {
            get;
            set;
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Passed by ref so the caller sees the Handled flag; keys left unhandled go on to normal
        /// routing and may later arrive through OnTextInput.
        /// </summary>
        internal void OnKeyDown(ref KeyEventArgs e)
        {
            // In a designer surface, keystrokes must not edit or move anything.
            if (DesignerProperties.GetIsInDesignMode(this.SyntaxEditor))
                return;
            var documentView = this.DocumentView;
            var caret = documentView.Caret;
            var selectionManager = documentView.SelectionManager;
            var editor = this.SyntaxEditor;
            var document = editor.Document;

            // Logs every key with the presenter's IME debug id, so key events can be matched
            // against IME composition traces.
            ImeDebugHelpers.WriteImeDebugMessage("@@@@   In ViewKeyboardHandler.OnKeyDown. Key = '" + e.Key.ToString() + "'", ((IImeEditor)documentView.Presenter).DebugId);

            #region Early exit if composition

            // While an IME composition is active the IME owns the keystrokes, so none of the
            // shortcuts below may fire and the event is left unhandled.
            if (documentView.ImeEditorHelperState.IsInComposition)
                return;

            #endregion //Early exit if composition

            switch (e.Key)
            {
                #region Insert Key

                // Shift+Insert pastes and Ctrl+Insert copies. A plain Insert toggles between
                // insert and overtype modes, and that toggle leaves e.Handled false.
                case Key.Insert:
                    {
                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Shift) && document != null)
                        {
                            selectionManager.Paste();
                            e.Handled = true;
                            break;
                        }

                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control) && document != null)
                        {
                            selectionManager.Copy();
                            e.Handled = true;
                            break;
                        }

                        // This mode is read later by ProcessText to choose between inserting at
                        // the caret and replacing one character.
                        if (editor.TextUpdateMode == EditorDocumentViewTextUpdateMode.OverType)
                            editor.TextUpdateMode = EditorDocumentViewTextUpdateMode.Insert;
                        else
                            editor.TextUpdateMode = EditorDocumentViewTextUpdateMode.OverType;

                        break;
                    }

                #endregion //Insert Key

                #region Character Keys

                // These keys produce no usable TextInput, so each is turned into a control string
                // and run through the same ProcessText path as typed text.
                case Key.Escape:
                case Key.Enter:
                case Key.Back:
                    {
                        // If the document is read only, just do nothing.
                        if (document == null || document.IsReadOnly)
                            break;

                        string text = "";

                        // ProcessText recognises "\r\n" and swaps it for the document's own
                        // newline sequence, so the literal used here does not decide the line
                        // ending that is stored.
                        if (e.Key == Key.Enter)
                            text = "\r\n";
                        else if (e.Key == Key.Escape)
                            text = new string(ESCAPECHAR, 1);
                        else if (e.Key == Key.Back)
                            text = new string('\b', 1);

                        // The result is ignored and the key is marked handled anyway. Escape
                        // therefore never bubbles, even though ProcessText reports it as
                        // unhandled.
                        this.ProcessText(text);

                        e.Handled = true;

                        break;
                    }

                #endregion //Character Keys

                #region Arrow Keys

                // Shift extends the selection by a line, no modifier moves the caret, and Ctrl
                // scrolls the view while keeping the caret inside the visible lines.
                case Key.Up:
                case Key.Down:
                    {
                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Shift))
                        {
                            if (e.Key == Key.Up)
                                selectionManager.SelectUp();
                            else
                                selectionManager.SelectDown();
                        }
                        else if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.None))
                        {
                            if (e.Key == Key.Up)
                                selectionManager.MoveUp();
                            else
                                selectionManager.MoveDown();
                        }
                        else if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control))
                        {
                            ProcessCtrlUpDownHelper(e.Key == Key.Up,
                                                    documentView, document, caret);
                        }

                        // Set even when the modifier combination matched no branch, so Up/Down
                        // never reach other handlers.
                        e.Handled = true;

                        break;
                    }
                case Key.Right:
                case Key.Left:
                    {
                        // All three modifier states are read before branching. Within each
                        // direction Ctrl is tested first, then Shift, then Ctrl+Shift, and the
                        // first true test wins.
                        bool ctrl = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control);
                        bool shift = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Shift);
                        bool ctrlShift = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control | ModifierKeys.Shift);

                        // Left and Right mirror each other: word moves for Ctrl, character
                        // selection for Shift, word selection for Ctrl+Shift and a
                        // single-character move otherwise.
                        if (e.Key == Key.Left)
                        {
                            if (ctrl)
                                selectionManager.MoveToPreviousWord();
                            else if (shift)
                                selectionManager.SelectPreviousCharacter();
                            else if (ctrlShift)
                                selectionManager.SelectPreviousWord();
                            else
                                selectionManager.MoveToPreviousCharacter();
                        }
                        else
                        {
                            if (ctrl)
                                selectionManager.MoveToNextWord();
                            else if (shift)
                                selectionManager.SelectNextCharacter();
                            else if (ctrlShift)
                                selectionManager.SelectNextWord();
                            else
                                selectionManager.MoveToNextCharacter();
                        }

                        e.Handled = true;

                        break;
                    }
                // Unlike the arrow keys, Shift is tested before Ctrl here, followed by Ctrl+Shift.
                case Key.PageUp:
                case Key.PageDown:
                    {
                        bool ctrl = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control);
                        bool shift = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Shift);
                        bool ctrlShift = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control | ModifierKeys.Shift);

                        if (e.Key == Key.PageUp)
                        {
                            // Shift selects a page, Ctrl jumps to the top of the visible page,
                            // Ctrl+Shift selects to it, and no match scrolls a page.
                            if (shift)
                                selectionManager.SelectPageUp();
                            else if (ctrl)
                                selectionManager.MoveToTopOfPage();
                            else if (ctrlShift)
                                selectionManager.SelectToTopOfPage();
                            else
                                selectionManager.MovePageUp();
                        }
                        else
                        {
                            if (shift)
                                selectionManager.SelectPageDown();
                            else if (ctrl)
                                selectionManager.MoveToBottomOfPage();
                            else if (ctrlShift)
                                selectionManager.SelectToBottomOfPage();
                            else
                                selectionManager.MovePageDown();
                        }

                        e.Handled = true;

                        break;
                    }

                #endregion //Arrow Keys

                #region Delete Key

                // Without modifiers the character at the caret is deleted; with Ctrl the rest of
                // the current word is deleted. Any other combination does nothing but is still
                // marked handled.
                case Key.Delete:
                    {
                        // If the document is read only, just do nothing.
                        if (document == null || document.IsReadOnly)
                            break;

                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.None))
                        {
                            selectionManager.DeleteCurrentCharacter();
                        }
                        else if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control))
                        {
                            selectionManager.DeleteToEndOfCurrentWord();
                        }
                        e.Handled = true;

                        break;
                    }

                #endregion //Delete Key

                #region Home Key

                // Smart Home toggles between the first non-whitespace character and column 0. On
                // the line "    foo" the first non-whitespace location is character 4: a caret at
                // 7 moves to 4, and a caret already at 4 moves to 0.
                case Key.Home:
                    {
                        var ctrl = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control);
                        var shift = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Shift);
                        var ctrlShift = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control | ModifierKeys.Shift);

                        // The snapshot is needed for the first-token lookup, so without a document
                        // the key stays unhandled even though the modifiers were already read.
                        if (document == null)
                            break;

                        TextDocumentSnapshot snapshot = document.CurrentSnapshot;

                        if (ctrl)
                            selectionManager.MoveToStartOfDocument();
                        else
                        {
                            // Only the Character of this location is compared with the caret's;
                            // its line is the caret's own line.
                            TextLocation location = SyntaxEditorUtilities.GetLocationOfFirstNonWhitespaceTokenOnLine(snapshot, caret.TextLocation.Line);

                            if (shift)
                            {
                                if (caret.TextLocation.Character == location.Character)
                                    selectionManager.SelectToStartOfLine();
                                else
                                    selectionManager.SelectToFirstNonWhitespaceOnLine();
                            }
                            else if (ctrlShift)
                            {
                                selectionManager.SelectToStartOfDocument();
                            }
                            else
                            {
                                // A plain Home collapses any selection before moving, so the
                                // result is a bare caret rather than a shrunken selection.
                                if (selectionManager.SelectionLength > 0)
                                    selectionManager.CancelCurrentSelection(true);

                                if (caret.TextLocation.Character == location.Character)
                                    selectionManager.MoveToStartOfLine();
                                else
                                    selectionManager.MoveToFirstNonWhitespaceOnLine();
                            }
                        }

                        e.Handled = true;

                        break;
                    }

                #endregion //Home Key

                #region End Key

                // Ctrl alone goes to the document end and Shift alone selects to the line end. The
                // remaining branch covers both modifiers or neither.
                case Key.End:
                    {
                        var ctrl = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control);
                        var shift = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Shift);
                        var ctrlShift = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control | ModifierKeys.Shift);

                        if (ctrl && !shift)
                        {
                            // Any selection is collapsed first so the move to the document end
                            // leaves no selection.
                            if (selectionManager.SelectionLength > 0)
                                selectionManager.CancelCurrentSelection(false);

                            selectionManager.MoveToEndOfDocument();
                        }
                        else if (!ctrl && shift)
                        {
                            selectionManager.SelectToEndOfLine();
                        }
                        else
                        {
                            // In the shared branch the selection is collapsed before either
                            // action, including before SelectToEndOfDocument, so that selection
                            // starts from the caret position after the collapse.
                            if (selectionManager.SelectionLength > 0)
                                selectionManager.CancelCurrentSelection(false);

                            if (ctrlShift)
                                selectionManager.SelectToEndOfDocument();
                            else
                                selectionManager.MoveToEndOfLine();
                        }

                        e.Handled = true;

                        break;
                    }
                #endregion //End Key

                #region Tab Key

                // Handled comes from ProcessText. When the editor does not accept tabs,
                // ProcessText returns false and the Tab key is left for focus navigation.
                case Key.Tab:
                    {
                        // If the document is read only, just do nothing.
                        if (document == null || document.IsReadOnly)
                            break;

                        e.Handled = this.ProcessText(new string(TABCHAR, 1));

                        break;
                    }

                #endregion //Tab Key

                #region Misc key

                // Ctrl+X, Ctrl+V and Ctrl+C need only a document; these cases do not check
                // IsReadOnly.
                case Key.X:
                    {
                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control) && document != null)
                        {
                            selectionManager.Cut();
                            e.Handled = true;
                        }

                        break;
                    }
                case Key.V:
                    {
                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control) && document != null)
                        {
                            selectionManager.Paste();
                            e.Handled = true;
                        }

                        break;
                    }

                case Key.C:
                    {
                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control) && document != null)
                        {
                            selectionManager.Copy();
                            e.Handled = true;
                        }
                        break;
                    }
                // Ctrl+U lowercases the selection and Ctrl+Shift+U uppercases it, and only on a
                // writable document.
                case Key.U:
                    {
                        // If the document is read only, just do nothing.
                        if (document == null || document.IsReadOnly)
                            break;

                        bool ctrl = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control);
                        bool ctrlShift = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control | ModifierKeys.Shift);

                        if (ctrl)
                        {
                            selectionManager.ConvertToLowercase();
                            e.Handled = true;
                        }
                        else if (ctrlShift)
                        {
                            selectionManager.ConvertToUppercase();
                            e.Handled = true;
                        }
                        break;
                    }
                // Ctrl+A selects the whole document; without Ctrl the key is left for text input.
                case Key.A:
                    {
                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control) && document != null)
                        {
                            selectionManager.SelectAll();
                            e.Handled = true;
                        }
                        break;
                    }
                // Ctrl+Y redoes and Ctrl+Z undoes; both are skipped on read-only or missing
                // documents.
                case Key.Y:
                    {
                        // If the document is read only, just do nothing.
                        if (document == null || document.IsReadOnly)
                            break;

                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control))
                        {
                            selectionManager.Redo();
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.Z:
                    {
                        // If the document is read only, just do nothing.
                        if (document == null || document.IsReadOnly)
                            break;

                        if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control))
                        {
                            selectionManager.Undo();
                            e.Handled = true;
                        }
                        break;
                    }

                #endregion //Misc key

                // Every other key is left unhandled, so printable characters arrive later through
                // OnTextInput.
                default:
                    {
                        break;
                    }
            }
		}

        /// <summary>
        /// Routes WPF text composition through the string overload and marks the event handled only
        /// if the text was applied.
        /// </summary>
        internal void OnTextInput(ref TextCompositionEventArgs e)
        {
            e.Handled = this.OnTextInput(e.Text);
        }

        /// <summary>
        /// Returns true when the text was consumed. Design mode, empty text, a missing document or
        /// a read-only document all return false without touching the caret.
        /// </summary>
        internal bool OnTextInput(string text)
        {
            var editor = this.SyntaxEditor;

            if (DesignerProperties.GetIsInDesignMode(editor))
                return false;

            var document = editor.Document;

            if (string.IsNullOrEmpty(text) ||
                document == null ||
                document.IsReadOnly)
                return false;

            // If we are moving between windows handling the text input and it looks like it to could be the tab
            // then just return to prevent the side affects realted to the tab key such as moving to the next
            // tabstop within a Grid or anything hosting the control.
            if (text == Convert.ToString(TABCHAR) && Math.Abs(System.Environment.TickCount - this.DocumentView.Presenter.LastGotFocusTickCount) < 100)
                return false;

            // At this point text is non-empty, which ProcessText relies on when it reads the first
            // character.
            return this.ProcessText(text);
        }

        /// <summary>
        /// Returns the visual column just after the character at characterOffset; the loop includes
        /// that index. Tabs advance to the next multiple of tabExtent. With tabExtent 4 and text
        /// "a\tb", offset 1 gives 'a'→1, then tab→4, so the result is 4. An offset of -1 runs no
        /// iterations and returns 0.
        /// </summary>
        private int GetColumnFromCharacterOffset(String text, int characterOffset)
        {
            // The tab width comes from the view's document, while the text scanned comes from the
            // caller's argument.
            var tabExtent = DocumentView.Document.TabExtent;
            var columnPosition = 0;

            for (int i = 0; i <= characterOffset; i++)
            {
                // Both tab branches give the same result, the next multiple of tabExtent. Below
                // tabExtent, columnPosition % tabExtent equals columnPosition, so the first branch
                // is the modulo formula written out.
                if (text[i] == TABCHAR)
                {
                    // Round to the nearest column boundary
                    if (columnPosition < tabExtent)
                        columnPosition += tabExtent - columnPosition;
                    else
                        columnPosition += tabExtent - (columnPosition % tabExtent);
                }
                else
                    columnPosition++;
            }

            return columnPosition;
        }

		/// <summary>
		/// Scrolls one line without moving the caret. If the scroll pushed the caret off screen, it
		/// is pulled onto the first or last visible line once the new layout is known, because the
		/// visible line range is only correct after layout.
		/// </summary>
		private void ProcessCtrlUpDownHelper(bool up, EditorDocumentView documentView, TextDocument document, Caret caret)
		{
			if (up)
				documentView.ScrollManager.ScrollLineUp();
			else
				documentView.ScrollManager.ScrollLineDown();

			// The delegate is first assigned null so that its body can refer to itself and
			// unsubscribe.
			System.EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
			layoutChanged = delegate(object sender, DocumentViewLayoutChangedEventArgs args)
			{
				// The caret point is translated to the newest snapshot before its line is compared
				// with the visible range, in case edits happened in between.
				SnapshotPoint snapshotPoint = caret.SnapshotPoint.TranslateTo(document.CurrentSnapshot, PointTrackingMode.Positive);
				TextLocation newTextLocation = snapshotPoint.GetTextLocation();

				if (newTextLocation.Line < documentView.FirstVisibleLineNumber)
				{
					if (documentView.SelectionManager.SelectionLength > 0)
						documentView.SelectionManager.CancelCurrentSelection(true);

					// The caret keeps its preferred character position, passed through
					// EnsureTextLocationIsValid against the current snapshot before it is applied,
					// and any selection is dropped first so only a bare caret moves.
					caret.SetSnapshotPoint(SyntaxEditorUtilities.EnsureTextLocationIsValid(document.CurrentSnapshot,
						new TextLocation(documentView.FirstVisibleLineNumber, caret.PreferredCharacterPosition)), true);
				}
				else if (newTextLocation.Line > documentView.LastVisibleLineNumber)
				{
					if (documentView.SelectionManager.SelectionLength > 0)
						documentView.SelectionManager.CancelCurrentSelection(true);

					caret.SetSnapshotPoint(SyntaxEditorUtilities.EnsureTextLocationIsValid(document.CurrentSnapshot,
						new TextLocation(documentView.LastVisibleLineNumber, caret.PreferredCharacterPosition)), true);
				}

				// Unsubscribes on the first layout change whether or not the caret moved, so each
				// Ctrl+Up/Down triggers at most one correction.
				documentView.LayoutChanged -= layoutChanged;
			};

			// The handler is attached after the scroll call; the correction happens when the view
			// next raises LayoutChanged.
			documentView.LayoutChanged += layoutChanged;
		}

        /// <summary>
        /// Deletes the whitespace just before the caret back to the previous tab stop. With
        /// tabExtent 4 and six spaces before a caret at 6: index 5 is removed and column(4)=5 is
        /// not a stop; index 4 is removed and column(3)=4 is a stop. Two characters starting at
        /// index 4 are deleted, leaving four spaces.
        /// </summary>
        private void ProcessShiftTabHelper(EditorDocumentView documentView, TextDocument document, Caret caret, SnapshotLineInfo lineInfo)
        {
            var tabExtent = document.TabExtent;
            var characterOffsetOnLine = caret.SnapshotPoint.GetTextLocation().Character;
            var lineText = lineInfo.GetText(false);
            var charactersToRemove = 0;
            var characterOffsetOfFirstNonWhitespace = 0;
            // Scanning starts at the character left of the caret; a caret at column 0 makes this
            // -1, so the loop never runs and nothing is removed.
            var characterOffsetAdjusted = characterOffsetOnLine - 1;
            bool done = false;

            // Stops at the start of the line, at the first non-whitespace character, or once the
            // remaining text ends on a tab stop.
            while (characterOffsetAdjusted >= 0 && !done)
            {
                char c = lineText[characterOffsetAdjusted];

                // Remove a tab
                if (c == TABCHAR)
                {
                    charactersToRemove++;
                    // The removed characters are contiguous and scanned right to left, so this
                    // always ends as the lowest removed index, which is where deletion starts.
                    characterOffsetOfFirstNonWhitespace = characterOffsetAdjusted;
                    characterOffsetAdjusted--;
                }
                // Remove any empty spaces
                else if (c == SPACECHAR)
                {
                    charactersToRemove++;
                    characterOffsetOfFirstNonWhitespace = characterOffsetAdjusted;
                    characterOffsetAdjusted--;
                }
                // Found a character so stop processing
                else
                    break;

                // If the column lands on a tabstop then stop processing because we have gone back 1 tabstop.
                // This will prevent a condition where we could remove too many whitespace characters.
                done = GetColumnFromCharacterOffset(lineText, characterOffsetAdjusted) % tabExtent == 0;
            }

            // When the caret sits right after non-whitespace, nothing is counted and the document
            // is left untouched.
            if (charactersToRemove > 0)
            {
                // Replacing the counted range with an empty string deletes it; the offset is the
                // line's absolute start plus the first removed index.
                SyntaxEditorUtilities.ReplaceTextHelper(
                    documentView,
                    document,
                    caret.SnapshotPoint,
                    String.Empty,
                    lineInfo.OverallOffset + characterOffsetOfFirstNonWhitespace,
                    charactersToRemove);
            }
        }

		/// <summary>
		/// Applies one piece of text at the caret. It returns true for edits and backspace, and
		/// false for escape, for other control characters, and for tabs the editor does not accept.
		/// Callers must pass non-empty text.
		/// </summary>
		private bool ProcessText(string text)
		{
            var documentView = this.DocumentView;
			var caret = documentView.Caret;
			var editor = this.SyntaxEditor;
			var document = editor.Document;

			// The caret may still point into an older snapshot, so it is moved to the current one
			// first. All offsets below are then computed against the text being edited.
			caret.SetSnapshotPoint(caret.SnapshotPoint.TranslateTo(document.CurrentSnapshot, PointTrackingMode.Positive), false);

			// Despite the name, this holds a line and character pair, which is used both to find
			// the line and to add the character offset to it.
			var characterOffset = caret.TextLocation;
			var lineInfo = document.CurrentSnapshot.LineFromIndex(characterOffset.Line);

            bool isNewLine = false;
            // Any of the four newline spellings is swapped for the document's configured sequence,
            // so Enter and typed line breaks both store consistent line endings.
            if (text == "\r" || text == "\n" || text == "\r\n" || text == "\n\r")
            {
                text = Infragistics.Documents.TextDocumentUtilities.GetNewLineChars(document.NewLineSequence);
                isNewLine = true;
            }

			// Only the first character is used to classify the text, so a multi-character string
			// is treated by its first character.
			var firstChar = text[0];

            // Ctrl+Enter inserts a blank line above and Ctrl+Shift+Enter a blank line below. If
            // both flags end up true, the above branch is tested first and wins.
            bool insertNewLineAbove = isNewLine && PresentationUtilities.IsModifierPressed(ModifierKeys.Control);
            bool insertNewLineBelow = isNewLine && PresentationUtilities.IsModifierPressed(ModifierKeys.Control | ModifierKeys.Shift);

            // Printable categories and newlines are always accepted, but a tab only when the
            // editor accepts tabs. A tab is not a separator character, so otherwise it falls
            // through and returns false.
            if (char.IsLetterOrDigit(firstChar) ||
				char.IsPunctuation(firstChar) ||
				char.IsSeparator(firstChar) ||
				char.IsSymbol(firstChar) ||
				isNewLine ||
                (firstChar == TABCHAR && this.SyntaxEditor.AcceptsTab)) 
            {
				// With a selection, text replaces it and Tab indents or outdents it. The
				// Ctrl+Enter forms are excluded because they cancel the selection instead.
				if (documentView.SelectionManager.SelectionLength > 0 && !insertNewLineAbove && !insertNewLineBelow)
				{
					// A tab with a selection shifts every line the selection spans, starting at
					// the normalized start line, instead of replacing the selected text.
					if (firstChar == TABCHAR)
					{
						ViewSelectionManager selManager = documentView.SelectionManager;

                        if (PresentationUtilities.IsModifierPressed(ModifierKeys.Shift))
                        {
                            document.OutdentLines(selManager.SelectionStartNormalized.GetTextLocation().Line, selManager.TotalLinesSpannedBySelection);
                        }
                        else
                        {
                            // The flag is set only around IndentLines and is cleared in finally,
                            // so an exception cannot leave it stuck. Outdenting does not set it.
                            documentView.IsLineIndentingInProgress = true;
                            try
                            {
                                document.IndentLines(selManager.SelectionStartNormalized.GetTextLocation().Line, selManager.TotalLinesSpannedBySelection);
                            }
                            finally
                            {
                                documentView.IsLineIndentingInProgress = false;
                            }
                        }
                    }
					else
					{
						// Typed characters and plain newlines overwrite the current selection.
						this.DocumentView.SelectionManager.SelectedText = text;
					}
				}
				else if (firstChar == TABCHAR)
				{
                    // Without a selection, Shift+Tab removes whitespace before the caret instead
                    // of inserting anything.
                    if (PresentationUtilities.IsModifierPressed(ModifierKeys.Shift))
                    {
                        this.ProcessShiftTabHelper(documentView, document, caret, lineInfo);
                    }
                    else if (document.TabEntryBehavior == Infragistics.Documents.TabEntryBehavior.SoftTabs)
					{
                        // Soft tabs pad with spaces to the next multiple of tabExtent, measured in
                        // characters on the line, so a hard tab earlier on the line counts as one.
                        // With tabExtent 4: caret 2 gives 2 spaces, caret 6 gives 2, and caret 8
                        // gives 4.
                        int tabExtent = document.TabExtent;
                        int characterOffsetOnLine = caret.SnapshotPoint.GetTextLocation().Character;
                        int whiteSpacesRequired = 0;

                        if (characterOffsetOnLine < tabExtent)
                            whiteSpacesRequired = tabExtent - characterOffsetOnLine;
                        else
                            whiteSpacesRequired = tabExtent - (characterOffsetOnLine % tabExtent);

                        // In insert mode the spaces go in at the caret; in overtype mode they
                        // replace one character at the caret.
                        if (editor.TextUpdateMode == EditorDocumentViewTextUpdateMode.Insert)
                        {
                            SyntaxEditorUtilities.InsertTextHelper(documentView, document, caret.SnapshotPoint, "".PadRight(whiteSpacesRequired),
                                                                   lineInfo.OverallOffset + characterOffset.Character);
                        }
                        else
                        {
                            SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, "".PadRight(whiteSpacesRequired),
                                                                 lineInfo.OverallOffset + characterOffset.Character, 1);
                        }

					}
                    else
					{
                        // Hard-tab entry stores the tab character itself, inserted or overtyped
                        // like any other character.
                        if (editor.TextUpdateMode == EditorDocumentViewTextUpdateMode.Insert)
                        {
                            SyntaxEditorUtilities.InsertTextHelper(documentView, document, caret.SnapshotPoint, text,
                                                                   lineInfo.OverallOffset + characterOffset.Character);
                        }
                        else
                        {
                            SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, text,
                                                                   lineInfo.OverallOffset + characterOffset.Character, 1);
                        }
                    }
				}
				// Support ctrl+{enter} and ctrl+shift+{enter} to add a new line above and
                // below the current line respectively.
                else if (insertNewLineAbove || insertNewLineBelow)
                {
                    // Ctrl+Enter never replaces selected text; the selection is dropped before the
                    // blank line is added.
                    documentView.SelectionManager.CancelCurrentSelection(true);

                    if (insertNewLineAbove)
                    {
                        // The newline is inserted at the start of the current line, which pushes
                        // that line down. The caret's line is then read after the insertion,
                        // reduced by one and set to column 0.
                        SyntaxEditorUtilities.InsertTextHelper(documentView, document, caret.SnapshotPoint, text, lineInfo.OverallOffset);

                        TextLocation newCaretTextLocation = new TextLocation(caret.TextLocation.Line - 1, 0);
                        newCaretTextLocation = SyntaxEditorUtilities.EnsureTextLocationIsValid(document.CurrentSnapshot, newCaretTextLocation);
                        caret.SetSnapshotPoint(newCaretTextLocation, true);
                    }
                    else
                    {
                        // The newline goes at the line's start offset plus its length. The caret
                        // is then set one line past its line after insertion, at column 0, after
                        // validation against the new snapshot.
                        SyntaxEditorUtilities.InsertTextHelper(documentView, document, caret.SnapshotPoint, text, lineInfo.OverallOffset + lineInfo.Length);

                        TextLocation newCaretTextLocation = new TextLocation(caret.TextLocation.Line + 1, 0);
                        newCaretTextLocation = SyntaxEditorUtilities.EnsureTextLocationIsValid(document.CurrentSnapshot, newCaretTextLocation);
                        caret.SetSnapshotPoint(newCaretTextLocation, true);
                    }
                }
                else
				{
                    // Ordinary text is inserted at the caret in insert mode; in overtype mode it
                    // replaces a single character at the caret, whatever the text's length.
                    if (editor.TextUpdateMode == EditorDocumentViewTextUpdateMode.Insert)
                    {
                        SyntaxEditorUtilities.InsertTextHelper(documentView, document, caret.SnapshotPoint, text,
                                                               lineInfo.OverallOffset + characterOffset.Character);
                    }
                    else
                    {
                        SyntaxEditorUtilities.ReplaceTextHelper(documentView, document, caret.SnapshotPoint, text,
                                                               lineInfo.OverallOffset + characterOffset.Character, 1);
                    }
                }

				// After a line break, horizontal scrolling is reset so the start of the new line
				// is visible.
				if (isNewLine)
                    documentView.HorizontalLineOffset = 0;
				
				// Every accepted piece of text reports handled, including selection replacements
				// and indent operations.
				return true;
			}
			else if (firstChar == '\b')
			{
				// Without modifiers one character is deleted and with Ctrl back to the word start.
				// Other combinations delete nothing, but backspace is still reported as handled.
				if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.None))
					documentView.SelectionManager.DeletePreviousCharacter();
				else if (Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control))
					documentView.SelectionManager.DeleteToBeginningOfCurrentWord();

				return true;
			}
			else if (firstChar == ESCAPECHAR)
			{
				// Cancel the drag if one is started, otherwise try to cancel the selection.
				if (this.SyntaxEditor.SelectionDragManager.IsDragInProgress)
					this.SyntaxEditor.SelectionDragManager.CancelDrag();
				else if (documentView.SelectionManager.SelectionLength > 0)
					documentView.SelectionManager.CancelCurrentSelection(true);
			}

			// Escape returns false even after cancelling a drag or a selection, as does any
			// control character that matched no branch above.
			return false;
		}

		#endregion //Methods
    }
}
