/*
 * Builds one settings window for either an import or an export, chosen by the view model type; the
 * private constructor leaves CreateImport and CreateExport as the way to create one from outside.
 * createSettingsWindow makes the view model the DataContext, gives it the window and hooks Loaded
 * to its OnLoaded. It also maps the CloseOK and Close callbacks to setting DialogResult and
 * closing, which needs the window to have been opened with ShowDialog.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.UnifyWCF;
using Nornenia.Unify;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
	/// <summary>
	/// Interaction logic for SettingsWindow.xaml
	/// </summary>
	public partial class SettingsWindow : Window
	{
		private SettingsWindow()
		{
			this.InitializeComponent();
		}

		public static cyroRel.Plugins.CommandAction.ExportImport.SettingsWindow CreateImport(
			cyroRel.API.IHierarchyProvider provider,
			IUIStateService uiStateInstance,
			string fileName)
		{
			return createSettingsWindow(new ImportSettingsViewModel(provider, uiStateInstance, fileName));
		}
		public static cyroRel.Plugins.CommandAction.ExportImport.SettingsWindow CreateExport(
			cyroRel.API.IHierarchyProvider provider,
			IUIStateService uiStateInstance)
		{
			return createSettingsWindow(new ExportSettingsViewModel(provider, uiStateInstance));
		}

		private static SettingsWindow createSettingsWindow(SettingsViewModelBase viewModel)
		{
			SettingsWindow win = new SettingsWindow()
			{
				DataContext = viewModel
			};
			viewModel.CloseOK = () =>
			{
				win.DialogResult = true;
				win.Close();
			};
			viewModel.Close = () =>
			{
				win.DialogResult = false;
				win.Close();
			};
			viewModel.Window = win;
			win.Loaded += viewModel.OnLoaded;
			return win;
		}
	}
}
