/*
 * Wraps another breadcrumb provider and memoizes its results in memory, keyed by item URI and the
 * deleted-details flag. A lookup answers from the dictionary when it can; otherwise it asks the
 * backend and stores a successful, non-null result, so later calls with an equal key skip the
 * backend. CacheAdd pre-fills entries.
 */
using cyroRel.Common;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API.Breadcrumb;

public class BreadcrumbProviderExCache : IBreadcrumbProviderEx
{
    internal IBreadcrumbProviderEx Backend { get; }
    internal Dictionary<(string uri, bool returnDeleted), BreadcrumbData> Cache { get; }
    public void CacheAdd(string itemUri, bool includeDeletedDetails, BreadcrumbData result)
    {
        Cache[(itemUri, includeDeletedDetails)] = result;
    }
    public void CacheAdd(string itemUri, BreadcrumbData result)
    {
        // Seeds only the includeDeletedDetails = true entry, so a later lookup with false still
        // goes to the backend.
        Cache[(itemUri, true)] = result;
    }
    public BreadcrumbProviderExCache(IBreadcrumbProviderEx backend)
    {
        Backend = backend ?? throw new ArgumentNullException(nameof(backend));
        // Hashing the upper-cased URI puts keys that compare equal ignoring case, such as "a/B"
        // and "A/b", in the same bucket.
        var comparer = new GenericEqualityComparer<(string uri, bool returnDeleted)>((x, y) => string.Equals(x.uri, y.uri, StringComparison.InvariantCultureIgnoreCase) && x.returnDeleted == y.returnDeleted,
        x => (x.uri.ToUpperInvariant(), x.returnDeleted).GetHashCode());
        Cache = new Dictionary<(string, bool), BreadcrumbData>(comparer);
    }

    public async Task<HierarchyProviderResult<BreadcrumbData>> BreadCrumb_GetDataExAsync(string itemUri, bool includeDeletedDetails)
    {
        var key = (itemUri, includeDeletedDetails);
        if (Cache.TryGetValue(key, out var cached))
            return TaskResultTools.NewSuccessTaskResult(cached).ToHierarchyProviderResult();

        var result = await Backend.BreadCrumb_GetDataExAsync(itemUri, includeDeletedDetails);
        if (result == null)
            return TaskResultTools.NewFailedHierarchyProviderResult<BreadcrumbData>();
        // Failures are returned without caching, so the next call with the same key asks the
        // backend again.
        if (result.IsFailure)
            return result;

        if (result.Result != null)
            Cache[key] = result.Result;
        return result;
    }
}
