using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Services.Events.Monitor
{
    /// <summary>
    /// Interaction logic for Dashboard.xaml
    /// </summary>
    public partial class Dashboard : Window
    {
        /// <summary>
        /// Window for inspecting monitored events and their payloads.
        /// </summary>
        public Dashboard()
        {
            InitializeComponent();
        }
    }
}
