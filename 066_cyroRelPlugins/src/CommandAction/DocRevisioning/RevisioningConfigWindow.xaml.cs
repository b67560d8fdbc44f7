/*
 * Code-behind for the revision configuration dialog. Unless the view model already has close
 * callbacks, it supplies ones that set DialogResult to false or true before closing, so ShowDialog
 * returns the matching value. It then makes the view model the DataContext.
 */
using System.Windows;




namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
	/// <summary>
	/// Interaction logic for RevisioningConfigWindow.xaml
	/// </summary>
	public partial class RevisioningConfigWindow : Window
	{
		public RevisioningConfigWindow(RevisioningConfigWindowViewModel vm)
		{
			InitializeComponent();

            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = () =>
                {
                    this.DialogResult = false;
                    this.Close();
                };
            }

            if (vm.CloseWindowOK == null)
            {
                vm.CloseWindowOK = () =>
                {
                    this.DialogResult = true;
                    this.Close();
                };
            }

            this.DataContext = vm;
        }
	}
}
