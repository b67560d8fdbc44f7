/*
 * Hosts the main panel and binds it to a MainViewModel. That view model is reused when one already
 * exists and is created only otherwise. The host then hands the view model its window and shared
 * ribbon through the setter methods. Preview drag handlers read private message data from drag
 * operations over the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using cyroRel.API.Events;
using cyroRel.Configuration;
using cyroRel.Forms.ViewModel;
using Serilog;

namespace cyroRel.Forms
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView
    {
        #region Properties
        /// <summary>
        /// Assigned only in the constructor. It may be an instance that another MainView created
        /// earlier.
        /// </summary>
        private MainViewModel OutlookPanelViewModel { get; }
        #endregion

        #region Constructor


        public MainView()
        {
            InitializeComponent();

            // A second MainView reuses the existing singleton, so the events-monitor argument is
            // checked only when the first view model is built.
            if (MainViewModel.Instance == null)
                OutlookPanelViewModel = new MainViewModel(this, EventsMonitorArgumentChecker.HasEventsMonitorArgument());
            else
                OutlookPanelViewModel = MainViewModel.Instance;

            // Set after the view model is chosen, so every binding in the XAML resolves against
            // the same shared instance.
            DataContext = OutlookPanelViewModel;
        }

        #endregion

        #region Methods

        public void SetMainWindow(Window window)
        {
            this.OutlookPanelViewModel.MainWindow = window;
        }

        public MainViewModel GetOutlookPanelViewModel()
        {
            return this.OutlookPanelViewModel;
        }

        /// <summary>
        /// Forwards the ribbon to the view model, which also handles the startup URIs there.
        /// </summary>
        public void SetSharedRibbon(SharedRibbon.ISharedRibbon sharedRibbon)
        {
            this.OutlookPanelViewModel.SetSharedRibbonAndStartupUris(sharedRibbon);
        }
        #endregion

        private void UserControl_PreviewDragEnter(object sender, DragEventArgs e)
        {
            // keep docs from touching us
            IDataObject ido = e.Data;
            // The returned data is discarded and e.Handled stays unset, so the drag event keeps
            // routing.
            ido.GetData("RenPrivateMessages");
        }

        private void UserControl_PreviewDragOver(object sender, DragEventArgs e)
        {
            // keep docs from touching us
            IDataObject ido = e.Data;
            ido.GetData("RenPrivateMessages");
        }
    }
}
