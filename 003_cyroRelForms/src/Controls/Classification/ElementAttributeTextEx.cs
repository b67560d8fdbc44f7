/*
 * Edits a text field that can act as plain text, a telephone number with a call button, a file
 * link, an e-mail list or a pick list. The constructor prepares only the button and commands for
 * the telephone and file formats. The editing mode and lookup values are set later by SetFormat,
 * which reads whatever Text holds at that moment. Text changes mark the view model dirty and
 * refresh the call button. SelectedLookupValue writes through to Text. The indexer validates the
 * lookup or text column by mode, and GetValueAsString returns the matching value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Forms.Services;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;

namespace cyroRel.Forms.Controls.Classification;

/// <summary>
///     A text field attribute with format support: plain text, lookup (predefined values or repository),
///     call number, file link and email (multi-value).
/// </summary>
public class ElementAttributeTextEx : ElementAttribute, IDataErrorInfo
{
    private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<ElementAttributeTextEx>();

    private readonly char _separatorChar;
    /// <summary>
    /// Not readonly because SetFormat assigns it after construction. Until then it holds the enum's
    /// default value.
    /// </summary>
    private CustomFormats _format;

    /// <summary>
    /// Kept opposite to each other by the IsFocused setter.
    /// </summary>
    private bool _isFocusedLookup;
    private bool _isFocusedText;
    private bool _isVisibleText;
    /// <summary>
    /// Created only for the telephone format. For other formats it stays null, and the Text
    /// setter's null-conditional call skips it.
    /// </summary>
    private CallNumberButtonCommand _buttonCommand;
    private DelegateCommand _button_EditLink;
    private DelegateCommand _open_Hyperlink;
    private Image _buttonIcon;
    private Visibility _buttonVisibility;
    private string _text;
    private bool _isRequiredText;
    private bool _isLookup;
    private bool _isLink;
    private bool _isTextField;
    private CollectionView _lookupValues;
    private string _selectedLookupValue;

    public override ElementAttributeType ElementAttributeType => ElementAttributeType.Text;

    #region **--Constructors--**

    public ElementAttributeTextEx(ElementFieldViewSettings setting, ClassificationDefaultElementViewModel viewModel, ErrorCollectorTracker tracker)
        : base(setting.MaxLength, !setting.ReadOnly, setting.Field, viewModel, tracker)
    {
        _separatorChar = setting.SeparatorChar;
        if (setting.Format == CustomFormats.Text_TelNumber)
        {
            // The lambda reads Text when the command runs, so it always uses the current number,
            // not the value at construction.
            ButtonCommand = new CallNumberButtonCommand(() => Text);
            // Image is a WPF element with thread affinity, so it is created inside
            // DispatcherHelper.InvokeUi rather than inline.
            DispatcherHelper.InvokeUi(() => ButtonContent = ButtonCommand.GetButtonImage());
            ButtonVisibility = Visibility.Visible;
        }
        else if (setting.Format == CustomFormats.File)
        {
            // Hidden, unlike Collapsed, still reserves the button's layout space.
            ButtonVisibility = Visibility.Hidden;
            // The link commands exist only for the File format. For every other format
            // Button_EditLink and Open_Hyperlink stay null.
            Button_EditLink = new DelegateCommand(Button_EditLink_Execute, Button_EditLink_CanExecute);
            Open_Hyperlink = new DelegateCommand(Open_Hyperlink_Execute, Open_Hyperlink_CanExecute);
        }
        else
        {
            ButtonVisibility = Visibility.Hidden;
        }
    }

    #endregion

    #region **--Methods--**

    public void SetFormat(CustomFormats format, string extendedData, int lookupRepositoryId)
    {
        // Lookup values here preselect _text as it stands, even when it is null or not in the
        // list. The field is set directly, so Text and the dirty flag are untouched.
        _format = format;

        switch (format)
        {
            case CustomFormats.Text_Lookup:
                _isLookup = true;
                if (!string.IsNullOrEmpty(extendedData))
                {
                    // Example: "A;B; ;A" becomes A, B, A, because blank entries are dropped but
                    // duplicates are kept.
                    var lookupValues = extendedData.Split(';').ToList();
                    for (var i = 0; i < lookupValues.Count; i++)
                        lookupValues[i] = lookupValues[i].Trim();
                    lookupValues.RemoveAll(string.IsNullOrEmpty);

                    _lookupValues = new CollectionView(lookupValues);
                    _selectedLookupValue = _text;
                }
                break;
            case CustomFormats.Text_LookupRep:
                _isLookup = true;
                if (lookupRepositoryId > 0)
                {
                    // RunSync blocks the caller until the repository lookup returns.
                    var lookupValuesResult = AsyncHelpers.RunSync(() => 
                        HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetLookupValuesAsync(lookupRepositoryId, null, null));
                    if (lookupValuesResult.IsSuccess && lookupValuesResult.Result != null)
                    {
                        // Each row's VALUE column becomes one entry before the same trimming and
                        // blank removal.
                        var lookupValues = lookupValuesResult.Result.Select(x => x["VALUE"].ToString()).ToList();
                        for (var i = 0; i < lookupValues.Count; i++)
                            lookupValues[i] = lookupValues[i].Trim();
                        lookupValues.RemoveAll(string.IsNullOrEmpty);

                        _lookupValues = new CollectionView(lookupValues);
                        _selectedLookupValue = _text;
                    }
                }
                break;
            case CustomFormats.File:
                // Link mode needs a non-empty text when SetFormat runs. If Text is filled only
                // afterwards, the field stays in text mode.
                if (!string.IsNullOrEmpty(_text))
                    _isLink = true;
                else
                    _isTextField = true;
                break;
            default:
                _isTextField = true;
                break;
        }
    }

    public void Button_EditLink_Execute()
    {
        // Turns link display into an editable text box. Both setters notify the view.
        IsLink = false;
        IsTextField = true;
    }

    public bool Button_EditLink_CanExecute() => IsEnabled;

    public void Open_Hyperlink_Execute()
    {
        // A text with this prefix is published as an OpenItemURIsRequestedEvent. Any other text
        // goes to ProcessHelper.StartURL, and failures are logged and not rethrown.
        if (_text.StartsWith("nornenia-item://"))
        {
            EventAggregatorService.Instance.EventAggregator
                                  .GetEvent<OpenItemURIsRequestedEvent>()
                                  .PublishOneS(_text);
            return;
        }

        try
        {
            ProcessHelper.StartURL(_text);
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Failed to start a new process for _text={Text}", _text);
        }
    }

    public bool Open_Hyperlink_CanExecute() => IsEnabled;

    #endregion

    #region **--Properties--**

    public override bool IsFocused
    {
        get { return _isLookup; }
        // Sets the focus flag for the current mode's editor and clears the other one.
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

    public bool IsVisibleText
    {
        get => _isVisibleText;
        set { this.SetProperty(ref _isVisibleText, value); }
    }

    public CallNumberButtonCommand ButtonCommand
    {
        get => _buttonCommand;
        set => SetProperty(ref _buttonCommand, value);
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

    public Image ButtonContent
    {
        get => _buttonIcon;
        set => SetProperty(ref _buttonIcon, value);
    }

    public Visibility ButtonVisibility
    {
        get => _buttonVisibility;
        set => SetProperty(ref _buttonVisibility, value);
    }

    public string Text
    {
        get { return _text; }
        set
        {
            _text = value;
            ViewModel.IsDirty = true;
            Notify(nameof(Text));
            // The call command reads Text, so its CanExecute is re-queried on every change.
            ButtonCommand?.RaiseCanExecuteChanged();
        }
    }

    public string CaptionText { get; set; }

    public bool IsRequiredText
    {
        get { return _isRequiredText; }
        set
        {
            _isRequiredText = value;
            // Mirrors the flag into the base _isRequired so both required flags agree when set
            // through this property.
            _isRequired = value;
            Notify(nameof(IsRequiredText));
        }
    }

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
            // The guard stops reselection from dirtying the view model. A real change goes through
            // Text, which marks it dirty and refreshes the button.
            if (_selectedLookupValue != value)
            {
                _selectedLookupValue = value;
                Text = _selectedLookupValue;
                Notify(nameof(SelectedLookupValue));
            }
        }
    }

    [Obsolete("Not used in WPF!", true)]
    public string Error => null;

    public string this[string columnName]
    {
        get
        {
            var errorMessage = string.Empty;
            // SelectedLookupValue is checked only in lookup mode, and only for emptiness. Text is
            // checked only in text mode, for emptiness, length and e-mail format. With only IsLink
            // set, neither column yields an error.
            switch (columnName)
            {
                case nameof(SelectedLookupValue):
                    if (IsRequiredText && string.IsNullOrEmpty(SelectedLookupValue) && IsLookup)
                        errorMessage = Localization.ValidationError_FieldEmpty;
                    break;
                case nameof(Text):
                    if (IsTextField)
                    {
                        if (IsRequiredText && string.IsNullOrWhiteSpace(Text))
                            errorMessage = Localization.ValidationError_FieldEmpty;
                        else
                        {
                            // Length is enforced only for a positive MaxLength, so zero means
                            // unlimited. Example: MaxLength 10 and 12 characters formats the
                            // message with 10 and 12. The e-mail check runs only when the length
                            // passes, so one message at most.
                            if (MaxLength > 0 && Text?.Length > MaxLength)
                                errorMessage = string.Format(Localization.ValidationError_TextToLong, MaxLength, Text.Length);
                            else if (_format == CustomFormats.Text_EMail && !string.IsNullOrEmpty(Text))
                            {
                                // Each trimmed, non-blank piece is matched against
                                // EmailAddressRegex, and the first rejected piece is named in the
                                // message and ends the loop.
                                foreach (var email in Text.Split(_separatorChar))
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
                    }
                    break;
            }

            // Update is called for every column, including those with an empty message.
            ErrorCollector.Update(columnName, errorMessage);
            return errorMessage;
        }
    }

    internal override string GetValueAsString()
    {
        // Lookup mode returns the selection, which SetFormat may have copied from Text without it
        // being in the list.
        if (!_isLookup)
            return _text;
        return _selectedLookupValue;
    }

    #endregion
}
