/*
 * Offers a plugin command, exported through MEF, that opens a dialog for building a folder
 * structure from a template. Initialize stores the provider, UI state and event aggregator;
 * Execute passes all three to the dialog, and ShouldBeVisible uses the UI state and provider to
 * test the current selection.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using log4net;
using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    [Export(typeof(ICommandAction)), ExportMetadata("Name", "CreateFolderTemplateCommandAction"), ExportMetadata("Description", "Plugin that allows users to create a whole folder structure based on a template.")]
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
        public string CommandVerb => VERB;
        public string CommandOption { get; set; }
        public object CommandParam { get; set; }
        public void Execute()
        {
            // Execute does nothing when Initialize has not supplied a UI state or no element
            // format is selected.
            if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
                return;
            
            CreateFolderFromTemplateWindow configWindow = new CreateFolderFromTemplateWindow(_provider,_uiStateInstance,_eventAggregator);
            // ShowDialog makes the dialog modal, so Execute returns only after the window closes.
            configWindow.ShowDialog();
        }
        public bool CanExecute()
        {
            return true;
        }
        public bool ShouldBeVisible()
        {
            // The command is visible only when the selection is a valid folder URI that the
            // provider also recognises as a global-site folder.
            return _uiStateInstance.IsValidFolderItemUri() 
                   && _uiStateInstance.IsGlobalSiteFolderItemUri(_provider);
        }
        public List<CommandActionItem> GetItems()
        {
            // There are no sub-items, so callers get null rather than an empty list.
            return null;
        }
        private static readonly ILog _log = LogManager.GetLogger(typeof(CreateCommandAction).FullName);
    }
}
