/*
 * Moves lists into and out of ListValue wrappers, optionally mapping each element. The converting
 * overloads always return a fresh list, empty when the source or its items are null. The plain
 * ones pass the list through by reference.
 */
using System.Collections.Generic;
using System;

namespace cyroRel.Common.GRPC;

public static class ListValueExtensions
{
    public static ListValue<T> ToListValue<T>(this List<T>? list)
    {
        // A null list stays null inside the wrapper rather than becoming empty.
        return new ListValue<T> { Items = list };
    }

    public static ListValue<Q> ToListValue<T, Q>(this List<T>? list, Func<T, Q> convertValue)
    {
        if (convertValue is null) throw new ArgumentNullException(nameof(convertValue));

        var listQ = new List<Q>();

        if (list != null)
            // handling each entry
            foreach (var entryT in list)
                listQ.Add(convertValue(entryT));

        // build list
        return listQ.ToListValue();
    }

    public static List<T> FromListValue<T>(this ListValue<T>? value)
    {
        return value?.Items ?? new List<T>();
    }

    public static List<T>? FromListValueOrDefault<T>(this ListValue<T>? value, List<T>? defaultValue = null)
    {
        // Unlike FromListValue, a wrapper with null Items returns null, and the default is used
        // only when the wrapper itself is null.
        return value != null ? value.Items : defaultValue;
    }

    public static List<Q> FromListValue<T, Q>(this ListValue<T>? value, Func<T, Q> convertValue)
    {
        if (convertValue is null) throw new ArgumentNullException(nameof(convertValue));

        var listQ = new List<Q>();

        var list = value?.Items;
        if (list != null)
            // handling each entry
            foreach (var entryT in list)
                listQ.Add(convertValue(entryT));

        // build list
        return listQ;
    }
}
