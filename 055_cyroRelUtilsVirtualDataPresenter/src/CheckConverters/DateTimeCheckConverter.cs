using System;
using System.Diagnostics;
using System.Globalization;


namespace cyroRel.Utils.VirtualDataPresenter.CheckConverters;

[DebuggerDisplay("DateTimeCheckConverterResult(Date: {Date}, LocalTime: {LocalTime})")]
public class DateTimeCheckConverterResult
{
	public DateTime? Date { get; }
	public TimeSpan? LocalTime { get; }

	public DateTimeCheckConverterResult(DateTime? date = null, TimeSpan? localTime = null)
	{
		Date = date;
		LocalTime = localTime;
	}
}

public interface IDateTimeCheckConverter
{
	DateTimeCheckConverterResult IsDateOrTime(object value);
}

/// <summary>
/// Splits dates, offsets, time spans and parseable strings into a local date part and a time-of-day
/// part for comparison.
/// </summary>
public class DateTimeCheckConverter : IDateTimeCheckConverter
{
	/// <summary>
	/// The kind assumed for DateTime values whose Kind is Unspecified before they are brought to
	/// local time.
	/// </summary>
	public DateTimeKind KindForUnspecified { get; }

	public DateTimeCheckConverter(DateTimeKind kindForUnspecified = DateTimeKind.Local)
	{
		KindForUnspecified = kindForUnspecified;
	}

	public DateTimeCheckConverterResult IsDateOrTime(object value)
	{
		// Null and unrecognized types return null, meaning the value is neither a date nor a time.
		if (value == null)
			return null;

		if (value is DateTime dt)
		{
			var lt = dt.ToLocal(KindForUnspecified);
			return new(lt.Date, lt.TimeOfDay);
		}

		if (value is DateTimeOffset dto)
		{
			var lt = dto.ToLocalTime();
			// DateTimeOffset.Date has Kind Unspecified, so it is marked Local to match the other
			// branches.
			return new(lt.Date.SetDateTimeKind(DateTimeKind.Local), lt.TimeOfDay);
		}

		if (value is TimeSpan ts)
			return new(null, ts);

		if (value is string s)
		{
			// Strings such as "10:30" that are no date give a time-only result.
			if (TimeSpan.TryParse(s, out ts))
				return new(null, ts);

			// Offset parsing is tried next so that a string with an explicit offset keeps it;
			// plain strings parse here too and are taken as local.
			if (DateTimeOffset.TryParse(s, out dto))
			{
				var lt = dto.ToLocalTime();
				return new(lt.Date, lt.TimeOfDay);
			}

			// Parsing uses the current culture here, unlike the numeric parsing, which defaults to
			// the invariant culture.
			if (DateTime.TryParse(s, out dt))
			{
				var lt = dt.ToLocal(DateTimeKind.Local);
				return new(lt.Date, lt.TimeOfDay);
			}

		}

		return null;
	}
}

[DebuggerDisplay("DateTimeCheckConverterResult(Having: {Having}, Expected: {Expected})")]
public class NumericCheckConverterResult
{
	public IComparable Having { get; }
	public IComparable Expected { get; }

	public NumericCheckConverterResult(IComparable having, IComparable expected)
	{
		Having = having;
		Expected = expected;
	}
}

public interface INumericCheckConverter
{
	NumericCheckConverterResult ConvertComparable(object having, object expected, NumberStyles numberStyles = NumberStyles.Any, IFormatProvider? formatProvider = null);
	(bool IsNumber, IComparable Number) IsNumber(object value, NumberStyles numberStyles = NumberStyles.Any, IFormatProvider? formatProvider = null);
	(IComparable Value1, IComparable Value2) FindGreatestNumericType(IComparable value1, IComparable value2);
}

/// <summary>
/// Brings two values to comparable numeric types, widening both to the larger of their two types.
/// </summary>
public class NumericCheckConverter : INumericCheckConverter
{
	private readonly INumericCheckConverter _me;

	/// <summary>
	/// Widening order; the later index wins. For example, an int and a double both become double,
	/// and a long and a decimal both become decimal.
	/// </summary>
	internal static readonly Type[] order = new[]
	{
		typeof(sbyte), typeof(byte),                       // Small integers
		typeof(short), typeof(ushort),                   // 16-bit integers
		typeof(int), typeof(uint),                       // 32-bit integers
		typeof(long), typeof(ulong),                     // 64-bit integers
		typeof(float), typeof(double), typeof(decimal)   // floating point types
	};

	public NumericCheckConverter() : this(null)
	{
	}

	internal NumericCheckConverter(INumericCheckConverter meForTest)
	{
		// A test double can replace the calls to itself; otherwise the instance calls its own
		// methods.
		_me = meForTest ?? this;
	}

	public NumericCheckConverterResult ConvertComparable(object having, object expected, NumberStyles numberStyles = NumberStyles.Any, IFormatProvider? formatProvider = null)
	{
		// Two strings stay strings, so they compare as text and are not parsed as numbers.
		if (having is string s1 && expected is string s2)
			return new(s1, s2);

		// Null on either side, or a value that is not a number, returns null.
		if (having != null && expected != null)
		{
			var (ihn, having2) = _me.IsNumber(having, numberStyles, formatProvider);
			var (iex, expected2) = _me.IsNumber(expected, numberStyles, formatProvider);

			if (ihn && iex)
			{
				// Determine the most important type of 'v1' and 'v2'
				var (v1, v2) = _me.FindGreatestNumericType(having2, expected2);
				return new(v1, v2);
			}
		}

		return null;
	}

	public (bool IsNumber, IComparable Number) IsNumber(object value, NumberStyles numberStyles = NumberStyles.Any, IFormatProvider? formatProvider = null)
	{
		// Values that are already numbers are returned unchanged; a boxed char, bool or enum is
		// not treated as a number.
		if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal)
			return (true, (IComparable)value);

		if (formatProvider == null)
			formatProvider = CultureInfo.InvariantCulture;

		if (value is string s)
		{
			// Integer types are tried before decimal and double, so "5" becomes a long, values
			// above long.MaxValue become ulong, and "5.5" becomes decimal. Double is used only
			// when decimal overflows.
			if (long.TryParse(s, numberStyles, formatProvider, out var tlong))
				return (true, tlong);
			else if (ulong.TryParse(s, numberStyles, formatProvider, out var tulong))
				return (true, tulong);
			else if (decimal.TryParse(s, numberStyles, formatProvider, out var tdec))
				return (true, tdec);
			else if (double.TryParse(s, numberStyles, formatProvider, out var tdbl))
				return (true, tdbl);
		}

		// Zero is a placeholder; callers must check the IsNumber flag.
		return (false, 0);

	}

	public (IComparable Value1, IComparable Value2) FindGreatestNumericType(IComparable value1, IComparable value2)
	{
		// Determine the index of the two types in the list of valid types
		int index1 = Array.IndexOf(order, value1.GetType());
		int index2 = Array.IndexOf(order, value2.GetType());

		// If one of the types is not found in the list of valid types, return the two values as they are
		if (index1 == -1 || index2 == -1)
			return (value1, value2);

		// Determine the index of the greatest type
		int greatestTypeIndex = Math.Max(index1, index2);

		// A negative value cannot be held by an unsigned type, so the next wider type is used
		var greatestType = order[greatestTypeIndex];
		if ((greatestType == typeof(byte) || greatestType == typeof(ushort) || greatestType == typeof(uint) || greatestType == typeof(ulong))
			&& (Convert.ToDecimal(value1, CultureInfo.InvariantCulture) < 0 || Convert.ToDecimal(value2, CultureInfo.InvariantCulture) < 0))
			greatestTypeIndex = greatestType == typeof(ulong) ? Array.IndexOf(order, typeof(decimal)) : greatestTypeIndex + 1;

		// Convert the values to the greatest type
		return (
			(IComparable)Convert.ChangeType(value1 ?? 0, order[greatestTypeIndex], CultureInfo.InvariantCulture),
			(IComparable)Convert.ChangeType(value2 ?? 0, order[greatestTypeIndex], CultureInfo.InvariantCulture)
		);
	}
}
