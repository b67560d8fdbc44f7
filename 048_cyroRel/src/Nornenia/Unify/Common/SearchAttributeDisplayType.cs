using System.Runtime.Serialization;

namespace Nornenia.Unify.Common;

/// <summary>
/// NotSet is zero and the default.
/// </summary>
[DataContract]
public enum SearchAttributeDisplayType
{
	[EnumMember]
	NotSet = 0,
	[EnumMember]
	Display = 1,
	[EnumMember]
	Hidden = 2,
	[EnumMember]
	Invalid = 3
}
