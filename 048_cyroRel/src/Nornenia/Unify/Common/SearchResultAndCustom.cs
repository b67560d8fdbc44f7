/*
 * Holds search results in two shapes, each serializable as a data contract and as a protobuf
 * message: SearchResult carries typed result items, SearchResultCustom carries rows of name/value
 * pairs. Both add a total count, a total time and a continuation marker.
 */
using ProtoBuf;

using System.Collections.Generic;

using System.Runtime.Serialization;
using cyroRel.Common.GRPC;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf.Grpc;
using Nornenia.Unify.Common.Search;

namespace Nornenia.Unify.Common
{
	[DataContract]
	[ProtoContract]
	public class SearchResult
	{
		
		[DataMember]
		[ProtoMember(1)]
		public List<SearchResultItem> Items { get; set; } = new List<SearchResultItem>();
		
		[DataMember]
		[ProtoMember(2)]
		public int TotalCount { get; set; }
		
		[DataMember]
		[ProtoMember(3)]
		public long TotalTime { get; set; }

		/// <summary>
		/// With EmitDefaultValue false, a null continuation is left out of data-contract output.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]		
		[ProtoMember(4)]
		public SearchQueryContinue QueryContinue { get; set; }

		/// <summary>
		/// string.Format prints a null QueryContinue as an empty value between the quotes.
		/// </summary>
		public override string ToString()
		{
			var ret = string.Format("{0}: Items='{1}', TotalCount='{2}', TotalTime='{3}', Continue='{4}'",
				nameof(SearchResult), this.Items.ToStringEx(), this.TotalCount, this.TotalTime, this.QueryContinue);

			return ret;
		}
		
	}
	
	[DataContract]
	[ProtoContract]
	public class SearchResultCustom
	{	
		[DataMember]
		public List<List<NameValue>> Items { get; set; } = new List<List<NameValue>>();
		
		public SearchResultCustom(long totalCount, long totalTime, List<List<NameValue>> items)
		{
			this.TotalCount = totalCount;
			this.TotalTime = totalTime;
			this.Items = items;
		}

		public SearchResultCustom()
		{
		}
		
		/// <summary>
		/// Items has no ProtoMember, so protobuf reaches the rows only through this wrapper. The
		/// getter builds a new wrapper on each read and keeps null rows as null; the setter
		/// replaces Items.
		/// </summary>
		[ProtoMember(1)]
		public ListValue<ListValue<NameValue>> ItemsGrpc
		{
			get => Items.ToListValue(item => item == null ? null : item.ToListValue());
			set => Items = value.FromListValue(item => item.FromListValueOrDefault());
		}
		
		[DataMember]
		[ProtoMember(2)]
		public long TotalCount { get; set; }
		
		[DataMember]
		[ProtoMember(3)]
		public long TotalTime { get; set; }

		[DataMember(EmitDefaultValue = false)]		
		[ProtoMember(4)]
		public SearchQueryContinue QueryContinue { get; set; }

		public override string ToString()
		{
			var ret = string.Format("{0}: Items='{1}', TotalCount='{2}', TotalTime='{3}', Continue='{4}'",
				nameof(SearchResultCustom), this.Items.ToStringEx(), this.TotalCount, this.TotalTime, this.QueryContinue);

			return ret;
		}
	}
}
