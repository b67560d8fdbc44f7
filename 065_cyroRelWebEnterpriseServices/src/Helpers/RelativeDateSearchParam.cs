/*
 * Converts a filter naming a RelativeDate member into a search parameter. The filter is
 * null-checked, the base conversion runs, and then the value is parsed case-insensitively and
 * stored as the enum.
 */
using System;

using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using RelativeDate = Nornenia.Unify.Common.Search.RelativeDate;

using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class RelativeDateSearchParam : SearchParamConversionBase {
  public RelativeDateSearchParam(IHierarchyProvider provider) : base(provider) { }
  public override SearchParam CreateSearchParam(SearchFilterDTO filter) {
	ArgumentNullException.ThrowIfNull(filter, nameof(filter));

	var searchParam = base.CreateSearchParam(filter);
	// When the base conversion declines the filter, nothing is parsed and null is returned.
	if (searchParam == null)
	  return null;

	if (!Enum.TryParse<RelativeDate>(filter.Value?.ToString(), true, out var relativeDate))
	  throw new ApiException($"Cannot parse '{filter.Name}'='{filter.Value}' into a RelativeDate",
		LoggingEvents.ARGUMENT_CONVERSION, 500,
		createErrorExtra(searchParam));

	//riešenie pre NotLike na optional atribúte
	if (relativeDate == RelativeDate.Any) return null;
	// Any never reaches this line, because it returns null above and the filter adds no condition.
	// A value that cannot be parsed has already thrown.
	searchParam.Values = relativeDate;
	return searchParam;
  }
}
