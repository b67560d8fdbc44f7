/*
 * Provides a command with the verb "FolderID" that copies the item URI of the currently selected
 * hierarchy element to the clipboard and then shows a confirmation message. Initialize must run
 * first so the UI state service is stored; until then CanExecute returns false and Execute does
 * nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.FolderID
{
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "FolderIDCommandAction")]
	[ExportMetadata("Description", "Plugin that copies the current Folder ItemURI into the clipboard.")]
	public class CommandAction : BindableBase, ICommandAction
	{
		private IUIStateService _uiStateInstance;
		private IHierarchyProvider _provider;
		private IEventAggregator _eventAggregator;

		#region IPlugin

		/// <summary>
        /// Initializes the plugin.
        /// </summary>
		/// <param name="provider">The plugin provider.</param>
		/// <param name="UIStateInstance">The UI State Instance.</param>
		/// <param name="EventAggregator">Helps send and receive notifications across this application.</param>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
        }

        #endregion IPlugin

		#region ICommandActionBase

		public string CommandVerb => "FolderID";
		public string CommandOption { get; set; }
		public object CommandParam { get; set; }

		public void Execute()
        {
            // Execute checks CanExecute again, so a call made before Initialize or with no
            // selection does nothing.
            if(CanExecute())
            {
                Clipboard.SetText(_uiStateInstance.SelectedHierarchyElementStringItemUri);
                MessageBox.Show(Localization.FolderID_Copied);
            }
        }

        public bool CanExecute()
        {
            // A null or empty selected URI both give false.
            return _uiStateInstance != null && (!string.IsNullOrEmpty(_uiStateInstance.SelectedHierarchyElementStringItemUri));
        }

		#endregion ICommandActionBase

		#region ICommandAction

		/// <summary>
		/// The command is always listed; whether it can run is decided by CanExecute alone.
		/// </summary>
		public bool ShouldBeVisible() => true;
		/// <summary>
		/// Returns null rather than an empty list.
		/// </summary>
		public List<CommandActionItem> GetItems() => null;

		#endregion ICommandAction
    }
}
