/*
 * Declares asynchronous searches that return lists of result items by keyword, by attribute name
 * and value, or by hash, plus a terms aggregation limited to an item URI scope.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
    public interface ISearchHelper
    {
        Task<List<SearchResultItem>> RunSearch(string keyword, IUIStateService UIStateInstance);
        Task<List<SearchResultItem>> RunAttributeSearch(string attributeName, string attributeValue, IUIStateService UIStateInstance);
        Task<List<ResultBuckets>> RunScopedTermsAggregationSearch(Dictionary<string, object> attributes, List<NamedField> fields, string itemUriScope);
        Task<List<SearchResultItem>> RunHashSearch(string hash, IUIStateService UIStateInstance);
        /// <summary>
        /// Overload that takes a hierarchy element in place of the UI state service.
        /// </summary>
        Task<List<SearchResultItem>> RunHashSearch(string hash, HierarchyElement hierarchyElement);

    }
}
