/*
 * Plugin command, exported through MEF as an ICommandAction, that opens the revisioning
 * configuration for the selected folder. Initialize must be called first, since CanExecute and
 * Execute read the provider and the UI state it stores. CanExecute requires a selected element
 * with a URI, a non-zero format ID and an item that Stuff.IsGlobalSiteFolderItemUri accepts.
 * Execute repeats those checks, then checks the Modify right and passes the provider and the
 * selected format to DocRevisioning.CommandAction.ConfigureExecute.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.DocRevisioningConfigure
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocRevisioningConfigureCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to configure the Revisioning.")]
    public class CommandAction : Prism.Mvvm.BindableBase, ICommandAction, INotifyPropertyChanged
    {
        public const string VERB = "DocRevisioningConfigure";

        private IUIStateService _uiStateInstance;

        private IHierarchyProvider _provider;

        private Prism.Events.IEventAggregator _eventAggregator;

        /// <summary>
        /// Read-only alias for the provider stored by Initialize.
        /// </summary>
        protected IHierarchyProvider _hierarchyProvider => this._provider;

        public CommandAction()
        {
        }

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, Prism.Events.IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
        }

        public string CommandVerb
        {
            get
            {
                return VERB;
            }
        }

        public string CommandOption
        {
            get;
            set;
        }

        public object CommandParam
        {
            get;
            set;
        }

        public void Execute()
        {
            if (CanExecute())
            {
                // The Modify right is checked only at execution, so the command can still
                // be visible to users who lack it.
                bool rights = _hierarchyProvider.Security_IsAllowed(_uiStateInstance.SelectedHierarchyElementItemURI.ToString(), Nornenia.Security.FolderRights.Modify);
                if (!rights)
                {
                    // Without the right, a warning box is shown and nothing else happens.
                    System.Windows.MessageBox.Show("You do not have the Right to configure this Plugin on this Folder!", "cyroRel", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                DocRevisioning.CommandAction.ConfigureExecute(_hierarchyProvider, _uiStateInstance.SelectedElementFormat);
            }
        }

        public bool CanExecute()
        {
            // We shouldn't show this function if there isn't any revision configuration.
            if (_uiStateInstance.SelectedHierarchyElement == null || _uiStateInstance.SelectedHierarchyElementItemURI == null)
            {
                return false;
            }

            // A format ID of 0 means the element has no format, so there is nothing to configure.
            if (_uiStateInstance.SelectedHierarchyElement.FormatId == 0)
            {
                return false;
            }

			// The last gate: the selected item must pass the global site folder check in Stuff.
			if (!Stuff.IsGlobalSiteFolderItemUri(_uiStateInstance, _hierarchyProvider))
            {
				return false;
			}

			return true;
        }

        public bool ShouldBeVisible()
        {
            // Visibility uses exactly the same checks as CanExecute, so a hidden command also does
            // nothing when Execute is called.
            return CanExecute();
        }

        public System.Collections.Generic.List<CommandActionItem> GetItems()
        {
            // Returns null rather than a list of items.
            return null;
        }
	}
}
