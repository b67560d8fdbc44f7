/*
 * Code-behind for the status view: it sets the font, loads the XAML, and binds to the App's shared
 * SyncListViewModel once loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Serilog;

namespace cyroRel.Sync
{
    public partial class StatusWindow
    {
        internal static readonly ILogger log = Log.ForContext<StatusWindow>();

        public StatusWindow()
        {
            // A font failure is only logged, so InitializeComponent still runs.
            try
            {
                FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                FontSize = 11;
            }
            catch (Exception ex) { log.Error(ex, "StatusWindow() failed"); }

            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = App.SyncListViewModel;
        }
    }
}
