/*
 * Holds the share settings of an item. Its two derived kinds are registered for protobuf under
 * tags 100 and 200 and for DataContract as known types, so a base reference keeps its concrete
 * type when serialized. It also gives the derived classes equality helpers.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>Share settings of an item; SharedForever marks a share without end.</summary>
    [ProtoContract, DataContract]
    [ProtoInclude(100, typeof(ElementShareInfo)), ProtoInclude(200, typeof(DocumentShareInfo))]
    [KnownType(typeof(ElementShareInfo)), KnownType(typeof(DocumentShareInfo))]
    public class HierarchyItemShareInfo
    {
        /// <summary>
        /// Midnight of 31 December 9999, the default of SharedUntil, so a share never given an end
        /// compares equal to this value.
        /// </summary>
        public static readonly DateTime SharedForever = new DateTime(9999, 12, 31);

        [DataMember, ProtoMember(1)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(2)] public string SharedName { get; set; }
        [DataMember, ProtoMember(3)] public DateTime SharedUntil { get; set; } = SharedForever;
        [DataMember, ProtoMember(4)] public string Breadcrumb { get; set; }
        // set by cyroRel.Web.EnterpriseServices (065) ShareExtensions.ToDocumentShareInfo/ToElementShareInfo (creation time, creating user)
        [DataMember, ProtoMember(5)] public DateTime CreatedOn { get; set; }
        [DataMember, ProtoMember(6)] public int CreatorId { get; set; }

        /// <summary>
        /// Only ItemUri, SharedName and SharedUntil are compared; Breadcrumb, CreatedOn and
        /// CreatorId play no part.
        /// </summary>
        protected bool BaseEquals(HierarchyItemShareInfo other) =>
            other != null && ItemUri == other.ItemUri && SharedName == other.SharedName && SharedUntil == other.SharedUntil;

        internal static bool DictEquals<TK, TV>(Dictionary<TK, TV> a, Dictionary<TK, TV> b)
        {
            // A null dictionary counts as empty, so null equals an empty dictionary; values are
            // compared with the default comparer.
            a ??= new Dictionary<TK, TV>(); b ??= new Dictionary<TK, TV>();
            return a.Count == b.Count && a.All(kv => b.TryGetValue(kv.Key, out var v) && EqualityComparer<TV>.Default.Equals(kv.Value, v));
        }
    }
}
