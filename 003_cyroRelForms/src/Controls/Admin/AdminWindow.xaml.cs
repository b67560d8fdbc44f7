/*
 * Code-behind for the admin window. It sets the owner, installs an AdminViewModel as the
 * DataContext, and once the window is loaded it runs the view model's async loading on a
 * background task. If loading fails the error is logged and shown, and the window closes. The view
 * model is disposed after the window has closed.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Serilog;
using System.Windows.Controls;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Settings;
using cyroRel.Utils;
using cyroRel.Common;

namespace cyroRel.Forms.Controls.Admin
{
	/// <summary>
	/// Interaction logic for AdminWindow.xaml
	/// </summary>
	public partial class AdminWindow : Window
    {
		private static readonly ILogger _log = Log.ForContext<AdminWindow>();

        public AdminWindow(Window parent)
        {
            // The visibility cache is flushed before the view is built.
            VisibilityControl.FlushCache();

			InitializeComponent();

			if (parent != null)
			{
				_parent = parent;
				Owner = _parent;
			}
			
			var vm = ViewModel = new AdminViewModel(this, new CalendarHelper());
			// ??= keeps any close action the view model already set and only supplies a default.
			vm.CloseWindow ??= () => Close();
		}

		private Window _parent;
		private AdminViewModel ViewModel
		{
			get => DataContext as AdminViewModel;
			set => DataContext = value;
		}

        protected override void OnClosed(EventArgs e)
        {
            // The view model is captured before base.OnClosed so it can be disposed after the
            // close has been processed.
            var viewModel = ViewModel;
            base.OnClosed(e);
            viewModel?.Dispose();
        }

        private void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // The pattern matches any run of characters other than digits and '-'. Setting Handled
            // rejects the input, so "a" is blocked while "-5" gets through.
            Regex regex = new Regex("[^0-9-]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();

			#pragma warning disable 4014
			var viewModel = ViewModel;

			Task.Run(async () =>
			{
				try
				{
					if(viewModel != null)
						await viewModel.Loaded();
				}
				catch (Exception err)
				{
					_log.Error(err, "Error initializing the Admin-Window!");
					CommonService.MessageBoxHelper.ShowFailureUI("Error initializing the Admin-Window! See logs for more Details.", null, this);
					// The catch runs on a pool thread, so Close is marshalled to the UI thread.
					DispatcherHelper.InvokeUi(Close);
				}
			});
			#pragma warning restore 4014
		}

		private void cbAddVerb_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Clears the selection after every pick. That raises this handler once more with a
			// null value, which makes no further change.
			if (sender is System.Windows.Controls.ComboBox comboBox)
				comboBox.SelectedValue = null;
		}
	}
}
