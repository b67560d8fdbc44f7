// Added for the build (issue 18, session 3, helper A): members of the NorneniaWCF data contracts that cyroRel.Forms (003)
// reads and that the contract stubs in Added/WcfDataContracts.cs leave out.
using System.Runtime.Serialization;

namespace cyroRel.API.Service
{
    /// <summary>AdminGetTenants result row (003 AdminViewModel lists the tenants by id and name).</summary>
    public partial class Tenant
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }
    }
}

namespace cyroRel.API.Cache
{
    using System;
    using Microsoft.Extensions.Caching.Memory;
    using Microsoft.Extensions.Primitives;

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
