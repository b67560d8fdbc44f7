using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Forms.Controls.Settings;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.FieldSelection;

public partial class FieldSelectionViewModel
{
    /// <summary>
    /// element: the element whose context menu opened the window (its site is preselected), or null.
    /// preSelectFormatId / preSelectElementType: the format and element type selected once the site is loaded.
    /// </summary>
    public FieldSelectionViewModel(FieldSelectionWindow window, HierarchyElement element, int preSelectFormatId = 0, ElementType preSelectElementType = 0)
    {
        _window = window;
        _activeElement = element;
        _preSelectFormatId = preSelectFormatId;
        _preSelectElementType = preSelectElementType;

        // The settings an element format can carry (the provider is created per selected format).
        _settingsNames = SettingsNameCollector.ForLevel(SettingsLevel.Format);

        _lookupRepositories = new List<LookupRepositoryVisual>();
        HierarchySites = new ObservableCollection<FirstLevelItemVisual>();
        ElementTypes = new ObservableCollection<ElementTypeVisual>(HierarchyElement.AllowedChildTypes(ElementType.Root)
            .OrderBy(t => (int)t).Select(t => new ElementTypeVisual(t)));
        ElementFormats = new ObservableCollection<ElementFormatInfoVisual>();
        ElementFieldViewSettingsCollection = new ObservableCollection<ElementFieldViewSettingsVisual>();
        DocumentFieldViewSettingsCollection = new ObservableCollection<DocumentFieldViewSettingsVisual>();
        PluginsCollection = new ObservableCollection<PluginInfoVisual>();

        // One "add" entry per classification plugin the client loaded.
        PluginNames = new ObservableCollection<string>(MainViewModel.pluginManager?.classificationPlugins?.GetPluginNames() ?? Enumerable.Empty<string>());
        PluginContextMenus = new ObservableCollection<PluginContextMenuItem>(PluginNames.Select(name => new PluginContextMenuItem(name, this)));

        // Captions are edited per culture; the client's language is selected first (without the setter, nothing is loaded yet).
        AvailableCultures = CultureVisual.GetAllWithoutCountry();
        string language = _hierarchyProvider.Configuration?.Language;
        _selectedCulture = AvailableCultures.FirstOrDefault(c => string.Equals(c.Name, language, System.StringComparison.OrdinalIgnoreCase))
                           ?? AvailableCultures.FirstOrDefault();

        // The system default format (id 0, localization area "EF-0"): the reset source of every field and, by the
        // localization ids of its fields, the key of the default captions.
        _systemDefaultElementformat = new Dictionary<int, string>();
        var defaultFormat = AsyncHelpers.RunSync(() => _hierarchyProvider.ElementFormat_GetByIdAsync(0));
        if (defaultFormat.IsSuccess && defaultFormat.Result != null)
        {
            DefaultElementFormat = defaultFormat.Result;
            foreach (var setting in DefaultElementFormat.ElementFieldViewSettings ?? new List<ElementFieldViewSettings>())
                if (setting.LocID > 0) _systemDefaultElementformat[setting.LocID] = setting.Field.ToString();
            foreach (var setting in DefaultElementFormat.DocumentFieldViewSettings ?? new List<DocumentFieldViewSettings>())
                if (setting.LocID > 0) _systemDefaultElementformat[setting.LocID] = setting.Field.ToString();
        }
        else
        {
            _log.Error(defaultFormat.Exception, "Loading the system default element format failed");
        }

        FieldSelectionViewModel_FolderHelper = new FieldSelectionViewModel_FolderCommandsHelper(this);
        FieldSelectionViewModel_DocumentHelper = new FieldSelectionViewModel_DocumentCommandsHelper(this);

        Button_Reset = new DelegateCommand(Button_Reset_Execute, Button_Reset_CanExecute);
        Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
        Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
        Button_Apply = new DelegateCommand(Button_Apply_Execute, Button_Apply_CanExecute);
        Button_Delete = new DelegateCommand(Button_Delete_Execute, Button_Delete_CanExecute);
        Button_Rename = new DelegateCommand(Button_Rename_Execute, Button_Rename_CanExecute);
        Button_Copy = new DelegateCommand(Button_Copy_Execute, Button_Copy_CanExecute);
        Button_Up_Plugin = new DelegateCommand(Button_Up_Plugin_Execute, Button_Up_Plugin_CanExecute);
        Button_Down_Plugin = new DelegateCommand(Button_Down_Plugin_Execute, Button_Down_Plugin_CanExecute);
        Button_Add_Plugin = new DelegateCommand(Button_Add_Plugin_Execute, Button_Add_Plugin_CanExecute);
        Button_Delete_Plugin = new DelegateCommand(Button_Delete_Plugin_Execute, Button_Delete_Plugin_CanExecute);
        Button_Properties_Plugin = new DelegateCommand(Button_Properties_Plugin_Execute, Button_Properties_Plugin_CanExecute);
        IsVisibleChangedCommand = new DelegateCommand<object>(IsVisibleChangedCommand_Execute);
    }
}
