using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class ElementShareInfo : HierarchyItemShareInfo
    {
        [DataMember, ProtoMember(1)] public Dictionary<UnifyUser, ElementAllowedActions> UserPermissions { get; set; } = new Dictionary<UnifyUser, ElementAllowedActions>();
        [DataMember, ProtoMember(2)] public Dictionary<UnifyGroup, ElementAllowedActions> GroupPermissions { get; set; } = new Dictionary<UnifyGroup, ElementAllowedActions>();
        [DataMember, ProtoMember(3)] public Dictionary<Nornenia.API.UserDetails, ElementAllowedActions> UserDetailsPermissions { get; set; } = new Dictionary<Nornenia.API.UserDetails, ElementAllowedActions>();
        [DataMember, ProtoMember(4)] public Dictionary<Nornenia.API.GroupDetails, ElementAllowedActions> GroupDetailsPermissions { get; set; } = new Dictionary<Nornenia.API.GroupDetails, ElementAllowedActions>();

        public bool EqualsTo(ElementShareInfo other) =>
            BaseEquals(other)
            && DictEquals(UserPermissions, other.UserPermissions) && DictEquals(GroupPermissions, other.GroupPermissions)
            && DictEquals(UserDetailsPermissions, other.UserDetailsPermissions) && DictEquals(GroupDetailsPermissions, other.GroupDetailsPermissions);
    }
}
