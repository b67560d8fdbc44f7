/*
 * Gives the CSV exporter its data access: terms aggregation and free-text search, element format
 * lookup by id, and two limit checks, one on column count and one on element format count.
 */
using cyroRel.API;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Controls.ExportToPst;
using SearchResult = Nornenia.Unify.Common.SearchResult;

public interface ICSVExporterBackend
{
    Task<HierarchyProviderResult<List<ResultBuckets>>> Search_TermsAggregationAsync(SearchQuery query, List<NamedField> fields);
    Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByIdAsync(int ownerFormatId);
    Task<HierarchyProviderResult<SearchResult>> Search_FreeTextAsync(SearchQuery query);
    bool QueryTooManyColumns(int maxCSVColumns);
    bool QueryTooManyElementFormats(int queryAggPageSize);
}
