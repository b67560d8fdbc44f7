/*
 * Converts a filter whose value names an ItemType member into a search parameter, after the base
 * conversion has produced one. Case is ignored when parsing, and a value that cannot be parsed
 * throws an ApiException with status 500.
 */
using System;

using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class ItemTypeSearchParam : SearchParamConversionBase {
	public ItemTypeSearchParam(IHierarchyProvider provider) : base(provider) { }
	public override SearchParam CreateSearchParam(SearchFilterDTO filter) {

		var searchParam = base.CreateSearchParam(filter);
		// A null from the base conversion ends processing before the value is parsed or checked.
		if (searchParam == null)
			return null;

		ArgumentNullException.ThrowIfNull(filter, nameof(filter));

		if (!Enum.TryParse<ItemType>(filter.Value?.ToString(), true, out var itemType))
			throw new ApiException($"Cannot parse '{filter.Name}'='{filter.Value}' into a ItemType",
				LoggingEvents.ARGUMENT_CONVERSION, 500,
				createErrorExtra(searchParam));

		//riešenie pre NotLike na optional atribúte
		if (itemType == ItemType.Any) return null;
		// Reached only for a type other than Any, whose parameter is dropped. The enum replaces
		// whatever value the base set.
		searchParam.Values = itemType;
		return searchParam;
	}

}
