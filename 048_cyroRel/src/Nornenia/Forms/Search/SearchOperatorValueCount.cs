/*
 * Declares a four-member data-contract enum that serializes by member name under an explicit
 * contract name and namespace.
 */
using System.Runtime.Serialization;

namespace Nornenia.Forms.Search;

[DataContract(Name = "FormsSearchOperatorValueCount", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Forms.Search")]
public enum SearchOperatorValueCount
{
	[EnumMember]
	Multiple = 0,
	[EnumMember]
	None = 1,
	[EnumMember]
	One = 2,
	[EnumMember]
	Pair = 3
}
