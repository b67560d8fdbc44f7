// The handler ReminderListWindow.xaml names on the title of a timeline event: the reminder the event stands for
// becomes the list's selected reminder (whose setter moves the timeline's selected event to it,
// setSelectedEventToCurrentItem).
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.ReminderList
{
    public partial class ReminderListWindow
    {
        private void EventTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement { DataContext: ReminderListItemViewModel reminder } && DataContext is ReminderListViewModel vm)
                vm.SelectedReminder = reminder;
        }
    }
}
