/*
 * Wraps a principal's display name in a SummaryAttributeValueUser, taken either from an extra
 * field's value or from a plain user name. Both overloads set the same fixed Id and reject null
 * input. The two private lookups return the first extra field that matches a given document field
 * or element field, or null when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Nornenia.Unify.Common;

using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.EnterpriseServices.Helpers;

// zatiaď len pre typ user
public static class PrincipalConverter {

	public static object Convert(SearchResultItemExtraField field) {
		ArgumentNullException.ThrowIfNull(field, nameof(field));
		return new SummaryAttributeValueUser {
			DisplayName = field.Value.ToString(),
			Id = "-1"
		};
	}

	public static object Convert(string userName) {
		ArgumentNullException.ThrowIfNull(userName, nameof(userName));
		return new SummaryAttributeValueUser {
			DisplayName = userName,
			Id = "-1"
		};
	}

	private static SearchResultItemExtraField GetPrincipalIdBy(DocumentField documentField, List<SearchResultItemExtraField> fields)
		=> fields.FirstOrDefault(@field => @field.DocumentField == documentField);

	private static SearchResultItemExtraField GetPrincipalIdBy(ElementField elementField, List<SearchResultItemExtraField> fields)
		=> fields.FirstOrDefault(@field => @field.ElementField == elementField);
}
