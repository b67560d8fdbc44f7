using System.Collections.Generic;

namespace cyroRel.Plugins.Helpers
{
    /// <summary>
    /// GetOrDefault with a default value, as the plug-in config is read (pluginConfig.GetOrDefault(key, defaultValue));
    /// cyroRel.Utils' DictionaryExtensions only has GetOrDefault(key, Func&lt;TKey, TValue&gt; defaultFactory).
    /// </summary>
    internal static class DictionaryDefaults
    {
        /// <summary>The value of key, or defaultValue when the dictionary is null or lacks the key.</summary>
        internal static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key, TValue defaultValue)
        {
            return self != null && self.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }
}
