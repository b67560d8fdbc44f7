/*
 * Gives blocking versions of the searches in cyroRel.API.SearchHelper. Each method wraps the given
 * hierarchy provider, which may be null, in a lambda and builds a fresh API.SearchHelper from it.
 * It then calls the matching search method and passes that work to AsyncHelpers.RunSync, so
 * callers get the result list directly. No state is kept between calls.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.API;
using cyroRel.Utils;
using System.Collections.Generic;

namespace cyroRel.Plugins.Helpers
{
    /// <summary>
    /// The Obsolete attribute is marked as an error, so any call site of this class fails to
    /// compile instead of warning; callers have to use cyroRel.API.SearchHelper.
    /// </summary>
    [System.Obsolete("Moved to cyroRel.API.SearchHelper", true)]
    public static class SearchHelper
    {
        /// <summary>
        /// Runs search and wraps the results into a list of SearchResultItem
        /// </summary>
        /// <param name="keyword">Keyword to search for</param>
        /// <param name="provider">Hierarchy provider to use for the search; Specify the null if not available.</param>
        /// <returns>List of search result items</returns>
        public static List<SearchResultItem> RunSearch(string keyword, IHierarchyProvider provider, IUIStateService UIStateInstance)
        {
            return AsyncHelpers.RunSync(() =>
            {
                var searchHelper = new API.SearchHelper(() => provider);
                return searchHelper.RunSearch(keyword, UIStateInstance);
            }
            );
        }

        public static List<SearchResultItem> RunAttributeSearch(string attributeName, string attributeValue, IHierarchyProvider provider, IUIStateService UIStateInstance)
        {
            return AsyncHelpers.RunSync(() =>
            {
                var searchHelper = new API.SearchHelper(() => provider);
                return searchHelper.RunAttributeSearch(attributeName, attributeValue, UIStateInstance);
            }
            );
        }

        /// <summary>
        /// No UI state is involved here: the attribute filters, fields and scope URI go straight
        /// through, and the result is a list of buckets rather than result items.
        /// </summary>
        public static List<ResultBuckets> RunScopedTermsAggregationSearch(Dictionary<string, object> attributes, List<NamedField> fields, string itemUriScope, IHierarchyProvider provider)
        {
            return AsyncHelpers.RunSync(() =>
            {
                var searchHelper = new API.SearchHelper(() => provider);
                return searchHelper.RunScopedTermsAggregationSearch(attributes, fields, itemUriScope);
            }
            );
        }

        public static List<SearchResultItem> RunHashSearch(string hash, IHierarchyProvider provider, IUIStateService UIStateInstance)
        {
            return AsyncHelpers.RunSync(() =>
            {
                var searchHelper = new API.SearchHelper(() => provider);
                return searchHelper.RunHashSearch(hash, UIStateInstance);
            }
            );
        }
        /// <summary>
        /// This overload gives the hash search an explicit hierarchy element instead of the UI
        /// state service.
        /// </summary>
        public static List<SearchResultItem> RunHashSearch(string hash, IHierarchyProvider provider, HierarchyElement hierarchyElement)
        {
            return AsyncHelpers.RunSync(() =>
            {
                var searchHelper = new API.SearchHelper(() => provider);
                return searchHelper.RunHashSearch(hash, hierarchyElement);
            }
            );
        }
    }
}
