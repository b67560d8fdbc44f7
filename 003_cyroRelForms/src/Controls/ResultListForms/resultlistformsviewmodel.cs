/*
 * Loads the list of search forms from the hierarchy provider and exposes it as SearchForms for
 * binding. Setup waits for the provider to finish initializing; then it subscribes to the
 * search-forms-list and search-box-focus events and loads the list once. A list event always
 * reloads, while a focus event reloads only when no list has been assigned yet.
 */
using cyroRel.API;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace cyroRel.Forms.Controls.ResultListForms
{
    public class ResultListFormsViewModel : ViewModelBase
    {
        #region Instance Fields
        private List<SearchFormInfo> _searchForms;
        #endregion

        #region Constructors
        public ResultListFormsViewModel()
        {
            // Before initialization, subscribing and the first load are deferred to
            // InitializationCompleted; otherwise the handler runs at once with null arguments,
            // which it does not use.
            if (!_hierarchyProvider.IsInitialized)
            {
                _hierarchyProvider.InitializationCompleted += HierarchyProvider_InitializationCompleted;
            }
            else
            {
                HierarchyProvider_InitializationCompleted(null, null);
            }
        }
        #endregion

        #region Instance Methods
        private async void SearchFormsListChanged(object o)
        {
            List<SearchFormInfo> list = new List<SearchFormInfo>();
            HierarchyProviderResult<List<SearchFormInfo>> listObject = await _hierarchyProvider.Search_ListFormsInfoAsync();
            // A failed call, a null result and an empty result all assign an empty list, never
            // null, so once a load finishes the focus handler no longer reloads.
            if (listObject.IsSuccess && listObject.Result != null && listObject.Result.Count > 0)
            {
                foreach (SearchFormInfo o2 in listObject.Result)
                {
                    list.Add(o2);
                }
            }
            SearchForms = list;
        }

        private void HierarchyProvider_InitializationCompleted(object sender, EventArgs e)
        {
            _eventAggregator.GetEvent<SearchBoxFocusReceivedEvent>().Subscribe(SearchBoxFocusReceivedOccured);
            _eventAggregator.GetEvent<SearchformsList>().Subscribe(SearchFormsListChanged);
            SearchFormsListChanged(null);
        }

        private void SearchBoxFocusReceivedOccured(object o)
        {
            // Null only until the first load completes, because every load assigns a list.
            if (_searchForms == null)
            {
                SearchFormsListChanged(null);
            }
        }
        #endregion

        #region Instance Properties
        public List<SearchFormInfo> SearchForms
        {
            get { return _searchForms; }
            set { SetProperty(ref _searchForms, value); }
        }
        #endregion
    }
}
