/*
 * Lists the cursor kinds the editor can use: arrow, I-beam, resize, column, cell and row
 * selection, and hyperlink.
 */
namespace Infragistics.Controls.Editors
{
    using System;

    #region RichTextCursorType Enum

    internal enum RichTextCursorType
    {
        Arrow,
        IBeam,

        SizeNS,
        SizeWE,
        SizeNWSE,
        SelectColumn,
        SelectCell,
        SelectRow,
        Hyperlink,
    }

    #endregion // RichTextCursorType Enum
}
