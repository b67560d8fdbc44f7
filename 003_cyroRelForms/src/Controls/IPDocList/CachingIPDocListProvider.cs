/*
 * Wraps another doc-list data provider and forwards every call to it, except schema lookups, which
 * are memoized for the most recent uri and property list. The schema entry is one tuple replaced
 * whole, so its key and value always match. ResetCache drops that entry and then resets the
 * wrapped provider.
 */
using cyroRel.API.Plugins;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.IPDocList;

public class CachingIPDocListProvider : IDocListDataProvider
{
    private readonly IDocListDataProvider _provider;
    private readonly bool _cacheSchema;
    /// <summary>
    /// Holds only one key/schema pair, so alternating between two lists refetches the schema each
    /// time.
    /// </summary>
    private Tuple<string, DocListSchema> _schemaCache = null;

    public CachingIPDocListProvider(IDocListDataProvider provider, bool cacheSchema = true)
    {
        _provider = provider ?? throw new ArgumentNullException(nameof(provider));
        _cacheSchema = cacheSchema;
    }

    [Obsolete("Use GetDocListCount(string uri, List<DocListFilter> filter) instead. Will be removed 2026.3!", true)]
    public Task<int> GetDocListCount(object uri, List<DocListFilter> filter)
        => _provider.GetDocListCount(uri as string, filter);

    public Task<int> GetDocListCount(string uri, List<DocListFilter> filter)
        => _provider.GetDocListCount(uri, filter);

    public Task<int> GetDocListCount(string uri, List<DocListFilter> filter, bool waitForResult)
        => _provider.GetDocListCount(uri, filter, waitForResult);

    public Task<List<Dictionary<string, object>>?> GetDocListPageWithLinks(DocListPageRequest request)
        => _provider.GetDocListPageWithLinks(request);

    [Obsolete("Use GetDocListSchema(string uri, List<string> desiredProperties) instead. Will be removed 2026.3!", true)]
    public Task<DocListSchema> GetDocListSchema(object uri, List<string> desiredProperties)
        => GetDocListSchema(uri as string, desiredProperties);

    public async Task<DocListSchema> GetDocListSchema(string uri, List<string> desiredProperties)
    {
        // Example: uri "a" with properties ["x","y"] gives the key "a \ x \ y"; ["y","x"] gives a
        // different key, so property order matters.
        var cacheValue = uri + " \\ " + desiredProperties.JoinNotNull(" \\ ");

        // Read once into a local so the key check and the returned schema come from the same
        // tuple, even if another call replaces the field meanwhile.
        var cache = _schemaCache;

        if (_cacheSchema && cache != null && cache.Item1 == cacheValue)
        {
            return cache.Item2;
        }

        var cacheRequest = new Tuple<string, DocListSchema>(cacheValue, await _provider.GetDocListSchema(uri, desiredProperties));

        // Null schemas are never stored, so a lookup that returned null is asked again next time.
        if (_cacheSchema && cacheRequest.Item2 != null)
        {
            _schemaCache = cacheRequest;
        }

        return cacheRequest.Item2;
    }

    [Obsolete("Use GetDocPositionForSelect(DocListPageRequest request, string selectUri) instead. Will be removed 2026.3!", true)]
    public Task<int> GetDocPositionForSelect(DocListPageRequest request, object selectUri)
        => GetDocPositionForSelect(request, selectUri as string);

    public Task<int> GetDocPositionForSelect(DocListPageRequest request, string selectUri)
        => _provider.GetDocPositionForSelect(request, selectUri);

    /// <summary>
    /// This clears the schema entry held here and forwards to the wrapped provider.
    /// </summary>
    public void ResetCache()
    {
        // Cleared before forwarding, so the next schema request goes to the wrapped provider
        // instead of returning the old entry.
        _schemaCache = null;
        _provider.ResetCache();
    }


}
