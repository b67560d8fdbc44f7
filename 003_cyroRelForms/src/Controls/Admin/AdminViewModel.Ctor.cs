using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.Admin.AdminTemplatesTab;
using cyroRel.Forms.Controls.DocumentGrid;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Controls.Settings;

namespace cyroRel.Forms.Controls.Admin
{
    public partial class AdminViewModel
    {
        /// <summary>Verb of the separator entry; InsertThisCommandAction turns it into a separator row.</summary>
        private const string SeparatorVerb = "-";

        public AdminViewModel(AdminWindow window, ICalendarHelper calendarHelper)
        {
            _window = window;
            // The settings the window's controls show (the workflow fields the save validates among them).
            _settingsNames = SettingsNameCollector.FromTree(window);

            Loading = true;
            LazyInitialize = true;

            Button_Close = new DelegateCommand(Button_Close_Execute, Button_Close_CanExecute);
            Button_SaveGeneralSettings = new DelegateCommand(Button_SaveGeneralSettings_Execute, Button_SaveGeneralSettings_CanExecute);
            Button_AddAD = new DelegateCommand(Button_AddAD_Execute, Button_AddAD_CanExecute);
            Button_RemoveAD = new DelegateCommand(Button_RemoveAD_Execute, Button_RemoveAD_CanExecute);
            Button_StartSyncAll = new DelegateCommand(Button_StartSyncAll_Execute, Button_StartSyncAll_CanExecute);
            Button_LockUser = new DelegateCommand(Button_LockUser_Execute, Button_LockUser_CanExecute);
            // Adding AD groups and the sync-all run have no action (their handlers are empty), so only
            // the user lock is offered.
            _button_LockUser = true;

            _aDGroups = new ObservableCollection<ADEntryVisual>();
            _customActions = new ObservableCollection<CustomActionVisual>();
            _availableTenants = new ObservableCollection<TenantVisual>();
            _availableCommandActions = new ObservableCollection<CommandActionVisual>();

            // The pagelets whose menus the client loads: the ribbons and Outlook menu MainViewModel
            // reads, and the context menus it registers (basket, element tree, both document grids).
            var pagelets = new List<string> { "RibbonHome", "RibbonSearch", "OutlookCtx", "Basket" };
            pagelets.AddRange(System.Enum.GetValues(typeof(ElementTreeContextMenuIdentifiers)).Cast<ElementTreeContextMenuIdentifiers>().Select(e => e.ToLongString()));
            pagelets.AddRange(System.Enum.GetValues(typeof(DocumentGridContextMenuIdentifiers)).Cast<DocumentGridContextMenuIdentifiers>().Select(e => e.ToLongString()));
            pagelets.AddRange(System.Enum.GetValues(typeof(DocumentGridNORNENIAContextMenuIdentifiers)).Cast<DocumentGridNORNENIAContextMenuIdentifiers>().Select(e => e.ToLongString()));
            _availableCustomActionPagelets = pagelets.Select(p => new ComboBoxItem { Content = p, Tag = p }).ToArray();
            // The first pagelet is selected without the setter (no tenant is selected yet to load for);
            // the ribbon takes no inserted commands.
            _selectedCustomActionPagelet = pagelets[0];
            InsertThisCommandAction_Visible = false;

            // Every registered command verb can be added to a menu, plus the separator.
            _allActions = new List<CommandActionVisual> { new CommandActionVisual(SeparatorVerb, SeparatorVerb, SeparatorVerb) };
            _allActions.AddRange(CommandActionManager.VerbToCommandAction.Keys
                .OrderBy(v => v)
                .Select(v => new CommandActionVisual(ContextMenuManagerBase.ContextMenuManagerCommon.LocalizeHeader(v, v) ?? v, v, v)));

            TemplatesTabVM = new AdminTemplatesTabViewModel(window, calendarHelper);
            TemplatesVM = new Templates.TemplatesViewModel(window);
        }
    }
}
