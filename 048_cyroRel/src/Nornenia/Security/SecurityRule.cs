/*
 * Holds one security rule as a data-contract and protobuf message: numeric identifiers, name,
 * description, rule type, ACL id and an ordered list of SecurityRuleParam entries. The constructor
 * and the post-deserialization hook both keep that list non-null. Equality compares every field
 * and relies on SecurityRuleParam equality for the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;
using workplace.AccessControlCommon;

namespace Nornenia.Security
{
    [Serializable]
    [DataContract(Name = "SecurityRule", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    [ProtoContract]
    public class SecurityRule
    {
        public SecurityRule()
        {
            // Starting with an empty list lets callers add parameters without a null check.
            this.SecurityRuleParams = new List<SecurityRuleParam>();
        }

        /// <summary>
        /// The data-contract serializer assigns members without running the constructor, and the
        /// list may be absent from the payload, so this hook restores the non-null list afterwards.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            if (this.SecurityRuleParams == null)
                this.SecurityRuleParams = new List<SecurityRuleParam>();
        }

        [DataMember]
        [ProtoMember(1)]
        public int RuleId { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public string Name { get; set; }
        [DataMember]
        [ProtoMember(3)]
        public string Description { get; set; }
        [DataMember]
        [ProtoMember(4)]
        public int FormatId { get; set; }
        [DataMember]
        [ProtoMember(5)]
        public int ItemId { get; set; }
        [DataMember]
        [ProtoMember(6)]
        public SecurityRuleType RuleType { get; set; }
        [DataMember]
        [ProtoMember(7)]
        public int AclId { get; set; }
        [DataMember]
        [ProtoMember(8)]
        public List<SecurityRuleParam> SecurityRuleParams { get; set; }

        public override bool Equals(object obj)
        {
            // Any argument that is not a SecurityRule becomes null through the as cast, so it
            // compares unequal.
            return Equals(obj as SecurityRule);
        }

        public bool Equals(SecurityRule obj)
        {
            if (obj == null)
                return false;

            // The list match depends on order: SequenceEqual pairs items through
            // SecurityRuleParam.Equals, so the same params in another order make the rules
            // unequal, and a null list only equals another null list.
            return this.RuleId == obj.RuleId
                && this.Name == obj.Name
                && this.Description == obj.Description
                && this.FormatId == obj.FormatId
                && this.ItemId == obj.ItemId
                && this.RuleType == obj.RuleType
                && this.AclId == obj.AclId
                && ((this.SecurityRuleParams == null && obj.SecurityRuleParams == null)
                    || (this.SecurityRuleParams != null && obj.SecurityRuleParams != null && this.SecurityRuleParams.SequenceEqual(obj.SecurityRuleParams)));
        }

        public override int GetHashCode()
        {
            // The ?? operators bind looser than ^, so once Name is non-null the hash is only
            // RuleId combined with Name, and the list contributes only its count.
            var hash = RuleId.GetHashCode() ^ Name?.GetHashCode() ?? Description?.GetHashCode() ?? 0 ^ FormatId.GetHashCode() ^ ItemId.GetHashCode() ^ RuleType.GetHashCode() ^ AclId.GetHashCode() ^ SecurityRuleParams?.Count;
            // When Name, Description and the list are all null, the whole expression is null, so
            // the hash falls back to 0.
            return hash ?? 0;
        }
    }
}
