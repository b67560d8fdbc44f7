/*
 * Creates an ItemNoteVisual for a newly arrived note and inserts it into an observable list at the
 * position chosen by ItemNoteVisualComparer, using the InsertOrdered extension.
 */
using cyroRel.Common.Notes;
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes
{
    [Obsolete("Not working - some ordering cases are still not covered")]
    public class ItemNoteVisualBuilder
    {
        private ItemNoteVisualComparer Comparer { get; } = new ItemNoteVisualComparer();

        [Obsolete("Not working - some ordering cases are still not covered")]
        public void InsertItemNote(ObservableCollection<ItemNoteVisual> notes, ItemNote newItemNote,  ViewModel parentModel, int currentUser, System.Windows.Window owner)
        {
            // A null note results in null being passed to InsertOrdered; a created visual always
            // starts at reply level 0 with no parent note.
            var newNoteVisual = newItemNote == null ? null : new ItemNoteVisual(parentModel, newItemNote, currentUser, owner);
            notes.InsertOrdered(Comparer, newNoteVisual);
        }
    }
}
