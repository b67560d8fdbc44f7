/*
 * Converts a search filter whose value names a FileSize member into a search parameter. The base
 * conversion builds the parameter first, and the parsed enum then replaces its value.
 */
using System;

using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using FileSize = Nornenia.Unify.Common.Search.FileSize;

using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class FileSizeSearchParam : SearchParamConversionBase {
	public FileSizeSearchParam(IHierarchyProvider provider) : base(provider) { }
	public override SearchParam CreateSearchParam(SearchFilterDTO filter) {

		var searchParam = base.CreateSearchParam(filter);
		// A null from the base conversion is passed straight through, before the filter value is
		// looked at.
		if (searchParam == null)
			return null;

		ArgumentNullException.ThrowIfNull(filter, nameof(filter));

		// Parsing ignores case, and a null value makes TryParse fail, so a missing value throws
		// instead of getting a default.
		if (!Enum.TryParse<FileSize>(filter.Value?.ToString(), true, out var fileSize))
			throw new ApiException($"Cannot parse '{filter.Name}'='{filter.Value}' into a FileSize",
				LoggingEvents.ARGUMENT_CONVERSION, 500,
				createErrorExtra(searchParam));

		//riešenie pre NotLike na optional atribúte
		if (fileSize == FileSize.Any) return null;
		// Reached only for a size other than Any. The enum itself, not the raw filter text,
		// becomes the parameter's value.
		searchParam.Values = fileSize;
		return searchParam;
	}

}
