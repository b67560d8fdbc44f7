/*
 * Wraps and unwraps value types in SimpleValue and strings in StringValue, returning default or
 * null for a null wrapper.
 */
using cyroRel.Utils;

namespace cyroRel.Common.GRPC;

public static class SimpleValueExtensions
{
    public static SimpleValue<T> ToValueObject<T>(this T value)
        where T : struct
    {
        return new SimpleValue<T>(value);
    }

    public static T FromValueObject<T>(this SimpleValue<T>? value)
        where T : struct
    {
        return value == null ? default : value.Value;
    }

    // Corresponding extension methods for StringValue
    public static StringValue ToValueObject(this string? value)
    {
        // A null string still gives a wrapper, marked as null.
        return new StringValue(value);
    }

    public static string? FromValueObject(this StringValue? value)
    {
        return value?.Value;
    }
}
