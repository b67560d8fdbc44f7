/*
 * Maps an object's runtime type to a ValueType value; a null argument or any unlisted type yields
 * null.
 */
namespace Nornenia.Unify.Common;

public static class ValueTypeHelper
{
	public static ValueType? FromObject(object o)
	{
		if (o is DateTime)
		{
			return ValueType.DateTime;
		}else if (o is string)
		{
			return ValueType.String;
		}else if(o is RelativeDate)
		{
			return ValueType.RelativeDate;
		}else if (o is FileSize)
		{
			return ValueType.FileSize;
		}
		else if (o is ResultType)
		{
			return ValueType.ResultType;
		}
		else if (o is int || o is decimal || o is double || o is float || o is long)
		{
			// Every listed numeric type, integers included, maps to Decimal.
			return ValueType.Decimal;
		}

		return null;
	}
}
