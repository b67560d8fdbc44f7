/*
 * Requests one page of lookup values for a named field. The results are narrowed by keyword and
 * filters and by the form's other current values, keyed by field name.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class GetLookupValuesRequestDTO : IItemUri
{
	public string Keyword { get; set; }

	public int PageNum { get; set; }
	public bool IsDoc { get; set; }
	public int FormatId { get; set; }
	public string Name { get; set; }
	public LookupTypeDTO LookupType { get; set; }
	public int Id { get; set; }
	public string ItemUri { get; set; }
	public IList<SearchFilterDTO> Filters { get; set; }
	public IDictionary<string, object> Values { get; set; }
}
