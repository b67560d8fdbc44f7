/*
 * Hosts the revisioning configuration view model and gives it close callbacks that set the dialog
 * result to false or true, which ShowDialog then returns; callbacks already set on the view model
 * are kept.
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
                vm.CloseWindow = ()=>
                {
                    DialogResult = false;
                    Close();
                };
            }
            if (vm.CloseWindowOK == null)
            {
                vm.CloseWindowOK = ()=>
                {
                    DialogResult = true;
                    Close();
                };
            }
            DataContext = vm;
        }
    }
}
