/*
 * Defines what an editor element offers to IME composition handling: its element, its message-hook
 * mode, the preferred composition window rectangle and selection offsets. It also covers
 * operations to select, delete and insert text with a clause adornment style, keep the caret
 * visible, and be told when composition starts and ends.
 */
using System;
using System.Windows;

namespace Infragistics.Windows.Ime
{
    internal enum ImeMessageHookMode
    {
        ImeMessageHookModeManual,
        ImeMessageHookModeAutomaticOnKeyboardFocus
    }

    internal enum ImeClauseAdornmentStyle 
    { 
        None, 
        SolidLine, 
        SolidThickLine, 
        DottedLine, 
        WavyLine 
    }

    internal interface IImeEditor
    {
        FrameworkElement EditorElement { get; }
        ImeMessageHookMode ImeMessageHookMode { get; }
        Rect PreferredCompositionWindowRect { get; }
        ImeEditorHelperState ImeEditorHelperState { get; }

        int SelectionLength { get; }
        int SelectionStart { get; }
        int SelectionEnd { get; }
        string DebugId { get; }

        Rect GetCandidateWindowExclusionRect(int compositionStartOffset, int compositionEndOffset);
        Tuple<int, int> SetSelection(int start, int length);
        void DeleteRange(int start, int length);
        void InsertText(int offset, string text, bool advanceCaret, ImeClauseAdornmentStyle adornmentStyle);
        void EnsureCaretIsVisible();

        void OnCompositionStarting();
        void OnCompositionEnding(bool compositionDiscarded);
    }
}
