/*
 * Row model for one document version. It copies the modifier's name, machine and modification id
 * from the document when constructed, and everything else comes from the base row.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.DocHistory
{
    public class HierarchyDocumentHistoryVisual : HierarchyDocumentVisual
    {
        public string LastModifiedName { get; set; }
        public string LastModifiedMachine { get; set; }
        public int ModifiedId { get; set; }

        public HierarchyDocumentHistoryVisual(HierarchyDocument document, ElementFormat elementFormat)
            : base(document, elementFormat)
        {
            LastModifiedName = document.ModifiedName;
            LastModifiedMachine = document.LastModifiedMachine;
            ModifiedId = document.ModifiedId;
        }
    }
}
