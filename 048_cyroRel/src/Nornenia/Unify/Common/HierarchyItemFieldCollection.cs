/*
 * Holds sets of element fields and document fields, both created empty so callers can add to them
 * without null checks.
 */
using System.Collections.Generic;

namespace Nornenia.Unify.Common
{
    public class HierarchyItemFieldCollection
    {
        public HashSet<ElementField> ElementFields { get; set; }
        public HashSet<DocumentField> DocumentFields { get; set; }

        public HierarchyItemFieldCollection()
        {
            ElementFields = new HashSet<ElementField>();
            DocumentFields = new HashSet<DocumentField>();
        }
    }
}
