/*
 * Describes one condition of a security rule: a name, rule type, occurrence, search operator, NOT
 * flag and a loosely typed Values payload. Values is carried as-is in the data contract, and as an
 * AnyType in protobuf field 6 through the GrpcValues bridge. Equality and hashing compare array
 * payloads by content.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using cyroRel.Common;
using Nornenia.Forms.Search;
using ProtoBuf;
using workplace.AccessControlCommon;

namespace Nornenia.Security
{
    [Serializable]
    [DataContract(Name = "SecurityRuleParam", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    public class SecurityRuleParam
    {
        [DataMember]
        [ProtoMember(1)]
        public string Name { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public SecurityRuleType RuleParamType { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public SearchFieldOccurance Occurance { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public SearchOperator SearchOp { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public bool UseNotOperator { get; set; }

        [DataMember]
        public object Values { get; set; }

        /// <summary>
        /// The getter converts the current Values on every read, and the setter replaces Values, so
        /// the two never hold separate state. XmlIgnore keeps this duplicate out of XML output.
        /// </summary>
        [XmlIgnore]
        [ProtoMember(6)]
        public AnyType GrpcValues
        {
            get => Values.ToAnyType();
            set => Values = value.FromAnyType();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SecurityRuleParam);
        }

        public bool Equals(SecurityRuleParam obj)
        {
            if (obj == null)
                return false;

            return this.Name == obj.Name
                && this.RuleParamType == obj.RuleParamType
                && this.Occurance == obj.Occurance
                && (this.SearchOp == null && obj.SearchOp == null || this.SearchOp != null && this.SearchOp.Equals(obj.SearchOp))
                && this.UseNotOperator == obj.UseNotOperator
                && ObjectEquals(this.Values, obj.Values);
        }

        public override int GetHashCode()
        {
            // Because ?? binds loosest, a non-null Name alone seeds the hash. Otherwise the XOR of
            // type, occurrence and SearchOp is used; if SearchOp is null, that term is null and
            // only UseNotOperator's hash remains.
            var hash = Name?.GetHashCode() ?? RuleParamType.GetHashCode() ^ Occurance.GetHashCode() ^ SearchOp?.GetHashCode() ?? UseNotOperator.GetHashCode();
            if (Values != null && Values != System.DBNull.Value)
            {
                // Arrays are hashed by content to match ObjectEquals, so two distinct int[] {1, 2}
                // payloads give the same hash.
                hash ^= Values is Array ? StructuralComparisons.StructuralEqualityComparer.GetHashCode(Values) : Values.GetHashCode();
            }
            return hash;
        }

        static private bool ObjectEquals(object a, object b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;
            if (a == b) return true;

            Type type1 = a.GetType();
            Type type2 = b.GetType();
            // Runtime types must match exactly, so a boxed int 1 and a boxed long 1 are unequal.
            if (type1 != type2)
                return false;
            if (type1.IsArray)
            {
                return StructuralComparisons.StructuralEqualityComparer.Equals(a, b);
            }
            IConvertible conv1 = a as IConvertible, conv2 = b as IConvertible;
            if (conv1 != null && conv2 != null)
                return conv1.Equals(conv2.ToType(a.GetType(), null));

            // Payloads that are neither arrays nor IConvertible fall back to the second value's
            // own Equals.
            return b.Equals(a);
        }

    }
}
