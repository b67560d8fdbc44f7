/*
 * Defines a contract for turning a raw object into a string, DateTime, nullable DateTime, int,
 * long or struct enum, where each method takes a leading string argument.
 */
using System;

namespace Nornenia.Unify.Common;

public interface IParseUtil
{
	string CastAsString(string v, object value);

	DateTime ParseAsDateTime(string field, object value);

	DateTime? ParseAsNullableDateTime(string field, object value);

	int ParseAsInt(string field, object value);

	long ParseAsLong(string field, object value);

	TEnum ParseAsEnum<TEnum>(string field, object value) where TEnum : struct;
}
