/*
 * Result of a PDF retrieval holding either a continuation ID or a file handle; each constructor
 * sets only one of them and leaves the other at its default.
 */
using cyroRel.Common;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.WCF
{
	[DataContract]
	[ProtoContract]
	public class RetrieveAsPdfResult
	{
		public RetrieveAsPdfResult()
		{
		}

		public RetrieveAsPdfResult(string continueId)
		{
			ContinueId = continueId;
		}

		public RetrieveAsPdfResult(NorneniaFileHandle fileId)
		{
			FileId = fileId;
		}

		[DataMember]
		[ProtoMember(1)]
		public string ContinueId { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public NorneniaFileHandle FileId { get; set; }
	}
}
