/*
 * Static extension helpers for status-code checks and for reading dictionaries and string lists
 * without a null check at each call site. The lookup methods share one pattern: a null dictionary
 * counts as a missing key, and the caller chooses a fallback value, a fallback factory, a type
 * conversion or a thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace cyroRel.DORMELIA.CMIS.Common;

public static class Extension
{
    /// <summary>
    /// Accepts the whole 2xx range inclusive: 200 and 204 give true, while 199 and 301 give false.
    /// </summary>
    public static bool IsSuccessStatusCode(this HttpStatusCode statusCode)
    {
        return statusCode >= HttpStatusCode.OK && statusCode <= (HttpStatusCode)299;
    }
    
    /// <summary>
    /// NotNullWhen(false) lets the compiler treat the list as non-null after a false result.
    /// </summary>
    public static bool IsEmpty([System.Diagnostics.CodeAnalysis.NotNullWhen(false)] this IReadOnlyList<string>? list)
    {
        return (list == null) || (list.Count == 0);
    }

    /// <summary>
    /// A key that is present with a null value returns that null, not the fallback.
    /// </summary>
    public static TValue? GetValue<TKey, TValue>(this IDictionary<TKey, TValue>? dictionary, TKey key, TValue? defaultIfEmpty) 
    {
        if (dictionary == null)
        {
            return defaultIfEmpty;
        }
        if (dictionary.TryGetValue(key, out TValue? value))
        {
            return value;
        }

        return defaultIfEmpty;
    }

    /// <summary>
    /// Returns the first element of the key's list; a missing key, a null list or an empty list all
    /// give the fallback.
    /// </summary>
    public static string? GetSingleValue(this IDictionary<string, IReadOnlyList<string>?>? dictionary, string key, string? defaultIfEmpty)
    {
        if (dictionary == null)
        {
            return defaultIfEmpty;
        }

        if (dictionary.TryGetValue(key, out IReadOnlyList<string>? value))
        {
            if ((value == null) || (value.Count == 0))
                return defaultIfEmpty;

            return value[0];
        }

        return defaultIfEmpty;
    }

    /// <summary>
    /// The factory runs only when the fallback is needed, but a null factory throws even when the
    /// key exists.
    /// </summary>
    public static TValue? GetValue<TKey, TValue>(this IDictionary<TKey, TValue>? dictionary, TKey key,
        Func<TValue?> defaultIfEmpty) 
    {
        if (defaultIfEmpty == null) { throw new ArgumentNullException(nameof(defaultIfEmpty)); }
        if (dictionary == null) { return defaultIfEmpty(); }

        if (dictionary.TryGetValue(key, out TValue? value))
        {
            return value;
        }

        return defaultIfEmpty();
    }

    /// <summary>
    /// A null fallback throws, so for reference types the caller must pass a real value.
    /// </summary>
    public static TRet? GetAndConvertValue<TKey, TValue, TRet>(
        this IDictionary<TKey, TValue>? dictionary, TKey key, TRet? defaultIfEmpty)
    {
        if (defaultIfEmpty == null)
        {
            throw new ArgumentNullException(nameof(defaultIfEmpty));
        }

        if (dictionary == null)
        {
            return defaultIfEmpty;
        }

        if ( dictionary.TryGetValue(key, out TValue? value))
        {
            // Invariant culture keeps parsing independent of the thread culture, so "3.5" becomes
            // 3.5 everywhere; an unconvertible value throws here instead of falling back.
            object? convertedValue = Convert.ChangeType(value, typeof(TRet),
                System.Globalization.CultureInfo.InvariantCulture);
            
            if (convertedValue is TRet returnValue)
            {
                return returnValue;
            }
        }

        return defaultIfEmpty;
    }

    /// <summary>
    /// Throws the caller's exception for a null dictionary, a missing key or a stored null, so the
    /// result is never null.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public static TValue GetValueOrError<TKey, TValue, TException>(this IDictionary<TKey, TValue>? dictionary, TKey key,
        Func<TException> createException) 
        where TException : System.Exception
    {
        if (createException == null) { throw new ArgumentNullException(nameof(createException)); }
        if (dictionary == null) { throw createException(); }

        if (dictionary.TryGetValue(key, out TValue? value))
        {
            if (value == null) { throw createException(); }
            return value;
        }

        throw createException();
    }

    public static string? GetFirstValue(this IReadOnlyList<string>? list)
    {
        if ((list == null) || (list.Count == 0))
            return null;
            
        return list[0];
    }
    
    /// <summary>
    /// Like GetSingleValue, but a missing key, a null list or an empty list raises the caller's
    /// exception.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public static string GetSingleValueOrError<TException>(
        this IDictionary<string, IReadOnlyList<string>?>? dictionary, string key,
        Func<TException> createException)
        where TException : System.Exception
    {
        if (createException == null) { throw new ArgumentNullException(nameof(createException)); }
        if (dictionary == null) { throw createException(); }
        if (dictionary.TryGetValue(key, out IReadOnlyList<string>? value))
        {
            var ret = value?.GetFirstValue();
            if (ret == null) { throw createException(); }
            return ret;
        }

        throw createException();
    }
}
