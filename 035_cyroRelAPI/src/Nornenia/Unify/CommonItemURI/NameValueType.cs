using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.CommonItemURI
{
    /// <summary>An attribute value together with its type name (Attribute_*Type operations).</summary>
    [DataContract, ProtoContract]
    public class NameValueType
    {
        [DataMember, ProtoMember(1)] public string Name { get; set; }
        [DataMember, ProtoMember(2)] public string Value { get; set; }
        [DataMember, ProtoMember(3)] public string Type { get; set; }
    }
}
