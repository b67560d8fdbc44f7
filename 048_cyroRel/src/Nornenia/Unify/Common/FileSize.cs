/*
 * Declares a data-contract size scale that runs from NotSet at 0 and Empty at 1 up to VeryHuge at
 * 7.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common;

[DataContract]
public enum FileSize
{
	[EnumMember]
	NotSet = 0,
	[EnumMember]
	Empty = 1,
	[EnumMember]
	Tiny = 2,
	[EnumMember]
	Small = 3,
	[EnumMember]
	Medium = 4,
	[EnumMember]
	Large = 5,
	[EnumMember]
	Huge = 6,
	[EnumMember]
	VeryHuge = 7
}
