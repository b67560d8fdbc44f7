/*
 * Backs the dialog that creates a child element under a selected hierarchy element, where the user
 * picks a child type allowed under the parent, a format for that type, and a name. Choosing a type
 * reloads the format list from the hierarchy provider, ranks it by the counts fetched once for the
 * parent, and preselects an entry. Format change and delete events from the event aggregator
 * reload or prune the list while the dialog is open. The name is validated through IDataErrorInfo
 * and optionally checked for uniqueness before OK writes type, format id and name onto the window
 * and closes it. Provider calls are run synchronously on the calling thread, and Dispose must be
 * called to drop the event subscriptions.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Forms.Controls.FieldSelection;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.View;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.ViewModel;

public class NewElementViewModel : ViewModelBase, IDataErrorInfo, IDisposable
{
    #region Fields

    /// <summary>
    /// The dialog this view model fills; UpdateAndCloseWindow writes the chosen type, format id and
    /// name onto it, and message boxes use it as owner.
    /// </summary>
    private readonly NewElementWindow _window;
    private readonly HierarchyElement _selectedElement;
    /// <summary>
    /// When true, the constructor replaces the start name with the provider's recommended name, and
    /// OK asks the provider whether the name is free before closing.
    /// </summary>
    private readonly bool _checkNameUniques;
    /// <summary>
    /// Format infos with counts for the parent element, fetched once in the constructor and never
    /// null (empty when the provider returns nothing). They steer the ranking and the preselection
    /// each time the format list is reloaded.
    /// </summary>
    private readonly ElementFormatInfoWithCount[] _preselectElementFormatInfoWithCount;

    private ElementTypeVisual _selectedElementType;
    private ObservableCollection<ElementFormatInfoVisual> _elementFormats;
    private ElementFormatInfoVisual _selectedElementFormat;

    private string _elementName;
    private bool _isValid;

    private static readonly ILogger _log = Log.ForContext<NewElementViewModel>();
    #endregion

    #region Commands

    public DelegateCommand Button_OK { get; }
    public DelegateCommand Button_Cancel { get; }
    public DelegateCommand Button_AddFormat { get; }

    /// <summary>
    /// Action to close the window from a click on abort or close skewer
    /// </summary>
    public Action CloseWindow { get; set; }

    /// <summary>
    /// Action to close the window from a good click on ok
    /// </summary>
    public Action CloseWindowOK { get; set; }
    #endregion

    #region Constructor

    public NewElementViewModel(HierarchyElement selectedElement, NewElementWindow window,
        string folderName, bool checkNameUniques)
    {
        // Starts valid so the OK button is not disabled before the first validation lookup runs.
        _isValid = true;

        _selectedElement = selectedElement ?? throw new ArgumentNullException(nameof(selectedElement));
        _window = window ?? throw new ArgumentNullException(nameof(window));
        _checkNameUniques = checkNameUniques;

        // An empty or null folderName falls back to the localized default name.
        if (string.IsNullOrEmpty(folderName))
        {
            _elementName = Localization.NewElement_NewFolderName;
        }
        else
        {
            _elementName = folderName;
        }

        //Command Binding
        Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
        Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
        Button_AddFormat = new DelegateCommand(Button_AddFormat_Execute, Button_AddFormat_CanExecute);

        // Only the child types allowed under the parent's type are offered, each wrapped for
        // display.
        ElementTypes = HierarchyElement.AllowedChildTypes(_selectedElement.ElementType)
            .Select(static a => new ElementTypeVisual(a))
            .ToObservableOrDefault();

        // The provider is queried for the parent element itself and blocked on until the result
        // arrives.
        HierarchyProviderResult<List<ElementFormatInfoWithCount>> preselectChildTypeAsyncResult =
            AsyncHelpers.RunSync(() => _hierarchyProvider.ElementFormat_ListMultipleForElementAsync(_selectedElement,
                _selectedElement.ElementType, true));

        // Failure, a null result and an empty list are treated alike: preselection is turned off
        // by using an empty array.
        if (preselectChildTypeAsyncResult.IsSuccess && preselectChildTypeAsyncResult.Result != null &&
            preselectChildTypeAsyncResult.Result.Count > 0)
        {
            _preselectElementFormatInfoWithCount = preselectChildTypeAsyncResult.Result.ToArray();
        }
        else
        {
            _log.Debug("Could not find any ElementFormatInfos to preselect something for element={SelectedElement}",
                _selectedElement);
            _preselectElementFormatInfoWithCount = [];
        }

        // Must exist before SelectedElementType is assigned below, because that setter reloads the
        // formats and the reload starts by clearing this collection.
        ElementFormats = [];

        //Preselect ElementType from return of method or the firstone of the allowed child types
        ElementFormatInfoWithCount preselect = _preselectElementFormatInfoWithCount.FirstOrDefault();

        // The type of the first preselect entry is chosen if it is among the allowed child types;
        // otherwise, or with no preselect entry, the first allowed type is taken, which is null
        // when none are allowed. Assigning the type loads and selects the formats.
        if (preselect != null)
        {
            ElementTypeVisual preselectChildType = ElementTypes.FirstOrDefault(x => x.Type == preselect.ElementType);
            if (preselectChildType != null)
            {
                SelectedElementType = preselectChildType;
            }
            else
            {
                SelectedElementType = ElementTypes.FirstOrDefault();
            }
        }
        else
        {
            SelectedElementType = ElementTypes.FirstOrDefault();
        }

        if (_checkNameUniques)
        {
            // With no preselect entry the name is checked against format id 0.
            int formatId = preselect?.FormatId ?? 0;

            HierarchyProviderResult<NameUnique> nameUniquesAsyncResult = AsyncHelpers.RunSync(() =>
                HierarchyProvider.Element_ValidateNameForCreateAsync(_elementName, selectedElement.ItemUri, formatId));

            // The recommended name is taken only on success with a result; otherwise the start
            // name stays.
            if (nameUniquesAsyncResult.IsSuccess && nameUniquesAsyncResult.Result != null)
            {
                _elementName = nameUniquesAsyncResult.Result.RecommendedName;
            }
        }

        // Each subscription stays active until Dispose removes it.
        _eventAggregator.GetEvent<ElementFormatChangedEvent>()
            .Subscribe(CheckAndSetOnChangedElementFormat);
        _eventAggregator.GetEvent<ElementFormatDeletedEvent>().Subscribe(CheckAndDeleteElementFormat);
    }

    public void Dispose()
    {
        _eventAggregator.GetEvent<ElementFormatChangedEvent>()
            .Unsubscribe(CheckAndSetOnChangedElementFormat);
        _eventAggregator.GetEvent<ElementFormatDeletedEvent>().Unsubscribe(CheckAndDeleteElementFormat);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Reacts to a format change only when it belongs to the currently selected type. It reloads
    /// the list and then selects the changed format by its Id, so the selection can become null if
    /// the reload no longer contains it.
    /// </summary>
    private void CheckAndSetOnChangedElementFormat(ElementFormat format)
    {
        if (SelectedElementType.Type == format.ElementType)
        {
            //it will be on GUI-Thread because its an invoke from event subscription
            //on decorated method!
            Helper.CurrentDispatcher.Invoke(() =>
            {
                bool success = LoadElementFormats_Load();

                LoadElementFormats_Select_OnElementFormatChangedEvent(success, format);
            });
        }
    }

    /// <summary>
    /// Ids of 0 or below and formats not in the current list are ignored.
    /// </summary>
    private void CheckAndDeleteElementFormat(int formatId)
    {
        if (formatId > 0)
        {
            ElementFormatInfoVisual foundItem = _elementFormats
                .FirstOrDefault(f => f.ElementFormatInfo.FormatId == formatId);
            if (foundItem != null)
            {
                Helper.CurrentDispatcher.Invoke(() =>
                {
                    // The selection is captured before removal so it can be restored by id. If the
                    // removed format was the selected one, the lookup finds nothing and the first
                    // remaining format, or null, is selected.
                    int? currentSelectedFormatId = SelectedElementFormat?.ElementFormatInfo.FormatId;
                    ElementFormats.Remove(foundItem);

                    SelectedElementFormat =
                        ElementFormats.FirstOrDefault(f => f.ElementFormatInfo.FormatId == currentSelectedFormatId);

                    if (SelectedElementFormat == null)
                    {
                        SelectedElementFormat = ElementFormats.FirstOrDefault();
                    }
                });
            }
        }
    }

    /// <summary>
    /// The loader reports whether the provider returned any formats, and the selector uses that to
    /// pick the preselection or fall back to the default format.
    /// </summary>
    private void LoadElementFormatsOnChangedElementType()
    {
        bool success = LoadElementFormats_Load();

        LoadElementFormats_Select_OnSelectedElementTypeChanged(success);
    }

    /// <summary>
    /// Loads ElementFormats in ElementFormats property
    /// </summary>
    private bool LoadElementFormats_Load()
    {
        // The previous selection is kept so it can be restored by format id after the list is
        // rebuilt.
        ElementFormatInfoVisual selectedElementFormat = SelectedElementFormat;

        ElementFormats.Clear();


        // Formats are listed for the selected type, the parent's site, and the hierarchy id parsed
        // from the parent's item URI.
        HierarchyProviderResult<List<ElementFormatInfo>> elementFormatsResults = AsyncHelpers.RunSync(() =>
            _hierarchyProvider.ElementFormat_ListMultipleAsync(_selectedElementType.Type, _selectedElement.SiteId,
                new ItemURI(_selectedElement.ItemUri).HierarchyID));

        if (elementFormatsResults.IsSuccess && elementFormatsResults.Result != null &&
            elementFormatsResults.Result.Count > 0)
        {
            List<ElementFormatInfoVisual> items = elementFormatsResults.Result.Select(x => new ElementFormatInfoVisual(x))
                .ToList();
            // A generic default format is appended unless some name already contains "Default" or
            // "default". This check is case-sensitive for every other spelling.
            if (!items.Exists(fiv => fiv.Name.Contains("Default") || fiv.Name.Contains("default")))
            {
                items.Add(
                    new ElementFormatInfoVisual(ElementFormat.GetDefaultElementFormatInfo(ElementType.Undefined)));
            }

            // Counts from the preselect data are copied onto matching formats by id, then the list
            // is sorted by count descending and name ascending. For example, A with count 5, B
            // with 0 and C with 5 end up in the order A, C, B. Without preselect data the list is
            // sorted by name alone.
            if (_preselectElementFormatInfoWithCount.Length != 0)
            {
                foreach (ElementFormatInfoWithCount element in _preselectElementFormatInfoWithCount)
                {
                    ElementFormatInfoVisual foundItem =
                        items.FirstOrDefault(x => x.ElementFormatInfo.FormatId == element.FormatId);
                    if (foundItem != null)
                    {
                        foundItem.Count = element.Count;
                    }
                }

                items = items.OrderByDescending(x => x.Count)
                    .ThenBy(x => x.Name)
                    .ToList();
            }
            else
            {
                items = items.OrderBy(x => x.Name).ToList();
            }

            // The collection is replaced rather than refilled, so bindings receive a new instance
            // through the property setter.
            ElementFormats = items.ToObservableOrDefault();

            // Restoring by id yields null when the previous format is missing from the new list;
            // the caller then chooses a selection.
            if (selectedElementFormat != null)
            {
                SelectedElementFormat =
                    ElementFormats.FirstOrDefault(f => f.ElementFormatInfo.FormatId ==
                                                       selectedElementFormat.ElementFormatInfo.FormatId);
            }

            return true;
        }

        // On failure the collection is left empty, and the callers add the default format.
        return false;
    }

    private void LoadElementFormats_Select_OnSelectedElementTypeChanged(bool success)
    {
        if (success)
        {
            // Among preselect entries of the current type, the one with the highest count wins. If
            // its format is not in the loaded list, the first format is selected instead.
            if (_preselectElementFormatInfoWithCount.Length != 0)
            {
                //preselect the mosted one
                ElementFormatInfoWithCount preSelectElementFormatFromCountAndType = _preselectElementFormatInfoWithCount
                    .OrderByDescending(x => x.Count)
                    .FirstOrDefault(x => x.ElementType == SelectedElementType.Type);

                ElementFormatInfoVisual elementFormatToSelect = null;
                if (preSelectElementFormatFromCountAndType != null)
                {
                    elementFormatToSelect = ElementFormats.FirstOrDefault(x =>
                        x.ElementFormatInfo.FormatId == preSelectElementFormatFromCountAndType.FormatId);
                }

                if (elementFormatToSelect != null)
                {
                    SelectedElementFormat = elementFormatToSelect;
                }
                else
                {
                    SelectedElementFormat = ElementFormats.FirstOrDefault();
                }
            }
            else
            {
                SelectedElementFormat = ElementFormats.FirstOrDefault();
            }
        }
        else
        {
            // Without provider formats, the generic default format becomes the only entry and is
            // selected.
            ElementFormats.Add(
                new ElementFormatInfoVisual(ElementFormat.GetDefaultElementFormatInfo(ElementType.Undefined)));
            SelectedElementFormat = ElementFormats.FirstOrDefault();
        }
    }

    private void LoadElementFormats_Select_OnElementFormatChangedEvent(bool success,
        ElementFormat selectedElementFormat)
    {
        if (success)
        {
            // Selects the changed format by Id. There is no fallback here, so a missing Id leaves
            // nothing selected.
            SelectedElementFormat = ElementFormats.FirstOrDefault(f => f.ElementFormatInfo.FormatId ==
                                                                       selectedElementFormat.Id);
        }
        else
        {
            ElementFormats.Add(
                new ElementFormatInfoVisual(ElementFormat.GetDefaultElementFormatInfo(ElementType.Undefined)));
            SelectedElementFormat = ElementFormats.FirstOrDefault();
        }
    }

    #endregion

    #region Properties

    public ObservableCollection<ElementTypeVisual> ElementTypes { get; }

    public ElementTypeVisual SelectedElementType
    {
        get => _selectedElementType;
        set
        {
            // The reload runs only when the type actually changes, so assigning the same type
            // again does not query the provider.
            if (SetProperty(ref _selectedElementType, value))
            {
                LoadElementFormatsOnChangedElementType();
            }
        }
    }

    public ObservableCollection<ElementFormatInfoVisual> ElementFormats
    {
        get => _elementFormats;
        private set => SetProperty(ref _elementFormats, value);
    }

    public ElementFormatInfoVisual SelectedElementFormat
    {
        get => _selectedElementFormat;
        set
        {
            // The OK command depends on a selected format, so it is re-evaluated on each change.
            if (SetProperty(ref _selectedElementFormat, value))
            {
                Button_OK.RaiseCanExecuteChanged();
            }
        }
    }

    public string ElementName
    {
        get => _elementName;
        set => SetProperty(ref _elementName, value);
    }

    #endregion

    #region Commands

    public bool Button_AddFormat_CanExecute()
    {
        return _selectedElementType != null && _selectedElementFormat != null;
    }

    public void Button_AddFormat_Execute()
    {
        // Opens the field selection dialog modally for the parent, the selected format id and the
        // selected type. Both selections must be non-null, which the CanExecute check above
        // enforces.
        FieldSelectionWindow fieldSelectionWindow = new FieldSelectionWindow(_selectedElement,
            _selectedElementFormat.ElementFormatInfo.FormatId,
            _selectedElementType.Type);
        Helper.SetWindowOwner(fieldSelectionWindow);
        fieldSelectionWindow.ShowDialog();
    }

    public bool Button_OK_CanExecute()
    {
        return _selectedElementType != null && _selectedElementFormat != null && IsValid;
    }

    public void Button_OK_Execute()
    {
        // Surrounding whitespace is trimmed before the uniqueness check and before the name is
        // handed to the window.
        string newName = ElementName.Trim();

        if (_checkNameUniques)
        {
            HierarchyProviderResult<NameUnique> result = AsyncHelpers.RunSync(() =>
                _hierarchyProvider.Element_ValidateNameForCreateAsync(newName,
                    _selectedElement.ItemUri, _selectedElementFormat.ElementFormatInfo.FormatId));

            // A successful call with a null result means the name is free. A non-null result means
            // it exists, and the user may accept the recommended name instead. Answering no leaves
            // the dialog open.
            if (result.IsSuccess)
            {
                if (result.Result == null)
                {
                    UpdateAndCloseWindow(newName);
                }
                else
                {
                    string nameExist = result.Result.NameAlreadyExistsMessage(newName);

                    if (CommonService.MessageBoxHelper.QueryYesNo(_window, nameExist))
                    {
                        UpdateAndCloseWindow(result.Result.RecommendedName);
                    }
                }
            }
            else
            {
                // A failed provider call blocks closing and shows an error instead.
                CommonService.MessageBoxHelper.ShowFailure(_window, Localization.Classification_ErrorNameUnique);
            }
        }
        else
        {
            UpdateAndCloseWindow(newName);
        }
    }

    /// <summary>
    /// CloseWindowOK must be assigned by the view before OK can complete. The window properties are
    /// set first so they are in place when the dialog closes.
    /// </summary>
    private void UpdateAndCloseWindow(string newName)
    {
        _window.SelectedElementFormatId = _selectedElementFormat.ElementFormatInfo.FormatId;
        _window.SelectedElementType = _selectedElementType.Type;
        _window.ElementName = newName;
        CloseWindowOK();
    }

    public bool Button_Cancel_CanExecute()
    {
        return true;
    }

    public void Button_Cancel_Execute()
    {
        CloseWindow();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Set as a side effect of each validation lookup through the indexer. Each change re-evaluates
    /// the OK command.
    /// </summary>
    public bool IsValid
    {
        get => _isValid;
        set
        {
            if (SetProperty(ref _isValid, value))
            {
                Button_OK.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Marked obsolete as an error, so any code referencing it fails to compile; it always returns
    /// null.
    /// </summary>
    [Obsolete("Not used in WPF!", true)]
    public string Error => null;

    public string this[string columnName]
    {
        get
        {
            string result = string.Empty;

            // Only ElementName is validated: whitespace-only or empty names, and names rejected by
            // PathHelper.IsValidFolderName, produce a localized message. An empty string means the
            // value is valid.
            if (columnName == nameof(ElementName))
            {
                if (string.IsNullOrWhiteSpace(ElementName))
                {
                    result = Localization.ValidationError_FieldEmpty;
                }
                else if (!PathHelper.IsValidFolderName(ElementName))
                {
                    result = Localization.ValidationError_InvalidFileNameChars;
                }
            }

            IsValid = result == string.Empty;
            return result;
        }
    }
    #endregion
}
