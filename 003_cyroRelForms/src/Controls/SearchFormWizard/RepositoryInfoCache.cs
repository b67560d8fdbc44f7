/*
 * Caches the column names of each repository's fields, keyed by repository id, in a private
 * in-memory cache whose sliding expiration defaults to 60 minutes. On a miss it calls the
 * provider's async field lookup and blocks on it through RunSync, so callers get a synchronous
 * result. A failed lookup returns a new empty list that is not cached, so the next call tries
 * again.
 */
using cyroRel.API;
using cyroRel.API.Cache;
using Microsoft.Extensions.Caching.Memory;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    public partial class RepositoryInfoCache : IRepositoryInfoCache
    {
        internal static readonly ILogger _log = Log.ForContext<RepositoryInfoCache>();
        private const string allRepositoriesCacheKey = "allRepositories";

        IHierarchyProvider Provider { get; }
        IMemoryCache Cache { get; }
        TimeSpan SlidingExpiration { get; }

        public RepositoryInfoCache(IHierarchyProvider provider, TimeSpan? slidingExpiration = null)
        {
            Provider = provider;
            Cache = new MemoryCache(new MemoryCacheOptions());
            // A null argument falls back to 60 minutes.
            SlidingExpiration = slidingExpiration ?? TimeSpan.FromMinutes(60);
        }

        public List<string> GetRepositoryFields(int repositoryId)
        {
            string key = GetCacheKey($"{repositoryId}");

            if (Cache.TryGetValue(key, out object cacheValue))
            {
                if (cacheValue is List<string> value)
                {
                    return value;
                }
            }

            // Blocks the calling thread until the async lookup completes.
            var result = cyroRel.Utils.AsyncHelpers.RunSync(() => Provider.Lookup_GetFieldsCachedAsync(repositoryId));
            if (result.IsSuccess)
            {
                var fieldValues = result.Result.Select(f => f.ColumnName).ToList();
                Cache.CacheAdd(key, fieldValues, _log, slidingExpiration: SlidingExpiration);
                return fieldValues;
            }

            return new List<string>();
        }

        string GetCacheKey(string key)
        {
            // Example: repository id 42 gives the key "repositoryInfo#42".
            return string.Intern($"repositoryInfo#{key}");
        }
    }
}
