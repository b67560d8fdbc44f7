/*
 * Describes a named, numbered result layout with a count and its ordered list of SearchResultField
 * columns.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Nornenia.Unify.Common.Search
{
	/// <summary>
	/// SearchResultFormat
	/// </summary>
	[DataContract]
    [ProtoContract]
	public class SearchResultFormat
	{

		[DataMember]
		[ProtoMember(1)]
		public int FormatId { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public string Name { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public int Count { get; set; }

		/// <summary>
		/// The list starts empty on an instance created with new, so Fields can be enumerated right
		/// away.
		/// </summary>
		[DataMember]
		[ProtoMember(4)]
		public List<SearchResultField> Fields { get; set; } = new List<SearchResultField>();


		public override string ToString()
		{
			return $"{nameof(SearchResultFormat)}: FormatId: {FormatId}, Name: {Name}, Count: {Count}, Fields: {Fields.ToStringJoin(", ")}";
		}

	}
}
