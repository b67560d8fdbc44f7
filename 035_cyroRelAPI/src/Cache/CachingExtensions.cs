/*
 * Stores a value in an IMemoryCache and returns it. CacheAdd gets its entry options from
 * CreateEntryOptions, adds an eviction-logging callback when debug logging is on, and then calls
 * Set.
 */
using cyroRel.Utils;
using log4net;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using Nornenia.Unify.Common;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace cyroRel.API.Cache;

public static class CachingExtensions
{
    public static T CacheAdd<T>(this IMemoryCache cache, object key, T data,
        ILog log = null,
        TimeSpan? expirationRelativeToNow = null, TimeSpan? slidingExpiration = null, IChangeToken[] expirationTokens = null, CacheItemPriority? cacheItemPriority = null, string info = null)
    {
        var options = CreateEntryOptions(expirationRelativeToNow, slidingExpiration, expirationTokens, cacheItemPriority);

        // Comparing with true turns a null log into false, so no callback is registered without a
        // logger or with debug off.
        if (true == log?.IsDebugEnabled)
            options.PostEvictionCallbacks.Add(new PostEvictionCallbackRegistration
            {
                EvictionCallback = (a, value, reason, state) =>
                {
                    // The -25 alignment pads the key to 25 characters so log lines line up, and
                    // info names the cache.
                    log.MyDebug($"{info} cache: Evicted '{a,-25}' from cache. Reason: {reason}");
                }
            });

        return cache.Set(key, data, options);
    }

    /// <summary>The entry options CacheAdd (and the Serilog CacheAdd) set: each expiry setting only when given.</summary>
    internal static MemoryCacheEntryOptions CreateEntryOptions(TimeSpan? expirationRelativeToNow, TimeSpan? slidingExpiration,
        IChangeToken[] expirationTokens, CacheItemPriority? cacheItemPriority)
    {
        var options = new MemoryCacheEntryOptions();

        // A setting left null keeps the MemoryCacheEntryOptions default, so calling with no
        // arguments gives an entry with no expiry.
        if (expirationRelativeToNow != null)
            options.AbsoluteExpirationRelativeToNow = expirationRelativeToNow;

        if (slidingExpiration != null)
            options.SlidingExpiration = slidingExpiration;

        if (cacheItemPriority != null)
            options.Priority = cacheItemPriority.Value;

        // A null or empty token array adds nothing.
        if (true == expirationTokens?.Any())
            expirationTokens.ForEach(options.ExpirationTokens.Add);

        return options;
    }
}
