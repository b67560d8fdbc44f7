// Added for the build: the document-list paging model (DocListPageRequest, DocListFilter, DocListSort,
// DocListSchema) that the callers use and no part declares.
using System.Collections.Generic;
using System.ComponentModel;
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

        [ProtoMember(4), IgnoreDataMember]
        public AnyType GrpcValue { get => Value.ToAnyType(); set => Value = value.FromAnyType(null); }

        public override string ToString() => $"DocListFilter: {PropertyName} {(Not ? "NOT " : "")}{Operator} '{Value}'";

        /// <summary>Value equality: PagedQueryRequest.IsCompatibleWithCursor compares a decoded cursor's filters with the request's by SequenceEqual.</summary>
        public override bool Equals(object obj) => obj is DocListFilter o && PropertyName == o.PropertyName && Operator == o.Operator && Not == o.Not && Equals(Value, o.Value);
        public override int GetHashCode() => System.HashCode.Combine(PropertyName, Operator, Not, Value);
    }

    [ProtoContract, DataContract]
    public class DocListSort
    {
        [DataMember, ProtoMember(1)] public string PropertyName { get; set; }
        [DataMember, ProtoMember(2)] public ListSortDirection Direction { get; set; }

        public override string ToString() => $"DocListSort: {PropertyName} {Direction}";

        /// <summary>Value equality (see DocListFilter.Equals).</summary>
        public override bool Equals(object obj) => obj is DocListSort o && PropertyName == o.PropertyName && Direction == o.Direction;
        public override int GetHashCode() => System.HashCode.Combine(PropertyName, Direction);
    }

    [ProtoContract, DataContract]
    public class DocListPageRequest
    {
        [DataMember, ProtoMember(1)] public string Uri { get; set; }
        [DataMember, ProtoMember(2)] public int RequestedIndex { get; set; }
        [DataMember, ProtoMember(3)] public int PageSize { get; set; }
        [DataMember, ProtoMember(4)] public List<DocListFilter> Filter { get; set; } = new List<DocListFilter>();
        [DataMember, ProtoMember(5)] public List<DocListSort> Sort { get; set; } = new List<DocListSort>();
        [DataMember, ProtoMember(6)] public List<string> DesiredProperties { get; set; }
        /// <summary>False asks for all rows at once.</summary>
        [DataMember, ProtoMember(7)] public bool Paging { get; set; } = true;

        public override string ToString() => $"DocListPageRequest: Uri='{Uri}', RequestedIndex='{RequestedIndex}', PageSize='{PageSize}', Paging='{Paging}'";
    }

    [ProtoContract, DataContract]
    public class DocListSchema
    {
        [DataMember, ProtoMember(1)] public int FormatId { get; set; }
        [DataMember, ProtoMember(2)] public List<string> PropertyNames { get; set; } = new List<string>();
        [DataMember, ProtoMember(3)] public List<DocListPropertyType> PropertyTypes { get; set; } = new List<DocListPropertyType>();
        [DataMember, ProtoMember(4)] public List<string> PrimaryKey { get; set; } = new List<string>();
    }
}
