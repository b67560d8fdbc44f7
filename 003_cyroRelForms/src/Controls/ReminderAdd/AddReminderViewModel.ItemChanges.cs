// The per-row handler AddReminderViewModel attaches to each reminder row (reminders_CollectionChanged): a change
// in a row updates the window's dirty and valid states, which drive OK/Apply/Close.
using System.ComponentModel;

namespace cyroRel.Forms.Controls.ReminderAdd
{
    public partial class AddReminderViewModel
    {
        private void reminderItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            updateIsDirty();
            updateIsValid();
        }
    }
}
