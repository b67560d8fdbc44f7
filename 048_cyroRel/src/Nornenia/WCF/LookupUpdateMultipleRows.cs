/*
 * Marks one lookup row, by sequence ID, as an insert or an update, and converts implicitly to and
 * from an (int, bool) tuple.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.WCF
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/")]
	[ProtoContract]
	public class LookupUpdateMultipleRows
	{
		[DataMember(IsRequired = false, EmitDefaultValue = false)]
		[ProtoMember(1)]
		public int SeqId { get; set; }

		[DataMember(IsRequired = false, EmitDefaultValue = false)]
		[ProtoMember(2)]
		public bool Insert { get; set; }

		public LookupUpdateMultipleRows()
		{
		}

		public LookupUpdateMultipleRows(int seqId, bool insert)
		{
			SeqId = seqId;
			Insert = insert;
		}

		public override string ToString()
		{
			// For example, (42, true) converts to a value printing "(INSERT SEQ_ID #42)"; false
			// prints UPDATE instead.
			return $"({(Insert ? "INSERT" : "UPDATE")} SEQ_ID #{SeqId})";
		}

		public static implicit operator LookupUpdateMultipleRows((int seqId, bool insert) value)
		{
			return new LookupUpdateMultipleRows(value.seqId, value.insert);
		}

		/// <summary>
		/// Converting a null reference throws NullReferenceException, since value is dereferenced.
		/// </summary>
		public static implicit operator (int seqId, bool insert)(LookupUpdateMultipleRows value)
		{
			return (value.SeqId, value.Insert);
		}
	}
}
