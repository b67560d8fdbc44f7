/*
 * Serializable pair of a recommended name and the URI of an item already found, numbered 1 and 2
 * for protobuf.
 */
using cyroRel.Utils;
using ProtoBuf;
using System.Runtime.Serialization;

namespace cyroRel.Common
{
	[DataContract]
	[ProtoBuf.ProtoContract]
	public class NameUnique
	{
		public NameUnique()
		{
		}

		[DataMember]
		[ProtoMember(1)]
		public string RecommendedName { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public string FoundItemUri { get; set; }

		public override string ToString()
		{
			return this.FormatToString(RecommendedName, FoundItemUri);
		}
	}
}
