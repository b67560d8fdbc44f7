/*
 * Holds one suggestion's text, float score and count, serializable through both DataContract and
 * protobuf with matching member order.
 */
using System.Runtime.Serialization;

using ProtoBuf;
using System.Xml.Serialization;

namespace Nornenia.Unify.Common
{
	[DataContract]
	[ProtoContract]
	public class SearchSuggestion
	{
		[DataMember]
		[ProtoMember(1)]
		public string Text;
		[DataMember]
		[ProtoMember(2)]
		public float Score;
		[DataMember]
		[ProtoMember(3)]
		public int Count;


		public override string ToString()
		{
			var ret = string.Format("SearchSuggestion: Text='{0}', Score='{1}', Count='{2}'",
                Text.ToStringEx(), Score, Count);

			return ret;
		}
	}
}
