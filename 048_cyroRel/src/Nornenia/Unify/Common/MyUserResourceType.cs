/*
 * Declares data-contract user resource types numbered 0 to 9 with no gaps, where zero is NotSet;
 * the next free number is 10.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common;

[DataContract]
public enum MyUserResourceType
{
	[EnumMember]
	NotSet = 0,
	[EnumMember]
	Folder = 1,
	[EnumMember]
	Document = 2,
	[EnumMember]
	Search = 3,
	[EnumMember]
	Task = 4,
	// members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
	[EnumMember]
	Application = 5,
	[EnumMember]
	Authors = 6,
	[EnumMember]
	Process = 7,
	// members cyroRel.Web.EnterpriseServices (065) names (CardItemConversion)
	[EnumMember]
	File = 8,
	[EnumMember]
	TimeFrame = 9
}
