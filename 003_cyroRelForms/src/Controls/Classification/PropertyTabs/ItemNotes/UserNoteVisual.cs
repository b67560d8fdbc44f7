/*
 * Wraps one user note for display in a threaded notes list, with delete and reply commands. Each
 * instance keeps its reply depth and optional parent wrapper, and the indent comes from that
 * depth. Deleting and replying are handed to the parent view model, while the current user id
 * decides which command is enabled.
 */
using cyroRel.API.UnifyWcfService;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes {
    public class UserNoteVisual : BindableBase {

        public UserNote UserNote { get; }
        public ViewModel ParentModel { get; }
        private Int32 CurrentUserId { get; }
        public ICommand Delete { get; set; }
        public DelegateCommand Reply { get; set; }
        public Window Owner { get; }
        public Int32 ReplyLevel { get; }
        /// <summary>
        /// Sixteen units per reply level, so level 2 gives an indent of 32.
        /// </summary>
        public Double Indent => ReplyLevel * 16;
        public UserNoteVisual ParentNote { get; }

        /// <summary>
        /// userNote and parentModel must be non-null. reply defaults to 0 for a top-level note.
        /// </summary>
        public UserNoteVisual(ViewModel parentModel, UserNote userNote, Int32 currentUserId, Window owner, Int32 reply = 0, UserNoteVisual parentNote = null) {
            this.UserNote = userNote ?? throw new ArgumentNullException(nameof(userNote));
            this.ParentModel = parentModel ?? throw new ArgumentNullException(nameof(parentModel));
            this.CurrentUserId = currentUserId;
            this.Delete = new DelegateCommand(Delete_Execute, Delete_CanExecute);
            this.Reply = new DelegateCommand(Reply_Execute, Reply_CanExecute);
            this.Owner = owner;
            this.ReplyLevel = reply;
            this.ParentNote = parentNote;
        }

        public void Delete_Execute() {
            // Asks for yes/no confirmation, owned by Owner, before the parent model removes the
            // note.
            if (CommonService.MessageBoxHelper.QueryYesNoUI(this.Owner, Localization.Classification_ItemNotes_Delete)) {
                this.ParentModel.DeleteNote(this);
            }
        }
        public Boolean Delete_CanExecute() {
            // Only the note's author may delete it.
            return this.UserNote.created_by == this.CurrentUserId;
        }

        public void Reply_Execute() {
            this.ParentModel.ReplyNote(this);
        }
        public Boolean Reply_CanExecute() {
            // Authors cannot reply to their own notes. For anyone else, the parent model decides.
            if (this.UserNote.created_by == this.CurrentUserId) {
                return false;
            }
            return this.ParentModel.CanReplyNote(this);
        }
    }
}
