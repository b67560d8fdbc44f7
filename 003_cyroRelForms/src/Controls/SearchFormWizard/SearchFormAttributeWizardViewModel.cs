/*
 * Builds and edits one attribute of a search-form configuration, which can be a search box entry,
 * a search-form field or a search-result column, and converts it back into a SearchFormAttribute
 * or SearchResultFormAttribute. The static Add… and Load… factories call the private constructor,
 * fill the values with InitializeCommonFields and InitializeFormFields, collect localization IDs,
 * resolve them into selectable captions, and finally set FieldTypes. Setting FieldTypes starts a
 * chain: FieldTypes builds its dropdown and sets FieldType, which rebuilds DisplayTypes, which
 * sets DefaultDisplayType and DisplayTypesVM. Lookups and LookupSelected feed a separate dropdown
 * in the same way. The WPF indexer validates captions against the other items in Collection and
 * updates IsValid, which drives the Save command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Display;
using cyroRel.Forms.Controls.DropDown;
using cyroRel.Forms.Controls.MicroControls;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchForm;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using Localization = cyroRel.Resources.Localization;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    /// <summary>
    /// Implements IDataErrorInfo so WPF bindings can call the indexer for per-property validation;
    /// only the Caption column produces errors.
    /// </summary>
    public class SearchFormAttributeWizardViewModel : SearchFormAttributeDetailViewModel, IDataErrorInfo
    {
        #region ctor

        /// <summary>
        /// Interval for progress messages while captions are resolved: a message is shown when the
        /// loop index is 0, 25, 50 and so on.
        /// </summary>
        private const int LOOP_STEPS = 25;

        /// <summary>
        /// Design Constructor only.
        /// </summary>
        [Pure]
        [Obsolete("Design time constructor")]
        public SearchFormAttributeWizardViewModel()
        {
            // Only the repository cache is set here, with a design-time implementation; Config,
            // LocalizationCache and FormField stay null, so this instance is only usable in a
            // designer.
            RepositoryInfoCache = new RepositoryInfoCacheDesignTime();
        }

        /// <summary>
        /// The attributeType goes to the base class and decides whether the instance counts as a
        /// search box, search form or search result attribute; every factory and Clone pass through
        /// this constructor.
        /// </summary>
        private SearchFormAttributeWizardViewModel(
            SearchFormConfig config,
            ILocalizationCache localizationCache,
            IRepositoryInfoCache repositoryInfoCache,
            FormFieldViewModel formField,
            SearchFormAttributeType attributeType = SearchFormAttributeType.SearchForm) : base(attributeType)
        {
            Config = config;
            LocalizationCache = localizationCache;
            RepositoryInfoCache = repositoryInfoCache;
            FormField = formField;
        }

        /// <summary>
        /// Creates a new SearchBox FormField with default properties
        /// </summary>
        [Pure]
        public static SearchFormAttributeWizardViewModel AddSearchBoxFormField(
            SearchFormConfig config,
            ILocalizationCache localizationCache,
            IRepositoryInfoCache repositoryInfoCache)
        {
            // A new search box starts with empty names, no form field and a localized default
            // caption; it skips InitializeFormFields, so lookups and field types are not
            // initialized here.
            return new SearchFormAttributeWizardViewModel(config, localizationCache, repositoryInfoCache, null, SearchFormAttributeType.SearchBox)
            {
                FieldName = string.Empty,
                FieldCommonName = string.Empty,
                FormAttributeType = Nornenia.Unify.Common.SearchFormAttributeType.SearchBox,
                Caption = Localization.ResourceManager.GetString("SearchFormAttributeWizardViewModel_SearchBox_DefaultCaption", CultureInfo.CurrentCulture),
            };
        }

        /// <summary>
        /// Creates a new SearchForm FormField from the given ElementFormatField
        /// </summary>
        [Pure]
        public static async Task<SearchFormAttributeWizardViewModel> AddSearchFormField(
            SearchFormConfig config,
            ILocalizationCache localizationCache,
            IRepositoryInfoCache repositoryInfoCache,
            FormFieldViewModel formField,
            IShowMessageUI showMessage)
        {
            // Construction runs synchronously first, and only then does InitAsync resolve the
            // captions and set the field types, which may take a while for many localization IDs.
            var field = CreateSearchResultOrFormField(formField, config, localizationCache, repositoryInfoCache, false);

            await field.InitAsync(formField, showMessage).ConfigureAwait(false);
            return field;
        }

        /// <summary>
        /// Creates a new SearchResult FormField from the given ElementFormatField
        /// </summary>
        [Pure]
        public static async Task<SearchFormAttributeWizardViewModel> AddSearchResultField(
            SearchFormConfig config,
            ILocalizationCache localizationCache,
            FormFieldViewModel formField,
            IShowMessageUI showMessage)
        {
            // Search results get a fresh RepositoryInfoCache built from the form field's hierarchy
            // provider instead of receiving one from the caller.
            var repositoryInfoCache = new RepositoryInfoCache(formField.HierarchyProvider);
            var field = CreateSearchResultOrFormField(formField, config, localizationCache, repositoryInfoCache, true);

            await field.InitAsync(formField, showMessage).ConfigureAwait(false);
            return field;
        }

        private static SearchFormAttributeWizardViewModel CreateSearchResultOrFormField
        (
            FormFieldViewModel formField,
            SearchFormConfig config,
            ILocalizationCache localizationCache,
            IRepositoryInfoCache repositoryInfoCache,
            bool forSearchResult)
        {
            // A forSearchResult value of true selects the SearchResult attribute type, and false
            // selects SearchForm.
            var ffvm = new SearchFormAttributeWizardViewModel(config, localizationCache, repositoryInfoCache, formField, forSearchResult ? SearchFormAttributeType.SearchResult : SearchFormAttributeType.SearchForm);
            // The field name doubles as the first caption, so the later caption search can select
            // the entry whose text equals the field name.
            ffvm.InitializeCommonFields(formField.FieldName, formField.FieldCommonName, true, formField.FieldName, Nornenia.Unify.Common.SearchFormAttributeType.FieldAttribute);
            // Search results skip the form-only defaults such as boost, required field and lookup;
            // only search-form fields reset them, which also loads the repository list through
            // LookupSelected.
            if (!forSearchResult)
            {
                ffvm.InitializeFormFields();
            }

            // The localization IDs come from the form field's descriptions and have ID 0 removed;
            // InitAsync reads them back from LocalizationIds.
            ffvm.SetAllLocalizationIds(CollectAllLocalizationIDs(formField));

            return ffvm;
        }

        private async Task InitAsync(
            FormFieldViewModel formField,
            IShowMessageUI showMessage)
        {
            // No selected ID is passed, so the caption is chosen by matching text against Caption
            // (the field name set earlier). Field types are set only after the captions are in
            // place.
            await FindCaptionsAndSelect(formField, showMessage, LocalizationIds).ConfigureAwait(false);
            SetSearchFormType_InitFieldType(formField);
        }

        /// <summary>
        /// Loads as SearchBox FormField from a SearchFormAttribute
        /// </summary>
        [Pure]
        public static async Task<SearchFormAttributeWizardViewModel> LoadSearchBoxFormField(
            SearchFormConfig config,
            ILocalizationCache localizationCache,
            IRepositoryInfoCache repositoryInfoCache,
            SearchFormAttribute attribute)
        {
            // A search box has no form field, so the null FormField is passed and the field-type
            // list later contains only the default value.
            var ffvm = new SearchFormAttributeWizardViewModel(config, localizationCache, repositoryInfoCache, null, SearchFormAttributeType.SearchBox);
            ffvm.InitializeCommonFields(attribute.Caption, attribute.FieldCommonName, attribute.IsVisible, attribute.FieldName, attribute.SearchFormAttributeType, attribute.Order);
            // The persisted values map back to flags: BoostLeafNode exactly 2 means boosted, and
            // any node type other than Tokenized counts as direct matches. GetSearchFormAttribute
            // reverses both mappings.
            ffvm.InitializeFormFields(
                boostField: attribute.BoostLeafNode == 2f,
                directMatches: attribute.NodeType != SearchFormFieldNodeType.Tokenized,
                defaultDisplayType: attribute.DefaultDisplayType,
                keywordField: attribute.KeywordField,
                defaultSearchAttributeString: attribute.DefaultSearchAttributeString,
                lookup: attribute.Lookup);
            ffvm.SetAllLocalizationIds(CollectAllLocalizationIDs(null));

            // When an ID is given, only that one caption is loaded, and without a form field, so
            // its description is the plain translation; if the translation is missing, nothing is
            // added and SelectedCaption ends up null.
            if (attribute.LocalizationID > 0)
            {
                await ffvm.AddCaption(attribute.LocalizationID, ffvm.Captions);
            }
            else
            {
                // With no localization ID, a caption with ID 0 is built from the stored caption
                // text, so something is always selectable.
                ffvm.Captions.Add(new CaptionVisual(0, ffvm.Caption, ffvm.Caption));
            }
            // Search boxes simply take the first caption and do not go through SelectCaption's ID
            // and text matching.
            ffvm.SelectedCaption = ffvm.Captions.FirstOrDefault();
            ffvm.SetSearchFormType_InitFieldType(null);
            return ffvm;
        }

        /// <summary>
        /// Loads as SearchForm FormField from a SearchFormAttribute and a FormField for reference
        /// </summary>
        [Pure]
        public static async Task<SearchFormAttributeWizardViewModel> LoadSearchForm(
            SearchFormConfig config,
            ILocalizationCache localizationCache,
            IRepositoryInfoCache repositoryInfoCache,
            SearchFormAttribute attribute,
            FormFieldViewModel formField,
            IShowMessageUI showMessage)
        {
            // Unlike the search box loader, this keeps the reference form field, so captions and
            // field types are derived from its descriptions.
            var ffvm = new SearchFormAttributeWizardViewModel(config, localizationCache, repositoryInfoCache, formField, SearchFormAttributeType.SearchForm);
            ffvm.InitializeCommonFields(attribute.Caption, attribute.FieldCommonName, attribute.IsVisible, attribute.FieldName, attribute.SearchFormAttributeType, attribute.Order);
            ffvm.InitializeFormFields(
                boostField: attribute.BoostLeafNode == 2f,
                directMatches: attribute.NodeType != SearchFormFieldNodeType.Tokenized,
                defaultDisplayType: attribute.DefaultDisplayType,
                keywordField: attribute.KeywordField,
                requiredField: attribute.RequiredField,
                allowMultipleValuesField: attribute.AllowMultipleValuesField,
                fieldType: attribute.FieldType,
                defaultSearchAttributeString: attribute.DefaultSearchAttributeString,
                lookup: attribute.Lookup);
            ffvm.SetAllLocalizationIds(CollectAllLocalizationIDs(formField));
            // The stored LocalizationID is preferred when a caption is selected; if no caption has
            // that ID, the one whose text equals the stored caption is used.
            await ffvm.FindCaptionsAndSelect(formField, showMessage, ffvm.LocalizationIds, attribute.LocalizationID).ConfigureAwait(false);
            ffvm.SetSearchFormType_InitFieldType(formField);

            return ffvm;
        }

        /// <summary>
        /// Loads as SearchResult FormField from a SearchResultFormAttribute and a FormField for reference
        /// </summary>
        [Pure]
        public static async Task<SearchFormAttributeWizardViewModel> LoadSearchResult(
            SearchFormConfig config,
            ILocalizationCache localizationCache,
            IRepositoryInfoCache repositoryInfoCache,
            SearchResultFormAttribute resultField,
            FormFieldViewModel formField,
            IShowMessageUI showMessage)
        {
            var ffvm = new SearchFormAttributeWizardViewModel(config, localizationCache, repositoryInfoCache, formField, SearchFormAttributeType.SearchResult);
            // Result columns persist no field name and no attribute type, so null and
            // FieldAttribute are used, and only the field type goes into the form-field defaults.
            ffvm.InitializeCommonFields(resultField.Caption, resultField.FieldCommonName, resultField.IsVisible, null, Nornenia.Unify.Common.SearchFormAttributeType.FieldAttribute, resultField.Order);
            ffvm.InitializeFormFields(
                fieldType: resultField.FieldType);
            ffvm.SetAllLocalizationIds(CollectAllLocalizationIDs(formField));
            await ffvm.FindCaptionsAndSelect(formField, showMessage, ffvm.LocalizationIds, resultField.LocalizationID).ConfigureAwait(false);
            ffvm.SetSearchFormType_InitFieldType(formField);

            return ffvm;
        }

        #endregion ctor

        #region Fields

        /// <summary>
        /// Backing fields for properties whose setters rebuild dropdown view models or raise extra
        /// notifications.
        /// </summary>
        private List<SearchFormFieldDisplayTypeEnum> _displayTypes;
        private List<SearchFormFieldTypeEnum> _fieldTypes;
        private string _fieldName;
        private int _selectedLookup;
        /// <summary>
        /// Starts as an empty list, so the first assignment to LookupSelected loads the repository
        /// list from RepositoryInfoCache.
        /// </summary>
        private List<KeyValuePair<int, string>> _lookups = new List<KeyValuePair<int, string>>();
        private bool _isValid;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The containing search form config.
        /// </summary>
        public SearchFormConfig Config { get; }
        /// <summary>
        /// The localization cache for reading translations for captions.
        /// </summary>
        private ILocalizationCache LocalizationCache { get; }

        /// <summary>
        /// The repository info cache for reading lists of lookups.
        /// </summary>
        public IRepositoryInfoCache RepositoryInfoCache { get; }
        
        /// <summary>
        /// The ElementFormat FormField this Attribute is based on
        /// </summary>
        public FormFieldViewModel FormField { get; }

        /// <summary>
        /// Localization IDs gathered from the form field's descriptions. It is replaced whole by
        /// SetAllLocalizationIds and read by FindCaptionsAndSelect.
        /// </summary>
        private HashSet<int> LocalizationIds { get; } = new HashSet<int>();

        /// <summary>
        /// All valid <see cref="SearchFormFieldDisplayTypeEnum"/>s for the corresponding <see cref="FieldTypes"/>
        /// </summary>
        public List<SearchFormFieldDisplayTypeEnum> DisplayTypes
        {
            get
            {
                return _displayTypes;
            }
            set
            {
                SetProperty(ref _displayTypes, value);
                // A null or empty list leaves the previous DisplayTypesVM unchanged.
                if (_displayTypes != null && _displayTypes.Count > 0)
                {
                    var vm = DropDownViewModel.FromIEnumerable(_displayTypes, ft => new MicroItem(Common.WPF.Localizations.ValueFromSearchFormFieldDisplayTypeEnum(ft), ft), DefaultDisplayType);
                    // Choosing another display type changes the kind of default-value editor, so
                    // the default-value VM is recreated and its dependent properties are notified.
                    vm.OnValueChanged((newVal) =>
                    {
                        DefaultDisplayType = (SearchFormFieldDisplayTypeEnum)newVal;
                        ResetDefaultValueVM();
                        RaisePropertyChanged(nameof(DefaultValueVM));
                        RaisePropertyChanged(nameof(AllowMultipleValuesVisibility));
                        RaisePropertyChanged(nameof(IsDefaultValueEnabled));
                    });
                    // Forces the Property to be non-zero or AttributeConfiguration doesn't build correctly
                    if (DefaultDisplayType == 0)
                    {
                        DefaultDisplayType = (SearchFormFieldDisplayTypeEnum)vm.SelectedDDItem.Value;
                    }

                    DisplayTypesVM = vm;
                }
            }
        }

        /// <summary>
        /// Creates a new IDisplayViewModel for the <see cref="DefaultDisplayType"/>.
        /// </summary>
        protected override IDisplayViewModel GetDefaultValueVM()
        {
            // A default value is only prefilled and written back when the created editor works on
            // a list of SearchParam; other editors, and the null result for unsupported
            // combinations, are returned unchanged.
            var defaultVM = CreateDefaultValueVM();
            if (defaultVM is DisplayViewModelBase<List<SearchParam>> viewModel)
            {
                if (DefaultSearchAttributeString != null)
                {
                    // The persisted string list is parsed into search parameters; the out value is
                    // discarded.
                    viewModel.Prefill(SearchFormAttribute.ConvertToSearchParams(DefaultSearchAttributeString), out _);
                }

                // Every edit serializes the parameters back into DefaultSearchAttributeString, and
                // GetSearchFormAttribute saves that string.
                viewModel.OnValueChanged((param) =>
                {
                    DefaultSearchAttributeString = SearchFormAttribute.ConvertToSearchParamsString(param);
                });
            }

            return defaultVM;
        }

        private IDisplayViewModel CreateDefaultValueVM()
        {
            // The editor is chosen first by field type and then by display type. Display types
            // that need an operator take the first entry from
            // SearchFormAttributeViewModel._displayTypeToOperatorMap; for example, a Number field
            // with FromToRange gets a DisplayFromToNumberViewModel, which takes no operator.
            switch (FieldType)
            {
                case SearchFormFieldTypeEnum.String:
                case SearchFormFieldTypeEnum.Bool:
                    switch (DefaultDisplayType)
                    {
                        case SearchFormFieldDisplayTypeEnum.Textbox:
                        case SearchFormFieldDisplayTypeEnum.Boolean:
                            return DisplayTextBoxViewModel.CreateForField(FieldName, FieldCommonName, FieldType, SearchOperator.Equal, DefaultDisplayType, Config);

                        case SearchFormFieldDisplayTypeEnum.ComparableRange:
                        case SearchFormFieldDisplayTypeEnum.MultiLineText:
                        case SearchFormFieldDisplayTypeEnum.BooleanWithComplement:
                        case SearchFormFieldDisplayTypeEnum.BooleanWithComplementAndNull:
                            // Only string-like fields receive Config here; the date, number and
                            // geo editors below are created without it.
                            return DisplayTextBoxViewModel.CreateForField(FieldName, FieldCommonName, FieldType, SearchFormAttributeViewModel._displayTypeToOperatorMap[DefaultDisplayType][0], DefaultDisplayType, Config);
                    }
                    break;

                case SearchFormFieldTypeEnum.DateTime:
                    switch (DefaultDisplayType)
                    {
                        case SearchFormFieldDisplayTypeEnum.Textbox:
                            return new DisplayDateViewModel2(null, FieldName, FieldCommonName, SearchOperator.Equal, DefaultDisplayType);

                        case SearchFormFieldDisplayTypeEnum.YearDatepicker:
                        case SearchFormFieldDisplayTypeEnum.YearRangeDatepicker:
                        case SearchFormFieldDisplayTypeEnum.ComparableDatepicker:
                            return new DisplayDateViewModel2(null, FieldName, FieldCommonName, SearchFormAttributeViewModel._displayTypeToOperatorMap[DefaultDisplayType][0], DefaultDisplayType);

                        case SearchFormFieldDisplayTypeEnum.DateAndTimepicker:
                        case SearchFormFieldDisplayTypeEnum.DateTimePicker:
                        case SearchFormFieldDisplayTypeEnum.YearDateAndTimepicker:
                            return new DisplayDateTimeViewModel2(null, FieldName, FieldCommonName, SearchFormAttributeViewModel._displayTypeToOperatorMap[DefaultDisplayType][0], DefaultDisplayType);

                        case SearchFormFieldDisplayTypeEnum.FromToDatepicker:
                            return new DisplayFromToDateViewModel(null, FieldName, FieldCommonName, DefaultDisplayType);

                        case SearchFormFieldDisplayTypeEnum.FromToDateAndTimepicker:
                            return new DisplayFromToDateTimeViewModel(null, FieldName, FieldCommonName, DefaultDisplayType);

                        case SearchFormFieldDisplayTypeEnum.RelativeDateMinus:
                        case SearchFormFieldDisplayTypeEnum.RelativeDateAbsolute:
                        case SearchFormFieldDisplayTypeEnum.RelativeDatePlus:
                            return new DisplayRelativeDateViewModel(null, FieldName, FieldCommonName, SearchFormAttributeViewModel._displayTypeToOperatorMap[DefaultDisplayType][0], DefaultDisplayType);
                    }
                    break;

                case SearchFormFieldTypeEnum.Number:
                case SearchFormFieldTypeEnum.Loop:
                    switch (DefaultDisplayType)
                    {
                        case SearchFormFieldDisplayTypeEnum.Textbox:
                            return DisplayNumberViewModel.CreateForField(FieldName, FieldCommonName, FieldType, SearchOperator.Equal, DefaultDisplayType);
                        case SearchFormFieldDisplayTypeEnum.LessOrEqual:
                        case SearchFormFieldDisplayTypeEnum.GreaterOrEqual:
                        case SearchFormFieldDisplayTypeEnum.ComparableRange:
                            return DisplayNumberViewModel.CreateForField(FieldName, FieldCommonName, FieldType, SearchFormAttributeViewModel._displayTypeToOperatorMap[DefaultDisplayType][0], DefaultDisplayType);

                        case SearchFormFieldDisplayTypeEnum.FromToRange:
                            return new DisplayFromToNumberViewModel(null, FieldName, FieldCommonName, DefaultDisplayType);
                    }
                    break;

                case SearchFormFieldTypeEnum.GeoPoint:
                    switch (DefaultDisplayType)
                    {
                        case SearchFormFieldDisplayTypeEnum.PointByRadius:
                            // For geo points, both radius and area searches use DistanceMaximum
                            // with the points-by-radius value type.
                            return new DisplayGeoRadiusViewModel(null, FieldName, FieldCommonName, SearchOperator.DistanceMaximum, DefaultDisplayType, ValueType.GeopointsByRadius);
                        case SearchFormFieldDisplayTypeEnum.PointInArea:
                            return new DisplayGeoAreaViewModel(null, FieldName, FieldCommonName, SearchOperator.DistanceMaximum, DefaultDisplayType, ValueType.GeopointsByRadius);
                    }
                    break;

                case SearchFormFieldTypeEnum.GeoArea:
                    switch (DefaultDisplayType)
                    {
                        case SearchFormFieldDisplayTypeEnum.OverlapsRadius:
                            return new DisplayGeoRadiusViewModel(null, FieldName, FieldCommonName, SearchOperator.Overlaps, DefaultDisplayType, ValueType.GeoareasByRadius);
                        case SearchFormFieldDisplayTypeEnum.EncloseRadius:
                            return new DisplayGeoRadiusViewModel(null, FieldName, FieldCommonName, SearchOperator.DistanceMaximum, DefaultDisplayType, ValueType.GeoareasByRadius);
                        case SearchFormFieldDisplayTypeEnum.OverlapsArea:
                            return new DisplayGeoAreaViewModel(null, FieldName, FieldCommonName, SearchOperator.Overlaps, DefaultDisplayType, ValueType.GeoareasByRadius);
                        case SearchFormFieldDisplayTypeEnum.WithinArea:
                            return new DisplayGeoAreaViewModel(null, FieldName, FieldCommonName, SearchOperator.DistanceMaximum, DefaultDisplayType, ValueType.GeoareasByRadius);
                        case SearchFormFieldDisplayTypeEnum.AreaInArea:
                            return new DisplayGeoAreaPointViewModel(null, FieldName, FieldCommonName, SearchOperator.DistanceMaximum, DefaultDisplayType, ValueType.GeoareasByRadius);
                    }
                    break;
            }
            // Any field type or display type combination not listed falls through to here, and no
            // default-value editor is shown.
            return null;
        }

        /// <summary>
        /// All valid <see cref="SearchFormFieldTypeEnum"/>s for the corresponding <see cref="FormField"/>
        /// </summary>
        public List<SearchFormFieldTypeEnum> FieldTypes
        {
            get
            {
                return _fieldTypes;
            }
            set
            {
                SetProperty(ref _fieldTypes, value);
                if (_fieldTypes != null && _fieldTypes.Count > 0)
                {
                    // The local variable has the same name as the property; this.FieldTypesVM is
                    // assigned only after the handler is attached and the initial value has been
                    // applied.
                    var FieldTypesVM = DropDownViewModel.FromIEnumerable(_fieldTypes, ft => new MicroItem(Common.WPF.Localizations.ValueFromSearchFormFieldTypeEnum(ft), ft), FieldType);
                    FieldTypesVM.OnValueChanged(FieldTypeSet);
                    // The selected value is applied at once rather than waiting for a change
                    // event, so FieldType and DisplayTypes are consistent with the new list
                    // straight away.
                    FieldTypeSet(FieldTypesVM.SelectedDDItem.Value);
                    this.FieldTypesVM = FieldTypesVM;
                }
            }
        }

        /// <summary>
        /// Actual selected <see cref="SearchFormFieldTypeEnum"/>
        /// </summary>
        public SearchFormFieldTypeEnum FieldType { get; set; }

        private void FieldTypeSet(object obj)
        {
            // Runs both at initialization and on every dropdown change; it replaces DisplayTypes,
            // which rebuilds the display-type dropdown and may set DefaultDisplayType.
            var fieldType = (SearchFormFieldTypeEnum)obj;
            FieldType = fieldType;
            DisplayTypes = SearchFormFieldTypeEnumHelper.DisplayTypeFromType(fieldType);
            // Keyword settings apply only to String and Bool fields; GetSearchFormAttribute saves
            // KeywordField only when this flag is true.
            this.IsSearchFormFieldTypeEnumString = fieldType == SearchFormFieldTypeEnum.String || fieldType == SearchFormFieldTypeEnum.Bool;
        }

        /// <summary>
        /// The technical name the backend works with. equal to element format hierarchy field name or element format field column name
        /// </summary>
        public string FieldName
        {
            get
            {
                return _fieldName;
            }
            set
            {
                SetProperty(ref _fieldName, value);
                // Keeps the inverse flag in step with the name so bindings do not need a
                // converter; both null and empty count as empty.
                if (string.IsNullOrEmpty(_fieldName))
                {
                    NotIsFieldNameEmpty = false;
                }
                else
                {
                    NotIsFieldNameEmpty = true;
                }
            }
        }

        /// <summary>
        /// Accessor for <see cref="DropDownViewModel"/>.
        /// </summary>
        public int LookupSelected
        {
            get
            {
                return _selectedLookup;
            }
            set
            {
                // With an empty or null list, the repository list is fetched again before the
                // dropdown is rebuilt.
                if (_lookups == null || _lookups.Count == 0)
                {
                    // Resets back to the original list.
                    _lookups = RepositoryInfoCache.GetRepositories();
                }

                // The new value is stored before Lookups is reassigned, so the rebuilt dropdown
                // preselects it.
                SetProperty(ref _selectedLookup, value);

                // Forces re-evaluation
                Lookups = _lookups;
            }
        }

        /// <summary>
        /// DropDown entries for all currently displayed lookups
        /// </summary>
        public List<KeyValuePair<int, string>> Lookups
        {
            get
            {
                return _lookups;
            }
            set
            {
                SetProperty(ref _lookups, value);
                // The lookup dropdown is built only once FieldTypes holds at least one entry;
                // before that, assigning Lookups only stores the list.
                if (_fieldTypes != null && _fieldTypes.Count > 0)
                {
                    var selIndex = _lookups.FirstOrDefault(kv => kv.Key == _selectedLookup);
                    var typesVM = DropDownViewModel.FromIEnumerable(_lookups, ft => new MicroItem(ft.Value, ft.Key), selIndex);
                    // Entry 0 always stands for no lookup; GetLookupFields and
                    // GetSearchFormAttribute treat ID 0 as unset.
                    var noneMicroItem = new MicroItem("<none>", 0);
                    typesVM.DDItems.Insert(0, noneMicroItem);
                    // Property change notifications are raised before the new ID is stored in
                    // _selectedLookup.
                    typesVM.OnValueChanged((newVal) =>
                    {
                        this.RaisePropertyChanged(nameof(LookupSelected));
                        this.RaisePropertyChanged(nameof(LookupFieldsVisibility));
                        this.RaisePropertyChanged(nameof(LookupFields));
                        _selectedLookup = (int)newVal;
                    });

                    var selItem = typesVM.DDItems.FirstOrDefault(dd => ((int)dd.Value == _selectedLookup));
                    if (selItem == null)
                    {
                        // The lookup is not contained in the list, add a fake entry for it
                        selItem = new MicroItem($"not found <{_selectedLookup}>", _selectedLookup);
                        typesVM.DDItems.Insert(1, selItem);
                    }
                    LookupVM = typesVM;
                    LookupVM.SelectedDDItem = selItem;
                }
            }
        }

        /// <summary>
        /// Get a List of Fields, contained in the selected lookup.
        /// Empty list when no lookup is selected.
        /// </summary>
        /// <returns></returns>
        public override List<string> GetLookupFields()
        {
            // Returns an empty list when the selected value is 0 or not an int; otherwise the
            // cache supplies the field names of that repository.
            if (LookupVM.SelectedDDItem.Value is int lookupId)
            {
                if (lookupId == 0)
                {
                    return new List<string>();
                }
                else
                {
                    return RepositoryInfoCache.GetRepositoryFields(lookupId);
                }
            }
            else
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// The <see cref="ObservableCollection{T}"/> in which 'this' instance is located.
        /// Used for validation so two SFFVMs inside the same collection have distinct <see cref="Caption"/>s.
        /// </summary>
        public ObservableCollection<SearchFormAttributeWizardViewModel> Collection { get; set; } = null;

        /// <summary>
        /// The <see cref="SearchFormAttributeWizardViewModel"/> that was cloned to create the current
        /// <see cref="SearchFormAttributeWizardViewModel"/>.
        /// </summary>
        public SearchFormAttributeWizardViewModel ClonedFrom { get; set; } = null;

        /// <summary>
        /// Flag if validation succeeded
        /// </summary>
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                _isValid = value;
                // Notifies the Save command so its enabled state follows the latest validation
                // result.
                Save.RaiseCanExecuteChanged();
            }
        }

        [Obsolete("Not used in WPF!", true)]
        public string Error => null;

        /// <summary>
        /// Validation logic for WPF
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                string ret = string.Empty;
                // Only Caption is checked. Any other column name returns an empty string, so
                // IsValid reflects whichever column was queried most recently.
                switch (columnName)
                {
                    case "Caption":
                        if (string.IsNullOrEmpty(Caption))
                        {
                            ret = Localization.ValidationError_FieldEmpty;
                        }

                        var CloneCaption = false;
                        // A caption counts as a duplicate when any entry in Collection has the
                        // same text and is not the instance this one was cloned from; the
                        // duplicate message replaces the empty-field message.
                        foreach (var key in Collection)
                        {
                            if ((key.Caption == Caption) && key != ClonedFrom)
                            {
                                CloneCaption = true;
                            }
                        }
                        if (CloneCaption == true)
                        {
                            ret = Localization.SearchFormWizard_AttributeDetail_DuplicateCaption;
                        }
                        break;
                }

                if (string.IsNullOrEmpty(ret))
                {
                    IsValid = true;
                }
                else
                {
                    IsValid = false;
                }
                return ret;
            }
        }

        #endregion Properties

        #region Localization

        private static readonly ILogger _log = Log.ForContext<SearchFormAttributeWizardViewModel>();

        private void SetAllLocalizationIds(HashSet<int> hashSet)
        {
            // Clears the set first so it mirrors the input exactly; a null input leaves it empty.
            LocalizationIds.Clear();
            if (hashSet != null)
            {
                foreach (var locId in hashSet)
                {
                    LocalizationIds.Add(locId);
                }
            }
        }

        private static HashSet<int> CollectAllLocalizationIDs(FormFieldViewModel formField)
        {
            // For example, descriptions with IDs 5, 0, 5 and 7, plus a null description, give {5,
            // 7}: nulls are skipped, the set removes the repeated 5, and ID 0 is dropped.
            var locIDs = formField?.FieldDescriptions?
                            .Where(a => a != null)
                            .Select(l => l.LocalizationID)
                            .ToHashSet();

            if (locIDs is null)
            {
                locIDs = new HashSet<int>();
            }

            // Don't ever use "<Empty>" LocalizationID
            locIDs.Remove(0);

            return locIDs;
        }

        /// <summary>
        /// Finds the corresponding captions for all input LocIds. Also selects the first one which matches <code>locId</code>
        /// </summary>
        private async Task FindCaptionsAndSelect(
            FormFieldViewModel formField,
            IShowMessageUI showMessage,
            HashSet<int> locIdHash,
            int? selectedLocId = null)
        {
            // The work is done on a copy that is then sorted and assigned back as a new
            // collection, so the bound collection is replaced only once.
            var Captions = this.Captions.ToList();

            var locIDs = locIdHash?.ToArray() ?? Array.Empty<int>();
            for (var i = 0; i < locIDs.Length; i++)
            {
                await AddCaption(locIDs[i], Captions, formField);
                // For 60 IDs, messages show progress 1/60, 26/60 and 51/60; there is no message at
                // the end.
                if ((i % LOOP_STEPS) == 0)
                {
                    showMessage?.ShowMessageUI(Localization.SearchFormWizard_FieldSelection_MessageInitLocalizationFormat, i + 1, locIDs.Length);
                }
            }

            // If no ID could be resolved, a fallback caption with ID 0 is built from the current
            // caption text, so the list is never empty.
            if (Captions.Count == 0)
            {
                Captions.Add(new CaptionVisual(0, Caption, Caption));
            }
            // Sorting happens before selection; SelectCaption searches the sorted list, so the
            // first match in alphabetical order wins.
            this.Captions = Captions.OrderBy(a => a.Caption).ToObservableOrDefault();
            SelectCaption(selectedLocId);
        }

        /// <summary>
        /// Reads a localization entry from the <see cref="LocalizationCache"/> for given <code>locId</code> and adds it to <code>captions</code>
        /// </summary>
        private async Task<CaptionVisual> AddCaption(
            int locId,
            ICollection<CaptionVisual> captions,
            FormFieldViewModel formField = null)
        {
            // Translations are read in the client's configured language; a null result means the
            // ID has no entry.
            var loc = await LocalizationCache.Localization_GetAsync(locId, _hierarchyProvider.ClientSettings.ClientSettings.Language, true).ConfigureAwait(false);

            if (loc != null)
            {
                var title = loc;
                var description = loc;
                // With a form field, the displayed description is formatted from the translation
                // plus the caption of the element format that uses this ID, so identical
                // translations from different element formats can be told apart; the title stays
                // the plain translation.
                if (formField != null)
                {
                    description =
                        string.Format(Localization.SearchFormWizard_AttributeDetail_NameFormat, description, GetMyDescription(formField, locId)?.ElementFormatCaption);

                }
                var cv = new CaptionVisual(locId, description, title);
                captions.Add(cv);
                return cv;
            }
            else
            {
                // Missing translations are logged only when a form field can identify where the ID
                // is used; in either case null is returned and nothing is added.
                if (formField != null)
                {
                    var desc = GetMyDescription(formField, locId);
                    _log.Warning("Ignoring Localization ID #{LocId}: Not found! Used by field {FieldCommonName} and element format #{ElementFormatID} '{ElementFormatCaption}'",
                        locId,
                        formField.FieldCommonName,
                        desc?.ElementFormatID,
                        desc?.ElementFormatCaption);
                }
                return null;
            }
        }

        /// <summary>
        /// returns a ElementFormatFieldDescription from <code>FormField</code> that contains <code>locId</code>
        /// </summary>
        private static ElementFormatFieldDescriptionViewModel GetMyDescription(FormFieldViewModel formField, int locId)
        {
            if (formField is null || formField.FieldDescriptions is null)
            {
                return null;
            }
            // Returns the first description with that ID, or null if there is none.
            return formField.FieldDescriptions.FirstOrDefault(l => l.LocalizationID == locId);
        }

        /// <summary>
        /// Selects the first <see cref="CaptionVisual"/> that either has ID or equal Caption _of the original formField_
        /// </summary>
        private void SelectCaption(int? locId = null)
        {
            CaptionVisual selectedCaption = null;
            if (locId != null)
            {
                // Matching by localization ID takes priority and is skipped when no ID is given.
                selectedCaption = Captions.FirstOrDefault(c => locId == c.LocalizationID);
            }
            if (selectedCaption == null)
            {
                // If nothing matches by ID, the caption whose text equals Caption is used; if that
                // also fails, SelectedCaption becomes null.
                selectedCaption = Captions.FirstOrDefault(c => string.Equals(c.Caption, this.Caption));
            }

            SelectedCaption = selectedCaption;
        }

        #endregion Localization

        #region Methods

        public SearchFormAttributeWizardViewModel Clone()
        {
            // ClonedFrom lets caption validation ignore the original, so editing a copy does not
            // report its own caption as a duplicate.
            var ffvmClone = new SearchFormAttributeWizardViewModel(Config, LocalizationCache, RepositoryInfoCache, FormField, AttributeType)
            {
                ClonedFrom = this,
            };
            CopyTo(ffvmClone);
            return ffvmClone;
        }

        public void CopyTo(SearchFormAttributeWizardViewModel target)
        {
            // A copy is only allowed between instances of the same attribute kind and form field,
            // because the choices for captions and field types depend on both.
            if (target.IsSearchResult != IsSearchResult)
            {
                throw new InvalidOperationException("Cannot mix different SearchResult settings");
            }
            if (target.FormField != FormField)
            {
                throw new InvalidOperationException("Cannot copy to different FormFields");
            }

            // Scalar values are copied first, so that the later assignments to FieldTypes and
            // DisplayTypes preselect the copied FieldType and DefaultDisplayType when their
            // dropdowns are rebuilt.
            target.FormAttributeType = FormAttributeType;
            target.FieldType = FieldType;
            target.DefaultDisplayType = DefaultDisplayType;
            target.IsVisible = IsVisible;
            target.Caption = Caption;
            target.FieldName = FieldName;
            target.FieldCommonName = FieldCommonName;
            target.Order = Order;
            target.BoostField = BoostField;
            target.DirectMatches = DirectMatches;
            target.DefaultSearchAttributeString = DefaultSearchAttributeString;
            target.KeywordField = KeywordField;
            target.RequiredField = RequiredField;
            target.AllowMultipleValuesField = AllowMultipleValuesField;

            // The target is given the same Captions collection object as this instance.
            target.Captions = Captions;
            target.SelectedCaption = SelectedCaption;
            target.FieldTypes = FieldTypes;
            target.DisplayTypes = DisplayTypes;
            // The list is assigned directly, without triggering the Lookups setter, so the
            // following LookupSelected assignment finds a non-empty list, builds the dropdown from
            // it and does not reload repositories.
            target._lookups = _lookups;
            target.LookupKeyName = LookupKeyName;
            target.LookupValueName = LookupValueName;
            target.LookupSelected = LookupSelected;
        }

        public SearchFormAttribute GetSearchFormAttribute()
        {
            if (IsSearchResult)
            {
                throw new InvalidOperationException($"Cannot get {nameof(SearchResultFormAttribute)} from {nameof(SearchFormAttributeType.SearchResult)} attribute");
            }

            // LocalizationID is 0 when no caption is selected. The node type maps back from
            // DirectMatches, the counterpart of the mapping used when loading.
            var sfa = new SearchFormAttribute
            {
                IsVisible = IsVisible,
                Caption = Caption,
                LocalizationID = SelectedCaption?.LocalizationID ?? 0,
                FieldName = FieldName,
                FieldCommonName = FieldCommonName,
                Order = Order,
                SearchFormAttributeType = FormAttributeType,
                DefaultDisplayType = DefaultDisplayType,
                FieldType = FieldType,
                NodeType = DirectMatches ? SearchFormFieldNodeType.DirectMatches : SearchFormFieldNodeType.Tokenized,
                DefaultSearchAttributeString = DefaultSearchAttributeString,
            };
            // Without boost, BoostLeafNode keeps the SearchFormAttribute default; with boost it is
            // 2, the value that loading reads back as boosted.
            if (BoostField)
            {
                sfa.BoostLeafNode = 2f;
            }
            // Optional settings are saved only when the UI shows them (string fields, a visible
            // required field, a visible multiple-values option); otherwise the attribute keeps its
            // defaults.
            if (IsSearchFormFieldTypeEnumString)
            {
                sfa.KeywordField = KeywordField;
            }
            if (RequiredFieldVisibility == Visibility.Visible)
            {
                sfa.RequiredField = RequiredField;
            }
            if (AllowMultipleValuesVisibility == Visibility.Visible)
            {
                sfa.AllowMultipleValuesField = AllowMultipleValuesField;
            }
            if (LookupSelected != 0)
            {
                sfa.Lookup = new SearchLookupField()
                {
                    LookupId = LookupSelected,
                    KeyName = LookupKeyName,
                    ValueName = LookupValueName
                };
            }
            return sfa;
        }

        public SearchResultFormAttribute GetSearchResultFormAttribute()
        {
            if (!IsSearchResult)
            {
                throw new InvalidOperationException($"Cannot get {nameof(SearchResultFormAttribute)} from non SearchResult attribute");
            }

            // Result columns persist only display settings and the field type, with no field name,
            // lookup or search options.
            var srfa = new SearchResultFormAttribute
            {
                IsVisible = IsVisible,
                Caption = Caption,
                LocalizationID = SelectedCaption?.LocalizationID ?? 0,
                FieldCommonName = FieldCommonName,
                Order = Order,
                FieldType = FieldType
            };
            return srfa;
        }
        
        /// <summary>
        /// Initializes field commonly used by all AttributeTypes
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="isVisible"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldCommonName"></param>
        private void InitializeCommonFields(
            string caption,
            string fieldCommonName,
            bool isVisible = true,
            string fieldName = null,
            Nornenia.Unify.Common.SearchFormAttributeType formAttributeType = Nornenia.Unify.Common.SearchFormAttributeType.FieldAttribute,
            int order = 1)
        {
            // Setting FieldName also updates NotIsFieldNameEmpty through its setter.
            IsVisible = isVisible;
            Caption = caption;
            FieldName = fieldName;
            FieldCommonName = fieldCommonName;
            FormAttributeType = formAttributeType;
            Order = order;
        }

        /// <summary>
        /// Initializes fields that are commonly used by <see cref="SearchFormAttributeType.SearchForm"/>/>s
        /// </summary>
        private void InitializeFormFields(
            bool boostField = false,
            bool directMatches = false,
            SearchFormFieldDisplayTypeEnum defaultDisplayType = 0,
            bool keywordField = false,
            bool requiredField = false,
            bool allowMultipleValuesField = false,
            SearchFormFieldTypeEnum fieldType = 0,
            List<string> defaultSearchAttributeString = null,
            SearchLookupField lookup = null)
        {
            // Each argument left out resets its value to false, 0 or null; a zero display type is
            // later replaced when DisplayTypes is set.
            BoostField = boostField;
            DirectMatches = directMatches;
            DefaultDisplayType = defaultDisplayType;
            KeywordField = keywordField;
            RequiredField = requiredField;
            AllowMultipleValuesField = allowMultipleValuesField;
            FieldType = fieldType;
            DefaultSearchAttributeString = defaultSearchAttributeString;
            LookupValueName = lookup?.ValueName;
            LookupKeyName = lookup?.KeyName;
            // Assigned last, and the assignment always runs the LookupSelected setter; with no
            // lookup this stores 0 and loads the repository list if none is held yet.
            LookupSelected = lookup?.LookupId ?? 0;
        }

        /// <summary>
        /// Sets the type of the search form and initializes the selectable field types
        /// </summary>
        /// <param name="ffvm"></param>
        private void SetSearchFormType_InitFieldType(FormFieldViewModel ffvm)
        {
            var typesList = new List<SearchFormFieldTypeEnum>();
            // Without a form field, the list holds one default enum value, so the FieldTypes
            // setter still builds a dropdown and runs FieldTypeSet.
            if (ffvm == null)
            {
                typesList.Add(default);
            }
            else
            {
                // The field types of all descriptions are combined into the selectable search
                // types; a null result falls back to the single default value.
                var types = SearchFormFieldTypeEnumHelper.AggregateFromTypeCollection(
                    ffvm.FieldDescriptions.Select(x => x.FieldType));
                if (types == null)
                {
                    typesList.Add(default);
                }
                else
                {
                    typesList = types;
                }
            }
            // This assignment fills the field-type dropdown, FieldType, DisplayTypes and
            // DisplayTypesVM, and may set DefaultDisplayType.
            FieldTypes = typesList;
        }

        #endregion Methods
    }
}
