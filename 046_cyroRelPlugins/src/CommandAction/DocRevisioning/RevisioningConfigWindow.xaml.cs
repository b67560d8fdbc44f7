/*
 * A code-behind for the revisioning dialog that gives its view model close callbacks which set
 * DialogResult, so ShowDialog reports cancel or OK.
 */
using System.Windows;
using System.Windows.Controls;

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

            // Callbacks the view model already has are kept; only missing ones get the default
            // close behaviour.
            if(vm.CloseWindow == null)
            {
                vm.CloseWindow = () =>
                {
                    DialogResult = false;
                    Close();
                };
            }

            if(vm.CloseWindowOK == null)
            {
                vm.CloseWindowOK = () => 
                { 
                    DialogResult = true;
                    Close(); 
                };
            }


            DataContext = vm;
        }
    }
}
