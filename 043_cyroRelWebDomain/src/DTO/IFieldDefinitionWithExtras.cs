/*
 * Lets a field definition carry arbitrary extra values keyed by name.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IFieldDefinitionWithExtras
{
    IDictionary<string, object> Extra { get; set; }
}
