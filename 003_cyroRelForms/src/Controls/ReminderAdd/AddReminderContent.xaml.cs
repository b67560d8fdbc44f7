using System.Windows.Controls;

namespace cyroRel.Forms.Controls.ReminderAdd
{
    /// <summary>
    /// Interaction logic for AddReminderContent.xaml
    /// </summary>
    public partial class AddReminderContent : UserControl
    {
        /// <summary>
        /// Only builds the XAML content; any data comes from the host's DataContext.
        /// </summary>
        public AddReminderContent()
        {
            InitializeComponent();
        }
    }
}
