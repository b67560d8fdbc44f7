/*
 * Pairs a document with its share details for data-contract and protobuf serialization. The
 * ProtoMember numbers 1 and 2 are the wire tags and must stay stable.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A document shared with the current user (GetSharedDocuments).</summary>
    [DataContract, ProtoContract]
    public class DocumentWithShareInfo
    {
        [DataMember, ProtoMember(1)] public HierarchyDocument Document { get; set; }
        [DataMember, ProtoMember(2)] public DocumentShareInfo ShareInfo { get; set; }
    }
}
