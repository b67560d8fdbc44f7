/*
 * Code-behind for the export window: it builds its view model from a hierarchy provider and URI,
 * binds it as the data context, and forwards processing and folder selection to it. The view model
 * closes the window through a callback that switches to the UI thread when needed.
 */
using System.Threading;
using cyroRel.API;
using cyroRel.Common.WPF.Controls;
using cyroRel.Plugins.Common.Enhancements;
using cyroRel.Plugins.Abstractions;
using cyroRel.Templates.Abstractions.CommandAction;
using cyroRel.Resources.Resources;
using cyroRel.WPF.ProgressDialog;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
    public partial class ExportFilesWindow
    {
        private readonly ExportFilesViewModel vm;
        private readonly string _uri;

        // Used by XAML designer
        public ExportFilesWindow()
        {
            InitializeComponent();
        }

        public ExportFilesWindow(IHierarchyProvider provider, string uri)
        {
            vm = new ExportFilesViewModel(provider, uri, this);
            DataContext = vm;

            _uri = uri;

            // A callback the view model has already set is kept; only an unset one is filled in.
            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = () => CloseWindow();
            }

            InitializeComponent();
        }

        public void Process()
        {
            vm.Process(_uri);
        }

        public bool SelectFolder()
        {
            return vm.SetFolder();
        }

        private void CloseWindow()
        {
            // Close must run on the window's dispatcher thread, so calls from other threads are
            // invoked there synchronously.
            if (Dispatcher.CheckAccess())
            {
                this.Close();
            }
            else
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(Close));
            }
        }
    }
}
