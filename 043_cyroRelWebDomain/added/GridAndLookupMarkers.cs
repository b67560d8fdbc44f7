// Missing from the first commit: the marker interfaces of grid rows and lookup values (043 DTOs,
// LookupValueJsonConverter and 065 implement or consume them; none reads a member of them).
namespace cyroRel.Web.Domain.DTO;

/// <summary>A row of a grid result (DocRowResultDTO: a plain cell list; SearchResultRowDTO: an object).</summary>
public interface IGridRow
{
}

/// <summary>A lookup value sent to the client: one LookupValueDTO or a LookupValueDTOs list.</summary>
public interface ILookupValue
{
}
