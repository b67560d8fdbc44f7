/*
 * Hosts the cannot-be-archived dialog: it creates its view model with itself as owner, wires
 * CloseWindowOK to Close, and receives the chosen outcome in NameExistsResult. Pressing Enter in
 * the options list runs the same path as choosing the selected option.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace cyroRel.Sync.Controls
{
	/// <summary>
	/// Interaction logic for ShowFileCannotBeArchivedWindow.xaml
	/// </summary>
	public partial class ShowFileCannotBeArchivedWindow : Window
	{
		private readonly ShowFileCannotBeArchivedViewModel _vm;
		public bool? WindowDialogResult { get; set; }
		public ShowFileCannotBeArchivedResult NameExistsResult { get; internal set; }

		public ShowFileCannotBeArchivedWindow(string directory, string relativePath, string breadcrumb)
		{
			InitializeComponent();

			_vm = new ShowFileCannotBeArchivedViewModel(this, directory, relativePath, breadcrumb);
			DataContext = _vm;

			// Define the delegate function
			_vm.CloseWindowOK = () => Close();
		}

		private void listBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				var whatWasClicked = OptionsListBox.SelectedItem as OneOption;
				if (whatWasClicked != null)
				{
					_vm.OptionCommand_Execute(whatWasClicked.Option);
				}
			}
		}

		public void SetDialogResult(bool result)
		{
			// WPF only allows setting DialogResult on a window opened with ShowDialog and throws
			// otherwise, so a modeless window stores the value in WindowDialogResult instead.
			if (ComponentDispatcher.IsThreadModal)
				// Modal window (by call with ShowDialog)
				DialogResult = result;
			else
				// Non-modal window (by call with Show)
				WindowDialogResult = result;
		}
	}

	public enum ShowFileCannotBeArchivedResult { NotSet, Replace, Skip, Delete, Abort }
}
