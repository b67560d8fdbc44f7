/*
 * Holds the editable settings of one search-form attribute for a wizard detail dialog: caption,
 * field name, order, flags, dropdowns for field, display and lookup choices, and a default-value
 * editor that is built on first use. The attribute type is fixed in the constructor and feeds
 * IsSearchResult, which in turn drives most of the derived Visibility and bool properties the view
 * binds to. Captions is watched so that SelectCaptionVisibility shows the caption picker only when
 * there is a choice to make. Choosing SelectedCaption copies its text into Caption. The Save and
 * Close commands wrap actions that the code-behind assigns, and subclasses supply the
 * default-value editor and lookup columns through virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Curion.WPF;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.DropDown;
using cyroRel.Forms.Controls.Display;
using cyroRel.Forms.Controls.MicroControls;
using cyroRel.Forms.Resources;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Controls.SearchFormWizard;

public class SearchFormAttributeDetailViewModel : ViewModelBase
{
    #region Properties

    public SearchFormAttributeType AttributeType { get; }

    /// <summary>
    /// Depends only on AttributeType, which has no setter and is set once in the constructor, so
    /// this value and every visibility built on it stay the same for the life of the instance.
    /// </summary>
    public bool IsSearchResult => AttributeType == SearchFormAttributeType.SearchResult;
    #endregion Properties


    #region Constructors and Destructors

    /// <summary>
    /// Designer constructor
    /// </summary>
    [Obsolete("Design time constructor", true)]
        public SearchFormAttributeDetailViewModel() : this(SearchFormAttributeType.SearchForm)
        {
            // Fills the view model with sample data for the XAML designer. Because the Obsolete
            // attribute is marked as an error, any call to this constructor from code fails to
            // compile.
            IsVisible = true;
            Captions = new ObservableCollection<CaptionVisual>
            {
                new(42, "name42", "caption42"),
                new(43, "name43", "caption43"),
            };
            SelectedCaption = Captions.First();
            FieldCommonName = "fieldCommonName44";
            NotIsFieldNameEmpty = true;
            Order = 45;
            BoostField = true;
            DirectMatches = true;
            KeywordField = true;
            RequiredField = true;
            AllowMultipleValuesField = true;

            var mi46 = new MicroItem("mi46", null);
            FieldTypesVM = new DropDownViewModel(mi46, new List<MicroItem> { mi46 });

            FormAttributeType = Nornenia.Unify.Common.SearchFormAttributeType.FieldAttribute;

            var mi47 = new MicroItem("mi47", null);
            DisplayTypesVM = new DropDownViewModel(mi47, new List<MicroItem> { mi47 });

            _defaultValueVM = DisplayTextBoxViewModel.CreateForField("myField", FieldCommonName, SearchFormFieldTypeEnum.String, SearchOperator.SearchAsYouTypeStartsWith, DefaultDisplayType, null);

            DefaultDisplayType = SearchFormFieldDisplayTypeEnum.TextEntry;

            _ = FormAttributeType;
            _ = IsSearchFormAttributeTypeFieldAttribute;
            _ = IsDefaultValueEnabled;
            _ = AllowMultipleValuesVisibility;

            AllowMultipleValuesField = true;
            var lookups = new List<MicroItem>
            {
                new("<none>", null),
                new("Lookup #1", null),
            };
            // Selects "Lookup #1", whose Value is null, so LookupFieldsVisibility stays Collapsed
            // because it needs a non-zero int value.
            LookupVM = new DropDownViewModel(lookups.Last(), lookups);
            LookupKeyName = "KeyName48";
            LookupValueName = "ValueName49";
        }

        /// <summary>
        /// Starts as true, so the detail stays visible until something sets IsVisible to false.
        /// </summary>
        private bool _isVisible = true;

        /// <summary>
        /// Subclasses choose the attribute type. A search result gets the library's SearchResult
        /// form type and a false string-type flag. Any other type gets FieldAttribute and true.
        /// Captions is assigned through its setter, and that setter is what attaches the
        /// collection-changed handler.
        /// </summary>
        protected SearchFormAttributeDetailViewModel(SearchFormAttributeType attributeType)
        {
            AttributeType = attributeType;
            if (IsSearchResult)
                FormAttributeType = Nornenia.Unify.Common.SearchFormAttributeType.SearchResult;
            else
                FormAttributeType = Nornenia.Unify.Common.SearchFormAttributeType.FieldAttribute;

            if (IsSearchResult)
                IsSearchFormFieldTypeEnumString = false;
            else
                IsSearchFormFieldTypeEnumString = true;

            Captions = new ObservableCollection<CaptionVisual>();
        }

        #endregion Constructors and Destructors


        #region Public Properties

        /// <summary>
        /// This is separate from AttributeType and can be changed later.
        /// IsSearchFormAttributeTypeFieldAttribute, IsDefaultValueEnabled and the data-type and
        /// lookup visibilities are computed from it.
        /// </summary>
        public Nornenia.Unify.Common.SearchFormAttributeType FormAttributeType { get; set; }

        public SearchFormFieldDisplayTypeEnum DefaultDisplayType { get; set; }

        /// <summary>
        /// The Save and Close commands run these actions, so the view must assign them before those
        /// commands are used.
        /// </summary>
        public Action Save_Click_CodeBehind { get; set; }

        public Action Close_Click_CodeBehind { get; set; }

        public string Caption
        {
            get => _caption;
            set => SetProperty(ref _caption, value);
        }
        private string _caption;

        public List<string> DefaultSearchAttributeString
        {
            get => _defaultSearchAttributeString;
            set => SetProperty(ref _defaultSearchAttributeString, value);
        }
        private List<string> _defaultSearchAttributeString;

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public ObservableCollection<CaptionVisual> Captions
        {
            get => _captions;
            set
            {
                // Keeps the old collection so that, after a real change, the handler can be moved
                // from the old collection to the new one. Otherwise the old collection would go on
                // updating this view model.
                var current = _captions;
                if (SetProperty(ref _captions, value))
                {
                    // Recomputed here for a replaced collection. CaptionsCollectionChanged
                    // recomputes it for items added to or removed from the same collection.
                    UpdateCanSelectCaption();

                    if (value != null)
                    {
                        _captions.CollectionChanged += CaptionsCollectionChanged;
                    }

                    if (current != null)
                    {
                        current.CollectionChanged -= CaptionsCollectionChanged;
                    }
                }
            }
        }
        private ObservableCollection<CaptionVisual> _captions;

        private void CaptionsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateCanSelectCaption();
        }

        private void UpdateCanSelectCaption()
        {
            // A null collection makes the comparison false, so null, zero or one caption gives
            // Collapsed. The designer's two captions give Visible.
            if (Captions?.Count > 1)
            {
                SelectCaptionVisibility = Visibility.Visible;
            }
            else
            {
                SelectCaptionVisibility = Visibility.Collapsed;
            }
        }

        public Visibility SelectCaptionVisibility
        {
            get => _selectCaptionVisibility;
            set => SetProperty(ref _selectCaptionVisibility, value);
        }
        private Visibility _selectCaptionVisibility;

        public CaptionVisual SelectedCaption
        {
            get => _selectedCaption;
            set
            {
                // Caption is copied only when the selection actually changes, so selecting the
                // same item again leaves a hand-edited Caption alone. Clearing the selection sets
                // Caption to null.
                if (SetProperty(ref _selectedCaption, value))
                {
                    Caption = _selectedCaption?.Caption;
                }
            }
        }
        private CaptionVisual _selectedCaption;

        public bool NotIsFieldNameEmpty
        {
            get => _notIsFieldNameEmpty;
            set => SetProperty(ref _notIsFieldNameEmpty, value);
        }
        private bool _notIsFieldNameEmpty;

        public string FieldCommonName
        {
            get => _fieldCommonName;
            set => SetProperty(ref _fieldCommonName, value);
        }
        private string _fieldCommonName;

        public int Order
        {
            get => _order;
            set => SetProperty(ref _order, value);
        }
        private int _order;

        /// <summary>
        /// Field settings are hidden for search results.
        /// </summary>
        public Visibility FormVieldVisibility =>
            IsSearchResult ? Visibility.Collapsed : Visibility.Visible;

        public bool BoostField
        {
            get => _boostField;
            set => SetProperty(ref _boostField, value);
        }

        private bool _boostField;

        public bool DirectMatches
        {
            get => _directMatches;
            set => SetProperty(ref _directMatches, value);
        }

        private bool _directMatches;

        public bool IsSearchFormFieldTypeEnumString
        {
            // The stored flag is masked, so for a search result this always reads false, whatever
            // value was set.
            get => _isSearchFormFieldTypeEnumString && !IsSearchResult;
            set => SetProperty(ref _isSearchFormFieldTypeEnumString, value);
        }

        private bool _isSearchFormFieldTypeEnumString;

        public bool KeywordField
        {
            get => _keywordField;
            set => SetProperty(ref _keywordField, value);
        }

        private bool _keywordField;

        /// <summary>
        /// Shown only for the SearchForm attribute type. Every other type collapses it.
        /// </summary>
        public Visibility RequiredFieldVisibility =>
            AttributeType == SearchFormAttributeType.SearchForm ? Visibility.Visible : Visibility.Collapsed;

        public bool RequiredField
        {
            get => _requiredField;
            set => SetProperty(ref _requiredField, value);
        }

        private bool _requiredField;

        public bool IsSearchFormAttributeTypeFieldAttribute => FormAttributeType == Nornenia.Unify.Common.SearchFormAttributeType.FieldAttribute;
        /// <summary>
        /// Checks AttributeType rather than the settable FormAttributeType, so the two can disagree
        /// once FormAttributeType is changed.
        /// </summary>
        public bool IsSearchFormAttributeTypeFieldAttribute_alt => AttributeType == SearchFormAttributeType.SearchForm;

        /// <summary>
        /// Both conditions must hold: the form type must be FieldAttribute and the attribute must
        /// not be a search result.
        /// </summary>
        public Visibility SearchFormDataTypeVisibility =>
            (IsSearchFormAttributeTypeFieldAttribute && !IsSearchResult) ? Visibility.Visible : Visibility.Collapsed;

        public DropDownViewModel FieldTypesVM
        {
            get => _fieldTypesVM;
            set => SetProperty(ref _fieldTypesVM, value);
        }

        private DropDownViewModel _fieldTypesVM;

        public DropDownViewModel DisplayTypesVM
        {
            get => _displayTypesVM;
            set => SetProperty(ref _displayTypesVM, value);
        }

        private DropDownViewModel _displayTypesVM;

        public bool IsDefaultValueEnabled => IsSearchFormAttributeTypeFieldAttribute;

        public IDisplayViewModel DefaultValueVM
        {
            // Built on the first read by the virtual GetDefaultValueVM and cached after that. The
            // base version returns null, so without an override nothing is cached and each read
            // calls the hook again.
            get { return _defaultValueVM ??= GetDefaultValueVM(); }
        }

        private IDisplayViewModel _defaultValueVM;

        /// <summary>
        /// Only drops the cached editor, so the next read of DefaultValueVM builds a fresh one. No
        /// change notification is raised here.
        /// </summary>
        public void ResetDefaultValueVM()
        {
            _defaultValueVM = null;
        }

        protected virtual IDisplayViewModel GetDefaultValueVM() => null;

        /// <summary>
        /// Multiple values are offered only for the TextEntry and MultiLineText display types.
        /// </summary>
        public Visibility AllowMultipleValuesVisibility =>
            DefaultDisplayType == SearchFormFieldDisplayTypeEnum.TextEntry || DefaultDisplayType == SearchFormFieldDisplayTypeEnum.MultiLineText ? Visibility.Visible : Visibility.Collapsed;

        public bool AllowMultipleValuesField
        {
            get => _allowMultipleValuesField;
            set => SetProperty(ref _allowMultipleValuesField, value);
        }

        private bool _allowMultipleValuesField;

        public Visibility LookupVisibility =>
            (IsSearchFormAttributeTypeFieldAttribute && !IsSearchResult) ? Visibility.Visible : Visibility.Collapsed;

        public DropDownViewModel LookupVM
        {
            get => _lookupVM;
            set => SetProperty(ref _lookupVM, value);
        }

        private DropDownViewModel _lookupVM;

        /// <summary>
        /// The &amp;&amp; stops early, so LookupVM is only dereferenced once LookupVisibility is
        /// Visible, and it must not be null by then. A null selection, a non-int value or 0 all
        /// give Collapsed. For example, a selected item with Value 3 gives Visible.
        /// </summary>
        public Visibility LookupFieldsVisibility =>
            LookupVisibility == Visibility.Visible && LookupVM.SelectedDDItem?.Value is int i && i != 0 ? Visibility.Visible : Visibility.Collapsed;

        public string LookupKeyName
        {
            get => _lookupKeyName;
            set => SetProperty(ref _lookupKeyName, value);
        }

        private string _lookupKeyName;

        public string LookupValueName
        {
            get => _lookupValueName;
            set => SetProperty(ref _lookupValueName, value);
        }

        private string _lookupValueName;

        #endregion Public Properties

        #region ICommand

        /// <summary>
        /// Each read creates a new command around whatever action is set at that moment, so an
        /// action assigned later is used on the next read. Save can always execute.
        /// </summary>
        public DelegateCommand Save
        {
            get =>
                new(Save_Click_CodeBehind, () => true);
        }

        public DelegateCommand Close
        {
            get =>
                new(Close_Click_CodeBehind);
        }

        /// <summary>
        /// Default lookup column names. Subclasses can override this to supply their own.
        /// </summary>
        public virtual List<string> GetLookupFields() =>
            [
                "SEQID",
                "VALUE",
            ];

        /// <summary>
        /// Calls the virtual hook on every read, so each binding read gets a new list.
        /// </summary>
        public List<string> LookupFields => GetLookupFields();
        #endregion
}
