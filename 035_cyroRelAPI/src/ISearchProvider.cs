/*
 * Declares the asynchronous search contract: saved search forms addressed by int id, free-text
 * queries with several result shapes, term aggregations, hash lookups, suggestions, and conversion
 * of key/value data into a SearchQuery. Each call returns a task of HierarchyProviderResult.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
	public interface ISearchProvider
	{
		/// <summary>
		/// Creating a form yields an int, while update and delete take the form or its int id.
		/// </summary>
		Task<HierarchyProviderResult<int>> Search_CreateFormAsync(SearchForm form);

		Task<HierarchyProviderResult> Search_DeleteFormAsync(int formId);

		Task<HierarchyProviderResult<SearchForm>> Search_GetFormAsync(int formId);

		Task<HierarchyProviderResult<List<FormField>>> Search_GetFormFieldsAsync();

		Task<HierarchyProviderResult<List<SearchFormInfo>>> Search_ListFormsInfoAsync();

		Task<HierarchyProviderResult> Search_UpdateFormAsync(SearchForm form);

		Task<HierarchyProviderResult<SearchResult>> Search_FreeTextAsync(SearchQuery query);

		/// <summary>
		/// Aggregates over the given named fields and returns one ResultBuckets entry per result.
		/// </summary>
		Task<HierarchyProviderResult<List<ResultBuckets>>> Search_TermsAggregationAsync(SearchQuery query, List<NamedField> fields);

		// UnifyWCF search operations cyroRel.Forms calls
		Task<HierarchyProviderResult<SearchResult>> Search_HashAsync(string uniqueHash, string versionIndependentHash, bool excludeUniqueHash, int page, int pageSize, HierarchySiteType siteType = HierarchySiteType.NotSet);

		Task<HierarchyProviderResult<List<SearchSuggestion>>> Search_DoFulltextDidYouMeanSearchAsync(string searchTerm);

		Task<HierarchyProviderResult<List<SearchSuggestion>>> Search_DoFulltextSearchAsYouTypeAsync(SearchURI searchUri, List<SearchParameter> searchParams);

		/// <summary>
		/// Returns a Task even though its name has no Async suffix. The cache argument is optional
		/// and defaults to null.
		/// </summary>
		Task<HierarchyProviderResult<SearchQuery>> Search_ConvertUri(IList<KeyValuePair<string, string>> data, IAllFormFieldsCache cache=null);

		/// <summary>
		/// The next three methods take the same SearchQuery as Search_FreeTextAsync but return
		/// other shapes: tree items for a level, result formats, or custom output limited to the
		/// listed names.
		/// </summary>
		Task<HierarchyProviderResult<List<TreeItem>>> Search_FreeTextLevelAsync(SearchQuery query, int level);

		Task<HierarchyProviderResult<List<SearchResultFormat>>> Search_FreeTextFormatsAsync(SearchQuery query);

		Task<HierarchyProviderResult<SearchResultCustom>> Search_FreeTextCustomAsync(SearchQuery query, List<string> names);
	}
}
