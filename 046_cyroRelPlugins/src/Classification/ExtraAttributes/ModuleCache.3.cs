/*
 * Keeps one shared, time-limited copy of the lookup repositories (id and name pairs) fetched from
 * a hierarchy provider. Set must be called first: until a provider is set, every read logs a
 * warning and returns null or an empty pair. Repositories fetches synchronously on first use or
 * after expiry, and each successful fetch also clears the sorted view that OrderedRepositories
 * rebuilds lazily. GetRepository searches the current list by id.
 */
using cyroRel.API;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public partial class ModuleCache : IModuleCache
    {
        private static readonly ILog               _log                   = LogManager.GetLogger(typeof(ModuleCache));
        public  static          IModuleCache       Instance               { get; } = new ModuleCache();
        /// <summary>
        /// A fetched list is reused until 30 seconds after the last successful fetch.
        /// </summary>
        private static          TimeSpan           RepositoriesTimeout    { get; } = TimeSpan.FromSeconds(30);
        public  IHierarchyProvider                 Provider               { get; private set; }

        /// <summary>
        /// Sorted copy of _repositories; it is set to null on each successful fetch, so it never
        /// outlives the list it was built from.
        /// </summary>
        private List<KeyValuePair<int, string>> _orderedRepositories;
        private List<KeyValuePair<int, string>> _repositories;
        private DateTime                        _repositoriesTimeout;

        private ModuleCache() { }

        public T Set<T>(T provider) where T : IHierarchyProvider
        {
            Provider = provider;
            return provider;
        }

        public List<KeyValuePair<int, string>> Repositories
        {
            get
            {
                if (Provider == null)
                {
                    _log.DebugFunc(() => "WARNING: Fetching Repositories before setting up the HierarchyProvider does not work!");
                    return null;
                }

                if (_repositories == null || _repositoriesTimeout < DateTime.Now)
                {
                    // Blocks the caller until the provider's asynchronous call completes.
                    var asyncResult = AsyncHelpers.RunSync(() => Provider.ElementFormat_GetLookupRepositoriesAsync());
                    if (asyncResult.OperationResult == HierarchyProviderOperationResult.Success)
                    {
                        _orderedRepositories    = null;
                        _repositories           = asyncResult.Result;
                        _repositoriesTimeout    = DateTime.Now + RepositoriesTimeout;
                    }
                    else
                    {
                        // The old list and expiry are kept, so callers get the stale list (or
                        // null), and the next read retries because the expiry is still past.
                        _log.Error("ERROR: Could not fetch the lookup repositories", asyncResult.Exception);
                    }
                }

                return _repositories;
            }
        }

        public List<KeyValuePair<int, string>> OrderedRepositories
        {
            get
            {
                if (Provider == null)
                {
                    _log.DebugFunc(() => "WARNING: Fetching OrderedRepositories before setting up the HierarchyProvider does not work!");
                    return null;
                }

                // If Repositories yields null, nothing is cached and the next read tries again.
                return _orderedRepositories ??= Repositories?.OrderBy(r => r.Value).ToList();
            }
        }

        public KeyValuePair<int, string> GetRepository(int repositoryId)
        {
            if (Provider == null)
            {
                _log.DebugFunc(() => $"WARNING: GetRepository({repositoryId}) before setting up the HierarchyProvider does not work!");
                return default;
            }

            // An id of -1 is treated as no repository and skips the fetch.
            if (repositoryId == -1)
            {
                return default;
            }

            var repositories = Repositories;
            if (repositories == null)
            {
                return default;
            }

            // Each entry is paired with its 1-based position, so the default tuple FirstOrDefault
            // returns on no match has position 0; a match on the first entry gives 1.
            var tuple = repositories.Select((v, i) => (v, i + 1)).FirstOrDefault(r => r.Item1.Key == repositoryId);

            if (tuple.Item2 == 0)
            {
                _log.DebugFunc(() => $"WARNING: GetRepository({repositoryId}) did not find a repository with the given id!");
            }

            // When nothing matched, this is the default pair: key 0 and a null name.
            return tuple.v;
        }
    }
}
