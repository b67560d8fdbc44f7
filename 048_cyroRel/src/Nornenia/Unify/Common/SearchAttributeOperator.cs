/*
 * Declares data-contract search attribute operators numbered 0 to 6, where zero is NotSet.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
	[DataContract]
	public enum SearchAttributeOperator
	{
		[EnumMember]
		NotSet = 0,
		[EnumMember]
		From = 1,
		[EnumMember]
		To = 2,
		[EnumMember]
		Equals = 3,
		[EnumMember]
		StartsWith = 4,
		[EnumMember]
		EndsWith = 5,
		[EnumMember]
		Contains = 6
	}
}
