/*
 * Shows a modal dialog over a batch of export entries held in an ExportErrorsViewModel; the caller
 * reads DialogResult and SkipErrors after it closes.
 */
namespace cyroRel.Plugins.CommandAction.ExportFiles
{
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Логика взаимодействия для ExportErrorsWindow.xaml
    /// </summary>
    public partial class ExportErrorsWindow : Window
    {
        public ExportErrorsWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// A null IsChecked, as with an indeterminate checkbox, counts as false.
        /// </summary>
        public bool SkipErrors => chkSkipErrors.IsChecked ?? false;
        public ExportErrorsWindow(List<ExportFileEntry> batch)
        {
            InitializeComponent();
            this.DataContext = new ExportErrorsViewModel(batch);
        }

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog: Export returns true, Cancel
        /// returns false.
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e) => DialogResult = true;
        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;



    }
}
