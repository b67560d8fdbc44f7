/*
 * Backs one editable field of a classification form. One of the Set* methods picks the editor kind
 * (text, text block, lookup, date, number, image or file size) and loads its first value. That
 * value goes either straight into the backing field, or, when firePropertyChanged is true, through
 * the public setter, which marks the owning view model dirty and raises change notification.
 * GetValueAsString reads back the backing field that matches the chosen kind. The IDataErrorInfo
 * indexer checks each bound property against the rules for that kind and reports every result to
 * an error collector. Picking a lookup value whose repository rows have extra columns copies those
 * columns into sibling elements of the owning view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Unify.Common;
// ReSharper disable MemberCanBePrivate.Global

namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// Handles the visual repesentation of a classification element
    /// </summary>
    public class OneClassificationVisual : ViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Owning document view model: the value setters set its IsDirty flag, and
        /// SelectedLookupValue reads its ClassificationElements and writes into its
        /// _hierarchyDocument.
        /// </summary>
        private readonly ClassificationDefaultDocumentViewModel _viewModel;
        /// <summary>
        /// Gets every validation result from the indexer, keyed by property name, including empty
        /// strings for valid values.
        /// </summary>
        private readonly ErrorCollector _errorCollector;
        /// <summary>
        /// Set only by the Set* methods. It decides which backing field GetValueAsString returns
        /// and which checks the indexer runs for each property.
        /// </summary>
        private ClassificationFormat _classificationFormat;
        /// <summary>
        /// Splits ValueTextBlock into single addresses when Format is Text_EMail. Only the
        /// TextExtraField overload of SetTextBlockVisual assigns it.
        /// </summary>
        private char _separatorChar;

        //lookup
        private List<Dictionary<string, string>> _lookupRepValues;

        /// <summary>
        /// True when the first repository row has more than the three structural columns SEQID,
        /// PARENTSEQID and VALUE. It turns on copying the extra columns when a value is selected.
        /// </summary>
        private bool _hasLookupExtraFields;

        //visual properties
        private bool _isFocused;

        private bool _isEnabled;
        private bool _isReadOnly;
        private CallNumberButtonCommand _buttonCommand;
        private Image _buttonIcon;
        private Visibility _buttonVisibility;
        private string _valueText;
        private string _valueTextBlock;
        private string _valueImage;
        private DateTime? _valueDate;
        private decimal? _valueNumber;
        /// <summary>
        /// Holds the items offered by the lookup editor, built from the semicolon list or from the
        /// repository's VALUE column.
        /// </summary>
        private CollectionView _lookupValues;
        private string _selectedLookupValue;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the field view settings.
        /// </summary>
        public DocumentFieldViewSettings Settings { get; }
        /// <summary>
        /// Gets the document field.
        /// </summary>
        public DocumentField Field { get; }

        /// <summary>
        /// Assigned by the Set* methods. Text_TelNumber adds a call button, and Text_EMail turns on
        /// address checks in the indexer.
        /// </summary>
        public CustomFormats Format { get; set; }

        /// <summary>
        /// The extension used when a text field is equal document.title or document.webdavname, so it can't have additional extensions
        /// </summary>
        public string Extension { get; private set; }

        /// <summary>
        /// Taken from the settings at construction. An empty value is reported only while IsEnabled
        /// is also true.
        /// </summary>
        public bool IsRequired { get; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OneClassificationVisual" /> class.
        /// </summary>
        /// <param name="tracker">Errors colelctor tracker.</param>
        public OneClassificationVisual(ClassificationDefaultDocumentViewModel viewModel, DocumentFieldViewSettings settings, ErrorCollectorTracker tracker)
        {
            _viewModel = viewModel;
            Name = settings.Caption;
            MaxLength = settings.MaxLength;
            IsRequired = settings.IsRequired;
            Field = settings.Field;
            // Each instance gets its own collector, tagged with its runtime type and linked to the
            // shared tracker passed in.
            _errorCollector = new ErrorCollector(GetType(), tracker);
            IsEnabled = true;
            IsReadOnly = false;
            this.Settings = settings;
            // The call button stays hidden until SetTextBlockVisual is called with the telephone
            // format.
            ButtonVisibility =Visibility.Collapsed;
        }


        /// <summary>
        /// Set* pattern: with firePropertyChanged true the value goes through the setter, which
        /// skips equal values and otherwise marks the view model dirty and notifies. With false
        /// only the backing field is written, so loading a value does not dirty the document.
        /// </summary>
        public void SetTextVisual(string valueText = "", bool firePropertyChanged = false)
        {
            _classificationFormat = ClassificationFormat.Text;
            if (firePropertyChanged)
            {
                ValueText = valueText;
                return;
            }

            _valueText = valueText;
        }

        /// <summary>
        /// Same as SetTextVisual, but it also stores Extension. Validation appends Extension to
        /// ValueText to check the full file name and its length.
        /// </summary>
        public void SetWebDavNameVisual(string valueText, string extension, bool firePropertyChanged = false)
        {
            _classificationFormat = ClassificationFormat.Text;
            Extension = extension; 
            if (firePropertyChanged)
            {
                ValueText = valueText;
                return;
            }

            _valueText = valueText;
        }
       
        /// <summary>
        /// A null extraField yields an empty string. For telephone numbers the command gets a
        /// lambda, so it reads ValueTextBlock when it runs and sees later edits.
        /// </summary>
        public void SetTextBlockVisual(TextExtraField extraField,CustomFormats format,char separatorChar, bool firePropertyChanged = false)
        {
            _classificationFormat = ClassificationFormat.TextBlock;
            Format = format;

            _separatorChar = separatorChar;
            
            if (firePropertyChanged)
            {
                ValueTextBlock = extraField == null ? "" : extraField.Value;
            }
            else
            {
                _valueTextBlock = extraField == null ? "" : extraField.Value;
            }

            if (Format == CustomFormats.Text_TelNumber)
            {
                ButtonCommand = new CallNumberButtonCommand(() => ValueTextBlock);
                // The button image is created through DispatcherHelper.InvokeUi because it is a
                // WPF Image, which belongs to the UI thread.
                DispatcherHelper.InvokeUi(() =>  ButtonContent = ButtonCommand.GetButtonImage());
                ButtonVisibility = Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Unlike the other overload, this one leaves Format, the separator character and the call
        /// button untouched.
        /// </summary>
        public void SetTextBlockVisual(string valueText, bool firePropertyChanged = false)
        {
            _classificationFormat = ClassificationFormat.TextBlock;
            if (firePropertyChanged)
            {
                ValueTextBlock = valueText;
                return;
            }

            _valueTextBlock = valueText;
        }

        /// <summary>
        /// Takes extendedData as a semicolon list. For example " A; ;B " splits into " A", " ", "B
        /// ", trims to "A", "", "B", and keeps ["A","B"]. If extendedData is null or empty,
        /// LookupValues and the selection keep their earlier values.
        /// </summary>
        public void SetLookup(TextExtraField extraField, CustomFormats format, string extendedData, bool firePropertyChanged = false)
        {
            Format = format;
            _valueTextBlock = extraField == null ? "" : extraField.Value;
            _classificationFormat = ClassificationFormat.Lookup;
            if (!string.IsNullOrEmpty(extendedData))
            {
                var values = extendedData.Split(char.Parse(";")).ToList();
                for (var i = 0; i < values.Count; i++)
                {
                    values[i] = values[i].Trim();
                }
                values.RemoveAll(string.IsNullOrEmpty);
                // Writes the backing field directly, so no LookupValues change notification is
                // raised here even when firePropertyChanged is true.
                _lookupValues = new CollectionView(values);
                
                _selectedLookupValue = _valueTextBlock;

                if (firePropertyChanged)
                {
                    // The self-assignment runs the setter for its notification. ValueTextBlock
                    // already equals the value, so its guard returns early and the document is not
                    // marked dirty.
                    SelectedLookupValue = SelectedLookupValue;
                }
            }
        }
        /// <summary>
        /// Same as the TextExtraField overload, but it takes the stored value as a plain string.
        /// </summary>
        public void SetLookup(string valueText, CustomFormats format, string extendedData, bool firePropertyChanged = false)
        {
            Format = format;
            _valueTextBlock = valueText;
            _classificationFormat = ClassificationFormat.Lookup;

            if (!string.IsNullOrEmpty(extendedData))
            {
                var values = extendedData.Split(char.Parse(";")).ToList();
                for (var i = 0; i < values.Count; i++)
                {
                    values[i] = values[i].Trim();
                }
                values.RemoveAll(string.IsNullOrEmpty);
                _lookupValues = new CollectionView(values);

                _selectedLookupValue = _valueTextBlock;

                if (firePropertyChanged)
                {
                    SelectedLookupValue = SelectedLookupValue;
                }
            }
        }

        /// <summary>
        /// Loads the repository rows synchronously through AsyncHelpers.RunSync, so the calling
        /// thread blocks until the provider answers. A lookupRepositoryId of zero or less leaves
        /// all lookup state as it was.
        /// </summary>
        public void SetLookupRep(TextExtraField extraField, CustomFormats format, int lookupRepositoryId, bool firePropertyChanged = false)
        {
            Format = format;
            _valueTextBlock = extraField == null ? string.Empty : extraField.Value;
            _classificationFormat = ClassificationFormat.Lookup;
            if (lookupRepositoryId > 0)
            {
                var result = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetLookupValuesAsync(lookupRepositoryId));
                if (result.IsSuccess && result.Result != null)
                {
                    _lookupRepValues = result.Result;
                    if(_lookupRepValues.Count()>0)
                    {
                        // For example, rows keyed SEQID, PARENTSEQID, VALUE, CITY have four keys,
                        // and 4 > 3 turns on extra-field copying.
                        _hasLookupExtraFields = _lookupRepValues.First().Keys.Count > 3; //SEQID,PARENTSEQID,VALUE
                    }
                    // Every row must contain a VALUE key, since the Dictionary indexer throws on a
                    // missing key. Null, empty and whitespace-only values are dropped after
                    // trimming.
                    var values = _lookupRepValues.Select(x => x["VALUE"]?.ToString()?.Trim()).ToList();
                    values.RemoveAll(string.IsNullOrEmpty);
                    _lookupValues = new CollectionView(values);
                
                    _selectedLookupValue = _valueTextBlock;

                    if (firePropertyChanged)
                    {
                        SelectedLookupValue = SelectedLookupValue;
                    }
                }
                else
                {
                    // On failure or a null result the row cache is cleared, but _lookupValues
                    // keeps whatever it held before.
                    _lookupRepValues = null;
                }
            }
        }
        /// <summary>
        /// Same flow as the TextExtraField overload, but it takes the stored value as a plain
        /// string.
        /// </summary>
        public void SetLookupRep(string valueText, CustomFormats format, int lookupRepositoryId, bool firePropertyChanged = false)
        {
            Format = format;
            _valueTextBlock = valueText;
            _classificationFormat = ClassificationFormat.Lookup;
            if (lookupRepositoryId > 0)
            {
                var result = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetLookupValuesAsync(lookupRepositoryId));
               
                if (result.IsSuccess && result.Result != null)
                {
                    _lookupRepValues = result.Result;
                    if (_lookupRepValues.Count() > 0)
                    {
                        _hasLookupExtraFields = _lookupRepValues.First().Keys.Count > 3; //SEQID,PARENTSEQID,VALUE
                    }
                    var values = _lookupRepValues.Select(x => x["VALUE"]?.ToString()?.Trim()).ToList();
                    values.RemoveAll(x => string.IsNullOrEmpty(x));
                    _lookupValues = new CollectionView(values);

                    _selectedLookupValue = _valueTextBlock;

                    if (firePropertyChanged)
                    {
                        SelectedLookupValue = SelectedLookupValue;
                    }
                }
                else
                {
                    _lookupRepValues = null;
                }
            }
        }
        /// <summary>
        /// The date goes through CheckDate before it is stored. The mask is kept for the date
        /// editor.
        /// </summary>
        public void SetDateVisual(CustomFormats format, DateTime? valueDate, string mask, bool firePropertyChanged = false)
        {
            Format = format;
            _valueDate = valueDate.CheckDate();
            _classificationFormat = ClassificationFormat.Date;
            ValueDateMask = mask;
            if (firePropertyChanged)
            {
                // The ValueDate setter sets IsDirty even when the value is unchanged, so
                // firePropertyChanged true always dirties the document here.
                ValueDate = ValueDate;
            }
        }

        public void SetDateVisual(CustomFormats format, DateTimeExtraField extraField, string mask, bool firePropertyChanged = false)
        {
            Format = format;
            // A null extraField gives a null date before CheckDate runs.
            _valueDate = extraField?.Value;
            _valueDate = _valueDate.CheckDate();
            _classificationFormat = ClassificationFormat.Date;
            ValueDateMask = mask;
            if (firePropertyChanged)
            {
                ValueDate = ValueDate;
            }
        }
        /// <summary>
        /// Stores the mask and currency sign for the number editor. A null extraField leaves the
        /// number empty.
        /// </summary>
        public void SetNumberVisual(CustomFormats format, NumberExtraField extraField, string mask, string currencySign, bool firePropertyChanged = false)
        {
            Format = format;
            _valueNumber = extraField?.Value;
            _classificationFormat = ClassificationFormat.Number;
            ValueNumberMask = mask;
            CurrencySign = currencySign;
            if (firePropertyChanged)
            {
                // The ValueNumber setter has no equality guard, so this self-assignment notifies
                // and marks the document dirty.
                ValueNumber = ValueNumber;
            }
        }

        [Obsolete("currently not used/needed")]
        public void SetImageVisual(string valueImage = "", bool firePropertyChanged = false)
        {
            // Replaces the default disabled command with one whose CanExecute always returns true.
            Button_SelectImage = new DelegateCommand(Button_SelectImage_Execute, Button_SelectImage_CanExecute);
            _valueImage = valueImage;
            _classificationFormat = ClassificationFormat.Image;
            if (firePropertyChanged)
            {
                ValueImage = ValueImage;
            }
        }

        /// <summary>
        /// ValueFileSize is a plain auto-property, so assigning it raises no notification and
        /// touches no dirty flag.
        /// </summary>
        public void SetTextFileSize(long fileSize, bool firePropertyChanged = false)
        {
            ValueFileSize = fileSize;
            _classificationFormat = ClassificationFormat.TextFileSize;
            if (firePropertyChanged)
            {
                ValueFileSize = ValueFileSize;
            }
        }

        /// <summary>
        /// Returns the backing field for the current format. Dates and numbers use ToString with
        /// the current culture and give null when empty. An unknown format also returns null.
        /// </summary>
        internal string GetValueAsString()
        {
            switch (_classificationFormat)
            {
                    case ClassificationFormat.Date:
                        return _valueDate?.ToString();
                    case ClassificationFormat.Image:
                        return _valueImage;
                    case ClassificationFormat.Lookup:
                        // Returns the selection rather than _valueTextBlock. The two match
                        // whenever the selection is set through the setter or a Set* method.
                        return _selectedLookupValue;
                    case ClassificationFormat.Number:
                        return _valueNumber?.ToString();
                    case ClassificationFormat.Text:
                        return _valueText;
                    case ClassificationFormat.TextBlock:
                        return _valueTextBlock;
                    case ClassificationFormat.TextFileSize:
                        return ValueFileSize.ToString();
            }
            return null;
        }

        #region Visual
        /// <summary>
        /// Gets the name of this classification element.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; }

        public string ClassificationFormatString => _classificationFormat.ToString();

        /// <summary>
        /// Gets or sets a value indicating whether this element is focused.
        /// </summary>
        /// <value><c>true</c> if this element is focused; otherwise, <c>false</c>.</value>
        public bool IsFocused
        {
            get => _isFocused;
            set => SetProperty(ref _isFocused, value);
        }
        /// <summary>
        /// Gets or sets a value indicating whether this element is enabled by class control.
        /// </summary>
        /// <value><c>true</c> if this element is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        /// <summary>
        /// The number of characters that can be entered in this element.
        /// </summary>
        public int MaxLength { get; }

        /// <summary>
        /// Assigned only for the telephone format. Otherwise it stays null, and the ValueTextBlock
        /// setter skips it through the null-conditional call.
        /// </summary>
        public CallNumberButtonCommand ButtonCommand
        {
            get => _buttonCommand;
            set => SetProperty(ref _buttonCommand, value);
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

        /// <summary>
        /// Gets or sets the value of this element when visual is text-box.
        /// </summary>
        public string ValueText
        {
            get => _valueText;
            set
            {
                // The equality guard keeps re-entering the same text from marking the document
                // dirty.
                if (_valueText == value) return;
                _valueText = value;
                _viewModel.IsDirty = true;
                Notify();
            }
        }

        /// <summary>
        /// Gets or sets the value of this element when visual is text-block.
        /// </summary>
        public string ValueTextBlock
        {
            get => _valueTextBlock;
            set
            {
                if (_valueTextBlock == value) return;
                _valueTextBlock = value;
                _viewModel.IsDirty = true;
                Notify();
                // Makes the call button re-check CanExecute after the number text changes.
                ButtonCommand?.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Gets or sets the value of this element when visual is a image.
        /// </summary>
        [Obsolete("currently not used/needed")]
        public string ValueImage
        {
            get => _valueImage;
            set
            {
                // Has no equality guard: every assignment marks the document dirty.
                _valueImage = value;
                _viewModel.IsDirty = true;
                Notify();
            }
        }

        [Obsolete("currently not used/needed")]
        public DelegateCommand Button_SelectImage
        {
            get => _button_SelectImage;
            private set => SetProperty(ref _button_SelectImage, value);
        }
        /// <summary>
        /// The default command does nothing and cannot execute, so a bound button stays disabled
        /// until SetImageVisual replaces it.
        /// </summary>
        private DelegateCommand _button_SelectImage = new DelegateCommand(() => { }, () => false);

        /// <summary>
        /// Gets or sets the value of this element when visual is a date picker.
        /// </summary>
        public DateTime? ValueDate
        {
            get => _valueDate;
            set
            {
                // IsDirty is set after SetProperty whether or not the value actually changed.
                SetProperty(ref _valueDate, value);
                _viewModel.IsDirty = true;
            }
        }

        public string ValueDateMask { get; set; }

        /// <summary>
        /// Gets or sets the value of this element when visual is a number editor.
        /// </summary>
        public decimal? ValueNumber
        {
            get => _valueNumber;
            set
            {
                // Has no equality guard, so each assignment notifies and dirties the document.
                _valueNumber = value;
                _viewModel.IsDirty = true;
                Notify();
            }
        }

        public string ValueNumberMask { get; set; }

        public string CurrencySign { get; set; }

        /// <summary>
        /// Read by GetValueAsString for the TextFileSize format. It is formatted even when zero.
        /// </summary>
        public long ValueFileSize { get; set; }

        /// <summary>
        /// Gets or sets the value of this element when visual is a combo editor.
        /// </summary>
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
                // Mirrors the selection into ValueTextBlock, so the dirty flag, the required check
                // under ValueTextBlock and the call-button refresh all follow lookup choices.
                _selectedLookupValue = value;
                ValueTextBlock = value;
                Notify();

                if (_hasLookupExtraFields)
                {
                    // Matches the VALUE column with a culture-invariant, case-insensitive
                    // comparison. When rows share a value, the first one wins.
                    var selectedRepValue = _lookupRepValues?.FirstOrDefault(x => x.ContainsKey("VALUE")
                                                                                && x["VALUE"]?.Equals(value, StringComparison.InvariantCultureIgnoreCase) == true);

                    if (selectedRepValue != null)
                    {
                        foreach (var key in selectedRepValue.Keys)
                        {
                            // Skips the three structural columns. Each remaining column names a
                            // sibling element by its Settings.CommonName. For example, a CITY
                            // column fills the element whose CommonName is "city".
                            if (!key.Equals("SEQID", StringComparison.InvariantCultureIgnoreCase)
                                && !key.Equals("PARENTSEQID", StringComparison.InvariantCultureIgnoreCase)
                                && !key.Equals("VALUE", StringComparison.InvariantCultureIgnoreCase))
                            {
                                var valueForKey = _viewModel.ClassificationElements.FirstOrDefault(v => key.Equals(v.Settings.CommonName, StringComparison.InvariantCultureIgnoreCase));
                                if (valueForKey != null)
                                {
                                    // Writes into the hierarchy document first, then calls
                                    // UpdateVisualFromDocument for that element so the change
                                    // reaches its visual.
                                    _viewModel._hierarchyDocument[valueForKey.Field] = selectedRepValue[key];
                                    _viewModel.UpdateVisualFromDocument(valueForKey, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Button Command method
        [Obsolete("currently not used/needed")]
        public void Button_SelectImage_Execute()
        {
            // A single-file dialog filtered to common image extensions.
            var openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                Title = Localization.Classification_SelectImageTitle,
                Filter = "Image files (*.jpg, *.jpeg, *.png, *.tiff, *.tif, *.gif) | *.jpg; *.jpeg; *.png; *.tiff; *.tif; *.gif"
            };

            // ShowDialog returns a nullable bool, so cancelling or closing leaves ValueImage
            // unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                ValueImage = openFileDialog.FileName;
            }
        }

        [Obsolete("currently not used/needed")]
        public bool Button_SelectImage_CanExecute()
        {
            return true;
        }
        #endregion

        #region IDataErrorInfo members
        /// <summary>
        /// Marked obsolete with error true, so any code that references it fails to compile. It
        /// always returns null.
        /// </summary>
        [Obsolete("Not used in WPF!", true)]
        public string Error => null;

        /// <summary>
        /// WPF calls this for each bound property name. An empty string means valid. The result is
        /// passed to _errorCollector before it is returned.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                switch (columnName)
                {
                    // For the Text format, the required check comes first, and only the WebDavName
                    // field gets file-name checks. Other formats get only the length check.
                    case nameof(ValueText):
                        if (_classificationFormat == ClassificationFormat.Text)
                        {
                            if (IsRequired && IsEnabled && string.IsNullOrWhiteSpace(ValueText))
                            {
                                result = Localization.ValidationError_FieldEmpty;
                            }
                            else if (Field == DocumentField.WebDavName)
                            {
                                // For example, "report" plus ".pdf" gives "report.pdf", which has
                                // 10 characters and is compared against MaxLength.
                                var filenameWithExtension = ValueText + Extension;
                                if (!PathHelper.IsValidFileName(filenameWithExtension))
                                {
                                    result = Localization.ValidationError_InvalidPathChars;
                                }
                                else if (filenameWithExtension.Length > MaxLength)
                                {
                                    result = string.Format(Localization.ValidationError_FileNameToLongExt, Extension, MaxLength);
                                }
                            }
                        }
                        else if (IsEnabled && ValueText?.Length > MaxLength)
                        {
                            result = string.Format(Localization.ValidationError_TextToLong, MaxLength, ValueText.Length);
                        }

                        break;

                    case nameof(SelectedLookupValue):
                        if (_classificationFormat == ClassificationFormat.Lookup)
                        {
                            // Checks ValueTextBlock because the SelectedLookupValue setter mirrors
                            // the selection into it.
                            if (IsRequired && IsEnabled && string.IsNullOrWhiteSpace(ValueTextBlock))
                            {
                                result = Localization.ValidationError_FieldEmpty;
                            }
                        }
                        break;

                    case nameof(ValueTextBlock):
                        // Checks apply to both text blocks and lookups, in this order: required,
                        // then length, then e-mail format. Only the first failing check is
                        // reported.
                        if (_classificationFormat == ClassificationFormat.TextBlock || _classificationFormat == ClassificationFormat.Lookup)
                        {
                            if (IsRequired && IsEnabled && string.IsNullOrWhiteSpace(ValueTextBlock))
                            {
                                result = Localization.ValidationError_FieldEmpty;
                            }
                            else if (IsEnabled && ValueTextBlock?.Length > MaxLength)
                            {
                                result = string.Format(Localization.ValidationError_TextToLong, MaxLength, ValueTextBlock.Length);
                            }
                            else if (Format == CustomFormats.Text_EMail)
                            {
                                if (!string.IsNullOrEmpty(ValueTextBlock))
                                {
                                    var splittedEmails = ValueTextBlock.Split(_separatorChar);
                                    foreach (var email in splittedEmails)
                                    {
                                        var emailTemp = email.Trim();
                                        if (!string.IsNullOrEmpty(emailTemp) && !ElementAttribute.EmailAddressRegex.IsMatch(emailTemp))
                                        {
                                            result = string.Format(Localization.ValidationError_EmailInvalid, emailTemp);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case nameof(ValueDate):
                        if (_classificationFormat == ClassificationFormat.Date)
                        {
                            // Only a missing date counts as empty, and only while the field is
                            // required and enabled.
                            if (IsRequired && IsEnabled && !ValueDate.HasValue)
                            {
                                result = Localization.ValidationError_FieldEmpty;
                            }
                        }
                        break;

                    case nameof(ValueNumber):
                        if (_classificationFormat == ClassificationFormat.Number)
                        {
                            if (IsRequired && IsEnabled && !ValueNumber.HasValue)
                            {
                                result = Localization.ValidationError_FieldEmpty;
                            }
                        }
                        break;
                }
                _errorCollector.Update(columnName, result);
                return result;
            }
        }
        #endregion
    }
}
