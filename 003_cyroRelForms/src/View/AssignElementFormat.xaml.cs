/*
 * Dialog for assigning an element format to a hierarchy element. It builds its view model and
 * gives it close callbacks that set DialogResult, so the caller's ShowDialog returns true or
 * false.
 */
using System.Windows;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.View
{
    /// <summary>
    /// Interaction logic for AssignElementFormat.xaml
    /// </summary>
    public partial class AssignElementFormat
    {

		#region Constructor
		public AssignElementFormat(HierarchyElement hierarchyElement, ElementFormat elementFormat)
        {
            this.InitializeComponent();
            var viewModel = new ViewModel.AssignElementFormatViewModel(hierarchyElement, elementFormat);
            this.DataContext = viewModel;
            // The callbacks are filled in only when the view model has not already supplied its
            // own.
            if (viewModel.CloseWindow == null)
            {
                // WPF accepts DialogResult only on a window shown with ShowDialog, so this dialog
                // must be opened modally.
                viewModel.CloseWindow = delegate { this.DialogResult = false; this.Close(); };
            }

            if (viewModel.CloseWindowOK == null)
            {
                // Setting DialogResult to true makes ShowDialog return true to the caller.
                viewModel.CloseWindowOK = delegate { this.DialogResult = true; this.Close(); };
            }
        }
		#endregion

		#region Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
        }
		#endregion
    }
}
