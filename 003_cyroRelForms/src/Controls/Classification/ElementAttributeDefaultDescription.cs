/*
 * An editable field bound to an element's description, whose constructor picks a display mode from
 * the field format: a lookup list, a hyperlink or a plain text box. Lookup entries come from
 * semicolon-separated text in the settings or from a repository query that runs synchronously, and
 * the first selection is the entry equal to the current description, or else the first entry.
 * Picking a lookup value writes it to Description, which marks the owning view model dirty. The
 * string indexer checks Description for the required rule and for email addresses split by a
 * separator, and passes each result to the error collector.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Forms.Services;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Resources;
using cyroRel.Utils;

namespace cyroRel.Forms.Controls.Classification;

/// <summary>
///     Attribute that is based on the level default description. Supports plain text, lookup values
///     (predefined values or repository), email validation and file links.
/// </summary>
public class ElementAttributeDefaultDescription : ElementAttribute, IDataErrorInfo
{
    private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<ElementAttributeDefaultDescription>();

    private readonly CustomFormats _format;
    /// <summary>
    /// Splits Description into several email addresses during validation, so one field can hold a
    /// delimited list.
    /// </summary>
    private readonly char _separatorChar;

    /// <summary>
    /// These two focus flags are only set through the IsFocused setter, which keeps them opposite
    /// to each other.
    /// </summary>
    private bool _isFocusedLookup;
    private bool _isFocusedText;
    private bool _isVisible;
    private DelegateCommand _button_EditLink;
    private DelegateCommand _open_Hyperlink;
    private string _description;
    private bool _isLookup;
    private bool _isLink;
    private bool _isTextField;
    private CollectionView _lookupValues;
    private string _selectedLookupValue;

    public override ElementAttributeType ElementAttributeType => ElementAttributeType.DefaultDescription;

    #region **--Constructors--**

    /// <summary>
    /// The base class receives editability as the inverse of setting.ReadOnly. The element's
    /// description is copied once here; later edits go through Description.
    /// </summary>
    public ElementAttributeDefaultDescription(ElementFieldViewSettings setting, HierarchyElement element, ClassificationDefaultElementViewModel viewModel, ErrorCollectorTracker tracker) 
        : base(setting.MaxLength, !setting.ReadOnly, setting.Field, viewModel, tracker)
    {
        _description = element.Description;
        CaptionDescription = setting.Caption;
        _isRequired = setting.IsRequired;
        _format = setting.Format;
        _separatorChar = setting.SeparatorChar;

        Button_EditLink = new DelegateCommand(Button_EditLink_Execute, Button_EditLink_CanExecute);
        Open_Hyperlink = new DelegateCommand(Open_Hyperlink_Execute, Open_Hyperlink_CanExecute);

        // File fields with a non-empty description start as a clickable link, and empty ones start
        // as a text box. Every format without a case of its own gets a text box.
        switch (setting.Format)
        {
            case CustomFormats.Text_Lookup:
                _isLookup = true;
                if (!string.IsNullOrEmpty(setting.ExtendedData))
                {
                    // For example, "A; B ;;C" becomes ["A", "B", "C"] after trimming and removing
                    // empty entries.
                    var lookupValues = setting.ExtendedData.Split(';').ToList();
                    for (var i = 0; i < lookupValues.Count; i++)
                        lookupValues[i] = lookupValues[i].Trim();
                    lookupValues.RemoveAll(string.IsNullOrEmpty);

                    _lookupValues = new CollectionView(lookupValues);

                    // If the description is not in the list, the first entry is selected. For
                    // example, description "X" with list [A, B] selects "A", but _description
                    // stays "X" until the user picks a value. An empty list leaves the selection
                    // null.
                    var res = lookupValues.FirstOrDefault(x => x.Equals(_description));
                    if (string.IsNullOrEmpty(res) && lookupValues.Count > 0)
                        _selectedLookupValue = _lookupValues.GetItemAt(0) as string;
                    else
                        _selectedLookupValue = res;
                }
                break;
            case CustomFormats.Text_LookupRep:
                _isLookup = true;
                if (setting.LookupRepositoryId > 0)
                {
                    // The constructor blocks until the async query finishes. A repository id of
                    // zero or less skips the query. A failed or null result leaves LookupValues
                    // and SelectedLookupValue null.
                    var lookupValuesResult = AsyncHelpers.RunSync(() => 
                        HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetLookupValuesAsync(setting.LookupRepositoryId, null, null));
                    if (lookupValuesResult.IsSuccess && lookupValuesResult.Result != null)
                    {
                        // Each returned row supplies its "VALUE" column, converted to a string.
                        var lookupValues = lookupValuesResult.Result.Select(x => x["VALUE"].ToString()).ToList();
                        for (var i = 0; i < lookupValues.Count; i++)
                            lookupValues[i] = lookupValues[i].Trim();
                        lookupValues.RemoveAll(string.IsNullOrEmpty);

                        _lookupValues = new CollectionView(lookupValues);

                        var res = lookupValues.FirstOrDefault(x => x.Equals(_description));
                        if (string.IsNullOrEmpty(res) && lookupValues.Count > 0)
                            _selectedLookupValue = _lookupValues.GetItemAt(0) as string;
                        else
                            _selectedLookupValue = res;
                    }
                }
                break;
            case CustomFormats.File:
                if (!string.IsNullOrEmpty(_description))
                    _isLink = true;
                else
                    _isTextField = true;
                break;
            default:
                _isTextField = true;
                break;
        }
    }

    #endregion

    #region **--Methods--**

    /// <summary>
    /// Swaps the link display for the text box so the stored path or URL can be edited directly.
    /// </summary>
    public void Button_EditLink_Execute()
    {
        IsLink = false;
        IsTextField = true;
    }

    public bool Button_EditLink_CanExecute() => IsEnabled;

    public void Open_Hyperlink_Execute()
    {
        // Values with this prefix are published as an event for the application to open, instead
        // of being started as an external process.
        if (_description.StartsWith("nornenia-item://"))
        {
            EventAggregatorService.Instance.EventAggregator
                                  .GetEvent<OpenItemURIsRequestedEvent>()
                                  .PublishOneS(_description);
            return;
        }

        // A failure to start the URL is logged and swallowed, so the command never throws to the
        // UI.
        try
        {
            ProcessHelper.StartURL(_description);
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Failed to start a new process for _description={Description}", _description);
        }
    }

    public bool Open_Hyperlink_CanExecute() => IsEnabled;

    #endregion

    #region **--Properties--**

    /// <summary>
    /// The setter sends focus to the lookup flag or the text flag depending on the mode, and sets
    /// the other flag to the opposite value.
    /// </summary>
    public override bool IsFocused
    {
        get { return _isLookup; }
        set
        {
            if (_isLookup)
            {
                _isFocusedLookup = value;
                _isFocusedText = !value;
            }
            else
            {
                _isFocusedText = value;
                _isFocusedLookup = !value;
            }

            Notify(nameof(IsFocusedLookup));
            Notify(nameof(IsFocusedText));
        }
    }

    public bool IsFocusedLookup => _isFocusedLookup;

    public bool IsFocusedText => _isFocusedText;

    public bool IsVisible
    {
        get => _isVisible;
        set { this.SetProperty(ref _isVisible, value); }
    }

    public DelegateCommand Button_EditLink
    {
        get => _button_EditLink;
        set => SetProperty(ref _button_EditLink, value);
    }

    public DelegateCommand Open_Hyperlink
    {
        get => _open_Hyperlink;
        set => SetProperty(ref _open_Hyperlink, value);
    }

    public string Description
    {
        get { return _description; }
        set
        {
            // There is no equality check, so every assignment marks the view model dirty and
            // raises a notification, including assignments made by SelectedLookupValue.
            _description = value;
            ViewModel.IsDirty = true;
            Notify(nameof(Description));
        }
    }

    public string CaptionDescription { get; private set; }

    public bool IsLookup
    {
        get { return _isLookup; }
        set { this.SetProperty(ref _isLookup, value); }
    }

    public bool IsLink
    {
        get { return _isLink; }
        set { this.SetProperty(ref _isLink, value); }
    }

    public bool IsTextField
    {
        get { return _isTextField; }
        set { this.SetProperty(ref _isTextField, value); }
    }

    public CollectionView LookupValues
    {
        get => _lookupValues;
        set => SetProperty(ref _lookupValues, value);
    }

    public string SelectedLookupValue
    {
        get => _selectedLookupValue;
        set
        {
            // Only a real change is copied into Description. Re-selecting the same value therefore
            // does not mark the view model dirty.
            if (_selectedLookupValue != value)
            {
                _selectedLookupValue = value;
                Description = _selectedLookupValue;
                Notify(nameof(SelectedLookupValue));
            }
        }
    }

    /// <summary>
    /// Marking this obsolete as an error makes any compile-time use fail. WPF validation goes
    /// through the indexer instead.
    /// </summary>
    [Obsolete("Not used in WPF!", true)]
    public string Error => null;

    public string this[string columnName]
    {
        get
        {
            // An empty string means the column is valid, and it is reported to the collector like
            // any error.
            var errorMessage = string.Empty;
            if (columnName == nameof(Description))
            {
                // The required check treats whitespace as empty. The email check only runs when
                // the field is not required-and-blank.
                if (IsRequired && string.IsNullOrWhiteSpace(Description))
                    errorMessage = Localization.ValidationError_FieldEmpty;
                else if (_format == CustomFormats.Text_EMail && !string.IsNullOrEmpty(Description))
                {
                    foreach (var email in Description.Split(_separatorChar))
                    {
                        var trimmed = email.Trim();
                        if (!string.IsNullOrEmpty(trimmed) && !EmailAddressRegex.IsMatch(trimmed))
                        {
                            errorMessage = string.Format(Localization.ValidationError_EmailInvalid, trimmed);
                            break;
                        }
                    }
                }
            }

            // Every queried column is passed to the collector, including valid results with an
            // empty message.
            ErrorCollector.Update(columnName, errorMessage);
            return errorMessage;
        }
    }

    /// <summary>
    /// In lookup mode the selection is returned, which can differ from Description when the stored
    /// description was not among the lookup entries.
    /// </summary>
    internal override string GetValueAsString()
    {
        if (!_isLookup)
            return _description;
        return _selectedLookupValue;
    }

    #endregion
}
