/*
 * One sort key of a document-list query, a property name with a ListSortDirection. Value equality
 * lets two lists of sort keys be compared element by element.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class DocListSort
    {
        [DataMember, ProtoMember(1)] public string PropertyName { get; set; }
        [DataMember, ProtoMember(2)] public ListSortDirection Direction { get; set; }

        public override string ToString() => $"DocListSort: {PropertyName} {Direction}";

        /// <summary>Value equality (see DocListFilter.Equals).</summary>
        public override bool Equals(object obj) => obj is DocListSort o && PropertyName == o.PropertyName && Direction == o.Direction;
        /// <summary>
        /// Combines the same two members that Equals compares, which keeps hashing consistent with
        /// equality.
        /// </summary>
        public override int GetHashCode() => System.HashCode.Combine(PropertyName, Direction);
    }
}
