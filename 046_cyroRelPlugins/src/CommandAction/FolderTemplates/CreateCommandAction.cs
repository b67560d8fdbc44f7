/*
 * Adds a command that opens the create-from-template dialog for the selected folder, and exports
 * it through MEF. The host calls Initialize to pass in the hierarchy provider, the UI state and
 * the event aggregator. ShouldBeVisible shows the command only for valid folder URIs on the global
 * site. Execute hands the same three services to a new modal window.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.WPF.ViewModels;
using cyroRel.Common.CommonServices;
using cyroRel.Plugins.Helpers;
using log4net;
using Prism.Events;
using System.Collections.Generic;
using System.Reflection;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    [System.ComponentModel.Composition.Export(typeof(ICommandAction))]
    [System.ComponentModel.Composition.ExportMetadata("Name", "CreateFolderTemplateCommandAction")]
    [System.ComponentModel.Composition.ExportMetadata("Description", "Plugin that allows users to create a whole folder structure based on a template.")]
    public class CreateCommandAction : Prism.Mvvm.BindableBase, ICommandAction
    {
        private const string VERB = "CreateFolderTemplate";
        private IUIStateService _uiStateInstance;
        private IHierarchyProvider _provider;
        private IEventAggregator _eventAggregator;

        private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public CreateCommandAction()
        {
        }

        /// <summary>
        /// Must run before ShouldBeVisible, which reads _uiStateInstance without a null check.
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
            // Returns without opening a dialog when Initialize has not supplied UI state or no
            // element format is selected.
            if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
                return;

            var window = new CreateFolderFromTemplateWindow(_provider, _uiStateInstance, _eventAggregator);
            // ShowDialog blocks until the window closes; its result is not used here.
            window.ShowDialog();
        }
        /// <summary>
        /// Always enabled; ShouldBeVisible alone decides whether the command is offered.
        /// </summary>
        public bool CanExecute() => true;

        public bool ShouldBeVisible()
        {
            return
                _uiStateInstance.IsValidFolderItemUri() &&
                _uiStateInstance.IsGlobalSiteFolderItemUri(_provider);
        }

        /// <summary>
        /// Supplies no sub-items and returns null rather than an empty list.
        /// </summary>
        public List<CommandActionItem> GetItems() => null;
    }
}
