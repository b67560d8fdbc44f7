/*
 * Edits a JSON-serialized index mapping for a settings page: a list of named index maps that each
 * hold a list of hierarchy IDs. The constructor fetches hierarchies from the hierarchy provider
 * and builds one HierarchyIdVisual row for each. Assigning Value parses the JSON into a working
 * copy and builds one IndexMapVisual row per map. Selecting a map ticks the hierarchies it lists.
 * Ticking, renaming, adding or deleting changes the working copy, and UpdateValue then
 * re-serializes it into Value. Value must be assigned before the add command runs, because until
 * then no working copy exists.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.Common.WPF;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Prism.Mvvm;
using Serilog;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Settings;

public partial class IndexMapControl : SettingUIBaseControl
{
    private static readonly ILogger _log = Log.ForContext<IndexMapControl>();

    public DelegateCommand Button_AddIndexMap { get; set; }
    public DelegateCommand Button_DeleteIndexMap { get; set; }
    public static readonly DependencyProperty SettingsNameProperty =
        DependencyProperty.Register(nameof(SettingsName), typeof(SettingsName), typeof(IndexMapControl));
    public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register(nameof(Label), typeof(string), typeof(IndexMapControl));

    public SettingsName SettingsName
    {
        get => (SettingsName)GetValue(SettingsNameProperty);
        set => SetValue(SettingsNameProperty, value);
    }

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    /// <summary>
    /// _loadedIndexMapping holds what the last Value parsed to, or null when Value was empty or
    /// could not be parsed; _currentIndexMapping is the copy that all edits change.
    /// </summary>
    private IndexMapping? _loadedIndexMapping;
    private IndexMapping? _currentIndexMapping;
    /// <summary>
    /// Holds the hierarchies offered as choices; it is filled only once, in the constructor.
    /// </summary>
    private readonly List<API.Service.HierarchyInfo> _allHierarchyInfos = [];

    public IndexMapControl()
    {
        InitializeComponent();

        Button_AddIndexMap = new
        (
            Button_AddIndexMap_Execute,
            Button_AddIndexMap_CanExecute
        );
        Button_DeleteIndexMap = new
        (
            Button_DeleteIndexMap_Execute,
            Button_DeleteIndexMap_CanExecute
        );

        _indexNames = [];
        _hierarchyIds = [];

        // The provider call is run synchronously, so the constructor blocks until the hierarchies
        // arrive; on failure or a null result the list stays empty and no hierarchy rows appear.
        API.HierarchyProviderResult<List<API.Service.HierarchyInfo>> hierarchyResult
            = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider
            .Admin_GetAllHierarchiesAsync());
        if (hierarchyResult.IsSuccess && hierarchyResult.Result != null)
        {
            // Filter for Files (1) or FacetedFiles (5) types
            _allHierarchyInfos = [.. hierarchyResult.Result
                .Where(h => h.hierarchyType == API.Service.HierarchyType.Standard
                         || h.hierarchyType == API.Service.HierarchyType.Share)];
        }

        foreach (var hi in _allHierarchyInfos)
        {
            HierarchyIds.Add(new HierarchyIdVisual(this, hi));
        }
    }

    /// <summary>
    /// Picks the first free name, comparing without case: "cyrorel", then "cyrorel1", "cyrorel2"
    /// and so on. If "cyrorel" and "CYROREL1" exist, the new map is named "cyrorel2".
    /// </summary>
    public void Button_AddIndexMap_Execute()
    {
        string prefix = "cyrorel";
        string newIndexName = prefix;
        int counter = 1;
        // Dereferences _currentIndexMapping without a check, so Value must have been set first;
        // every path through the Value setter leaves it non-null.
        while (_currentIndexMapping!.Mappings.Exists(m => String.Equals(m.IndexName, newIndexName, StringComparison.InvariantCultureIgnoreCase)))
        {
            newIndexName = $"{prefix}{counter}";
            counter++;
        }

        IndexMap newIndexMap = new()
        {
            IndexName = newIndexName,
            HierarchIds = [],
        };
        _currentIndexMapping.Mappings.Add(newIndexMap);
        IndexNames.Add(new IndexMapVisual(this, newIndexMap));

        // Selecting the new row runs the SelectedIndex setter, which unticks every hierarchy
        // because the new map's ID list is empty.
        SelectedIndex = IndexNames.LastOrDefault();

        UpdateValue();
    }

    public bool Button_AddIndexMap_CanExecute()
    {
        return true;
    }

    public void Button_DeleteIndexMap_Execute()
    {
        // Removes the map from the working copy and its row from the list, then selects the first
        // remaining row or null; a null selection disables this command through the SelectedIndex
        // setter.
        _currentIndexMapping!.Mappings.Remove(SelectedIndex!.IndexMap);
        IndexNames.Remove(SelectedIndex);
        SelectedIndex = IndexNames.FirstOrDefault();

        UpdateValue();
    }

    /// <summary>
    /// Deletion requires a selection because Execute uses SelectedIndex without a null check.
    /// </summary>
    public bool Button_DeleteIndexMap_CanExecute()
    {
        if (SelectedIndex != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private string _value = null!;
    public string Value
    {
        get => _value;
        set
        {
            // After loading the settings, only UpdateValue() can be used to fire "Value" changes.
            _value = value;

            RaisePropertyChanged(nameof(Value));

            // Clearing the rows and the selection also unticks every hierarchy, so the view
            // reflects only the newly assigned JSON.
            IndexNames.Clear();
            SelectedIndex = null;

            if (!String.IsNullOrEmpty(_value))
            {
                try
                {
                    _loadedIndexMapping = SerializationHelper.FromJSON<IndexMapping>(_value);
                    _currentIndexMapping = _loadedIndexMapping.Clone();
                }
                catch (Exception exc)
                {
                    _log.Error(exc, "Failed to deserialize the value={Value} to IndexMapping!", _value);
                    // After a parse failure, editing starts from an empty working copy, and the
                    // next UpdateValue replaces the text that could not be parsed.
                    _loadedIndexMapping = null;
                    _currentIndexMapping = new IndexMapping() { Mappings = [] };
                }
                if (_currentIndexMapping?.Mappings?.Count > 0)
                {
                    foreach (var m in _currentIndexMapping.Mappings)
                    {
                        IndexNames.Add(new IndexMapVisual(this, m));
                        // Only the first pass changes the selection; later passes assign the same
                        // row again, and SetProperty reports no change.
                        SelectedIndex = _indexNames.FirstOrDefault();
                    }
                }
            }
            else
            {
                _loadedIndexMapping = null;
                _currentIndexMapping = new IndexMapping() { Mappings = [] };
            }
        }
    }

    public void UpdateValue()
    {
        if (_loadedIndexMapping != _currentIndexMapping)
        {
            // Writes the backing field instead of using the Value setter, which would clear and
            // rebuild the rows and lose the selection; raising the change still lets bindings
            // carry the new JSON out.
            _value = SerializationHelper.ToJSON(_currentIndexMapping);
            RaisePropertyChanged(nameof(Value));
        }
    }

#pragma warning disable CS8600, CS8602, CS8604
    public void UpdateHierarchyIds()
    {
        // Gathers the IDs of every ticked hierarchy row and passes them to AddOrUpdate on the ID
        // list of the first map whose name matches the selected row, ignoring case.
        // HierarchyIdVisual calls this only while a map is selected, which the name lookup needs.
        _currentIndexMapping?.Mappings?
            .FirstOrDefault(m => String.Equals(m.IndexName, _selectedIndex.IndexName, StringComparison.InvariantCultureIgnoreCase))?
            .HierarchIds
            .AddOrUpdate(HierarchyIds
                .Where(hi => hi.IsSelected)
                .Select(h => h.HierarchyId)
                .ToList());
        UpdateValue();
    }
#pragma warning restore CS8600, CS8602, CS8604

    private ObservableCollection<IndexMapVisual> _indexNames;
    public ObservableCollection<IndexMapVisual> IndexNames
    {
        get => _indexNames;
        set => SetProperty(ref _indexNames, value);
    }

    private IndexMapVisual? _selectedIndex;
    public IndexMapVisual? SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (SetProperty(ref _selectedIndex, value))
            {
                // Unticks every row with fireUpdate false, so the working copy is not rewritten
                // while the display switches maps. Rows are then ticked for each ID the map lists,
                // and IDs with no matching hierarchy row are skipped.
                HierarchyIds.Foreach(h => h.UpdateIsSelected(false, false));

                if (_selectedIndex != null)
                {
                    _currentIndexMapping?.Mappings?
                    .FirstOrDefault(m => String.Equals(m.IndexName, _selectedIndex.IndexName, StringComparison.InvariantCultureIgnoreCase))?
                    .HierarchIds?
                    .ForEach(hi => HierarchyIds.FirstOrDefault(h => h.HierarchyId == hi)?
                        .UpdateIsSelected(true, false));
                }
                // Keeps the Delete button's enabled state in step with whether a row is selected.
                Button_DeleteIndexMap.RaiseCanExecuteChanged();
            }
        }
    }

    private ObservableCollection<HierarchyIdVisual> _hierarchyIds;
    public ObservableCollection<HierarchyIdVisual> HierarchyIds
    {
        get => _hierarchyIds;
        set => SetProperty(ref _hierarchyIds, value);
    }
}

public class IndexMapVisual(IndexMapControl control, IndexMap indexMap) : BindableBase
{
    private readonly IndexMapControl _control = control;
    private string _indexName = indexMap.IndexName;
    public string IndexName
    {
        get => _indexName;
        set
        {
            // A rename is copied into the IndexMap shared with the working copy and serialized at
            // once.
            if (SetProperty(ref _indexName, value))
            {
                IndexMap.IndexName = value;
                _control.UpdateValue();
            }
        }
    }
    public IndexMap IndexMap { get; } = indexMap;
}

public class HierarchyIdVisual(IndexMapControl control, API.Service.HierarchyInfo hierarchyInfo) : BindableBase
{
    private readonly API.Service.HierarchyInfo _hierarchyInfo = hierarchyInfo;
    private readonly IndexMapControl _control = control;
    private bool _isSelected = false;

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // Ticks made while no map is selected are not stored and do not reach the mapping.
            if (_control.SelectedIndex != null)
                UpdateIsSelected(value, true);
        }
    }

    /// <summary>
    /// With fireUpdate true, which the IsSelected setter uses, the change is written into the
    /// selected map. With false, which SelectedIndex uses, only the display is refreshed.
    /// </summary>
    public void UpdateIsSelected(bool newValue, bool fireUpdate)
    {
        _isSelected = newValue;
        RaisePropertyChanged(nameof(IsSelected));
        if (fireUpdate) _control.UpdateHierarchyIds();
    }

    public int HierarchyId { get => _hierarchyInfo.hierarchyID; }

    /// <summary>
    /// Shows the hierarchy name followed by its ID and tenant in parentheses.
    /// </summary>
    public string HierarchyIdDisplay => $"{_hierarchyInfo.hierarchyName} (ID:{_hierarchyInfo.hierarchyID}, Tenant:{_hierarchyInfo.tenantId})";
}
