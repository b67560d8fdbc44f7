/*
 * Checks that every selected document grants the check-in right, then hands off to
 * DocumentCreateFromTemplateCommandAction limited to message templates. Initialize must be called
 * first, since Execute reads the injected UI state and provider.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.CommandAction.DocTemplates;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.SendAsEmailTemplate
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "SendAsEmailTemplateCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to create a new email based on a predefined DocTemplates template.")]
    public class CommandAction : BindableBase, ICommandAction, INotifyPropertyChanged
    {
        private IUIStateService _uiStateInstance;
        private IEventAggregator _eventAggregator;
        private IHierarchyProvider _hierarchyProvider;

        public CommandAction()
        {
        }

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            this._uiStateInstance = UIStateInstance;
            this._hierarchyProvider = provider;
            this._eventAggregator = EventAggregator;
        }
        public string CommandVerb => "SendAsEmailTemplate";
        
        public string CommandOption { get; set; }
        
        public object CommandParam { get; set; }

        public void Execute()
        {
            // The selection is copied into an array, so the permission loop runs over a fixed
            // copy. With nothing selected, the loop is skipped and the template action still runs.
            HierarchyDocument[] items = new HierarchyDocument[_uiStateInstance.SelectedDocuments.Count];
            _uiStateInstance.SelectedDocuments.CopyTo(items);

            foreach (var item in items)
            {
                // A single document lacking the CheckIn right aborts the whole command after one
                // message, and the template action is never started.
                if (_hierarchyProvider.Security_IsAllowed(item.ItemUri, DocumentRights.CheckIn) == false)
                {
                    MessageBox.Show(Localization.SendAsEmailTemplate_NotAllowed);
                    return;
                }
            }
            // The delegated action is initialised with this action's provider, UI state and
            // aggregator. The "_ONLYMSGTEMPLATES_" option is set before Execute so that it applies
            // to this run.
            var docTemplateProvider = new DocumentCreateFromTemplateCommandAction();
            docTemplateProvider.Initialize(_hierarchyProvider, _uiStateInstance, _eventAggregator);
            docTemplateProvider.CommandOption = "_ONLYMSGTEMPLATES_";
            docTemplateProvider.Execute();
        }

        /// <summary>
        /// Always enabled and always visible; permission is checked only inside Execute.
        /// </summary>
        public bool CanExecute()
        {
            return true;
        }

        public bool ShouldBeVisible()
        {
            return true;
        }

        public List<CommandActionItem> GetItems()
        {
            return null;
        }
    }
}
