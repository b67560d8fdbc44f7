/*
 * Caches localized strings by localization id, language and allowDefault flag in a private
 * in-memory cache with sliding expiration, and calls the hierarchy provider only on a miss. Only
 * successful, non-empty results are stored, so failures and empty strings are fetched again on
 * every request and are returned as null.
 */
using cyroRel.API;
using cyroRel.API.Cache;
using Microsoft.Extensions.Caching.Memory;
using Serilog;
using System;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    public class LocalizationCache : ILocalizationCache
    {
        internal static readonly ILogger _log = Log.ForContext<LocalizationCache>();
        IHierarchyProvider Provider { get; }
        IMemoryCache Cache { get; }
        TimeSpan SlidingExpiration { get; }

        public LocalizationCache(IHierarchyProvider provider, TimeSpan slidingExpiration)
        {
            Provider = provider;
            Cache = new MemoryCache(new MemoryCacheOptions());
            SlidingExpiration = slidingExpiration;
        }

        public async Task<string> Localization_GetAsync(int locId, string language, bool allowDefault)
        {
            string key = GetCacheKey(locId, language, allowDefault);

            if (Cache.TryGetValue(key, out object cacheValue))
            {
                // A cached entry that is not a string falls through to a fresh provider lookup.
                if (cacheValue is string value)
                {
                    return value;
                }
            }

            var result = await Provider.Localization_GetAsync(locId, language, allowDefault).ConfigureAwait(false);
            if (result.IsSuccess && !string.IsNullOrEmpty(result.Result))
            {
                var fieldValue = result.Result;
                Cache.CacheAdd(key, fieldValue, _log, slidingExpiration: SlidingExpiration, cacheItemPriority: CacheItemPriority.Normal);
                return fieldValue;
            }

            return null;
        }

        string GetCacheKey(int locId, string language, bool allowDefault)
        {
            // Example: locId 12, language "de" and allowDefault true give
            // "#localization_12/de/True".
            return string.Intern($"#localization_{locId}/{language}/{allowDefault}");
        }
    }
}
