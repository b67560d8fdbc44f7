/*
 * Read-only triple of a definition id, a name and a view string for persistence searches.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public interface IPersistenceSearchView
    {
        string DefinitionId { get; }
        string Name { get; }
        string View { get; }
    }
}
