/*
 * Records a grid's pending edits: ids of deleted rows, updated rows keyed by id as column-to-value
 * maps, and new rows.
 */
using System.Collections.Generic;

using cyroRel.API.Plugins;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class GridChangeLog : IExtraAttributeDataAuditLog
    {
        public HashSet<int> DeletedIds { get; set; } = new HashSet<int>();
        public Dictionary<int, IDictionary<string, object>> UpdatedRows { get; set; } = new Dictionary<int, IDictionary<string, object>>();
        public List<IDictionary<string, object>> NewRows { get; set; } = new List<IDictionary<string, object>>();

        /// <summary>
        /// Empties all three collections in place, keeping the same instances.
        /// </summary>
        public void ClearAll()
        {
            DeletedIds.Clear();
            UpdatedRows.Clear();
            NewRows.Clear();
        }
    }

}
