/*
 * One filter condition of a document-list query, serialized both as a data contract and as
 * protobuf. The loosely typed Value goes into the data contract as it is. Protobuf carries it
 * through GrpcValue instead, which converts to and from AnyType on every access.
 */
using System.Runtime.Serialization;
using cyroRel.Common;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class DocListFilter
    {
        [DataMember, ProtoMember(1)] public string PropertyName { get; set; }
        [DataMember, ProtoMember(2)] public DocListFilterOperator Operator { get; set; }
        [DataMember, ProtoMember(3)] public bool Not { get; set; }

        [DataMember]
        public object Value { get; set; }

        /// <summary>
        /// Protobuf field 4 stores nothing of its own: reading converts the current Value, and
        /// writing replaces Value with the converted result.
        /// </summary>
        [ProtoMember(4), IgnoreDataMember]
        public AnyType GrpcValue { get => Value.ToAnyType(); set => Value = value.FromAnyType(null); }

        public override string ToString() => $"DocListFilter: {PropertyName} {(Not ? "NOT " : "")}{Operator} '{Value}'";

        /// <summary>Value equality: PagedQueryRequest.IsCompatibleWithCursor compares a decoded cursor's filters with the request's by SequenceEqual.</summary>
        public override bool Equals(object obj) => obj is DocListFilter o && PropertyName == o.PropertyName && Operator == o.Operator && Not == o.Not && Equals(Value, o.Value);
        /// <summary>
        /// Combines the same four members that Equals compares, so equal filters give equal hashes.
        /// </summary>
        public override int GetHashCode() => System.HashCode.Combine(PropertyName, Operator, Not, Value);
    }
}
