/*
 * Adds null-tolerant lookup, write and read-only wrapping helpers to IDictionary. The debugger
 * attributes make the debugger step over these helpers into the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace cyroRel.Utils
{
    public static class DictionaryExtensions
    {
        [DebuggerStepThrough]
        [DebuggerHidden]
        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }
            // A missing key throws with the formatted key in the message, so the failing key is
            // visible.
            if (self.TryGetValue(key, out var value))
            {
                return value;
            }
            throw new KeyNotFoundException($"The key {key.FormatValue()} was not present in the dictionary.");
        }

        [DebuggerStepThrough]
        [DebuggerHidden]
        public static TValue GetOrDefault<TKey, TValue>(
                        this IDictionary<TKey, TValue> self,
                        TKey key,
                        Func<TKey, TValue> defaultValue = null)
        {
            // A null dictionary counts as a miss. The factory receives the key, and without a
            // factory the result is default(TValue), for example null or 0.
            if (self != null &&
                self.TryGetValue(key, out var value))
            {
                return value;
            }
            if (defaultValue != null)
            {
                return defaultValue(key);
            }

            return default;
        }

        [DebuggerStepThrough]
        [DebuggerHidden]
        public static bool SetOrIgnore<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key, TValue value)
        {
            if (self == null)
            {
                return false;
            }
            // The indexer adds or overwrites, so false means only that the dictionary was null.
            self[key] = value;

            return true;
        }

        [DebuggerStepThrough]
        [DebuggerHidden]
        public static ReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            // The result wraps the given dictionary rather than copying it, so later changes to
            // the source show through. A null argument throws here, unlike in the OrDefault
            // variant.
            return new ReadOnlyDictionary<TKey, TValue>(dictionary);
        }

        [DebuggerStepThrough]
        [DebuggerHidden]
        public static ReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionaryOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            return dictionary == null ? null : new ReadOnlyDictionary<TKey, TValue>(dictionary);
        }
    }
}
