/*
 * Carries grid edits sent by the client: row ids to delete, replacement rows keyed by id, and new
 * rows.
 */
using System.Collections.Generic;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class ExtraAttributeDataAuditLogDTO
{
    public IList<int>? deletedIds { get; set; }
    public IDictionary<int, List<object>>? updatedRows { get; set; }
    public IList<IList<object>>? newRows { get; set; }
}
