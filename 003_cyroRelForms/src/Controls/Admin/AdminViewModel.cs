/*
 * View model behind the admin window. Loaded picks the visible tabs and a SettingsProvider
 * according to the user's admin role, fills the tenant list and fetches server settings. Choosing
 * a tenant or a menu pagelet reloads that pagelet's menu actions for the selected tenant. Each
 * loaded action is paired with a default taken from tenant 0, and those defaults are fetched once
 * and cached. Edits to menu actions go through the hierarchy provider's create, update, delete and
 * reset calls, usually followed by a reload. Saving general settings stores the SettingsProvider
 * and, for root admins, the server settings.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.Admin.AdminTemplatesTab;
using cyroRel.Forms.Services;
using cyroRel.Forms.View;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.DirectoryServices;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Localization = cyroRel.Resources.Localization;
using CustomAction = Nornenia.API.CustomAction;
using CustomActionMode = Nornenia.API.CustomActionMode;
using CustomActionPage = Nornenia.API.CustomActionPage;

namespace cyroRel.Forms.Controls.Admin
{
    public partial class AdminViewModel : ViewModelBase, IDataErrorInfo, IDisposable
    {
        /// <summary>
        /// Logger shared by all instances and tagged with this class as its source context. It
        /// records default-action fallbacks and server-settings save errors.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<AdminViewModel>();

        /// <summary>
        /// Owner window for every message box and dialog shown here. Its workflow fields are
        /// checked before general settings are saved.
        /// </summary>
        private readonly AdminWindow _window;

        /// <summary>
        /// Settings names passed to every SettingsProvider this class builds, both in Loaded and
        /// when the tenant changes.
        /// </summary>
        private readonly SettingsName[] _settingsNames;

        public SettingsProvider SettingsProvider
        {
            get
            {
                return _settingsProvider;
            }
            set
            {
                // The old provider is disposed only when a different instance is assigned, so
                // reassigning the same provider keeps it alive. Assigning null, as Dispose does,
                // disposes the current provider.
                var old = _settingsProvider;
                SetProperty(ref _settingsProvider, value);

                if (!ReferenceEquals(old, value))
                {
                    old?.Dispose();
                }
            }
        }

        public object[] AvailableSearchForms
        {
            get
            {
                // Nothing is cached here. Every read of this property calls the locate helper
                // again with the hierarchy provider.
                object[] forms = ArchiveDialogSelectedSearchUtils.LocateAvailableSearchForms(_hierarchyProvider);
                return forms;
            }
        }

        public Action CloseWindow { get; set; }

        public ICommand Button_Close { get; set; }

        /// <summary>
        /// CloseWindow must be assigned before this command runs. A null delegate throws
        /// NullReferenceException here.
        /// </summary>
        public void Button_Close_Execute()
        {
            CloseWindow();
        }

        public bool Button_Close_CanExecute()
        {
            return true;
        }

        private SettingsProvider _settingsProvider;

        /// <summary>
        /// Holds the data returned by the server-settings fetch in Loaded. A root admin's save
        /// stops with an error message while this object or its ServerSettings is null.
        /// </summary>
        private UnifyUserData UnifyUserData { get; set; }

        private bool _loading;

        public bool Loading
        {
            get { return _loading; }
            set { SetProperty(ref _loading, value); }
        }

        private string _loadingText;

        public string LoadingText
        {
            get { return _loadingText; }
            set { SetProperty(ref _loadingText, value); }
        }

        private bool _lazyInitialize;

        public bool LazyInitialize
        {
            get { return _lazyInitialize; }
            set { SetProperty(ref _lazyInitialize, value); }
        }

        /// <summary>
        /// Joins the names with ", " and returns null when the joined text is null or empty. A null
        /// result collapses any indicator whose tooltip receives it. Example: for "A" and "B" the
        /// result is "The fields A, B should be upgraded.", then a blank line and the click hint.
        /// </summary>
        string FormatUpgradeFields(IEnumerable<string> enumerable)
        {
            string s = enumerable.JoinNotNull(", ");

            if (string.IsNullOrEmpty(s))
            {
                return null;
            }

            return $"The fields {s} should be upgraded.\r\n\r\nClick to update them now!";
        }

        /// <summary>
        /// Derived only from the tooltip field: Collapsed while it is null and Visible otherwise,
        /// so an empty string still shows the indicator.
        /// </summary>
        public Visibility ReminderUpgradeVisible
        {
            get
            {
                return _reminderUpgradeToolTip == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private string _reminderUpgradeToolTip;

        public string ReminderUpgradeToolTip
        {
            get { return _reminderUpgradeToolTip; }
            private set
            {
                // The Visibility change is announced only when the tooltip actually changed. That
                // is what makes bindings on ReminderUpgradeVisible read it again.
                if (SetProperty(ref _reminderUpgradeToolTip, value))
                {
                    Notify(nameof(ReminderUpgradeVisible));
                }
            }
        }

        /// <summary>
        /// Follows the same null-means-collapsed rule as the reminder indicator above.
        /// </summary>
        public Visibility ReminderGroupUpgradeVisible
        {
            get
            {
                return _reminderGroupUpgradeToolTip == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private string _reminderGroupUpgradeToolTip;

        public string ReminderGroupUpgradeToolTip
        {
            get { return _reminderGroupUpgradeToolTip; }
            private set
            {
                if (SetProperty(ref _reminderGroupUpgradeToolTip, value))
                {
                    Notify(nameof(ReminderGroupUpgradeVisible));
                }
            }
        }

        /// <summary>
        /// Follows the same null-means-collapsed rule, driven by the share tooltip field.
        /// </summary>
        public Visibility ShareUpgradeVisible
        {
            get
            {
                return _shareUpgradeToolTip == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private string _shareUpgradeToolTip;

        public string ShareUpgradeToolTip
        {
            get { return _shareUpgradeToolTip; }
            private set
            {
                if (SetProperty(ref _shareUpgradeToolTip, value))
                {
                    Notify(nameof(ShareUpgradeVisible));
                }
            }
        }

        /// <summary>
        /// Follows the same null-means-collapsed rule, driven by the share group tooltip field.
        /// </summary>
        public Visibility ShareGroupUpgradeVisible
        {
            get
            {
                return _shareGroupUpgradeToolTip == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private string _shareGroupUpgradeToolTip;

        public string ShareGroupUpgradeToolTip
        {
            get { return _shareGroupUpgradeToolTip; }
            private set
            {
                if (SetProperty(ref _shareGroupUpgradeToolTip, value))
                {
                    Notify(nameof(ShareGroupUpgradeVisible));
                }
            }
        }

        public ICommand Button_SaveGeneralSettings { get; set; }

        private int _selectedTabIndex;

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            // Tab visibility rules are recomputed only when the index really changes.
            set { if (SetProperty(ref _selectedTabIndex, value)) { UpdateGeneralButtonsVisibility(); }; }
        }

        /// <summary>
        /// SelectedTabIndex is compared against these positions. Index 3 and any index not listed
        /// here show neither the save button nor the tenant selection.
        /// </summary>
        private const int TabMenusIndex = 0;
        private const int TabGeneralSettingsIndex = 1;
        private const int TabEmailTemplateIndex = 2;
        private const int TabTemplatesIndex = 3;

        /// <summary>
        /// Example: index 0 shows only the tenant selection, index 1 shows both the save button and
        /// the tenant selection, index 2 shows only the save button, and index 3 shows neither.
        /// </summary>
        private void UpdateGeneralButtonsVisibility()
        {
            Button_SaveGeneralSettings_Visible = _selectedTabIndex == TabGeneralSettingsIndex ||
                                                _selectedTabIndex == TabEmailTemplateIndex;
            TenantsSelection_Visible = _selectedTabIndex == TabMenusIndex ||
                                       _selectedTabIndex == TabGeneralSettingsIndex;
        }

        /// <summary>
        /// The SelectedTenant setter hides this for the tenant with Id 0 and shows it for every
        /// other tenant.
        /// </summary>
        private bool _button_ResetMenuOrder_Visible;

        public bool Button_ResetMenuOrder_Visible
        {
            get { return _button_ResetMenuOrder_Visible; }
            set { SetProperty(ref _button_ResetMenuOrder_Visible, value); }
        }

        /// <summary>
        /// Loaded sets the tab flags by role. Tenant admins who are not root admins get Menus and
        /// General Settings; root admins get all five tabs.
        /// </summary>
        private bool _tabUserManagementVisible;

        public bool TabUserManagementVisible
        {
            get { return _tabUserManagementVisible; }
            set { SetProperty(ref _tabUserManagementVisible, value); }
        }


        private bool _tabMenusVisible;

        public bool TabMenusVisible
        {
            get { return _tabMenusVisible; }
            set { SetProperty(ref _tabMenusVisible, value); }
        }


        private bool _tabGeneralSettingsVisible;

        public bool TabGeneralSettingsVisible
        {
            get { return _tabGeneralSettingsVisible; }
            set { SetProperty(ref _tabGeneralSettingsVisible, value); }
        }

        private bool _tabEmailTemplateVisible;

        public bool TabEmailTemplateVisible
        {
            get { return _tabEmailTemplateVisible; }
            set { SetProperty(ref _tabEmailTemplateVisible, value); }
        }

        private bool _tabTemplatesVisible;

        public bool TabTemplatesVisible
        {
            get { return _tabTemplatesVisible; }
            set { SetProperty(ref _tabTemplatesVisible, value); }
        }

        private bool _button_SaveGeneralSettings_Visible;

        public bool Button_SaveGeneralSettings_Visible
        {
            get { return _button_SaveGeneralSettings_Visible; }
            set { SetProperty(ref _button_SaveGeneralSettings_Visible, value); }
        }

        private TenantVisual _selectedTenant;

        public TenantVisual SelectedTenant
        {
            get { return _selectedTenant; }
            // The new tenant must not be null, because its Id is read straight away. Id 0 builds
            // an Admin-level provider with no tenant id. Any other id builds a Tenant-level
            // provider scoped to that id. The provider setter disposes the one being replaced.
            set { if (SetProperty(ref _selectedTenant, value)) {
                if (_selectedTenant.Id == 0)
                {
                    IsAdminTenantSelected = true;
                    Button_ResetMenuOrder_Visible = false;
                    SettingsProvider = new SettingsProvider(HierarchyProviderService.Instance.HierarchyProvider, SettingsLevel.Admin, _settingsNames, 0, 0, 0, null, null, null, false, true);
                }
                else
                {
                    IsAdminTenantSelected = false;
                    Button_ResetMenuOrder_Visible = true;
                    SettingsProvider = new SettingsProvider(HierarchyProviderService.Instance.HierarchyProvider, SettingsLevel.Tenant, _settingsNames, 0, 0, 0, null, null, _selectedTenant.Id, false, true);
                }

                // LoadActions reads the selected tenant's id, so the menu list is refetched for
                // the tenant just chosen.
                LoadActions(_selectedCustomActionPagelet);
            } }
        }

        private bool _isAdminTenantSelected;

        public bool IsAdminTenantSelected
        {
            get { return _isAdminTenantSelected; }
            set { SetProperty(ref _isAdminTenantSelected, value); }
        }

        /// <summary>
        /// Root admins get an "Admin" entry with Id 0 first, then LoadTenants appends the server's
        /// tenants. Tenant admins receive only the appended tenants.
        /// </summary>
        private ObservableCollection<TenantVisual> _availableTenants;

        public ObservableCollection<TenantVisual> AvailableTenants
        {
            get { return _availableTenants; }
            set { SetProperty(ref _availableTenants, value); }
        }

        private bool _tenantsSelection_Visible;

        public bool TenantsSelection_Visible
        {
            get { return _tenantsSelection_Visible; }
            set { SetProperty(ref _tenantsSelection_Visible, value); }
        }

        /// <summary>
        /// Loaded sets this to false for tenant admins and to true for root admins.
        /// </summary>
        private bool _tenantsSelection_Enabled;

        public bool TenantsSelection_Enabled
        {
            get { return _tenantsSelection_Enabled; }
            set { SetProperty(ref _tenantsSelection_Enabled, value); }
        }

        private string _selectedCustomActionPagelet;

        public string SelectedCustomActionPagelet
        {
            get
            {
                return _selectedCustomActionPagelet;
            }
            set
            {
                // The new value must not be null, because Equals is called on it. For the pagelets
                // "RibbonHome", "RibbonSearch" and "OutlookCtx" the insert picker is hidden; any
                // other pagelet shows it. The actions are then reloaded.
                if (SetProperty(ref _selectedCustomActionPagelet, value))
                {
                    if (_selectedCustomActionPagelet.Equals("RibbonHome") || _selectedCustomActionPagelet.Equals("RibbonSearch") || _selectedCustomActionPagelet.Equals("OutlookCtx"))
                    {
                        InsertThisCommandAction_Visible = false;
                    }
                    else
                    {
                        InsertThisCommandAction_Visible = true;
                    }

                    LoadActions(_selectedCustomActionPagelet);
                }
            }
        }

        /// <summary>
        /// Each ComboBoxItem's Tag holds the pagelet key as a string, and LoadDefaults casts it
        /// back. Bindings see the array only as an object.
        /// </summary>
        private System.Windows.Controls.ComboBoxItem[] _availableCustomActionPagelets;

        public object AvailableCustomActionPagelets => this._availableCustomActionPagelets;

        /// <summary>
        /// Cache of tenant-0 actions, keyed first by pagelet and then by Html_id. It is filled on
        /// the first GetDefaultCustomAction call and reused for the lifetime of this instance.
        /// Later tenant or pagelet changes never refetch it.
        /// </summary>
        private Dictionary<string, Dictionary<string, CustomAction[]>> defaults;

        /// <summary>
        /// The current action's HtmlId is captured before the list is cleared, so the same entry
        /// can be selected again after the reload. If it is gone, the first entry is selected, or
        /// nothing when the list is empty.
        /// </summary>
        private async void LoadActions(string pagelet)
        {
            string currentAction = _currentCustomAction?.HtmlId;

            // The list is cleared before the await, so it stays empty while the request is
            // running.
            CustomActions.Clear();

            // The query uses the _selectedCustomActionPagelet field, not the pagelet parameter,
            // together with the selected tenant's id.
            var menusResult = await _hierarchyProvider.CustomMenuAction_GetAsync(_selectedCustomActionPagelet, 0, _selectedTenant.Id);

            // On failure the list stays empty, the selection is cleared and
            // AvailableCommandActions keeps its previous contents.
            if (menusResult.IsFailure || menusResult.Result is null)
            {
                CommonService.MessageBoxHelper.ShowFailureUI("Failed to load the ActionMenus", null, _window);
                CurrentCustomAction = null;
                return;
            }

            foreach (CustomAction m in menusResult.Result)
            {
                if (m is null)
                {
                    continue;
                }

                // Defaults are awaited one entry at a time. The first lookup may trigger
                // LoadDefaults and fetch every pagelet.
                CustomAction defaultAction = await GetDefaultCustomAction(m.Html_id, _selectedCustomActionPagelet);
                CustomActionVisual mK = new CustomActionVisual(m, defaultAction);
                mK.LocTitle = ContextMenuManagerBase.ContextMenuManagerCommon.LocalizeHeader(mK.Title, mK.HtmlId) ?? mK.Title;

                // Entries stored under tenant 0 get IsResetEnabled set to false. Entries from any
                // other tenant keep whatever value CustomActionVisual sets.
                if (m.TenantId == 0)
                {
                    mK.IsResetEnabled = false;
                }

                CustomActions.Add(mK);
            }

            CurrentCustomAction = _customActions.FirstOrDefault(c => string.Equals(c.HtmlId, currentAction));

            if (CurrentCustomAction is null && _customActions != null && _customActions.Count > 0)
            {
                CurrentCustomAction = _customActions.First();
            }

            // A command is left out when any loaded action's Link equals its Verb. The separator
            // verb "-" is never filtered, so a separator can always be inserted again. Example: a
            // loaded action with Link "Open" removes the command with Verb "Open" from the picker.
            AvailableCommandActions = new ObservableCollection<CommandActionVisual>(_allActions.Where(a => !menusResult.Result.Exists(m => m is not null && (a is not null) && a.Verb != "-" && m.Link == a.Verb)));
        }

        /// <summary>
        /// Looks in the given pagelet first. If the id is not there, every cached pagelet is
        /// scanned in dictionary order and the first one containing the id wins. A single match
        /// from another pagelet is logged. When several actions share the id, the first is
        /// returned. Returns null when no pagelet has the id.
        /// </summary>
        private async Task<CustomAction> GetDefaultCustomAction(string html_id, string pagelet)
        {
            defaults ??= await LoadDefaults();

            if (defaults.TryGetValue(pagelet, out var pageletDefaults) && pageletDefaults.TryGetValue(html_id, out var customActors))
            {
                // Both arms give the first element, or null when the array is empty or null.
                return customActors?.Length == 1 ? customActors[0] : customActors?.FirstOrDefault();
            }

            foreach (var asdf in defaults)
            {
                if (asdf.Value.TryGetValue(html_id, out var customActions))
                {
                    if (customActions?.Length == 1)
                    {
                        _log.Information("No default action found for html_id={Html_id} in pagelet={Pagelet}. Using action={CustomActions2} from pagelet={Key}!", html_id, pagelet, customActions[0], asdf.Key);
                        return customActions[0];
                    }

                    return customActions?.FirstOrDefault();
                }
            }

            return null;
        }

        /// <summary>
        /// Sends one request per pagelet, always with tenant 0. A failed pagelet shows a message
        /// and is skipped. Pagelets with no non-null actions are also left out, so lookups for them
        /// fall through to the cross-pagelet scan.
        /// </summary>
        private async Task<Dictionary<string, Dictionary<string, CustomAction[]>>> LoadDefaults()
        {
            Dictionary<string, Dictionary<string, CustomAction[]>> defaults = new Dictionary<string, Dictionary<string, CustomAction[]>>();

            foreach (ComboBoxItem key in this._availableCustomActionPagelets)
            {
                string pagelet = (string)key.Tag;
                var result = await _hierarchyProvider.CustomMenuAction_GetAsync(pagelet, 0, 0);

                if (result.IsFailure || result.Result == null)
                {
                    // The message is built from the ComboBoxItem itself, not from its Tag.
                    CommonService.MessageBoxHelper.ShowFailureUI($"Failed to load the default ActionMenus for {key}", null, _window);
                    continue;
                }

                // Null actions are dropped before grouping. Actions that share an Html_id end up
                // together in one array.
                var actionDictionary = result.Result?.Where(a => a != null).GroupBy(k => k.Html_id).ToDictionary(k => k.Key, v => v.ToArray());

                if (actionDictionary?.Any() == true)
                {
                    defaults.Add(pagelet, actionDictionary);
                }
            }

            return defaults;
        }

        /// <summary>
        /// The reset, delete and save commands read CustomAction or HtmlId from this property, so
        /// those commands need an action to be selected.
        /// </summary>
        public CustomActionVisual CurrentCustomAction
        {
            get { return _currentCustomAction; }
            set
            {
                SetProperty(ref _currentCustomAction, value);
            }
        }

        public ObservableCollection<CustomActionVisual> CustomActions
        {
            get { return _customActions; }
            set { SetProperty(ref _customActions, value); }
        }

        /// <summary>
        /// The getter always returns null, so the bound picker shows no selection after each pick
        /// and the same command can be picked again. Setting a command appends a new unsaved action
        /// built from it.
        /// </summary>
        public CommandActionVisual InsertThisCommandAction
        {
            get
            {
                return null;
            }
            set 
            {
                // A verb of "-" builds a separator. It has no Link, a unique Html_id made of "sep"
                // plus 32 hex digits from a new GUID, and the title "-".
                bool isSeparator = value.Verb.Equals("-");

                // The Id NEW_CUSTOM_ACTION_ID (-1) makes CreateCustomAction create the action
                // instead of updating it. Both orders are set to the current count, which places
                // the action last. Example: with 5 entries, the new one gets order 5.
                CustomAction ca = new CustomAction
                {
                    Id = NEW_CUSTOM_ACTION_ID,
                    Link = isSeparator ? null : value.Verb,
                    Html_id = isSeparator ? ("sep" + Guid.NewGuid().ToString("N")) : value.Verb,
                    Title = isSeparator ? "-" : value.Name,
                    TenantId = _selectedTenant.Id,
                    AclEnabled = false,
                    Mode = CustomActionMode.NoDataRequired,
                    OnlyForTBButton = false,
                    Pagelet = _selectedCustomActionPagelet,
                    Condition = string.Empty,
                    Predefined = false,
                    ShowAsButton = false,
                    Visible = true,
                    Page = CustomActionPage.Undefined,
                    MenuItemOrder = (short)_customActions.Count,
                    TbButtonOrder = (short)_customActions.Count
                };

                // A setter cannot await, so the default lookup blocks through RunSync. The first
                // call may fetch the defaults of every pagelet.
                var defaultAction = AsyncHelpers.RunSync(() => GetDefaultCustomAction(ca.Html_id, ca.Pagelet));

                CustomActionVisual csV = new CustomActionVisual(ca, defaultAction);

                // When a default exists, its title and icon replace the picked command's name and
                // icon.
                if (csV.DefaultTitle != null)
                {
                    csV.Title = csV.DefaultTitle;
                }

                if (csV.DefaultIcon != null)
                {
                    csV.Icon = csV.DefaultIcon;
                }

                csV.LocTitle = ContextMenuManagerBase.ContextMenuManagerCommon.LocalizeHeader(csV.Title, csV.HtmlId) ?? csV.Title;
                // The action is marked unsaved. Only Button_UpdateMenuAction or
                // Button_SaveMenuOrder send it to the server.
                csV.IsDirty = true;
                CustomActions.Add(csV);

                // A picked command is taken out of the picker so it is not offered twice.
                // Separators stay available.
                if(!isSeparator)
                {
                    CommandActionVisual command = AvailableCommandActions.FirstOrDefault(c => c.Verb == value.Verb);

                    if (command != null)
                    {
                        AvailableCommandActions.Remove(command);
                    }
                }

                CurrentCustomAction = csV;
                // The getter returns null, so raising this change clears the bound picker's
                // selection.
                base.RaisePropertyChanged(nameof(InsertThisCommandAction));
            }
        }

        private bool _insertThisCommandAction_Visible;

        public bool InsertThisCommandAction_Visible
        {
            get { return _insertThisCommandAction_Visible; }
            set { SetProperty(ref _insertThisCommandAction_Visible, value); }
        }

        private ObservableCollection<CommandActionVisual> _availableCommandActions;

        public ObservableCollection<CommandActionVisual> AvailableCommandActions
        {
            get { return _availableCommandActions; }
            set { SetProperty(ref _availableCommandActions, value); }
        }

        /// <summary>
        /// A new DelegateCommand is built on every read of this property. Each entry is saved in
        /// list order, with its index used as both menu and button order. Example: three entries
        /// get orders 0, 1 and 2. The per-item reload is skipped, and the list is reloaded once at
        /// the end.
        /// </summary>
        public ICommand Button_SaveMenuOrder
        {
            get
            {
                return new DelegateCommand(async delegate
                {
                    for(short i = 0; i < CustomActions.Count; i++)
                    {
                        // CreateCustomAction works on CurrentCustomAction, so each entry is
                        // selected before it is saved. The selection therefore ends on the last
                        // entry until the reload.
                        CurrentCustomAction = CustomActions[i];
                        CurrentCustomAction.CustomAction.MenuItemOrder = i;
                        CurrentCustomAction.CustomAction.TbButtonOrder = i;
                        await CreateCustomAction(false);
                    }

                    LoadActions(_selectedCustomActionPagelet);
                });
            }
        }

        public ICommand Button_ResetMenuOrder
        {
            get
            {
                return new DelegateCommand(async delegate
                {
                    // After a yes, every menu action of the pagelet for the selected tenant is
                    // reset on the server, and the list is reloaded on success.
                    bool result = CommonService.MessageBoxHelper.QueryYesNoUI(_window, cyroRel.Resources.Localization.Admin_Menu_Question_ResetMenu, null, false);

                    if (result)
                    {
                        var deleteResult = await _hierarchyProvider.CustomMenuAction_ResetAsync(_selectedCustomActionPagelet, _selectedTenant.Id);

                        if (deleteResult.IsSuccess)
                        {
                            LoadActions(_selectedCustomActionPagelet);
                        }
                        else
                        {
                            CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Admin_Menu_Failure_DeleteMenuAction, null, _window);
                        }
                    }
                });
            }
        }

        public ICommand Button_ResetMenuAction
        {
            get
            {
                return new DelegateCommand(async delegate
                {
                    // A stored action is deleted on the server and the list is reloaded. An
                    // unsaved action (Id -1) exists only locally, so it is removed from the list
                    // and the first remaining entry is selected.
                    if (CurrentCustomAction.CustomAction.Id != NEW_CUSTOM_ACTION_ID)
                    {
                        var deleteResult = await _hierarchyProvider.CustomMenuAction_DeleteAsync(CurrentCustomAction.CustomAction);

                        if (deleteResult.IsSuccess)
                        {
                            LoadActions(_selectedCustomActionPagelet);
                        }
                        else
                        {
                            CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Admin_Menu_Failure_DeleteMenuAction, null, _window);
                        }
                    }
                    else
                    {
                        CustomActions.Remove(CurrentCustomAction);
                        CurrentCustomAction = CustomActions.FirstOrDefault();
                    }
                });
            }
        }

        public ICommand Button_ResetAllMenuAction
        {
            get
            {
                return new DelegateCommand(async delegate
                {
                    bool result = CommonService.MessageBoxHelper.QueryYesNoUI(this._window, cyroRel.Resources.Localization.Admin_Menu_Question_ResetAll, null, false);

                    if (result)
                    {
                        // Works on the pagelet and the current action's HtmlId after confirmation.
                        // This command passes false as the last argument, while
                        // Button_DeleteAllMenuAction passes true.
                        var deleteResult = await _hierarchyProvider.CustomMenuAction_DeleteAllAsync(_selectedCustomActionPagelet, CurrentCustomAction.HtmlId, false);

                        if (deleteResult.IsSuccess)
                        {
                            LoadActions(_selectedCustomActionPagelet);
                        }
                        else
                        {
                            CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Admin_Menu_Failure_DeleteMenuAction, null, _window);
                        }
                    }
                });
            }
        }

        public ICommand Button_DeleteAllMenuAction
        {
            get
            {
                return new DelegateCommand(async delegate
                {
                    bool result = CommonService.MessageBoxHelper.QueryYesNoUI(_window, cyroRel.Resources.Localization.Admin_Menu_Question_DeleteAll, null, false);

                    if (result)
                    {
                        var deleteResult = await _hierarchyProvider.CustomMenuAction_DeleteAllAsync(_selectedCustomActionPagelet, CurrentCustomAction.HtmlId, true);

                        if (deleteResult.IsSuccess)
                        {
                            LoadActions(_selectedCustomActionPagelet);
                        }
                        else
                        {
                            CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Admin_Menu_Failure_DeleteMenuAction, null, _window);
                        }
                    }
                });
            }
        }

        public ICommand Button_DeleteMenuAction
        {
            get
            {
                // The entry is removed from the list at once and the selection is cleared, with no
                // reload. The server is called only for actions that have already been stored.
                return new DelegateCommand(delegate
                {
                    if (CurrentCustomAction.CustomAction.Id != NEW_CUSTOM_ACTION_ID)
                    {
                        _hierarchyProvider.CustomMenuAction_DeleteAsync(CurrentCustomAction.CustomAction);
                    }

                    CustomActions.Remove(CurrentCustomAction);
                    CurrentCustomAction = null;
                });
            }
        }

        public ICommand Button_UpdateMenuAction
        {
            get
            {
                return new DelegateCommand(async delegate
                {
                    // loadActions keeps its default of true, so the list is reloaded after a
                    // successful save.
                    CreateCustomAction();
                });
            }
        }

        /// <summary>
        /// Creates when the action is new (Id -1) or belongs to another tenant. For example, an
        /// entry from tenant 0 edited while tenant 5 is selected is sent to create with tenant id
        /// 5. Otherwise it updates. Both paths stamp the selected tenant's id first. Passing false
        /// for loadActions skips the reload so batch callers can reload once.
        /// </summary>
        private async Task CreateCustomAction(bool loadActions = true)
        {
            if (CurrentCustomAction.CustomAction.Id == NEW_CUSTOM_ACTION_ID || CurrentCustomAction.CustomAction.TenantId != _selectedTenant.Id)
            {
                CurrentCustomAction.CustomAction.TenantId = _selectedTenant.Id;
                var createResult = await _hierarchyProvider.CustomMenuAction_CreateAsync(CurrentCustomAction.CustomAction);

                if (createResult.IsSuccess)
                {
                    if (loadActions)
                    {
                        LoadActions(_selectedCustomActionPagelet);
                    }
                }
                else
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Failure_CreateCustomAction, null, _window);
                }
            }
            else
            {
                CurrentCustomAction.CustomAction.TenantId = _selectedTenant.Id;
                var updateResult = await _hierarchyProvider.CustomMenuAction_UpdateAsync(CurrentCustomAction.CustomAction);

                if (updateResult.IsSuccess)
                {
                    if (loadActions)
                    {
                        LoadActions(_selectedCustomActionPagelet);
                    }
                }
                else
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Failure_CreateCustomAction, null, _window);
                }
            }
        }

        public void Button_SaveGeneralSettings_Execute()
        {
            // For any WFActivate value other than "-1", all four workflow fields must be
            // non-empty. Otherwise a message is shown and nothing is saved.
            if (_window.WFActivate.Value != "-1")
            {
                if (string.IsNullOrEmpty(_window.WFApps.Value) || string.IsNullOrEmpty(_window.WFHSServiceUrl.Value) || string.IsNullOrEmpty(_window.WFPortal.Value) || string.IsNullOrEmpty(_window.WFServerUrl.Value))
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Settings_ErrorWorkflowFields, null, _window);
                    return;
                }
            }

            // The settings are saved first and block through RunSync. If that save fails, the
            // server settings are never sent.
            bool saveResult = AsyncHelpers.RunSync(() => SettingsProvider.Save());

            if (!saveResult)
            {
                CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Settings_ErrorSaving, null, _window);
                return;
            }

            // Only root admins write server settings. Undefined properties are filled with
            // defaults before the settings are sent.
            if (_hierarchyProvider.IsRootAdmin)
            {
                if (UnifyUserData?.ServerSettings is null)
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Settings_ErrorSaving, null, _window);
                    return;
                }

                UnifyUserData.ServerSettings.SetUndefinedPropertiesToDefaults();
                // GetException turns the call's outcome into its exception or null. A non-null
                // exception is logged and reported, and the success message is skipped.
                var setServerSettingsResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Setting_SetServerSettingsAsync(UnifyUserData.ServerSettings).GetException());

                if (setServerSettingsResult is not null)
                {
                    _log.Error(setServerSettingsResult, "Error setting server settings");
                    CommonService.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Settings_ErrorSaving, null, _window);
                    return;
                }
            }

            CommonService.MessageBoxHelper.ShowInfoUI(_window, cyroRel.Resources.Localization.Settings_SavedSuccessfully, null);
        }

        public bool Button_SaveGeneralSettings_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// On failure the existing UnifyUserData is kept, so a later root-admin save may stop with
        /// an error. A null result is replaced by a freshly initialised object, and missing
        /// ServerSettings get a new initialised instance. Loaded calls this directly with a null
        /// sender.
        /// </summary>
        private void HierarchyProvider_GetServerSettingsCompleted(object sender, HierarchyProviderResult<UnifyUserData> e)
        {
            if (e.IsFailure)
            {
                return;
            }

            if (e.Result is null)
            {
                UnifyUserData = new UnifyUserData().InitAndFixServerSettings();
            }
            else if (e.Result.ServerSettings is null)
            {
                UnifyUserData = e.Result;
                UnifyUserData.ServerSettings = new ServerSettings().InitAndFixServerSettings();
            }
            else
            {
                UnifyUserData = e.Result;
            }
        }

        public AdminTemplatesTabViewModel TemplatesTabVM { get; set; }

        public Forms.Controls.Admin.Templates.TemplatesViewModel TemplatesVM { get; set; }

        public ICommand Button_AddAD { get; set; }

        public DelegateCommand Button_RemoveAD { get; set; }

        public ICommand Button_StartSyncAll { get; set; }

        public ICommand Button_LockUser { get; set; }

        /// <summary>
        /// Values returned by the matching CanExecute methods below.
        /// </summary>
        private readonly bool _button_AddAD;
        public ObservableCollection<ADEntryVisual> _aDGroups;
        public ADEntryVisual _selectedADGroup;
        private readonly bool _button_StartSyncAll;
        private readonly bool _button_LockUser;

        public ObservableCollection<ADEntryVisual> ADGroups
        {
            get
            {
                return _aDGroups;
            }
            set
            {
                _aDGroups = value;
                Notify("ADGroups");
            }
        }

        public ADEntryVisual SelectedADGroup
        {
            get
            {
                return _selectedADGroup;
            }
            set
            {
                // Button_RemoveAD must be assigned before this setter runs. The command's
                // CanExecute is re-queried, and it is true only while a group is selected.
                _selectedADGroup = value;
                Button_RemoveAD.RaiseCanExecuteChanged();
                Notify("SelectedADGroup");
            }
        }

        public void Button_AddAD_Execute()
        {
        }

        public bool Button_AddAD_CanExecute()
        {
            return _button_AddAD;
        }

        public void Button_RemoveAD_Execute()
        {
        }

        public bool Button_RemoveAD_CanExecute()
        {
            if (_selectedADGroup != null)
            {
                return true;
            }

            return false;
        }

        public void Button_StartSyncAll_Execute()
        {
        }

        public bool Button_StartSyncAll_CanExecute()
        {
            return _button_StartSyncAll;
        }

        public void Button_LockUser_Execute()
        {
            SelectUserOrGroupWindow selectUserWindow = new SelectUserOrGroupWindow(_hierarchyProvider, cyroRel.API.Service.SearchUserType.User, null, null, null, false, false)
            {
                Owner = _window
            };

            if (selectUserWindow.ShowDialog() == true)
            {
                _ = selectUserWindow.SelectedUser;
            }
        }

        public bool Button_LockUser_CanExecute()
        {
            return _button_LockUser;
        }

        /// <summary>
        /// _aDGroups must already hold a collection. The principal is wrapped in an ADEntryVisual
        /// and appended.
        /// </summary>
        public void AddNewADGroup(System.DirectoryServices.AccountManagement.Principal group)
        {
            _aDGroups.Add(new ADEntryVisual(group));
        }

        /// <summary>
        /// Loading runs in stages. Each stage sets LoadingText on the UI thread and waits 250 ms
        /// before starting its work. The two template view models initialise at the same time, and
        /// both are awaited before the next stage.
        /// </summary>
        internal async Task Loaded()
        {
            DispatcherHelper.InvokeUi(() => LoadingText = Localization.Admin_Loading_Templates);
            await Task.Delay(250);
            var tvm = TemplatesTabVM.InitializeAsync();
            var v = TemplatesVM.InitializeAsync();
            await Task.WhenAll(tvm, v);

            DispatcherHelper.InvokeUi(() => LoadingText = Localization.Admin_Loading_CascadingSettings);
            await Task.Delay(250);

            IHierarchyProvider provider = HierarchyProviderService.Instance.HierarchyProvider;

            // Tenant admins who are not root admins get a Tenant-level provider, disabled tenant
            // selection and two tabs. Root admins get an Admin-level provider and all tabs. Users
            // with neither role get no provider and no tenant list. Each provider is initialised
            // off the UI thread and assigned on it.
            if (_hierarchyProvider.IsTenantAdmin && !_hierarchyProvider.IsRootAdmin)
            {
                SettingsProvider settingsProvider = new SettingsProvider(provider, SettingsLevel.Tenant, this._settingsNames, 0, 0, 0, null, null, null, false, false);
                await settingsProvider.InitializeAsync();
                DispatcherHelper.InvokeUi(() =>
                {
                    TenantsSelection_Enabled = false;
                    TabGeneralSettingsVisible = true;
                    TabMenusVisible = true;
                    this.SettingsProvider = settingsProvider;
                }
                );
                await LoadTenants();
            }
            else if (_hierarchyProvider.IsRootAdmin)
            {
                SettingsProvider settingsProvider = new SettingsProvider(provider, SettingsLevel.Admin, this._settingsNames, 0, 0, 0, null, null, null, false, false);
                await settingsProvider.InitializeAsync();
                DispatcherHelper.InvokeUi(() =>
                {
                    TenantsSelection_Enabled = true;
                    TabUserManagementVisible = true;
                    TabMenusVisible = true;
                    TabGeneralSettingsVisible = true;
                    TabEmailTemplateVisible = true;
                    TabTemplatesVisible = true;
                    // Tenant id 0 is the global level. Selecting it switches SettingsProvider to
                    // SettingsLevel.Admin and hides the reset of menu order.
                    this._availableTenants.Add(new TenantVisual(0, "Admin"));
                    this.SettingsProvider = settingsProvider;
                }
                );
                await LoadTenants();
            }

            DispatcherHelper.InvokeUi(() => LoadingText = Localization.Admin_Loading_ServerSettings);
            await Task.Delay(250);

            // Server settings are fetched for every role, whichever branch ran above.
            var serverSettingsResult = await _hierarchyProvider.Setting_GetServerSettingsAsync();
            HierarchyProvider_GetServerSettingsCompleted(null, serverSettingsResult);
            // Visibility is recomputed here so the initial tab index is applied once everything is
            // loaded.
            DispatcherHelper.InvokeUi(() => UpdateGeneralButtonsVisibility());

            // Both flags are cleared last, after all stages have finished.
            DispatcherHelper.InvokeUi(() => LazyInitialize = false);
            DispatcherHelper.InvokeUi(() => this.Loading = false);
        }

        public List<CommandActionVisual> AllCommandActions
        {
            get
            {
                return this._allActions;
            }
            set
            {
                SetProperty(ref _allActions, value);
            }
        }

        private List<CommandActionVisual> _allActions;

        /// <summary>
        /// Marks an action that has not been stored yet. The create, reset and delete paths compare
        /// against this value.
        /// </summary>
        private int NEW_CUSTOM_ACTION_ID
        {
            get
            {
                return -1;
            }
        }

        CustomActionVisual _currentCustomAction;
        ObservableCollection<CustomActionVisual> _customActions;

        public void Dispose()
        {
            // Assigning null goes through the setter, which disposes the current provider.
            SettingsProvider = null;
        }

        private async Task LoadTenants()
        {
            // If the request fails or returns null, no tenants are added and nothing is selected,
            // with no message shown.
            HierarchyProviderResult<List<Tenant>> tenantsResult = await _hierarchyProvider.Admin_GetTenantsAsync();

            if (tenantsResult.IsSuccess && tenantsResult.Result != null)
            {
                Helper.CurrentDispatcher.Invoke(() =>
                {
                    // Tenants with Id 0 are skipped, because root admins already have the "Admin"
                    // entry with that id.
                    foreach (Tenant tenant in tenantsResult.Result.Where(t => t.Id != 0))
                    {
                        AvailableTenants.Add(new TenantVisual(tenant.Id, $"{tenant.Name} ({tenant.Id})"));
                    }

                    // Selecting the tenant that matches the current tenant id runs the
                    // SelectedTenant setter. That builds a new SettingsProvider, replacing the one
                    // from Loaded, and loads the menu actions.
                    this.SelectedTenant = AvailableTenants.FirstOrDefault(t => t.Id == _hierarchyProvider.GetCurrentTenantIdSync().Value);
                }
                );
            }
        }

        /// <summary>
        /// The Obsolete flag with error set to true makes any compile-time reference to this member
        /// an error. Calls made through IDataErrorInfo still compile and get null.
        /// </summary>
        [Obsolete("Not used in WPF!", true)]
        public string Error => null;

        /// <summary>
        /// Returns an empty string for every column, so no bound property ever reports a validation
        /// error.
        /// </summary>
        public string this[string columnName] => string.Empty;
    }
}
