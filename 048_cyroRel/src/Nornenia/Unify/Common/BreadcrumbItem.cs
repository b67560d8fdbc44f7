using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class BreadcrumbItem
    {
        [DataMember, ProtoMember(1)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(2)] public string Name { get; set; }
        [DataMember, ProtoMember(3)] public bool Deleted { get; set; }
        [DataMember, ProtoMember(4)] public bool AnyParentDeleted { get; set; }
        /// <summary>The name 035's BreadcrumbBuilder reads (the breadcrumb part of the item).</summary>
        [IgnoreDataMember] public string WebDavName { get => Name; set => Name = value; }
    }
}
