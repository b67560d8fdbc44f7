/*
 * One named saved search: the query text, whether it is advanced, and the field and order to sort
 * by.
 */
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.Abstractions.Config
{
  public class SavedSearchQueryConfig
  {
    public string Name { get; set;}
    public string Query { get; set;}
    public bool Advanced { get; set;}
    public string SortField { get; set; }
    public SortOrder SortOrder { get; set; }
  }
}
