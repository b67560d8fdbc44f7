/*
 * Records pending grid edits as deleted row ids, updated rows keyed by id, and new rows with no id
 * yet; ClearAll empties all three for reuse.
 */
using cyroRel.API.Plugins;
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class GridChangeLog : IExtraAttributeDataAuditLog
    {
        public void ClearAll()
        {
            DeletedIds.Clear();
            UpdatedRows.Clear();
            NewRows.Clear();
        }

        /// <summary>
        /// Using a set means deleting the same id twice records it only once.
        /// </summary>
        public HashSet<int> DeletedIds { get; set; } = new HashSet<int>();
        public Dictionary<int, IDictionary<string, object>> UpdatedRows { get; set; } = new Dictionary<int, IDictionary<string, object>>();
        public List<IDictionary<string, object>> NewRows { get; set; } = new List<IDictionary<string, object>>();
    }
}
