using global::cyroRel.API;
using global::cyroRel.API.Plugins;
using global::cyroRel.Plugins.Helpers;
using global::Prism.Events;
using global::Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
	/// <summary>
	/// Opens the dialog that creates a folder structure from a template for the current selection.
	/// </summary>
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "CreateFolderTemplateCommandAction")]
	[ExportMetadata("Description", "Plugin that allows users to create a whole folder structure based on a template.")]
	public class CreateCommandAction : BindableBase, ICommandAction
	{
		private const string VERB = "CreateFolderTemplate";

		private IUIStateService _uiStateInstance;
		private IHierarchyProvider _provider;
		private IEventAggregator _eventAggregator;

		public CreateCommandAction()
		{
		}

		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
			_uiStateInstance = UIStateInstance;
			_provider = provider;
			_eventAggregator = EventAggregator;
		}

		/// <summary>
		/// Gets a verb which is used on execute to identify the command action.
		/// </summary>
		public string CommandVerb => VERB;

		/// <summary>
		/// Gets or sets the command option.  Optional, defaults to NULL
		/// </summary>
		public string CommandOption { get; set; }

		/// <summary>
		/// Gets or sets the command parameter.  Optional, defaults to NULL
		/// </summary>
		public object CommandParam { get; set; }

		/// <summary>
		/// Execute the command
		/// </summary>
		public void Execute()
		{
			// Does nothing silently when there is no UI state or selected element format.
			// CanExecute always returns true, so this is the only guard before the window opens.
			if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
			{
				return;
			}

			var wnd = new CreateFolderFromTemplateWindow(_provider, _uiStateInstance, _eventAggregator);
			// Modal, so Execute returns only after the window is closed.
			wnd.ShowDialog();
		}

		/// <summary>
		/// Checks if the command can be executed and returns accordingly
		/// </summary>
		/// <returns>True if command can be executed, False otherwise</returns>
		public bool CanExecute()
		{
			return true;
		}

		/// <summary>
		/// Gets weither the plugin should be visible or not.
		/// </summary>
		/// <returns>True if plugin should be visible, False otherwise</returns>
		public bool ShouldBeVisible()
		{
			// Shown only when the selected item URI is a valid folder in a global site.
			return Stuff.IsValidFolderItemUri(_uiStateInstance) && Stuff.IsGlobalSiteFolderItemUri(_uiStateInstance, _provider);
		}

		/// <summary>
		/// Gets list of command action items to execute, only to be used for menus
		/// </summary>
		/// <returns>List of command action items. If ICommandAction contains multiple items then it copies parent command action and sets the values accordingly.</returns>
		public List<CommandActionItem> GetItems()
		{
			return null;
		}
	}
}
