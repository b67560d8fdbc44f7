namespace Infragistics.Controls.Editors
{
    using System.Diagnostics.CodeAnalysis;


    /// <summary>
    /// Identifies the commands supported by the rich text editor.
    /// </summary>
    public enum RichTextEditorCommandType
    {
        /// <summary>
        /// The Cut command
        /// </summary>
        Cut = 0,

        /// <summary>
        /// The Copy command
        /// </summary>
        Copy,

        /// <summary>
        /// The Paste command
        /// </summary>
        Paste,

        /// <summary>
        /// The Undo command
        /// </summary>
        Undo,

        /// <summary>
        /// The Redo command
        /// </summary>
        Redo,

        /// <summary>
        /// The SplitEditArea command
        /// </summary>
        SplitEditArea,

        /// <summary>
        /// The RemoveSplitFromEditArea command
        /// </summary>
        RemoveSplitFromEditArea,

        /// <summary>
        /// The AllowEditAreaSplitting command
        /// </summary>
        AllowEditAreaSplitting,

        /// <summary>
        /// The DoNotAllowEditAreaSplitting command
        /// </summary>
        DoNotAllowEditAreaSplitting,

        /// <summary>
        /// The DisplayHiddenSymbols command
        /// </summary>
        DisplayHiddenSymbols,

        /// <summary>
        /// The HideHiddenSymbols command
        /// </summary>
        HideHiddenSymbols,

        /// <summary>
        /// The GrowFont command
        /// </summary>
        GrowFont,

        /// <summary>
        /// The ShrinkFont command
        /// </summary>
        ShrinkFont,

        /// <summary>
        /// The IncreaseIndentLevel command
        /// </summary>
        IncreaseIndentLevel,

        /// <summary>
        /// The DecreaseIndentLevel command
        /// </summary>
        DecreaseIndentLevel,

        /// <summary>
        /// The IncreaseListIndentLevel command
        /// </summary>
        IncreaseListIndentLevel,

        /// <summary>
        /// The DecreaseListIndentLevel command
        /// </summary>
        DecreaseListIndentLevel,

        /// <summary>
        /// The IncreaseParagraphOrListIndentLevel command
        /// </summary>
        IncreaseParagraphOrListIndentLevel,

        /// <summary>
        /// The DecreaseParagraphOrListIndentLevel command
        /// </summary>
        DecreaseParagraphOrListIndentLevel,

        /// <summary>
        /// The ApplyBoldFormatting command
        /// </summary>
        ApplyBoldFormatting,

        /// <summary>
        /// The RemoveBoldFormatting command
        /// </summary>
        RemoveBoldFormatting,

        /// <summary>
        /// The ToggleBoldFormatting command
        /// </summary>
        ToggleBoldFormatting,

        /// <summary>
        /// The ApplyItalicFormatting command
        /// </summary>
        ApplyItalicFormatting,

        /// <summary>
        /// The RemoveItalicFormatting command
        /// </summary>
        RemoveItalicFormatting,

        /// <summary>
        /// The ToggleItalicFormatting command
        /// </summary>
        ToggleItalicFormatting,

        /// <summary>
        /// The ApplySingleStrikethroughFormatting command
        /// </summary>
        ApplySingleStrikethroughFormatting,

        /// <summary>
        /// The ApplyDoubleStrikethroughFormatting command
        /// </summary>
        ApplyDoubleStrikethroughFormatting,

        /// <summary>
        /// The RemoveStrikethroughFormatting command
        /// </summary>
        RemoveStrikethroughFormatting,

        /// <summary>
        /// The RemoveSingleStrikethroughFormatting command
        /// </summary>
        RemoveSingleStrikethroughFormatting,

        /// <summary>
        /// The RemoveDoubleStrikethroughFormatting command
        /// </summary>
        RemoveDoubleStrikethroughFormatting,

        /// <summary>
        /// The ToggleSingleStrikethroughFormatting command
        /// </summary>
        ToggleSingleStrikethroughFormatting,

        /// <summary>
        /// The ToggleDoubleStrikethroughFormatting command
        /// </summary>
        ToggleDoubleStrikethroughFormatting,

        /// <summary>
        /// The ToggleSingleUnderlineFormatting command
        /// </summary>
        ToggleSingleUnderlineFormatting,

        /// <summary>
        /// The AlignParagraphContentLeft command
        /// </summary>
        AlignParagraphContentLeft,

        /// <summary>
        /// The AlignParagraphContentRight command
        /// </summary>
        AlignParagraphContentRight,

        /// <summary>
        /// The AlignParagraphContentCenter command
        /// </summary>
        AlignParagraphContentCenter,

        /// <summary>
        /// The AlignParagraphContentJustified command
        /// </summary>
        AlignParagraphContentJustified,

        /// <summary>
        /// The SelectAll command
        /// </summary>
        SelectAll,

        /// <summary>
        /// The Delete command
        /// </summary>
        Delete,

        /// <summary>
        /// The DeleteNextWord command
        /// </summary>
        DeleteNextWord,

        /// <summary>
        /// The DeletePreviousWord command
        /// </summary>
        DeletePreviousWord,

        /// <summary>
        /// The ContextMenu command
        /// </summary>
        ContextMenu,

        /// <summary>
        /// The MoveDown command
        /// </summary>
        MoveDown,

        /// <summary>
        /// The MoveUp command
        /// </summary>
        MoveUp,

        /// <summary>
        /// The MoveDownByPage command
        /// </summary>
        MoveDownByPage,

        /// <summary>
        /// The MoveUpByPage command
        /// </summary>
        MoveUpByPage,

        /// <summary>
        /// The MoveToPreviousCharacter command
        /// </summary>
        MoveToPreviousCharacter,

        /// <summary>
        /// The MoveToNextCharacter command
        /// </summary>
        MoveToNextCharacter,

        /// <summary>
        /// The MoveToPreviousWord command
        /// </summary>
        MoveToPreviousWord,

        /// <summary>
        /// The MoveToNextWord command
        /// </summary>
        MoveToNextWord,

        /// <summary>
        /// The MoveToStartOfDocument command
        /// </summary>
        MoveToStartOfDocument,

        /// <summary>
        /// The MoveToEndOfDocument command
        /// </summary>
        MoveToEndOfDocument,

        /// <summary>
        /// The MoveToStartOfLine command
        /// </summary>
        MoveToStartOfLine,

        /// <summary>
        /// The MoveToEndOfLine command
        /// </summary>
        MoveToEndOfLine,

        /// <summary>
        /// The SelectDown command
        /// </summary>
        SelectDown,

        /// <summary>
        /// The SelectUp command
        /// </summary>
        SelectUp,

        /// <summary>
        /// The SelectDownByPage command
        /// </summary>
        SelectDownByPage,

        /// <summary>
        /// The SelectUpByPage command
        /// </summary>
        SelectUpByPage,

        /// <summary>
        /// The SelectPreviousCharacter command
        /// </summary>
        SelectPreviousCharacter,

        /// <summary>
        /// The SelectNextCharacter command
        /// </summary>
        SelectNextCharacter,

        /// <summary>
        /// The SelectPreviousWord command
        /// </summary>
        SelectPreviousWord,

        /// <summary>
        /// The SelectNextWord command
        /// </summary>
        SelectNextWord,

        /// <summary>
        /// The SelectToStartOfDocument command
        /// </summary>
        SelectToStartOfDocument,

        /// <summary>
        /// The SelectToEndOfDocument command
        /// </summary>
        SelectToEndOfDocument,

        /// <summary>
        /// The SelectToStartOfLine command
        /// </summary>
        SelectToStartOfLine,

        /// <summary>
        /// The SelectToEndOfLine command
        /// </summary>
        SelectToEndOfLine,

        /// <summary>
        /// The ToggleInsert command
        /// </summary>
        ToggleInsert,

        /// <summary>
        /// The ToggleSubscript command
        /// </summary>
        ToggleSubscript,

        /// <summary>
        /// The ToggleSuperscript command
        /// </summary>
        ToggleSuperscript,

        /// <summary>
        /// The Backspace command
        /// </summary>
        Backspace,

        /// <summary>
        /// The ToggleBullets command
        /// </summary>
        ToggleBullets,

        /// <summary>
        /// The ToggleNumbering command
        /// </summary>
        ToggleNumbering

    }
}
