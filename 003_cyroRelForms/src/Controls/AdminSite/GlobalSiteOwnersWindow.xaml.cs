/*
 * Hosts GlobalSiteOwnersViewModel as its DataContext and supplies the close delegates the view
 * model calls. On a successful close, the view model's ItemUri is copied to this window's ItemUri,
 * and the view model is disposed once the window has closed.
 */
using System;
using System.Windows;

namespace cyroRel.Forms.Controls.AdminSite
{
    public partial class GlobalSiteOwnersWindow : CyroRelWindow
    {
        /// <summary>
        /// Provides ability to return the resulting ItemUri from DataContext binding
        /// </summary>
        public string? ItemUri { get; private set; }

        public GlobalSiteOwnersWindow(GlobalSiteOwnersActionType actionType, string? itemUri = null)
        {
            GlobalSiteOwnersViewModel vm = new GlobalSiteOwnersViewModel(actionType, this, itemUri);

            this.DataContext = vm;
            InitializeComponent();
            
            // The delegates are only filled in when unset. CloseWindow closes with DialogResult
            // false, and CloseWindowOK closes with true and copies ItemUri.
            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = new Action(() => { this.DialogResult = false; Close(); });
            }
            if (vm.CloseWindowOK == null)
            {
                vm.CloseWindowOK = new Action(() => { this.DialogResult = true; this.Close(); this.ItemUri = vm.ItemUri; });
            }
        }

        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
        }

        protected override void OnClosed(EventArgs e)
        {
            // The view model is captured before base.OnClosed runs, and disposing it releases its
            // SettingsProvider.
            GlobalSiteOwnersViewModel? vm = this.DataContext as GlobalSiteOwnersViewModel;
            base.OnClosed(e);
            if (vm == null)
            {
                return;
            }
            vm.Dispose();
        }
    }
}
