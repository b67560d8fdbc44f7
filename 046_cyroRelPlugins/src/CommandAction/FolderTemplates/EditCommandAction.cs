/*
 * Adds a command that opens the template management window for the selected folder, and exports it
 * through MEF. Initialize takes the hierarchy provider, UI state and event aggregator from the
 * host. ShouldBeVisible restricts the command to valid folder URIs on the global site. Execute
 * passes those services to a new modal ManageTemplatesWindow.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.WPF.ViewModels;
using cyroRel.Plugins.Helpers;
using log4net;
using Prism.Events;
using System.Collections.Generic;
using System.Reflection;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    [System.ComponentModel.Composition.Export(typeof(ICommandAction))]
    [System.ComponentModel.Composition.ExportMetadata("Name", "EditFolderTemplatesCommandAction")]
    [System.ComponentModel.Composition.ExportMetadata("Description", "Plugin that allows users to edit and delete folder templates.")]
    public class EditCommandAction : Prism.Mvvm.BindableBase, ICommandAction
    {
        private const string VERB = "EditFolderTemplates";
        private IUIStateService _uiStateInstance;
        private IHierarchyProvider _provider;
        private IEventAggregator _eventAggregator;

        private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public EditCommandAction()
        {
        }

        /// <summary>
        /// Call before ShouldBeVisible, which uses _uiStateInstance without a null check.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
        }

        public string CommandVerb
        {
            get { return VERB; }
        }
        public string CommandOption { get; set; }
        public object CommandParam { get; set; }

        public void Execute()
        {
            // Returns without opening the window if there is no UI state or no selected element
            // format.
            if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
                return;

            var window = new ManageTemplatesWindow(_provider, _uiStateInstance, _eventAggregator);
            // Blocks until the management window closes, and its result is ignored.
            window.ShowDialog();
        }
        /// <summary>
        /// Always enabled; visibility is decided by ShouldBeVisible instead.
        /// </summary>
        public bool CanExecute() => true;

        public bool ShouldBeVisible()
        {
            return
                _uiStateInstance.IsValidFolderItemUri() &&
                _uiStateInstance.IsGlobalSiteFolderItemUri(_provider);
        }

        /// <summary>
        /// Returns null rather than an empty list, so the command has no sub-items.
        /// </summary>
        public List<CommandActionItem> GetItems() => null;
    }
}
