using System.Collections.Generic;

namespace Nornenia.Archive
{
    /// <summary>One change of a document's contents (create, remove or change the content Conid).</summary>
    public class ContentChange
    {
        public enum ChangeType
        {
            cCreate,
            cRemove,
            cChange
        }

        public ChangeType Type { get; set; }
        public string Conid { get; set; }
        public ContentSimple Content { get; set; }
        public IList<NorneniaFileInfoSimple> Annotations { get; set; }
    }
}
