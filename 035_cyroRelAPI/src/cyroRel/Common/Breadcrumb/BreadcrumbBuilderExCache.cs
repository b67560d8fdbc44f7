/*
 * Memoizes breadcrumb lookups in front of another IBreadcrumbBuilderEx. A hit returns the stored
 * result without awaiting the inner builder. A miss awaits it and stores the answer only if it
 * carries data. Entries persist until ClearCache.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace cyroRel.Common.Breadcrumb
{
    /// <summary>
    /// Caches the results of an <see cref="IBreadcrumbBuilderEx"/> per (item uri, WebDAV name, deleted state);
    /// only results with data are kept.
    /// </summary>
    public class BreadcrumbBuilderExCache : IBreadcrumbBuilderEx
    {
        private readonly IBreadcrumbBuilderEx _builder;
        private readonly ConcurrentDictionary<(string, string, BreadcrumbDataDeletedValues), BreadCrumb_GetExResult> _cache = new();

        public BreadcrumbBuilderExCache(IBreadcrumbBuilderEx builder)
        {
            _builder = builder ?? throw new ArgumentNullException(nameof(builder));
        }

        public async Task<BreadCrumb_GetExResult> BreadCrumb_GetExAsync(string itemUri, string webDavName, BreadcrumbDataDeletedValues isDeleted = BreadcrumbDataDeletedValues.UNKNOWN)
        {
            // Only the item uri is upper-cased invariantly, so "a/b" and "A/B" share an entry
            // while webDavName still compares case-sensitively.
            var key = (itemUri?.ToUpperInvariant(), webDavName, isDeleted);
            if (_cache.TryGetValue(key, out var cached))
                return cached;
            // Two concurrent misses on one key both reach the builder, and the later store wins.
            var result = await _builder.BreadCrumb_GetExAsync(itemUri, webDavName, isDeleted);
            // A result with no bcData is returned but not kept, so the next call for that key asks
            // the builder again.
            if (result?.bcData != null)
                _cache[key] = result;
            return result;
        }

        public void ClearCache() => _cache.Clear();
    }
}
