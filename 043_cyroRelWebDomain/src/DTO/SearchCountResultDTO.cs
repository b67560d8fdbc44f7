/*
 * Count-only search result: the base's total and aggregations plus TotalTime.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SearchCountResultDTO : SearchResultBase
{
	public long TotalTime { get; set; }
}
