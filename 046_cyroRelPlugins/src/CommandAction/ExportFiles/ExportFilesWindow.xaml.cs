/*
 * Code-behind for the export window. The parameterized constructor builds an ExportFilesViewModel
 * for a provider and URI and makes it the DataContext. It also wires the view model's CloseWindow
 * callback to close this window. Process and SelectFolder pass straight through to the view model.
 */
using System.Windows;
using System.Threading;
using cyroRel.API;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
    /// <summary>
    /// Interaktionslogik für ExportFilesWindow.xaml
    /// </summary>
    public partial class ExportFilesWindow : Window
    {
        readonly ExportFilesViewModel vm;
        private readonly string _uri;

        public ExportFilesWindow()
        {
            InitializeComponent();
        }

        public ExportFilesWindow(IHierarchyProvider provider, string uri)
        {
            vm = new ExportFilesViewModel(provider, uri, this);
            DataContext = vm;
            _uri = uri;
            // A callback the view model already set is kept; otherwise closing goes through
            // closeWindow.
            if (vm.CloseWindow == null) {
                vm.CloseWindow = () => closeWindow();
            }
            // InitializeComponent runs after DataContext is set, so the XAML bindings see the view
            // model when they load.
            InitializeComponent();
        }

        public void Process()
        {
            vm.Process(_uri);
        }

        public bool SelectFolder() {
            return vm.SetFolder();
        }

        private void closeWindow()
        {
            // WPF windows may only be closed on their owning thread, so calls from other threads
            // are sent to the dispatcher synchronously.
            if (Dispatcher.CheckAccess())
                Close();
            else
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new ThreadStart(Close));
        }
    }
}
