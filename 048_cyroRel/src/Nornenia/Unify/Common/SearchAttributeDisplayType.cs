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
	Invalid = 3,
	// members cyroRel.Forms (003) names (SearchFormKeywordParser)
	[EnumMember]
	Text = 4,
	// member cyroRel.Web.EnterpriseServices (065) names (SearchParamConversionBase)
	[EnumMember]
	Original = 5,
}
