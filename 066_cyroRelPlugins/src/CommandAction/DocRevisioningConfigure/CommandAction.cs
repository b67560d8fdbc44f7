using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using cyroRel.Plugins.WPF;
using Nornenia.Security;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.DocRevisioningConfigure
{
    /// <summary>
    /// Command that opens the revisioning configuration for the selected folder.
    /// </summary>
    [Export(typeof(ICommandAction)),
     ExportMetadata("Name", "DocRevisioningConfigureCommandAction"),
     ExportMetadata("Description", "Plugin that allows users to configure the Revisioning.")]
    public class CommandAction : BindableBase, ICommandAction
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandAction()
        {
        }
        public const string VERB = "DocRevisioningConfigure";

        /// <summary>
        /// Interface to application UI (selected project, templates)
        /// </summary>
        private IUIStateService _uiStateInstance;

        private IHierarchyProvider _provider;
        private IEventAggregator _eventAggregator;

        protected IHierarchyProvider _hierarchyProvider => _provider;

        /// <summary>
        /// Initializing all initial data
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="UIStateInstance"></param>
        /// <param name="EventAggregator"></param>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator )
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
        }

        /// <summary>
        /// Verb to be used by scripts
        /// </summary>
        public string CommandVerb => VERB;

        public string CommandOption { get; set; }

        public object CommandParam { get; set; }

        /// <summary>
        /// Checks the user's rights on the folder and opens the revisioning configuration
        /// </summary>
        public void Execute()
        {
            if (CanExecute())
            {
                // The Modify right is checked only on execution, so users without it still
                // see the command and get this warning.
                if (!_hierarchyProvider.Security_IsAllowed(_uiStateInstance.SelectedHierarchyElementItemURI.ToString(),FolderRights.Modify))
                {
                    MessageBox.Show("You do not have the Right to configure this Plugin on this Folder!","cyroRel", MessageBoxButton.OK, MessageBoxImage.Warning );
                    return;
                }
                // The actual window is opened by the DocRevisioning CommandAction, using the
                // format of the selected element.
                cyroRel.Plugins.CommandAction.DocRevisioning.CommandAction.ConfigureExecute(_hierarchyProvider,_uiStateInstance.SelectedElementFormat);
            }
        }


        /// <summary>
        /// Tests if the command can be executed from the current application state
        /// </summary>
        /// <returns></returns>
        public bool CanExecute()
        {
            // Both the selected element and its URI are required, and either can be null before a
            // selection exists.
            if (_uiStateInstance?.SelectedHierarchyElement == null) return false;
            if (_uiStateInstance?.SelectedHierarchyElementItemURI == null) return false;

            //if there is no doc revisioning enabled, dont show
            if (_uiStateInstance.SelectedHierarchyElement.FormatId == 0) return false;

            // Even with a format assigned, the command applies only where
            // Stuff.IsGlobalSiteFolderItemUri accepts the selection.
            return Stuff.IsGlobalSiteFolderItemUri(_uiStateInstance, _hierarchyProvider);
        }


        public bool ShouldBeVisible()
        {
            // Visibility follows exactly the same rules as CanExecute.
            return (CanExecute());
        }

        public List<CommandActionItem> GetItems()
        {
            // Returns null because the command has no sub-items.
            return null;
        }
    }
}
