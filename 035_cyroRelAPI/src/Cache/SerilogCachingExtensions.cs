using System;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;

namespace cyroRel.API.Cache
{
    /// <summary>CacheAdd for callers that log through Serilog (003 RepositoryInfoCache, LocalizationCache): the same entry
    /// options as CachingExtensions.CacheAdd, evictions logged at debug level when debug was on at insert time.</summary>
    public static class SerilogCachingExtensions
    {
        public static T CacheAdd<T>(this IMemoryCache cache, object key, T data, Serilog.ILogger log,
            TimeSpan? expirationRelativeToNow = null, TimeSpan? slidingExpiration = null, IChangeToken[] expirationTokens = null, CacheItemPriority? cacheItemPriority = null, string info = null)
        {
            var options = CachingExtensions.CreateEntryOptions(expirationRelativeToNow, slidingExpiration, expirationTokens, cacheItemPriority);
            if (log != null && log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                options.PostEvictionCallbacks.Add(new PostEvictionCallbackRegistration
                {
                    EvictionCallback = (k, value, reason, state) => log.Debug("{Info} cache: Evicted '{Key}' from cache. Reason: {Reason}", info, k, reason)
                });
            return cache.Set(key, data, options);
        }
    }
}
