// Added for the build (issue 12): the text-note, typed-text and stamp annotation items that PanFile
// loads (AnnotationType.TextNoteItem, TypedTextItem, StampItem) are declared nowhere in the repo.
// Their own stream layouts are not in the repo; like PdiNoteIntern they are note items (the note
// layout of PdiNote) with their own item type and name.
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
