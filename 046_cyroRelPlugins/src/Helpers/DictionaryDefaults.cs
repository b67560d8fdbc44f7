// Config.2.cs reads plug-in settings with pluginConfig.GetOrDefault(key, defaultValue); cyroRel.Utils'
// DictionaryExtensions only has GetOrDefault(key, Func<TKey, TValue> defaultFactory).
using System.Collections.Generic;

namespace cyroRel.Plugins.Helpers
{
    internal static class DictionaryDefaults
    {
        /// <summary>The value of key, or defaultValue when the dictionary is null or lacks the key.</summary>
        internal static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key, TValue defaultValue)
        {
            return self != null && self.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }
}
