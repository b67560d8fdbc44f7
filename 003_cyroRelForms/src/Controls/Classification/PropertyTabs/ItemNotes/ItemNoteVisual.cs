/*
 * Wraps one ItemNote for display in a note list. It adds a left indent derived from the reply
 * depth and two commands that act on the note through the owning ViewModel. Delete first asks the
 * user to confirm in a yes/no box owned by Owner, then passes this wrapper to
 * ParentModel.DeleteNote. Reply passes it to ParentModel.ReplyNote. Both commands decide whether
 * they are enabled by comparing the note's CreatorId with the user id given at construction: only
 * the author can delete, and only non-authors can reply, subject also to ParentModel.CanReplyNote.
 */
using cyroRel.Common.Notes;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Prism.Mvvm;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes
{
    [DebuggerDisplay(@"#{ItemNote?.ParentId}-{ItemNote?.Id}/{ItemNote?.PostedDate} by {ItemNote?.CreatorDisplayName}: {ItemNote?.Text}, Children: {ItemNote?.Children?.Data?.Count}")]
    public class ItemNoteVisual : BindableBase
    {
        public ItemNote ItemNote { get; }

        public ViewModel ParentModel { get; }

        /// <summary>
        /// Set once in the constructor and compared with ItemNote.CreatorId each time a command's
        /// can-execute state is queried.
        /// </summary>
        private int CurrentUserId { get; }
        public ICommand Delete { get; set; }

        public DelegateCommand Reply { get; set; }

        public Window Owner { get; }
        public int ReplyLevel { get; }

        /// <summary>
        /// Each reply level adds 16 units of left indent; for example, ReplyLevel 2 gives 32.
        /// </summary>
        public double Indent => this.ReplyLevel * 16;
        public ItemNoteVisual ParentNote { get; }
        public string Text => ItemNote?.Text;

        public ItemNoteVisual(ViewModel parentModel, ItemNote itemNote, int currentUserId, Window owner, int reply = 0, ItemNoteVisual parentNote = null)
        {
            // The note and the parent model are required, while owner and parentNote may be null.
            this.ItemNote = itemNote ?? throw new ArgumentNullException(nameof(itemNote));
            this.ParentModel = parentModel ?? throw new ArgumentNullException(nameof(parentModel));
            this.CurrentUserId = currentUserId;
            Delete = new DelegateCommand(Delete_Execute, Delete_CanExecute);
            Reply = new DelegateCommand(Reply_Execute, Reply_CanExecute);
            Owner = owner;
            this.ReplyLevel = reply;
            this.ParentNote = parentNote;
        }

        public void Delete_Execute()
        {
            if (CommonService.MessageBoxHelper.QueryYesNoUI(Owner, Localization.Classification_ItemNotes_Delete, null, false))
            {
                ParentModel.DeleteNote(this);
            }
        }

        public bool Delete_CanExecute()
        {
            return IsMyNote();
        }

        private bool IsMyNote()
        {
            return ItemNote != null && ItemNote.CreatorId == this.CurrentUserId;
        }

        public void Reply_Execute()
        {
            ParentModel.ReplyNote(this);
        }

        public bool Reply_CanExecute()
        {
            // A user cannot reply to their own note, whatever the parent model would allow.
            if (IsMyNote())
            {
                return false;
            }

            return ParentModel.CanReplyNote(this);
        }
    }
}
