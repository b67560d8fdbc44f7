/*
 * Synchronous wrappers around cyroRel.API.SearchHelper. Each call builds a new API helper from a
 * lambda that returns the given provider, then blocks on the async search through
 * AsyncHelpers.RunSync and returns its list. No state is kept between calls, so the provider
 * passed in each call is the one used.
 */
using cyroRel.API;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using System.Collections.Generic;

namespace cyroRel.Plugins.Helpers
{
    /// <summary>
    /// error: true makes every reference a compile error. The methods only forward to
    /// cyroRel.API.SearchHelper.
    /// </summary>
    [Obsolete("Moved to cyroRel.API.SearchHelper", true)]
    public static class SearchHelper
    {
        /// <summary>
        /// The calling thread waits until the search finishes, and the keyword and UI state are
        /// passed through unchanged.
        /// </summary>
        public static List<SearchResultItem> RunSearch(string keyword, IHierarchyProvider provider, IUIStateService UIStateInstance)
        {
            return AsyncHelpers.RunSync(() =>
            {
                return new cyroRel.API.SearchHelper(() => { return provider; }).RunSearch(keyword,UIStateInstance);
            });
        }

        public static List<SearchResultItem> RunAttributeSearch(string attributeName, string attributeValue, IHierarchyProvider provider, IUIStateService UIStateInstance)
        {
            return AsyncHelpers.RunSync(() =>
            {
                return new cyroRel.API.SearchHelper(() => { return provider; }).RunAttributeSearch(attributeName, attributeValue,UIStateInstance);
            });
        }

        /// <summary>
        /// Unlike the other methods, this one takes no UI state: the attributes, fields and scope
        /// go straight to the API helper, and the result is buckets rather than search items.
        /// </summary>
        public static List<ResultBuckets> RunScopedTermsAggregationSearch(Dictionary<string, object> attributes, List<NamedField> fields, 
                                                                          string itemUriScope , IHierarchyProvider provider)
        {
            return AsyncHelpers.RunSync(() =>
            {
                return new cyroRel.API.SearchHelper(() => { return provider; }).RunScopedTermsAggregationSearch(attributes, fields, itemUriScope);
            });
        }

        public static List<SearchResultItem> RunHashSearch(string hash, IHierarchyProvider provider, IUIStateService UIStateInstance)
        {
            return AsyncHelpers.RunSync(() =>
            {
                return new cyroRel.API.SearchHelper(() => { return provider; }).RunHashSearch(hash, UIStateInstance);
            });
        }

        /// <summary>
        /// This overload scopes the hash search with a hierarchy element instead of the UI state.
        /// </summary>
        public static List<SearchResultItem> RunHashSearch(string hash, IHierarchyProvider provider, HierarchyElement hierarchyElement)
        {
            return AsyncHelpers.RunSync(() =>
            {
                return new cyroRel.API.SearchHelper(() => { return provider; }).RunHashSearch(hash, hierarchyElement);
            });
        }
    }
}
