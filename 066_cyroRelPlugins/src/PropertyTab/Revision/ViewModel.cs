/*
 * Provides the document Revision property tab and its Configure command. Initialize stores the
 * services, and GetViewControl then shows a NoRevision placeholder when the element format has no
 * AttributeFlow plugin, otherwise it hands the view over to a fresh AttributeFlow classification
 * view model. The Configure command reads this view model's provider, UI state and last element
 * format, so Initialize and GetViewControl should run before it is used.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.AttributeFlow;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace cyroRel.Plugins.PropertyTab.Revision
{
    /// <summary>
    /// A non-shared creation policy gives each import its own instance, so the stored element
    /// format belongs to one tab.
    /// </summary>
    [ExportPropertyTab(0, false, "Revision", "Document Revision.", new[] { PropertyTabHost.DocumentProperties })]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewModel : BindableBase, IPropertyTab
    {
        // These fields are internal so that ConfigureRevisionPropertyTabCommand can read them.
        internal IHierarchyProvider _hierarchyProvider;
        internal IUIStateService _uiStateService;
        private IEventAggregator _eventAggregator;
        private PropertyTabHost _currentHost;

        // Set only when GetViewControl receives a non-null format; otherwise it keeps its previous
        // value, or null, and that is what Configure passes on.
        internal ElementFormat _elementFormat;

        public string Header
        {
            get
            {
                return "Revision";
            }
        }

        public string Icon
        {
            get
            {
                return @"pack://application:,,,/cyroRel.Resources;Component/Icons/revision_16.png";
            }
        }

        private bool _isValid;
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                SetProperty(ref _isValid, value);
            }
        }

        private bool _isDirty;
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                SetProperty(ref _isDirty, value);
            }
        }
        
        
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator, PropertyTabHost currentHost)
        {
            _hierarchyProvider = provider;
            _uiStateService = UIStateInstance;
            _eventAggregator = EventAggregator;
            _currentHost = currentHost;
        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyElement parentHierarchyElement, HierarchyItem hierarchyItem, object unused = null)
        {
            // With a null format the plugin check is skipped and the AttributeFlow view is built
            // with a null format.
            if (elementFormat != null)
            {
                _elementFormat = elementFormat;
                // The code treats a null result as the format having no AttributeFlow plugin,
                // which means the document has no revision setup to show.
                ElementFormatPluginInfo flowPluginInfo = Nornenia.Unify.Common.ElementFormatExtensions.GetFirstPlugin(elementFormat.Plugins, "AttributeFlow");
                if (flowPluginInfo == null)
                {
                    var frmRevision = new NoRevision();
                    return frmRevision;
                }
            }

            // A new classification view model is built on every call and not kept; it receives the
            // same services this tab got in Initialize.
            var attClassification = new cyroRel.Plugins.Classification.AttributeFlow.ViewModel();
            attClassification.Initialize(_hierarchyProvider, _uiStateService, _eventAggregator);
            return attClassification.GetViewControl(elementFormat, hierarchyItem);
        }

        public List<IPropertyTabCommand> GetCustomCommands()
        {
            List<IPropertyTabCommand> commandActions = new List<IPropertyTabCommand>();
            commandActions.Add(new ConfigureRevisionPropertyTabCommand(this));
            return commandActions;
        }

        // Returns true for any ID without acting; the Configure work runs through the command
        // object's own ICommand instead.
        public bool ExecuteCommand(string ID, HierarchyItem hierarchyItem)
        {
            return true;
        }

        // Enabled for any item, but IsVisible below limits display to documents.
        public bool IsEnabled(HierarchyItem hierarchyItem)
        {
            return hierarchyItem != null;
        }

        public bool IsVisible(HierarchyItem hierarchyItem)
        {
            return hierarchyItem is HierarchyDocument;
        }
    }

    
    /// <summary>
    /// Configure button for the Revision tab; it holds the tab's view model to reach its services
    /// and element format.
    /// </summary>
    public class ConfigureRevisionPropertyTabCommand : BindableBase, IPropertyTabCommand
    {
        protected ViewModel vm;

        #region Constructor
        /// <summary>
        /// initializes a new instance of the <see cref="ConfigureRevisionPropertyTabCommand"/> class.
        /// </summary>
        /// <param name="vm">The associated revision tab view model.</param>
        public ConfigureRevisionPropertyTabCommand(ViewModel vm)
        {
            this.vm = vm;
            // CanExecute is passed to the DelegateCommand so the button is enabled only when the
            // rights check below passes.
            this._command = new DelegateCommand(ExecuteConfigureRevisionPropertyTabCommand,
                                                   CanExecuteConfigureRevisionPropertyTabCommand);
        }

        private void ExecuteConfigureRevisionPropertyTabCommand()
        {
            // Hands the provider and the last element format seen by the tab to the revisioning
            // command action's static configure routine.
            cyroRel.Plugins.CommandAction.DocRevisioning.CommandAction.ConfigureExecute(vm._hierarchyProvider, vm._elementFormat);
        }

        /// <summary>
        /// Determines whether the configure command can be executed for the selected element.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the command can be executed; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteConfigureRevisionPropertyTabCommand()
        {
            // Enabled only when the user holds Delete rights on the currently selected hierarchy
            // element, checked by its URI string.
            return vm._hierarchyProvider.Security_IsAllowed(vm._uiStateService.SelectedHierarchyElementItemURI.ToString(), FolderRights.Delete);
        }
        #endregion

        #region IPropertyTabCommand Members
        /// <summary>
        /// Gets an unique identifier for the command action.
        /// </summary>
        /// <value>A string containing the ID of the command action.</value>
        public string ID
        {
            // Fixed identifier that hosts can use to tell this command apart from others.
            get { return "ConfigureRevisionPropertyTabCommand"; }
        }
        /// <summary>
        /// Gets the header of the command action.
        /// </summary>
        /// <value>An object containing the information for the header of the command action.</value>
        public object Content
        {
            get { return "Configure"; }
        }

        private ICommand _command;
        /// <summary>
        /// Gets the command to be executed.
        /// </summary>
        /// <value>The command to be executed.</value>
        public ICommand Command
        {
            get { return _command; }
        }

        #endregion

    }
}
