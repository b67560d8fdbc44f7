/*
 * Supplies the document history tab. One shared instance builds five command wrappers once, each
 * holding a reference back to it. Each GetViewControl call creates a fresh
 * DocumentHistoryViewModel in hvm, forwards its enable-flag changes to the matching wrapper's
 * CanExecuteChanged, loads the history and returns a PropertyTab whose history grid is bound to
 * it. The wrappers read hvm only when they execute or evaluate CanExecute, so they always act on
 * the most recent history view. GetViewControl must run before any command is used.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.DocHistory;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.History
{
    [ExportPropertyTab(99, true, "History", "History Property Tab.",
                       PropertyTabHost.DocumentProperties, PropertyTabHost.FolderProperties)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ViewModel : BindableBase, IPropertyTab
    {
        private IHierarchyProvider _hierarchyProvider;
        private IUIStateService _uiStateService;
        private IEventAggregator _eventAggregator;
        private PropertyTabHost _currentHost;

        private bool _isValid = true;
        private bool _isDirty;
        /// <summary>
        /// Replaced on every GetViewControl call; the command wrappers dereference it lazily, so it
        /// must be set before they run.
        /// </summary>
        internal DocumentHistoryViewModel hvm;

        readonly IPropertyTabCommand CompareCommand;
        readonly IPropertyTabCommand SaveAsCommand;
        readonly IPropertyTabCommand OpenCommand;
        readonly IPropertyTabCommand ActivateCommand;
        readonly IPropertyTabCommand DeleteVersionsCommand;

        public ViewModel()
        {
            // Passing this lets each wrapper reach the current hvm later, after GetViewControl has
            // replaced it.
            CompareCommand = new HistoryComparePropertyTabCommand(this);
            SaveAsCommand = new SaveAsPropertyTabCommand(this);
            OpenCommand = new OpenPropertyTabCommand(this);
            ActivateCommand = new ActivatePropertyTabCommand(this);
            DeleteVersionsCommand = new DeleteVersionsPropertyTabCommand(this);
        }

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance,
                               IEventAggregator EventAggregator, PropertyTabHost currentHost)
        {
            _hierarchyProvider = provider;
            _uiStateService = UIStateInstance;
            _eventAggregator = EventAggregator;
            _currentHost = currentHost;
        }

        public string Header
        {
            get { return Localization.DocHistory_Title; }
        }

        public string Icon
        {
            get { return @"pack://application:,,,/cyroRel.Resources;Component/Icons/basket_16.png"; }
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

        public object GetViewControl(ElementFormat elementFormat, HierarchyElement parentHierarchyElement,
                                     HierarchyItem hierarchyItem, object obj = null)
        {
            // Get the host window to use as owner for dialogs.
            Window ownerWindow = obj.GetWindowFromGetViewControlObject();
            // A new history view model per call, owned by the host window so its dialogs are
            // parented correctly.
            hvm = new DocumentHistoryViewModel(null, ownerWindow);

            // Without this relay, buttons bound to the wrapper commands would not re-query
            // CanExecute when the history selection changes their enable flags.
            hvm.PropertyChanged += (s, e) => {
                switch (e.PropertyName)
                {
                    // The cast matches the DelegateCommand each wrapper constructs; every case
                    // raises only the command whose flag changed.
                    case nameof(hvm.IsCompareEnabled): (CompareCommand.Command as DelegateCommand).RaiseCanExecuteChanged(); break;
                    case nameof(hvm.IsSaveAsEnabled): (SaveAsCommand.Command as DelegateCommand).RaiseCanExecuteChanged(); break;
                    case nameof(hvm.IsOpenEnabled): (OpenCommand.Command as DelegateCommand).RaiseCanExecuteChanged(); break;
                    case nameof(hvm.IsActivateEnabled): (ActivateCommand.Command as DelegateCommand).RaiseCanExecuteChanged(); break;
                    case nameof(hvm.IsDeleteVersionsEnabled): (DeleteVersionsCommand.Command as DelegateCommand).RaiseCanExecuteChanged(); break;
                }
            };

            // The cast yields null for non-document items; IsVisible limits the tab to documents.
            hvm.GetHistory(hierarchyItem as HierarchyDocument);
            var control = new PropertyTab();
            // Only the history grid gets hvm as its DataContext, not the whole tab control.
            control.dhg.DataContext = hvm;
            return control;
        }

        public List<IPropertyTabCommand> GetCustomCommands()
        {
            // Builds a new list on each call, but it always holds the same five wrapper instances
            // in this order.
            return [CompareCommand, SaveAsCommand, OpenCommand, ActivateCommand, DeleteVersionsCommand];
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
            // Although the export also names the folder properties host, the tab shows only for
            // documents.
            return hierarchyItem is HierarchyDocument;
        }

    }

    /// <summary>
    /// Wraps the history view model's compare action as a tab command; Execute forwards this
    /// wrapper as the parameter and CanExecute reads IsCompareEnabled.
    /// </summary>
    public class HistoryComparePropertyTabCommand : BindableBase, IPropertyTabCommand
    {
        protected readonly ViewModel vm;

        public HistoryComparePropertyTabCommand(ViewModel vm)
        {
            this.vm = vm;
            Command = new DelegateCommand(() => {
                vm.hvm.Button_Compare.Execute(this);
            }, () => {
                return vm.hvm.IsCompareEnabled;
            });
        }

        public string ID
        {
            // The ID is the class name, so each wrapper's ID is distinct.
            get { return nameof(HistoryComparePropertyTabCommand); }
        }

        public object Content
        {
            get { return Localization.DocHistory_CompareButton; }
        }

        public ICommand Command { get; }
    }

    /// <summary>
    /// Forwards to the history view model's save-as action; enablement follows IsSaveAsEnabled,
    /// which the tab relays on change.
    /// </summary>
    public class SaveAsPropertyTabCommand : BindableBase, IPropertyTabCommand
    {
        protected readonly ViewModel vm;

        public SaveAsPropertyTabCommand(ViewModel vm)
        {
            this.vm = vm;
            Command = new DelegateCommand(() => {
                vm.hvm.Button_SaveAs.Execute(this);
            }, () => {
                return vm.hvm.IsSaveAsEnabled;
            });
        }

        public string ID
        {
            get { return nameof(SaveAsPropertyTabCommand); }
        }

        public object Content
        {
            get { return Localization.DataGrid_ContextMenu_SaveAs; }
        }

        public ICommand Command { get; }
    }

    /// <summary>
    /// Forwards to the history view model's open action; enablement follows IsOpenEnabled.
    /// </summary>
    public class OpenPropertyTabCommand : BindableBase, IPropertyTabCommand
    {
        protected readonly ViewModel vm;

        public OpenPropertyTabCommand(ViewModel vm)
        {
            this.vm = vm;
            Command = new DelegateCommand(() => {
                vm.hvm.Button_Open.Execute(this);
            }, () => {
                return vm.hvm.IsOpenEnabled;
            });
        }

        public string ID
        {
            get { return nameof(OpenPropertyTabCommand); }
        }

        public object Content
        {
            get { return Localization.DataGrid_ContextMenu_Open; }
        }

        public ICommand Command { get; }
    }

    /// <summary>
    /// Forwards to the history view model's activate action for the selected version.
    /// </summary>
    public class ActivatePropertyTabCommand : BindableBase, IPropertyTabCommand
    {
        protected readonly ViewModel vm;

        public ActivatePropertyTabCommand(ViewModel vm)
        {
            this.vm = vm;
            Command = new DelegateCommand(() => {
                vm.hvm.Button_Activate.Execute(this);
            }, () => {
                // Activation is enabled by IsActivateEnabled, and the switch above raises
                // CanExecuteChanged for this command on IsActivateEnabled changes.
                return vm.hvm.IsActivateEnabled;
            });
        }

        public string ID
        {
            get { return nameof(ActivatePropertyTabCommand); }
        }

        public object Content
        {
            get { return Localization.DataGrid_ContextMenu_Activate; }
        }

        public ICommand Command { get; }
    }

    /// <summary>
    /// Forwards to the history view model's delete-versions action; enablement follows
    /// IsDeleteVersionsEnabled, relayed by the tab's PropertyChanged switch.
    /// </summary>
    public class DeleteVersionsPropertyTabCommand : BindableBase, IPropertyTabCommand
    {
        protected readonly ViewModel vm;

        public DeleteVersionsPropertyTabCommand(ViewModel vm)
        {
            this.vm = vm;
            Command = new DelegateCommand(() => {
                vm.hvm.Button_DeleteVersions.Execute(this);
            }, () => {
                return vm.hvm.IsDeleteVersionsEnabled;
            });
        }

        public string ID
        {
            get { return nameof(DeleteVersionsPropertyTabCommand); }
        }

        public object Content
        {
            get { return Localization.DataGrid_ContextMenu_DeleteVersions; }
        }

        public ICommand Command { get; }
    }

}
