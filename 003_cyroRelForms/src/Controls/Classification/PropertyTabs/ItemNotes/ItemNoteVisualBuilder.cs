using cyroRel.Common.Notes;
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes
{
    [Obsolete("Not working - some ordering cases are still not covered")]
    public class ItemNoteVisualBuilder
    {
        private ItemNoteVisualComparer Comparer { get; } = new ItemNoteVisualComparer();

        [Obsolete("Not working - some ordering cases are still not covered")]
        public void InsertItemNote(ObservableCollection<ItemNoteVisual> notes, ItemNote newItemNote,  ViewModel parentModel, int currentUser, System.Windows.Window owner)
        {
            // A null note yields a null entry, which is still passed to InsertOrdered; the
            // comparer ranks null lowest.
            // A reply (ParentId set) takes the listed note it answers as parent, one reply level below it.
            var parentNote = newItemNote?.ParentId > 0 ? notes.FirstOrDefault(n => n?.ItemNote.Id == newItemNote.ParentId) : null;
            var newNoteVisual = newItemNote == null ? null : new ItemNoteVisual(parentModel, newItemNote, currentUser, owner, (parentNote?.ReplyLevel ?? -1) + 1, parentNote);
            notes.InsertOrdered(Comparer, newNoteVisual);
        }
    }
}
