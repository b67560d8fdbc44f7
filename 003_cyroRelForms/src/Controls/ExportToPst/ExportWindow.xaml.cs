/*
 * Hosts a tab control with a format-selection tab, a PST tab and a CSV tab. At first only the
 * selection tab is visible. The SelectFormat handlers reveal one format tab and hide the selection
 * tab. The constructor builds an ExportViewModel with this window's close callback and owner, then
 * binds it to the tab control. On load the window jumps to the PST tab when the view model has
 * flagged a folder export or a resumable export.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.Utils;

namespace cyroRel.Forms.Controls.ExportToPst
{
    public partial class ExportWindow
    {
        public readonly ExportViewModel vm;

        /// <summary>
        /// For designer
        /// </summary>
        [Obsolete("ctor for design")]
        public ExportWindow()
        {
            initialize();
        }

        public ExportWindow(IHierarchyProvider provider, IExportToPstUtils utilsForTest = null)
        {
            // The tabs are set up before the view model exists, so the designer constructor gets
            // the same initial layout.
            initialize();
            vm = new ExportViewModel(provider, utilsForTest)
            {
                CloseWindow = closeWindow,
                Owner = this
            };
            // Only the tab control is bound, not the window itself.
            tabControl.DataContext = vm;
        }

        private void initialize()
        {
            InitializeComponent();
            tabSelect.Visibility = Visibility.Visible;
            tabControl.SelectedItem = tabSelect;
            tabPST.Visibility = Visibility.Collapsed;
            tabCSV.Visibility = Visibility.Collapsed;
        }

        private void SelectFormatPST(object s, EventArgs e)
        {
            // Each handler shows exactly one format tab and selects it before collapsing the
            // selection tab.
            tabPST.Visibility = Visibility.Visible;
            tabCSV.Visibility = Visibility.Collapsed;
            tabControl.SelectedItem = tabPST;
            tabSelect.Visibility = Visibility.Collapsed;
        }

        private void SelectFormatCSV(object s, EventArgs e)
        {
            tabPST.Visibility = Visibility.Collapsed;
            tabCSV.Visibility = Visibility.Visible;
            tabControl.SelectedItem = tabCSV;
            tabSelect.Visibility = Visibility.Collapsed;
        }

        private void closeWindow()
        {
            DispatcherHelper.InvokeUi(new Action(Close));
        }

        private void windowLoaded(object sender, RoutedEventArgs e)
        {
            // Both flags are read once, at load. Any Prepare or CheckResumableExports call has to
            // happen before the window is shown.
            if (vm.ResumePST || vm.ShowPST)
            {
                SelectFormatPST(null, EventArgs.Empty);
            }

            Activate();
        }
    }
}
