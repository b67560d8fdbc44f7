/*
 * A field name with its value type and search node type, carried by protobuf and DataContract
 * serialisers.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common.Search
{
    [ProtoContract, DataContract]
    public class NamedField
    {
        [DataMember, ProtoMember(1)] public string Name { get; set; }
        [DataMember, ProtoMember(2)] public TypeEnum FieldType { get; set; }
        [DataMember, ProtoMember(3)] public SearchNodeType NodeType { get; set; }
    }
}
