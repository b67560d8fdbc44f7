/*
 * The column layout of a document list, for data-contract and protobuf serialization: a format id,
 * a list of property names, a list of property types, and the names that make up the primary key.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class DocListSchema
    {
        [DataMember, ProtoMember(1)] public int FormatId { get; set; }
        [DataMember, ProtoMember(2)] public List<string> PropertyNames { get; set; } = new List<string>();
        [DataMember, ProtoMember(3)] public List<DocListPropertyType> PropertyTypes { get; set; } = new List<DocListPropertyType>();
        [DataMember, ProtoMember(4)] public List<string> PrimaryKey { get; set; } = new List<string>();
    }
}
