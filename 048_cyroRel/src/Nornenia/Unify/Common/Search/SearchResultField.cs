/*
 * Describes one search result column: its name, caption, data type, format, width, visibility,
 * order, and whether it applies to documents, folders or both. Equality compares all eight
 * serialized members, and the hash mixes them with distinct multipliers.
 */
using cyroRel.Utils;
using ProtoBuf;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Nornenia.Unify.Common.Search
{
	/// <summary>
	/// SearchResultFormat
	/// </summary>
	[DataContract]
	[ProtoContract]
	public class SearchResultField : IEquatable<SearchResultField>
	{

		[DataMember]
		[ProtoMember(1)]
		public string CommonName { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public string Caption { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public TypeEnum DataType { get; set; }

		[DataMember]
		[ProtoMember(4)]
		public CustomFormats Format { get; set; }

		[DataMember]
		[ProtoMember(5)]
		public int ColumnWidth { get; set; }

		[DataMember]
		[ProtoMember(6)]
		public bool Visible { get; set; }

		[DataMember]
		[ProtoMember(7)]
		public int Order { get; set; }

		[DataMember]
		[ProtoMember(8)]
		public SearchResultFieldType FieldType { get; set; }

		/// <summary>
		/// FolderAndDocument makes both this and IsFieldTypeFolder true.
		/// </summary>
		public bool IsFieldTypeDocument => FieldType == SearchResultFieldType.Document || FieldType == SearchResultFieldType.FolderAndDocument;
		public bool IsFieldTypeFolder => FieldType == SearchResultFieldType.Folder || FieldType == SearchResultFieldType.FolderAndDocument;


		public override string ToString()
		{
			return $"{nameof(SearchResultFormat)}: {nameof(CommonName)}: {CommonName}, {nameof(Caption)}: {Caption}, {nameof(DataType)}: {DataType}, {nameof(Format)}: {Format}, {nameof(FieldType)}: {FieldType}";
		}

		public bool Equals([AllowNull] SearchResultField other)
		{
			if (other is null) { return false; }
			// No == operator is defined here, so this is a reference shortcut.
			if (this == other) { return true; }
			// The string members are compared ordinally and case-sensitively.
			return string.Equals(CommonName, other.CommonName)
				&& string.Equals(Caption, other.Caption)
				&& DataType == other.DataType
				&& Format == other.Format
				&& ColumnWidth == other.ColumnWidth
				&& Visible == other.Visible
				&& Order == other.Order
				&& FieldType == other.FieldType;
		}

		public override int GetHashCode()
		{
			// The distinct multipliers keep swapped values from cancelling out: ColumnWidth=1 and
			// Order=2 give 13^38=43, while the swap gives 26^19=9. A null Caption contributes 0
			// through the ?? 0.
			int hash = 1430287 ^ (CommonName?.GetHashCode() ?? 0)
				^ (3 * Caption?.GetHashCode() ?? 0)
				^ (7 * DataType.GetHashCode())
				^ (11 * Format.GetHashCode())
				^ (13 * ColumnWidth.GetHashCode())
				^ (17 * Visible.GetHashCode())
				^ (19 * Order.GetHashCode())
				^ (23 * FieldType.GetHashCode());
			return hash;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as SearchResultField);
		}
	}
}
