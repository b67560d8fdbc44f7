/*
 * Hosts the add-external-user dialog. It creates the view model for the given item, binds it as
 * DataContext and supplies the close delegates, which set DialogResult to false or true before
 * closing. The view model fills CreatedUser before the OK close.
 */
using System.Windows;
using System.Windows.Controls;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms.Helpers;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;


namespace cyroRel.Forms.Controls.AddExternalUser
{
    /// <summary>
    /// Interaction logic for AddExternalUserWindow.xaml
    /// </summary>
    public partial class AddExternalUserWindow : CyroRelWindow
    {
        /// <summary>
        /// ViewModel for the control.
        /// </summary>
        private readonly AddExternalUserViewModel vm;

        public UnifyUser CreatedUser { get; set; }

        public AddExternalUserWindow(string itemUri)
        {
            InitializeComponent();

            vm = new AddExternalUserViewModel(this, itemUri);
            DataContext = vm;

            // Assign the methods used to close the window
            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = () =>
                {
                    DialogResult = false;
                    this.Close();
                };
            }

            if (vm.CloseWindowOK == null)
            {
                vm.CloseWindowOK = () =>
                {
                    DialogResult = true;
                    this.Close();
                };
            }
        }
    }
}
