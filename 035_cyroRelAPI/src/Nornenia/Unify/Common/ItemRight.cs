/*
 * Serializable by data contract and protobuf. The ProtoMember tags 1 to 4 fix the wire layout, so
 * renumbering them breaks exchange with existing peers. Rights is kept as a raw int.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A right of one principal on an item (SecurityGetRights / SecuritySetRights).</summary>
    [DataContract, ProtoContract]
    public class ItemRight
    {
        [DataMember, ProtoMember(1)] public string PrincipalName { get; set; }
        [DataMember, ProtoMember(2)] public int PrincipalId { get; set; }
        [DataMember, ProtoMember(3)] public bool IsGroup { get; set; }
        [DataMember, ProtoMember(4)] public int Rights { get; set; }
    }
}
