// Added for the build (issue 18, session 3): what the reminder views read and the 048 Reminder model does not carry:
// whether the reminder is stored already (ReminderItemViewModel.IsDBEntry: it has a ReminderID) and whether its item is a
// document (item URI with an element id) or a folder (any other valid item URI).
namespace cyroRel.Forms.Controls.ReminderAdd
{
    public partial class ReminderItemViewModel
    {
        /// <summary>True for a reminder read from the server (it has an id); false for one not saved yet.</summary>
        public bool IsDBEntry => Reminder?.ReminderID != null;
    }
}
