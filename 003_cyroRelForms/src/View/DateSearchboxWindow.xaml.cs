/*
 * Window for entering a date search, backed by a DateSearchboxModel that wraps the given
 * SearchViewModel. The model closes the window through a CloseWindow callback.
 */
using System.Windows;

namespace cyroRel.Forms.View
{
	/// <summary>
	/// Interaction logic for DateSearchboxWindow.xaml
	/// </summary>
	public partial class DateSearchboxWindow
	{
		#region Constructor
		 public DateSearchboxWindow(ViewModel.SearchViewModel searchViewModel)
		 {
			// DataContext is set before InitializeComponent, so the XAML bindings already have the
			// model when they are created.
			var viewModel = new ViewModel.DateSearchboxModel(searchViewModel);
			this.DataContext = viewModel;
			if (viewModel.CloseWindow == null)
			{
				viewModel.CloseWindow = delegate { this.Close(); };
			}

			InitializeComponent();
		 }
		#endregion

		#region Events

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.Activate();
		}
		#endregion
	}
}
