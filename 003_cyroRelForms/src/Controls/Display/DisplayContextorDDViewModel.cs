/*
 * Backs a searchable drop-down filter for one search-form field. It fetches the field's value
 * buckets for the current search query, shows them as choices, and turns the user's selection into
 * the List<SearchParam> exposed as Value. Typing in the box or opening the drop-down restarts a
 * 500 ms DispatcherTimer. Its tick builds a query, which FillValuesForTypeAndSearchURI pushes onto
 * a BlockingCollection. A loop on a pool thread consumes that queue, calls _hierarchyProvider, and
 * marshals the new items and the surviving selection back through the timer's Dispatcher. Every
 * change to the selected-items collection rebuilds Value and sets IsNotNullSelectedContextorValue,
 * which stops typing from starting fetches while something is selected.
 */
namespace cyroRel.Forms.Controls.Display
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using cyroRel.Forms.Controls.SearchForm;

    using Nornenia.Unify.Common;
    using Nornenia.Unify.Common.Search;

    using Serilog;

    using ValueType = Nornenia.Unify.Common.Search.ValueType;
    using Visibility = System.Windows.Visibility;
    using System.Windows.Threading;
    using cyroRel.API;
    using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

    /// <summary>
    /// After any rebuild from the selection, Value holds a new list, which is empty rather than
    /// null when nothing usable is selected.
    /// </summary>
    public class DisplayContextorDDViewModel : ValidatingDisplayViewModelBase<List<SearchParam>>, IDisposable
    {
        #region Fields

        private static readonly ILogger _log = Log.ForContext<DisplayContextorDDViewModel>();
        /// <summary>
        /// Debounce timer for fetches, created on the constructing thread. Its Dispatcher is what
        /// LoadSearchContextors uses to get back onto that thread.
        /// </summary>
        private readonly DispatcherTimer _SAYTDelayContextor;
        private readonly SearchFormAttribute _sfAttribute;
        private readonly CurrentSearchQueryViewModel _searchUriVM;
        /// <summary>
        /// Hand-off queue between producer and consumer: FillValuesForTypeAndSearchURI adds to it
        /// on the UI side, and LoadSeachContextorsLoop takes from it on a pool thread.
        /// </summary>
        private readonly BlockingCollection<SearchQuery> _contextorRequests;

        /// <summary>
        /// Operator used for the typed-text parameter. With Contains, BuildSearchParam wraps the
        /// text in asterisks.
        /// </summary>
        private readonly SearchOperator _searchAsYouTypeOperator;

        private string _comboBoxTypedText;

        /// <summary>
        /// Replaced as a whole list on each load or prefill; this class never edits it in place.
        /// </summary>
        private List<ContextorValueViewModel> _contextorValues;

        /// <summary>
        /// Created lazily by the SelectedContextorObjectValues getter, which also subscribes to its
        /// CollectionChanged. Only ContextorValueViewModel entries in it count toward Value.
        /// </summary>
        private ObservableCollection<object> _selectedContextorObjectValues;
        private bool _isDropDownOpen;
        /// <summary>
        /// Mirrors whether the last rebuild produced any parameter. While true, typing and opening
        /// the drop-down do not start the timer, and the tick does nothing.
        /// </summary>
        private bool _isNotNullSelectedContextorValue;
        private bool _isLoading;
        /// <summary>
        /// Clone of the last query put on the queue. It is used to drop a repeated query and to
        /// supply parameters when a later query has none.
        /// </summary>
        private SearchQuery _lastFillSearchQuery;

        #endregion

        #region Properties

        /// <summary>
        /// Turned off for DateTime fields in the constructor.
        /// </summary>
        public bool IsSearchable { get; set; } = true;
        #endregion

        /// <summary>
        /// Because Obsolete has its error flag set, any compiled call to this constructor fails to
        /// build. It only sets up one sample value and selects it.
        /// </summary>
        [Obsolete("Design time Constructor", true)]
        public DisplayContextorDDViewModel()
            : base(false, null)
        {
            _isDropDownOpen = false;
            IsSearchable = true;

            _isLoading = false;
            _contextorValues = new List<ContextorValueViewModel>
                               {
                                   new ContextorValueViewModel
                                   {
                                       Value = "value42",
                                       Count = 42
                                   }
                               };
            SelectContextorValues(_contextorValues.First());

            GotFocusCommand = null;
            LostFocusCommand = null;
        }

        /// <summary>
        /// The constructor wires the debounce timer, the clear button, the focus-loss handler and
        /// the callback hook, then starts the consumer loop. The operator parameter defaults to
        /// starts-with matching for typed text.
        /// </summary>
        public DisplayContextorDDViewModel(SearchFormAttribute attribute, CurrentSearchQueryViewModel searchUriVM, SearchOperator searchAsYouTypeOperator = SearchOperator.SearchAsYouTypeStartsWith)
            : base(attribute)
        {
            ViewModelInstanceName = "DisplayContextorDDViewModel";
            _sfAttribute = attribute;
            _searchUriVM = searchUriVM;
            _searchAsYouTypeOperator = searchAsYouTypeOperator;
            if (attribute.FieldType == SearchFormFieldTypeEnum.DateTime)
            {
                IsSearchable = false;
            }

            _contextorRequests = new BlockingCollection<SearchQuery>();

            // Each keystroke or drop-down opening restarts this 500 ms interval, so a fetch runs
            // only once input pauses. For example, typing "a", "b" and "c" 200 ms apart gives one
            // tick about 500 ms after "c".
            _SAYTDelayContextor = new DispatcherTimer();
            _SAYTDelayContextor.Interval = TimeSpan.FromMilliseconds(500);
            _SAYTDelayContextor.Tick += TypeAheadDelay_Tick;
            ClearButtonVM = new ClearButtonViewModel(ContextorClear_Execute);

            // When focus leaves while the pointer is away, the popup is closed and nothing is
            // selected, leftover typed text is cleared. With no selection, that change restarts
            // the timer, and the tick then refetches with the unfiltered current query.
            OnPropertyChanged(()=> HasFocus, (newVal) => {
                if (HasFocus == false &&
                    IsMouseOver == false &&
                    HasNoContextorValueSelected &&
                    PopupIsOpen == false)
                {
                    ComboBoxTypedText = string.Empty;
                }
            });

            OnCallbackAdded = CallbackAdded;

            _log.Debug("Starting up LoadSeachContextorsLoop...");
            // The consumer loop starts once per instance and runs on a pool thread until Dispose.
            Task.Run(() => LoadSeachContextorsLoop());
        }

        /// <summary>
        /// Recomputes Value from the present selection, or sets it to an empty list when nothing is
        /// selected.
        /// </summary>
        private void CallbackAdded()
        {
            if (HasContextorValuesSelected)
            {
                SelectedContextorValuesCollectionChanged(_selectedContextorObjectValues);
            }
            else
            {
                Value = new List<SearchParam>();
            }
        }

        #region SelectedContextorValues

        /// <summary>
        /// Plain auto-property with no change notification; the focus-loss handler reads it.
        /// </summary>
        public bool PopupIsOpen { get; set; }

        /// <summary>
        /// The text is always stored, but only changes made while no value is selected restart the
        /// timer.
        /// </summary>
        public string ComboBoxTypedText
        {
            get
            {
                return this._comboBoxTypedText;
            }
            set
            {
                if (this.SetProperty(ref _comboBoxTypedText, value))
                {
                    if (_isNotNullSelectedContextorValue == false)
                    {
                        //Restart the timer whenever ComboBox text changes
                        _comboBoxTypedText = value;
                        // Stopping before starting resets the countdown to a full interval.
                        if (_SAYTDelayContextor.IsEnabled)
                        {
                            _SAYTDelayContextor.Stop();
                        }

                        _SAYTDelayContextor.Start();
                    }
                }
            }
        }

        public List<ContextorValueViewModel> ContextorValues
        {
            get
            {
                return _contextorValues;
            }
            set
            {
                this.SetProperty(ref _contextorValues, value);
            }
        }

        /// <summary>
        /// Reading this goes through the SelectedContextorObjectValues getter, so it creates the
        /// collection if needed.
        /// </summary>
        IEnumerable<ContextorValueViewModel> SelectedContextorValues => 
            SelectedContextorObjectValues?.OfType<ContextorValueViewModel>();

        /// <summary>
        /// This and HasContextorValuesSelected read the backing field directly, so they never
        /// create the collection. A null collection counts as nothing selected.
        /// </summary>
        bool HasNoContextorValueSelected => 
            (_selectedContextorObjectValues?.Any()).GetValueOrDefault() is false;

        bool HasContextorValuesSelected => 
            (_selectedContextorObjectValues?.Any()).GetValueOrDefault();

        /// <summary>
        /// Clear raises a Reset CollectionChanged, which rebuilds Value as an empty list and sets
        /// the flag to false.
        /// </summary>
        private void ClearSelectedContextorValues()
        {
            if (HasContextorValuesSelected)
            {
                _selectedContextorObjectValues.Clear();
            }
        }

        /// <summary>
        /// Brings the selection to exactly the given items by removing and adding only the
        /// differences. For example, with A and B selected and B and C given, A is removed, B stays
        /// and C is added.
        /// </summary>
        private void SelectContextorValues(params ContextorValueViewModel[] itemsToSelect)
        {
            // Null or no items means select nothing. LoadSearchContextors relies on this and
            // passes null when no earlier selection survives a reload.
            if (itemsToSelect?.Any() != true)
            {
                ClearSelectedContextorValues();
                return;
            }
            var values = itemsToSelect.ToList();

            // The ToArray snapshot is needed because the loop removes from the collection it
            // walks.
            foreach (var value in SelectedContextorValues.ToArray())
            {
                if (values.Contains(value))
                {
                    values.Remove(value);
                    continue;
                }
                // Each Remove and Add raises CollectionChanged, so Value is rebuilt after every
                // single change, not once at the end.
                SelectedContextorObjectValues.Remove(value);
            }

            foreach (var value in values)
            {
                SelectedContextorObjectValues.Add(value);
            }
        }

        /// <summary>
        /// The getter creates and subscribes on first use. The setter moves the subscription from
        /// the old collection to the new one.
        /// </summary>
        public ObservableCollection<object> SelectedContextorObjectValues
        {
            get
            {
                if (_selectedContextorObjectValues == null)
                {
                    _selectedContextorObjectValues = new ObservableCollection<object>();
                    RegisterSelectedContextorValuesCollectionChanged(null, _selectedContextorObjectValues);
                }
                return _selectedContextorObjectValues;
            }
            set
            {
                var oldCollection = _selectedContextorObjectValues;
                var newCollection = value;

                // Replacing the collection raises no CollectionChanged, so after a real swap Value
                // is rebuilt here directly.
                if (SetProperty(ref _selectedContextorObjectValues, value))
                {
                    RegisterSelectedContextorValuesCollectionChanged(oldCollection, newCollection);
                    SelectedContextorValuesCollectionChanged(newCollection);
                }
            }
        }

        private void RegisterSelectedContextorValuesCollectionChanged(ObservableCollection<object> oldCollection, ObservableCollection<object> newCollection)
        {
            if (oldCollection != null)
            {
                oldCollection.CollectionChanged -= SelectedContextorValuesCollectionChanged;
            }

            if (newCollection != null)
            {
                newCollection.CollectionChanged += SelectedContextorValuesCollectionChanged;
            }
        }

        /// <summary>
        /// Event adapter. A sender that is not an ObservableCollection&lt;object&gt; arrives as
        /// null, which yields an empty Value.
        /// </summary>
        private void SelectedContextorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectedContextorValuesCollectionChanged(sender as ObservableCollection<object>);
        }

        /// <summary>
        /// Rebuilds Value from the selection. Entries lacking a result bucket or a value are
        /// ignored, and the rest are grouped by bucket name and value type.
        /// </summary>
        private void SelectedContextorValuesCollectionChanged(IEnumerable<object> selectedContextorValues0)
        {
            var searchParams = new List<SearchParam>();

            if (selectedContextorValues0 != null)
            {
                var selectedContextorValues = selectedContextorValues0.Select(a => a as ContextorValueViewModel)
                    .Where(a => a != null)
                    .Where(a => a.ResultBucket != null)
                    .Where(a => a.Value != null)
                    .GroupBy(a => (a.ResultBucket.Name, a.ResultBucket.GetValueType()))
                    .ToArray();

                for (int i = 0; i < selectedContextorValues.Length; i++)
                {
                    var selectedContextorValuesGroup = selectedContextorValues[i];
                    // Several selected values of the same field and type become Equal parameters
                    // with Should occurrence inside one Must group. A lone value becomes a single
                    // Must/Equal parameter. Selecting "red" and "blue" in Color gives one group of
                    // two; selecting only "red" gives one parameter.
                    if (selectedContextorValuesGroup.Count() > 1)
                    {
                        var values = selectedContextorValuesGroup
                            .Select(a => a.Value)
                            .Select(value =>
                                        new SearchParam
                                        {
                                            CommonName = selectedContextorValuesGroup.Key.Name,
                                            Values = _sfAttribute.GetValueForSearch(value),

                                            ValType = selectedContextorValuesGroup.Key.Item2,
                                            Occurance = SearchOccurance.Should,
                                            Operator = SearchOperator.Equal,

                                            BoostLeafNode = _sfAttribute?.BoostLeafNode,
                                            NodeType = (SearchNodeType) (_sfAttribute == null ? 0 : (int) _sfAttribute.NodeType)
                                        }).ToList();

                        searchParams.AddGroup(SearchOccurance.Must, values);
                    }
                    else
                    {
                        // Only one SearchParam for the given field
                        var selectedContextorValue = selectedContextorValuesGroup.First();

                        var searchParam = new SearchParam
                                          {
                                              CommonName = selectedContextorValuesGroup.Key.Name,
                                              Values = _sfAttribute.GetValueForSearch(selectedContextorValue.Value),

                                              ValType = selectedContextorValuesGroup.Key.Item2,
                                              Occurance = SearchOccurance.Must,
                                              Operator = SearchOperator.Equal,

                                              BoostLeafNode = _sfAttribute?.BoostLeafNode,
                                              NodeType = (SearchNodeType) (_sfAttribute==null ? 0 : (int) _sfAttribute.NodeType)
                                          };

                        searchParams.Add(searchParam);
                    }
                }
            }

            // The flag follows the result, which also toggles the clear button through the
            // IsNotNullSelectedContextorValue setter.
            if (searchParams.Any())
            {
                Value = searchParams;
                IsNotNullSelectedContextorValue = true;
            }
            else
            {
                Value = new List<SearchParam>();
                IsNotNullSelectedContextorValue = false;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Comes straight from the field's attribute.
        /// </summary>
        public bool AllowMultipleSelection => _sfAttribute.AllowMultipleValuesField;

        /// <summary>
        /// A required field fails validation while the selected collection is null or empty.
        /// </summary>
        protected override string ValidateInputIfRequiredField(string columnName)
        {
            if (HasNoContextorValueSelected)
            {
                return ValidateNotEmptyMessage;
            }
            return null;
        }

        /// <summary>
        /// Only a false-to-true change with nothing selected restarts the timer, so opening an
        /// empty drop-down loads its choices after the delay.
        /// </summary>
        public bool IsDropDownOpen
        {
            get
            {
                return _isDropDownOpen;
            }
            set
            {
                bool isDropDownOpenOld = _isDropDownOpen;
                bool isDropDownOpenNew = value;

                if (this.SetProperty(ref _isDropDownOpen, value))
                {
                    if (isDropDownOpenOld == false)
                    {
                        if (isDropDownOpenNew && _isNotNullSelectedContextorValue == false)
                        {
                            //New value
                            if (_SAYTDelayContextor.IsEnabled)
                            {
                                _SAYTDelayContextor.Stop();
                            }

                            _SAYTDelayContextor.Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The setter shows the clear button only while a selection yields parameters, and
        /// collapses it otherwise.
        /// </summary>
        public bool IsNotNullSelectedContextorValue
        {
            get
            {
                return _isNotNullSelectedContextorValue;
            }
            set
            {
                if (SetProperty(ref _isNotNullSelectedContextorValue, value))
                {
                    ClearButtonVM.ClearVisibility = _isNotNullSelectedContextorValue ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Set from the consumer loop's thread by LoadSearchContextors. The change is also
        /// announced for LoadingVisible, since that value depends on this one.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (SetProperty(ref _isLoading, value))
                {
                    RaisePropertyChanged(nameof(LoadingVisible));
                }
            }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the indicator's layout space when not loading.
        /// </summary>
        public Visibility LoadingVisible => IsLoading ? Visibility.Visible : Visibility.Hidden;

        #endregion

        #region Controls events

        private bool ContextorClear_CanExecute() => HasContextorValuesSelected;

        /// <summary>
        /// Clear button action. Emptying the selection empties Value and lets typing start fetches
        /// again.
        /// </summary>
        private void ContextorClear_Execute()
        {
            ClearSelectedContextorValues();
        }

        private void TypeAheadDelay_Tick(object sender, EventArgs e)
        {
            var timer = sender as DispatcherTimer;
            // Stopping makes the timer fire once per restart instead of repeating every 500 ms.
            timer?.Stop();

            if (_isNotNullSelectedContextorValue == false)
            {
                // Empty text fetches with the current query as is. Passing true for clearFilter
                // keeps the last query's parameters from being reused.
                if (string.IsNullOrEmpty(_comboBoxTypedText))
                {
                    FillValuesForTypeAndSearchURI(_searchUriVM.CurrentSearchQuery, true);
                    return;
                }

                var searchParam = BuildSearchParam(_sfAttribute, _searchAsYouTypeOperator, _comboBoxTypedText);
                // Text that is not a number for a numeric field starts no fetch, so the previous
                // list stays.
                if (searchParam is null)
                {
                    return;
                }

                // The current query is cloned so the typed-text parameter is added only to the
                // fetch, not to the shared query.
                SearchQuery mySearchQuery = _searchUriVM.CurrentSearchQuery.Clone();
                mySearchQuery.AddSearchParam(searchParam);

                FillValuesForTypeAndSearchURI(mySearchQuery, false);
            }
        }

        /// <summary>
        /// Builds the typed-text parameter. Numeric and NumericArray fields need parseable decimal
        /// text, other fields use a string value, and StringLitteral fields get the literal string
        /// type.
        /// </summary>
        private static SearchParam BuildSearchParam(
            SearchFormAttribute _sfAttribute,
            SearchOperator _searchAsYouTypeOperator,
            string _comboBoxTypedText)
        {
            var searchParam = new SearchParam
            {
                CommonName = _sfAttribute.FieldCommonName,
                Occurance = SearchOccurance.Must,
                Operator = _searchAsYouTypeOperator,
                NodeType = (SearchNodeType)_sfAttribute.NodeType
            };

            if (_sfAttribute.FieldType == SearchFormFieldTypeEnum.Numeric)
            {
                // Decimal.TryParse uses the current culture, so whether "12,5" or "12.5" parses
                // depends on it.
                if (Decimal.TryParse(_comboBoxTypedText, out Decimal typedValue))
                {
                    searchParam.Values = typedValue;
                    searchParam.ValType = ValueType.Decimal;

                    return searchParam;
                }

                return null;
            }

            if (_sfAttribute.FieldType == SearchFormFieldTypeEnum.NumericArray)
            {
                if (Decimal.TryParse(_comboBoxTypedText, out Decimal typedValue))
                {
                    searchParam.Values = typedValue;
                    searchParam.ValType = ValueType.DecimalArray;

                    return searchParam;
                }

                return null;
            }

            searchParam.Values = _comboBoxTypedText;

            if (_searchAsYouTypeOperator == SearchOperator.Contains)
            {
                // With Contains, "ab" becomes "*ab*".
                searchParam.Values = $"*{searchParam.Values}*";
            }

            searchParam.ValType = ValueType.String;

            if (_sfAttribute.FieldType == SearchFormFieldTypeEnum.StringLitteral)
            {
                searchParam.ValType = ValueType.StringLiteral;
            }
            return searchParam;
        }

        /// <summary>
        /// Shows one value taken from an incoming parameter as the only choice and selects it,
        /// which builds Value from it.
        /// </summary>
        internal void PrefillContextor(SearchParam searchAttribute)
        { 
            var values = searchAttribute.Values;
            // List values are reduced to their first element. An empty list gives the type's
            // default, such as 0 for decimals.
            if(searchAttribute.Values is List<DateTime>
            dates)
            {
                values = dates.FirstOrDefault();
            }
            else if(searchAttribute.Values is List<decimal>
                decimals)
            {
                values= decimals.FirstOrDefault();
            }

            var newItems = new List<ContextorValueViewModel>();
            ResultBuckets resultBuckets = new ResultBuckets
            {
                Buckets = new List<Bucket>
                 {
                     new Bucket
                     {
                         // Invariant culture keeps the text stable; for example 12.5m becomes
                         // "12.5" under any UI culture.
                         Value = Convert.ToString(values, System.Globalization.CultureInfo.InvariantCulture),
                         Count= 0
                     }
                 },
                FieldType = searchAttribute.GetTypeEnum(),
                Name = searchAttribute.CommonName
            };
            // The bucket count is 0 because this value did not come from a search.
            ContextorValueViewModel contextorValueVM = new ContextorValueViewModel(resultBuckets, resultBuckets.Buckets.First());
            newItems.Add(contextorValueVM);
            ContextorValues = newItems;
            SelectContextorValues(contextorValueVM);
        }

        /// <summary>
        /// Prepares a fetch request: clones the query, sets how many buckets to request, may borrow
        /// the last parameters, and enqueues unless the query repeats the last one.
        /// </summary>
        private void FillValuesForTypeAndSearchURI(SearchQuery searchQuery, bool clearFilter)
        {
            _log.Debug("Prepare a new SearchUri to process searchUri: {SearchQuery}", searchQuery);

            var mySearchQuery = searchQuery.Clone();
            // The bucket count for the drop-down comes from the hierarchy settings, with 10 as the
            // default.
            mySearchQuery.PageSize = _hierarchyProvider.HierarchySettingsProvider.Convert<int>(SettingsName.BucketCountInDropDown, 10);

            // A query without parameters borrows the last fetched query's parameters, unless the
            // caller asked for the filter to be cleared.
            if (mySearchQuery.Parameters == null)
            {
                if (_lastFillSearchQuery?.Parameters != null && !clearFilter)
                {
                    mySearchQuery.Parameters = _lastFillSearchQuery.Parameters;
                }
            }

            // With a multi-value group in Value, the request drops the first parameter for that
            // field, so the fetch is not narrowed by the field's own selection.
            if (Value != null && Value.Count > 1)
            {
                //remove if exists alreay a group of parameter ... with same field because this field will be add just after
                var sa = Value.First();
                var searchNamedParama = mySearchQuery.Parameters.FirstOrDefault(x => x.CommonName == sa.CommonName);

                if (searchNamedParama != null)
                {
                    mySearchQuery.RemoveSearchParam(searchNamedParama);
                }
            }

            // When SearchQueryChanged reports the query equal to the last one enqueued, nothing is
            // queued.
            if (SearchQueryChanged(mySearchQuery))
            {
                return;
            }

            // The clone is stored before enqueuing, so later comparisons and parameter reuse use
            // this snapshot.
            _lastFillSearchQuery = mySearchQuery.Clone();
            _log.Debug("Add a new SearchUri to process mySearchUri: {MySearchQuery}",mySearchQuery);
            _contextorRequests.Add(mySearchQuery);
        }

        /// <summary>
        /// Consumes requests until CompleteAdding is called and the queue is drained.
        /// </summary>
        async Task LoadSeachContextorsLoop()
        {
            _log.Debug("LoadSeachContextorsLoop: Looping...");
            try
            {
                foreach (SearchQuery searchQuery in _contextorRequests.GetConsumingEnumerable())
                {
                    // A request is processed only if nothing newer is waiting, so only the latest
                    // in a burst is loaded. If q1, q2 and q3 are queued quickly, q1 and q2 are
                    // skipped and q3 is loaded.
                    if (_contextorRequests.Count == 0)
                    {
                        var start = Stopwatch.StartNew();
                        _log.Debug("LoadSeachContextorsLoop: searchQuery consuming: {SearchQuery}", searchQuery);
                        try
                        {
                            await LoadSearchContextors(searchQuery).ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            // A failed load is logged and the loop goes on with the next request.
                            _log.Error(ex, "LoadSeachContextorsLoop: searchQuery failed: {SearchQuery}", searchQuery);
                        }
                        var duration = start.Elapsed;
                        _log.Debug("LoadSeachContextorsLoop: searchQuery consumed after {Duration}: {SearchQuery}", duration, searchQuery);
                    }
                }
                _log.Debug("LoadSeachContextorsLoop: Finished!");
            }
            catch (Exception ex)
            {
                // An exception escaping the loop ends it, and nothing here restarts it.
                _log.Error(ex, "LoadSeachContextorsLoop: Failed!");
            }
        }

        /// <summary>
        /// Stops a pending fetch and ends the request loop, which frees its pool thread.
        /// </summary>
        public void Dispose()
        {
            _SAYTDelayContextor.Stop();
            // GetConsumingEnumerable stops once the remaining items are taken. A later Add on the
            // collection throws InvalidOperationException.
            _contextorRequests.CompleteAdding();
        }

        /// <summary>
        /// Runs the terms aggregation for this one field. On the UI thread it then replaces the
        /// choices and keeps only earlier selections whose bucket reappears; IsLoading is true for
        /// the whole call.
        /// </summary>
        async Task LoadSearchContextors(SearchQuery searchQuery)
        {
            _log.Debug("LoadSearchContextors: searchQuery={SearchQuery}", searchQuery);
            this.IsLoading = true;
            try
            {
                var fields = new List<NamedField>();
                TypeEnum fieldTyp = TypeEnum.String;
                var fieldType = _sfAttribute.FieldType;

                // FieldType maps to TypeEnum by enum name, and a name with no counterpart falls
                // back to Simple.
                if (!Enum.TryParse(fieldType.ToString(), out fieldTyp))
                {
                    fieldTyp = TypeEnum.Simple;
                }
                fields.Add(new NamedField
                {
                    Name = _sfAttribute.FieldCommonName,
                    FieldType = fieldTyp,
                    NodeType = (SearchNodeType)_sfAttribute.NodeType
                });

                // For lookup fields, an existing parameter for this field is converted to a lookup
                // value unless it already is one.
                if (_sfAttribute.Lookup != null)
                {
                    var searchParameter = searchQuery.Parameters?.FirstOrDefault(f => f.CommonName == _sfAttribute.FieldCommonName);
                    if (searchParameter != null)
                    {
                        if (searchParameter.Values is SearchLookupValue == false)
                        {
                            searchParameter.Values =
                                _sfAttribute.Lookup.CreateSearchValue(searchParameter.Values);
                        }
                    }
                    else
                    {
                        // Without a parameter for this field, a MustNot/Empty parameter holding a
                        // lookup value created from null is added to the query that is sent.
                        var searchLookupField = new SearchParam()
                                                {
                                                    CommonName = _sfAttribute.FieldCommonName,
                                                    Occurance = Nornenia.Unify.Common.Search.SearchOccurance.MustNot,
                                                    ValType = _sfAttribute.AsValueType,
                                                    Operator = Nornenia.Unify.Common.Search.SearchOperator.Empty,
                                                    NodeType = (SearchNodeType)_sfAttribute.NodeType,
                                                    Values = _sfAttribute.Lookup.CreateSearchValue(null)
                                                }; 

                        searchQuery.AddSearchParam(searchLookupField);
                    }
                }

                // ConfigureAwait(false) keeps the continuation off the UI thread, which is why the
                // view-model updates below go through Dispatcher.Invoke.
                HierarchyProviderResult<List<ResultBuckets>> searchResult = await _hierarchyProvider.Search_TermsAggregationAsync(searchQuery, fields).ConfigureAwait(false);

                // Only a successful result with exactly one bucket set is shown. Anything else
                // clears both the choices and the selection.
                if (searchResult.IsSuccess && searchResult.Result != null && searchResult.Result.Count == 1)
                {
                    var newItems = new List<ContextorValueViewModel>();

                    ResultBuckets resultBuckets = searchResult.Result.First();
                    foreach (Bucket bucket in resultBuckets.Buckets)
                    {
                        newItems.Add(new ContextorValueViewModel(resultBuckets, bucket));
                    }

                    ContextorValueViewModel[] selectedValues = null;

                    // Invoke runs synchronously on the timer's dispatcher thread, so
                    // ContextorValues and the selection are changed only there.
                    _SAYTDelayContextor.Dispatcher.Invoke(() =>
                    {
                        // Earlier selections are matched to new items by Bucket equality. If "red"
                        // was selected and the new results still contain its bucket, the new "red"
                        // item is selected; otherwise selectedValues stays null.
                        bool anyIsBucket = SelectedContextorValues.Any(a => a.Bucket != null);
                        if (anyIsBucket)
                        {
                            var selectedBuckets = SelectedContextorValues.Select(a => a.Bucket)
                                .Distinct()
                                .ToArray();

                            var notCanceleds = newItems.Where(b => selectedBuckets.Contains(b.Bucket));
                            selectedValues = notCanceleds.ToArray();
                        }

                        ContextorValues = newItems;
                        // A null or empty selectedValues clears the selection.
                        SelectContextorValues(selectedValues);
                    });
                }
                else
                {
                    _SAYTDelayContextor.Dispatcher.Invoke(() =>
                    {
                        ContextorValues = new List<ContextorValueViewModel>();
                        ClearSelectedContextorValues();
                    });
                }
            }
            finally
            {
                // Runs even when the search throws, and the loop then logs that exception.
                this.IsLoading = false;
            }
        }

        /// <summary>
        /// Returns true when a last query exists and the == comparison finds it equal to the new
        /// one; FillValuesForTypeAndSearchURI then skips enqueuing.
        /// </summary>
        private bool SearchQueryChanged(SearchQuery searchQuery)
        {
            return _lastFillSearchQuery != null && _lastFillSearchQuery == searchQuery;
        }

        /// <summary>
        /// Takes a prefill value only when exactly one incoming parameter targets this field. That
        /// parameter is reported as processed; otherwise processed is empty and nothing changes.
        /// </summary>
        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            if (prefill?.Any() == true)
            {
                var searchprefill = prefill.Where(x => x.CommonName == _sfAttribute.FieldCommonName).ToList();
                if(searchprefill.Count == 1)
                {
                    PrefillContextor(searchprefill[0]);
                    processed = new List<SearchParam>
                                {
                                    searchprefill[0]
                                };
                }
                else
                {
                    processed = new List<SearchParam>
                                { };                    
                }
            }
            else
            {
                processed = new List<SearchParam>
                                { };
            }
        }
        #endregion
    }
}
