/*
 * Request shapes for asking which lookup values depend on a named field. The form's current values
 * go along as name/value pairs, together with the item URI, format and document flag.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class CurrentLookupValuesDTO
{
	public string Name { get; set; }
	public ILookupValue Value { get; set; }
}

[ExcludeFromCodeCoverage]
public class GetLookupDependenciesRequestDTO : IItemUri
{
	public bool IsDoc { get; set; }
	public int FormatId { get; set; }
	public string ItemUri { get; set; }
	public LookupTypeDTO LookupType { get; set; }
	public string Name { get; set; }
	public IList<CurrentLookupValuesDTO> CurrentLookupValues { get; set; }
}
