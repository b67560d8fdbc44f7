/*
 * Hosts the admin folder settings dialog. It creates and binds its view model and supplies the
 * close delegates that set DialogResult and close. It also brings itself to the foreground when
 * loaded and disposes the view model once it has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.AdminFolderWindow
{
    /// <summary>
    /// Interaction logic for AdminFolderWindow.xaml
    /// </summary>
    public partial class AdminFolderWindow : CyroRelWindow
    {

        public AdminFolderWindow(
            Nornenia.Unify.CommonItemURI.ItemURI itemURI
            )
        {
            // DataContext is set before InitializeComponent, so the bindings created from the XAML
            // resolve against the view model straight away.
            var viewModel = new AdminFolderViewModel(this, itemURI);
            DataContext = viewModel;

            InitializeComponent();

            // Assign the methods used to close the window
            if (viewModel.CloseWindow == null)
            {
                viewModel.CloseWindow = () =>
                {
                    DialogResult = false;
                    Close();
                };
            }

            if (viewModel.CloseWindowOK == null)
            {
                viewModel.CloseWindowOK = () =>
                {
                    DialogResult = true;
                    Close();
                };
            }
        }

        #region Event handlers

        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Read before base.OnClosed. A DataContext that is not an AdminFolderViewModel is
            // skipped.
            AdminFolderViewModel viewModel = this.DataContext as AdminFolderViewModel;
            base.OnClosed(e);

            if (viewModel == null)
            {
                return;
            }
            
            // Releases the settings provider and its event subscription.
            viewModel.Dispose();
        }

        #endregion

    }

}
