/*
 * Builds search queries for the hierarchy provider and returns their results as plain lists. The
 * free-text, attribute and hash searches each start from a query with scope All and page size 99.
 * When a hierarchy element is selected, they take the current item URI and site type from it. They
 * then add an item-URI filter built from the folder and shared-folder sites, and the attribute and
 * hash searches add one more Must/Equal parameter. Their results pass through prepSearchResults,
 * which turns a failed or empty provider result into an empty list. The terms-aggregation search
 * builds its own folder-typed query from an attribute map and throws the provider's exception on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using ValueType = Nornenia.Unify.Common.Search.ValueType;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.API
{
    /// <summary>
    /// UI-Friendly searches for filehandling;
    /// UI has to work by FormatTypes, FormatId, etc
    /// LocalFileManager has to work on ghost-datalink level and has no IUIStateInstance
    /// This Helper class tries to bridge this gap
    /// </summary>
    public class SearchHelper : ISearchHelper
    {
        /// <summary>
        /// Invoked again on every Provider access, so each search and each filter build uses
        /// whatever provider the delegate returns at that moment.
        /// </summary>
        private Func<IHierarchyProvider> _provider;

        #region Ctor

        public IHierarchyProvider Provider
        {
            get
            {
                // Throws instead of returning null, so any search fails at once when the delegate
                // yields no provider.
                return _provider() ?? throw new InvalidOperationException("HierarchyProvider is not available!");
            }
        }

        public SearchHelper(Func<IHierarchyProvider> provider)
        {
            // Only the delegate itself is checked here; a null provider it returns is caught later
            // by Provider.
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        #endregion

        #region methods

        /// <summary>
        /// Returns at most one page of 99 items, and a result the provider reports as failed comes
        /// back as an empty list rather than an exception.
        /// </summary>
        public async Task<List<SearchResultItem>> RunSearch(string keyword, IUIStateService UIStateInstance)
        {
            SearchQuery q = new SearchQuery()
            {
                SearchText = keyword,
                Scope = SearchScope.All,
                PageSize = 99,
            };
            // Without a selected element, CurrentItemUri and SiteType keep the query's defaults
            // while scope stays All.
            if (UIStateInstance?.SelectedHierarchyElement != null)
            {
                q.CurrentItemUri = UIStateInstance.SelectedHierarchyElement.ItemUri;
                q.SiteType = UIStateInstance.SelectedHierarchyElement.SiteType;
            }

            //This will restrict the results to only be in the sites from the hierarchy.
            q.AddSearchParam(getFilterHierarchyParam());

            var searchresult = await Provider.Search_FreeTextAsync(q);

            return prepSearchResults(searchresult);
        }

        /// <summary>
        /// The hierarchy filter and the attribute parameter are both marked Must, so a result needs
        /// an item URI starting with one of the site prefixes and an attributeName value equal to
        /// attributeValue.
        /// </summary>
        public async Task<List<SearchResultItem>> RunAttributeSearch(string attributeName, string attributeValue, IUIStateService UIStateInstance)
        {
            SearchQuery q = new SearchQuery()
            {
                Scope = SearchScope.All,
                PageSize = 99,
            };
            if (UIStateInstance?.SelectedHierarchyElement != null)
            {
                q.CurrentItemUri = UIStateInstance.SelectedHierarchyElement.ItemUri;
                q.SiteType = UIStateInstance.SelectedHierarchyElement.SiteType;
            }
            //This will restrict the results to only be in the sites from the hierarchy.
            q.AddSearchParam(getFilterHierarchyParam());

            var attributeParam = new SearchParam()
            {
                CommonName = attributeName,
                Values = attributeValue,
                Occurance = SearchOccurance.Must,
                Operator = SearchOperator.Equal,
                ValType = ValueType.Custom
            };
            q.AddSearchParam(attributeParam); // added to the parameters, so the hierarchy filter above stays

            var searchresult = await Provider.Search_FreeTextAsync(q);

            return prepSearchResults(searchresult);
        }

        /// <summary>
        /// A null or empty itemUriScope searches scope All; otherwise the query is limited to that
        /// item URI. Unlike the other searches, it adds no hierarchy filter and always sets
        /// SiteType Folder.
        /// </summary>
        public async Task<List<ResultBuckets>> RunScopedTermsAggregationSearch(Dictionary<string, object> attributes, List<NamedField> fields, string itemUriScope = null)
        {
            var q = new SearchQuery()
            {
                Scope = string.IsNullOrEmpty(itemUriScope) ? SearchScope.All : SearchScope.ItemUri,
                CurrentItemUri = itemUriScope,
                SiteType = HierarchySiteType.Folder,
                Parameters = new List<SearchParam>(),
                PageSize = 99
            };

            // Each entry becomes one required equality parameter, so {"a": 1, "b": "x"} adds two
            // parameters that must both match; an empty dictionary adds none and a null one throws
            // here.
            foreach (var kvp in attributes)
            {
                var attributeParam = new SearchParam()
                {
                    CommonName = kvp.Key,
                    Values = kvp.Value,
                    Occurance = SearchOccurance.Must,
                    Operator = SearchOperator.Equal,
                    ValType = ValueType.Custom
                };
                q.AddSearchParam(attributeParam);
            }

            var result = await Provider.Search_TermsAggregationAsync(q, fields);
            // Failure is raised as the provider's exception instead of being turned into an empty
            // list as prepSearchResults does.
            if (result.IsFailure)
                throw result.Exception;
            else
                return result.Result;
        }

        /// <summary>
        /// Overload for callers holding UI state; a null state or no selection passes a null
        /// element, which searches without a current item.
        /// </summary>
        public Task<List<SearchResultItem>> RunHashSearch(string hash, IUIStateService UIStateInstance)
        {
            return this.RunHashSearch(hash, UIStateInstance?.SelectedHierarchyElement);
        }

        public async Task<List<SearchResultItem>> RunHashSearch(string hash, HierarchyElement hierarchyElement)
        {
            SearchQuery q = new SearchQuery()
            {
                Scope = SearchScope.All,
                PageSize = 99,
            };
            if (hierarchyElement != null)
            {
                q.CurrentItemUri = hierarchyElement.ItemUri;
                q.SiteType = hierarchyElement.SiteType;
            }
            //This will restrict the results to only be in the sites from the hierarchy.
            q.AddSearchParam(getFilterHierarchyParam());

            // The hash is matched by equality against the fileHashes attribute, on top of the
            // hierarchy filter.
            var hashParameter = new SearchParam()
            {
                CommonName = "fileHashes",
                Values = hash,
                Occurance = SearchOccurance.Must,
                Operator = SearchOperator.Equal,
                ValType = ValueType.Custom
            };
            q.AddSearchParam(hashParameter); // added to the parameters, so the hierarchy filter above stays
            var searchresult = await Provider.Search_FreeTextAsync(q);

            return prepSearchResults(searchresult);
        }

        private SearchParam getFilterHierarchyParam()
        {
            var filterOnHierarchies_ItemUriParameter = new SearchParam()
            {
                CommonName = "itemUri",
                Occurance = SearchOccurance.Must,
                Operator = SearchOperator.SearchAsYouTypeStartsWith,
                ValType = ValueType.String,
            };
            List<string> query_object = new List<string>();
            //Add on the hierarchy files sites to the object
            //Used to search within the hierarchy files sites as an OR condition
            var siteItems = Provider.GetSiteItemsSync();
            var SharedSiteItem = siteItems.GetSharedSiteItem();
            // With no shared site item this is null, and the interpolation below then writes
            // nothing after "@share=".
            var SharedSiteItemHId = SharedSiteItem?.HierarchyId ?? null;
            foreach (var id in siteItems.BySiteTypes(HierarchySiteType.Folder, HierarchySiteType.SharedFolder).Select(s => s.HierarchyId))
            {
                query_object.Add($"nornenia-item://hierarchy={id}");
                query_object.Add($"nornenia-item://hierarchy={id}@share={SharedSiteItemHId}");
            }

            filterOnHierarchies_ItemUriParameter.SetValueList(query_object.ToArray());
            return filterOnHierarchies_ItemUriParameter;
        }

        /// <summary>
        /// Returns the provider's own item list when the result succeeded and both Result and Items
        /// are non-null; in every other case it returns a new empty list, so callers never receive
        /// null.
        /// </summary>
        private List<SearchResultItem> prepSearchResults(HierarchyProviderResult<SearchResult> searchresult)
        {
            if (searchresult.IsSuccess && searchresult.Result != null && searchresult.Result.Items != null)
            {
                return searchresult.Result.Items;
            }
            return new List<SearchResultItem>();
        }

        #endregion
    }
}
