/*
 * One page of lookup values; HasMore tells whether further pages exist.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class LookupValuesResultDTO
{
	public IList<LookupValueDTO> Values { get; set; }
	public bool HasMore { get; set; }
}
