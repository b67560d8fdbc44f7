/*
 * Keeps a list of recent search terms and rebuilds it from the hierarchy provider's
 * recent-searches cache. The rebuild happens when the cache finishes synchronizing and when the
 * search box gets focus. Both paths refresh only while the provider is connected and has that
 * cache. Otherwise the previous list stays in place. The focus subscription is set up only once
 * the provider reports that it is initialized.
 */
using cyroRel.API.Cache;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.API;
using Infragistics.Windows.DataPresenter;
using System.Windows;

namespace cyroRel.Forms.Controls.ResultListRecent
{
    public class ResultListRecentViewModel : ViewModelBase
    {
        public ResultListRecentViewModel()
        {
            // The cache-sync refresh is hooked up immediately, whether or not the provider is
            // initialized yet.
            RecentSearchesCache.SynchronizeCacheAsyncCompletedEvent.Handler += Instance_SynchronizeCacheAsyncCompleted;

            // Focus events that arrive before initialization completes are not received, because
            // the subscription is deferred until then. An already initialized provider gets the
            // subscription right away.
            if (!_hierarchyProvider.IsInitialized)
            {
                _hierarchyProvider.InitializationCompleted += HierarchyProvider_InitializationCompleted;
            }
            else
                _eventAggregator
                    .GetEvent<SearchBoxFocusReceivedEvent>()
                    .Subscribe(SearchBoxFocusReceivedOccured);
        }

        private void HierarchyProvider_InitializationCompleted(object sender, EventArgs e)
        {
            _eventAggregator
                .GetEvent<SearchBoxFocusReceivedEvent>()
                .Subscribe(SearchBoxFocusReceivedOccured);
        }

        private void Instance_SynchronizeCacheAsyncCompleted(object sender, EventArgs e)
        {
            if (_hierarchyProvider.IsConnected && _hierarchyProvider.HasRecentSearchesCache)
            {
                // Assigns a new list rather than editing the old one, so SetProperty raises a
                // change notification. Entries failing RecentSearchItemHelper.IsValid are dropped.
                SearchTerms = _hierarchyProvider.RecentSearchesCache.SearchTerms.Where(a => RecentSearchItemHelper.IsValid(a)).ToList();
            }
        }

        private void SearchBoxFocusReceivedOccured(object o)
        {
            // Same refresh as the cache-sync handler, triggered by focus instead. The event
            // payload is ignored.
            if (_hierarchyProvider.IsConnected && _hierarchyProvider.HasRecentSearchesCache)
            {
                SearchTerms = _hierarchyProvider.RecentSearchesCache.SearchTerms.Where(a => RecentSearchItemHelper.IsValid(a)).ToList();
            }
        }

        /// <summary>
        /// Starts as an empty list, so bindings see no items rather than null before the first
        /// refresh.
        /// </summary>
        List<RecentSearchItem> _searchTerms = new();
        public List<RecentSearchItem> SearchTerms
        {
            get { return _searchTerms; }
            set { SetProperty(ref _searchTerms, value); }
        }
    }
}
