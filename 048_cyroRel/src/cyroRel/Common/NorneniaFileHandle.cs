/*
 * Wraps raw file bytes as protobuf field 1 and as a data member under a fixed contract namespace.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace cyroRel.Common
{
	[ProtoBuf.ProtoContract]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
	public class NorneniaFileHandle
	{
		#region Properties

		[DataMember]
		[ProtoMember(1)]
		public byte[] Data { get; set; }

		#endregion
	}
}
