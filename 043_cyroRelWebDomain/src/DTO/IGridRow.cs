namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// A row of a grid result (DocRowResultDTO: a plain cell list; SearchResultRowDTO: an object).
/// A marker: nothing reads a member of it.
/// </summary>
public interface IGridRow
{
}
