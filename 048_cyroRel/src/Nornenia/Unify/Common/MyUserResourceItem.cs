/*
 * Declares data-contract user resource kinds, numbered explicitly 0 to 16 with no gaps. Members
 * serialize by name, so renaming one changes the wire form.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common;

[DataContract]
public enum MyUserResourceItem
{
	/// <summary>
	/// Zero, NotSet, is the value that an uninitialized field of this type holds.
	/// </summary>
	[EnumMember]
	NotSet = 0,
	[EnumMember]
	Recent = 1,
	[EnumMember]
	Favorite = 2,
	[EnumMember]
	Task = 3,
	[EnumMember]
	Subscription = 4,
	[EnumMember]
	Reminder = 5,
	[EnumMember]
	Lock = 6,
	[EnumMember]
	Share = 7,
	// members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
	[EnumMember]
	MyDoc = 8,
	[EnumMember]
	MyContribution = 9,
	[EnumMember]
	MyProcess = 10,
	[EnumMember]
	MyMailAddress = 11,
	// members cyroRel.Web.EnterpriseServices (065) names (CardItemConversion)
	[EnumMember]
	Document = 12,
	[EnumMember]
	Collection = 13,
	[EnumMember]
	Annotation = 14,
	[EnumMember]
	Version = 15,
	[EnumMember]
	SharedDocument = 16
}
