/*
 * Holds a paging continuation: an Id plus the last key values reached. DataContract serializes
 * LastKeys directly, while protobuf goes through GrpcLastKeys, which converts to and from
 * ListValue<AnyType> on each access. StartNew creates a start marker, and IsNullOrEmpty treats a
 * null object or an empty Id as having no continuation.
 */
using cyroRel.Common;
using cyroRel.Common.GRPC;
using cyroRel.Utils;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search;

[DataContract]
[ProtoContract]
public class SearchQueryContinue : IEquatable<SearchQueryContinue>, ICloneable
{

	/// <summary>
	/// This is the Id that StartNew sets. IsNullOrEmpty counts it as non-empty.
	/// </summary>
	public const string StartId = "*";


	/// <summary>
	/// can be null as start
	/// </summary>
	[DataMember]
	[ProtoMember(1)]
	public string? Id { get; set; }


	[DataMember]
	public List<object?>? LastKeys { get; set; } = null;

	
	[ProtoMember(2)]
	public cyroRel.Common.GRPC.ListValue<cyroRel.Common.AnyType>? GrpcLastKeys
	{
		get
		{
			// A null LastKeys converts to null in both directions.
			return LastKeys?.ToListValue(a => a.ToAnyType());
		}
		set
		{
			LastKeys = value?.FromListValue(a => a.FromAnyType());
		}
	}

	public static SearchQueryContinue StartNew() => new()
	{
		Id = StartId
	};

	public static bool IsNullOrEmpty(SearchQueryContinue? searchQueryContinue)
	{
		if (searchQueryContinue is null) { return true; }

		return string.IsNullOrEmpty(searchQueryContinue.Id);
	}

	public bool Equals(SearchQueryContinue? other)
	{
		// The class defines no == operator, so this is a reference check.
		if (this ==  other) { return true; }
		if (other is null) { return false; }

		if (!string.Equals(Id, other.Id)) { return false; }
		// A null key list and an empty one compare as equal.
		return (LastKeys ?? new List<object?>()).ArrayEquals(other.LastKeys ?? new List<object?>());
	}
	public override bool Equals(object? obj) => Equals(obj as SearchQueryContinue);


	public override int GetHashCode()
	{
		// The XOR is order-blind, so keys [a, b] and [b, a] hash alike. Null and empty key lists
		// both leave only the Id hash, which matches Equals.
		int hash = Id?.GetHashCode() ?? 0;
		if(LastKeys is not null) { 
			foreach(var key in LastKeys)
			{
				hash ^= (key?.GetHashCode() ?? 0);
			}
		}
		return hash;		
	}



	public override string ToString()
	{
		return $"{nameof(SearchQueryContinue)}: Id:{Id}, Keys: {LastKeys.ToStringJoin(", ")}";
	}

	public SearchQueryContinue Clone()
	{
		return new()
		{
			Id = Id,
			LastKeys = LastKeys.CloneList(s =>
			{
				// Keys that implement ICloneable are cloned; all other keys are shared with the
				// original.
				if (s is ICloneable t)
				{
					return t.Clone();
				}
				return s;
			}),
		};
	}

	object ICloneable.Clone() => Clone();
}
