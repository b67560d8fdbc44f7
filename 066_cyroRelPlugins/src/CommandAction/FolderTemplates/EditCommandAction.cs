/*
 * Exports a command action that opens a modal window for managing folder templates. The host calls
 * Initialize first to hand over the hierarchy provider, UI state service and event aggregator; the
 * other members read these stored fields. Execute passes all three services to
 * ManageTemplatesWindow. ShouldBeVisible decides whether the command is shown by checking the
 * current selection through the Stuff helpers.
 */
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.API.Plugins;
using cyroRel.Common.FolderTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Nornenia.Unify.Common.FolderTemplates;
using cyroRel.Common;
using cyroRel.Common.WPF;
using CommonHelper = Nornenia.Unify.Common.CommonHelper;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    [Export(typeof(API.Plugins.ICommandAction))]
    [ExportMetadata("Name", "EditFolderTemplatesCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to edit and delete folder templates.")]
    public class EditCommandAction : BindableBase, API.Plugins.ICommandAction
    {
        private const string VERB = "EditFolderTemplates";
        /// <summary>
        /// Null until Initialize runs; Execute and ShouldBeVisible both depend on it being set.
        /// </summary>
        private IUIStateService _uiStateInstance;
        private IHierarchyProvider _provider;
        private IEventAggregator _eventAggregator;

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
            // Returns without any message when Initialize has not run or no element format is
            // selected.
            if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
            {
                return;
            }

            var copyWindow = new ManageTemplatesWindow(_provider, _uiStateInstance, _eventAggregator);
            // ShowDialog blocks until the window is closed.
            copyWindow.ShowDialog();
        }

        public bool CanExecute()
        {
            return true;
        }

        public bool ShouldBeVisible()
        {
            // Both checks must pass for the command to show; the second also needs the provider.
            return Stuff.IsValidFolderItemUri(_uiStateInstance) && Stuff.IsGlobalSiteFolderItemUri(_uiStateInstance, _provider);
        }

        public List<API.Plugins.CommandActionItem> GetItems()
        {
            // Returns null rather than an empty list, so callers get no sub-items.
            return null;
        }
    }
}
