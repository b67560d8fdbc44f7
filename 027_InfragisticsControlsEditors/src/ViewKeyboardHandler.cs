/*
 * Translates keyboard events from the rich text view into editing, navigation and formatting
 * commands. OnKeyDown dispatches on the key and modifier state. Navigation and shortcut keys call
 * the view's Selection or selection manager directly. Return, Backspace, Escape and Tab are turned
 * into control characters and routed through ProcessText, just like typed text arriving through
 * OnTextInput. ProcessText chooses between table cell navigation, list or paragraph indenting,
 * paragraph insertion, overwrite or insert, and a backspace that may remove paragraph formatting
 * instead of text. Three cached fields carry character formatting and a run style id from a
 * backspace or paragraph insert to the next typed character, and most other keys clear them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Collections.Generic;
using Infragistics.Windows.Ime;
using Infragistics.Documents.RichText;

namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// Created for one view and bound to that view's editor. It keeps the formatting caches that
	/// must live from one keystroke to the next.
	/// </summary>
	internal class ViewKeyboardHandler
	{
		#region Member Variables

			/// <summary>
			/// ProcessText compares the first character of its text against this value; a tab
			/// keystroke arrives as this single character.
			/// </summary>
			private readonly char TABCHAR = '\t';
			/// <summary>
			/// Escape is routed through ProcessText as this character. It inserts no text and only
			/// clears the paragraph-insert caches.
			/// </summary>
			private readonly char ESCAPECHAR = '\x1B';
			/// <summary>
			/// Common character settings at the caret, captured just before a backspace. The next
			/// inserted text reuses them, so typing right after a deletion keeps the deleted text's
			/// format. Navigation, undo/redo, paste and each insert clear it.
			/// </summary>
			private CharacterSettings _characterSettingsInEffectBeforeLastBackspace;
			/// <summary>
			/// Settings of the run just before the caret when a paragraph was inserted. The next
			/// insert uses them when no backspace settings are cached. They survive a tab keystroke
			/// and are cleared by other text, by backspace and by escape.
			/// </summary>
			private CharacterSettings _characterSettingsInEffectBeforeLastParagraphInsert;
			/// <summary>
			/// Style id of that same run, handed to the insert and replace helpers. It is reset to
			/// an empty string, not null, after use.
			/// </summary>
			private string _runStyleIdInEffectBeforeLastParagraphInsert;

		#endregion Member Variables

		#region Constructor

			/// <summary>
			/// Both the view and its RichTextEditor must be non-null. The editor is kept because
			/// nearly every handler reads its Document, read-only state and modes.
			/// </summary>
			internal ViewKeyboardHandler( RichDocumentView documentView )
			{
				CoreUtilities.ValidateNotNull( documentView, "documentView" );
				CoreUtilities.ValidateNotNull( documentView.RichTextEditor, "documentView.RichTextEditor" );

				this.DocumentView = documentView;
				this.RichTextEditor = documentView.RichTextEditor;
			}

		#endregion Constructor

		#region Properties

			#region Internal

				/// <summary>
				/// Read-only access to the backspace cache. It is filled in ProcessText and cleared
				/// by ResetCachedCharacterSettingsFromLastBackspace or by navigation keys.
				/// </summary>
				internal CharacterSettings CharacterSettingsInEffectBeforeLastBackspace
				{
					get { return this._characterSettingsInEffectBeforeLastBackspace; }
				}

				/// <summary>
				/// Read-only access to the paragraph-insert cache, which PerformInsertParagraph
				/// fills.
				/// </summary>
				internal CharacterSettings CharacterSettingsInEffectBeforeLastParagraphInsert
				{
					get { return this._characterSettingsInEffectBeforeLastParagraphInsert; }
				}

			#endregion Internal

			#region Private

			private RichDocumentView DocumentView { get; set; }
			private XamRichTextEditor RichTextEditor { get; set; }

			#endregion Private

		#endregion Properties

		#region Methods

			#region Internal

				/// <summary>
				/// Handles a key press. It does nothing in design mode or during an IME
				/// composition. Modifier key changes are forwarded first, then the key is acted on.
				/// Each handled case sets e.Handled and returns. A case that breaks instead (no
				/// document, read-only, wrong modifiers) leaves the event unhandled.
				/// </summary>
				internal void OnKeyDown( ref KeyEventArgs e )
				{
					if ( System.ComponentModel.DesignerProperties.GetIsInDesignMode( this.RichTextEditor ) )
						return;

					RichDocumentView documentView = this.DocumentView;
					Caret caret = documentView.Caret;
					ViewSelectionManager selectionManager = documentView.SelectionManager;
					Selection selection = documentView.Selection;
					XamRichTextEditor editor = this.RichTextEditor;
					RichTextDocument document = editor.Document;
					bool isReadOnly = editor.IsReadOnlyResolved;
					// Called for every key that passes the design-mode check, including keys that
					// are ignored afterwards.
					RichTextEditorUtilities.StartUndoLogging(editor);

					ImeDebugHelpers.WriteImeDebugMessage(
						"@@@@   In ViewKeyboardHandler.OnKeyDown. Key = '" + e.Key.ToString() + "'",
						( (IImeEditor)documentView.Presenter ).DebugId);

					// Ignore onKeyDown events for Japanese and Korean IME
					if ( documentView.ImeEditorHelperState.IsInComposition )
						return;

					// Runs before the switch, so pressing a bare Shift, Ctrl or Alt still reaches
					// the selection manager.
					this.NotifySelectionManagerOfModifierKeyStateChangeIfNecessary( e );

					switch ( e.Key )
					{
						// These three keys are not inserted by key code. Each becomes a control
						// character, or CR LF for Return, and goes through ProcessText. There
						// Return becomes a new paragraph, Backspace a deletion and Escape a cache
						// reset.
						case Key.Escape:
						case Key.Return:
						case Key.Back:
							// When a context menu is open, Escape only closes it and the caches
							// are left untouched.
							if ( e.Key == Key.Escape && documentView.CloseContextMenuIfOpen() )
							{
								e.Handled = true;
								return;
							}

							// When the editor does not accept returns, Return is left unhandled
							// here.
							if ( e.Key == Key.Return && !editor.AcceptsReturn )
								break;

							if ( document == null || isReadOnly )
								break;

							string text = string.Empty;

							if ( e.Key == Key.Return )
								text = "\r\n";
							else if ( e.Key == Key.Escape )
								text = new string( ESCAPECHAR, 1 );
							else if ( e.Key == Key.Back )
								text = new string( '\x0008', 1 );

							// e.Handled is set no matter what ProcessText returns.
							this.ProcessText( text );

							e.Handled = true;
							return;
						case Key.Up:
						case Key.Down:
							// Any caret movement discards the backspace cache, so formatting
							// captured before a deletion applies only when typing follows
							// directly.
							this._characterSettingsInEffectBeforeLastBackspace = null;

							if (e.Key == Key.Up)
							{
								// Plain Up/Down moves the caret and Shift extends the selection.
								// Other modifier combinations match neither branch, yet the key is
								// still marked handled.
								if ( PresentationUtilities.IsModifierPressed( ModifierKeys.Shift, ModifierKeys.None ) )
									selection.SelectUp( );
								else if ( PresentationUtilities.IsModifierPressed( ModifierKeys.None, ModifierKeys.None ) )
									selection.MoveUp( );
							}
							else
							{
								if ( PresentationUtilities.IsModifierPressed( ModifierKeys.Shift, ModifierKeys.None ) )
									selection.SelectDown( );
								else if ( PresentationUtilities.IsModifierPressed( ModifierKeys.None, ModifierKeys.None ) )
									selection.MoveDown( );
							}

							e.Handled = true;
							return;
						case Key.Left:
						case Key.Right:
							this._characterSettingsInEffectBeforeLastBackspace = null;

							// Modifier states are read once and tested in the order Ctrl, Shift,
							// Ctrl+Shift. Which branch a combination reaches depends on how
							// IsModifierPressed compares the pressed modifiers.
							bool control = PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None );
							bool shift =  PresentationUtilities.IsModifierPressed( ModifierKeys.Shift, ModifierKeys.None );
							bool controlShift = PresentationUtilities.IsModifierPressed( ModifierKeys.Control | ModifierKeys.Shift, ModifierKeys.None );

							if (e.Key == Key.Left)
							{
								if ( control )
									selection.MoveToPreviousWord( );
								else if ( shift )
									selection.SelectPreviousCharacter( );
								else if ( controlShift )
									selection.SelectPreviousWord( );
								else 
									selection.MoveToPreviousCharacter(); 
							}
							else
							{
								if ( control )
									selection.MoveToNextWord( );
								else if ( shift )
									selection.SelectNextCharacter( );
								else if ( controlShift )
									selection.SelectNextWord( );
								else
									selection.MoveToNextCharacter();
							}

							e.Handled = true;
							return;
						// Page keys call the selection manager rather than Selection. Here Shift
						// is tested before Ctrl, unlike Left/Right and Home/End.
						case Key.PageUp:
						case Key.PageDown:
							this._characterSettingsInEffectBeforeLastBackspace = null;

							control = PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None );
							shift =   PresentationUtilities.IsModifierPressed( ModifierKeys.Shift, ModifierKeys.None );
							controlShift = PresentationUtilities.IsModifierPressed( ModifierKeys.Control | ModifierKeys.Shift, ModifierKeys.None );

							if (e.Key == Key.PageUp)
							{
								if ( shift )
									selectionManager.SelectPageUp( );
								else if ( control )
									selectionManager.MoveToTopOfPage( );
								else if ( controlShift )
									selectionManager.SelectToTopOfPage( );
								else
									selectionManager.MovePageUp( );
							}
							else
							{
								if ( shift )
									selectionManager.SelectPageDown( );
								else if ( control )
									selectionManager.MoveToBottomOfPage( );
								else if ( controlShift )
									selectionManager.SelectToBottomOfPage( );
								else
									selectionManager.MovePageDown( );
							}

							e.Handled = true;
							return;
						case Key.Delete:
							this._characterSettingsInEffectBeforeLastBackspace = null;

							// if we have a valid document and it isn't in read only mode 
							// call the delete method
							if ( document == null || isReadOnly )
								break;

							// Plain Delete removes one character and Ctrl+Delete deletes to the
							// end of the word. Other combinations delete nothing but are still
							// handled.
							if ( PresentationUtilities.IsModifierPressed( ModifierKeys.None, ModifierKeys.None ) )
								selection.DeleteCurrentCharacter( );
							else if ( PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								selection.DeleteToEndOfCurrentWord( );

							e.Handled = true;
							return;
						case Key.Home:
						case Key.End:
							this._characterSettingsInEffectBeforeLastBackspace = null;

							control = PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None );
							shift =   PresentationUtilities.IsModifierPressed( ModifierKeys.Shift, ModifierKeys.None );
							controlShift = PresentationUtilities.IsModifierPressed( ModifierKeys.Control | ModifierKeys.Shift, ModifierKeys.None );

							if (e.Key == Key.Home)
							{
								if ( control )
									selection.MoveToStartOfDocument( );
								else if ( shift )
									selection.SelectToStartOfLine( );
								else if ( controlShift )
									selection.SelectToStartOfDocument( );
								else
								{
									// A non-empty selection is collapsed to its start first, so
									// Home from a selection lands on the line that holds the
									// selection start.
									if ( selection.Length > 0 )
										selection.Collapse(SelectionCollapseDirection.Start);

									selection.MoveToStartOfLine( );
								}
							}
							else
							{
								// Ctrl+End collapses any selection to its end, moves to the end of
								// the document and sets the vertical scroll bar to its maximum.
								if ( control && !shift )
								{
									if ( selectionManager.Selection.Length > 0 )
										selectionManager.Selection.Collapse(SelectionCollapseDirection.End);

									selection.MoveToEndOfDocument();

									// Jump the scroll to the end of the document
									documentView.ScrollManager.VerticalScrollBar.Value = documentView.ScrollManager.VerticalScrollBar.Maximum;
								}
								else if ( !control && shift )
									selection.SelectToEndOfLine();
								else if ( controlShift )
								{
									selection.SelectToEndOfDocument( );

									// Jump the scroll to the end of the document
									documentView.ScrollManager.VerticalScrollBar.Value = documentView.ScrollManager.VerticalScrollBar.Maximum;
								}
								else
								{
									// When collapsing a selection whose end lies just after a
									// paragraph mark, the caret steps back one so End stays on the
									// selection's last line. Example: selecting 10 to 20 where 20
									// follows a mark leaves the caret at 19 before
									// MoveToEndOfLine. Math.Max keeps the offset from going below
									// 0.
									if ( selection.Length > 0 )
									{
										selection.Collapse(SelectionCollapseDirection.End);

										if ( documentView.GetIsDocumentOffsetAfterParagraphMark( selection.Start ) )
										{
											int newStart = Math.Max( 0, selection.Start - 1 );
											selection.SetRange( newStart, 0 );
										}
									}
									selection.MoveToEndOfLine();
								}
							}

							e.Handled = true;
							return;
						case Key.Tab:
							// Tab is intercepted only when AcceptsTab is set. Here Handled takes
							// ProcessText's result instead of being forced to true.
							bool isTabInputEnabled = this.RichTextEditor.AcceptsTab;
							if ( document == null || isReadOnly || !isTabInputEnabled )
								break;

							e.Handled = this.ProcessText( new String( TABCHAR, 1 ) );

							return;
						case Key.Insert:
							if ( document == null )
								break;

							// Shift+Insert pastes and Ctrl+Insert copies, and copying is allowed
							// on a read-only document. Any other Insert toggles between insert and
							// overwrite mode, even when read-only.
							if ( !isReadOnly && PresentationUtilities.IsModifierPressed( ModifierKeys.Shift, ModifierKeys.None ) )
							{
								selection.Paste();

								e.Handled = true;
								return;
							}
							else if ( PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
							{
								selection.Copy();

								e.Handled = true;
								return;
							}

							if ( this.RichTextEditor.TextUpdateMode == RichDocumentViewTextUpdateMode.Insert )
							{
								this.RichTextEditor.TextUpdateMode = RichDocumentViewTextUpdateMode.Overwrite;
							}
							else
							{
								this.RichTextEditor.TextUpdateMode = RichDocumentViewTextUpdateMode.Insert;
							}

							e.Handled = true;
							return;
						case Key.Z:
							// Ctrl+Z and Ctrl+Y use the selection manager's undo and redo. Both
							// drop the backspace cache first, even when the key ends up unhandled.
							this._characterSettingsInEffectBeforeLastBackspace = null;

							if ( document == null || isReadOnly || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selectionManager.Undo( );

							e.Handled = true;
							return;
						case Key.Y:
							this._characterSettingsInEffectBeforeLastBackspace = null;

							if ( document == null || isReadOnly || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selectionManager.Redo( );

							e.Handled = true;
							return;
						case Key.C:
							// Copying needs no write access, so the read-only check is skipped for
							// Ctrl+C.
							if ( document == null || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.Copy( );

							e.Handled = true;
							return;
						case Key.V:
							this._characterSettingsInEffectBeforeLastBackspace = null;

							if ( document == null || isReadOnly || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.Paste( );

							e.Handled = true;
							return;
						case Key.X:
							if ( document == null || isReadOnly || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.Cut( );

							e.Handled = true;
							return;
						case Key.B:
							if ( document == null || isReadOnly || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.ToggleBoldFormatting( );

							e.Handled = true;
							return;
						case Key.I:
							if ( document == null || isReadOnly || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.ToggleItalicFormatting( );

							e.Handled = true;
							return;
						case Key.U:
							if ( document == null || isReadOnly || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.ToggleSingleUnderlineFormatting( );

							e.Handled = true;
							return;
						case Key.L:
							// Left, center and right alignment are applied without a read-only
							// check. Justified alignment below requires a writable document.
							if ( document == null || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.AlignParagraphContentLeft( );

							e.Handled = true;
							return;
						case Key.E:
							if ( document == null || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.AlignParagraphContentCenter( );

							e.Handled = true;
							return;
						case Key.R:
							if ( document == null || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.AlignParagraphContentRight( );

							e.Handled = true;
							return;
						case Key.J:
							if ( document == null || isReadOnly || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.AlignParagraphContentJustified( );

							e.Handled = true;
							return;
						case Key.K:
							this._characterSettingsInEffectBeforeLastBackspace = null;

							// Small caps requires Ctrl+Shift; plain Ctrl+K is left unhandled.
							if ( document == null || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control | ModifierKeys.Shift, ModifierKeys.None ) )
								break;

							selection.ToggleSmallCapsFormatting();

							e.Handled = true;
							return;
						case Key.A:
							this._characterSettingsInEffectBeforeLastBackspace = null;

							// Ctrl+Shift+A toggles all caps. It is tested before the Ctrl-only
							// Select All check below.
							if ( PresentationUtilities.IsModifierPressed( ModifierKeys.Control | ModifierKeys.Shift, ModifierKeys.None )
								&& document != null )
							{
								selection.ToggleAllCapsFormatting();

								e.Handled = true;
								return;
							}

							if ( document == null || !PresentationUtilities.IsModifierPressed( ModifierKeys.Control, ModifierKeys.None ) )
								break;

							selection.SelectAll();

							e.Handled = true;
							return;
						case Key.D8:
							// Use CTRL+SHIFT+8 to toggle hidden symbol display mode
							if ( PresentationUtilities.IsModifierPressed( ModifierKeys.Control | ModifierKeys.Shift, ModifierKeys.None )
								&& document != null )
							{
								// Switches between showing every hidden symbol and showing none.
								// Any other current mode switches to showing all.
								if ( editor.HiddenSymbolDisplayMode == HiddenSymbolDisplayMode.DisplayAllHiddenSymbols )
									editor.HiddenSymbolDisplayMode = HiddenSymbolDisplayMode.DoNotDisplay;
								else
									editor.HiddenSymbolDisplayMode = HiddenSymbolDisplayMode.DisplayAllHiddenSymbols;

								e.Handled = true;
								return;
							}
							break;
						case Key.OemPlus:
							// process the + key pressed
							this.ProcessPlusKey( e );
							break;
                    
						default:
							break;
					}
				}

				internal void OnKeyUp( ref KeyEventArgs e )
				{
					// On key release only modifier keys matter, so the selection manager learns
					// when Shift, Ctrl or Alt is let go.
					this.NotifySelectionManagerOfModifierKeyStateChangeIfNecessary( e );
				}

				internal void OnTextInput( ref TextCompositionEventArgs e )
				{
					// Text from the input system is marked handled only if ProcessText accepted
					// it.
					e.Handled = this.OnTextInput(e.Text);
				}

				/// <summary>
				/// Shared entry for typed text and for callers that supply their own formatting.
				/// characterSettings is merged with the backspace cache before insertion. Returns
				/// false for empty text, no document, a read-only editor or design mode.
				/// </summary>
				internal bool OnTextInput(string text, CharacterSettings characterSettings = null)
				{
					XamRichTextEditor editor = this.RichTextEditor;

					if ( System.ComponentModel.DesignerProperties.GetIsInDesignMode( editor ) )
						return false;

					RichTextDocument document = editor.Document;

					// make sure we have a valid string and that we have a valid Document
					// that isn't in read only mode.
					// If this check isn't done an exception will be generated if the user
					// has a read only or blank doc and hits a key.
					if ( String.IsNullOrEmpty( text ) ||
						document == null ||
						editor.IsReadOnlyResolved )
					{
						return false;
					}

					return this.ProcessText( text, characterSettings: characterSettings );
				}

				/// <summary>
				/// Drops the backspace cache, so the next insert no longer reuses formatting from
				/// before the last backspace.
				/// </summary>
				internal void ResetCachedCharacterSettingsFromLastBackspace()
				{
					this._characterSettingsInEffectBeforeLastBackspace = null;
				}

				/// <summary>
				/// Runs the same path as a Backspace key press. ProcessText reads the current
				/// keyboard modifiers, so holding Ctrl turns this into a deletion back to the word
				/// start.
				/// </summary>
				internal void SimulateBackspace()
				{
					this.ProcessText(new String('\x0008', 1));
				}
			#endregion Internal

			#region Private

				/// <summary>
				/// Returns true when the character at offset, or the one just before it in the same
				/// paragraph, is a tab. Example: at offset 5, a tab at 4 in the same paragraph or a
				/// tab at 5 gives true. The check before the offset is skipped when
				/// EnsureOffsetIsValid maps offset - 1 back to offset itself.
				/// </summary>
				private bool GetIsNextOrCurrentCharacterTab( int offset, RichTextDocument document )
				{
					int beforeOffset = RichTextEditorUtilities.EnsureOffsetIsValid( offset - 1, document );
					LayoutManagerBase layoutManager = this.DocumentView.LayoutManager;
					ParagraphLayoutNode paragraphNode = layoutManager.GetParagraphAtDocumentOffset( offset );

					// The paragraph comparison stops a tab at the end of the previous paragraph
					// from counting.
					if ( beforeOffset != offset && 
						 layoutManager.GetParagraphAtDocumentOffset( beforeOffset ) == paragraphNode &&
						 document.GetTextInSpan( new DocumentSpan(beforeOffset, 1) ) == "\t" )
						return true;

					if ( document.GetTextInSpan( new DocumentSpan(offset, 1) ) == "\t" )
						return true;

					return false;
				}

				private void NotifySelectionManagerOfModifierKeyStateChangeIfNecessary( KeyEventArgs e )
				{
					// Only the six left and right Shift, Ctrl and Alt keys are forwarded; all
					// other keys are ignored.
					if ( e.Key == Key.LeftShift ||
						e.Key == Key.RightShift ||
						e.Key == Key.LeftCtrl ||
						e.Key == Key.RightCtrl ||
						e.Key == Key.LeftAlt ||
						e.Key == Key.RightAlt )
					{
						this.DocumentView.SelectionManager.ModifierKeyStateChanged();
					}
				}

				/// <summary>
				/// Splits the paragraph at documentOffset and returns the insertion's error
				/// message, empty or null on success. When the selection start hit-tests to the
				/// left margin of a table row, a new row is inserted instead, inside its own undo
				/// transaction, with the caret placed at the new row's start. Otherwise the run
				/// before the offset is recorded first, so the next typed text continues its
				/// formatting.
				/// </summary>
				private string PerformInsertParagraph( RichDocumentView documentView,
													  RichTextDocument document,
													  VersionedDocumentOffset documentOffset )
				{
					string errorMsg = string.Empty;

					Selection selection = documentView.Selection;

					// hit test the current selection location
					RichTextHitTestInfo hitTestInfo = new RichTextHitTestInfo( documentView.LayoutManager );

					hitTestInfo.Update( selection.Start, documentView.VerticalViewOffset, false );

					// if we are in a table shift the current row down
					if ( hitTestInfo.TableRowLayoutNode != null &&
						 hitTestInfo.HitTestArea == RichTextHitTestResultArea.LeftMargin )
					{
						// start an undo transaction
						EditorUndoTransaction undo = new EditorUndoTransaction(
							document, 
							documentView, 
							documentView.Caret.DocumentOffset, 
							selection.GetArrayOfClonedRanges(), selection.IsSelectionInverted, 
							false);

						document.UndoManager.StartTransaction( undo );

						// errorMsg is reset to null before the ref call. Success below needs both
						// IsNullOrEmpty and a non-null row.
						errorMsg = null;

						TableRowNode newRow = documentView.Document.InsertTableRow(
							hitTestInfo.TableRowNode.GetDocumentOffset(),
							false,
							ref errorMsg );

						if ( string.IsNullOrEmpty( errorMsg ) &&
							 newRow != null )
						{
							int newOffset = newRow.GetDocumentOffset(); 

							// Anchor, start and end are all set to the new row's offset, leaving a
							// collapsed caret there.
							selection.SelectionAnchorOffset = newOffset;
							selection.Start = newOffset;
							selection.SetSelectionEndUsingSelectionAnchor( newOffset );

							undo.Commit();
						}
						else
						{
							undo.Rollback();
						}

						return errorMsg;
					}

					// Examines the one character before the offset. Example: offset 12 gives span
					// (11, 1). At offset 0, Math.Max keeps the span at 0, so the first run is used
					// instead.
					DocumentSpan span = new DocumentSpan( Math.Max( 0, (int)( documentOffset - 1 ) ), 1 );
					IEnumerable<RunNode> runs = document.GetRuns( span, false );
    
					if ( runs != null &&
						 runs.Count() > 0 )
					{
						RunNode aRun = runs.First();

						// For a run styled Hyperlink only its local Settings are cached. For any
						// other run the resolved settings are cached.
						bool runIsHyperlink = aRun.StyleId == "Hyperlink";

						_characterSettingsInEffectBeforeLastParagraphInsert = runIsHyperlink ? aRun.Settings : aRun.SettingsResolved;
						_runStyleIdInEffectBeforeLastParagraphInsert = runs.First().StyleId;
					}
					else
					{
						// With no run, only the style id is reset; the settings cache keeps
						// whatever it already held.
						_runStyleIdInEffectBeforeLastParagraphInsert = String.Empty;
					}

					errorMsg = RichTextEditorUtilities.InsertParagraphHelper( documentView,
																			 document, 
																			 documentOffset );
					return errorMsg;
				}

				private void PerformListIndentOutdent( bool isShiftPressed, Selection selection )
				{
					// Shift+Tab lowers the list level and plain Tab raises it.
					if ( isShiftPressed )
					{
						selection.DecreaseListIndent();
					}
					else
					{
						selection.IncreaseListIndent();
					}
				}

				// Added helper method to encapsulate indent/outdent code so that it can be 
				// re-used
				private void PerformParagraphIndentOutdent(bool isShiftPressed, Selection selection)
				{
					// Changes the paragraph indent inside one undo transaction, then tries to keep
					// the caret on the same visual line. The index of the caret's line within its
					// paragraph is taken before the change. After relayout, the start offset of
					// the line at that index becomes the target.
					RichDocumentView dview = this.DocumentView;
					ViewSelectionManager selectionManager = dview.SelectionManager;
					_ = selectionManager.SelectionStartsAtBeginningOfLineContent;

					RichTextDocument document = dview.Document;

					// get the layout block and line for tracking
					ILayoutBlock layoutBlockBefore;
					IRichTextLine lineBefore;

					int lineIndexBefore = -1;

					// lineIndexBefore stays -1 when the offset maps to no line.
					if ( dview.LayoutBlockLineFromDocumentOffset( selection.Start, out layoutBlockBefore, out lineBefore ) )
						lineIndexBefore = ( (ParagraphLayoutNode)layoutBlockBefore ).GetIndexOfLine( lineBefore );

					EditorUndoTransaction undo = new EditorUndoTransaction(
						document, 
						dview, 
						dview.Caret.DocumentOffset, 
						selection.GetArrayOfClonedRanges(), selection.IsSelectionInverted, 
						false );

					document.UndoManager.StartTransaction( undo );

					if ( isShiftPressed )
					{
						selection.DecreaseIndent();
					}
					else
					{
						selection.IncreaseIndent();
					}

					// Layout is completed before lines are read again, because the indent change
					// can rewrap the paragraph and change its line count.
					dview.LayoutManager.EnsureStatusIsComplete();

					// make sure the line index is still within the layout block
					lineIndexBefore = Math.Min( lineIndexBefore, ( (ParagraphLayoutNode)layoutBlockBefore ).LineCount - 1 );

					// Example: a caret on line index 3 of a paragraph that now wraps to 2 lines is
					// clamped to index 1.
					lineBefore = ( (ParagraphLayoutNode)layoutBlockBefore ).GetLineAtIndex( lineIndexBefore );
					int offsetAfter = RichTextEditorUtilities.GetDocumentOffsetOfRichTextLine( lineBefore, (ParagraphLayoutNode)layoutBlockBefore );

					// if the offset has changed correct the selection start
					// taking the tabs into account
					if ( offsetAfter != selection.Start &&
						 !selectionManager.SelectionStartsInList )
					{
						int start = selection.Start;
						int delta = 0;

						// Walks back over tabs directly before the caret. If stepping back over
						// them reaches offsetAfter, the caret already sits just after the line's
						// leading tabs and is left alone. Example: start 20, offsetAfter 18 and
						// tabs at 18 and 19 give delta 2 and no move. Otherwise MoveRange shifts
						// the selection by offsetAfter minus its start.
						while ( start > offsetAfter )
						{
							if ( document.GetTextInSpan( new DocumentSpan( start - 1, 1 ) ) != "\t" )
								break;

							delta++;
							start--;
						}

						if ( offsetAfter != selection.Start - delta )
						{
							selection.MoveRange( offsetAfter - selection.Start );
						}
					}

					undo.Commit();

				}

				/// <summary>
				/// Ctrl+Plus toggles subscript and Ctrl+Shift+Plus toggles superscript on the
				/// editor's selection. Nothing happens without a writable document, and other
				/// combinations leave the event unhandled.
				/// </summary>
				private void ProcessPlusKey(KeyEventArgs e)
				{
					XamRichTextEditor editor = this.RichTextEditor;

					RichTextDocument document = editor.Document;

					if (document != null && !editor.IsReadOnlyResolved)
					{
						bool isControlKey = PresentationUtilities.IsModifierPressed(ModifierKeys.Control, ModifierKeys.None);
						bool isControlShiftKey = PresentationUtilities.IsModifierPressed(ModifierKeys.Control | ModifierKeys.Shift, ModifierKeys.None);

						if (isControlKey)
						{
							editor.Selection.ToggleSubscriptFormatting();

							e.Handled = true;
							return;
						}
						
						if (isControlShiftKey)
						{
							editor.Selection.ToggleSuperscriptFormatting();

							e.Handled = true;
						}
					}
				}

				/// <summary>
				/// Shift+Tab removes a tab before the selection start via ProcessShiftTab; plain
				/// Tab inserts one through the selection.
				/// </summary>
				private void ProcessTab(bool isShiftPressed, Selection selection, RichDocumentView documentView)
				{
					// If shift is pressed, we are doing a shift-tab
					if ( isShiftPressed )
					{
						this.ProcessShiftTab(selection.Start, documentView);
					}
					else
					{
						// Insert a tab
						selection.InsertTab();
					}
				}

				/// <summary>
				/// Moves between table cells. Tab goes to the next cell, wrapping to the first cell
				/// of the next row; Shift+Tab goes to the previous cell, wrapping to the last cell
				/// of the previous row. Example with 3 columns and 2 rows: Tab at row 0, column 2
				/// goes to row 1, column 0. Shift+Tab at row 0, column 0 stays put.
				/// </summary>
				private void ProcessTabInTableCell( bool isShiftPressed,
													Selection selection,
													RichDocumentView documentView,
													RichTextHitTestInfo hitTestInfo )
				{
					// get the cell node where tab was pressed
					TableCellLayoutNode tableCellLayoutNode = null;

					// A hit in a row but not in a cell counts as the row's last cell. With no row
					// either, nothing is done.
					if ( hitTestInfo.TableCellLayoutNode == null )
					{
						if ( hitTestInfo.TableRowLayoutNode != null )
							tableCellLayoutNode = hitTestInfo.TableRowLayoutNode.GetLastCell();
						else
							return;
					}
					else
						tableCellLayoutNode = hitTestInfo.TableCellLayoutNode;

					TableLayoutNode tableLayoutNode = hitTestInfo.TableLayoutNode;

					int columnCount = tableLayoutNode.ColumnCount;
					int rowCount = tableLayoutNode.ChildNodes.Count;

					int row = tableCellLayoutNode.Row;
					int col = tableCellLayoutNode.Column;

					// check if this is the last cell in the table
					if ( !isShiftPressed && row == rowCount - 1 && col == columnCount - 1 )
					{
						// start an undo transaction
						RichTextDocument document = documentView.Document;

						EditorUndoTransaction undo = new EditorUndoTransaction(
							document, 
							documentView, 
							documentView.Caret.DocumentOffset, 
							selection.GetArrayOfClonedRanges(), selection.IsSelectionInverted, 
							false);

						document.UndoManager.StartTransaction( undo );
						TableNode tableNode = tableLayoutNode.DocumentNode as TableNode;

						string errorMsg = null;

						// just insert a row and return since we are add the last cell
						TableRowNode newRow = documentView.Document.InsertTableRow( 
							tableNode.GetRow( rowCount - 1 ).GetDocumentOffset(),
							false,
							ref errorMsg );

						if ( string.IsNullOrEmpty( errorMsg ) &&
							 newRow != null )
						{
							int newOffset = newRow.GetDocumentOffset(); 

							selection.SelectionAnchorOffset = newOffset;
							selection.Start = newOffset;
							selection.SetSelectionEndUsingSelectionAnchor( newOffset );

							undo.Commit();
						}
						else
						{
							undo.Rollback();
						}
						
						return;
					}

					// assume we are moving to the next cell
					int newRow2 = row;
					int newCol = col;

					if ( isShiftPressed )
					{
						// if shift is pressed we move to the previous cell
						if ( col == 0 )
						{
							if ( row != 0 )
							{
								newRow2 = row - 1;
								newCol = columnCount - 1;
							}
						}
						else
						{
							newCol = col - 1;
						}

					}
					else
					{
						// if shift is not pressed we move to the next cell
						if ( col >= columnCount - 1 )
						{
							if ( row < rowCount - 1 )
							{
								newRow2 = row + 1;
								newCol = 0;
							}
						}
						else
						{
							newCol = col + 1;
						}
					}

					TableRowLayoutNode tableRowLayoutNode = tableLayoutNode.GetRowAtIndex( newRow2 );
					// The as-cast yields null if the child at that column is not a cell layout
					// node, and the selection is then left unchanged.
					TableCellLayoutNode targetCell = tableRowLayoutNode.ChildNodes[ newCol ] as TableCellLayoutNode;

					if ( targetCell != null )
					{
						selection.Collapse( true );

						DocumentSpan targetCellSpan = targetCell.DocumentNode.GetDocumentSpan();

						selection.Start = targetCellSpan.Start;
						selection.SelectionAnchorOffset = targetCellSpan.Start;

						// Select to the last character If there is any content in the cell
						if ( targetCellSpan.Length < 2 )
							selection.SetSelectionEndUsingSelectionAnchor( targetCellSpan.Start );
						else
							selection.SetSelectionEndUsingSelectionAnchor( Math.Max( targetCellSpan.Start, targetCellSpan.End ) - 1 );
						
					}
				}

				/// <summary>
				/// Handles Shift+Tab outside a table. Example: for a paragraph at 30 with
				/// PrefixOffsetCount 2, offsets 30 and 32 change nothing, while offset 35 with a
				/// tab at 34 removes that tab. A null layout point, a table hit or no paragraph
				/// node also means no change.
				/// </summary>
				private void ProcessShiftTab(int documentOffset, RichDocumentView documentView)
				{
					// Find the node where the documentOffset is in the document.
					// If it is in a paragraph and the character before documentOffset is a tab,
					// delete the tab.
					Nullable<Point> offsetPoint = documentView.LayoutPointFromDocumentOffset(documentOffset, false);
					if (offsetPoint != null)
					{
						RichTextHitTestInfo info = new RichTextHitTestInfo(documentView.LayoutManager);
						info.Update( offsetPoint.Value, documentView.VerticalViewOffset, true );

						if ( !info.IsInTable )
						{
							ParagraphLayoutNode node = info.ParagraphLayoutNode;

							if ( node != null )
							{
								int offsetForNode = node.DocumentNode.GetDocumentOffset();

								// check if this is the first offset in the paragraph or at the start
								// of the actual content (past the list indactator, if any)
								if ( documentOffset == offsetForNode ||
									 documentOffset == offsetForNode + node.DocumentNode.PrefixOffsetCount )
									return;

								// remove the previous character in the document
								int offset = documentOffset - 1;
								VersionedDocumentOffset vOffset = new VersionedDocumentOffset( documentView.Document, offset );

								// make sure that character is a tab
								DocumentSpan span = new DocumentSpan( offset, 1 );
								if ( documentView.Document.GetTextInSpan( span ) == "\t" )
									RichTextEditorUtilities.ReplaceTextHelper( documentView, documentView.Document,
										vOffset, String.Empty, span );
							}
						}
					}
				}

				/// <summary>
				/// Core handler for typed text and for keys converted to characters; it returns
				/// true when it consumed the text. Only text[0] decides the branch. Printable
				/// characters, line breaks and tab edit the document. Backspace deletes or removes
				/// paragraph formatting. Escape and unrecognised characters only reset caches and
				/// return false. Every caller in this class passes non-empty text, which text[0]
				/// needs.
				/// </summary>
				private bool ProcessText(string text, CharacterSettings characterSettings = null)
				{
					RichDocumentView documentView = this.DocumentView;
					Caret caret = documentView.Caret;
					XamRichTextEditor editor = this.RichTextEditor;
					RichTextDocument document = editor.Document;
					Selection selection = documentView.Selection;
					ViewSelectionManager selectionManager = documentView.SelectionManager;

					// The caret offset is first brought to the current document version, so
					// docOffset matches the text being edited.
					caret.TranslateDocumentOffsetToCurrentVersion( OffsetTrackingMode.Exclusive );

					VersionedDocumentOffset docOffset = caret.DocumentOffset;

					bool isReturnPressed = false;

					// Any CR, LF or pair is normalised to a single LF and flagged as a return.
					// Enter (a new paragraph) is a return without Shift. Shift+Return falls into
					// the plain insert path and inserts the LF as text.
					if ( text == "\r" ||
						 text == "\n" ||
						 text == "\r\n" ||
						 text == "\n\r" )
					{
						text = "\n";
						isReturnPressed = true;
					}

					// Checked again because OnTextInput can deliver line breaks that never passed
					// OnKeyDown's AcceptsReturn test.
					if ( isReturnPressed && !editor.AcceptsReturn )
						return false;

					char c = text[ 0 ];

					bool isShiftPressed = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Shift, ModifierKeys.None);
					bool isCtrlPressed = Infragistics.Controls.PresentationUtilities.IsModifierPressed(ModifierKeys.Control, ModifierKeys.None);

					bool isEnterKeyPressed = isReturnPressed && !isShiftPressed;

					bool terminateCaret = false;

					// category admits letter numbers, other numbers and surrogate halves, and is
					// logged for characters that match no branch.
					UnicodeCategory category = Char.GetUnicodeCategory( c );

					if ( Char.IsLetterOrDigit( c ) ||
						  Char.IsPunctuation( c ) ||
						  Char.IsSeparator( c ) ||
						  Char.IsSymbol( c ) ||
						  // Use the text flag which is true if the return key was pressed instead of the key code
						  isReturnPressed ||
						  category == UnicodeCategory.LetterNumber ||
						  category == UnicodeCategory.OtherNumber ||
						  category == UnicodeCategory.Surrogate ||
						  c == TABCHAR )
					{
						// A 'target' character was just pressed.
						// Before we do anything we need to delete the selection (if there is one).
						
						if (selection.Length > 0)
						{
							// Tab with a selection. In a table, Ctrl+Tab inserts a literal tab and
							// Tab moves cells. At a list indicator or list start, the list level
							// or indent changes. Whole-line selections and selections at
							// line-content start change the paragraph indent, deleting a partial
							// selection first. Anything else goes to ProcessTab.
							if (c == TABCHAR)
							{
								RichTextHitTestInfo hitTestInfo = new RichTextHitTestInfo( documentView.LayoutManager );

								hitTestInfo.Update( selection.Start, documentView.VerticalViewOffset, false );

								if ( hitTestInfo.TableCellLayoutNode != null || hitTestInfo.TableRowLayoutNode != null )
								{
									if (isCtrlPressed)
									{
										selection.InsertTab();
									}
									else
									{
										this.ProcessTabInTableCell( isShiftPressed, selection, documentView, hitTestInfo );
									}
								}
								else if ( selectionManager.SelectionStartsAtListIndicator )
								{
									if (selectionManager.SelectionStartsAtBeginningOfList)
										this.PerformListIndentOutdent(isShiftPressed, selection);
									else
										this.PerformParagraphIndentOutdent(isShiftPressed, selection);
								}
								else if (selectionManager.SelectionStartsAtBeginningOfList)
								{
									if (selectionManager.SelectionIncludesEntireLine || selectionManager.SelectionSpansLines)
										this.PerformListIndentOutdent(isShiftPressed, selection);
									else
									{
										// A selection that covers neither whole lines nor several
										// lines is deleted before the list level changes.
										selection.SetSelectedText( string.Empty );

										this.PerformListIndentOutdent(isShiftPressed, selection);
									}
								}
								else if (selectionManager.SelectionStartsInList)
								{
									if (selectionManager.SelectionStartsAtBeginningOfLineContent)
									{
										if (selectionManager.SelectionIncludesEntireLine || selectionManager.SelectionSpansLines)
											this.PerformParagraphIndentOutdent(isShiftPressed, selection);
										else
										{
											selection.SetSelectedText(string.Empty);

											this.PerformParagraphIndentOutdent(isShiftPressed, selection);
										}
									}
									else if (selectionManager.SelectionSpansParagraphs)
									{
										selection.SetSelectedText(string.Empty);

										ProcessTab(isShiftPressed, selection, documentView);
									}
									else
									{
										// The end is pulled back off the paragraph mark, so the
										// selection handed to ProcessTab stops before the
										// paragraph break.
										if (selectionManager.SelectionEndsAfterParagraphMark)
											selection.End--;

										ProcessTab(isShiftPressed, selection, documentView);
									}
								}
								else if (selectionManager.SelectionIncludesEntireLine)
									this.PerformParagraphIndentOutdent(isShiftPressed, selection);
								else if (selectionManager.SelectionStartsAtBeginningOfLineContent)
								{
									// call SetSelectedText so that any selection inside the text
									// is removed.
									selection.SetSelectedText(string.Empty);

									this.PerformParagraphIndentOutdent(isShiftPressed, selection);
								}
								else
									ProcessTab(isShiftPressed, selection, documentView);
							}
							else
							{
								// Check for regular enter key first
								if ( isEnterKeyPressed )
								{
									// Delete the selection
									VersionedDocumentOffset startOffset = selection.StartVersioned;
									// The deletion and the paragraph insert share one transaction.
									// It is committed only if PerformInsertParagraph reports no
									// error, so a failed insert also restores the deleted text.
									document.UndoManager.StartTransaction( (string)null, (string)null );
									selection.SetSelectedText(string.Empty);

									string errorMsg = this.PerformInsertParagraph( documentView, document, startOffset );

									if ( string.IsNullOrEmpty( errorMsg ) )
										document.UndoManager.CurrentTransaction.Commit();
									else
										document.UndoManager.CurrentTransaction.Rollback();

									// Returns early, skipping the HorizontalViewOffset reset and
									// cache clearing below, so the run settings just cached stay
									// for the next character.
									return true;
								}
								else
									selection.SetSelectedText(text);
							}
						}
						else
						{
							if (c == TABCHAR)
							{
								// Tab without a selection: table cells are handled as above, a
								// list start changes the list level, and a line start inside a
								// list changes the paragraph indent.
								RichTextHitTestInfo hitTestInfo = new RichTextHitTestInfo( documentView.LayoutManager );

								hitTestInfo.Update( selection.Start, documentView.VerticalViewOffset, false );

								if ( hitTestInfo.TableCellLayoutNode != null || hitTestInfo.TableRowLayoutNode != null )
								{
									if (isCtrlPressed)
									{
										selection.InsertTab();
									}
									else
									{
										this.ProcessTabInTableCell( isShiftPressed, selection, documentView, hitTestInfo );
									}
								}
								else if ( selectionManager.SelectionStartsAtBeginningOfList)
									this.PerformListIndentOutdent(isShiftPressed, selection);
								else if ( selectionManager.SelectionStartsInList )
								{
									if (selectionManager.SelectionStartsAtBeginningOfLineInList)
										this.PerformParagraphIndentOutdent(isShiftPressed, selection);
									else
										ProcessTab(isShiftPressed, selection, documentView);
								}
								else if ( selectionManager.SelectionStartsAtBeginningOfLine )
								{
									// Check to see if there is a custom tab start for this paragraph
									bool paragraphHasCustomTabStop = documentView.GetDoesParagraphAtOffsetHaveCustomTabStops( selection.Start );

									// At the start of a plain line with content and no custom tab
									// stops, Tab changes the indent unless a tab sits at or just
									// before the caret, in which case ProcessTab runs. Empty lines
									// or lines with custom stops always go to ProcessTab.
									if ( !paragraphHasCustomTabStop &&
										 documentView.GetDoesParagraphAtOffsetHaveContent( selection.Start ) )
									{
										if ( GetIsNextOrCurrentCharacterTab( selection.Start, document ) )
											ProcessTab(isShiftPressed, selection, documentView);
										// Otherwise, change the indent of the paragraph.
										else
											this.PerformParagraphIndentOutdent(isShiftPressed, selection);
									}
									else
										ProcessTab(isShiftPressed, selection, documentView);
								}
								else
									ProcessTab(isShiftPressed, selection, documentView);

								// Marks a tab keystroke, so the paragraph-insert settings survive
								// it and still apply to text typed after the tab.
								terminateCaret = true; 
							}
							else if ( isEnterKeyPressed )
							{
								// Enter at the start of a list line inserts a paragraph only if
								// the line has content. On an empty item, a ListLevel above 0 is
								// lowered; otherwise the list style is removed.
								if ( selectionManager.SelectionStartsAtBeginningOfLineInList )
								{
									//we need to see if we have an empty numbered paragraph,
									//if we do we remove the numbered properties instead
									//of adding a new paragraph.

									//get the line at our current offset
									LineElementProxy lineProxy = documentView.LineFromDocumentOffset((int)caret.DocumentOffset);

									//if the line doesn't have content just adjust the list as necessary
									if (lineProxy != null && lineProxy.HasContent)
									{
										this.PerformInsertParagraph(documentView, document, docOffset);
										// Returns without the cache clearing below, so the
										// settings PerformInsertParagraph just cached apply to the
										// next typed character.
										return true;
									}
									else
									{
										ParagraphLayoutNode node = documentView.LayoutManager.GetParagraphAtDocumentOffset((int)caret.DocumentOffset);
										if (node != null && ((ParagraphNode)node.DocumentNode).ListLevel > 0)
										{
											selection.DecreaseIndent();
										}
										else
											selection.ClearParagraphListStyle(); 
									}
								}
								else
								{
									this.PerformInsertParagraph(documentView, document, docOffset);
									// Same early return as above, keeping the freshly cached run
									// settings.
									return true;
								}
							}
							else
							{
								documentView.VerifyLineWithCaretIsFullyInViewAfterNextLayout();

								// try overwriting character as specified by text update mode
								RichDocumentViewTextUpdateMode updateMode = this.RichTextEditor.TextUpdateMode;

								if (updateMode == RichDocumentViewTextUpdateMode.Overwrite)
								{
									// if the caret offset is at the first character (offset 0)
									// or last character (in a paragraph not at the end of the
									// text view) or one before the end of the text view,
									// treat as an insert in order to increase the number of characters
									// in the document.
									if (documentView.GetIsDocumentOffsetAtBeginningOrEndOfLine(false, (int)docOffset, true))
										updateMode = RichDocumentViewTextUpdateMode.Insert;
								}

								// Get the character settings to use
								CharacterSettings fromLastBackspace = this._characterSettingsInEffectBeforeLastBackspace;

								if ( characterSettings != null )
									fromLastBackspace = Infragistics.Documents.RichText.Utilities.MergeThreeLazy<CharacterSettings>( null, fromLastBackspace, characterSettings );

								if (updateMode == RichDocumentViewTextUpdateMode.Insert)
								{
									RichTextEditorUtilities.InsertTextHelper(documentView, document,
										docOffset, text, 
										(fromLastBackspace != null ? fromLastBackspace : this._characterSettingsInEffectBeforeLastParagraphInsert),
										this._characterSettingsInEffectBeforeLastBackspace == null,
										this._runStyleIdInEffectBeforeLastParagraphInsert );
								}
								else
								{
									RichTextEditorUtilities.ReplaceTextHelper(documentView, document,
										docOffset, text, new DocumentSpan((int)docOffset, text.Length), 
										(fromLastBackspace != null ? fromLastBackspace : this._characterSettingsInEffectBeforeLastParagraphInsert),
										_runStyleIdInEffectBeforeLastParagraphInsert );
								}									
								// The backspace settings are spent on this one insert.
								this._characterSettingsInEffectBeforeLastBackspace = null;
							}
						}

						// If we are inserting a newline then reset the HorizontalViewOffset
						// so that the view will ensure it is at offset 0. This will reset 
						// any local scrolling that resulted from us making sure the previous
						// line was still in view
						if ( isReturnPressed )
							documentView.HorizontalViewOffset = 0;

						// Tab keeps the paragraph-insert settings, while every other character in
						// this branch clears them. The style id is cleared in every case.
						if (!terminateCaret)
						{
							this._characterSettingsInEffectBeforeLastParagraphInsert = null;
						}

						this._runStyleIdInEffectBeforeLastParagraphInsert = string.Empty;

						return true;
					}
					else if (c == '\x0008')	// Backspace
					{
						// Zero-length span at the caret, used both to read the settings to cache
						// and to apply paragraph changes.
						DocumentSpan targetSpan = new DocumentSpan(RichTextEditorUtilities.EnsureOffsetIsValid(selection.Start, document), 0);
						
						// If the backspace is happening at the beginning of a line in a list don't cache the
						// character settings since they should be reset
						if ( !documentView.GetIsDocumentOffsetAtBeginningOfLineInList( selection.Start ) )
							this._characterSettingsInEffectBeforeLastBackspace = document.GetCommonCharacterSettings(targetSpan);

						RichTextHitTestInfo hitTestInfo = new RichTextHitTestInfo( documentView.LayoutManager );

						hitTestInfo.Update( selection.Start, documentView.VerticalViewOffset, true );

						bool removeTextNormally = true;

						// A backspace with a collapsed caret at the very start of a table cell
						// removes nothing; only the cache resets below run.
						if (hitTestInfo.TableCellLayoutNode != null	&&
							selection.Length == 0								&&
							selection.Start == hitTestInfo.TableCellLayoutNode.DocumentNode.GetDocumentOffset())
						{
							removeTextNormally = false;
						}

						// only continue processing if we weren't at the start of a cell
						if ( removeTextNormally )
						{
							// If the offset is at the start of a paragraph (or at the end of a
							// document consisting of a single paragraph mark) remove the
							// paragraph formatting instead of the text: first the horizontal
							// alignment, then the indent or list style.
							if ( hitTestInfo.ParagraphLayoutNode != null 
								&&
								selection.Length < 1 )
							{
								// Check if the offset is on the last character
								int paraOffset = hitTestInfo.ParagraphLayoutNode.DocumentNode.GetDocumentOffset();
								if ( selection.Start == paraOffset ||
									(selection.Start == paraOffset + 1 &&
										selection.Start == document.RootNode.AggregateOffsetCount ) )
								{
									ParagraphSettings paraSettings = document.GetCommonParagraphSettings(targetSpan);
									ParagraphAlignment? alignment = paraSettings.ParagraphAlignment;

									// Is the character alignment one that needs to be removed 
									// (distributed or centered)?
									if ( alignment != null )
									{
										string errorMessage;

										// Remove distributed alignment
										if ( alignment.Value == ParagraphAlignment.Distributed )
										{
											paraSettings.ParagraphAlignment = ParagraphAlignment.Centered;
											document.ApplyParagraphSettings(targetSpan, paraSettings, out errorMessage);
											removeTextNormally = false;
										}
										// Remove centered alignment
										else if ( alignment.Value == ParagraphAlignment.Centered )
										{
											paraSettings.ParagraphAlignment = ParagraphAlignment.Standard;
											document.ApplyParagraphSettings(targetSpan, paraSettings, out errorMessage);
											removeTextNormally = false;
										}
									}

									if ( removeTextNormally )
									{
										// Attempt to removing the indent or listStyle
										if ( document.OutdentParagraphs(targetSpan) == true )
											removeTextNormally = false;
									}
								}
							}

							if ( removeTextNormally )
							{
								// Plain Backspace deletes one character and Ctrl+Backspace deletes
								// back to the word start. Other modifier combinations delete
								// nothing yet still return true.
								if (PresentationUtilities.IsModifierPressed(ModifierKeys.None, ModifierKeys.None))
									selection.DeletePreviousCharacter();
								else if (PresentationUtilities.IsModifierPressed(ModifierKeys.Control, ModifierKeys.None))
									selection.DeleteToBeginningOfCurrentWord();
							}
						}
						
						// A backspace was just pressed. Reset the settings cached
						// from the last paragraph insert.
						this._characterSettingsInEffectBeforeLastParagraphInsert = null;
						this._runStyleIdInEffectBeforeLastParagraphInsert = string.Empty;
						return true;
					}					
					else if (c == ESCAPECHAR)
					{
						// Escape resets only the paragraph-insert caches and returns false; the
						// backspace cache is kept.
						this._characterSettingsInEffectBeforeLastParagraphInsert = null;
						this._runStyleIdInEffectBeforeLastParagraphInsert = string.Empty;

					}
					else
					{
						// First characters that match no branch, such as control characters other
						// than tab, backspace and escape, are logged with their Unicode category
						// and otherwise ignored.
						ImeDebugHelpers.WriteImeDebugMessage( 
							"@@@@   In ViewKeyboardHandler.ProcessText. Unrecognized character. Category = '" + Enum.GetName( typeof(UnicodeCategory), category ) + "'",
							( (IImeEditor)documentView.Presenter ).DebugId );

						this._characterSettingsInEffectBeforeLastParagraphInsert = null;
						this._runStyleIdInEffectBeforeLastParagraphInsert = string.Empty;
					}

					return false;
				}

			#endregion Private

		#endregion Methods
	}
}
