/*
 * A paged document-list query: the list's Uri, the requested position and page size, filters, sort
 * keys and the property names to return, serialized both as a data contract and as protobuf.
 * Filter and Sort start as empty lists, while DesiredProperties starts as null.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class DocListPageRequest
    {
        [DataMember, ProtoMember(1)] public string Uri { get; set; }
        [DataMember, ProtoMember(2)] public int RequestedIndex { get; set; }
        [DataMember, ProtoMember(3)] public int PageSize { get; set; }
        [DataMember, ProtoMember(4)] public List<DocListFilter> Filter { get; set; } = new List<DocListFilter>();
        [DataMember, ProtoMember(5)] public List<DocListSort> Sort { get; set; } = new List<DocListSort>();
        [DataMember, ProtoMember(6)] public List<string> DesiredProperties { get; set; }
        /// <summary>False asks for all rows at once.</summary>
        [DataMember, ProtoMember(7)] public bool Paging { get; set; } = true;

        /// <summary>
        /// Leaves out the filter, sort and property lists.
        /// </summary>
        public override string ToString() => $"DocListPageRequest: Uri='{Uri}', RequestedIndex='{RequestedIndex}', PageSize='{PageSize}', Paging='{Paging}'";
    }
}
