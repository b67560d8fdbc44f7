/*
 * Declares data-contract search attribute types numbered 0 to 7 with no gaps; members serialize by
 * name, and zero is NotSet.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common;

[DataContract]
public enum SearchAttributeType
{
	[EnumMember]
	NotSet = 0,
	[EnumMember]
	Category = 1,
	[EnumMember]
	FileSize = 2,
	[EnumMember]
	ModifiedDate = 3,
	[EnumMember]
	CreationDate = 4,
	[EnumMember]
	Type = 5,
	[EnumMember]
	Form = 6,
	// member cyroRel.Forms (003) names (SearchFormKeywordParser)
	[EnumMember]
	Text = 7,
}
