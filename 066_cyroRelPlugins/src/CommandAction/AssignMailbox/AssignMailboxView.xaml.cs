/*
 * Builds an AssignMailboxViewModel, binds it as the DataContext and gives it close callbacks that
 * set DialogResult to false or true before closing. On load the window takes focus and starts the
 * view model's LoadedAsync on the thread pool; on unload the view model is disposed.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;

namespace cyroRel.Plugins.CommandAction.AssignMailbox
{
    /// <summary>
    /// Interaction logic for AssignMailboxView.xaml
    /// </summary>
    public partial class AssignMailboxView : Window
    {
        private AssignMailboxViewModel ViewModel { get; set; }

        public AssignMailboxView(string itemUri, string name, IHierarchyProvider provider, Func<object> getUser)
        {
            InitializeComponent();

            DataContext = ViewModel = new AssignMailboxViewModel(
                provider: provider,
                assignWindow: this,
                getUser: getUser,
                itemUri: itemUri,
                name: name);

            // Defaults apply only if the view model's constructor left these callbacks unset.
            if (ViewModel.CloseWindow == null)
            {
                ViewModel.CloseWindow = () =>
                {
                    // Setting DialogResult requires the window to have been opened with
                    // ShowDialog.
                    DialogResult = false;
                    Close();
                };
            }

            if (ViewModel.CloseWindowOK == null)
            {
                ViewModel.CloseWindowOK = () =>
                {
                    DialogResult = true;
                    Close();
                };
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
            // The task is not awaited, so the handler returns at once.
            Task.Run(ViewModel.LoadedAsync);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Dispose();
        }
    }
}
