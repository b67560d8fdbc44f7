/*
 * Keeps the search query a search form currently describes. Every change clones the query, edits
 * the clone and assigns it back through CurrentSearchQuery, which raises PropertyChanged and
 * SearchQueryChangedEvent. When syncToggleButtonsWithUri is true, the constructor announces the
 * scope and applies the form's default sort. It also subscribes to scope, sort-field and ribbon
 * toggle events, which feed the same clone-and-assign path. Dispose marks the instance disposed so
 * later assignments are ignored, and removes those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using Prism.Events;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchFormWizard;
using cyroRel.Forms.Services.Events;
using cyroRel.Forms.ViewModel;
using cyroRel.SharedRibbon;

namespace cyroRel.Forms.Controls.SearchForm
{
    using SearchForm = Nornenia.Unify.Common.SearchForm;
    public class CurrentSearchQueryViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Records which search parameters each attribute view model last contributed, so
        /// ChangeSearchParams can remove exactly those before adding the replacements.
        /// </summary>
        private readonly Dictionary<SearchFormAttributeViewModel, List<SearchParam>> _attrVMtoSearchAttrMap = new Dictionary<SearchFormAttributeViewModel, List<SearchParam>>();

        private HierarchySiteType _siteType;
        private string _itemUri;
        private int _formID;
        private bool _disposed;

        /// <summary>
        /// Current sort direction. It is set from the form's default sort and from the ribbon's
        /// SortDescending toggle, and used whenever a sort entry is added.
        /// </summary>
        private bool _sortDescending;

        private SearchScope _currentSearchScope;

        private SubscriptionToken _searchScopeChangedToken;
        private SubscriptionToken _searchSetFieldForSortingToken;
        private SubscriptionToken _ribbonToggleButtonClickedToken;

        private string _currentSortField;

        public delegate void SearchQueryChanged(SearchQuery newValue);
        public event SearchQueryChanged SearchQueryChangedEvent;

        private bool _syncToggleButtonsWithUri;

        /// <summary>
        /// A query that is passed in is changed in place: its item URI, site type and scope are
        /// overwritten with the form's values before it becomes the current query.
        /// </summary>
        public CurrentSearchQueryViewModel(SearchForm form, SearchScope searchScope, SearchQuery searchQuery = null, bool syncToggleButtonsWithUri = true)
        {
            _disposed = false;
            _siteType = form.SiteType;
            _itemUri = form.ItemURI;
            _formID = form.ID;

            _currentSearchScope = searchScope;

            if (searchQuery == null)
            {
                this.CurrentSearchQuery = new SearchQuery()
                {
                    CurrentItemUri = _itemUri,
                    SiteType = _siteType,
                    Scope = _currentSearchScope
                };
            }
            else
            {
                searchQuery.CurrentItemUri = _itemUri;
                searchQuery.SiteType = _siteType;
                searchQuery.Scope = _currentSearchScope;
                this.CurrentSearchQuery = searchQuery;
            }

            _syncToggleButtonsWithUri = syncToggleButtonsWithUri;
            if (syncToggleButtonsWithUri)
            {
                // The scope change request is published before the SearchScopeChanged subscription
                // exists, so this handler does not react to that request.
                _eventAggregator.GetEvent<SearchScopeChangeRequest>().Publish(this.CurrentSearchQuery.Scope);

                _searchScopeChangedToken = _eventAggregator.GetEvent<SearchScopeChanged>().Subscribe(SearchScopeWasChanged);

                // The form's default sort is applied before the sort events are subscribed. The
                // ribbon toggle is set to the form's direction so it matches the first sort entry.
                if (string.IsNullOrEmpty(form.SortByField) == false)
                {
                    _sortDescending = form.SortDescending;
                    MainViewModel.SharedRibbon.ToggleButton(RibbonToogleButtonType.SortDescending, _sortDescending);
                    SearchSetFieldForSortingWasChanged(form.SortByField);
                }

                _searchSetFieldForSortingToken = _eventAggregator.GetEvent<SearchSortingChangeRequestEvent>().Subscribe(SearchSetFieldForSortingWasChanged);

                _ribbonToggleButtonClickedToken = _eventAggregator.GetEvent<RibbonToggleButtonClicked>().Subscribe(ToggleButtonClickedOccured);
            }
        }

        /// <summary>
        /// Replaces the sort entry for the old field with one for the new field in the current
        /// direction. For example, with the current field "Title" and a new field "Date", sorts
        /// whose name matches Title, ignoring case, are removed and a Date sort is added. A repeat
        /// of the same field does nothing.
        /// </summary>
        private void SearchSetFieldForSortingWasChanged(string sortField)
        {
            if (_currentSortField != sortField)
            {
                SearchQuery newSQ = this.CurrentSearchQuery.Clone() as SearchQuery;

                if (newSQ.Sorting != null && newSQ.Sorting.Count > 0)
                {
                    var currentSort = _currentSortField.ExtractNameAndType();
                    newSQ.Sorting.RemoveAll(s => string.Equals(s.CommonName, currentSort.name, StringComparison.InvariantCultureIgnoreCase));
                }

                if (newSQ.Sorting == null)
                {
                    newSQ.Sorting = new List<SearchSort>();
                }

                // The field is stored before the new entry is built, so later direction toggles
                // rebuild the entry for this field.
                _currentSortField = sortField;
                var sort = sortField.ExtractNameAndType();
                var direction = _sortDescending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                newSQ.Sorting.Add(new SearchSort(sort, direction)
                {
                    NodeType = SearchNodeType.Real
                });

                this.CurrentSearchQuery = newSQ;
            }
        }

        /// <summary>
        /// A change to the same scope is ignored. Otherwise a cloned query with the new scope is
        /// assigned, which notifies listeners.
        /// </summary>
        private void SearchScopeWasChanged(SearchScope newScope)
        {
            if (_currentSearchScope != newScope)
            {
                SearchQuery newSQ = (this.CurrentSearchQuery.Clone() as SearchQuery);
                _currentSearchScope = newScope;
                newSQ.Scope = newScope;
                this.CurrentSearchQuery = newSQ;
            }
        }

        private SearchQuery _currentSearchQuery;

        public SearchQuery CurrentSearchQuery
        {
            get { return _currentSearchQuery; }
            set
            {
                // Assigning the current value again, or assigning after Dispose, has no effect and
                // raises no notification.
                if (_currentSearchQuery != value && !_disposed)
                {
                    SetProperty(ref _currentSearchQuery, value);

                    SearchQueryChangedEvent?.Invoke(_currentSearchQuery);
                }
            }
        }

        private void ToggleButtonClickedOccured(RibbonToggleButtonStatePayLoad payload)
        {
            // Only the SortDescending button reacts, and only when its state differs from the
            // stored direction.
            if (payload.Type == RibbonToogleButtonType.SortDescending && _sortDescending != payload.State)
            {
                _sortDescending = payload.State;
                // The direction is stored even when no sort field is set yet, so a later sort
                // field uses it.
                if (string.IsNullOrEmpty(_currentSortField) == false)
                {
                    SearchQuery newSQ = this.CurrentSearchQuery.Clone() as SearchQuery;

                    var currentSort = _currentSortField.ExtractNameAndType();

                    if (newSQ.Sorting != null && newSQ.Sorting.Count > 0)
                    {
                        newSQ.Sorting.RemoveAll(s => string.Equals(s.CommonName, currentSort.name, StringComparison.InvariantCultureIgnoreCase));
                    }

                    if (newSQ.Sorting == null)
                    {
                        newSQ.Sorting = new List<SearchSort>();
                    }

                    var direction = _sortDescending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                    newSQ.Sorting.Add(new SearchSort(currentSort, direction)
                    {
                        NodeType = SearchNodeType.Real
                    });

                    this.CurrentSearchQuery = newSQ;
                }
            }
        }

        /// <summary>
        /// Works on a clone. The parameters this attribute view model added last time are removed,
        /// the new list is recorded for it, and the new parameters are added. The clone is then
        /// assigned once, so listeners see one change.
        /// </summary>
        internal void ChangeSearchParams(List<SearchParam> newSearchParams, SearchFormAttributeViewModel searchForm)
        {
            List<SearchParam> ccc;
            SearchQuery newSQ = this.CurrentSearchQuery.Clone() as SearchQuery;
            if (_attrVMtoSearchAttrMap.TryGetValue(searchForm, out ccc) && ccc.Any())
            {
                foreach (var item in ccc)
                {
                    newSQ = this.Remove(item, newSQ);
                }
            }

            Helper.CurrentDispatcher.Invoke(() =>
            {
                return _attrVMtoSearchAttrMap[searchForm] = newSearchParams;
            });

            if (newSearchParams != null)
            {
                // One grouping flag is shared by reference across all the new parameters, so each
                // AddSearchParamWithGrouping call sees the state left by the previous one.
                bool grouping = false;
                foreach (var item in newSearchParams)
                {
                    newSQ = this.AddWithGrouping(item, ref grouping, newSQ);
                }
            }

            this.CurrentSearchQuery = newSQ;
        }

        /// <summary>
        /// Changes the given query in place and returns it. Without a query, the live current query
        /// is changed directly and no change notification is raised.
        /// </summary>
        internal SearchQuery AddWithGrouping(SearchParam param, ref bool grouping, SearchQuery workQuery = null)
        {
            if (workQuery == null) workQuery = _currentSearchQuery;
            workQuery.AddSearchParamWithGrouping(param, ref grouping);
            return workQuery;
        }

        /// <summary>
        /// Same in-place rule as AddWithGrouping: a null workQuery changes the live query without
        /// notification.
        /// </summary>
        internal SearchQuery Remove(SearchParam param, SearchQuery workQuery = null)
        {
            if (workQuery == null) workQuery = _currentSearchQuery;
            workQuery.RemoveSearchParam(param);
            return workQuery;
        }

        internal void ChangeSearchText(string newSearchText)
        {
            // Text equal to the current text, compared ordinally, does nothing. Otherwise a clone
            // with the new text is assigned.
            if (string.Equals(this.CurrentSearchQuery.SearchText, newSearchText) == false)
            {
                SearchQuery newSQ = this.CurrentSearchQuery.Clone() as SearchQuery;
                newSQ.SearchText = newSearchText;
                this.CurrentSearchQuery = newSQ;
            }
        }

        public void Dispose()
        {
            // Set first so that any handler still running cannot assign a new query through the
            // setter.
            _disposed = true;
            // The tokens were only created when syncing was on, so unsubscribing is limited to
            // that case.
            if (_syncToggleButtonsWithUri)
            {
                _eventAggregator.GetEvent<SearchScopeChanged>().Unsubscribe(_searchScopeChangedToken);
                _eventAggregator.GetEvent<SearchSortingChangeRequestEvent>().Unsubscribe(_searchSetFieldForSortingToken);
                _eventAggregator.GetEvent<RibbonToggleButtonClicked>().Unsubscribe(_ribbonToggleButtonClickedToken);
            }
        }
    }
}
