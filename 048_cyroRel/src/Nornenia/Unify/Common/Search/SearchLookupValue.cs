/*
 * Holds a search lookup id with its value and optional key and value column names, serializable by
 * DataContract and protobuf. For protobuf, the untyped Values object travels through GrpcValue as
 * AnyType.
 */
namespace Nornenia.Unify.Common.Search;

using cyroRel.Common;
using ProtoBuf;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;

/// <summary>
/// Lookup value for a search, optionally with the names of the key and value columns.
/// When GrpcValue is used, KeyName and ValueName can be null.
/// </summary>
[DataContract]
[DebuggerDisplay("LookupId={LookupId}, Values={Values}, SearchColumnKey={KeyName}, SearchColumnValue={ValueName}")]
[ProtoContract]
public class SearchLookupValue : IEquatable<SearchLookupValue>
{
    [DataMember]
    [ProtoMember(1)]
    public int LookupId { get; set; }

    /// <summary>
    /// This is not a protobuf member, so protobuf carries it only through GrpcValue, member 2.
    /// </summary>
    [DataMember]
    public object? Values { get; set; }

    [ProtoMember(2)]
    [XmlIgnore]
    public AnyType GrpcValue
    {
        // This converts on each read, so it always reflects the current Values, and setting it
        // replaces Values.
        get => Values.ToAnyType();
        set => Values = value.FromAnyType(null);
    }

    [DataMember]
    [ProtoMember(3)]
    public string? KeyName { get; set; }

    [DataMember]
    [ProtoMember(4)]
    public string? ValueName { get; set; }

    public bool Equals(SearchLookupValue? other)
    {
        if (other == null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // Values uses object.Equals, so boxed numbers compare by value but arrays compare by
        // reference.
        return LookupId == other.LookupId && Equals(Values, other.Values)
            && string.Equals(KeyName, other.KeyName) && string.Equals(ValueName, other.ValueName);
    }

    public override bool Equals(object? obj)
    {
        if (obj == null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        return obj is SearchLookupValue a && Equals(a);
    }

    /// <summary>
    /// This uses the same four fields as Equals, so equal instances hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(LookupId, Values, KeyName, ValueName);

    public override string ToString()
    {
        // This returns an empty string when Values is null and leaves out the id and column names.
        return Values?.ToString() ?? string.Empty;
    }
}
