/*
 * Edits a visibility setting stored as a string: "-1" hides the item, "0" shows it with group id
 * 0, and any other number names the group it is shown to. Value, SiteVisible and SelectedGroupID
 * are kept in step: SetValue rebuilds Value from the other two, and the Value setter splits it
 * back into them. The group list comes from a static cache shared by all instances. When the cache
 * is empty, a single loading placeholder is shown while the list is fetched on a background task
 * and then applied on the UI thread. While LazyInitialize is true only the placeholder is shown,
 * and turning it off starts the load.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using Serilog;
using PrincipalSearchOptions = Nornenia.API.PrincipalSearchOptions;
using UserType = cyroRel.API.Service.UserType;

namespace cyroRel.Forms.Controls.Settings;

/// <summary>
/// Interaction logic for VisibilityControl.xaml
/// </summary>
public partial class VisibilityControl : SettingUIBaseControl
{
    #region Fields

    private static readonly ILogger _log = Log.ForContext<VisibilityControl>();
    private bool _loaded;
    private bool _siteVisible;
    private string _value;
    /// <summary>
    /// Mirror of the LazyInitialize dependency property, kept current by its change callback and
    /// read by TryLoadGroupsUI.
    /// </summary>
    private bool _lazyInitialize;

    #endregion

    #region Constructors

    static VisibilityControl()
    {
        LazyInitializeProperty = DependencyProperty.Register(
            name: nameof(LazyInitialize),
            propertyType: typeof(bool),
            ownerType: typeof(VisibilityControl),
            typeMetadata: new FrameworkPropertyMetadata
            {
                DefaultValue = false,
                PropertyChangedCallback = OnLazyInitializeChanged,
                BindsTwoWayByDefault = false,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            }
        );

        SettingsNameProperty = DependencyProperty.Register(
            name: nameof(SettingsName),
            propertyType: typeof(SettingsName),
            ownerType: typeof(VisibilityControl)
        );

        LabelProperty = DependencyProperty.Register(
            name: nameof(Label),
            propertyType: typeof(string),
            ownerType: typeof(VisibilityControl)
        );

        // Two-way by default so a binding on SelectedGroupID receives the id chosen here; its
        // callback reloads or reselects the group list.
        SelectedGroupIDProperty = DependencyProperty.Register(
            name: nameof(SelectedGroupID),
            propertyType: typeof(int),
            ownerType: typeof(VisibilityControl),
            typeMetadata: new FrameworkPropertyMetadata
            {
                DefaultValue = 0,
                PropertyChangedCallback = OnSelectedGroupIDChanged,
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            }
        );

        // Shared entry with id 0 that LoadGroupsInternalAsync puts at the top of each successfully
        // loaded list.
        ChooseGroupVisual = GetFakeGroupVisual(0, Localization.UserOrGroupVisual_ChooseGroup);
    }

    public VisibilityControl()
    {
        InitializeComponent();
    }

    #endregion

    #region Methods

    private void me_Loaded(object sender, RoutedEventArgs e)
    {
        // Nothing is loaded at design time.
        if (sender is DependencyObject d && DesignerProperties.GetIsInDesignMode(d))
        {
            return;
        }

        // WPF raises Loaded again when the control re-enters a visual tree, so only the first one
        // loads groups.
        if (_loaded)
        {
            return;
        }

        TryLoadGroupsUI(SelectedGroupID);
        _loaded = true;
    }

    #endregion

    #region Properties

    public bool SiteVisible
    {
        get => _siteVisible;
        set
        {
            // Stored first so SetValue reads the new flag: false turns Value into "-1", and true
            // with SelectedGroupID 12 turns it into "12".
            _siteVisible = value;
            RaisePropertyChanged(nameof(SiteVisible));
            SetValue();
        }
    }

    public string Value
    {
        get => _value;
        set
        {
            // A null value becomes an empty string, which is neither "-1" nor "0"; it and any
            // non-numeric text are treated as group id 0.
            _value = value?.Trim() ?? string.Empty;
            RaisePropertyChanged(nameof(Value));

            //convert to unified value
            if (_value == "-1")
            {
                // Backing fields are written instead of SiteVisible, whose setter would call
                // SetValue and rewrite Value while it is being parsed; the SiteVisible change is
                // raised at the end instead.
                _siteVisible = false;
                SelectedGroupID = 0;
            }
            else if (_value == "0")
            {
                _siteVisible = true;
                SelectedGroupID = 0;
            }
            else
            {
                _siteVisible = true;
                // For example, "15" gives group 15, while "abc" falls back to 0.
                SelectedGroupID = Int32.TryParse(_value, out var groupId) ? groupId : 0;
            }

            //ensure fake group to set UI properly if GROUPID == EVERYONE or VALUE == "-1"
            if (SelectedGroupID == 0)
            {
                // In a loaded list this is ChooseGroupVisual, while loading it is the placeholder,
                // and it is null when Groups is not set.
                SelectedGroup = Groups?.FirstOrDefault();
            }
            //end ensure
            RaisePropertyChanged(nameof(SiteVisible));
        }
    }

    #endregion

    #region Services

    public static readonly DependencyProperty LazyInitializeProperty;

    public bool LazyInitialize
    {
        get => (bool)GetValue(LazyInitializeProperty);
        set => SetValue(LazyInitializeProperty, value);
    }

    private static void OnLazyInitializeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is VisibilityControl c)
        {
            c.OnLazyInitializeChanged(e);
        }
    }

    private void OnLazyInitializeChanged(DependencyPropertyChangedEventArgs e)
    {
        // Only switching to false triggers a load; switching to true leaves the current list as it
        // is.
        _lazyInitialize = (bool)e.NewValue;
        if (!_lazyInitialize) //just triger load
        {
            var lastIndex = SelectedGroupID;
            TryLoadGroupsUI(lastIndex);
        }
    }

    public static readonly DependencyProperty SettingsNameProperty;

    public SettingsName SettingsName
    {
        get => (SettingsName)GetValue(SettingsNameProperty);
        set => SetValue(SettingsNameProperty, value);
    }

    public static readonly DependencyProperty LabelProperty;

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public static readonly DependencyProperty SelectedGroupIDProperty;

    public int SelectedGroupID
    {
        get => (int)GetValue(SelectedGroupIDProperty);
        set => SetValue(SelectedGroupIDProperty, value);
    }

    private static void OnSelectedGroupIDChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is VisibilityControl c)
        {
            c.OnSelectedGroupIDChanged(e);
        }
    }

    private void OnSelectedGroupIDChanged(DependencyPropertyChangedEventArgs e)
    {
        var selectedGroupId = (int)e.NewValue;
        // The list is loaded or refreshed first so the lookup below runs against current groups;
        // an unknown id falls back to the first entry through the SelectedGroup setter.
        TryLoadGroupsUI(selectedGroupId);

        if (Groups != null && Groups.Count > 0)
        {
            var selectedGroup = Groups.FirstOrDefault(x => x.UserGroupDTO.Id == selectedGroupId);
            if (selectedGroup != null)
            {
                SelectedGroup = selectedGroup;
                return;
            }

            SelectedGroup = Groups.FirstOrDefault();
        }
    }

    private void TryLoadGroupsUI(int selectedGroupId)
    {
        // There are three paths: lazy mode shows only a placeholder, a cached list is applied at
        // once, and otherwise a placeholder is shown while a background load runs.
        if (_lazyInitialize) //selected group is not set yet 
        {
            LoadFakeGroupUI(selectedGroupId);
            return;
        }

        // A null from the cache means no list is available yet.
        var groups = GroupCache.Get();
        if (groups != null) //okay we have all required data
        {
            UpdateGroupsUI(groups, selectedGroupId);
            return;
        }

        LoadFakeGroupUI(selectedGroupId);
        // Not awaited: the placeholder stays until LoadGroupsAsync applies the result.
        Task.Run(LoadGroupsAsync);
    }

    /// <summary>
    /// Swaps in a new list and selects groupIdToSelect, falling back to the previously selected
    /// group's id. For example, with ids [0, 5, 7], a request for 9 and a previous selection of 7,
    /// group 7 is selected and SelectedGroupID becomes 7. If neither id exists, the selection
    /// becomes null and the requested id is kept.
    /// </summary>
    private void UpdateGroupsUI(ObservableCollection<UserOrGroupVisual> newGroups, int groupIdToSelect)
    {
        var oldSelecgroupIdToSelect = SelectedGroup;
        var oldSelectedGroupID = oldSelecgroupIdToSelect?.GroupId ?? SelectedGroupID;
        var groupToSelect = newGroups?.FirstOrDefault(a => a.GroupId == groupIdToSelect);
        // select group by id or the previously selected one if not found
        if (groupToSelect == null)
        {
            groupToSelect = newGroups?.FirstOrDefault(a => a.GroupId == oldSelectedGroupID);
            if (groupToSelect != null)
            {
                groupIdToSelect = oldSelectedGroupID;
            }
        }

        // Backing fields are written directly so the SelectedGroup setter's SetValue call cannot
        // rewrite Value during a list swap; notifications are raised by hand below.
        _groups = newGroups;
        _selectedGroup = groupToSelect;
        if (!ReferenceEquals(oldSelecgroupIdToSelect, groupToSelect))
        {
            RaisePropertyChanged(nameof(SelectedGroup));
        }

        // A different id re-enters OnSelectedGroupIDChanged, which calls this method again with
        // that same id, so the inner call finds the id already set and the recursion stops.
        if (SelectedGroupID != groupIdToSelect)
        {
            SelectedGroupID = groupIdToSelect;
        }

        RaisePropertyChanged(nameof(Groups));
    }

    private void LoadFakeGroupUI(int preloadGroupId)
    {
        // The placeholder carries the requested id so the selection and SelectedGroupID survive
        // until real groups arrive. For example, 42 shows the loading text followed by "(42)",
        // while 0 or a negative id gets id 0 and the plain text.
        var loadingGroup = preloadGroupId > 0
            ? GetFakeGroupVisual(preloadGroupId, $"{Localization.UserOrGroupVisual_LoadingGroups} ({preloadGroupId})")
            : GetFakeGroupVisual(0, Localization.UserOrGroupVisual_LoadingGroups);

        UpdateGroupsUI([loadingGroup], preloadGroupId);
    }

    private async Task LoadGroupsAsync()
    {
        var groups = await GroupCache.GetOrLoad(LoadGroupsInternalAsync);
        if (groups != null)
        {
            // This runs on a pool thread, and the update is handed to DispatcherHelper.InvokeUi
            // because the control's dependency properties belong to its dispatcher thread. It uses
            // the selection at completion time so a choice made while loading is kept; a null
            // result leaves the placeholder in place.
            DispatcherHelper.InvokeUi(() => { UpdateGroupsUI(groups, (SelectedGroup?.GroupId ?? SelectedGroupID)); });
        }
    }

    private static async Task<ObservableCollection<UserOrGroupVisual>> LoadGroupsInternalAsync()
    {
        var groupsSearchParameters = new PrincipalSearchOptions { IncludeGroups = true };
        var userGroups = await HierarchyProviderService.Instance.HierarchyProvider.UserGroup_ListAsync(groupsSearchParameters);
        // A failed call or null result returns null, and LoadGroupsAsync then applies nothing.
        if (userGroups.IsSuccess && userGroups.Result != null)
        {
            var data = userGroups.Result.Groups.Select(r => new UserOrGroupVisual(r, true)).ToObservableOrDefault();
            data.Insert(0, ChooseGroupVisual);
            userGroups.Result.Groups.Clear();
            return data;
        }

        return null;
    }

    private static UserOrGroupVisual GetFakeGroupVisual(int groupId, string name)
    {
        return new UserOrGroupVisual(new UserGroupDTO
        {
            Id = groupId,
            Type = UserType.Group,
            DisplayName = name
        });
    }

    private static readonly UserOrGroupVisual ChooseGroupVisual;

    // the cache is static so that all controls use the same cache as there is no point in loading the same thing multiple times across all of them
    private static ISimpleCache<ObservableCollection<UserOrGroupVisual>> GroupCache { get; } = new SimpleCache<ObservableCollection<UserOrGroupVisual>>(_log);

    public static void FlushCache()
    {
        // Only the shared cache is cleared; instances keep their current Groups until they load
        // again.
        GroupCache.Flush();
    }

    private ObservableCollection<UserOrGroupVisual> _groups;

    public ObservableCollection<UserOrGroupVisual> Groups
    {
        get => _groups;
        set
        {
            _groups = value;
            RaisePropertyChanged(nameof(Groups));
        }
    }

    private UserOrGroupVisual _selectedGroup;

    public UserOrGroupVisual SelectedGroup
    {
        get => _selectedGroup;
        set
        {
            // When a group with a different id is picked, that id is pushed to SelectedGroupID and
            // Value is rebuilt; a null selection leaves both unchanged.
            if (_selectedGroup != value)
            {
                _selectedGroup = value;
                //ensure that we are setting the correct group
                if (_selectedGroup != null && _selectedGroup.GroupId != SelectedGroupID)
                {
                    SelectedGroupID = _selectedGroup.UserGroupDTO.Id;
                    SetValue();
                }

                RaisePropertyChanged(nameof(SelectedGroup));
            }
        }
    }

    #endregion Services

    #region Methods

    /// <summary>
    /// Rebuilds the stored string from SiteVisible and SelectedGroupID, so visible with group 0
    /// gives "0". The inequality check keeps the Value setter, which re-parses and resets
    /// SelectedGroupID, from running when nothing changed.
    /// </summary>
    private void SetValue()
    {
        string newValue;
        if (SiteVisible)
        {
            newValue = SelectedGroupID.ToString();
        }
        else
        {
            newValue = "-1";
        }

        if (newValue != Value)
        {
            Value = newValue;
        }
    }

    #endregion
}
