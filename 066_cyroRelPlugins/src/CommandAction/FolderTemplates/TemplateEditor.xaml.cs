/*
 * Code-behind for the modal dialog that edits a folder template. The constructor gives the view
 * model two callbacks, CreateOrSave and Cancel, which set DialogResult and close the window, so
 * the caller's ShowDialog returns true only through CreateOrSave. The title and button text differ
 * for create and edit. On load, maximum lengths and then users are fetched on a background task.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Configuration;
using cyroRel.Plugins.WPF;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    using Localization = cyroRel.Plugins.WPF.Localization;
	/// <summary>
	/// Interaction logic for TemplateEditor.xaml
	/// </summary>
	public partial class TemplateEditor : Window
	{
		private readonly WindowSettings _settings;

		private TemplateEditorViewModelBase ViewModel { get; }


		public TemplateEditor(bool forCreate, TemplateEditorViewModelBase viewModel)
		{
			ViewModel = viewModel ?? throw new System.ArgumentNullException(nameof(viewModel));
			// The view model closes the dialog only through these two callbacks.
			ViewModel.CreateOrSave = CreateOrSave;
			ViewModel.Cancel = Cancel;
			DataContext = ViewModel;

			InitializeComponent();

			_settings = new WindowSettings(this, GetType().Name);

			Title = forCreate ? Localization.FolderTemplates_New_Title : Localization.FolderTemplates_Edit_Title;
			okButtonText.Text = forCreate ? Localization.Button_Create : Localization.Button_Save;

			if (!FolderTemplateHelper.NewFolderTemplateApi)
				Title += " [ Using old FolderTemplate API ]";
		}

		private void uc_Loaded(object sender, RoutedEventArgs e)
		{
			// The task is discarded, so loading runs off the UI thread and the dialog stays usable
			// while data arrives.
			_ = Task.Run(LoadAsync);
		}

		private async Task LoadAsync()
		{
			// The two loads run in order: users are loaded only after the maximum lengths.
			await ViewModel.LoadMaxLengths().ConfigureAwait(false);
			await ViewModel.LoadUsers().ConfigureAwait(false);
		}

		private void CreateOrSave()
		{
			DialogResult = true;
			Close();
		}

		private void Cancel()
		{
			DialogResult = false;
			Close();
		}

		private void ExtendedOptions_Click(object sender, RoutedEventArgs e)
		{
			ViewModel.IsExtendedVisible = !ViewModel.IsExtendedVisible;
		}
	}
}
