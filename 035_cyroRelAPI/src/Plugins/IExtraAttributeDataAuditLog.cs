/*
 * Records extra-attribute row changes as settable collections: deleted ids, updated rows keyed by
 * id, and new rows; it is passed to SaveDataAsync.
 */
using System.Collections.Generic;

namespace cyroRel.API.Plugins
{
  public interface IExtraAttributeDataAuditLog
  {
    HashSet<int> DeletedIds { get; set; }
    Dictionary<int, IDictionary<string, object>> UpdatedRows { get; set; }
    List<IDictionary<string, object>> NewRows { get; set; }
    void ClearAll();
  }
}
