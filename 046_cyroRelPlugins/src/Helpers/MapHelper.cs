using System;
using System.Collections.Generic;

namespace cyroRel.Plugins.Helpers
{
    /// <summary>
    /// Contains helper class for map data structure.
    /// </summary>
    public static class MapHelper
    {
        /// <summary>
        /// Returns the value associated with the specified key,
        /// or of the specified default value if the key is not present.
        /// </summary>
        /// <typeparam name="T">The value type.</typeparam>
        /// <param name="map">The map object</param>
        /// <param name="key">The key</param>
        /// <param name="defaultValue">The default value</param>
        /// <param name="converter">The converter to convert the underlying value if present.</param>
        /// <returns>The value associated with the specified key, or of the specified default value.</returns>
        public static T GetValue<T>(this Dictionary<string, string> map, string key, T defaultValue, Func<string, T> converter)
        {
            // The converter is checked even when the key is absent.
            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }

            string value = null;
            // found is null when map is null, so a null map yields the default. A null key with a
            // non-null map throws from TryGetValue.
            var found = map?.TryGetValue(key, out value);

            if (found ?? false)
            {
                // A key that is present is always passed to the converter, even with a null value,
                // and converter exceptions reach the caller.
                return converter(value);
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns the value associated with the specified key,
        /// or of the specified default value if key is not present.
        /// </summary>
        /// <param name="map">The map object</param>
        /// <param name="key">The key</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The value associated with the specified key, or of the specified default value.</returns>
        public static string GetValue(this Dictionary<string, string> map, string key, string defaultValue)
        {
            // A stored null falls back to defaultValue.
            return map.GetValue(key, defaultValue, a => a ?? defaultValue);
        }

        /// <summary>
        /// Returns the value associated with the the specified key,
        /// or of the specified default value if the key is not present.
        /// The value is converted into the integer number.
        /// </summary>
        /// <param name="map">The map object</param>
        /// <param name="key">The key</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The value associated with the specified key, or of the specified default value.</returns>
        public static int GetValue(this Dictionary<string, string> map, string key, int defaultValue)
        {
            // Convert.ToInt32 parses with the current culture. "abc" throws FormatException; a
            // stored null gives 0, not the default.
            return map.GetValue(key, defaultValue, Convert.ToInt32);
        }

        /// <summary>
        /// Returns the value associated with the the specified key,
        /// or of the specified default value if the key is not present.
        /// The value is converted into the bool number.
        /// </summary>
        /// <param name="map">The map object</param>
        /// <param name="key">The key</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The value associated with the specified key, or of the specified default value.</returns>
        public static bool GetValue(this Dictionary<string, string> map, string key, bool defaultValue)
        {
            // Only "true" or "false" (any case) parse; "1" throws FormatException. A stored null
            // gives false.
            return map.GetValue(key, defaultValue, Convert.ToBoolean);
        }
    }
}
