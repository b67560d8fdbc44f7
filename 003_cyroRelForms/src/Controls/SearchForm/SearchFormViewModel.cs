/*
 * Holds the state of one search form, built from a SearchForm definition and an incoming
 * SearchQuery. The constructor creates a CurrentSearchQueryViewModel and one
 * SearchFormAttributeViewModel per form attribute. Query parameters that no attribute claims are
 * removed from the current query and then re-added through the additional-parameter path, which
 * keeps them in AdditionalAttributes and shows them as deletable tokens. Whenever the inner query
 * changes, or extra parameters are added or deleted, a clone of the query extended with
 * AdditionalAttributes is raised through SearchQueryChangedEvent. Extra parameters also arrive
 * through the SearchFormAddAttribute aggregator event. After Dispose a flag makes late callbacks
 * return early.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;

namespace cyroRel.Forms.Controls.SearchForm
{
    /// <summary>
    /// ViewModel for a SearchForm
    /// </summary>
    public class SearchFormViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Signature of the notification that carries the combined query, meaning the inner query
        /// plus AdditionalAttributes.
        /// </summary>
        public delegate void SearchQueryChanged(SearchQuery newValue);
        public event SearchQueryChanged SearchQueryChangedEvent;

        CurrentSearchQueryViewModel _currentSearchVM;
        bool _disposed = false;
        /// <summary>
        /// Read by the rendering control; when true, no title is placed above the form.
        /// </summary>
        public bool SuppressTitle = false;

        /// <summary>
        /// Get or sets the CurrentSearchQuery
        /// </summary>
        public SearchQuery CurrentSearchQuery { get; set; }

        /// <summary>
        /// Get or sets the Header
        /// </summary>
        public string Header { get; set; }

        public Nornenia.Unify.Common.SearchForm SearchForm { get; set; }

        /// <summary>
        /// Initializes a new SearchFormViewModel instance with the data of the given form an the given searchQuery
        /// </summary>
        public SearchFormViewModel(Nornenia.Unify.Common.SearchForm form, SearchQuery searchQuery, SearchFormConfig config, bool syncToggleButtonsWithUri = true)
        {
            _disposed = false;

            SearchForm = form;
            Header = form.Header;

            SearchScope scope = SearchScope.General;
            // The value, with every "Use" removed, must name a SearchScope member exactly, so
            // "UseGeneral" gives General; Enum.Parse throws for an unknown name.
            if (!String.IsNullOrEmpty(form.SearchContextForm))
                scope = (SearchScope)Enum.Parse(typeof(SearchScope), form.SearchContextForm.Replace("Use", ""));
            _currentSearchVM = new CurrentSearchQueryViewModel(form, scope, searchQuery, syncToggleButtonsWithUri);
            _currentSearchVM.SearchQueryChangedEvent += CurrentSearchVM_SearchQueryChangedEvent;

            Attributes = new List<SearchFormAttributeViewModel>();
            AdditionalAttributes = new List<SearchParam>();
            LabelWidth = form.LabelWidth;
            
            // The default layout is generated from a fresh SearchForm that carries only this
            // form's attributes.
            if (form.IsDefaultLayout)
                Layout = new Nornenia.Unify.Common.SearchForm() { Attributes = form.Attributes }.GetDefaultLayout();
            else
                Layout = form.Layout;

            // Only the first sorting entry is copied onto the passed-in form object; the break
            // ends the loop after one pass.
            if (searchQuery?.Sorting != null && searchQuery.Sorting.Count > 0)
            {
                foreach (var sort in searchQuery.Sorting)
                {
                    form.SortByField = sort.CommonName;
                    form.SortDescending = (sort.Direction == ListSortDirection.Descending);
                    break;
                }
            }

            // Working copy of the incoming parameters that is used to find the ones no attribute
            // consumes; it stays null when there is no query or no parameter list.
            List<SearchParam> copyOfSearchQuery = null;
            if (searchQuery != null && searchQuery.Parameters != null)
            {
                copyOfSearchQuery = searchQuery.Parameters.ToList();
            }

            if (form.Attributes?.Count > 0)
            {
                foreach (var attr in form.Attributes)
                {
                    List<SearchParam> usedParams;
                    // Each attribute view model reports through usedParams the query parameters it
                    // took over, and those are struck from the working copy.
                    var searchFormViewModel = new SearchFormAttributeViewModel(attr, _currentSearchVM, searchQuery, out usedParams, config);

                    //Remove all used SearchParams for follow-up
                    if (usedParams != null && usedParams.Count > 0)
                    {
                        foreach (SearchParam sp in usedParams)
                        {
                            copyOfSearchQuery.Remove(sp);
                        }
                    }

                    Attributes.Add(searchFormViewModel);
                }
            }

            //Remove parameters of current search query which are not used in search form
            if (copyOfSearchQuery != null && copyOfSearchQuery.Count > 0)
            {
                // Leftovers are removed from a clone that is then assigned back. For example, with
                // parameters A, B and C where attributes use A and B, C is removed here and
                // re-added below as an additional attribute.
                var scope2 = _currentSearchVM.CurrentSearchQuery.Clone();
                foreach (SearchParam sp in copyOfSearchQuery)
                {
                    scope2.RemoveSearchParam(sp);
                }
                _currentSearchVM.CurrentSearchQuery = scope2;
            }

            // Leftover query parameters take priority; the form's predefined AdditionalParams are
            // applied only when nothing was left over.
            if (copyOfSearchQuery?.Count > 0)
            {
                SearchFormAddAttributeOccured(copyOfSearchQuery);
            }
            else if (form.AdditionalParams?.Count > 0)
            {
                SearchFormAddAttributeOccured(form.AdditionalParams);
            }


            CurrentSearchQuery = _currentSearchVM.CurrentSearchQuery;

            // Subscribes last, so external additions are only handled once the attribute and
            // additional lists are fully initialised.
            _eventAggregator.GetEvent<SearchFormAddAttribute>().Subscribe(SearchFormAddAttributeOccured);
        }

        /// <summary>
        /// Runs on the dispatcher and is ignored after Dispose. The additional attributes are added
        /// to a clone rather than to newValue, and this method is also called directly after each
        /// add or delete so listeners are notified right away.
        /// </summary>
        private void CurrentSearchVM_SearchQueryChangedEvent(SearchQuery newValue)
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                if (_disposed) return;
                //Add AdditionalParameters from AdditionalTokens
                var combinedQuery = newValue.Clone();
                foreach (SearchParam sp in AdditionalAttributes)
                {
                    combinedQuery.AddSearchParam(sp);
                }

                //Call SearchQueryChangedEvent
                SearchQueryChangedEvent?.Invoke(combinedQuery);
            });
        }


        void SearchFormAddAttributeOccured(List<SearchParam> parameters)
        {
            if (_disposed) return;
            //Remove params out of AdditionalAttributes and _currentSearchVM in case of parameter is single
            //in order to miss empty Group (GeneralParameter) in SearchQuery after deletion of token
            List<SearchParam> copyOfAdditionalAttributes = AdditionalAttributes.ToList();
            // A single incoming parameter replaces existing additional parameters with the same
            // CommonName, compared case-insensitively, in both the list and the inner query. For
            // example, adding "Author" drops an earlier "author". A list of several parameters is
            // appended without replacement.
            if (parameters?.Count == 1)
            {
                var toAddParam = parameters.First();
                var toDeleteParams = copyOfAdditionalAttributes.Where(sp => string.Equals(sp.CommonName, toAddParam.CommonName, StringComparison.InvariantCultureIgnoreCase))
                    .ToList();

                foreach (var sp in toDeleteParams)
                {
                    copyOfAdditionalAttributes.Remove(sp);
                    _currentSearchVM.Remove(sp);
                }
            }
            
            //Add slected params to _currentSearchVM and current list of AdditionalAttributes
            copyOfAdditionalAttributes.AddRange(parameters);
            bool searchSyncNeeded = false;
            foreach (var sp in parameters)
            {
                _currentSearchVM.AddWithGrouping(sp, ref searchSyncNeeded);            
            }

            // A new list is assigned instead of changing the old one, so the property setter runs
            // for every change.
            AdditionalAttributes = copyOfAdditionalAttributes;

            // Tokens are rebuilt from the complete additional list, and each one is wired to
            // DeleteToken.
            var newTokenVM = TokenViewModel.FromSearchParameters(AdditionalAttributes);
            newTokenVM.ForEach(x => x.DeleteAction = DeleteToken);
            AddAttrTokenVM = newTokenVM;
            CurrentSearchVM_SearchQueryChangedEvent(_currentSearchVM.CurrentSearchQuery);
        }

        /// <summary>
        /// Removes the token and every parameter it carries from AdditionalAttributes and from the
        /// inner query, then raises the recomputed combined query.
        /// </summary>
        private void DeleteToken(TokenViewModel toDelete)
        {
            List<TokenViewModel> newTokenList = AddAttrTokenVM.ToList();
            newTokenList.Remove(toDelete);
            AddAttrTokenVM = newTokenList;
            List<SearchParam> copyOfAdditionalAttributes = AdditionalAttributes.ToList();
            foreach (SearchParam sp in toDelete.SearchParams)
            {
                copyOfAdditionalAttributes.Remove(sp);
                _currentSearchVM.Remove(sp);
            }
            AdditionalAttributes = copyOfAdditionalAttributes;
            CurrentSearchVM_SearchQueryChangedEvent(_currentSearchVM.CurrentSearchQuery);
        }

        public string Layout { get; set; }

        public int LabelWidth { get; set; }

        /// <summary>
        /// Gets or sets the Attributes
        /// </summary>
        public List<SearchFormAttributeViewModel> Attributes { get; set; }

        private List<TokenViewModel> _addAttrTokenVM;
        /// <summary>
        /// Gets or sets the AddAttrTokenVM
        /// </summary>
        public List<TokenViewModel> AddAttrTokenVM
        {
            get { return _addAttrTokenVM; }
            set { SetProperty(ref _addAttrTokenVM, value); }
        }

        /// <summary>
        /// Backing field of AdditionalAttributes; write through the property so change notification
        /// is raised.
        /// </summary>
        public List<SearchParam> _additionalAttributes;
        /// <summary>
        /// Gets or sets the additional attributes to be searched on
        /// No visible display for this attribute
        /// </summary>
        public List<SearchParam> AdditionalAttributes
        {
            get { return _additionalAttributes; }
            set { SetProperty(ref _additionalAttributes, value); }
        }

        /// <summary>
        /// Disposes each attribute's display view model when it implements IDisposable, then the
        /// inner query view model. The aggregator subscription is not removed here; the _disposed
        /// flag makes later SearchFormAddAttribute calls and query-change callbacks return early.
        /// </summary>
        public void Dispose()
        {
            Attributes.ForEach(a => (a.DisplayVM as IDisposable)?.Dispose());
            _currentSearchVM.Dispose();
            _disposed = true;
        }
    }
}
