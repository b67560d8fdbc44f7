using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.CommonItemURI
{
	/// <summary>
	/// A name/value pair for the ItemURI source of cyroRel.Common that this net48 assembly compiles in;
	/// cyroRel.Common's own NameValue carries a gRPC AnyType member that needs cyroRel.Common.
	/// </summary>
	[Serializable()]
	[ProtoContract, ProtoInclude(100, typeof(NameValueEx))]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
	[KnownType(typeof(DBNull)), KnownType(typeof(NameValueEx))]
	public class NameValue
	{
		[DataMember, ProtoMember(1)]
		public string Name { get; set; }

		[DataMember]
		public object Value { get; set; }

		public NameValue()
		{
		}

		public NameValue(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public NameValue Clone() => new NameValue(Name, Value);

		public override string ToString()
		{
			return string.Format("{0}={1}", Name, Value);
		}
	}
}
