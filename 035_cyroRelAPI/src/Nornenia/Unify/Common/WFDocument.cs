/*
 * Carries a workflow document's uri, name and typed attribute list for data-contract and protobuf
 * serialization. Tags 1 to 3 fix the wire layout. The list stays null until it is set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A document of a workflow (Workflow_GetDocuments).</summary>
    [DataContract, ProtoContract]
    public class WFDocument
    {
        [DataMember, ProtoMember(1)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(2)] public string Name { get; set; }
        [DataMember, ProtoMember(3)] public List<Nornenia.Unify.CommonItemURI.NameValueType> Attributes { get; set; }
    }
}
