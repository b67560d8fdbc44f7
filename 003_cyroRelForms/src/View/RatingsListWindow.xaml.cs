/*
 * Window that lists ratings through a RatingsListViewModel, which closes it by a CloseWindow
 * callback.
 */
using System.Windows;

namespace cyroRel.Forms.View
{
	/// <summary>
	/// Interaction logic for RatingsListWindow.xaml
	/// </summary>
	public partial class RatingsListWindow
	{
		#region Constructor
		 public RatingsListWindow()
		 {
			this.InitializeComponent();
			var viewModel = new ViewModel.RatingsListViewModel();
			this.DataContext = viewModel;
			// A default Close callback is supplied only when the view model has none.
			if (viewModel.CloseWindow == null)
			{
				viewModel.CloseWindow = delegate { this.Close(); };
			}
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
