/*
 * Holds the state of one search-form wizard step: the form fields still available, the user's
 * ordered selection of fields, and the search scope that decides which item URI the field list is
 * filtered against. Changing the scope recomputes the effective URI, requests a breadcrumb for it,
 * and asks the IFormFieldsFetcher for a filter result asynchronously; the visible flag and the
 * element-format update are marshalled back to the UI thread. Moving, adding and removing
 * selections rebuild the selected collection, renumber Order from 1, and shift fields between the
 * selected and available lists. Changes are announced through payload-less Prism events on a
 * shared event aggregator.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    /// <summary>
    /// Serves as a join between the hierarchy item and the fields used to create the filter
    /// </summary>
    public class FormFieldsFilterViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool); repeated Dispose calls do nothing further.
        /// </summary>
        private bool isDisposed;
        public ItemURI ItemURI { get; }
        public ItemURI ShortItemURI { get; }
        public HierarchySiteType CurrentSiteType { get; }
        private IFormFieldsFetcher FormFieldsFetcher { get; }
        private ILogger Log { get; }
        /// <summary>
        /// Fields still available for selection; Add takes a field out of this list and Remove puts
        /// it back.
        /// </summary>
        private List<FormFieldViewModel> _formFields = new List<FormFieldViewModel>();

        /// <summary>
        /// A null itemURI is allowed and leaves both ItemURI and ShortItemURI null.
        /// </summary>
        private FormFieldsFilterViewModel(ItemURI itemURI)
        {
            ItemURI = itemURI;
            ShortItemURI = itemURI == null ? null : new ItemURI(itemURI.ShortUrl);
        }

        /// <summary>
        /// For designer purposes only
        /// </summary>
        [Obsolete("Design time constructor", true)]// Use the other constructor!
        public FormFieldsFilterViewModel() : this(new ItemURI("nornenia-item://hierarchy=50@path=7")) { }
        /// <summary>
        /// Log may be null; it is only used through the null-conditional operator. The fetcher is
        /// required.
        /// </summary>
        public FormFieldsFilterViewModel(ItemURI itemURI, HierarchySiteType currentSiteType, IFormFieldsFetcher formFieldsFetcher, ILogger log)
          : this(itemURI)
        {
            CurrentSiteType = currentSiteType;
            FormFieldsFetcher = formFieldsFetcher ?? throw new ArgumentNullException(nameof(formFieldsFetcher));
            Log = log;
            // Assigned through the setter so the CollectionChanged forwarding handler is attached
            // from the start.
            SelectedFormFields = new ObservableCollection<SearchFormAttributeWizardViewModel>();
            // Runs last, after the fields above are set; the scope still holds its enum default
            // here because nothing has assigned it yet.
            CaclulateEffectiveItemURI();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public List<FormFieldViewModel> FormFields
        {
            get => _formFields;
            set
            {
                // The change event is published on every assignment, even of the same list, so
                // callers copy the list with ToList, change the copy and assign it back.
                SetProperty(ref _formFields, value);
                OnFormFieldsFilterChanged();
            }
        }

        #region Search Scope



        private bool _filterByItemURI;

        public bool FilterByItemURI
        {
            get => _filterByItemURI;
            set
            {
                // Turning the filter on requests a new filter result, whose handler publishes the
                // change; turning it off publishes straight away because nothing needs fetching.
                if (SetProperty(ref _filterByItemURI, value))
                {
                    if (value) { FilterFormList(); }
                    else { OnFormFieldsFilterChanged(); }
                }
            }
        }

        private bool _filterVisible;
        public bool FilterVisible { get => _filterVisible; set => SetProperty(ref _filterVisible, value); }



        /// <summary>
        /// Important: Do not initialize this with SearchScopeHelper.SearchScopeItems
        /// </summary>
        private Dictionary<SearchScope, SearchScopeHelper.SearchScopeItem> _searchContentList = new Dictionary<SearchScope, SearchScopeHelper.SearchScopeItem>();

        public Dictionary<SearchScope, SearchScopeHelper.SearchScopeItem> SearchContentList
        {
            get
            {
                // A null or empty backing dictionary is replaced on read, so assigning an empty
                // dictionary resets the list to SearchScopeHelper.SearchScopeItems on the next
                // get.
                if (_searchContentList == null || _searchContentList.Count <= 0) { _searchContentList = SearchScopeHelper.SearchScopeItems; }
                return _searchContentList;
            }
            set => _searchContentList = value;
        }

        public void SetSelectedSearchScopeByString(string? searchContextForm)
        {
            // Blank or null input falls back to FormResultItemId.
            if (String.IsNullOrWhiteSpace(searchContextForm)) { SelectedSearchScope = SearchScope.FormResultItemId; return; }
            // Every "Use" is removed before parsing, so "UseNoFilter" becomes "NoFilter"; text
            // that still does not parse falls back to FormResultItemId.
            var helper = searchContextForm.Replace("Use", "");
            if (!Enum.TryParse(helper, out SearchScope scope)) { scope = SearchScope.FormResultItemId; }
            SelectedSearchScope = scope;
        }

        private SearchScope _selectedSearchScope;

        public SearchScope SelectedSearchScope
        {
            get => _selectedSearchScope;

            set
            {
                // The effective URI is computed first because FilterFormList reads
                // EffectiveItemURI; the scope event is published before the filter request starts.
                if (SetProperty(ref _selectedSearchScope, value))
                {
                    CaclulateEffectiveItemURI();
                    SelectedSearchScopeChanged();
                    FilterFormList();
                }
            }
        }

        private void CaclulateEffectiveItemURI()
        {
            // FormResultItemId uses ItemURI itself, FormItemId builds a URI from
            // ItemURI.ShortRootUrl (null when ItemURI is null), and NoFilter clears both URI and
            // breadcrumb without a request. Any other enum value leaves the URI and breadcrumb as
            // they were.
            switch (_selectedSearchScope)
            {
                case SearchScope.FormResultItemId:
                    EffectiveItemURI = ItemURI;
                    _hierarchyProvider.BreadCrumb_GetAsync(EffectiveItemURI).ContinueWith(a => BreadcrumbReceived(EffectiveItemURI, a.Result));
                    break;
                case SearchScope.FormItemId:
                    EffectiveItemURI = ItemURI == null ? null : new ItemURI(ItemURI.ShortRootUrl);
                    _hierarchyProvider.BreadCrumb_GetAsync(EffectiveItemURI).ContinueWith(a => BreadcrumbReceived(EffectiveItemURI, a.Result));
                    break;
                case SearchScope.NoFilter:
                    EffectiveItemURI = null;
                    Breadcrumb = null;
                    break;
            }
        }

        private ItemURI _effectiveItemURI;

        /// <summary>If the Scope of Search has been changed, other ItemURIs will be used</summary>
        public ItemURI EffectiveItemURI
        {
            get { return _effectiveItemURI; }
            private set
            {
                SetProperty(ref _effectiveItemURI, value);
            }
        }

        private void BreadcrumbReceived(string currentItemURI, HierarchyProviderResult<string> result)
        {
            // A failed request and a successful one with a null result are treated alike: an error
            // breadcrumb is stored and, if a logger exists, an error is logged.
            if (result.IsSuccess && result.Result != null)
            {
                Breadcrumb = BreadcrumbData.New(result.Result, currentItemURI, default, default, default, Array.Empty<BreadcrumbDataDeletedValues>());
            }
            else
            {
                Breadcrumb = BreadcrumbData.New(default, currentItemURI, "Error when receiving Breadcrumb", default, default, Array.Empty<BreadcrumbDataDeletedValues>());
                Log?.Error("BreadcrumbReceived: error when receiving Breadcrumb");
            }
        }

        private BreadcrumbData _breadcrumb;

        public BreadcrumbData Breadcrumb
        {
            get => _breadcrumb;
            set
            {
                if (SetProperty(ref _breadcrumb, value))
                {
                    // Shown only when both Text and ItemUri are non-empty; a null breadcrumb
                    // collapses it.
                    if (value == null || String.IsNullOrEmpty(value.Text) || String.IsNullOrEmpty(value.ItemUri))
                    {
                        BreadcrumbVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        BreadcrumbVisibility = Visibility.Visible;
                    }
                }
            }
        }


        private Visibility _breadcrumbVisibility;

        public Visibility BreadcrumbVisibility
        {
            get => _breadcrumbVisibility;
            set => SetProperty(ref _breadcrumbVisibility, value);
        }

        #endregion

        #region Filter
        private void FilterFormList()
        {
            // Not awaited; the continuation receives the completed task.
            FormFieldsFetcher.FilterFormList(EffectiveItemURI, SelectedSearchScope, CurrentSiteType).ContinueWith(FilterFormListReceived);
        }

        private void FilterFormListReceived(Task<FilterFormListResult> t)
        {
            // Runs as a task continuation, possibly off the UI thread, which is why FilterVisible
            // goes through InvokeUi. Reading t.Result rethrows if the fetch faulted. A null result
            // keeps the previous FilterFormListResult, but the change event is still published.
            if (t.Result != null)
            {
                FilterFormListResult = t.Result;
                DispatcherHelper.InvokeUi(() => FilterVisible = t.Result.FilterVisible);
                // The element-format filter is applied only once both the form fields and the
                // filter are loaded; FormFieldsLoaded is set from outside this class.
                if (FormFieldsLoaded && ElementFormatFilterLoaded)
                {
                    SetElementFormatFilterPropertyUI();
                }
            }
            OnFormFieldsFilterChanged();
        }

        internal void SetElementFormatFilterPropertyUI()
        {
            // NOTE: all code must be executed on the UI thread, so FormFields is not accessed and changed on another thread.
            DispatcherHelper.InvokeUi(() =>
            {
                FormFieldsFetcher.SetElementFormatFilterProperty(ElementFormatFilter, FormFields, SelectedFormFields);
            });
        }

        private FilterFormListResult? FilterFormListResult { get; set; }

        /// <summary>
        /// Null until the first non-null filter result arrives.
        /// </summary>
        public List<int>? ElementFormatFilter => FilterFormListResult?.ElementFormatFilter;

        /// <summary>
        /// False until a filter result reports it loaded.
        /// </summary>
        public bool ElementFormatFilterLoaded => FilterFormListResult?.ElementFormatFilterLoaded ?? false;


        private bool _formFieldsLoaded;

        /// <summary>
        /// Gets or sets the flag that indicates whether the FormFields are loaded from the hierarchy or not.<para/>
        /// When not loaded, the filter does not work.
        /// </summary>
        public bool FormFieldsLoaded { get => _formFieldsLoaded; set => SetProperty(ref _formFieldsLoaded, value); }

        #endregion
        private ObservableCollection<SearchFormAttributeWizardViewModel> _selectedFormFields;

        public ObservableCollection<SearchFormAttributeWizardViewModel> SelectedFormFields
        {
            get => _selectedFormFields;
            set
            {
                var old = _selectedFormFields;
                // The handler is added to the new collection and removed from the old one, so the
                // forwarded event always follows the current collection.
                if (SetProperty(ref _selectedFormFields, value))
                {
                    if (value != null)
                    {
                        value.CollectionChanged += SelectedFormFields_CollectionChanged;
                    }
                    if (old != null)
                    {
                        old.CollectionChanged -= SelectedFormFields_CollectionChanged;
                    }
                }
            }
        }

        private void SelectedFormFields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-raised with the original collection as sender.
            SelectedFormFieldsCollectionChanged?.Invoke(sender, e);
        }

        public event EventHandler<NotifyCollectionChangedEventArgs>? SelectedFormFieldsCollectionChanged;

        /// <summary>Can the selected Item be sorted up?</summary>
        public bool CanMoveUp(SearchFormAttributeWizardViewModel SelectedSearchFormField)
        {
            // First() throws on an empty collection. Any non-null item not at the head returns
            // true, whether or not it is in the collection.
            if (SelectedSearchFormField != null)
            {
                if (SelectedFormFields?.First() == SelectedSearchFormField)
                {
                    // if this is the first entry in the list, exit
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the given item one position "UP"
        /// </summary>
        /// <returns>True, if moving was successfull</returns>
        public bool MoveUp(SearchFormAttributeWizardViewModel toSort)
        {
            // Callers check CanMoveUp first: for the head item oldPos is 0 and Insert(-1) throws
            // ArgumentOutOfRangeException. Example: [A,B,C] moving C gives oldPos 2, [A,B] after
            // removal, then [A,C,B] after inserting at 1.
            var tmp = SelectedFormFields.ToList();
            int oldPos = tmp.IndexOf(toSort);
            if (oldPos == -1) { return false; } // Error: Item not found. this can't actually happen due to the way the UI works

            tmp.Remove(toSort);
            tmp.Insert(oldPos - 1, toSort);

            FixOrder(tmp);
            // A new collection replaces the old one, so the reorder reaches listeners as a
            // property replacement rather than through SelectedFormFieldsCollectionChanged.
            SelectedFormFields = new ObservableCollection<SearchFormAttributeWizardViewModel>(tmp);

            return true;
        }

        /// <summary>Can the selected Item be sorted down?</summary>
        public bool CanMoveDown(SearchFormAttributeWizardViewModel SelectedSearchFormField)
        {
            if (SelectedSearchFormField != null)
            {
                // Mirrors CanMoveUp; Last() throws on an empty collection.
                if (SelectedFormFields?.Last() == SelectedSearchFormField)
                {
                    // if this is the last entry in the list, exit
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the given item one position "DOWN"
        /// </summary>
        /// <returns>True, if moving was successfull</returns>
        public bool MoveDown(SearchFormAttributeWizardViewModel toSort)
        {
            // Callers check CanMoveDown first: for the last of three items, Insert(3) on a
            // two-item list throws. Example: [A,B,C] moving A gives oldPos 0, [B,C], then [B,A,C].
            var tmp = SelectedFormFields.ToList();
            int oldPos = tmp.IndexOf(toSort);
            if (oldPos == -1) { return false; } // Error: Item not found. this can't actually happen due to the way the UI works

            tmp.Remove(toSort);
            tmp.Insert(oldPos + 1, toSort);

            FixOrder(tmp);
            SelectedFormFields = new ObservableCollection<SearchFormAttributeWizardViewModel>(tmp);

            return true;
        }

        /// <summary>Check, if the given item can be removed</summary>
        public bool CanRemove(SearchFormAttributeWizardViewModel SelectedSearchFormField)
        {
            // Only checks for null; membership is checked in Remove.
            if (SelectedSearchFormField != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the given item from the selected fields
        /// </summary>
        /// <returns>True, if removing was successfull</returns>
        public bool Remove(SearchFormAttributeWizardViewModel item)
        {
            var tmp = SelectedFormFields.ToList();

            // Orders are renumbered without gaps: removing B from [A,B,C] leaves A=1, C=2.
            if (tmp.Remove(item) == false) { return false; } // Error: Item not found. this can't actually happen due to the way the UI works
            FixOrder(tmp);
            SelectedFormFields = new ObservableCollection<SearchFormAttributeWizardViewModel>(tmp);

            // Now, add it to the available formfields
            if (item.FormAttributeType != Nornenia.Unify.Common.SearchFormAttributeType.XdataColumns) // xdata (merged fields) have no related field in the available fieldlist
            {
                // Assigning the copy back through the FormFields setter publishes the filter
                // change.
                var tmpFl = FormFields.ToList();
                tmpFl.Add(item.FormField);
                FormFields = tmpFl;
            }

            return true;
        }

        public void Add(SearchFormAttributeWizardViewModel toAdd)
        {
            // SelectedFormFields must be non-null, which the public constructor ensures.
            SelectedFormFields.Add(toAdd);
            // The count after adding gives a 1-based position matching FixOrder: a third item gets
            // Order 3.
            toAdd.Order = SelectedFormFields.Count;

            var tmpFl = FormFields.ToList();
            // List.Remove takes out only the first matching field and does nothing if the field is
            // absent.
            tmpFl.Remove(toAdd.FormField);
            FormFields = tmpFl;
        }

        /// <summary>Updates the Order-Property of the given Items</summary>
        private static void FixOrder(List<SearchFormAttributeWizardViewModel> tmp)
        {
            // Renumbers from 1 in list order, so [X,Y,Z] gets 1, 2, 3 whatever values they held
            // before.
            for (int i = 0; i < tmp.Count; i++)
            {
                tmp[i].Order = i + 1;
            }
        }

        private void OnFormFieldsFilterChanged()
        {
            // The event carries no payload; subscribers read the current state from this view
            // model.
            EventAggregatorService.Instance.EventAggregator.GetEvent<FormFieldsFilterChangedEvent>().Publish();
        }

        private void SelectedSearchScopeChanged()
        {
            // Published from the SelectedSearchScope setter before the new filter request starts.
            EventAggregatorService.Instance.EventAggregator.GetEvent<SelectedSearchScopeChangedEvent>().Publish();
        }
    }
}
