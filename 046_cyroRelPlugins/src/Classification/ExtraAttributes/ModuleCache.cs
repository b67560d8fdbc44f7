/*
 * Caches the lookup repositories, as id and name pairs, that come from the hierarchy provider, and
 * refreshes them after a 30 second expiry. GetLookupRepositoriesOrdered builds a name-sorted copy
 * from that list. GetRepository looks up one pair by id in the unsorted list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes;

public class ModuleCache : IModuleCache
{
    private List<KeyValuePair<int, string>>? _orderedRepositories;
    private List<KeyValuePair<int, string>>? _repositories;
    private DateTime _repositoriesTimeout;

    private static readonly ILogger _log = Log.ForContext<ModuleCache>();

    private static TimeSpan RepositoriesTimeout { get; } = TimeSpan.FromSeconds(30);

    public ModuleCache(IHierarchyProvider provider) { Provider = provider; }

    private IHierarchyProvider Provider { get; }

    public async Task<List<KeyValuePair<int, string>>?> GetLookupRepositories()
    {
        // A fetch happens when nothing is loaded yet or the expiry time, kept in local
        // DateTime.Now, has passed.
        if (_repositories == null || _repositoriesTimeout < DateTime.Now)
        {
            var result = await Provider.ElementFormat_GetLookupRepositoriesAsync();
            // On failure the old list and its expiry are kept, so the next call retries at once.
            // If the very first fetch fails, the result is null.
            if (result.IsSuccess)
            {
                // The sorted copy is discarded only when a new list arrives, so it is rebuilt from
                // fresh data.
                _orderedRepositories = null;
                _repositories        = result.Result;
                _repositoriesTimeout = DateTime.Now + RepositoriesTimeout;
            }
            else { _log.Error(result.Exception, "Could not fetch the lookup repositories"); }
        }

        return _repositories;
    }

    public async Task<List<KeyValuePair<int, string>>?> GetLookupRepositoriesOrdered()
    {
        // Once built, the sorted list is returned without calling GetLookupRepositories. It
        // changes only after some other call refetches and clears it.
        if (_orderedRepositories == null) { _orderedRepositories = (await GetLookupRepositories())?.OrderBy(r => r.Value).ToList(); }
        return _orderedRepositories;
    }

    public async Task<KeyValuePair<int, string>?> GetRepository(int repositoryId)
    {
        // An id of -1 returns null without touching the cache or the provider.
        if (repositoryId == -1)
        {
            return null;
        }

        var currentList = await GetLookupRepositories();
        if (currentList == null) { return null; }

        // If several pairs share the id, the first one in list order is returned.
        var result = currentList.Select((v, i) => (v, i + 1)).Where(r => r.Item1.Key == repositoryId).ToArray();
        if (result.Length < 1)
        {
            _log.Debug("WARNING: GetRepository({RepositoryId}) did not find a repository with the given id!", repositoryId);
            return null;
        }

        return result[0].Item1;
    }
}
