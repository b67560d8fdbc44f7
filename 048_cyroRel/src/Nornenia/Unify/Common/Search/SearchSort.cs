/*
 * Holds one sort criterion: a field name with its data type, a node type that defaults to
 * LeafNode, and a direction. An instance can be created empty or from a (name, type) tuple plus a
 * direction. Equality compares all four members, and the hash XORs them.
 */
using cyroRel.Utils;
using ProtoBuf;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Nornenia.Unify.Common.Search
{
	/// <summary>
	/// provides basic info for building sorting
	/// </summary>
	[DataContract]
    [ProtoContract]
	public class SearchSort : IEquatable<SearchSort>
	{
		public SearchSort()
		{
		}

		/// <summary>
		/// The tuple is unpacked through SetFieldAndTypeType, so both construction paths set the
		/// name and type the same way.
		/// </summary>
		public SearchSort((string, TypeEnum) fieldAndType, ListSortDirection direction)
		{
			SetFieldAndTypeType(fieldAndType);
			Direction = direction;
		}

		[DataMember]
        [ProtoMember(1)]
		public string CommonName { get; set; }

		[DataMember]
        [ProtoMember(2)]
		public TypeEnum FieldType { get; set; }

		public void SetFieldAndTypeType((string, TypeEnum) fieldAndType)
		{
			// Item1 becomes the name and Item2 the data type.
			CommonName = fieldAndType.Item1;
			FieldType = fieldAndType.Item2;
		}

		[DataMember]
		[ProtoMember(3)]
		public SearchNodeType NodeType { get; set; } = SearchNodeType.LeafNode;

		[DataMember]
		[ProtoMember(4)]
		public ListSortDirection Direction { get; set; }

		public override string ToString()
		{
			return $"{nameof(SearchSort)}: {nameof(CommonName)}='{CommonName.ToStringEx()}',{nameof(FieldType)}='{FieldType}',{nameof(NodeType)}='{NodeType}', {nameof(Direction)}='{Direction}'";
		}

		public bool Equals(SearchSort? other)
		{
			if (other is null) { return false; }
			// CommonName is compared with ==, which is ordinal and case-sensitive.
			return CommonName == other.CommonName
				&& FieldType == other.FieldType
				&& NodeType == other.NodeType
				&& Direction == other.Direction;
		}

		public override bool Equals([AllowNull] object other) => Equals(other as SearchSort);
		/// <summary>
		/// Two nulls are equal and one null is not. The same instance returns true before any
		/// member is compared.
		/// </summary>
		public static bool operator ==(SearchSort? emp1, SearchSort? emp2)
		{
			if (emp1 is null && emp2 is null) { return true; }
			if (emp1 is null) { return false; }
			if (emp2 is null) { return false; }
			if (ReferenceEquals(emp1, emp2)) { return true; }
			return emp1.Equals(emp2);
		}

		public static bool operator !=(SearchSort? emp1, SearchSort? emp2)
		{
			if (emp1 is null && emp2 is null) { return false; }
			if (emp1 is null) { return true; }
			if (emp2 is null) { return true; }
			if (ReferenceEquals(emp1, emp2)) { return false; }
			return !emp1.Equals(emp2);
		}

		public override int GetHashCode()
		{
			int hash =
				cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(CommonName)
				^ FieldType.GetHashCode()
				^ NodeType.GetHashCode()
				^ Direction.GetHashCode();
			return hash;
		}
	}



}
