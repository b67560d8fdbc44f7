// Stand-in for the Infragistics XamSyntaxEditor support types (Infragistics.WPF.Controls.Editors.XamSyntaxEditor), not served by any registry:
// enums of the syntax editor that the repo's fragment 069 (XamSyntaxEditor) uses.
namespace Infragistics.Controls.Editors
{
    public enum SelectionDragDropEffects { None, Copy, Move }

    public enum ClipboardOperation { Copy, Cut, Paste }

    public enum EditorDocumentViewLocation { UpperOrLeft, LowerOrRight, Center }

    public enum EditorDocumentViewMarginLocation { Left, Top, Right, Bottom }

    public enum EditorDocumentViewSplitOptions { AllowVerticalAndHorizontalSplits, AllowHorizontalSplitsOnly, AllowVerticalSplitsOnly, SplittingNotAllowed }

    public enum EditorDocumentViewSplitStatus { NotSplit, SplitHorizontally, SplitVertically }

    public enum EditorDocumentViewTextUpdateMode { Insert, OverType }

    public enum SyntaxErrorDisplayMode { Always, EditableDocumentsOnly, Never }

    public enum SyntaxEditorCommandType
    {
        Copy, Cut, Paste, Undo, Redo, DecreaseIndent, IncreaseIndent, DeleteCurrentCharacter,
        MoveUp, MoveDown, MovePageUp, MovePageDown, MoveToStartOfDocument, MoveToEndOfDocument, MoveToStartOfLine, MoveToEndOfLine,
        MoveToNextCharacter, MoveToPreviousCharacter, MoveToNextWord, MoveToPreviousWord,
        SelectUp, SelectDown, SelectPageUp, SelectPageDown, SelectNextCharacter, SelectPreviousCharacter,
        SelectToStartOfDocument, SelectToEndOfDocument, SelectToStartOfLine, SelectToEndOfLine,
    }
}

namespace Infragistics.Documents
{
    /// <summary>How a tracked point moves when text is inserted at its position.</summary>
    public enum PointTrackingMode { Positive, Zero, NoTrack, PositionOnPlusLengthOn }
}

namespace Infragistics.Windows.Ime
{
    public enum ImeClauseAdornmentStyle { SolidLine, SolidThickLine, DottedLine, WavyLine }

    public enum ImeMessageHookMode { ImeMessageHookModeAutomaticOnKeyboardFocus, ImeMessageHookModeManual }
}
