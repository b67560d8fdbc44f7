/*
 * Code-behind for the mailbox assignment dialog. It builds the view model with this window, the
 * item URI and the user-picker callback, and binds it as DataContext. It also supplies close
 * delegates that set DialogResult to false or true before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.CommandAction.AssignMailbox
{
    public partial class AssignMailboxView : Window
    {
        public AssignMailboxView(string itemUri, string name, API.IHierarchyProvider provider, Func<object> getUser)
        {
            InitializeComponent();
            
            var viewModel = new AssignMailboxViewModel(provider, this, getUser, itemUri, name);
            DataContext = viewModel;

            if (viewModel.CloseWindow == null)
            {
                viewModel.CloseWindow = new Action(() => { this.DialogResult = false; this.Close(); });
            }

            if (viewModel.CloseWindowOK == null)
            {
                viewModel.CloseWindowOK = new Action(() => { this.DialogResult = true; this.Close(); });
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Brings the dialog to the foreground once it has loaded.
            this.Activate();
        }
    }
}
