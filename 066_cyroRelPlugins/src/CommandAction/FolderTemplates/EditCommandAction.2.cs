/*
 * Exposes a MEF-discoverable command, identified by a fixed verb, that opens the modal
 * ManageTemplatesWindow for managing folder templates. The host must call Initialize before
 * Execute or ShouldBeVisible, because both rely on the stored UI state and hierarchy provider.
 * Visibility depends on two Helpers.Stuff checks of the current selection, while CanExecute always
 * allows the command.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel;
using cyroRel.API.Plugins;
using cyroRel.API;
using log4net;
using Prism.Mvvm;
using Prism.Events;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "EditFolderTemplatesCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to edit and delete folder templates.")]
    public class EditCommandAction : BindableBase, ICommandAction
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(EditCommandAction));

        private const string VERB = "EditFolderTemplates";

        private IUIStateService _uiStateInstance;
        private IHierarchyProvider _provider;
        private IEventAggregator _eventAggregator;

        public EditCommandAction()
        {
        }

        /// <summary>
        /// Stores the services that Execute and ShouldBeVisible use later. Until this runs they are
        /// null, so Execute returns without opening anything.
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
            // Opening the window needs a UI state with a selected element format. Without one, the
            // command does nothing.
            if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
            {
                return;
            }

            // The window gets the same provider, UI state and event aggregator, so it works on the
            // current selection.
            ManageTemplatesWindow window = new ManageTemplatesWindow(_provider, _uiStateInstance, _eventAggregator);
            // ShowDialog blocks until the user closes the window, so Execute returns only after
            // templates have been edited.
            window.ShowDialog();
        }

        public bool CanExecute()
        {
            // Enabled unconditionally; the real gating is ShouldBeVisible plus the guard in
            // Execute.
            return true;
        }

        public bool ShouldBeVisible()
        {
            return (Helpers.Stuff.IsValidFolderItemUri(_uiStateInstance) &&
                    Helpers.Stuff.IsGlobalSiteFolderItemUri(_uiStateInstance, _provider));
        }

        public List<CommandActionItem> GetItems()
        {
            // Offers no sub-items; callers receive null, not an empty list.
            return null;
        }
    }
}
