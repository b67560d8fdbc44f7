using System;

namespace Nornenia.Archive.Annotation
{
    /// <summary>
    /// The text-note annotation item (AnnotationType.TextNoteItem) that PanFile loads: a note item (the note layout of
    /// PdiNote) with its own item type and name, like PdiNoteIntern.
    /// </summary>
    [Serializable]
    public class PdiText : PdiNote
    {
        public PdiText()
        {
            ItemName = "Text Note Item";
            ItemType = AnnotationType.TextNoteItem;
        }
    }

    /// <summary>
    /// The typed-text annotation item (AnnotationType.TypedTextItem) that PanFile loads: a note item (the note layout
    /// of PdiNote) with its own item type and name, like PdiNoteIntern.
    /// </summary>
    [Serializable]
    public class PdiTypedText : PdiNote
    {
        public PdiTypedText()
        {
            ItemName = "Typed Text Item";
            ItemType = AnnotationType.TypedTextItem;
        }
    }

    /// <summary>
    /// The stamp annotation item (AnnotationType.StampItem) that PanFile loads: a note item (the note layout of
    /// PdiNote) with its own item type and name, like PdiNoteIntern.
    /// </summary>
    [Serializable]
    public class PdiStamp : PdiNote
    {
        public PdiStamp()
        {
            ItemName = "Stamp Item";
            ItemType = AnnotationType.StampItem;
        }
    }
}
