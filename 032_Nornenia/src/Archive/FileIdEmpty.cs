/*
 * Records a content or extension that has not been stored yet, by its EID text, content id and
 * extension id, joined with slashes for display.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
    /// <summary>Placeholder id of a content or extension that has no stored file yet.</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class FileIdEmpty
    {
        public FileIdEmpty() { }

        public FileIdEmpty(EID eid, string conId, string extId)
        {
            // Keeps only the EID's text, so a null EID leaves Eid null.
            Eid = eid?.TextEid;
            ConId = conId;
            ExtId = extId;
        }

        [DataMember(Order = 1)] public string Eid { get; set; }
        [DataMember(Order = 2)] public string ConId { get; set; }
        [DataMember(Order = 3)] public string ExtId { get; set; }

        public override string ToString() => Eid + "/" + ConId + "/" + ExtId;
    }
}
