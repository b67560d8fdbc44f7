/*
 * A suggestion from a named provider, given as a list of search filters. ToString shows only the
 * provider.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SearchSuggestionDTO
{
	public string Provider { get; set; }
	public IList<SearchFilterDTO> Filters { get; set; }

	public override string ToString()
	{
		return "[SearchSuggestionDTO] Provider=" + Provider;
	}
}
