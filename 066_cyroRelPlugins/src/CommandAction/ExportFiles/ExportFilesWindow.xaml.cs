/*
 * Window for exporting files below a URI. The work is done by an ExportFilesViewModel, which
 * receives the provider, the URI and the window itself. Only the constructor taking a provider and
 * URI creates that view model, and SelectFolder and Process forward to it. If the view model's
 * CloseWindow callback is not already set, it is routed to closeWindow.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using cyroRel.API;
namespace cyroRel.Plugins.CommandAction.ExportFiles
{
	/// <summary>
	/// Interaction logic for ExportFilesWindow.xaml
	/// </summary>
	public partial class ExportFilesWindow : Window
	{
		
		private readonly ExportFilesViewModel vm;
		private readonly string _uri;

		public ExportFilesWindow()
		{
			this.InitializeComponent();
		}

		public ExportFilesWindow(IHierarchyProvider provider, string uri)
		{
			vm = new ExportFilesViewModel(provider, uri,this);
			this.DataContext = vm;
			_uri = uri;

			if (vm.CloseWindow == null)
			{
				vm.CloseWindow = () =>
				{
					closeWindow();
				};
			}

     		this.InitializeComponent();
		}

        public void Process()
        {
           vm.Process(_uri);
        }

        public bool SelectFolder()
        {
            return vm.SetFolder();
        }

		/// <summary>
		/// A WPF window may only be closed on its dispatcher thread, so calls from other threads
		/// are marshalled with a synchronous Invoke at Send priority.
		/// </summary>
		private void closeWindow()
		{
			if (this.Dispatcher.CheckAccess()) { Close(); return; }
			this.Dispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(Close));
		}
	}
}
