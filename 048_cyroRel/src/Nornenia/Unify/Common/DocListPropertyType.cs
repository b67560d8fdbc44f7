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
	// members cyroRel.Forms (003) names and no part declared (DocList)
	String = 12,
	Integer = 13,
	Boolean = 14,
	Long = 15,
	Short = 16,
	Double = 17,
	Decimal = 18,
	Float = 19,
	DateTime = 20,
	DateTimeOffset = 21,
	Byte = 22,
	Object = 23,
	// members cyroRel.Web.EnterpriseServices (065) names and no part declared (FieldViewSettingsExtensions.ToDocListPropertyType: column kinds; its TEXT is String)
	COMBO = 24,
	FILESIZE = 25,
	ENUM = 26,
	HYPERLINK_TEXT = 27,
	NONE = 29,
}
