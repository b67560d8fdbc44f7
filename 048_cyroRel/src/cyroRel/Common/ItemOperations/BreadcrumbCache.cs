/*
 * Wraps another IBreadcrumbFetcher and remembers its answers per item URI. It keeps two separate
 * case-insensitive dictionaries: one for calls that ask for deleted-item details and one for calls
 * that don't. On a miss, the call goes to the backend and its answer is stored, even a null
 * answer, so later calls for the same URI return the stored value. CacheAdd can fill the plain
 * dictionary directly. With no backend, a miss returns null and stores nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// This cache works with the (not very advanced) simple BreadcrumbFetcher. 
    /// So only use this for 'simple' breadcrumbs
    /// </summary>

    [Obsolete("Only for 'simple' breadcrumbs. Use cyroRel.Common.Breadcrumb.BreadcrumbBuilderExCache", true)]
    public class BreadcrumbCache : IBreadcrumbFetcher
    {
        public IBreadcrumbFetcher Backend { get; }
        internal Dictionary<string, BreadcrumbData> Cache { get; }
        internal Dictionary<string, BreadcrumbData> DeletedCache { get; }
        /// <summary>
        /// Overwrites any existing entry for the URI and only affects the plain cache; the
        /// deleted-details cache is left as it is.
        /// </summary>
        public void CacheAdd(string itemUri, BreadcrumbData result)
        {
            Cache[itemUri] = result;
        }

        [Obsolete("Only for 'simple' breadcrumbs. Use cyroRel.Common.Breadcrumb.BreadcrumbBuilderExCache", true)]
        public BreadcrumbCache(IBreadcrumbFetcher backend)
        {
            this.Backend = backend;
            // OrdinalIgnoreCase means "Item/A" and "item/a" share one entry in each dictionary.
            Cache = new Dictionary<string, BreadcrumbData>(StringComparer.OrdinalIgnoreCase);
            DeletedCache = new Dictionary<string, BreadcrumbData>(StringComparer.OrdinalIgnoreCase);
        }

        [Obsolete("Only for 'simple' breadcrumbs. See cyroRel.Common.Breadcrumb.IBreadcrumbBuilderEx", true)]
        public Task<BreadcrumbData> BreadCrumb_GetDataAsync(string itemUri)
        {
            // Passes false, so this overload reads and fills the plain cache only.
            return BreadCrumb_GetDataAsync(itemUri, false);
        }

        [Obsolete("Only for 'simple' breadcrumbs. See cyroRel.Common.Breadcrumb.IBreadcrumbBuilderEx", true)]
        public async Task<BreadcrumbData> BreadCrumb_GetDataAsync(string itemUri, bool includeDeletedDetails)
        {
            if (includeDeletedDetails)
            {
                if (DeletedCache.TryGetValue(itemUri, out var cached))
                {
                    return cached;
                }
                else 
                {
                    if (Backend == null)
                    {
                        return null;
                    }

                    var backendData = await Backend.BreadCrumb_GetDataAsync(itemUri, includeDeletedDetails);
                    // The answer is stored before it is returned, so a later call for the same URI
                    // skips the backend even when the answer was null.
                    return DeletedCache[itemUri] = backendData;
                }
                
            }
            else
            {
                if (Cache.TryGetValue(itemUri, out var cached))
                {
                    return cached;
                }
                else
                {
                    if (Backend == null)
                    {
                        return null;
                    }
                    var backendData = await Backend.BreadCrumb_GetDataAsync(itemUri, includeDeletedDetails);
                    // Same as the deleted branch, but stored in the plain cache under the URI.
                    return Cache[itemUri] = backendData;
                }
            }
            
        }
    }
}
