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
	ObjectValue
}
