/*
 * Plugs a reminders tab into the document-properties host through a MEF export, with a new
 * instance created for each import. Initialize stores the host services. GetViewControl then
 * builds an AddReminderViewModel for the item's linked URI and returns a PropertyTab bound to it.
 * On SAVE, ExecuteCommand fills in missing item data on new reminders and then applies the
 * changes. IsDirty and IsValid read through to that AddReminderViewModel and are re-raised
 * whenever it reports a change to either, so the host sees the tab's current state.
 */
using Infragistics.Controls.Editors;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.ReminderAdd;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.Reminders
{
    [ExportPropertyTab(
        tabIndex: 1,
        isDefault: true,
        name: "Reminders",
        description: "Reminders Property Tab.",
        targetHost: new PropertyTabHost[] { PropertyTabHost.DocumentProperties }
    )]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewModel : BindableBase, IPropertyTab
    {
        private IHierarchyProvider _hierarchyProvider;
        private IUIStateService _uiStateService;
        private IEventAggregator _eventAggregator;

        private PropertyTabHost _currentHost;

        internal AddReminderViewModel arvm;

        private static readonly ILogger _log = Log.ForContext<ViewModel>();

        public string Header => Localization.UnRibbonButtonFollowUpList;
        public string Icon => @"pack://application:,,,/cyroRel.Resources;Component/Icons/Artworks-clock-button_16.png";
        // Until GetViewControl has created arvm, the tab counts as valid and clean; the setters
        // ignore any assigned value.
        public bool IsValid { get => arvm is null ? true : arvm.IsValid; set { } }
        public bool IsDirty { get => arvm is null ? false : arvm.IsDirty; set { } }

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator, PropertyTabHost currentHost)
        {
            this._hierarchyProvider = provider;
            this._uiStateService = UIStateInstance;
            this._eventAggregator = EventAggregator;
            this._currentHost = currentHost;

        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyElement parentHierarchyElement, HierarchyItem hierarchyItem, object obj = null)
        {
            try
            {
                ItemURI itemUri = hierarchyItem is not null && !string.IsNullOrEmpty(hierarchyItem.ItemUri) && hierarchyItem.ItemUri.StartsWith("nornenia-item://")
                        ? new ItemURI(hierarchyItem.ItemUri)
                        : null;

                var linkedItemUri = itemUri?.GetLinkedItemUri();

                Window owner = obj?.GetWindowFromGetViewControlObject();


                // Each call replaces arvm, so the custom command and ExecuteCommand act on the
                // view model of the most recently built control.
                arvm = new AddReminderViewModel(linkedItemUri, owner);
                // Initialization runs on a thread-pool task that is not awaited, so the control is
                // returned before loading finishes; any failure there is only logged.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await arvm.Initialize(null);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "Error in GetViewControl() Initialize");
                    }
                });
                // Forwarding these two notifications lets the host react when the reminder editor
                // becomes dirty or invalid.
                arvm.PropertyChanged += (s, e) =>
                {
                    if (e.IsProperty((AddReminderViewModel _) => _.IsDirty))
                    {
                        RaisePropertyChanged(nameof(IsDirty));
                    }
                    if (e.IsProperty((AddReminderViewModel _) => _.IsValid))
                    {
                        RaisePropertyChanged(nameof(IsValid));
                    }
                };
                var control = new PropertyTab() { DataContext = this };
                control.arc.DataContext = arvm;
                // These are raised once after setup so the host reads the values from the new
                // arvm.
                RaisePropertyChanged(nameof(IsDirty));
                RaisePropertyChanged(nameof(IsValid));
                return control;
            }
            catch (Exception ex)
            {
                // Any failure while building the control is logged, and null is returned in place
                // of a view.
                _log.Error(ex, "Error in GetViewControl()");
                return null;
            }
        }

        // Each call returns a new list holding one AddReminderTabCommand bound to this instance.
        public List<IPropertyTabCommand> GetCustomCommands()
        {
            return new List<IPropertyTabCommand>(new[]
            {
                new AddReminderTabCommand(this)
            });
        }

        public bool ExecuteCommand(string ID, HierarchyItem hierarchyItem)
        {
            // Commands other than SAVE, and SAVE with no pending changes, do nothing but still
            // return true.
            if (ID == "SAVE" && IsDirty)
            {
                foreach (ReminderItemViewModel vm in arvm.Reminders)
                {
                    // Reminders without an ItemUri get the current item's URI. If they also lack a
                    // breadcrumb, they get the item's WebDav name and a breadcrumb path as well.
                    if (vm.Reminder.ItemUri == null)
                    {
                        vm.Reminder.ItemUri = hierarchyItem.ItemUri;
                        if (vm.Reminder.Breadcrumb == null)
                        {


                            vm.ItemName = hierarchyItem.WebDavName;

                            // RunSync blocks the calling thread until the hierarchy provider
                            // answers; a failed lookup stores the literal UNKNOWN instead of
                            // leaving the breadcrumb null.
                            var breadcrumb = AsyncHelpers.RunSync(() => _hierarchyProvider.BreadCrumb_GetAsync(hierarchyItem.ItemUri));

                            if (breadcrumb.IsSuccess)
                            {
                                vm.Reminder.Breadcrumb = breadcrumb.Result;
                            }
                            else
                            {
                                vm.Reminder.Breadcrumb = "UNKNOWN";
                            }
                        }
                    }
                }
                // This is called after the loop so the filled-in URIs and breadcrumbs are part of
                // what gets applied.
                arvm.ApplyChanges();
            }


            return true;
        }

        // The tab is enabled and visible for every item, whatever is passed in.
        public bool IsEnabled(HierarchyItem hierarchyItem)
        {
            return true;
        }

        public bool IsVisible(HierarchyItem hierarchyItem)
        {
            return true;
        }
    }
}
