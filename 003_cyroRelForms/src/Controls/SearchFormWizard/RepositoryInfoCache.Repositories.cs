using cyroRel.API;
using cyroRel.API.Cache;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    public partial class RepositoryInfoCache
    {
        /// <summary>
        /// The lookup repositories (id, name) through IHierarchyProvider.ElementFormat_GetLookupRepositoriesAsync,
        /// cached like the repository fields.
        /// </summary>
        public List<KeyValuePair<int, string>> GetRepositories()
        {
            string key = GetCacheKey(allRepositoriesCacheKey);
            if (Cache.TryGetValue(key, out object cacheValue) && cacheValue is List<KeyValuePair<int, string>> value)
                return value;

            var result = cyroRel.Utils.AsyncHelpers.RunSync(() => Provider.ElementFormat_GetLookupRepositoriesAsync());
            if (result.IsSuccess && result.Result != null)
            {
                Cache.CacheAdd(key, result.Result, _log, slidingExpiration: SlidingExpiration);
                return result.Result;
            }

            // Not cached on failure, so the next call asks again.
            return new List<KeyValuePair<int, string>>();
        }
    }
}
