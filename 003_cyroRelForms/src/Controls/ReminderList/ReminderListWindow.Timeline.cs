using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.ReminderList
{
    public partial class ReminderListWindow
    {
        /// <summary>
        /// Click on the title of a timeline event: the reminder the event stands for becomes the list's selected
        /// reminder, whose setter moves the timeline's selected event to it.
        /// </summary>
        private void EventTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement { DataContext: ReminderListItemViewModel reminder } && DataContext is ReminderListViewModel vm)
                vm.SelectedReminder = reminder;
        }
    }
}
