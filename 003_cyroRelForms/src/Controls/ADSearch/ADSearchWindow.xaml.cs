/*
 * Hosts ADSearchViewModel as its own DataContext, wires the view model's CloseWindow so its Result
 * becomes the dialog result, and exposes the chosen principals to the caller after the dialog
 * closes.
 */
using System;
using System.Windows;

namespace cyroRel.Forms.Controls.ADSearch
{
    /// <summary>
    /// Interaction logic for ADSearchWindow.xaml
    /// </summary>
    public partial class ADSearchWindow : Window
    {
        #region --- Constructor ---

        public ADSearchWindow()
        {
            ADSearchViewModel vm = new ADSearchViewModel();
            // The DataContext is set before InitializeComponent so XAML bindings resolve against
            // this view model from the start.
            DataContext = vm;
            InitializeComponent();

            if (vm.CloseWindow == null)
            {
                // Setting DialogResult only works on a window opened with ShowDialog.
                vm.CloseWindow = new Action(() => { DialogResult = vm.Result; this.Close(); });
            }
        }

        #endregion

        public System.DirectoryServices.AccountManagement.Principal[] SelectedSearchResults 
        {
            get
            {
                return (DataContext as ADSearchViewModel).SelectedSearchResults;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
        }
    }
}
