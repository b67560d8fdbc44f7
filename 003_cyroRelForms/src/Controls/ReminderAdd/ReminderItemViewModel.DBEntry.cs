namespace cyroRel.Forms.Controls.ReminderAdd
{
    public partial class ReminderItemViewModel
    {
        /// <summary>True for a reminder read from the server (it has an id); false for one not saved yet.</summary>
        public bool IsDBEntry => Reminder?.ReminderID != null;
    }
}
