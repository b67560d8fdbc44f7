namespace Nornenia.Unify.Common;

/// <summary>
/// The numbers follow declaration order from 0, so StringValue is the default.
/// </summary>
public enum DocListPropertyType
{
	StringValue,
	IntValue,
	BooleanValue,
	LongValue,
	ShortValue,
	DoubleValue,
	DecimalValue,
	SingleValue,
	DateTimeValue,
	DateTimeOffsetValue,
	ByteValue,
	ObjectValue,
	// members cyroRel.Web.EnterpriseServices (065) names (FieldViewSettingsExtensions.ToDocListPropertyType: column kinds; its TEXT is StringValue)
	COMBO = 24,
	FILESIZE = 25,
	ENUM = 26,
	HYPERLINK_TEXT = 27,
	NONE = 29,
}
