/*
 * Plain IPersistenceSearchView: a named view string tied to a workflow definition id.
 */
namespace cyroRel.WF.Abstractions.Models
{
  public class PersistenceSearchView : IPersistenceSearchView
  {
    public string DefinitionId { get; set; }
    public string Name { get; set; }
    public string View { get; set; }
  }
}
