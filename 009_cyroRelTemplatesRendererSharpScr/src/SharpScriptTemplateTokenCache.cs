using System.Collections.Concurrent;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Renderer.SharpScript
{
    /// <summary>
    /// Simple token cache for SharpScript optimizations.
    /// </summary>
    /// <seealso cref="ITokenResolverCache" />
    public class SharpScriptTemplateTokenCache : ITokenResolverCache
    {
        /// <summary>
        /// Keys compare ordinally and case-sensitively.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> cache;

        /// <summary>
        /// Gets or sets the template identifier.
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// Gets or sets the template data.
        /// </summary>
        public string TemplateData { get; set; }

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SharpScriptTemplateTokenCache"/> class.
        /// </summary>
        public SharpScriptTemplateTokenCache()
        {
            cache = new ConcurrentDictionary<string, object>();
        }

        /// <summary>
        /// Adds the specified value to cache.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>The resolved token.</returns>
        public object AddToCache(string key, object value)
        {
            // Null results are not cached but handed back, so an unresolved token is looked up
            // again next time.
            if (value == null)
            {
                return null;
            }

            // A repeated key replaces the earlier value; a null key throws ArgumentNullException.
            cache[key] = value;
            return value;

        }

        /// <summary>
        /// Tries to ge the value from the cache.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the value is present.</returns>
        public bool TryGet(string key, out object value)
        {
            return cache.TryGetValue(key, out value);
        }
    }
}
