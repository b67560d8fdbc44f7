using System.ComponentModel;

namespace cyroRel.Forms.Controls.ReminderAdd
{
    public partial class AddReminderViewModel
    {
        /// <summary>
        /// Attached to each reminder row: a change in a row updates the window's dirty and valid states, which drive
        /// OK/Apply/Close.
        /// </summary>
        private void reminderItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            updateIsDirty();
            updateIsValid();
        }
    }
}
