/*
 * Drives a window for choosing and editing element formats for a site, hierarchy and element type.
 * When the view becomes visible it loads lookup repositories and first-level sites, applies any
 * preselection and lists the formats of the chosen type. Picking a format loads it in full,
 * localizes its field captions for the selected culture and fills the element-field,
 * document-field and plugin grids. Edits set HasChanged, which locks the dropdowns and enables
 * Apply and OK. Save runs on a worker task and writes security rules, format-level settings,
 * localization values and the modified or copied format in that order. Most loading runs in
 * Task.Run, with collection and selection updates sent to the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Forms.Controls.Security;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using Serilog.Core;

namespace cyroRel.Forms.Controls.FieldSelection;

public partial class FieldSelectionViewModel : ViewModelBase, IDataErrorInfo, IFieldSelectionViewModel_Folder, IFieldSelectionViewModel_Common, IFieldSelectionViewModel_Document, ISecurityViewModel
{
    /// <summary>
    /// One logger shared by every instance; its entries carry this class as source context and are
    /// used by the save and plugin error paths.
    /// </summary>
    static readonly ILogger _log = Log.ForContext<FieldSelectionViewModel>();

    #region Fields

    /// <summary>
    /// This is the active Element that was highjacked when FieldSelection is opened from a Element context menu.
    /// In that case this element will be selected at the site-tree start.
    /// </summary>
    readonly HierarchyElement _activeElement;

    // i hate vm without logic. so + mixing here with specific controls
    List<LookupRepositoryVisual>                                                   _lookupRepositories;

    /// <summary>
    /// Backing field for the format chosen in the dropdown. LoadElementFormat reads its FormatId
    /// inside a worker task when that task runs, not when it is queued.
    /// </summary>
    private ElementFormatInfoVisual                                                _selectedElementFormatInfo;
    
    /// <summary>
    /// Maps localization ids to field enum names. GetLocCaption searches it by a field's ToString()
    /// name and uses the matching key as the id to look up in a localization list.
    /// </summary>
    Dictionary<int, string>                                                        _systemDefaultElementformat;
    bool                                                                           _renameActive;
    bool                                                                           _copyActive;
    /// <summary>
    /// _isValid is true only when every field row is valid and _renameCopyIsValid is true (see
    /// RefreshIsValid). _renameCopyIsValid is rewritten by the IDataErrorInfo indexer on every
    /// query.
    /// </summary>
    bool                                                                           _isValid;
    bool                                                                           _renameCopyIsValid;
    /// <summary>
    /// Either flag enables Apply and OK even while HasChanged is false, so security-only or
    /// settings-only edits can be saved without touching the format itself.
    /// </summary>
    bool                                                                           _settingsIsDirty, _securityIsDirty; //to track context settings AND security

    /// <summary>
    /// While true, the SelectedSite and SelectedElementType setters skip LoadElementFormats. This
    /// lets the startup sequence set both and then load the formats once at the end.
    /// </summary>
    private bool firstInitialize = true;
    /// <summary>
    /// TryInitializeSecurityControl builds the security control only on its first call; every later
    /// call hides it and drops its view model.
    /// </summary>
    private bool firstInitializeSecurityRules = true;

    /// <summary>
    /// Preselection targets used once at startup. A nonzero site id selects the site with matching
    /// site and hierarchy ids, an element type other than Any selects that type, and the format id
    /// is passed as trySelectId to the first LoadElementFormats.
    /// </summary>
    private readonly int _preSelectFormatId;
    private readonly int _preSelectSiteId;
    private readonly int _preSelectHierarchyId;
    private readonly ElementType _preSelectElementType;
    #endregion

    // using this just to be able to pop up windows like SecurityEditWindow etc.. and use them as owner for MessageBoxHelperWPF
    FieldSelectionWindow _window;
    /// <summary>
    /// Localization lists filled by LoadCaptions: _currentLocDefault from area "EF-0",
    /// _currentLocFormat from the selected format's own "EF-" + id area. Each stays null when its
    /// fetch fails or is skipped.
    /// </summary>
    List<LocalizationValue> _currentLocDefault;
    List<LocalizationValue> _currentLocFormat;

    /// <summary>
    /// Setting names handed to every SettingsProvider created in the SelectedElementFormatInfo
    /// setter.
    /// </summary>
    private readonly SettingsName[] _settingsNames;

    #region INotifyPropertyChanged Properties

    /// <summary>
    /// Starts true, so the view shows a busy state from construction until the first format has
    /// been loaded and SetLoading(false) runs.
    /// </summary>
    private bool _loading = true;
    public bool Loading
    {
        get { return _loading; }
        set { SetProperty(ref _loading, value); }
    }

    private SettingsProvider _settingsProvider;
    public SettingsProvider SettingsProvider
    {
        get { return _settingsProvider; }
        // If the provider is cleared while tab index 3 is selected, the selection falls back to
        // tab 0.
        set
        {
            var previousProvider = _settingsProvider;
            if (SetProperty(ref _settingsProvider, value))
            {
                if (value == null && SelectedTabIndex == 3)
                {
                    SelectedTabIndex = 0;
                }
            }

            // The replaced provider is disposed whenever the reference changes, including when it
            // is set to null. Callers must not keep using a provider after assigning another one;
            // Dispose() relies on this by assigning null.
            if (previousProvider != value)
            {
                previousProvider?.Dispose();
            }
        }
    }

    private bool _dropDownsEnabled = true;
    public bool DropDownsEnabled
    {
        get { return _dropDownsEnabled; }
        set { SetProperty(ref _dropDownsEnabled, value); }
    }

    private bool _hasChanged;
    public bool HasChanged
    { 
        get { return _hasChanged; } 
        // Only a true value has side effects: the preselected-element label is hidden and the
        // dropdowns are locked until the next SetLoading(false). For the default format (Id 0),
        // which Apply and OK accept only in copy mode, copy mode starts automatically with the
        // caption plus " - " and the localized copy suffix. Setting false just stores the value.
        set 
        {
            SetProperty(ref _hasChanged, value);
            if (_hasChanged)
            {
                if (PreselectedElementTextVisibility == Visibility.Visible)
                {
                    PreselectedElementTextVisibility = Visibility.Collapsed;
                }
                DropDownsEnabled = false;
                if (SelectedElementFormat.Id == 0 && !CopyActive)
                {
                    CopyActive = true;
                    RenameCopyElementFormatInfoText = SelectedElementFormat.Caption + " - " + Localization.FieldSelection_Copy;
                }
                RefreshAll();
            }
        }
    }

    /// <summary>
    /// Set together with HasChanged when a document-field row changes visibility. A non-copy save
    /// with this flag first asks whether the format's layouts may be deleted.
    /// </summary>
    public bool HasChangedDocumentField { get; set; }

    /// <summary>
    /// When true, changing SelectedCulture offers to save the captions under the previous culture.
    /// LoadCaptions resets it to false.
    /// </summary>
    private bool _captionIsDirty = false;
    public bool CaptionIsDirty
    {
        get { return _captionIsDirty; }
        set { SetProperty(ref _captionIsDirty, value); }
    }

    /// <summary>
    /// Entering or leaving rename mode changes several computed visibilities and command states, so
    /// RefreshAll runs on every real change. SaveAsync clears _renameActive through the field,
    /// which skips this refresh.
    /// </summary>
    public bool RenameActive
    {
        get { return _renameActive; }
        set
        {
            if (SetProperty(ref _renameActive, value))
            {
                RefreshAll();
            }
        }
    }

    /// <summary>
    /// Same refresh as RenameActive. Copy mode is left through this property after a save, so that
    /// path does refresh.
    /// </summary>
    public bool CopyActive
    {
        get { return _copyActive; }
        set
        {
            if (SetProperty(ref _copyActive, value))
            {
                RefreshAll();
            }
        }
    }

    /// <summary>
    /// Written only by RefreshIsValid. A change refreshes the buttons, because OK and Apply both
    /// require IsValid.
    /// </summary>
    public bool IsValid
    {
        get { return _isValid; }
        set
        {
            if (value != _isValid)
            {
                _isValid = value;
                RefreshAll();
            }
        }
    }

    /// <summary>
    /// Write-only; the indexer sets it each time the rename/copy text is validated. The change
    /// guard ends the cycle in which RefreshAll re-notifies the text, the binding queries the
    /// indexer again, and the indexer writes this property again.
    /// </summary>
    public bool RenameCopyIsValid
    {
        set
        {
            if (_renameCopyIsValid != value)
            {
                _renameCopyIsValid = value;
                RefreshIsValid();
            }
        }
    }

    private ObservableCollection<FirstLevelItemVisual> _hierarchySites;
    public ObservableCollection<FirstLevelItemVisual> HierarchySites
    {
        get { return _hierarchySites; }
        set { SetProperty(ref _hierarchySites, value); }
    }

    private FirstLevelItemVisual _selectedSite;
    /// <summary>
    /// After startup, picking a site reloads the format list and, because siteChanged is true, also
    /// recounts the formats of every element type. During startup the load is deferred to the end
    /// of IsVisibleChangedCommand_Execute.
    /// </summary>
    public FirstLevelItemVisual SelectedSite
    {
        get { return _selectedSite; }
        set
        {
            SetProperty(ref _selectedSite, value);
            if (!firstInitialize)
            {
                LoadElementFormats(siteChanged: true);
            }
        }
    }

    /// <summary>
    /// The active element's WebDav name, or an empty string when there is no active element or the
    /// name is empty.
    /// </summary>
    public string PreselectedElementText => _activeElement is not null && !string.IsNullOrEmpty(_activeElement.WebDavName) ? _activeElement.WebDavName : "";

    private Visibility _preselectedElementTextVisibility = Visibility.Visible;
    public Visibility PreselectedElementTextVisibility
    {
        get => _preselectedElementTextVisibility;
        set => SetProperty(ref _preselectedElementTextVisibility, value);
    }

    private ObservableCollection<ElementTypeVisual> _elementTypes;
    public ObservableCollection<ElementTypeVisual> ElementTypes
    {
        get { return _elementTypes; }
        set { SetProperty(ref _elementTypes, value); }
    }

    private ElementTypeVisual _selectedElementType;
    /// <summary>
    /// After startup, a new element type reloads only its own format list; the other types keep
    /// their counts because siteChanged stays false.
    /// </summary>
    public ElementTypeVisual SelectedElementType
    {
        get { return _selectedElementType; }
        set
        {
            SetProperty(ref _selectedElementType, value);
            if (!firstInitialize)
            {
                LoadElementFormats();
            }
        }
    }
       

    private ObservableCollection<ElementFormatInfoVisual> _elementFormats;
    public ObservableCollection<ElementFormatInfoVisual> ElementFormats
    {
        get { return _elementFormats; }
        set { SetProperty(ref _elementFormats, value); }
    }

    public DelegateCommand Button_Reset { get; }

    public DelegateCommand Button_OK { get; }

    public DelegateCommand Button_Cancel { get; }

    public DelegateCommand Button_Apply { get; }

    public ElementFormatInfoVisual SelectedElementFormatInfo
    {
        get
        {
            return _selectedElementFormatInfo;
        }
        set
        {
            // Runs only when SetProperty reports a change. A non-null selection first starts the
            // asynchronous LoadElementFormat, and then the format-level SettingsProvider is
            // rebuilt for the new selection.
            if (SetProperty(ref _selectedElementFormatInfo, value))
            {
                if (_selectedElementFormatInfo != null)
                {
                    LoadElementFormat();
                }
                if (_selectedElementFormatInfo is null || _selectedElementFormatInfo.ElementFormatInfo.FormatId == 0) //reset => don't want to reload counters (same culture same settings)
                {
                    _settingsIsDirty = false;
                    if (SettingsProvider is not null)
                    {
                        // The handler is detached before the provider is cleared, because the
                        // SettingsProvider setter disposes the old instance.
                        SettingsProvider.IsDirtyChanged -= SettingsProvider_IsDirtyChanged;
                        SettingsProvider = null;
                    }
                }
                else
                {
                    // Reset so that dirty settings of the previous format do not keep Apply and OK
                    // enabled.
                    _settingsIsDirty = false;
                    var itemUri = new ItemURI(SelectedSite.Item.ItemURI);
                    // The provider is keyed by the site's hierarchy id, the site's first primary
                    // key converted to int, and the format id. Convert.ToInt32 throws if that key
                    // is not a number.
                    SettingsProvider = new SettingsProvider(_hierarchyProvider, SettingsLevel.Format, _settingsNames, itemUri.HierarchyID, Convert.ToInt32(itemUri.FirstPrimaryKeyAsString), _selectedElementFormatInfo.ElementFormatInfo.FormatId);
                    SettingsProvider.IsDirtyChanged += SettingsProvider_IsDirtyChanged;
                }
            }
        }
    }

    private void SettingsProvider_IsDirtyChanged(object sender, bool isDirty)
    {
        // Only a flip of the dirty state reaches the buttons. Dirty settings lock the dropdowns,
        // and they stay locked even if the settings become clean again, until SetLoading(false)
        // enables them.
        if (isDirty != _settingsIsDirty)
        {
            _settingsIsDirty = isDirty;// set to false if save is clicked. if new settings selected its set to false anyway
            Button_Apply.RaiseCanExecuteChanged();
            Button_OK.RaiseCanExecuteChanged();
            DropDownsEnabled = false;
        }
    }

    /// <summary>
    /// The format dropdown shows only while neither rename nor copy mode is active; in those modes
    /// the name text box takes its place.
    /// </summary>
    public Visibility ElementFormatInfoDropDownVisible
    {
        get
        {
            if (!CopyActive && !RenameActive)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }
    }

    private string _renameCopyElementFormatInfoText;
    public string RenameCopyElementFormatInfoText
    {
        get 
        {
            // Returning an empty string here keeps the getter from dereferencing a null format.
            if (SelectedElementFormat is null) return ""; //splashscreen first loads VM and uses the clipboard (before it has a selectedElementformat)
            // In rename mode with nothing typed yet, the current caption is shown so the user
            // edits from it. Otherwise the stored text is returned: Button_Copy_Execute and
            // HasChanged prefill it in copy mode, and SaveAsync clears it to null after use.
            if (RenameActive && _renameCopyElementFormatInfoText is null)
            {
                return SelectedElementFormat.Caption;
            }
            if (CopyActive)
            {
                return _renameCopyElementFormatInfoText;
            }
            return _renameCopyElementFormatInfoText;
        }
        set { SetProperty(ref _renameCopyElementFormatInfoText, value); }
    }

    /// <summary>
    /// Hidden rather than Collapsed, so the text box keeps its layout space when no mode is active.
    /// </summary>
    public Visibility ElementNameTextBoxVisible
    {
        get
        {
            if (!RenameActive && !CopyActive)
                return Visibility.Hidden;
            return Visibility.Visible;
        }
    }

    public DelegateCommand Button_Delete { get; }


    /// <summary>
    /// Delete shows only for a stored format (Id not 0) that is not being copied.
    /// </summary>
    public Visibility Button_DeleteVisibility
    {
        get
        {
            if (SelectedElementFormat == null || SelectedElementFormat.Id == 0 || CopyActive)
                return Visibility.Hidden;
            return Visibility.Visible;
        }
    }

    public DelegateCommand Button_Rename { get; }


    public DelegateCommand Button_Copy { get; }

    /// <summary>
    /// Rename and copy show only when a format is loaded and neither mode is active yet.
    /// </summary>
    public Visibility Button_RenameCopyVisibility
    {
        get
        {
            if (SelectedElementFormat == null)
                return Visibility.Hidden;
            if (!CopyActive && !RenameActive)
                return Visibility.Visible;
            return Visibility.Hidden;
        }
    }

    private ObservableCollection<PluginInfoVisual> _pluginsCollection;
    public ObservableCollection<PluginInfoVisual> PluginsCollection
    {
        get { return _pluginsCollection; }
        set { SetProperty(ref _pluginsCollection, value); }
    }     

    /// <summary>
    /// Adapter for a grid's multi-selection binding. The getter wraps the single selection in a
    /// one-element array, or returns null when nothing is selected.
    /// </summary>
    public object[] SelectedElementFieldViewSettingItems
    {
        get
        {
            if (SelectedElementFieldViewSetting is not null)
            {
                return new object[] { SelectedElementFieldViewSetting };
            }
            return null;
        }
        // Only the first item is used. An item of another type becomes null through the as-cast.
        set
        {
            if (value is null || value.Length == 0)
            {
                SelectedElementFieldViewSetting = null;
                return;
            }
            SelectedElementFieldViewSetting = value[0] as ElementFieldViewSettingsVisual;
        }
    }


    private ElementFieldViewSettingsVisual _selectedElementFieldViewSetting;
    public ElementFieldViewSettingsVisual SelectedElementFieldViewSetting
    {
        get { return _selectedElementFieldViewSetting; }
        // Besides storing the value, the setter re-notifies the array view of the selection and
        // refreshes the folder helper's modify buttons, which depend on having a row selected.
        set
        {
            SetProperty(ref _selectedElementFieldViewSetting, value);
            Notify(nameof(SelectedElementFieldViewSettingItems));
            FieldSelectionViewModel_FolderHelper.FieldViewSettingsButtonsViewModel.RaiseCanExecuteChangedForModifying();
        }
    }

    /// <summary>
    /// Marked obsolete as an error, so any code that reads it fails to compile; validation messages
    /// come from the indexer below.
    /// </summary>
    [Obsolete("Not used in WPF!", error: true)]
    public string Error => null;


    /// <summary>
    /// Only the rename/copy text is validated, and only while one of the modes is active. For any
    /// other column the result is empty.
    /// </summary>
    public string this[string columnName]
    {
        get
        {
            string result = string.Empty;
            if (columnName == nameof(RenameCopyElementFormatInfoText))
            {
                if (CopyActive || RenameActive)
                {
                    if (string.IsNullOrWhiteSpace(RenameCopyElementFormatInfoText))
                    {
                        result = Localization.ValidationError_FieldEmpty;
                    }
                    // Runs after the empty check, so its message replaces the empty-field message
                    // when both apply.
                    if (ExistsElementFormatWithSameName())
                    {
                        result = Localization.FieldSelection_Error_ElementFormatWithSameName;
                    }
                }
            }
            // Every query, for any column, writes this flag; a query for another column sets it to
            // true.
            RenameCopyIsValid = result == string.Empty;
            return result;
        }
    }

    /// <summary>
    /// Exact, case-sensitive comparison of each list entry's Name with the typed text; for example
    /// "Invoices" and "invoices" are not a duplicate. An empty or null list never reports a
    /// duplicate.
    /// </summary>
    private bool ExistsElementFormatWithSameName()
    {
        return ElementFormats is not null && ElementFormats.Count > 0 &&
               ElementFormats.FirstOrDefault(x => x.Name == RenameCopyElementFormatInfoText) is not null;
    }

    /// <summary>
    /// Mirrors SelectedElementFieldViewSetting for the document grid, refreshing the document
    /// helper's modify buttons.
    /// </summary>
    public DocumentFieldViewSettingsVisual SelectedDocumentFieldViewSetting
    {
        get { return _selectedDocumentFieldViewSetting; }
        set
        {
            SetProperty(ref _selectedDocumentFieldViewSetting, value);
            Notify(nameof(SelectedDocumentFieldViewSettingItems));
            FieldSelectionViewModel_DocumentHelper.FieldViewSettingsButtonsViewModel.RaiseCanExecuteChangedForModifying();
        }
    }

    public object[] SelectedDocumentFieldViewSettingItems
    {
        get
        {
            if (SelectedDocumentFieldViewSetting is not null)
            {
                return new object[] { SelectedDocumentFieldViewSetting };
            }
            return null;
        }
        set
        {
            if (value is null || value.Length == 0)
            {
                SelectedDocumentFieldViewSetting = null;
                return;
            }
            SelectedDocumentFieldViewSetting = value[0] as DocumentFieldViewSettingsVisual;
        }
    }

    /// <summary>
    /// Every plugin command depends on the selection, so all four re-query their CanExecute state.
    /// </summary>
    public PluginInfoVisual SelectedPlugin
    {
        get { return _selectedPlugin; }
        set
        {
            SetProperty(ref _selectedPlugin, value);
            Notify(nameof(SelectedPluginItems));
            Button_Up_Plugin.RaiseCanExecuteChanged();
            Button_Down_Plugin.RaiseCanExecuteChanged();
            Button_Delete_Plugin.RaiseCanExecuteChanged();
            Button_Properties_Plugin.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Same single-selection adapter as SelectedElementFieldViewSettingItems, for the plugin grid.
    /// </summary>
    public object[] SelectedPluginItems
    {
        get
        {
            if (SelectedPlugin is not null)
            {
                return new object[] { SelectedPlugin };
            }
            return null;
        }
        set
        {
            if (value is null || value.Length == 0)
            {
                SelectedPlugin = null;
                return;
            }
            SelectedPlugin = value[0] as PluginInfoVisual;
        }
    }

    private ObservableCollection<ElementFieldViewSettingsVisual> _elementFieldViewSettingsCollection;
    public ObservableCollection<ElementFieldViewSettingsVisual> ElementFieldViewSettingsCollection
    {
        get { return _elementFieldViewSettingsCollection; }
        set { SetProperty(ref _elementFieldViewSettingsCollection, value); }
    }

    private ObservableCollection<DocumentFieldViewSettingsVisual> _documentFieldViewSettingsCollection;
    public ObservableCollection<DocumentFieldViewSettingsVisual> DocumentFieldViewSettingsCollection
    {
        get { return _documentFieldViewSettingsCollection; }
        set { SetProperty(ref _documentFieldViewSettingsCollection, value); }
    }

    /// <summary>
    /// Entries for adding plugins, matched to plugins by Header equal to the plugin name. An entry
    /// is disabled while that plugin is in PluginsCollection, so each plugin can be added only
    /// once.
    /// </summary>
    private ObservableCollection<PluginContextMenuItem> _pluginContextMenus;
    public ObservableCollection<PluginContextMenuItem> PluginContextMenus
    {
        get { return _pluginContextMenus; }
        set { SetProperty(ref _pluginContextMenus, value); }
    }

    private ObservableCollection<string> _pluginNames;
    public ObservableCollection<string> PluginNames
    {
        get { return _pluginNames; }
        set { SetProperty(ref _pluginNames, value); }
    }


    #endregion INotifyPropertyChanged Properties


    /// <summary>
    /// Command helpers for the folder and document grids; the selection setters above call their
    /// buttons' RaiseCanExecuteChangedForModifying.
    /// </summary>
    public FieldSelectionViewModel_FolderCommandsHelper FieldSelectionViewModel_FolderHelper { get; }
    public FieldSelectionViewModel_DocumentCommandsHelper FieldSelectionViewModel_DocumentHelper { get; }
    /// <summary>
    /// Exposes the helpers' button view models directly for binding.
    /// </summary>
    public FieldViewSettingsButtonsViewModel FolderFieldViewSettingsButtonsViewModel => FieldSelectionViewModel_FolderHelper.FieldViewSettingsButtonsViewModel;
    public FieldViewSettingsButtonsViewModel DocumentFieldViewSettingsButtonsViewModel => FieldSelectionViewModel_DocumentHelper.FieldViewSettingsButtonsViewModel;


    private DocumentFieldViewSettingsVisual _selectedDocumentFieldViewSetting;
    private PluginInfoVisual _selectedPlugin;

    /// <summary>
    /// Set by the view. They are always invoked through the dispatcher because saves and loads call
    /// them from worker tasks.
    /// </summary>
    public Action CloseWindow { get; set; }
    public Action CloseWindowOK { get; set; }
    public ICommand IsVisibleChangedCommand { get; private set; }

    /// <summary>
    /// Shows the security control only for a stored format (Id &gt; 0) opened from an element, and
    /// enables rule editing only when the user may grant write on that element.
    /// </summary>
    public async Task TryInitializeSecurityControl()
    {
        // Every call after the first takes the else branch, so the control is hidden again as soon
        // as another format is loaded.
        if (firstInitializeSecurityRules)
        {
            // When the condition fails on the first call nothing changes, and
            // IsSecurityControlVisible keeps its initial true.
            if (SelectedElementFormat != null && _activeElement != null && SelectedElementFormat.Id > 0)
            {
                IsSecurityControlVisible = true;
                // The right is checked on the active element's URI, not on the selected site.
                var  tRetVal = await _hierarchyProvider.Security_IsAllowedAsync(_activeElement.ItemUri, FolderRights.GrantWriteOnFolder);
                if (tRetVal.IsSuccess && tRetVal.Result)
                {
                    IsSecurityRulesEnabled = true;
                    SecurityControlViewModel = new SecurityControlViewModel(this, _activeElement.ItemUri, WindowType.Element, SelectedElementFormat.Clone(), _activeElement, isFormat: true, elementFormatId: SelectedElementFormat.Id);
                    await SecurityControlViewModel.LoadSecurityRules();
                    // Advanced mode is set after the rules are loaded.
                    SecurityControlViewModel.SetMode(advanced: true); // only edit advanced rights, normal rights arent on DB
                }
                else
                {
                    IsSecurityRulesEnabled = false;
                }
            }
        }
        else
        {
            IsSecurityControlVisible = false;
            SecurityControlViewModel = null;
            _securityIsDirty = false;
        }
        // Cleared in both branches, so only the very first format load can build the control.
        firstInitializeSecurityRules = false;
    }
    /// <summary>
    /// Assigning null makes the SettingsProvider setter dispose the current provider.
    /// </summary>
    public void Dispose()
    {
        SettingsProvider = null;
    }

    public void IsVisibleChangedCommand_Execute(object p)
    {
        // Runs on every transition to Visible. Leaving visibility does nothing.
        if ((Visibility)p == Visibility.Visible)
        {
            // The whole startup sequence runs on a worker thread; the site collection is filled
            // through the dispatcher.
            Task.Run(async () =>
                     {
                         HierarchyProviderResult<List<KeyValuePair<int, string>>> tRetValLoadLookUps = await _hierarchyProvider.ElementFormat_GetLookupRepositoriesAsync();
                         if (tRetValLoadLookUps.IsFailure)
                         {
                             MessageBoxShowFailureUI(Localization.FieldSelection_Error_RetrieveLookups);
                             Helper.CurrentDispatcher.Invoke(() => CloseWindow());
                         }
                         // Lookup repositories are collected before any format is loaded, because
                         // every field row visual receives this list.
                         if (tRetValLoadLookUps.Result is not null && tRetValLoadLookUps.Result.Count > 0)
                         {
                             foreach (KeyValuePair<int, string> lookUp in tRetValLoadLookUps.Result)
                             {
                                 _lookupRepositories.Add(new LookupRepositoryVisual(lookUp.Key, lookUp.Value));
                             }
                         }

                         // Global sites and personal sites are requested one after the other.
                         HierarchyProviderResult<List<TreeItem>> globalSitesTask = await _hierarchyProvider.TreeItem_GetFirstLevelChildsWithLinksAsync(HierarchySiteType.GlobalSites);
                         HierarchyProviderResult<List<TreeItem>> mySitesTask =await _hierarchyProvider.TreeItem_GetFirstLevelChildsWithLinksAsync(HierarchySiteType.MySites);

                         // A failure of either request, or a null result, shows an error and
                         // closes the window.
                         if (globalSitesTask.IsFailure || mySitesTask.IsFailure || globalSitesTask.Result is null || mySitesTask.Result is null)
                         {
                             MessageBoxShowFailureUI(Localization.FieldSelection_Error_RetrieveRootFolders);
                             Helper.CurrentDispatcher.Invoke(() => CloseWindow());
                         }

                         // Global sites are added before personal sites, so the First() fallbacks
                         // below pick the first global site when one exists.
                         Helper.CurrentDispatcher.Invoke(()
                                                             =>
                                                         {
                                                             foreach (TreeItem r in globalSitesTask.Result)
                                                             {
                                                                 HierarchySites.Add(new FirstLevelItemVisual(r, HierarchySiteType.GlobalSites));
                                                             }
                                                             foreach (TreeItem r in mySitesTask.Result)
                                                             {
                                                                 HierarchySites.Add(new FirstLevelItemVisual(r, HierarchySiteType.MySites));
                                                             }
                                                         });

                         // Site choice: with an active element, a nonzero preselected site id is
                         // matched by site and hierarchy id, otherwise the active element's own
                         // site and hierarchy are used; on no match, or if parsing an ItemURI
                         // throws, the first site is taken. Without an active element the first
                         // site is always taken, even when a preselected site id is set.
                         if (HierarchySites.Count > 0)
                         {
                             if (_activeElement is not null)
                             {
                                 try
                                 {
                                     FirstLevelItemVisual found = null;

                                     // Both ids must match, because the same site id can appear
                                     // under more than one hierarchy.
                                     if (_preSelectSiteId != 0)
                                     {
                                         found = HierarchySites.FirstOrDefault(x => x.Item.SiteId == _preSelectSiteId && new ItemURI(x.Item.ItemURI).HierarchyID == _preSelectHierarchyId);
                                     }
                                     else
                                     {
                                         found = HierarchySites.FirstOrDefault(x => x.Item.SiteId == _activeElement.SiteId && new ItemURI(x.Item.ItemURI).HierarchyID == new ItemURI(_activeElement.ItemUri).HierarchyID);
                                     }

                                     if (found is not null)
                                     {
                                         SelectedSite = found;
                                     }
                                     else
                                     {
                                         SelectedSite = HierarchySites.First();
                                     }
                                 }
                                 catch (Exception)
                                 {
                                     SelectedSite = HierarchySites.First();
                                 }
                             }
                             else
                             {
                                 SelectedSite = HierarchySites.First();
                             }
                         }
                         else
                         {
                             MessageBoxShowFailureUI(Localization.FieldSelection_Error_NoSitesFound);
                             Helper.CurrentDispatcher.Invoke(() => CloseWindow());
                         }

                         // SelectedSite setter loads ElementFormats -> needed at pre-selection stage
                         #region PreSelection

                         if (_preSelectElementType != ElementType.Any)
                         {
                             // Uses the preselected element type when it is listed, otherwise the
                             // first type; Any always means the first type.
                             var ev = ElementTypes.FirstOrDefault(x => x.Type == _preSelectElementType);
                             if (ev is not null)
                             {
                                 SelectedElementType = ev;
                             }
                             else
                                 SelectedElementType = ElementTypes.First();

                         }
                         else
                             SelectedElementType = ElementTypes.First();

                         // Both setters above ran while the flag was still true, so neither
                         // started a load.
                         firstInitialize = false;// now tell the SelectedElementType setter, that first init is done -> this prevents a second load of ElementFormats

                         // The single startup load: it tries to select the preselected format id
                         // and, with siteChanged, counts the formats of every element type.
                         LoadElementFormats(trySelectId: _preSelectFormatId, siteChanged: true);
                         #endregion
                     });

        }
    }

    /// <summary>
    /// Blocks until the dispatcher has run the update, so it can be called from a worker or the UI
    /// thread. This is the only place that enables the dropdowns again.
    /// </summary>
    private void SetLoading(bool isLoading)
    {
        Helper.CurrentDispatcher.Invoke(() =>
                                         {
                                             DropDownsEnabled = !isLoading;
                                             Loading = isLoading;
                                         });
    }

    /// <summary>
    /// Clears the current selection and list, then lists formats for the selected type, site and
    /// hierarchy on a worker task. It selects the trySelectId entry or the first entry, and with
    /// siteChanged refreshes the other types' counts.
    /// </summary>
    private void LoadElementFormats(int trySelectId = 0, bool siteChanged = false)
    {
        SetLoading(true);
        // Clearing SelectedElementFormatInfo also drops and disposes the format's SettingsProvider
        // through its setter.
        SelectedElementFormat = null;
        SelectedElementFormatInfo = null;
        // The collection is bound to the view, so it is cleared on the UI thread.
        Helper.CurrentDispatcher.Invoke(() =>
                                         {
                                             ElementFormats.Clear();
                                         });
        // Site and hierarchy ids are read on the calling thread before the task starts, so the
        // request uses the site that was selected when the load began.
        var elementSite = SelectedSite.Item;
        int selectedSiteId = elementSite.SiteId;
        int selectedHierachyId = new ItemURI(elementSite.ItemURI).HierarchyID;
        Task.Run(async () =>
                 {
                     HierarchyProviderResult<List<ElementFormatInfo>> t = await _hierarchyProvider.ElementFormat_ListMultipleAsync(SelectedElementType.Type, selectedSiteId, selectedHierachyId);
                     if (t.IsFailure)
                     {
                         MessageBoxShowFailureUI(Localization.FieldSelection_Error_LoadingFormats);
                         SetLoading(false);
                         return;
                     }

                     // The default format info is always first, followed by the stored formats
                     // sorted by caption; for example "Zeta" and "Alpha" become [default, Alpha,
                     // Zeta].
                     var newFormats = new List<ElementFormatInfo>()
                                      {
                                          ElementFormat.GetDefaultElementFormatInfo(ElementType.Any)
                                      };

                     if (t.Result is not null && t.Result.Count > 0)
                     {
                         newFormats.AddRange(t.Result.OrderBy(x => x.Caption));
                     }

                     // A new collection instance replaces the old one on the UI thread.
                     DispatcherHelper.InvokeUi(() => { ElementFormats = newFormats.Select(x => new ElementFormatInfoVisual(x)).ToObservableOrDefault(); });

                     // Selecting an entry runs the SelectedElementFormatInfo setter on the UI
                     // thread, which starts LoadElementFormat. With no match, for example a
                     // trySelectId of a deleted format, the first entry, the default, is selected.
                     ElementFormatInfoVisual eleFormatToSelect = ElementFormats.FirstOrDefault(x => x.ElementFormatInfo.FormatId == trySelectId);
                     if (eleFormatToSelect is not null)
                     {
                         DispatcherHelper.InvokeUi(() => { SelectedElementFormatInfo = eleFormatToSelect; });
                     }
                     else
                     {
                         DispatcherHelper.InvokeUi(() =>
                                                    {
                                                        SelectedElementFormatInfo = ElementFormats.First();
                                                    });
                     }

                     // The count covers only stored formats; the default entry added above is not
                     // included.
                     SelectedElementType.Count = t.Result.Count;

                     if (siteChanged)
                     {
                         // One request per remaining element type, made in sequence. A failed or
                         // null result shows 0 for that type instead of stopping the loop.
                         foreach (var elementType in ElementTypes.Where(a => a != SelectedElementType))
                         {
                             HierarchyProviderResult<List<ElementFormatInfo>> t1 = await _hierarchyProvider.ElementFormat_ListMultipleAsync(elementType.Type, selectedSiteId, selectedHierachyId);
                             if (t1.IsFailure || t1.Result is null)
                             {
                                 DispatcherHelper.InvokeUi(() => elementType.Count = 0);
                                 continue;
                             }
                             DispatcherHelper.InvokeUi(() => elementType.Count = t1.Result.Count);

                         }
                     }
                 });
    }

    /// <summary>
    /// Rebuilds the three grids from SelectedElementFormat and selects the first row of each. It
    /// requires a loaded format; LoadCaptions, its caller, returns early when none is loaded.
    /// </summary>
    public void InitializeGridCollections()
    {
        // Selections are cleared before the collections, so the selection setters refresh their
        // buttons while no row is selected.
        SelectedDocumentFieldViewSetting = null;
        SelectedElementFieldViewSetting = null;
        SelectedPlugin = null;

        ElementFieldViewSettingsCollection.Clear();
        DocumentFieldViewSettingsCollection.Clear();
        PluginsCollection.Clear();

        // All plugin menu entries are enabled again first; the loop below disables those whose
        // plugin the new format already contains.
        foreach (PluginContextMenuItem menu in PluginContextMenus)
        {
            menu.IsEnabled = true;
        }

        // Rows are ordered by their Order value, and rows filtered out by IsVisible are not listed
        // at all.
        if (SelectedElementFormat.ElementFieldViewSettings is not null)
        {
            foreach (ElementFieldViewSettings setting in SelectedElementFormat.ElementFieldViewSettings.OrderBy(x => x.Order).Where(x=>IsVisible(x)))
            {
                ElementFieldViewSettingsCollection.Add(new ElementFieldViewSettingsVisual(setting, this, _lookupRepositories));
            }
        }
        if (SelectedElementFormat.DocumentFieldViewSettings is not null)
        {
            foreach (DocumentFieldViewSettings setting in SelectedElementFormat.DocumentFieldViewSettings.OrderBy(x => x.Order).Where(x => IsVisible(x)))
            {
                DocumentFieldViewSettingsCollection.Add(new DocumentFieldViewSettingsVisual(setting, this, _lookupRepositories));
            }
        }

        if (SelectedElementFormat.Plugins is not null)
        {
            foreach (ElementFormatPluginInfo plug in SelectedElementFormat.Plugins)
            {
                PluginsCollection.Add(new PluginInfoVisual(plug, this));
                // The menu Header is compared with the plugin name using Equals, so the match is
                // exact and case-sensitive.
                PluginContextMenuItem found = PluginContextMenus.FirstOrDefault(x => x.Header.Equals(plug.PluginName));
                if (found is not null)
                {
                    found.IsEnabled = false;
                }
            }
        }

        var eleSett = ElementFieldViewSettingsCollection.FirstOrDefault();
        if (eleSett is not null)
        {
            SelectedElementFieldViewSetting = eleSett;
        }
        var docSett = DocumentFieldViewSettingsCollection.FirstOrDefault();
        if (docSett is not null)
        {
            SelectedDocumentFieldViewSetting = docSett;
        }
        var plSett = PluginsCollection.FirstOrDefault();
        if (plSett is not null)
        {
            SelectedPlugin = plSett;
        }

        // Refreshes the computed visibilities and command states for the newly loaded format.
        RefreshAll();
    }
    /// <summary>
    /// using this to filter out the columns removed by admin, users wont see them on first init
    /// this helps in case a new colum is added -> user will see it,
    /// but if admin removes visibility from a column the newly added things lose there visibility, user isnt able to show them, that a aim.
    /// 
    /// to easy a removed field isnt visible in the customized list, but can be re-added in the formatsetting window. only a full formatc opy or new format brings them back
    /// </summary>
    private bool IsVisible(ElementFieldViewSettings setting)
    {
        // Keeps a field when its Visibility shares at least one bit with the built mask, or when
        // its CommonName differs from the same field in DefaultElementFormat. For example
        // Visibility 0b0100 and mask 0b0110 overlap at 0b0100, so the field is listed.
        // DefaultElementFormat must contain every field, otherwise First() throws.
        var vm = VisibilityMaskBuilder.Build(setting).Value;
        bool visibility = (setting.Visibility & vm) != 0;
        bool changedName = !setting.CommonName.Equals(DefaultElementFormat.ElementFieldViewSettings.First(x => x.Field == setting.Field).CommonName);
        return visibility || changedName;
    }
    /// <summary>
    /// Same rule as above, for document fields.
    /// </summary>
    private bool IsVisible(DocumentFieldViewSettings setting)
    {
        var vm = VisibilityMaskBuilder.Build(setting).Value;
        bool visibility = (setting.Visibility & vm) != 0;
        bool changedName = !setting.CommonName.Equals(DefaultElementFormat.DocumentFieldViewSettings.First(x => x.Field == setting.Field).CommonName);
        return visibility || changedName;
    }
    /// <summary>
    /// Called after any change to mode, validity or selection. It re-notifies the computed
    /// properties and re-queries every main command state.
    /// </summary>
    public void RefreshAll()
    {
        Notify(nameof(ElementNameTextBoxVisible));
        Notify(nameof(Button_DeleteVisibility));
        Notify(nameof(Button_RenameCopyVisibility));
        Notify(nameof(ElementFormatInfoDropDownVisible));
        Notify(nameof(RenameCopyElementFormatInfoText));
        Notify(nameof(RenameActive));

        Button_Delete.RaiseCanExecuteChanged();
        Button_Copy.RaiseCanExecuteChanged();
        Button_Rename.RaiseCanExecuteChanged();
        Button_Apply.RaiseCanExecuteChanged();
        Button_OK.RaiseCanExecuteChanged();
        Button_Reset.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Scans element rows, then document rows, and stops at the first invalid one; for example one
    /// invalid element row sets IsValid to false without checking any document row.
    /// </summary>
    public void RefreshIsValid()
    {
        bool newVal = true;
        foreach (ElementFieldViewSettingsVisual element in ElementFieldViewSettingsCollection)
        {
            if (!element.IsValid)
            {
                newVal = false;
                break;
            }
        }
        if (newVal)
        {
            foreach (DocumentFieldViewSettingsVisual element in DocumentFieldViewSettingsCollection)
            {
                if (!element.IsValid)
                {
                    newVal = false;
                    break;
                }
            }
        }
        // A rename/copy text that failed validation keeps the result false even when all rows are
        // valid.
        IsValid = newVal && _renameCopyIsValid;
    }
    /// <summary>
    /// firstOpened loads the default area "EF-0" and the format's own area, and sets every caption
    /// from the format's translation or the default caption. Otherwise, after a culture switch,
    /// only the format's area is reloaded: fields with a LocID take a nonempty translation, and
    /// fields without one are updated only for the default format, whose own area is "EF-0".
    /// </summary>
    private void LoadCaptions(bool firstOpened = false)
    {
        // With no format loaded, neither the captions nor the grids change.
        if (SelectedElementFormat is null) return;
        CaptionIsDirty = false;
        HasChanged = false; // refuse to save/save as on cultureswitch so if it was true it must be resetted to false
        HasChangedDocumentField = false;
        // Only LoadElementFormat and Button_Reset_Execute pass true; the SelectedCulture setter
        // uses the culture-switch branch.
        if (firstOpened)
        {
            _currentLocFormat = null;
            _currentLocDefault = null;
            // RunSync blocks until the request completes. LoadCaptions runs on the UI thread, so
            // the window waits for these requests.
            var defaultResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Localization_GetAllAsync("EF-0", SelectedCulture.Name, true));
            if (defaultResult.IsSuccess)
            {
                _currentLocDefault = defaultResult.Result;
                // Only stored formats have their own area; the default format (Id 0) takes all its
                // captions from the default area.
                if (SelectedElementFormat.Id > 0)
                {
                    var tryGetTransl = AsyncHelpers.RunSync(() => _hierarchyProvider.Localization_GetAllAsync("EF-" + SelectedElementFormat.Id, SelectedCulture.Name, true));
                    if (tryGetTransl.IsSuccess && tryGetTransl.IsSuccess)
                    {
                        _currentLocFormat = tryGetTransl.Result;
                    }
                    else
                    {
                        MessageBoxShowFailureUI(Localization.FieldSelection_Error_LoadFormat);
                    }
                }
                
                foreach (var sett in SelectedElementFormat.ElementFieldViewSettings)
                {
                    // A LocID is used only when the format's own translations loaded and are not
                    // empty. A missing or empty translation falls back to the default caption for
                    // the field.
                    if (sett.LocID > 0 && _currentLocFormat is not null && _currentLocFormat.Count > 0)
                    {
                        var found = _currentLocFormat.FirstOrDefault(x => x.Id == sett.LocID);
                        if (found is not null && !string.IsNullOrEmpty(found.Value))
                        {
                            sett.Caption = found.Value;
                        }
                        else
                        {
                            sett.Caption = GetLocCaption(_currentLocDefault, sett.Field);
                        }
                    }
                    else
                    {
                        // Fields without a LocID always get the default caption. GetLocCaption
                        // returns an empty string when it finds nothing, so such a field can end
                        // up with an empty caption.
                        string caption = GetLocCaption(_currentLocDefault, sett.Field);
                        if (!sett.Caption.Equals(caption))
                        {
                            sett.Caption = caption;
                        }
                    }
                }
                foreach (var sett in SelectedElementFormat.DocumentFieldViewSettings)
                {
                    if (sett.LocID > 0 && _currentLocFormat is not null && _currentLocFormat.Count > 0)
                    {
                        var found = _currentLocFormat.FirstOrDefault(x => x.Id == sett.LocID);
                        if (found is not null && !string.IsNullOrEmpty(found.Value))
                        {
                            sett.Caption = found.Value;
                        }
                        else
                        {
                            sett.Caption = GetLocCaption(_currentLocDefault, sett.Field);
                        }
                    }
                    else
                    {
                        string caption = GetLocCaption(_currentLocDefault, sett.Field);
                        if (!sett.Caption.Equals(caption))
                        {
                            sett.Caption = caption;
                        }
                    }
                }
            }
            else
            {
                MessageBoxShowFailureUI(Localization.FieldSelection_Error_LoadFormat);
            }
        }
        else
        {
            // Culture-switch branch. The format's translations are reloaded for the new culture
            // and the default area is not queried again.
            _currentLocFormat = null;
            int sefId = SelectedElementFormat.Id;// get before going into other context if it switches or ui throws error!
            var result = AsyncHelpers.RunSync(() => _hierarchyProvider.Localization_GetAllAsync("EF-" + sefId, SelectedCulture.Name, true));
            if (result.IsSuccess && result.IsSuccess)
            {
                _currentLocFormat = result.Result;
                if (_currentLocFormat is not null && _currentLocFormat.Count > 0)
                {
                    foreach (var sett in SelectedElementFormat.ElementFieldViewSettings)
                    {
                        if (sett.LocID > 0)
                        {
                            var found = _currentLocFormat.FirstOrDefault(x => x.Id == sett.LocID);
                            if (found is not null && !string.IsNullOrEmpty(found.Value))
                            {
                                sett.Caption = found.Value;
                            }
                        }
                        else
                        {
                            // For the default format (Id 0) the area "EF-0" is the default area
                            // itself, so its list also supplies captions for fields without a
                            // LocID.
                            if (sefId == 0)
                            {
                                string caption = GetLocCaption(_currentLocFormat, sett.Field);
                                if (!sett.Caption.Equals(caption))
                                {
                                    sett.Caption = caption;
                                }
                            }
                        }
                    }
                    foreach (var sett in SelectedElementFormat.DocumentFieldViewSettings)
                    {
                        if (sett.LocID > 0)
                        {
                            var found = _currentLocFormat.FirstOrDefault(x => x.Id == sett.LocID);
                            if (found is not null && !string.IsNullOrEmpty(found.Value))
                            {
                                sett.Caption = found.Value;
                            }
                        }
                        else
                        {
                            if (sefId == 0)
                            {
                                string caption = GetLocCaption(_currentLocFormat, sett.Field);
                                if (!sett.Caption.Equals(caption))
                                {
                                    sett.Caption = caption;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                MessageBoxShowFailureUI(Localization.FieldSelection_Error_LoadFormat);
            }
        }
        // The grids are rebuilt after every call that had a format, including the paths that only
        // showed an error.
        InitializeGridCollections();
    }

    /// <summary>
    /// Looks up the field's ToString() name among the values of _systemDefaultElementformat and
    /// uses the matching key as the id into the list; for example a field mapped to key 12 returns
    /// the Value of the entry with Id 12. It returns an empty string for a null or empty list,
    /// NotSet, an unmapped name, or an id not present in the list.
    /// </summary>
    private string GetLocCaption(List<LocalizationValue> result, ElementField field)
    {
        if (result is null || result.Count < 1) return string.Empty;
        if (field == ElementField.NotSet) return string.Empty;

        // FirstOrDefault on the dictionary yields a default pair with Key 0 when no value matches,
        // which the next line treats as not found.
        int id = _systemDefaultElementformat.FirstOrDefault(x => x.Value.Equals(field.ToString())).Key;
        if (id == default) return string.Empty;
        var found = result.FirstOrDefault(x => x.Id == id);

        if (found is null)
            return string.Empty;
        return found.Value;
    }

    /// <summary>
    /// Same lookup as the element-field overload, using the same id map for document fields.
    /// </summary>
    private string GetLocCaption(List<LocalizationValue> result, DocumentField field)
    {
        if (result is null || result.Count < 1) return string.Empty;
        if (field == DocumentField.NotSet) return string.Empty;

        int id = _systemDefaultElementformat.FirstOrDefault(x => x.Value.Equals(field.ToString())).Key;
        if (id == default) return string.Empty;
        var found = result.FirstOrDefault(x => x.Id == id);

        if (found is null)
            return string.Empty;
        return found.Value;
    }


    /// <summary>
    /// Used by the document command helper. It wraps the new settings in a grid row and appends it,
    /// but does not mark the view model changed.
    /// </summary>
    DocumentFieldViewSettingsVisual IFieldSelectionViewModel_Document.AddSettings(DocumentFieldViewSettings newSettings)
    {
        var visual = new DocumentFieldViewSettingsVisual(newSettings, fieldSelectionViewModel: this, _lookupRepositories);
        DocumentFieldViewSettingsCollection.Add(visual);
        return visual;
    }

    /// <summary>
    /// Folder counterpart of the method above.
    /// </summary>
    ElementFieldViewSettingsVisual IFieldSelectionViewModel_Folder.AddSettings(ElementFieldViewSettings newSettings)
    {
        var visual = new ElementFieldViewSettingsVisual(newSettings, fieldSelectionViewModel: this, _lookupRepositories);
        ElementFieldViewSettingsCollection.Add(visual);
        return visual;
    }

    /// <summary>
    /// Builds a modify window owned by this window from clones of the format and the field
    /// settings, and returns it without showing it.
    /// </summary>
    ModifyFieldWindow IFieldSelectionViewModel_Document.ShowModifyFieldWindow(DocumentFieldViewSettings settings)
    {
        return new ModifyFieldWindow(SelectedElementFormat.Clone(), _lookupRepositories, settings.Clone())
               {
                   Owner = _window
               };
    }

    ModifyFieldWindow IFieldSelectionViewModel_Folder.ShowModifyFieldWindow(ElementFieldViewSettings settings)
    {
        return new ModifyFieldWindow(SelectedElementFormat.Clone(), _lookupRepositories, settings.Clone())
               {
                   Owner = _window
               };
    }

    /// <summary>
    /// Plain property with no change notification. LoadElementFormat assigns it from a worker task,
    /// and it is null before the first load and after LoadElementFormats clears it.
    /// </summary>
    public ElementFormat SelectedElementFormat { get; set; }

    /// <summary>
    /// Reference format that IsVisible and ChangeVisibility compare field CommonNames against.
    /// </summary>
    public ElementFormat DefaultElementFormat { get; private set; }

    /// <summary>
    /// Fetches the full format for the current selection on a worker task, then runs the security
    /// setup, and finally, on the UI thread, loads captions, rebuilds the grids and ends the
    /// loading state.
    /// </summary>
    private void LoadElementFormat()
    {
        SetLoading(true);
        Task.Run(async () =>
                 {
                     try
                     {
                         // On failure SelectedElementFormat keeps its previous value, which is
                         // null when called from LoadElementFormats.
                         HierarchyProviderResult<ElementFormat> tRetVal = await _hierarchyProvider.ElementFormat_GetByIdAsync(_selectedElementFormatInfo.ElementFormatInfo.FormatId);
                         if (tRetVal.IsFailure)
                         {
                             MessageBoxShowFailureUI(Localization.FieldSelection_Error_LoadFormat);
                         }
                         else
                         {
                             SelectedElementFormat = tRetVal.Result;
                         }

                         await TryInitializeSecurityControl();
                     }
                     finally
                     {
                         // In finally, so the loading state ends even when the fetch or the
                         // security setup throws.
                         Helper.CurrentDispatcher.Invoke(() =>
                                                         {
                                                             LoadCaptions(firstOpened: true);
                                                             SetLoading(false);
                                                         });
                     }
                 });
    }

    /// <summary>
    /// Hiding a field whose CommonName still matches the default removes its row and returns false.
    /// Hiding a renamed field, or showing any field, keeps the row and returns true. Either way the
    /// format is marked changed. This matches IsVisible, which always lists renamed fields.
    /// </summary>
    public bool ChangeVisibility(ElementFieldViewSettingsVisual visual, bool isVisible)
    {
        if (!isVisible)
        {
            ElementFieldViewSettings defaultSetting = DefaultElementFormat.ElementFieldViewSettings.First(x => x.Field == visual.ElementSetting.Field);
            // The removed row's neighbour is not tracked; the first remaining row, or none,
            // becomes the selection.
            if (defaultSetting is not null && visual.ElementSetting.CommonName.Equals(defaultSetting.CommonName))
            {
                ElementFieldViewSettingsCollection.Remove(visual);
                var foundElementFieldViewSettings = ElementFieldViewSettingsCollection.FirstOrDefault();
                if (foundElementFieldViewSettings is not null)
                {
                    SelectedElementFieldViewSetting = foundElementFieldViewSettings;
                }
                else
                {
                    SelectedElementFieldViewSetting = null;
                }
                HasChanged = true;
                return false;
            }
        }

        HasChanged = true;
        return true;
    }

    /// <summary>
    /// Same rule as the element overload. It also sets HasChangedDocumentField, which later
    /// triggers the question about deleting layouts.
    /// </summary>
    public bool ChangeVisibility(DocumentFieldViewSettingsVisual visual, bool isVisible)
    {
        if (!isVisible)
        {
            DocumentFieldViewSettings defaultSetting = DefaultElementFormat.DocumentFieldViewSettings.First(x => x.Field == visual.DocumentSetting.Field);
            if (defaultSetting is not null && visual.DocumentSetting.CommonName.Equals(defaultSetting.CommonName))
            {
                DocumentFieldViewSettingsCollection.Remove(visual);
                var foundElementFieldViewSettings = DocumentFieldViewSettingsCollection.FirstOrDefault();
                if (foundElementFieldViewSettings is not null)
                {
                    SelectedDocumentFieldViewSetting = foundElementFieldViewSettings;
                }
                else
                {
                    SelectedDocumentFieldViewSetting = null;
                }
                HasChanged = true;
                HasChangedDocumentField = true;
                return false;
            }
        }

        HasChanged = true;
        HasChangedDocumentField = true;
        return true;
    }

    /// <summary>
    /// Reset needs a stored format and a selected culture, since it deletes the format's
    /// localization for that culture.
    /// </summary>
    public bool Button_Reset_CanExecute()
    {
        if (SelectedElementFormat != null && SelectedElementFormat.Id != 0 && SelectedCulture is not null)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// After confirmation, deletes the format's localization area for the current culture on a
    /// worker task and, on success, reloads captions from scratch, which also clears HasChanged.
    /// </summary>
    public void Button_Reset_Execute()
    {
        if (CommonService.MessageBoxHelper.QueryYesNoUI(_window, Localization.FieldSelection_Question_DeleteLocalization, asWarning: true))
        {
            SetLoading(true);
            Task.Run(async () =>
                     {
                         // The area key is "EF-" plus the format id, the same key LoadCaptions
                         // reads.
                         HierarchyProviderResult deletedTask = await _hierarchyProvider.Localization_DeleteAsync("EF-" + SelectedElementFormat.Id, SelectedCulture.Name);
                         if (deletedTask.IsSuccess)
                         {
                             Helper.CurrentDispatcher.Invoke(() =>
                                                                    {
                                                                        LoadCaptions(firstOpened: true);
                                                                    });
                         }
                         else
                         {
                             MessageBoxShowFailureUI(Localization.FieldSelection_Error_DeleteLocalization);
                         }
                         // Loading ends after either outcome.
                         Helper.CurrentDispatcher.Invoke(() =>
                                                                {
                                                                    SetLoading(false);
                                                                });
                     });
        }
    }

    /// <summary>
    /// Deleting needs the delete right on the selected site, checked synchronously before the
    /// confirmation dialog.
    /// </summary>
    public void Button_Delete_Execute()
    {
        if (!_hierarchyProvider.Security_IsAllowed(SelectedSite.Item.ItemURI, FolderRights.GrantDeleteOnFolder))
        {
            CommonService.MessageBoxHelper.ShowNoRightUI(_window, FolderRights.GrantDeleteOnFolder);
            return;
        }

        if (CommonService.MessageBoxHelper.QueryYesNoUI(_window, Localization.FieldSelection_Question_DeleteFormat, asWarning: true))
        {
            SetLoading(true);
            Task.Run(async () =>
                     {
                         HierarchyProviderResult<int> deletedTask = await _hierarchyProvider.ElementFormat_DeleteAsync(SelectedElementFormat.Id);
                         if (deletedTask.IsSuccess)
                         {
                             // The deleted id is published before LoadElementFormats, which sets
                             // SelectedElementFormat to null.
                             _eventAggregator.GetEvent<ElementFormatDeletedEvent>().Publish(SelectedElementFormat.Id);
                             // Reloads the list with no trySelectId, so the first entry, the
                             // default, becomes selected.
                             LoadElementFormats();
                         }
                         else
                         {
                             MessageBoxShowFailureUI(Localization.FieldSelection_Error_DeleteFormat);
                         }
                         Helper.CurrentDispatcher.Invoke(() =>
                                                                {
                                                                    SetLoading(false);
                                                                });
                     });
        }
    }
    /// <summary>
    /// Only a stored format can be deleted; the default entry (Id 0) cannot.
    /// </summary>
    public bool Button_Delete_CanExecute()
    {
        if (SelectedElementFormat is null || SelectedElementFormat.Id == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// HasChanged also calls RefreshAll, so the rename text box and the button states update at
    /// once.
    /// </summary>
    public void Button_Rename_Execute()
    {
        RenameActive = true;
        DropDownsEnabled = false;
        HasChanged = true;
    }

    /// <summary>
    /// The default format cannot be renamed; it can only be copied.
    /// </summary>
    public bool Button_Rename_CanExecute()
    {
        if (SelectedElementFormat == null || SelectedElementFormat.Id == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// For a stored format copy mode starts here. For the default format (Id 0) the HasChanged
    /// setter starts copy mode with the same caption prefill.
    /// </summary>
    public void Button_Copy_Execute()
    {
        if (SelectedElementFormat.Id > 0)
        {
            CopyActive = true;
            RenameCopyElementFormatInfoText = SelectedElementFormat.Caption + " - " + Localization.FieldSelection_Copy;
        }
        HasChanged = true;
    }

    /// <summary>
    /// Unlike rename and delete, copying is allowed for the default format.
    /// </summary>
    public bool Button_Copy_CanExecute()
    {
        if (SelectedElementFormat is null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds a disabled plugin entry with an empty configuration, but only when the plugin manager
    /// knows the name; it then disables the matching menu entry, selects the new row and marks the
    /// format changed.
    /// </summary>
    public void AddPlugin(string pluginName)
    {
        if (MainViewModel.pluginManager?.classificationPlugins?.GetPluginByName(pluginName) is null)
        {
            MessageBoxShowFailureUI(String.Format(Localization.Failure_CantFindPlugin, pluginName));
            return;
        }

        var newIpp = new PluginInfoVisual(new ElementFormatPluginInfo()
        {
            IsEnabled = false,
            PluginConfig = new Dictionary<string, string>(),
            PluginName = pluginName
        }, this);

        PluginsCollection.Add(newIpp);

        PluginContextMenuItem found = PluginContextMenus.FirstOrDefault(x => x.Header.Equals(pluginName));
        if (found is not null)
        {
            found.IsEnabled = false;
        }

        SelectedPlugin = newIpp;
        HasChanged = true;
    }

    /// <summary>
    /// Saves for the current culture and closes the window after a successful save.
    /// </summary>
    public void Button_OK_Execute()
    {
        Save(SelectedCulture.Name, closeWindow: true);
    }

    public bool Button_Cancel_CanExecute()
    {
        return true;
    }

    public void Button_Cancel_Execute()
    {
        CloseWindow();
    }
    /// <summary>
    /// Same save as OK, but the window stays open and the list is reloaded afterwards.
    /// </summary>
    public void Button_Apply_Execute()
    {
        Save(SelectedCulture.Name);
    }

    /// <summary>
    /// Runs SaveAsync on a worker task. Any exception is logged and shown as a generic failure, and
    /// the finally block always ends the loading state, including after the early returns inside
    /// SaveAsync.
    /// </summary>
    private void Save(string forCultureName, bool closeWindow = false)
    {
        Task.Run(async () =>
                 {
                     try
                     {
                         await SaveAsync(forCultureName, closeWindow);
                     }
                     catch (Exception e)
                     {
                         string msg = "Unhandled error while saving. See logs for details.";
                         _log.Error(e, "Save: {Msg}", msg);
                         DispatcherHelper.InvokeUi(() => CommonService.MessageBoxHelper.ShowFailure(msg));
                     }
                     finally
                     {
                         SetLoading(false);
                     }
                 });
    }

    /// <summary>
    /// Saves in a fixed order: security rules, then format-level settings, then, only when
    /// HasChanged, the format itself, either as a new copy or modified in place.
    /// </summary>
    private async Task SaveAsync(string forCultureName, bool closeWindow = false)
    {
        SetLoading(true);
        // Security rules are applied first. If the format itself is unchanged, closing happens
        // here.
        if (_securityIsDirty && _securityControlViewModel is not null)
        {
            _securityControlViewModel.Button_Apply_Execute();
            if (closeWindow && !HasChanged)
            {
                _window.CreatedFormat = SelectedElementFormat;
                Helper.CurrentDispatcher.Invoke(() => CloseWindowOK());
            }
        }

        // Settings are written even when the format is unchanged. A failure is reported but does
        // not stop closing.
        if (_settingsProvider is not null && _settingsProvider.IsDirty)
        {
            bool success = await _settingsProvider.Save();
            if (!success)
            {
                // die leute wollen wohl trotzdem closen so lala
                MessageBoxShowFailureUI(Localization.Settings_ErrorSaving);
            }

            if (closeWindow && !HasChanged)
            {
                _window.CreatedFormat = SelectedElementFormat;
                Helper.CurrentDispatcher.Invoke(() => CloseWindowOK());
            }
        }

        // Changing the format requires the delete right on the selected site; a failed check or a
        // missing right stops the save with the changes still pending.
        if (HasChanged)
        {
            HierarchyProviderResult<bool> allowedTask = await _hierarchyProvider.Security_IsAllowedAsync(SelectedSite.Item.ItemURI, FolderRights.GrantDeleteOnFolder);
            if (allowedTask.IsFailure)
            {
                MessageBoxShowFailureUI(Localization.FieldSelection_Error_CheckRight);
                Helper.CurrentDispatcher.Invoke(()
                                                    =>
                                                {
                                                    SetLoading(false);
                                                });
                return;
            }

            if (!allowedTask.Result)
            {
                MessageBoxShowInfoUI(Localization.FieldSelection_NoRight);
                Helper.CurrentDispatcher.Invoke(()
                                                    =>
                                                {
                                                    SetLoading(false);
                                                });
                return;
            }

            // The new caption is put on the format before the save; the rename text is cleared and
            // rename mode ends through the field.
            if (RenameActive)
            {
                SelectedElementFormat.Caption = RenameCopyElementFormatInfoText;
                RenameCopyElementFormatInfoText = null;
                _renameActive = false;
            }

            // Plugins are written back in grid order, so the up/down moves define the stored
            // order. An empty grid is stored as null.
            if (PluginsCollection is null || PluginsCollection.Count == 0)
            {
                SelectedElementFormat.Plugins = null;
            }
            else
            {
                SelectedElementFormat.Plugins = PluginsCollection.Select(x => x.AsPluginInfo()).ToList();
            }

            // Copy path: creates a new format, copies the old localization area to it, remaps the
            // field LocIDs and then writes captions and the format under the new id.
            if (CopyActive)
            {
                // The default format has no owner yet, so it takes the selected element type, site
                // and hierarchy; a stored format keeps its own.
                if (SelectedElementFormat.Id == 0)
                {
                    SelectedElementFormat.ElementType = SelectedElementType.Type;
                    SelectedElementFormat.SiteId = SelectedSite.Item.SiteId;
                    SelectedElementFormat.HierarchyId = new ItemURI(SelectedSite.Item.ItemURI).HierarchyID;
                }

                SelectedElementFormat.Caption = RenameCopyElementFormatInfoText;
                RenameCopyElementFormatInfoText = null;

                // On success the result is the new format's id.
                var createElementFormatTask = await _hierarchyProvider.ElementFormat_CreateAsync(SelectedElementFormat);
                if (createElementFormatTask.IsFailure)
                {
                    MessageBoxShowFailureUI(Localization.FieldSelection_Error_CreateFormat);
                    SetLoading(false);
                }
                else
                {
                    // The copy still uses the old id, because SelectedElementFormat.Id changes
                    // only after the LocIDs are remapped. Its result pairs each old localization
                    // id (IdOld) with its new id (IdNew).
                    var copyLocTask = await _hierarchyProvider.Localization_CopyAreaAsync("EF-" + SelectedElementFormat.Id, "EF-" + createElementFormatTask.Result);
                    if (copyLocTask.IsFailure)
                    {
                        MessageBoxShowFailureUI(Localization.FieldSelection_Error_CopyLocalization);
                        SelectedElementFormat.Id = createElementFormatTask.Result;
                        //no id = disaster! -> selected to created object after it was localCopy'd but no key was inserted OR 
                        //not changed to new one while caption of both were identical (case default), the move on then breaks because SelectElementFormat.Item returns null
                        //this leads to error if one switches sites/eles    
                        //as well as doing a change-save-change-save (second does will not find id
                        _eventAggregator.GetEvent<ElementFormatChangedEvent>().Publish(SelectedElementFormat);
                        if (closeWindow)
                        {
                            _window.CreatedFormat = SelectedElementFormat;
                            Helper.CurrentDispatcher.Invoke(() => CloseWindowOK());
                        }
                        else
                        {
                            CopyActive = false;
                            LoadElementFormats(trySelectId: SelectedElementFormat.Id);
                        }
                    }
                    else
                    {
                        //after FromatCopied() only id = 0 or new lcids assigned
                        //change to to the new lcids after new format was created and locs copied, to write next apply/ok
                        foreach (var docField in SelectedElementFormat.DocumentFieldViewSettings)
                        {
                            // Each document field moves from its old LocID to the copied one. A
                            // field with no pair keeps its LocID and a warning is logged.
                            var foundLocCopy = copyLocTask.Result.FirstOrDefault(locCopy => locCopy.IdOld == docField.LocID);
                            if (foundLocCopy is not null)
                            {
                                docField.LocID = foundLocCopy.IdNew;
                            }
                            else
                            {
                                _log.Warning("Failed finding the correct Localization Value for docField={DocField}, after the Format was copied from _selectedElementFormat.Id={SelectedElementFormatId}, createElementFormatTask.Result={Result}! This should never happen!", docField, SelectedElementFormat.Id, createElementFormatTask.Result);
                            }
                        }

                        // Same remapping for element fields.
                        foreach (var eleField in SelectedElementFormat.ElementFieldViewSettings)
                        {
                            var foundLocCopy = copyLocTask.Result.FirstOrDefault(locCopy => locCopy.IdOld == eleField.LocID);
                            if (foundLocCopy is not null)
                            {
                                eleField.LocID = foundLocCopy.IdNew;
                            }
                            else
                            {
                                _log.Warning("Failed finding the correct Localization Value for eleField={EleField}', after the Format was copied from _selectedElementFormat.Id={SelectedElementFormatId}, createElementFormatTask.Result={Result}! This should never happen!", eleField, SelectedElementFormat.Id, createElementFormatTask.Result);
                            }
                        }
                        // The new id is assigned only here, after the old id was used for the copy
                        // and in the warnings.
                        SelectedElementFormat.Id = createElementFormatTask.Result;

                        // Writes captions to the new format's area and then modifies the new
                        // format; copyWasCreated selects the copy-specific error text.
                        await SaveSetLocalization(forCultureName, closeWindow, copyWasCreated: true); //true for specialized error handling
                    }
                }
                // Returns so that the copy path never reaches the in-place save below.
                return;
            }

            // not copying 
            if (HasChangedDocumentField)
            {
                // Changed document fields require deleting all layouts of the format. Declining
                // ends the save with the changes still pending.
                if (MessageBoxQueryYesNoUI(Localization.FieldSelection_Question_LayoutsWillBeDeleted))
                {
                    await _hierarchyProvider.Layout_DeleteAllFormatIdAsync(SelectedElementFormat.Id);
                    await SaveSetLocalization(forCultureName, closeWindow, copyWasCreated: false);
                }
                else
                    SetLoading(false);
            }
            else
            {
                // In-place save of an existing format with no document-field change.
                await SaveSetLocalization(forCultureName, closeWindow, copyWasCreated: false);
            }
        }
        else
        {
            //no changes -> button apply should only be enabled if settings has changed (tab order for example)
            SetLoading(false);
        }
    }

    /// <summary>
    /// All message helpers use Parent as owner, so they still work while the window is closing or
    /// not yet loaded.
    /// </summary>
    private void MessageBoxShowInfoUI(string message)
    {
        CommonService.MessageBoxHelper.ShowInfoUI(Parent, message);
    }
    private void MessageBoxShowWarningUI(string message)
    {
        CommonService.MessageBoxHelper.ShowWarningUI(message, owner: Parent);
    }
    private void MessageBoxShowFailureUI(string message)
    {
        CommonService.MessageBoxHelper.ShowFailureUI(message, owner: Parent);
    }
    private bool MessageBoxQueryYesNoUI(string message)
    {
        return CommonService.MessageBoxHelper.QueryYesNoUI(Parent, message);
    }
    /// <summary>
    /// Returns this window when loaded, otherwise its owner when loaded, otherwise null. Every read
    /// goes through DispatcherHelper.InvokeUi because the callers often run on worker tasks.
    /// </summary>
    private Window Parent
    {
        get
        {
            var parent = _window;
            if (parent is not null)
            {
                if (DispatcherHelper.InvokeUi(() => parent.IsLoaded)) return parent;

                var owner = DispatcherHelper.InvokeUi(() => parent.Owner);
                if (owner is not null && DispatcherHelper.InvokeUi(() => owner.IsLoaded)) return owner;
            }

            return null;
        }
    }
    /// <summary>
    /// Builds one list of captions with all element fields first and then all document fields,
    /// writes it for the culture to the format's area, and assigns the returned ids back by
    /// position before modifying the format.
    /// </summary>
    private async Task<bool> SaveSetLocalization(string forCultureName, bool closeWindow, bool copyWasCreated = false)
    {
        var allLocValues = new List<LocalizationValue>();

        foreach (ElementFieldViewSettings eleSett in SelectedElementFormat.ElementFieldViewSettings)
        {
            allLocValues.Add(new LocalizationValue()
            {
                Value = eleSett.Caption,
                Id = eleSett.LocID
            });
        }

        foreach (DocumentFieldViewSettings sett in SelectedElementFormat.DocumentFieldViewSettings)
        {
            // A document field whose LocID is already in the list with a different caption gets Id
            // 0, so that it receives its own new localization id. For example, element LocID 5
            // "Name" and document LocID 5 "Title" give the document entry Id 0.
            if (allLocValues.Any(l => l.Id == sett.LocID && !String.Equals(l.Value, sett.Caption))) // if name is dirty + not saved yet, give new locaName
            {
                allLocValues.Add(new LocalizationValue()
                {
                    Value = sett.Caption,
                    Id = 0
                });
                continue;
            }

            allLocValues.Add(new LocalizationValue()
            {
                Value = sett.Caption,
                Id = sett.LocID
            });
        }

        // The result must keep the order and count of allLocValues, because the loops below read
        // it by position.
        var localizationSetResult = await _hierarchyProvider.Localization_SetAllAsync("EF-" + SelectedElementFormat.Id, forCultureName, allLocValues);
        if (localizationSetResult.IsSuccess)
        {
            // One running index across both loops: element fields take positions 0 to n-1 and
            // document fields continue from n.
            var i = 0;
            foreach (ElementFieldViewSettings sett in SelectedElementFormat.ElementFieldViewSettings)
            {
                sett.LocID = localizationSetResult.Result.ElementAt(i).Id;
                i++;
            }

            foreach (DocumentFieldViewSettings sett in SelectedElementFormat.DocumentFieldViewSettings)
            {
                sett.LocID = localizationSetResult.Result.ElementAt(i).Id;
                i++;
            }

            return await SaveModifyFormat(closeWindow, copyWasCreated);
        }
        // The loading state is not cleared here; Save's finally block, the only path to this
        // method, ends it.
        MessageBoxShowFailureUI(Localization.FieldSelection_Error_SetLocalization);
        return false;
    }

    /// <summary>
    /// Modifies the stored format, publishes the change event, and then either closes with the
    /// saved format or leaves copy mode and reloads the list with that format selected.
    /// </summary>
    private async Task<bool> SaveModifyFormat(bool closeWindow, bool copyWasCreated)
    {
        var modifyFormatTask = await _hierarchyProvider.ElementFormat_ModifyAsync(SelectedElementFormat);
        if (modifyFormatTask.IsFailure)
        {
            // The copy-specific message means the new format and its localization already exist
            // and only the final modify failed.
            MessageBoxShowFailureUI(copyWasCreated ? Localization.FieldSelection_Error_ModifyFormatAfterCopyLoc : Localization.FieldSelection_Error_ModifyFormat);
            SetLoading(false);
            return false;
        }

        _eventAggregator.GetEvent<ElementFormatChangedEvent>().Publish(SelectedElementFormat);

        if (closeWindow)
        {
            _window.CreatedFormat = SelectedElementFormat;
            Helper.CurrentDispatcher.Invoke(() => CloseWindowOK());
            return true;
        }

        // Reloading selects the saved format again, and LoadCaptions then clears HasChanged.
        CopyActive = false;
        LoadElementFormats(trySelectId: SelectedElementFormat.Id);

        return true;
    }

    /// <summary>
    /// OK requires valid input; for the default format (Id 0) it is enabled only in copy mode.
    /// Unlike Apply it is enabled without changes, and then acts as a close, as its tooltip shows.
    /// </summary>
    public bool Button_OK_CanExecute()
    {
        if (IsValid)
        {
            // The default format cannot be saved in place, only as a copy.
            if (SelectedElementFormat?.Id == 0)
            {// new element format from settings (not clipboard) or single rename/copy button click
                if (CopyActive)
                {
                    return SetOkButtonToolTip(true);
                }
            }
            else
            {
                return SetOkButtonToolTip(true);//case norma edit and ok
            }
        }

        // The tooltip is set on every evaluation, including this negative one.
        return SetOkButtonToolTip(false);
    }

    /// <summary>
    /// Sets the OK tooltip as a side effect of CanExecute: the OK text when the command is enabled
    /// and something is pending, otherwise the cancel text. It returns its argument unchanged.
    /// </summary>
    private bool SetOkButtonToolTip(bool canExecute)
    {
        Button_OK_ToolTip = canExecute && (_hasChanged 
                                           || _settingsIsDirty
                                           || CopyActive
                                           || RenameActive
                                           || _securityIsDirty)
                                ? Localization.Button_OK_ToolTip
                                : Localization.Button_Cancel_ToolTip;
        return canExecute;
    }

    private string _buttonOkToolTip;
    public string Button_OK_ToolTip
    {
        get { return _buttonOkToolTip; }
        set { SetProperty(ref _buttonOkToolTip, value); }
    }

    /// <summary>
    /// Apply needs valid input and a pending change of any kind: format edits, dirty settings, an
    /// active mode or dirty security. For the default format it also needs copy mode.
    /// </summary>
    public bool Button_Apply_CanExecute()
    {
        if (IsValid)
        {
            if (_hasChanged 
                || _settingsIsDirty
                || CopyActive
                || RenameActive
                || _securityIsDirty)
            {
                if (SelectedElementFormat?.Id == 0)
                {
                    if (CopyActive)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Moves the selected plugin one position up; CanExecute ensures its index is above 0. Plugin
    /// order is saved as the grid order.
    /// </summary>
    public void Button_Up_Plugin_Execute()
    {
        int index = PluginsCollection.IndexOf(SelectedPlugin);
        PluginsCollection.Move(index, index - 1);
        HasChanged = true;
        Button_Up_Plugin.RaiseCanExecuteChanged();
        Button_Down_Plugin.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// An unselected plugin gives IndexOf -1, but the null check runs first.
    /// </summary>
    public bool Button_Up_Plugin_CanExecute()
    {
        if (SelectedPlugin is not null && PluginsCollection.IndexOf(SelectedPlugin) != 0)
        {
            return true;
        }

        return false;
    }

    public DelegateCommand Button_Up_Plugin { get; private set; }

    /// <summary>
    /// Moves the selected plugin one position down; CanExecute ensures a next position exists.
    /// </summary>
    public void Button_Down_Plugin_Execute()
    {
        int index = PluginsCollection.IndexOf(SelectedPlugin);
        PluginsCollection.Move(index, index + 1);
        HasChanged = true;
        Button_Up_Plugin.RaiseCanExecuteChanged();
        Button_Down_Plugin.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// For three plugins with index 2 selected, 2 + 1 &lt; 3 is false, so Down is disabled for the
    /// last row.
    /// </summary>
    public bool Button_Down_Plugin_CanExecute()
    {
        if (SelectedPlugin is not null && PluginsCollection.Count > 1 &&
            PluginsCollection.IndexOf(SelectedPlugin) + 1 < PluginsCollection.Count)
        {
            return true;
        }

        return false;
    }

    public DelegateCommand Button_Down_Plugin { get; private set; }

    /// <summary>
    /// OpenContextMenu
    /// </summary>
    public void Button_Add_Plugin_Execute()
    {
    }
    /// <summary>
    /// OpenContextMenu
    /// </summary>
    public bool Button_Add_Plugin_CanExecute()
    {
        // Always enabled; the plugin is added through the context menu and AddPlugin.
        return true;
    }

    public DelegateCommand Button_Add_Plugin { get; private set; }

    /// <summary>
    /// After confirmation, removes the selected plugin, enables its menu entry again, selects the
    /// first remaining plugin or none, and marks the format changed.
    /// </summary>
    public void Button_Delete_Plugin_Execute()
    {
        // The name is taken before removal, because SelectedPlugin changes afterwards.
        string name = SelectedPlugin.PluginName;
        if (CommonService.MessageBoxHelper.QueryYesNoUI(_window, string.Format(Localization.FieldSelection_Question_DeletePlugin, name), asWarning: false))
        {
            if (PluginsCollection.Remove(SelectedPlugin))
            {
                PluginContextMenuItem found = PluginContextMenus.FirstOrDefault(x => x.Header.Equals(name));
                if (found is not null)
                {
                    found.IsEnabled = true;
                }

                PluginInfoVisual foundPi = PluginsCollection.FirstOrDefault();
                if (foundPi is not null)
                {
                    SelectedPlugin = foundPi;
                }
                else
                {
                    SelectedPlugin = null;
                }

                HasChanged = true;
            }
        }
    }

    public bool Button_Delete_Plugin_CanExecute()
    {
        if (SelectedPlugin is not null)
        {
            return true;
        }

        return false;
    }

    public DelegateCommand Button_Delete_Plugin { get; private set; }

    /// <summary>
    /// Looks up the plugin by name, initializes it with the hierarchy provider and shared services
    /// each time the dialog opens, shows its config window modally and, on OK, stores the returned
    /// configuration on the selected row.
    /// </summary>
    public void Button_Properties_Plugin_Execute()
    {
        var pluginInfo = SelectedPlugin.AsPluginInfo();
        string foundPluginName = null;
        IClassification plugin = null;
        {
            foundPluginName = pluginInfo.PluginName;
            plugin = MainViewModel.pluginManager?.classificationPlugins?.GetPluginByName(foundPluginName);
        }

        if (plugin is null)
        {
            MessageBoxShowFailureUI(String.Format(Localization.Failure_CantFindPlugin, foundPluginName));
            return;
        }

        try
        {
            // An initialization failure is only logged; no dialog is shown and nothing changes.
            plugin.Initialize(_hierarchyProvider, UIStateService.Instance, EventAggregatorService.Instance.EventAggregator);
        }
        catch (Exception e)
        {
            _log.Error(e, "Exception at plugin Initialize for pluginName={PluginName}", foundPluginName);
            return;
        }

        // A config window that is not a Window, or one that threw, leaves win null and ends the
        // method below.
        Window win = null;
        try
        {
            win = plugin.GetConfigWindow(SelectedElementFormat, pluginInfo) as Window;
        }
        catch (Exception e)
        {
            _log.Error(e, "Exception at plugin GetConfigWindow for pluginName={PluginName}", foundPluginName);
        }

        if (win is null)// cast failed or exception
        {
            return;
        }

        // Owned by this window so the modal dialog stays above it.
        win.Owner = _window;
        win.ShowDialog();
        // A DialogResult of null counts as cancelled, so only an explicit true takes over the
        // configuration.
        if (win.DialogResult.GetValueOrDefault())
        {
            SelectedPlugin.PluginConfig = (win as IPluginConfigWindow).PluginConfig;
            HasChanged = true;
        }
    }

    public bool Button_Properties_Plugin_CanExecute()
    {
        if (SelectedPlugin is not null)
        {
            return true;
        }

        return false;
    }

    public DelegateCommand Button_Properties_Plugin { get; private set; }

    #region SecurityControl

    /// <summary>
    /// Lets the security control use this window as owner for its own dialogs.
    /// </summary>
    public Window GetWindow()
    {
        return _window;
    }

    void ISecurityViewModel.CloseWindow()
    {
       // not used here -> ok returns from element editor, not selection window
    }
    void ISecurityViewModel.CloseWindowOK()
    {
        //not used here -> ok returns from element editor, not selection window
    }

    private SecurityControlViewModel _securityControlViewModel;
    /// <summary>
    /// If the control is removed while tab index 4 is selected, the selection falls back to tab 0.
    /// </summary>
    public SecurityControlViewModel SecurityControlViewModel
    {
        get => _securityControlViewModel;
        set
        {
            if (SetProperty(ref _securityControlViewModel, value))
            {
                if (value == null && SelectedTabIndex == 4)
                {
                    SelectedTabIndex = 0;
                }
            }
        }
    }

    private bool _isSecurityControlVisible = true;
    public bool IsSecurityControlVisible
    {
        get { return _isSecurityControlVisible; }
        set { SetProperty(ref _isSecurityControlVisible, value); }
    }
    private bool _isSecurityRulesEnabled = true;//wentn ot false after checking that actually tries to gets and overwrites with false with negative result
    public bool IsSecurityRulesEnabled
    {
        get { return _isSecurityRulesEnabled; }
        set { SetProperty(ref _isSecurityRulesEnabled, value); }
    }
    /// <summary>
    /// True for tenant or root administrators of the hierarchy provider.
    /// </summary>
    public bool IsTenantOrRoot => _hierarchyProvider.IsTenantAdmin || _hierarchyProvider.IsRootAdmin;

    public void SetMode(bool advanced)
    {
        //not used here -> elemtns always use advanced security control
    }

    public void RefreshIsAdvancedEnabled()
    {
        //not used here
    }

    /// <summary>
    /// Marks security changes pending, which enables Apply and OK and locks the dropdowns until the
    /// next SetLoading(false).
    /// </summary>
    public void IsDirty()
    {
        _securityIsDirty = true;
        Button_Apply.RaiseCanExecuteChanged();
        Button_OK.RaiseCanExecuteChanged();
        DropDownsEnabled = false;
    }

    public void RefreshButtons()
    {
        //not used here
    }

    #endregion

    #region Culture
    private int _selectedTabIndex;
    public int SelectedTabIndex
    {
        get => _selectedTabIndex;
        set
        {
            if (SetProperty(ref _selectedTabIndex, value))
            {
                IsCulturePanelVisible = _selectedTabIndex <= 1; // tabs 0 and 1 contain culture position dependent fields
            }
        }
    }

    private bool _isCulturePanelVisible;
    public bool IsCulturePanelVisible
    {
        get => _isCulturePanelVisible;
        set => SetProperty(ref _isCulturePanelVisible, value);
    }

    private List<CultureVisual> _availableCultures;
    public List<CultureVisual> AvailableCultures
    {
        get { return _availableCultures; }
        set { SetProperty(ref _availableCultures, value); }
    }

    private CultureVisual _selectedCulture;
    /// <summary>
    /// On a change, captions edited under the previous culture can first be saved for that culture;
    /// otherwise, and on the first assignment when there is no previous culture, the captions are
    /// reloaded for the new culture.
    /// </summary>
    public CultureVisual SelectedCulture
    {
        get
        {
            return _selectedCulture;
        }
        set
        {
            // The old name is read before SetProperty replaces the value, so the save below
            // targets the culture the captions were edited in.
            string oldCultureName = _selectedCulture?.Name;
            if (SetProperty(ref _selectedCulture, value))
            {
                if (CaptionIsDirty && oldCultureName is not null)
                {
                    if (CommonService.MessageBoxHelper.QueryYesNo(_window, Localization.FieldSelection_Question_ChangedCulture))
                    {
                        Save(oldCultureName);
                        return;// dont check LoadCaptions is called in Save->Directly!
                    }
                }
                // Uses the culture-switch branch of LoadCaptions, which reloads only the format's
                // own translations.
                LoadCaptions();
            }
        }
    }

    private bool _isCulturesEnabled = true;
    public bool IsCulturesEnabled
    {
        get => _isCulturesEnabled;
        set => SetProperty(ref _isCulturesEnabled, value);
    }
    #endregion
}
