/*
 * Decides whether one item value meets one filter condition, answering true, false, or null when
 * the value can't be judged. The public FilterMatches picks the operator's main test and, for the
 * OrEqual operators, a deferred equality test. Eval then turns a missing answer into a logged
 * error and null. Equality first tries to bring both values to one type through
 * Convert.ChangeType. Ordering tries strings, then numbers via the numeric converter, then dates
 * and times via the date/time converter, then plain IComparable. The text operators turn both
 * sides into strings first.
 */
using System.Collections;
using System.Globalization;
using cyroRel.Utils.VirtualDataPresenter.CheckConverters;
using Microsoft.Extensions.Logging;
using static cyroRel.Utils.FluentLoggerExtensions;

// ReSharper disable TooWideLocalVariableScope

namespace cyroRel.Utils.VirtualDataPresenter;

public class ItemFilterProcessorCore : IItemFilterProcessorCore, IItemFilterProcessorCoreInternal
{
    internal ILogger? Log { get; }
    internal IDateTimeCheckConverter DateTimeCheckConverter { get; }
    internal INumericCheckConverter NumericCheckConverter { get; }

    /// <summary>
    /// Internal steps are called through MeI rather than directly, so the internal constructor can
    /// route each step through a substitute implementation. With the public constructor, both Me
    /// and MeI point back to this instance.
    /// </summary>
    internal IItemFilterProcessorCore Me { get; }
    internal IItemFilterProcessorCoreInternal MeI { get; }

    public ItemFilterProcessorCore(
        ILogger? log,
        IDateTimeCheckConverter dateTimeConverter,
        INumericCheckConverter comparableConverter) :
        this(log, dateTimeConverter, comparableConverter, null, null) {
    }

    internal ItemFilterProcessorCore(
        ILogger? log,
        IDateTimeCheckConverter dateTimeConverter,
        INumericCheckConverter comparableConverter,
        IItemFilterProcessorCore? meForTest = null,
        IItemFilterProcessorCoreInternal? meInternalForTest = null) {
        Log = log;
        DateTimeCheckConverter = dateTimeConverter ?? throw new ArgumentNullException(nameof(dateTimeConverter));
        NumericCheckConverter = comparableConverter ?? throw new ArgumentNullException(nameof(comparableConverter));
        Me = meForTest ?? this;
        MeI = meInternalForTest ?? this;
    }

    /// <summary>Is item fulfilling the required filter element</summary>
    /// <returns>null if value can't be compared -> if value can't be filtered</returns>
    public bool? FilterMatches(
        object? value,
        VirtualPresenterFilter? filter) {
        // A missing filter can't be judged, so the result is null. The Not flag inverts only a
        // definite answer: true with Not gives false, while null stays null so the caller can
        // apply its own policy for values that can't be judged.
        if (filter is null) return null;
        var res = MeI.FilterMatches(value, filter.Value, filter.Operator);
        return res.HasValue ? res.Value ^ filter.Not : null;
    }

    bool? IItemFilterProcessorCoreInternal.FilterMatches(
        object? having,
        object? filterValue,
        VirtualPresenterFilterOperator filterOperator) {
        // Each branch runs its main test before Eval sees it. Only the equality half of
        // GreaterOrEqual and LessOrEqual is wrapped in a lambda, so Equal runs only when Greater
        // or Less has answered false.
        switch (filterOperator) {
            case VirtualPresenterFilterOperator.Equal:
                return MeI.Eval(having, filterOperator, filterValue, MeI.Equal(having, filterValue), null);
            case VirtualPresenterFilterOperator.Greater:
                return MeI.Eval(having, filterOperator, filterValue, MeI.Greater(having, filterValue), null);
            case VirtualPresenterFilterOperator.GreaterOrEqual:
                return MeI.Eval(having, filterOperator, filterValue, MeI.Greater(having, filterValue), () => MeI.Equal(having, filterValue));
            case VirtualPresenterFilterOperator.Less:
                return MeI.Eval(having, filterOperator, filterValue, MeI.Less(having, filterValue), null);
            case VirtualPresenterFilterOperator.LessOrEqual:
                return MeI.Eval(having, filterOperator, filterValue, MeI.Less(having, filterValue), () => MeI.Equal(having, filterValue));
            case VirtualPresenterFilterOperator.Like:
                return MeI.Eval(having, filterOperator, filterValue, MeI.Like(having, filterValue), null);
            case VirtualPresenterFilterOperator.Contains:
                return MeI.Eval(having, filterOperator, filterValue, MeI.Contains(having, filterValue), null);
            case VirtualPresenterFilterOperator.StartsWith:
                return MeI.Eval(having, filterOperator, filterValue, MeI.StartsWith(having, filterValue), null);
            case VirtualPresenterFilterOperator.EndsWith:
                return MeI.Eval(having, filterOperator, filterValue, MeI.EndsWith(having, filterValue), null);
            case VirtualPresenterFilterOperator.In:
                return MeI.Eval(having, filterOperator, filterValue, MeI.In(having, filterValue), null);
            case VirtualPresenterFilterOperator.Between:
                return MeI.Eval(having, filterOperator, filterValue, MeI.Between(having, filterValue), null);
            // An operator not handled here is logged as an error but lets every item through.
            default:
                LogNotImplemented(having, filterOperator, filterValue);
                return true;
        }
    }

    /// <summary>
    /// Returns value1 when it is definite and is either true or has no fallback. A definite false
    /// with a fallback consults the fallback: GreaterOrEqual on 5 and 5 gets false from Greater,
    /// then true from Equal. When no definite answer comes, the values are logged as not supported
    /// for this operator and null is returned.
    /// </summary>
    bool? IItemFilterProcessorCoreInternal.Eval(object? having, VirtualPresenterFilterOperator filterOperator, object? filterValue, bool? value1, Func<bool?>? evalValue2) {
        if (value1.HasValue) {
            if (value1.Value || evalValue2 is null) return value1;
            var value2 = evalValue2?.Invoke();
            if (value2.HasValue) return value2;
        }

        LogNotImplemented(having, filterOperator, filterValue);
        
        return null;
    }
    bool? IItemFilterProcessorCoreInternal.Equal(object? having, object? expected) {
        // Equality on converted values comes first. Only when no common type can be reached does
        // it fall back to the ordering comparison, where a result of 0 counts as equal. Null means
        // neither route gave an answer.
        var (having1, expected1, hasValue) = MeI.ConvertCompatible(having, expected);
        if (hasValue) return object.Equals(having1, expected1);
        
        var caompare = MeI.Compare(having, expected);
        if (caompare is { } compareResult) return compareResult == 0;
        
        return null;
    }

    (object? having, object? expected, bool success) IItemFilterProcessorCoreInternal.ConvertCompatible(object? having, object? expected) {
        // A null side needs no conversion. Two nulls then compare equal in Equal, while null
        // against a value compares unequal.
        if (expected is null || having is null) return (having, expected, true);
        if (having.GetType() == expected.GetType()) return (having, expected, true);

        try {
            // The filter value is converted to the item's type first; the item is converted to the
            // filter value's type only if that throws. Example: item int 2 and expected double
            // 2.5. ChangeType gives 2, which converts back to 2.0 and differs from 2.5, so the
            // guard throws. The second attempt turns the item into 2.0, and Equal compares 2.0
            // with 2.5 as unequal.
            var convExpected = Convert.ChangeType(expected, having.GetType());
            // A fractional value would be rounded to an integer item type and match unequal items.
            if (expected is float or double or decimal && having is sbyte or byte or short or ushort or int or uint or long or ulong
                && !object.Equals(Convert.ChangeType(convExpected, expected.GetType()), expected))
                throw new InvalidCastException("Expected value can't be represented exactly in the item's type.");
            Log
                .WithDebug("Converted expected: {value} {expected} into {havingType}")
                .Args(expected, expected.GetType(), having.GetType())
                .Log();
            return (having, convExpected, true);
        } catch (Exception e1) {
            Log
                .WithWarning("Failed to convert expected: {value} {expected} into {havingType}")
                .Args(expected, expected.GetType(), having.GetType())
                .Exception(e1)
                .Log();
        }

        try {
            var convHaving = Convert.ChangeType(having, expected.GetType());
            Log
                .WithDebug("Converted having: {value} {having} into {expectedType}")
                .Args(convHaving, having.GetType(), expected.GetType())
                .Log();
            return (convHaving, expected, true);
        } catch (Exception e2) {
            Log
                .WithWarning("Failed to convert having: {value} {having} into {expectedType}")
                .Args(having, having.GetType(), expected.GetType())
                .Exception(e2)
                .Log();
        }

        // Both conversions threw. The false flag makes Equal fall back to Compare.
        return (having, expected, false);
    }

    bool? IItemFilterProcessorCoreInternal.Greater(object? having, object? expected) {
        // Null orders below every value: null is never greater, and any value is greater than
        // null. A pair that can't be compared gives false rather than null, so Greater always
        // returns a definite answer and Eval never logs for it.
        if (having == null && expected == null) return false;
        if (having == null) return false;
        if (expected == null) return true;

        var compare = MeI.Compare(having, expected);
        if (compare is { } compareResult) return compareResult > 0;

        return false;
    }
    bool? IItemFilterProcessorCoreInternal.Less(object? having, object? expected) {
        // Mirrors Greater: null is less than any value, and a pair that can't be compared also
        // yields false, not null.
        if (having == null && expected == null) return false;
        if (having == null) return true;
        if (expected == null) return false;

        var compare = MeI.Compare(having, expected);
        if (compare is { } compareResult) return compareResult < 0;

        return false;
    }
    /// <summary>
    /// The first comparer with an answer wins. Two strings are therefore always ordered as text, so
    /// "10" sorts before "9", even if the numeric converter could read both as numbers.
    /// </summary>
    int? IItemFilterProcessorCoreInternal.Compare(object? having, object? expected) {
        if (MeI.CompareStrings   (having, expected) is { } r1) return r1;
        if (MeI.CompareNumbers   (having, expected) is { } r2) return r2;
        if (MeI.CompareDateTimes (having, expected) is { } r3) return r3;
        if (MeI.CompareComparable(having, expected) is { } r4) return r4;
        return null;
    }
    int? IItemFilterProcessorCoreInternal.CompareStrings(object? having, object? expected) {
        // string.CompareTo orders by the current culture's rules.
        if (having is string havingString && expected is string expectedString) return havingString.CompareTo(expectedString);
        return null;
    }
    int? IItemFilterProcessorCoreInternal.CompareNumbers(object? having, object? expected) {
        // The converter is given NumberStyles.Any and a null provider. A null result means this
        // pair isn't handled as numbers, and Compare moves on to dates.
        var convert = NumericCheckConverter.ConvertComparable(having, expected, NumberStyles.Any, null);
        if (convert is null) return null;

        // If the item side's CompareTo rejects the other value, the comparison is made from the
        // expected side and its sign is flipped. For example, expected.CompareTo(having) = 1 gives
        // -1.
        try {
            return convert.Having.CompareTo(convert.Expected);
        } catch {
            return -convert.Expected.CompareTo(convert.Having);
        }
    }
    int? IItemFilterProcessorCoreInternal.CompareDateTimes(object? having, object? expected) {
        if (having is null || expected is null) return 0;
        
        // Each side is read as a date part, a time-of-day part, or both. If either side isn't
        // recognized at all, there is no date ordering and null is returned.
        var havingIsDate = DateTimeCheckConverter.IsDateOrTime(having);
        var expectedIsDate = DateTimeCheckConverter.IsDateOrTime(expected);
        if (havingIsDate is null || expectedIsDate is null) return null;
        
        var match = false;
        // Dates are compared first by their tick difference, clamped into the int range so the
        // sign survives. One day apart is 864,000,000,000 ticks, which becomes int.MaxValue.
        if (havingIsDate.Date is not null) {
            if (expectedIsDate.Date is not null) {
                var diff = havingIsDate.Date.Value.Ticks - expectedIsDate.Date.Value.Ticks;
                if (diff != 0) return (int)Math.Max(Math.Min(diff, int.MaxValue), int.MinValue);
                match = true;
            }
        }

        // Equal dates, or sides without a date part, move on to the time of day when both sides
        // have one. Equal times give 0.
        if (havingIsDate.LocalTime is not null) {
            if (expectedIsDate.LocalTime is not null) {
                var diff = havingIsDate.LocalTime.Value.Ticks - expectedIsDate.LocalTime.Value.Ticks;
                if (diff != 0) return (int)Math.Max(Math.Min(diff, int.MaxValue), int.MinValue);
                return 0;
            }
        }

        // Equal dates still count as equal when either side lacks a time part. With no common
        // part, such as a date-only value against a time-only value, the result is null.
        if (match) return 0;
        
        return null;
    }
    int? IItemFilterProcessorCoreInternal.CompareComparable(
        object? having,
        object? expected)
    {
        // This is the last resort for any two IComparable values. Both directions are tried as in
        // CompareNumbers, but each failure is logged, and a double failure gives null instead of
        // an exception.
        if (having is IComparable havingComparable && expected is IComparable expectedComparable) {
            var convert = new NumericCheckConverterResult(havingComparable, expectedComparable);
            try {
                return convert.Having.CompareTo(convert.Expected);
            } catch (Exception e1) {
                Log
                    .WithWarning("Failed to compare having: {having} {havingType} with expected: {expected} {expectedType}")
                    .Args(having, having.GetType(), expected, expected.GetType())
                    .Exception(e1)
                    .Log();
            }

            try {
                return -convert.Expected.CompareTo(convert.Having);
            } catch (Exception e2) {
                Log
                    .WithWarning("Failed to compare expected: {expected} {expectedType} with having: {having} {havingType}")
                    .Args(expected, expected.GetType(), having, having.GetType())
                    .Exception(e2)
                    .Log();
            }

            return null;
        }

        return null;
    }

    bool? IItemFilterProcessorCoreInternal.Like(
        object? having,
        object? expected) {
        var (havingString, expectedString, success) = ConvertString(having, expected);

        // A failed string conversion means the value can't be judged, so the result is null. A
        // null side is read as empty text.
        if (success) return (havingString ?? "").Like(expectedString ?? "");

        return null;
    }
    bool? IItemFilterProcessorCoreInternal.Contains(
        object? having,
        object? expected) {
        var (havingString, expectedString, success) = ConvertString(having, expected);

        // Because a null filter value becomes "", Contains is true for every item, since
        // string.Contains("") is always true.
        if (success) return (havingString ?? "").Contains(expectedString ?? "");

        return null;
    }
    bool? IItemFilterProcessorCoreInternal.StartsWith(
        object? having,
        object? expected) {
        var (havingString, expectedString, success) = ConvertString(having, expected);

        // Unlike Contains, which compares ordinally, StartsWith and EndsWith with a string
        // argument compare by the current culture.
        if (success) return (havingString ?? "").StartsWith(expectedString ?? "");

        return null;
    }
    bool? IItemFilterProcessorCoreInternal.EndsWith(
        object? having,
        object? expected) {
        var (havingString, expectedString, success) = ConvertString(having, expected);

        if (success) return (havingString ?? "").EndsWith(expectedString ?? "");

        return null;
    }

    /// <summary>
    /// Non-string sides are formatted through Convert.ChangeType, which uses the current culture,
    /// so a double 1.5 may become "1,5". A null side stays null. A value that isn't IConvertible
    /// throws; this is logged and reported as failure, returning only the sides that already were
    /// strings.
    /// </summary>
    private (string? havingString, string? expectedString, bool success) ConvertString(
        object? having,
        object? expected) {
        try {
            if (having is string havingString) {
                if (expected is string expectedString) return (havingString, expectedString, true);

                var expectedStringConv = (string)Convert.ChangeType(expected, typeof(string));
                return (havingString, expectedStringConv, true);
            }

            var havingConv = (string)Convert.ChangeType(having, typeof(string));
            if (expected is string expectedConv) return (havingConv, expectedConv, true);

            var expectedConvConv = (string)Convert.ChangeType(expected, typeof(string));
            return (havingConv, expectedConvConv, true);
        } catch (Exception e1) {
            Log
                .WithWarning("Failed to convert values {having} (of type {havingType}) and {expected} (of type {expectedType}) into string")
                .Args(having.FormatValue(), having?.GetType(), expected.FormatValue(), expected?.GetType())
                .Exception(e1)
                .Log();
        }

        return (having as string, expected as string, false);
    }

    bool? IItemFilterProcessorCoreInternal.In(object? having, object? expected)
    {
        if (having   is null) return null;
        if (expected is null) return null;
        // The filter value must be an ICollection, and each element is tested with Equal. For
        // example, item 3 against the elements "1" and "3" matches, because "3" is converted to
        // int. A filter value that isn't a collection, including a single string, and an empty
        // collection both give false.
        if (expected is ICollection col) foreach (var i in col) {
                if (MeI.Equal(having, i) == true) return true;
            }

        return false;
    }

    bool? IItemFilterProcessorCoreInternal.Between(object? having, object? expected) {
        return null;
    }

    /// <summary>
    /// Formatting errors are caught and written into the message text, so a value that can't be
    /// formatted doesn't stop the error from being logged.
    /// </summary>
    private void LogNotImplemented(object? having, VirtualPresenterFilterOperator filterOperator, object? filterValue) {
        string formattedHaving     = "";
        string formattedFilterValue = "";
        try {
            formattedHaving = having.FormatValue();
        } catch (Exception e) {
            formattedHaving = $"<<< Unable to format having '{having}': {e} >>>";
        }
        try {
            formattedFilterValue = filterValue.FormatValue();
        } catch (Exception e) {
            formattedFilterValue = $"<<< Unable to format filterValue '{filterValue}': {e} >>>";
        }
        Log
            .WithError("The operator {filterOperator} is currently not implemented for: {having} (of type {havingType}) {filterOperator} {filterValue} (of type {filterValueType})")
            .Args(filterOperator, formattedHaving, having?.GetType(), filterOperator, formattedFilterValue, filterValue?.GetType())
            .Log();
    }
}
