namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// A lookup value sent to the client: one LookupValueDTO or a LookupValueDTOs list
/// (LookupValueJsonConverter writes it). A marker: nothing reads a member of it.
/// </summary>
public interface ILookupValue
{
}
