/*
 * Backs a dialog that edits the view settings of one field of an ElementFormat. The user picks a
 * category (Element or Document) on the left and a field on the right. Each bound property reads
 * or writes the matching settings object held by _format in place and sets the window's HasChanged
 * flag on a real change. The constructors store an optional starting setting, and Initialize
 * builds the lists and resolves the first selection. Choosing a category swaps the field list and
 * selects its first field, which resolves the new setting and re-notifies every bound property.
 * The IDataErrorInfo indexer records whether the name and caption are valid, and that gates the OK
 * command and both selection lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.EnumControls;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Prism.Mvvm;

namespace cyroRel.Forms.Controls.FieldSelection
{
    /// <summary>
    /// Edits go straight into the FieldViewSettings objects taken from _format; the view model
    /// keeps no copy of them. Exactly one of _selectedDocumentSetting and _selectedElementSetting
    /// is expected to be non-null, and _selectedSetting points at that same object.
    /// </summary>
    public class ModifyFieldViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Receives HasChanged, HasChangedCaption and, on OK, ChangedFormat.
        /// </summary>
        ModifyFieldWindow _window;
        /// <summary>
        /// Owns both settings collections; every edit made in this dialog lands in objects inside
        /// it.
        /// </summary>
        ElementFormat _format;
        /// <summary>
        /// Built once in Initialize with one FieldVisual per document setting, in collection order;
        /// FieldsList is pointed at this same list instance rather than a copy.
        /// </summary>
        List<FieldVisual> _documentFieldsList;
        /// <summary>
        /// Element counterpart of _documentFieldsList, built the same way in Initialize.
        /// </summary>
        List<FieldVisual> _elementFieldsList;
        /// <summary>
        /// May be null or empty; SelectedLookupRepository returns null in that case.
        /// </summary>
        List<LookupRepositoryVisual> _lookupRepositories;
        /// <summary>
        /// Written only by the indexer, so it stays false until the binding has asked for
        /// CommonName validation; IsValid needs both flags true.
        /// </summary>
        bool _commonNameValid;
        /// <summary>
        /// Set by the indexer when Caption is validated; false until that first happens.
        /// </summary>
        bool _captionValid;
        /// <summary>
        /// Recreated only when the allowed visibility mask changes; otherwise its Flags are updated
        /// in place so existing bindings keep the same object.
        /// </summary>
        FlagsModel _visibilityWithMask;

        #region Eledoc (left)

        /// <summary>
        /// Always holds exactly two entries, Element first and Document second.
        /// </summary>
        List<ElementOrDocumentVisual> _eleOrDocList;
        /// <summary>
        /// Decides which of the two field lists is shown and which typed setting SelectedField
        /// resolves.
        /// </summary>
        ElementOrDocumentVisual _selectedEleOrDoc;

        #endregion

        #region FieldList (right)

        /// <summary>
        /// Refers to either _documentFieldsList or _elementFieldsList, or to a fresh empty list
        /// when no category is selected.
        /// </summary>
        List<FieldVisual> _fieldsList;
        /// <summary>
        /// Setting this through SelectedField switches the edited settings object.
        /// </summary>
        FieldVisual _selectedField;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Invoked by Button_Cancel_Execute without a null check, so the window must assign it
        /// before Cancel can run.
        /// </summary>
        public Action CloseWindow { get; set; }

        /// <summary>
        /// Invoked by Button_OK_Execute without a null check; it must be assigned before OK runs.
        /// </summary>
        public Action CloseWindowOK { get; set; }

        /// <summary>
        /// Enabled only while IsValid; the indexer raises its CanExecuteChanged after every
        /// validation.
        /// </summary>
        public DelegateCommand Button_OK { get; set; }
        /// <summary>
        /// Always enabled, as Button_Cancel_CanExecute returns true.
        /// </summary>
        public DelegateCommand Button_Cancel { get; set; }
        /// <summary>
        /// Abstraction for selected Setting (Document or Element.
        /// This property is visible only in ViewModel not in thw Window.
        /// </summary>
        FieldViewSettings _selectedSetting { get; set; }
        /// <summary>
        /// Selected ElementFieldViewSettings. If null then uses selected DocumentFieldViewSettings
        /// </summary>
        DocumentFieldViewSettings _selectedDocumentSetting { get; set; }
        /// <summary>
        /// Element counterpart of _selectedDocumentSetting; SelectedField sets it to null whenever
        /// a document field is chosen, and the reverse.
        /// </summary>
        ElementFieldViewSettings _selectedElementSetting { get; set; }

        #endregion
        #region ViewModel

        // Use this constructor also for new field
        public ModifyFieldViewModel(ModifyFieldWindow window, ElementFormat format, List<LookupRepositoryVisual> lookupRepositories)
        {
            // Without a starting setting, Initialize falls back to the first element setting of
            // the format.
            Initialize(window, format, lookupRepositories);
        }
     
        // Use in WPF for DocumentFieldViewSettings
        public ModifyFieldViewModel(ModifyFieldWindow window, ElementFormat format, List<LookupRepositoryVisual> lookupRepositories, DocumentFieldViewSettings documentSetting)
        {
            // A null document setting leaves _selectedDocumentSetting unset, so Initialize opens
            // in element mode instead.
            if (documentSetting != null)
            {
                _selectedDocumentSetting = documentSetting;
            }

            // Initialize runs after the field is stored because it branches on
            // _selectedDocumentSetting.
            Initialize(window, format, lookupRepositories);
        }
        // Use in WPF for ElementFieldViewSettings
        public ModifyFieldViewModel(ModifyFieldWindow window, ElementFormat format, List<LookupRepositoryVisual> lookupRepositories, ElementFieldViewSettings elementSetting)
        {
            // A null element setting is allowed; Initialize then picks the first element setting
            // of the format.
            if (elementSetting != null)
            {
                _selectedElementSetting = elementSetting;
            }

            Initialize(window, format, lookupRepositories);
        }

        /// <summary>
        /// The order matters: commands and lists are built first, the selection is resolved from
        /// them, and the visibility model is built last because it reads the resolved typed
        /// settings. When no setting is passed, _format needs at least one element setting, since
        /// the First lookup on the field list has nothing to match otherwise.
        /// </summary>
        void Initialize(ModifyFieldWindow window, ElementFormat format, List<LookupRepositoryVisual> lookupRepositories)
        {
            _window = window;
            _format = format;
            _lookupRepositories = lookupRepositories;

            // Both commands are created here, so they exist before any binding or validation calls
            // RaiseCanExecuteChanged.
            Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
            Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);

            #region Initialize ElementOrDocument

            // Matched later by EleOrDoc with First, so both entries must be present.
            _eleOrDocList = new List<ElementOrDocumentVisual>();
            _eleOrDocList.Add(new ElementOrDocumentVisual(ElementOrDocument.Element));
            _eleOrDocList.Add(new ElementOrDocumentVisual(ElementOrDocument.Document));

            #endregion

            #region Initialize Fields

            _fieldsList = new List<FieldVisual>();
            _documentFieldsList = new List<FieldVisual>();
            _elementFieldsList = new List<FieldVisual>();

            // The FieldVisual lists mirror the collections of _format, which is why later First
            // lookups by field find a match.
            foreach (DocumentFieldViewSettings setting in _format.DocumentFieldViewSettings)
            {
                _documentFieldsList.Add(new FieldVisual(setting.Field));
            }

            foreach (ElementFieldViewSettings setting in _format.ElementFieldViewSettings)
            {        
                _elementFieldsList.Add(new FieldVisual(setting.Field));
            }

            #endregion

            #region for WPF:  either DocumentFieldViewSettings or ElementFieldViewSettings !!!
            // Only one branch runs, so the dialog opens on either a document field or an element
            // field, never both.
            if (_selectedDocumentSetting != null)
            {
                _selectedEleOrDoc = _eleOrDocList.First(x => x.EleOrDoc == ElementOrDocument.Document);

                // Re-resolves by field through _format, so the object edited afterwards is the one
                // _format returns for that field, not necessarily the instance passed to the
                // constructor.
                _selectedDocumentSetting = _format.GetSetting(_selectedDocumentSetting.Field);
                _selectedSetting = _selectedDocumentSetting;

                _fieldsList = _documentFieldsList;
                // First throws if the field is not among the format's document settings, so the
                // passed setting's field must exist in _format.
                _selectedField = _fieldsList.First(x => x.DocumentField == _selectedDocumentSetting.Field);

            }
            else // if _elementSetting it may be null -> first
            {
                _selectedEleOrDoc = _eleOrDocList.First(x => x.EleOrDoc == ElementOrDocument.Element);

                // A null selection falls back to the first element setting; otherwise the setting
                // is looked up by its field, as on the document path.
                _selectedElementSetting = _selectedElementSetting == null ? _format.ElementFieldViewSettings.FirstOrDefault() : _format.GetSetting(_selectedElementSetting.Field);
                _selectedSetting = _selectedElementSetting;

                _fieldsList = _elementFieldsList;
                // This needs a non-null element setting; with an empty ElementFieldViewSettings
                // collection and no argument, _selectedElementSetting is null here.
                _selectedField = _fieldsList.First(x => x.ElementField == _selectedElementSetting.Field);
            }
            #endregion

            // Creates VisibilityWithMask for the first time, since it is still null at this point.
            updateVisibilityWithMask();
        }

        /// <summary>
        /// Called after SelectedField switches the settings object. Every getter reads
        /// _selectedSetting, so each bound property is re-notified for the UI to read values from
        /// the new field.
        /// </summary>
        void UpdatePropertiesToUI()
        {
            Notify(nameof(CommonName));
            Notify(nameof(Caption));
            // The visibility model may have to be rebuilt because element and document settings
            // use different visibility enums and masks.
            updateVisibilityWithMask();

            Notify(nameof(Formats));
            Notify(nameof(SelectedFormat));
            Notify(nameof(IsFormatsEnabled));
            Notify(nameof(IsRequired));
            Notify(nameof(IsRequiredEnabled));
            Notify(nameof(ExtendedData));
            Notify(nameof(IsExtendedDataEnabled));
            Notify(nameof(LookupRepositories));
            Notify(nameof(SelectedLookupRepository));
            Notify(nameof(IsLookupRepositoriesEnabled));
            Notify(nameof(ColumnWidth));
            Notify(nameof(ColumnWidthHint));
            Notify(nameof(SeparatorChar));
            Notify("IsColumnWidthEnabled");
            Notify(nameof(LocID));
            Notify(nameof(SystemField));
            Notify(nameof(ReadOnly));
            Notify(nameof(IsReadOnlyEnabled));
            Notify(nameof(ColumnName));
            Notify(nameof(Order));
            Notify(nameof(IsIncludeGlobalSearchEnabled));
            Notify(nameof(IsIncludeGlobalSearch));
            Notify(nameof(IsIncludeGlobalSearchVisible));
            Notify(nameof(IsMultipleValue));
            Notify(nameof(IsMultipleValueVisible));
            Notify(nameof(IsMultipleValueEnabled));
        }

        #region Description

        /// <summary>
        /// The setter writes through a ref to the setting's own CommonName field. HasChanged is set
        /// only when SetProperty reports a real change, and the bound control then asks the indexer
        /// to validate the new name.
        /// </summary>
        public string CommonName
        {
            get
            {
                return _selectedSetting.CommonName;
            }
            set
            {
                if (SetProperty(ref _selectedSetting.CommonName, value))
                {
                    _window.HasChanged = true;
                }
            }
        }

        /// <summary>
        /// Sets both HasChangedCaption and HasChanged on a real change; the caption is kept
        /// separately so the window can tell a caption edit apart from other edits.
        /// </summary>
        public string Caption
        {
            get
            {
                return _selectedSetting.Caption;
            }
            set
            {
                if (!_selectedSetting.Caption.Equals(value))
                {
                    _selectedSetting.Caption = value;
                    _window.HasChangedCaption = true;
                    _window.HasChanged = true;
                    Notify(nameof(Caption));
                }
            }
        }

        /// <summary>
        /// The private setter means only updateVisibilityWithMask replaces the model, and it keeps
        /// the PropertyChanged subscription in step each time.
        /// </summary>
        public FlagsModel VisibilityWithMask
        {
            get
            {
                return _visibilityWithMask;
            }
            private set
            {
                SetProperty(ref _visibilityWithMask, value);
            }
        }
        /// <summary>
        /// Takes the element setting when there is one, otherwise the document setting, and builds
        /// the allowed mask for it. The current visibility comes from the same setting, or
        /// DocumentVisibility.None when neither is set.
        /// </summary>
        void updateVisibilityWithMask()
        {
            FieldViewSettings setting = _selectedElementSetting ?? (FieldViewSettings)_selectedDocumentSetting;


            Enum mask = VisibilityMaskBuilder.Build(setting);
            Enum visibilityValue = _selectedElementSetting != null ? _selectedElementSetting.Visibility : _selectedDocumentSetting != null ? _selectedDocumentSetting.Visibility : DocumentVisibility.None;

            FlagsModel newModel = VisibilityWithMask;
            if (newModel == null)//first initialization
            {
                newModel = new FlagsModel(visibilityValue, mask);
                newModel.PropertyChanged += visibilityWithMask_PropertyChanged;
                VisibilityWithMask = newModel;
            }
            else
            {
                Enum flags = newModel.Flags;
                Enum maskInViewModel = newModel.Mask;
                // The static Equals compares the boxed enums by both type and value, so a mask of
                // the element enum never equals one of the document enum. Switching from an
                // element field to a document field therefore always recreates the model, while
                // moving between two fields with the same mask only updates Flags.
                if (newModel != null && Equals(mask, maskInViewModel))
                {
                    //change the visibility, no need to recreate VM
                    newModel.Flags = visibilityValue;
                }
                else
                {
                    //recreate VM
                    newModel.PropertyChanged -= visibilityWithMask_PropertyChanged;

                    newModel = new FlagsModel(visibilityValue, mask);
                    newModel.PropertyChanged += visibilityWithMask_PropertyChanged;
                    VisibilityWithMask = newModel;
                }
            }
        }
        /// <summary>
        /// Writes the model's new flags back into whichever typed setting is selected, as that
        /// setting's own visibility enum. Only a real change marks the window as changed.
        /// </summary>
        private void visibilityWithMask_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Enum newFlags = ((FlagsModel)sender).Flags;
            bool changed = false; ;
            // they are using different parameter property loading Element * Document*
            if (_selectedElementSetting != null)
            {
                changed = SetProperty(ref _selectedElementSetting.Visibility, (ElementVisibility)((object)newFlags));
            }
            if (_selectedDocumentSetting != null)
            {
               changed = SetProperty(ref _selectedDocumentSetting.Visibility, (DocumentVisibility)((object)newFlags));
            }
            if (changed) 
            { 
                _window.HasChanged = true;
            }
        }

        /// <summary>
        /// The choice list depends on the prefix of the current format's name. For example, a
        /// format named Date_ something offers the date formats, and a format with none of the
        /// three prefixes gets an empty dictionary.
        /// </summary>
        public Dictionary<string, CustomFormats> Formats
        {
            get
            {
                CustomFormats format = _selectedSetting.Format;
               
                Dictionary<string, CustomFormats> dict = new Dictionary<string, CustomFormats>();

                if (format.ToString().StartsWith("Number_"))
                {
                    dict = CustomFormat.GetNumberFormats();
                }
                else if (format.ToString().StartsWith("Date_"))
                {
                    dict = CustomFormat.GetDateFormats();
                }
                else if (format.ToString().StartsWith("Text_"))
                {
                    dict = CustomFormat.GetTextFormats();
                }

                return dict;
            }
        }
        /// <summary>
        /// Choosing LookupRepositoryList forces multiple selection on, with ';' as the separator.
        /// The Notify calls that follow refresh every enable flag that depends on the format.
        /// </summary>
        public CustomFormats SelectedFormat
        {
            get
            {
                return _selectedSetting.Format;               
            }
            set
            {            
                if (_selectedSetting.Format != value)
                {
                    _selectedSetting.Format = value;

                    // Forced changes after type changes
                    // Hardcoded default delimiter change settings
                    if (value == CustomFormats.LookupRepositoryList)
                    {
                        _selectedSetting.SeparatorChar = ';';
                        _selectedSetting.IsMultipleSelection = true;
                    }

                    _window.HasChanged = true;

                    #region field visibility
                    Notify(nameof(SelectedFormat));
                    Notify(nameof(IsExtendedDataEnabled));
                    Notify(nameof(IsLookupRepositoriesEnabled));
                    Notify(nameof(IsIncludeGlobalSearchEnabled));
                    Notify(nameof(IsIncludeGlobalSearch));
                    Notify(nameof(IsMultipleValueEnabled));
                    Notify(nameof(IsMultipleValue));
                    #endregion
                }
            }
        }
        /// <summary>
        /// Agrees with Formats: only formats whose list is non-empty can be changed through the
        /// format chooser.
        /// </summary>
        public bool IsFormatsEnabled
        {
            get
            {
                string format = _selectedSetting.Format.ToString();

                if (format.StartsWith("Text_") || format.StartsWith("Date_") || format.StartsWith("Number_"))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// System fields never allow multiple values; otherwise only the six lookup and list
        /// formats in this switch allow them.
        /// </summary>
        public bool IsMultipleValueEnabled
        {
            get
            {
                if (_selectedSetting.SystemField)
                {
                    return false;
                }

                switch (SelectedFormat)
                {
                    case CustomFormats.LookupTable:
                    case CustomFormats.Text_Lookup:
                    case CustomFormats.Text_LookupRep:
                    case CustomFormats.FullTextSearchField:
                    case CustomFormats.UserGroupsList:
                    case CustomFormats.UsersList:
                        return true;
                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// A document field must lie between Colorspace and VerificationFont, and an element field
        /// between AlternateSequence and SequenceNumber, in enum order; anything outside is hidden.
        /// Inside the range, the field's hierarchy type must be User or String. With neither
        /// setting selected, type stays NotSet and the result is false.
        /// </summary>
        public bool IsMultipleValueVisible
        {
            get
            {
                if (_selectedSetting.SystemField)
                {
                    return false;
                }

                TypeEnum type = TypeEnum.NotSet;

                if (_selectedDocumentSetting != null)
                {
                    if (_selectedDocumentSetting.Field >= DocumentField.Colorspace &&
                        _selectedDocumentSetting.Field <= DocumentField.VerificationFont)
                    {
                        type = HierarchyDocument.Type(_selectedDocumentSetting.Field);
                    }
                    else
                        return false;
                }

                if (_selectedElementSetting != null)
                {
                    if (_selectedElementSetting.Field >= ElementField.AlternateSequence &&
                        _selectedElementSetting.Field <= ElementField.SequenceNumber)
                    {
                        type = HierarchyElement.Type(_selectedElementSetting.Field);
                    }
                    else
                        return false;              
                }

                return type == TypeEnum.User || type == TypeEnum.String;
            }
        }
        /// <summary>
        /// Takes the first character as the separator. Null, empty or a leading NUL fall back to
        /// ';', so "|x" gives '|' and "" gives ';'.
        /// </summary>
        private static char SeparatorCharFromString(string value)
        {
            if (string.IsNullOrEmpty(value) || value[0] == '\0')
            {
                return ';';
            }
            return value[0];
        }
        /// <summary>
        /// The getter also needs the enabled and visible rules, so a stored true reads as false
        /// under a format that does not allow multiple values.
        /// </summary>
        public bool IsMultipleValue
        {
            get
            { 
                return IsMultipleValueEnabled && IsMultipleValueVisible && _selectedSetting.IsMultipleSelection;
            }
            set
            {
                if (_selectedSetting.IsMultipleSelection != value)
                {
                    _selectedSetting.IsMultipleSelection = value;
                    // Turning the option on derives the separator from SeparatorChar, and turning
                    // it off stores NUL. For example, after an off and on cycle the stored NUL is
                    // read back as "\0", which SeparatorCharFromString maps to ';'.
                    _selectedSetting.SeparatorChar = value ? SeparatorCharFromString(SeparatorChar) : '\0';
                    _window.HasChanged = true;
                    Notify(nameof(IsMultipleValue));
                }
            }
        }
        /// <summary>
        /// The getter shows ";" whenever multiple values are off, whatever is stored. The setter
        /// normalises input through SeparatorCharFromString, so an empty text box stores ';'.
        /// </summary>
        public string SeparatorChar
        {
            get
            {
                if (IsMultipleValue)
                {
                    return _selectedSetting.SeparatorChar.ToString();
                }
                return ";";
            }
            set
            {
                char newSeparator = SeparatorCharFromString(value);
                if (_selectedSetting.SeparatorChar != newSeparator)
                {
                    _selectedSetting.SeparatorChar = newSeparator;
                    _window.HasChanged = true;
                    Notify(nameof(SeparatorChar));
                }
            }
        }
        /// <summary>
        /// The nullable type suits checkbox binding. A null resets the flag to false and notifies,
        /// but does not set HasChanged.
        /// </summary>
        public bool? IsRequired
        {
            get
            {
                return _selectedSetting.IsRequired;
            }
            set
            {
                if (value != null)
                {
                    if (_selectedSetting.IsRequired != value)
                    {
                        _selectedSetting.IsRequired = (bool)value;
                        _window.HasChanged = true;
                        Notify(nameof(IsRequired));
                    }
                }
                else
                {
                    _selectedSetting.IsRequired = false;
                    Notify(nameof(IsRequired));
                }

            }
        }
        /// <summary>
        /// System fields never allow it. The three binary or large-content formats are excluded,
        /// and every other format allows it.
        /// </summary>
        public bool IsIncludeGlobalSearchEnabled
        {
            get
            {
                if (_selectedSetting.SystemField)
                {
                    return false;
                }

                switch (SelectedFormat)
                {
                    case CustomFormats.BigFileTextOrDB:
                    case CustomFormats.Text_Bitmap:
                    case CustomFormats.Text_JpegImage:
                        return false;
                    default:
                        return true;
                }
            }
        }
        /// <summary>
        /// Like IsMultipleValueVisible, but each kind has a second accepted range: PageColourModel
        /// to MasterTable for documents and ElementID to TagOd for elements. It also accepts
        /// DateTime as well as String types.
        /// </summary>
        public bool IsIncludeGlobalSearchVisible
        {
            get
            {
                if (_selectedSetting.SystemField)
                {
                    return false;
                }

                TypeEnum type = TypeEnum.NotSet;

                if (_selectedDocumentSetting != null)
                {
                    if ((_selectedDocumentSetting.Field >= DocumentField.Colorspace && _selectedDocumentSetting.Field <= DocumentField.VerificationFont) 
                        ||
                        (_selectedDocumentSetting.Field >= DocumentField.PageColourModel && _selectedDocumentSetting.Field <= DocumentField.MasterTable))
                    {
                        type = HierarchyDocument.Type(_selectedDocumentSetting.Field);
                    }
                    else
                    {
                        return false;
                    }
                }

                if (_selectedElementSetting != null)
                {
                    if ((_selectedElementSetting.Field >= ElementField.AlternateSequence && _selectedElementSetting.Field <= ElementField.SequenceNumber)
                        ||
                        (_selectedElementSetting.Field >= ElementField.ElementID && _selectedElementSetting.Field <= ElementField.TagOd))
                    {
                        type = HierarchyElement.Type(_selectedElementSetting.Field);
                    }
                    else
                    {
                        return false;
                    }
                }

                return type == TypeEnum.DateTime || type == TypeEnum.String;
            }
        }

        /// <summary>
        /// Windows controls can handle only boolean, but NULL is handled as well.
        /// This class internally has ExcludeGlobalSearch stored, however it is used as includeGlobalSearch
        /// ==> therefore the ! operator is used.
        /// </summary>
        public bool? IsIncludeGlobalSearch
        {
            // The three excluded formats always read false, whatever ExcludeGlobalSearch holds,
            // which matches IsIncludeGlobalSearchEnabled.
            get
            {
                switch (SelectedFormat)
                {
                    case CustomFormats.BigFileTextOrDB:
                    case CustomFormats.Text_Bitmap:
                    case CustomFormats.Text_JpegImage:
                        return false;
                    default:
                        return !_selectedSetting.ExcludeGlobalSearch;
                }
            }
            set
            {
                if (value != null)
                {
                    // Equality here means the stored exclude flag disagrees with the requested
                    // include value. For example, exclude true with value true stores exclude
                    // false, while exclude false with value true is already included and changes
                    // nothing.
                    if (_selectedSetting.ExcludeGlobalSearch == value)
                    {
                        _selectedSetting.ExcludeGlobalSearch = !(bool)value;
                        _window.HasChanged = true;
                        Notify(nameof(IsIncludeGlobalSearch));
                    }
                }
                else
                {
                    // A null value clears the exclude flag, so the checkbox then reads as included
                    // for formats outside the excluded three; HasChanged is not set.
                    _selectedSetting.ExcludeGlobalSearch = false;
                    Notify(nameof(IsIncludeGlobalSearch));
                }
            }
        }
        /// <summary>
        /// System fields cannot have their required flag edited.
        /// </summary>
        public bool IsRequiredEnabled
        {
            get
            {
                if (_selectedSetting.SystemField)
                {
                    return false;
                }
                else { return true; }
            }
        }
        /// <summary>
        /// While the stored data is null or empty, any assignment is stored and marks the window as
        /// changed, even another empty value. Otherwise only a different value is written.
        /// </summary>
        public string ExtendedData
        {
            get
            {
                return _selectedSetting.ExtendedData;
            }
            set
            {
                // when visible and there is no extended data - TextLookup
                if (string.IsNullOrEmpty(_selectedSetting.ExtendedData))
                {
                    _selectedSetting.ExtendedData = value;
                    _window.HasChanged = true;
                    Notify(nameof(ExtendedData));
                }
                else
                {
                    if (!_selectedSetting.ExtendedData.Equals(value))
                    {
                        _selectedSetting.ExtendedData = value;
                        _window.HasChanged = true;
                        Notify(nameof(ExtendedData));
                    }
                }
            }
        }
        /// <summary>
        /// Extended data is editable only for the Text_Lookup format.
        /// </summary>
        public bool IsExtendedDataEnabled
        {
            get
            {
                if (CustomFormats.Text_Lookup == _selectedSetting.Format)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion
        #region Formats
        public List<LookupRepositoryVisual> LookupRepositories
        {
            get
            {
                return _lookupRepositories;
            }
        }
        /// <summary>
        /// When the stored id matches no repository, the getter selects the first repository
        /// through the setter. Reading this property can therefore change LookupRepositoryId and
        /// set HasChanged.
        /// </summary>
        public LookupRepositoryVisual SelectedLookupRepository
        {
            get
            {
                
                if (_lookupRepositories == null || _lookupRepositories.Count < 1)
                {
                    return null;
                }

                LookupRepositoryVisual lr = _lookupRepositories.FirstOrDefault(x => x.Key == _selectedSetting.LookupRepositoryId);

                if (lr != null)
                {
                    return lr;
                }

                // if null return first in _lookupRepositories and change selectedSetting for it
                lr = _lookupRepositories.FirstOrDefault();
                SelectedLookupRepository = lr;
                return lr;
            }

            set
            {
                // The value must not be null, because its Key is read before any comparison.
                if (value.Key != _selectedSetting.LookupRepositoryId)
                {
                    _selectedSetting.LookupRepositoryId = value.Key;
                    _window.HasChanged = true;
                    Notify(nameof(SelectedLookupRepository));
                }
            }
        }
        /// <summary>
        /// Repository selection is editable only for the Text_LookupRep format.
        /// </summary>
        public bool IsLookupRepositoriesEnabled
        {
            get
            {
                if (CustomFormats.Text_LookupRep == _selectedSetting.Format)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion
        #region Other
        /// <summary>
        /// A default width of 0 yields null, so no hint is shown. Otherwise the width is placed
        /// into the localized format string, for example 120 gives that pattern filled with 120.
        /// </summary>
        public string ColumnWidthHint
        {
            get
            {
                int w = _selectedSetting.DefaultColumnWidthGeneric();
                return (w == 0) ? null : string.Format(Localization.ModifyField_ColumWidthHintFormat, w);
            }
        }

        /// <summary>
        /// Any integer is stored as given; only a real change marks the window as changed.
        /// </summary>
        public int ColumnWidth
        {
            get
            {
                return _selectedSetting.ColumnWidth;
            }
            set
            {
                if (_selectedSetting.ColumnWidth != value)
                {
                    _selectedSetting.ColumnWidth = value;
                    _window.HasChanged = true;
                    Notify(nameof(ColumnWidth));
                }
            }
        }

        /// <summary>
        /// Read-only display values, converted to strings for the UI.
        /// </summary>
        public string LocID
        {
            get
            {

                return _selectedSetting.LocID.ToString();
            }
        }
        public string SystemField
        {
            get
            {
                return _selectedSetting.SystemField.ToString();
            }
        }
        /// <summary>
        /// Same nullable pattern as IsRequired: null resets to false and notifies, without setting
        /// HasChanged.
        /// </summary>
        public bool? ReadOnly
        {
            get
            {
                return _selectedSetting.ReadOnly;
            }
            set
            {
                if (value != null)
                {
                    if (_selectedSetting.ReadOnly != value)
                    {
                        _selectedSetting.ReadOnly = (bool)value;
                        _window.HasChanged = true;
                        Notify(nameof(ReadOnly));
                    }
                }
                else
                {
                    _selectedSetting.ReadOnly = false;
                    Notify(nameof(ReadOnly));
                }

            }
        }
        /// <summary>
        /// System fields cannot have their read-only flag edited.
        /// </summary>
        public bool IsReadOnlyEnabled
        {
            get
            {
                if (_selectedSetting.SystemField)
                {
                    return false;
                }
                else { return true; }
            }
        }
        /// <summary>
        /// Display only; there is no setter, so the column name cannot be changed here.
        /// </summary>
        public string ColumnName
        {
            get
            {
                return _selectedSetting.ColumnName;
            }
        }

        public string Order
        {
            get
            {
                return _selectedSetting.Order.ToString();
            }
        }
        #endregion
        #region Linker
        /// <summary>
        /// The setter exists for binding; this class never replaces the list itself.
        /// </summary>
        public List<ElementOrDocumentVisual> EleOrDocList
        {
            get
            {
                return _eleOrDocList;
            }
            set
            {
                SetProperty(ref _eleOrDocList, value);
            }
        }
        public ElementOrDocumentVisual SelectedEleOrDoc
        {
            get
            {
                return _selectedEleOrDoc;

            }
            // On a real change, the matching field list is shown and its first field selected.
            // That selection goes through SelectedField, so the edited setting and every bound
            // property follow the new category.
            set
            {
                if (SetProperty(ref _selectedEleOrDoc, value))
                {
                    if (_selectedEleOrDoc == null)
                    {
                        // With no category, the field list is emptied. SelectedField = null leaves
                        // _selectedSetting on the previous field, because the SelectedField setter
                        // only resolves a non-null field.
                        FieldsList = new List<FieldVisual>();
                        SelectedField = null;
                    }
                    else
                    {
                        if (_selectedEleOrDoc.EleOrDoc == ElementOrDocument.Document)
                        {
                            FieldsList = _documentFieldsList;
                        }
                        else if (_selectedEleOrDoc.EleOrDoc == ElementOrDocument.Element)
                        {
                            FieldsList = _elementFieldsList;
                        }

                        // FieldsList is assigned first so that _fieldsList already refers to the
                        // new category's list here.
                        FieldVisual def = _fieldsList.FirstOrDefault();
                        if (def != null)
                        {
                            SelectedField = def;
                        }
                        else
                        {
                            SelectedField = null;
                        }
                    }                    
                }
            }
        }
        /// <summary>
        /// Locked while the name or caption is invalid, so the user cannot leave a field that has
        /// invalid input.
        /// </summary>
        public bool IsEleOrDocListEnabled
        {
            get
            {
                if (IsValid)
                {
                    return true;
                }
                else { return false; }
            }
        }

        public List<FieldVisual> FieldsList
        {
            get
            {
                return _fieldsList;
            }
            set
            {
                SetProperty(ref _fieldsList, value);
            }
        }
        /// <summary>
        /// On a real change to a non-null field, the setting for that field is looked up in
        /// _format, the other typed selection is cleared, and the whole UI is refreshed. It reads
        /// _selectedEleOrDoc, so a category must already be selected, which the SelectedEleOrDoc
        /// setter ensures.
        /// </summary>
        public FieldVisual SelectedField
        {
            get
            {
                return _selectedField;
            }
            set
            {
                if (SetProperty(ref _selectedField, value))
                {
                    if (_selectedField != null)
                    {
                        if (_selectedEleOrDoc.EleOrDoc == ElementOrDocument.Document)
                        {
                            // First finds a match because the field lists were built from these
                            // same collections in Initialize.
                            _selectedDocumentSetting = _format.DocumentFieldViewSettings.First(x => x.Field == _selectedField.DocumentField);
                            _selectedElementSetting = null;

                            _selectedSetting = _selectedDocumentSetting;
                        }
                        else if (_selectedEleOrDoc.EleOrDoc == ElementOrDocument.Element)
                        {
                            _selectedDocumentSetting = null;
                            _selectedElementSetting = _format.ElementFieldViewSettings.First(x => x.Field == _selectedField.ElementField);

                            _selectedSetting = _selectedElementSetting;
                        }

                        // Runs only after _selectedSetting points at the new object, so the
                        // getters read the new field's values.
                        UpdatePropertiesToUI();
                    }
                }
            }
        }
        /// <summary>
        /// Same rule as IsEleOrDocListEnabled: the field list is locked while validation fails.
        /// </summary>
        public bool IsFieldsListEnabled
        {
            get
            {
                if (IsValid)
                {
                    return true;
                }
                else { return false; }
            }
        }
        #endregion
        #endregion
        #region OK button

        /// <summary>
        /// Hands the format back to the window before closing; the edits already live inside
        /// _format.
        /// </summary>
        public void Button_OK_Execute()
        {
            _window.ChangedFormat = _format;
            CloseWindowOK();
        }
        /// <summary>
        /// The Execute Button is enabled when the IsValid is true
        /// </summary>
        /// <returns>true when IsValid is true</returns>
        public bool Button_OK_CanExecute()
        {
            if (IsValid)
            {
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// Only closes the window. Edits already written into the settings objects of _format are
        /// not reverted here.
        /// </summary>
        public void Button_Cancel_Execute()
        {
            CloseWindow();
        }
        /// <summary>
        /// The Execute Button is Always enabled
        /// </summary>
        /// <returns>true always</returns>
        public bool Button_Cancel_CanExecute()
        {
            return true;
        }
        #endregion
        #region IDataErrorInfo
        /// <summary>
        /// True only when both flags are set, and they are recorded solely by the indexer.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (_commonNameValid && _captionValid)
                {
                    return true;
                }
                else { return false; }
            }
        }
        /// <summary>
        /// The <see cref="IDataErrorInfo"/> is exposed to Windows Forms and used as a manual error provider,
        /// where the indexer is the primary property. To support validation for XAML Button.IsEnabled property
        /// it is only necessary to use indexer. Error should remain null (as in official MSDN example).
        /// </summary>
        [System.Obsolete("Not used in WPF!", true)]
        public string Error
        {
            // Per-property messages come from the indexer, so no object-level error is reported.
            get { return null; }
        }
        /// <summary>
        /// Mandatory interface IsDataInfo.
        /// this[] property is called by reflection and provides proper validation for inputted data
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            // Called once for each validated bound property. It returns the message, or an empty
            // string when valid, and records the matching validity flag as a side effect. Property
            // names other than CommonName and Caption return an empty string and leave both flags
            // as they are.
            get
            {
                string fileValidationResult = string.Empty;
                switch (columnName)
                {
                    case nameof(CommonName):
                        // Required value check
                        if (string.IsNullOrEmpty(CommonName))
                        {
                            fileValidationResult = Localization.ValidationError_FieldEmpty;
                            _commonNameValid = false;
                            break;
                        }
                        else
                        {
                            // Only 'a-zA-Z0-9_' chars check
                            if (!Regex.IsMatch(CommonName, @"^[a-zA-Z0-9_]+$"))
                            {
                                fileValidationResult = Localization.ValidationError_NotAllowedChars;
                                _commonNameValid = false;
                                break;
                            }

                            if (_selectedEleOrDoc.EleOrDoc == ElementOrDocument.Element)
                            {
                                // Unique check
                                if (_format.ElementFieldViewSettings.Count(x => x.CommonName.Equals(CommonName, StringComparison.InvariantCultureIgnoreCase)) > 1)
                                {
                                    fileValidationResult = Localization.ValidationError_CommonNameUnique;
                                    _commonNameValid = false;
                                    break;
                                }
                            }
                            else if (_selectedEleOrDoc.EleOrDoc == ElementOrDocument.Document)
                            {
                                // Unique check
                                if (_format.DocumentFieldViewSettings.Count(x => x.CommonName.Equals(CommonName,StringComparison.InvariantCultureIgnoreCase)) > 1)
                                {
                                    fileValidationResult = Localization.ValidationError_CommonNameUnique;
                                    _commonNameValid = false;
                                    break;
                                }
                            }
                            else
                            {
                                // A category other than Element or Document marks the name invalid
                                // without a message.
                                _commonNameValid = false;
                                break;
                            }

                            _commonNameValid = true;
                            break;
                        }

                    // Only emptiness is checked for captions; there is no character or uniqueness
                    // rule.
                    case nameof(Caption):
                        // Required value check
                        if (string.IsNullOrEmpty(Caption))
                        {
                            fileValidationResult = Localization.ValidationError_FieldEmpty;
                            _captionValid = false;
                            break;
                        }
                        else { _captionValid = true; break; }

                }


                // changed validations - notify UI
                Button_OK.RaiseCanExecuteChanged();
                // Validity can change on every call, so the OK command and both list enable flags
                // are refreshed each time.
                Notify(nameof(IsEleOrDocListEnabled));
                Notify(nameof(IsFieldsListEnabled));

                return fileValidationResult;
            }
        }
        #endregion


    }

    /// <summary>
    /// Wraps either an element field or a document field; the field it was not built from keeps
    /// that enum's default value, so lookups read only the property that matches the current
    /// category. Name is the enum member's name and is what the list shows.
    /// </summary>
    public class FieldVisual
    {
        ElementField _elementField;
        DocumentField _documentField;
        public string Name
        {
            get; set;
        }
        public ElementField ElementField
        {
            get
            {
                return _elementField;
            }
        }
        public DocumentField DocumentField
        {
            get
            {
                return _documentField;
            }
        }

        public FieldVisual(ElementField elementField)
        {
           _elementField = elementField;
           Name = _elementField.ToString();
        }
        public FieldVisual(DocumentField documentField)
        {
            _documentField = documentField;
            Name = _documentField.ToString();
        }
    }
    /// <summary>
    /// One entry of the category list; Name is the enum member's name, so the two entries show as
    /// Element and Document.
    /// </summary>
    public class ElementOrDocumentVisual
    {
        ElementOrDocument _eleOrDoc;
        public ElementOrDocument EleOrDoc
        {
            get
            {
                return _eleOrDoc;
            }
        }
        public string Name
        {
            get; set;
        }

        public ElementOrDocumentVisual(ElementOrDocument eleOrDoc)
        {
            _eleOrDoc = eleOrDoc;
            Name = _eleOrDoc.ToString();
        }
    }
}
