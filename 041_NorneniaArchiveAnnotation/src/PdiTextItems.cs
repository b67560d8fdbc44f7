// The text-note, typed-text and stamp annotation items PanFile loads (AnnotationType.TextNoteItem,
// TypedTextItem, StampItem). Like PdiNoteIntern they are note items (the note layout of PdiNote) with
// their own item type and name.
using System;

namespace Nornenia.Archive.Annotation
{
    [Serializable]
    public class PdiText : PdiNote
    {
        public PdiText()
        {
            ItemName = "Text Note Item";
            ItemType = AnnotationType.TextNoteItem;
        }
    }

    [Serializable]
    public class PdiTypedText : PdiNote
    {
        public PdiTypedText()
        {
            ItemName = "Typed Text Item";
            ItemType = AnnotationType.TypedTextItem;
        }
    }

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
