/*
 * Supplies the file properties tab to the host as an IPropertyTab with a fixed header and icon.
 * Initialize stores the provider, UI state service, event aggregator and host. After that,
 * GetViewControl returns a new PropertyTab on each call without setting a data context. The tab
 * has no custom commands, reports every command as handled, and is offered only for hierarchy
 * elements. IsValid and IsDirty start as true and false and notify bindings through SetProperty
 * when they change.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.FileProperties
{
    /// <summary>
    /// Under the MEF Shared creation policy, one instance serves every request, so the values
    /// stored by Initialize and the two flags persist across views.
    /// </summary>
    [ExportPropertyTab(0, true, "FileProperties", "FileProperties Property Tab.", PropertyTabHost.HierarchyContextMenu)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ViewModel : BindableBase, IPropertyTab
    {
        private IHierarchyProvider _hierarchyProvider;
        private IUIStateService _uiStateService;
        private IEventAggregator _eventAggregator;
        private PropertyTabHost _currentHost;

        private bool _isValid = true;
        private bool _isDirty;

        public string Header { get { return Localization.Classification_ItemProperties; } }
        public string Icon
        {
            get { return @"pack://application:,,,/cyroRel.Resources;Component/Icons/ctx_edit_attributes_16.png"; ; } 
        }
        
        public bool IsValid
        {
            get { return _isValid; }
            set { SetProperty(ref _isValid, value); }
        }
        public bool IsDirty
        {
            get { return _isDirty; }
            set { SetProperty(ref _isDirty, value); }
        }
        public ViewModel()
        {
        }
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance,
                               IEventAggregator EventAggregator, PropertyTabHost currentHost)
        {
            _hierarchyProvider = provider;
            _uiStateService = UIStateInstance;
            _eventAggregator = EventAggregator;
            _currentHost = currentHost;
        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyElement parentHierarchyElement,
                                     HierarchyItem hierarchyItem, object obj = null)
        {
            return new PropertyTab();
        }

        public List<IPropertyTabCommand> GetCustomCommands()
        {
            return null;
        }

        public bool ExecuteCommand(string ID, HierarchyItem hierarchyItem)
        {
            return true;
        }

        public bool IsEnabled(HierarchyItem hierarchyItem)
        {
            return hierarchyItem != null;
        }

        public bool IsVisible(HierarchyItem hierarchyItem)
        {
            // A non-null item that is not a HierarchyElement is enabled but hidden, because
            // IsEnabled checks only for null.
            return hierarchyItem is HierarchyElement;
        }
    }
}
