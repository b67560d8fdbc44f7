using cyroRel.Web.Domain.DTO;
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Services;

public partial class SearchService
{
	/// <summary>
	/// One visible extra field of a search hit as a row attribute: its caption, the value formatted by
	/// getFormattedValue (principals, sizes, dates, text links) and the field's common name.
	/// </summary>
	private SummaryAttributeDTO getSearchResultRowAttribute(SearchResultItemExtraField field, string commonName)
		=> new SummaryAttributeDTO(field.Caption, getFormattedValue(field))
		{
			Name = commonName,
			Format = field.Format.ToString(),
		};
}
