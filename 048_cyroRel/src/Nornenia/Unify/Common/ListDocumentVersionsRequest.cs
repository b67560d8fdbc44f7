/*
 * Carries an item URI, a page size and a ContinueId to a version listing, readable by protobuf and
 * DataContract serialisers alike.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class ListDocumentVersionsRequest
    {
        [DataMember, ProtoMember(1)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(2)] public int PageSize { get; set; }
        [DataMember, ProtoMember(3)] public string ContinueId { get; set; }
    }
}
