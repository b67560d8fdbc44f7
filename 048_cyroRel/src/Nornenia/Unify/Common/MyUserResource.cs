/*
 * A record of one of the user's resources, carried by protobuf (members 1 to 13) and DataContract.
 * It holds identity (Key, ID, ItemUri), kind (ResourceItem, ResourceType, SiteType), display text,
 * an optional date, image bytes, and, for search resources, the stored search and its hit count.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>An entry of the user's own resources (favorites, recents, shares, subscriptions).</summary>
    [ProtoContract, DataContract]
    public class MyUserResource
    {
        [DataMember, ProtoMember(1)] public string Key { get; set; }
        [DataMember, ProtoMember(2)] public long ID { get; set; }
        [DataMember, ProtoMember(3)] public MyUserResourceItem ResourceItem { get; set; }
        [DataMember, ProtoMember(4)] public MyUserResourceType ResourceType { get; set; }
        [DataMember, ProtoMember(5)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(6)] public string Name { get; set; }
        [DataMember, ProtoMember(7)] public string Description { get; set; }
        [DataMember, ProtoMember(8)] public string Breadcrumb { get; set; }
        [DataMember, ProtoMember(9)] public HierarchySiteType SiteType { get; set; }
        [DataMember, ProtoMember(10)] public DateTime? Date { get; set; }
        [DataMember, ProtoMember(11)] public byte[] Image { get; set; }
        /// <summary>The stored search (JSON) of a search resource.</summary>
        [DataMember, ProtoMember(12)] public string Search { get; set; }
        /// <summary>Hit count of a search resource, when known.</summary>
        [DataMember, ProtoMember(13)] public int? Count { get; set; }

        /// <summary>
        /// The text form names only the key, item, type, URI and name; the description, breadcrumb,
        /// date, image, search and count stay out of it.
        /// </summary>
        public override string ToString() => $"MyUserResource: Key='{Key.ToStringEx()}', ResourceItem='{ResourceItem}', ResourceType='{ResourceType}', ItemUri='{ItemUri.ToStringEx()}', Name='{Name.ToStringEx()}'";
    }
}
