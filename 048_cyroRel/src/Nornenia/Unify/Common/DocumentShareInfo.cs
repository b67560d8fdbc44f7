/*
 * The permissions of a shared document, kept in four dictionaries keyed by UnifyUser, UnifyGroup,
 * API user details and API group details, each mapping to DocumentAllowedActions. All four start
 * as empty dictionaries. EqualsTo compares the shared base data first and then each dictionary in
 * turn.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class DocumentShareInfo : HierarchyItemShareInfo
    {
        [DataMember, ProtoMember(1)] public Dictionary<UnifyUser, DocumentAllowedActions> UserPermissions { get; set; } = new Dictionary<UnifyUser, DocumentAllowedActions>();
        [DataMember, ProtoMember(2)] public Dictionary<UnifyGroup, DocumentAllowedActions> GroupPermissions { get; set; } = new Dictionary<UnifyGroup, DocumentAllowedActions>();
        [DataMember, ProtoMember(3)] public Dictionary<Nornenia.API.UserDetails, DocumentAllowedActions> UserDetailsPermissions { get; set; } = new Dictionary<Nornenia.API.UserDetails, DocumentAllowedActions>();
        [DataMember, ProtoMember(4)] public Dictionary<Nornenia.API.GroupDetails, DocumentAllowedActions> GroupDetailsPermissions { get; set; } = new Dictionary<Nornenia.API.GroupDetails, DocumentAllowedActions>();

        /// <summary>
        /// The &amp;&amp; chain stops at the first part that differs, so the dictionaries are only
        /// compared when BaseEquals has already returned true.
        /// </summary>
        public bool EqualsTo(DocumentShareInfo other) =>
            BaseEquals(other)
            && DictEquals(UserPermissions, other.UserPermissions) && DictEquals(GroupPermissions, other.GroupPermissions)
            && DictEquals(UserDetailsPermissions, other.UserDetailsPermissions) && DictEquals(GroupDetailsPermissions, other.GroupDetailsPermissions);
    }
}
