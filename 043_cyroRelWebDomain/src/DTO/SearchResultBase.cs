/*
 * Shared base for search results: total hit count and facet aggregations.
 */
using System.Collections.Generic;

namespace cyroRel.Web.Domain.DTO;

public abstract class SearchResultBase
{
	public int TotalCount { get; set; }
	public IList<SearchBucketDTO> Aggregations { get; set; }
}
