/*
 * A plain record of one stored layout, identified by tenant, hierarchy, site, format, type and
 * user, stamped with Modified and ModifiedBy, with its content in Data.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A stored grid/form layout of a format or user.</summary>
    [ProtoContract, DataContract]
    public class Layout
    {
        /// <summary>
        /// Protobuf reads members by these numbers, so renumbering one breaks data written before.
        /// </summary>
        [DataMember, ProtoMember(1)] public int TenantId { get; set; }
        [DataMember, ProtoMember(2)] public int HierarchyId { get; set; }
        [DataMember, ProtoMember(3)] public int SiteId { get; set; }
        [DataMember, ProtoMember(4)] public int FormatId { get; set; }
        [DataMember, ProtoMember(5)] public LayoutType Type { get; set; }
        [DataMember, ProtoMember(6)] public int UserId { get; set; }
        [DataMember, ProtoMember(7)] public DateTime Modified { get; set; }
        [DataMember, ProtoMember(8)] public int ModifiedBy { get; set; }
        [DataMember, ProtoMember(9)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(10)] public string Data { get; set; }
    }
}
