/*
 * Lets the XamRichTextEditor passed as the command parameter decide whether one editing,
 * navigation or view command is available, and then carries it out. Both CanExecute and Execute do
 * nothing useful unless the parameter is an editor with both a Document and an ActiveDocumentView.
 * CanExecute decides from the editor's read-only state, the active view's selection, the
 * document's undo manager and the caret offset compared with AggregateOffsetCount. Execute hands
 * each command type to the Selection, the ViewSelectionManager, the view's KeyboardHandler or an
 * editor property. It then marks CommandSource as handled when one is set.
 */
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using Infragistics.Controls;
using Infragistics.Documents.RichText;

namespace Infragistics.Controls.Editors.Primitives
{
	/// <summary>
	/// An implementation of <see cref="System.Windows.Input.ICommand"/> used when performing different actions in <see cref="Infragistics.Controls.Editors.XamRichTextEditor"/> control.
	/// </summary>
	public class RichTextEditorCommand : CommandBase
	{
		#region Private Members

		/// <summary>
		/// Set once in the constructor and never changed. It picks the switch branch in both
		/// CanExecute and Execute, so one instance always stands for exactly one command.
		/// </summary>
		private RichTextEditorCommandType _commandType;

		#endregion // Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="RichTextEditorCommand"/> class.
		/// </summary>
		/// <param name="commandType">A value from the <see cref="RichTextEditorCommandType"/> enumeration.</param>		
		public RichTextEditorCommand( RichTextEditorCommandType commandType )
		{
			_commandType = commandType;
		}

		#endregion // Constructor

		#region Base class overrides

		#region CanExecute

		/// <summary>
		/// Returns false when the parameter is not a XamRichTextEditor. For an editor, each case
		/// either returns its own answer or breaks; a break means the command is unavailable
		/// because the editor is read-only.
		/// </summary>
		public override bool CanExecute( object parameter )
		{
			XamRichTextEditor editor = parameter as XamRichTextEditor;
			if ( editor != null )
			{
				// Every case below reads the document or the active view, so both must exist
				// before anything else is checked.
				if ( editor.Document == null || editor.ActiveDocumentView == null )
				{
					return false;
				}

				// IsReadOnlyResolved is read once and shared by every editing case; navigation,
				// copy and view cases ignore it.
				bool isReadOnly = editor.IsReadOnlyResolved;

				// Only the active view's selection manager and selection are used, so the checks
				// reflect whichever view currently has focus when the edit area is split.
				ViewSelectionManager selectionManager = editor.ActiveDocumentView.SelectionManager;
				Selection selection = selectionManager.Selection;
				RichTextDocument document = editor.Document;

				switch ( this._commandType )
				{
					// Cut needs a writable editor and a non-empty selection. When the editor is
					// read-only the case breaks and the method falls through to the handled
					// marking and returns false.
					case RichTextEditorCommandType.Cut:
					{
						if ( isReadOnly == false )
							return ( editor.ActiveDocumentView.SelectionManager.Selection.Length > 0 );

						break;
					}

					// Copy does not change the document, so only a non-empty selection is
					// required.
					case RichTextEditorCommandType.Copy:
					{
						return ( editor.ActiveDocumentView.SelectionManager.Selection.Length > 0 );
					}

					// Whether clipboard content can go into the selection is left to
					// Selection.CanPaste; this method adds only the read-only check.
					case RichTextEditorCommandType.Paste:
					{
						if ( isReadOnly == false )
						{
							return selection.CanPaste();
						}

						break;
					}

					// Undo and Redo follow the document's UndoManager flags, so they turn off once
					// the history runs out in that direction.
					case RichTextEditorCommandType.Undo:
					{
						if ( isReadOnly == false )
							return document.UndoManager.CanUndo;

						break;
					}

					case RichTextEditorCommandType.Redo:
					{
						if ( isReadOnly == false )
							return document.UndoManager.CanRedo;

						break;
					}

					// SplitEditArea and RemoveSplitFromEditArea both read IsDocumentViewSplit, so
					// exactly one of the pair is enabled at any time.
					case RichTextEditorCommandType.SplitEditArea:
					{
						return editor.IsDocumentViewSplit == false;
					}

					case RichTextEditorCommandType.RemoveSplitFromEditArea:
					{
						return editor.IsDocumentViewSplit == true;
					}

					// Forward deletion needs content after the caret. Example: with
					// AggregateOffsetCount 10, a caret at offset 9 gives true and a caret at
					// offset 10 (the end) gives false. An empty document gives false because the
					// count is 0.
					case RichTextEditorCommandType.Delete:
					case RichTextEditorCommandType.DeleteNextWord:
					{
						if ( isReadOnly == false )
						{
							int aggregateOffsetCount = document.AggregateOffsetCount;
							return ( aggregateOffsetCount > 0 && (int)editor.Caret.DocumentOffset < aggregateOffsetCount );
						}

						break;
					}

					// The same end-of-document test as forward deletion, without the read-only
					// check, because moving or extending the selection does not edit text.
					case RichTextEditorCommandType.MoveToNextCharacter:
					case RichTextEditorCommandType.MoveToNextWord:
					case RichTextEditorCommandType.SelectDown:
					case RichTextEditorCommandType.SelectDownByPage:
					case RichTextEditorCommandType.SelectNextCharacter:
					case RichTextEditorCommandType.SelectNextWord:
					{
						int aggregateOffsetCount = document.AggregateOffsetCount;
						return ( aggregateOffsetCount > 0 && (int)editor.Caret.DocumentOffset < aggregateOffsetCount );
					}

					// Backward deletion needs content before the caret: a non-empty document and a
					// caret offset above 0.
					case RichTextEditorCommandType.DeletePreviousWord:
					{
						if ( isReadOnly == false )
							return ( document.AggregateOffsetCount > 0 && (int)editor.Caret.DocumentOffset > 0 );

						break;
					}

					// Backward movement and selection use the same caret-above-0 test as
					// DeletePreviousWord, without the read-only check.
					case RichTextEditorCommandType.MoveToPreviousCharacter:
					case RichTextEditorCommandType.MoveToPreviousWord:
					case RichTextEditorCommandType.SelectUp:
					case RichTextEditorCommandType.SelectUpByPage:
					case RichTextEditorCommandType.SelectPreviousCharacter:
					case RichTextEditorCommandType.SelectPreviousWord:
					{
						return ( document.AggregateOffsetCount > 0 && (int)editor.Caret.DocumentOffset > 0 );
					}

					// List indent commands need a writable editor and the selection's start offset
					// inside a list, as the active view reports it.
					case RichTextEditorCommandType.IncreaseListIndentLevel:
					case RichTextEditorCommandType.DecreaseListIndentLevel:
					{
						return ( isReadOnly == false && editor.ActiveDocumentView.GetIsDocumentOffsetInList( selection.Start ) );
					}

					// These formatting and editing commands need only a writable editor; whether
					// they have any effect on the current selection is left to Execute.
					case RichTextEditorCommandType.GrowFont:
					case RichTextEditorCommandType.ShrinkFont:
					case RichTextEditorCommandType.IncreaseIndentLevel:
					case RichTextEditorCommandType.DecreaseIndentLevel:
					case RichTextEditorCommandType.IncreaseParagraphOrListIndentLevel:
					case RichTextEditorCommandType.DecreaseParagraphOrListIndentLevel:
					case RichTextEditorCommandType.ApplyBoldFormatting:
					case RichTextEditorCommandType.RemoveBoldFormatting:
					case RichTextEditorCommandType.ToggleBoldFormatting:
					case RichTextEditorCommandType.ApplyItalicFormatting:
					case RichTextEditorCommandType.RemoveItalicFormatting:
					case RichTextEditorCommandType.ToggleItalicFormatting:
					case RichTextEditorCommandType.ApplySingleStrikethroughFormatting:
					case RichTextEditorCommandType.ApplyDoubleStrikethroughFormatting:
					case RichTextEditorCommandType.RemoveStrikethroughFormatting:
					case RichTextEditorCommandType.RemoveSingleStrikethroughFormatting:
					case RichTextEditorCommandType.RemoveDoubleStrikethroughFormatting:
					case RichTextEditorCommandType.ToggleSingleStrikethroughFormatting:
					case RichTextEditorCommandType.ToggleDoubleStrikethroughFormatting:
					case RichTextEditorCommandType.ToggleSingleUnderlineFormatting:
					case RichTextEditorCommandType.AlignParagraphContentLeft:
					case RichTextEditorCommandType.AlignParagraphContentRight:
					case RichTextEditorCommandType.AlignParagraphContentCenter:
					case RichTextEditorCommandType.AlignParagraphContentJustified:
					case RichTextEditorCommandType.ToggleInsert:
					case RichTextEditorCommandType.ToggleSubscript:
					case RichTextEditorCommandType.ToggleSuperscript:
					case RichTextEditorCommandType.Backspace:
					case RichTextEditorCommandType.ToggleBullets:
					case RichTextEditorCommandType.ToggleNumbering:
					{
						return ( isReadOnly == false );
					}

					// These view, selection and navigation commands are always available once the
					// document and view exist. This holds even when the editor is read-only.
					case RichTextEditorCommandType.AllowEditAreaSplitting:
					case RichTextEditorCommandType.DoNotAllowEditAreaSplitting:
					case RichTextEditorCommandType.DisplayHiddenSymbols:
					case RichTextEditorCommandType.HideHiddenSymbols:
					case RichTextEditorCommandType.SelectAll:
					case RichTextEditorCommandType.ContextMenu:
					case RichTextEditorCommandType.MoveDown:
					case RichTextEditorCommandType.MoveUp:
					case RichTextEditorCommandType.MoveDownByPage:
					case RichTextEditorCommandType.MoveUpByPage:
					case RichTextEditorCommandType.MoveToStartOfDocument:
					case RichTextEditorCommandType.MoveToEndOfDocument:
					case RichTextEditorCommandType.MoveToStartOfLine:
					case RichTextEditorCommandType.MoveToEndOfLine:
					case RichTextEditorCommandType.SelectToStartOfDocument:
					case RichTextEditorCommandType.SelectToEndOfDocument:
					case RichTextEditorCommandType.SelectToStartOfLine:
					case RichTextEditorCommandType.SelectToEndOfLine:
					{
						return true;
					}
				}

				// Mark as handled to ensure XamRichTextEditor doesn't continue
				if ( this.CommandSource != null )
				{
					// Reached only when a case breaks (a read-only editor) or when the command
					// type matches no case. Both of those paths return false.
					this.CommandSource.Handled = true;
				}
			}

			// This is also the result when the parameter is not an editor.
			return false;
		}

		#endregion // CanExecute

		#region Execute

		/// <summary>
		/// Runs only for an editor that has both a document and an active view. Each command type
		/// is sent to exactly one call or property change; a type with no case changes nothing but
		/// is still marked as handled.
		/// </summary>
		public override void Execute( object parameter )
		{
			XamRichTextEditor editor = parameter as XamRichTextEditor;
			if ( editor != null )
			{
				RichTextDocument document = editor.Document;
				RichDocumentView documentView = editor.ActiveDocumentView;

				// This early return skips both the handled marking and base.Execute.
				if ( document == null || documentView == null )
				{
					return;
				}

				// The selection is taken from the active view once, before the switch. Every
				// selection-based case, including the two-step word deletions, works on this same
				// object.
				ViewSelectionManager selectionManager = documentView.SelectionManager;
				Selection selection = selectionManager.Selection;

				switch ( this._commandType )
				{
					case RichTextEditorCommandType.Cut:
					{
						selection.Cut();
						break;
					}

					case RichTextEditorCommandType.Copy:
					{
						selection.Copy();
						break;
					}

					case RichTextEditorCommandType.Paste:
					{
						selection.Paste();
						break;
					}

					case RichTextEditorCommandType.Undo:
					{
						// Undo and Redo go through the view's selection manager, not straight to
						// the document's UndoManager that CanExecute checks.
						selectionManager.Undo();
						break;
					}

					case RichTextEditorCommandType.Redo:
					{
						selectionManager.Redo();
						break;
					}

					case RichTextEditorCommandType.SplitEditArea:
					{
						// This sets the same property that the SplitEditArea and
						// RemoveSplitFromEditArea checks in CanExecute read, so availability flips
						// after it runs.
						editor.IsDocumentViewSplit = true;
						break;
					}

					case RichTextEditorCommandType.RemoveSplitFromEditArea:
					{
						editor.IsDocumentViewSplit = false;
						break;
					}

					case RichTextEditorCommandType.AllowEditAreaSplitting:
					{
						// This changes only whether splitting is permitted; it does not split or
						// join the current view.
						editor.AllowDocumentViewSplitting = true;
						break;
					}

					case RichTextEditorCommandType.DoNotAllowEditAreaSplitting:
					{
						editor.AllowDocumentViewSplitting = false;
						break;
					}

					case RichTextEditorCommandType.HideHiddenSymbols:
					{
						// Hiding and showing hidden symbols each set the mode directly rather than
						// toggling it, so running either one again has no further effect.
						editor.HiddenSymbolDisplayMode = HiddenSymbolDisplayMode.DoNotDisplay;
						break;
					}

					case RichTextEditorCommandType.DisplayHiddenSymbols:
					{
						editor.HiddenSymbolDisplayMode = HiddenSymbolDisplayMode.DisplayAllHiddenSymbols;
						break;
					}

					case RichTextEditorCommandType.GrowFont:
					{
						selection.GrowFont();
						break;
					}

					case RichTextEditorCommandType.ShrinkFont:
					{
						selection.ShrinkFont();
						break;
					}

					case RichTextEditorCommandType.IncreaseIndentLevel:
					{
						selection.IncreaseIndent();
						break;
					}

					case RichTextEditorCommandType.DecreaseIndentLevel:
					{
						selection.DecreaseIndent();
						break;
					}

					case RichTextEditorCommandType.IncreaseListIndentLevel:
					{
						selection.IncreaseListIndent();
						break;
					}

					case RichTextEditorCommandType.DecreaseListIndentLevel:
					{
						selection.DecreaseListIndent();
						break;
					}

					case RichTextEditorCommandType.IncreaseParagraphOrListIndentLevel:
					{
						selection.IncreaseParagraphOrListIndent();
						break;
					}

					case RichTextEditorCommandType.DecreaseParagraphOrListIndentLevel:
					{
						selection.DecreaseParagraphOrListIndent();
						break;
					}

					case RichTextEditorCommandType.ApplyBoldFormatting:
					{
						selection.ApplyBoldFormatting();
						break;
					}

					case RichTextEditorCommandType.RemoveBoldFormatting:
					{
						selection.RemoveBoldFormatting();
						break;
					}

					case RichTextEditorCommandType.ToggleBoldFormatting:
					{
						selection.ToggleBoldFormatting();
						break;
					}
					case RichTextEditorCommandType.ApplyItalicFormatting:
					{
						selection.ApplyItalicFormatting();
						break;
					}

					case RichTextEditorCommandType.RemoveItalicFormatting:
					{
						selection.RemoveItalicFormatting();
						break;
					}

					case RichTextEditorCommandType.ToggleItalicFormatting:
					{
						selection.ToggleItalicFormatting();
						break;
					}
					case RichTextEditorCommandType.ApplySingleStrikethroughFormatting:
					{
						selection.ApplySingleStrikethroughFormatting();
						break;
					}

					case RichTextEditorCommandType.ApplyDoubleStrikethroughFormatting:
					{
						selection.ApplyDoubleStrikethroughFormatting();
						break;
					}

					case RichTextEditorCommandType.RemoveStrikethroughFormatting:
					{
						selection.RemoveStrikethroughFormatting();
						break;
					}

					case RichTextEditorCommandType.RemoveSingleStrikethroughFormatting:
					{
						selection.RemoveSingleStrikethroughFormatting();
						break;
					}

					case RichTextEditorCommandType.RemoveDoubleStrikethroughFormatting:
					{
						selection.RemoveStrikethroughFormatting();
						break;
					}

					case RichTextEditorCommandType.ToggleSingleStrikethroughFormatting:
					{
						selection.ToggleSingleStrikethroughFormatting();
						break;
					}

					case RichTextEditorCommandType.ToggleDoubleStrikethroughFormatting:
					{
						selection.ToggleDoubleStrikethroughFormatting();
						break;
					}

					case RichTextEditorCommandType.ToggleSingleUnderlineFormatting:
					{
						selection.ToggleSingleUnderlineFormatting();
						break;
					}

					case RichTextEditorCommandType.AlignParagraphContentLeft:
					{
						selection.AlignParagraphContentLeft();
						break;
					}

					case RichTextEditorCommandType.AlignParagraphContentRight:
					{
						selection.AlignParagraphContentRight();
						break;
					}

					case RichTextEditorCommandType.AlignParagraphContentCenter:
					{
						selection.AlignParagraphContentCenter();
						break;
					}

					case RichTextEditorCommandType.AlignParagraphContentJustified:
					{
						selection.AlignParagraphContentJustified();
						break;
					}

					case RichTextEditorCommandType.SelectAll:
					{
						selection.SelectAll();
						break;
					}

					case RichTextEditorCommandType.Delete:
					{
						selection.DeleteCurrentCharacter();
						break;
					}

					case RichTextEditorCommandType.DeleteNextWord:
					{
						// The next word is selected first so that the simulated backspace removes
						// that selection. Without the selection step, the backspace would act on
						// the text before the caret instead.
						selection.SelectNextWord();
						documentView.KeyboardHandler.SimulateBackspace();
						break;
					}

					case RichTextEditorCommandType.DeletePreviousWord:
					{
						// The same pattern as DeleteNextWord, but the selection reaches backward
						// to the previous word before the backspace removes it.
						selection.SelectPreviousWord();
						documentView.KeyboardHandler.SimulateBackspace();
						break;
					}

					case RichTextEditorCommandType.ContextMenu:
					{
						documentView.ShowContextMenu();
						break;
					}

					case RichTextEditorCommandType.MoveUp:
					{
						selection.MoveUp();
						break;
					}

					case RichTextEditorCommandType.MoveDown:
					{
						selection.MoveDown();
						break;
					}

					case RichTextEditorCommandType.MoveUpByPage:
					{
						// Page-sized moves and selections go through the selection manager, while
						// line and character moves go through the Selection itself.
						selectionManager.MovePageUp();
						break;
					}

					case RichTextEditorCommandType.MoveDownByPage:
					{
						selectionManager.MovePageDown();
						break;
					}
					case RichTextEditorCommandType.MoveToNextCharacter:
					{
						selection.MoveToNextCharacter();
						break;
					}

					case RichTextEditorCommandType.MoveToPreviousCharacter:
					{
						selection.MoveToPreviousCharacter();
						break;
					}

					case RichTextEditorCommandType.MoveToNextWord:
					{
						selection.MoveToNextWord();
						break;
					}

					case RichTextEditorCommandType.MoveToPreviousWord:
					{
						selection.MoveToPreviousWord();
						break;
					}

					case RichTextEditorCommandType.MoveToStartOfDocument:
					{
						selection.MoveToStartOfDocument();
						break;
					}

					case RichTextEditorCommandType.MoveToEndOfDocument:
					{
						selection.MoveToEndOfDocument();
						break;
					}

					case RichTextEditorCommandType.MoveToStartOfLine:
					{
						selection.MoveToStartOfLine();
						break;
					}

					case RichTextEditorCommandType.MoveToEndOfLine:
					{
						selection.MoveToEndOfLine();
						break;
					}

					case RichTextEditorCommandType.SelectUp:
					{
						selection.SelectUp();
						break;
					}

					case RichTextEditorCommandType.SelectDown:
					{
						selection.SelectDown();
						break;
					}

					case RichTextEditorCommandType.SelectUpByPage:
					{
						selectionManager.SelectPageUp();
						break;
					}

					case RichTextEditorCommandType.SelectDownByPage:
					{
						selectionManager.SelectPageDown();
						break;
					}

					case RichTextEditorCommandType.SelectNextCharacter:
					{
						selection.SelectNextCharacter();
						break;
					}

					case RichTextEditorCommandType.SelectPreviousCharacter:
					{
						selection.SelectPreviousCharacter();
						break;
					}

					case RichTextEditorCommandType.SelectNextWord:
					{
						selection.SelectNextWord();
						break;
					}

					case RichTextEditorCommandType.SelectPreviousWord:
					{
						selection.SelectPreviousWord();
						break;
					}

					case RichTextEditorCommandType.SelectToStartOfDocument:
					{
						selection.SelectToStartOfDocument();
						break;
					}

					case RichTextEditorCommandType.SelectToEndOfDocument:
					{
						selection.SelectToEndOfDocument();
						break;
					}

					case RichTextEditorCommandType.SelectToStartOfLine:
					{
						selection.SelectToStartOfLine();
						break;
					}

					case RichTextEditorCommandType.SelectToEndOfLine:
					{
						selection.SelectToEndOfLine();
						break;
					}

					case RichTextEditorCommandType.ToggleInsert:
					{
						// Overtype switches to Insert, and any other mode switches to Overtype.
						editor.TextUpdateMode =
							( editor.TextUpdateMode == RichDocumentViewTextUpdateMode.Overtype )
								? RichDocumentViewTextUpdateMode.Insert
								: RichDocumentViewTextUpdateMode.Overtype;

						break;
					}

					case RichTextEditorCommandType.ToggleSubscript:
					{
						selection.ToggleSubscriptFormatting();
						break;
					}

					case RichTextEditorCommandType.ToggleSuperscript:
					{
						selection.ToggleSuperscriptFormatting();
						break;
					}

					case RichTextEditorCommandType.Backspace:
					{
						// Backspace uses the view's keyboard handler, which is the same path the
						// word deletions above use to remove their selection.
						documentView.KeyboardHandler.SimulateBackspace();
						break;
					}

					case RichTextEditorCommandType.ToggleBullets:
					{
						selection.ToggleBulletFormatting();
						break;
					}

					case RichTextEditorCommandType.ToggleNumbering:
					{
						selection.ToggleNumberFormatting();
						break;
					}
				}

				// Marks the source as handled for every command type that reaches this point,
				// including types that matched no case.
				if ( this.CommandSource != null )
				{
					this.CommandSource.Handled = true;
				}
			}

			// This runs for parameters that are not editors as well. It is skipped only by the
			// early return when the document or the view is missing.
			base.Execute( parameter );
		}
		#endregion // Execute

		#endregion // Base class overrides
	}
}
