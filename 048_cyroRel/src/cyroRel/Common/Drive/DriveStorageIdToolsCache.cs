/*
 * Keeps a two-way, thread-safe map between a drive item's ItemUri and its byte-array StorageId in
 * front of another IStorageIdResolver. Drive_ResolveIDs first checks each identifier against the
 * cache and removes the fields it could answer. It then sends only what remains to the backend and
 * stores each backend result whose StorageId is valid and not root. UpdateCache keeps both
 * dictionaries consistent by evicting any older pairing that shares either key before inserting
 * the new one. All dictionary access happens under one lock, while logging and CacheUpdated
 * notifications run after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using cyroRel.Utils;

namespace cyroRel.Common.Drive;

/// <summary>
/// Caches the mapping of <see cref="DriveItemId.ItemUri"/> to/from <see cref="DriveItemId.StorageId"/>.
/// </summary>
public class DriveStorageIdToolsCache : IStorageIdResolver, IDriveStorageIdToolsCache
{
    private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<DriveStorageIdToolsCache>();

    /// <summary>
    /// Resolver consulted only for identifiers the cache cannot answer; its results are fed back
    /// into the cache.
    /// </summary>
    private readonly IStorageIdResolver _backend;

    /// <summary>
    /// Guards both dictionaries together, so a pair is never written to one map without the other
    /// inside the same critical section.
    /// </summary>
    private readonly object _lock;

    /// <summary>
    /// Keyed by ItemUri through _itemUriComparer; each value is the full DriveItemId, the same
    /// instance that is stored in the other map.
    /// </summary>
    internal readonly Dictionary<string, DriveItemId> _itemUriToStorageIdCache;

    /// <summary>
    /// Byte-array keys use _storageIdComparer instead of the default reference comparison of
    /// arrays.
    /// </summary>
    internal readonly Dictionary<byte[], DriveItemId> _storageIdToItemUriCache;

    internal static readonly ItemUriEqualityComparer
        _itemUriComparer = new();

    internal static readonly ByteArrayEqualityComparer
        _storageIdComparer = new();

    public DriveStorageIdToolsCache(IStorageIdResolver backend)
    {
        _backend = backend;
        _lock = new object();
        _itemUriToStorageIdCache = new Dictionary<string, DriveItemId>(_itemUriComparer);
        _storageIdToItemUriCache = new Dictionary<byte[], DriveItemId>(_storageIdComparer);
    }

    /// <summary>
    /// Clears both maps under one lock; the logged count is read from the ItemUri map just before
    /// clearing, and the Cleared event fires after the lock is released.
    /// </summary>
    public void ClearCache()
    {
        int removedCount;
        lock (_lock)
        {
            removedCount = _itemUriToStorageIdCache.Count;
            _itemUriToStorageIdCache.Clear();
            _storageIdToItemUriCache.Clear();
        }

        _log.Debug("Cache-Clear: Removed {CacheCount} Entries", removedCount);
        CacheUpdated?.Invoke(this, DriveStorageIdToolsCacheEventArgs.Cleared());
    }

    /// <summary>
    /// Counts entries in the ItemUri map only.
    /// </summary>
    public int CacheCount
    {
        get
        {
            int cacheCount;
            lock (_lock)
            {
                cacheCount = _itemUriToStorageIdCache.Count;
            }
            _log.Debug("CacheCount: {CacheCount} Entries", cacheCount);
            return cacheCount;
        }
    }

    /// <summary>
    /// Returns a completed task, since the cache itself is synchronous. Each field that hits is
    /// blanked in the returned id, so the caller only has to resolve what is left. Example: an id
    /// with ItemUri U and StorageId S where only U is cached yields a list holding U's entry, plus
    /// an id with an empty ItemUri and StorageId S.
    /// </summary>
    public Task<(List<DriveItemId>, DriveItemId)> Drive_ResolveIDs_FromCache(DriveItemId id)
    {
        List<DriveItemId> cached = [];
        // Try to read the item from cache
        if (id.HasItemUri)
        {
            DriveItemId? cachedStorageId = ReadByItemUri(id.ItemUri);
            if (cachedStorageId != null)
            {
                cached.Add(cachedStorageId);
                // Remove the ItemUri from the id, since it is already resolved
                id = new DriveItemId { StorageId = id.StorageId, ItemUri = string.Empty, Breadcrumb = id.Breadcrumb };
            }
        }

        if (id.HasStorageId)
        {
            // Try to read the item from cache
            DriveItemId? cachedItemUri = ReadByStorageId(id.StorageId);
            if (cachedItemUri != null)
            {
                cached.Add(cachedItemUri);
                // Remove the StorageId from the id, since it is already resolved
                id = new DriveItemId { StorageId = Array.Empty<byte>(), ItemUri = id.ItemUri, Breadcrumb = id.Breadcrumb };
            }
        }

        // Distinct drops the repeat when both lookups return the same cached instance, as happens
        // when U and S belong to one pair.
        return Task.FromResult((cached.Distinct().ToList(), id));
    }

    /// <summary>
    /// The return inside the lock still runs the finally block, which logs and raises CacheUpdated
    /// after the lock is released. The Read event fires on misses too, with a null entry.
    /// </summary>
    internal DriveItemId? ReadByItemUri(string itemUri)
    {
        bool success = false;
        DriveItemId? cachedStorageId = null;
        try
        {
            lock (_lock)
            {
                success = _itemUriToStorageIdCache.TryGetValue(itemUri, out cachedStorageId);
                return success ? cachedStorageId : null;
            }
        }
        finally
        {
            // Only hits are logged; the log arguments are supplied through a lambda.
            if (success)
            {
                _log.WithVerbose("Cache-Read {ItemUri} => {StorageId}")
                    .Args(() => new object?[] { itemUri, DriveStorageIdTools.StorageIdToString(cachedStorageId?.StorageId) })
                    .Log();
            }
            CacheUpdated?.Invoke(this, DriveStorageIdToolsCacheEventArgs.Read(cachedStorageId, itemUri));
        }
    }
    /// <summary>
    /// Mirror of ReadByItemUri for the StorageId map, with the same lock, logging and event order.
    /// </summary>
    internal DriveItemId? ReadByStorageId(byte[] storageId)
    {
        bool success = false;
        DriveItemId? cachedItemUri = null;
        try
        {
            lock (_lock)
            {
                success = _storageIdToItemUriCache.TryGetValue(storageId, out cachedItemUri);
                return success ? cachedItemUri : null;
            }
        }
        finally
        {
            if (success)
            {
                _log.WithVerbose("Cache-Read {StorageId} => {ItemUri}")
                    .Args(() => new object?[] { DriveStorageIdTools.StorageIdToString(storageId), cachedItemUri?.ItemUri })
                    .Log();
            }
            CacheUpdated?.Invoke(this, DriveStorageIdToolsCacheEventArgs.Read(cachedItemUri, storageId));
        }
    }

    /// <summary>
    /// Passing null selects the by-StorageId log and event path in LogCacheAdd and LogCacheUpdate.
    /// </summary>
    public void UpdateCache(DriveItemId newId)
        => UpdateCache(newId, null);

    /// <summary>
    /// logByStorageId only chooses which log message and event are produced; the change to the maps
    /// is the same for null, true and false.
    /// </summary>
    private void UpdateCache(DriveItemId newId, bool? logByStorageId)
    {
        bool existingStorageId;
        bool existingItemUri;
        DriveItemId? cachedStorageId;
        DriveItemId? cachedItemUri;
        lock (_lock)
        {
            // cachedStorageId is the entry found by ItemUri, and cachedItemUri is the entry found
            // by StorageId.
            existingStorageId = _itemUriToStorageIdCache.TryGetValue(newId.ItemUri, out cachedStorageId);
            existingItemUri = _storageIdToItemUriCache.TryGetValue(newId.StorageId, out cachedItemUri);
            // Evicts the whole old pair, not just the key. Example: the cache holds U<->S1 and
            // newId is U<->S2. U is found, so U and S1 are removed from both maps; S2 is not
            // found, and after the writes only U<->S2 remains.
            if (existingStorageId)
            {
                _itemUriToStorageIdCache.Remove(newId.ItemUri);
                _itemUriToStorageIdCache.Remove(cachedStorageId!.ItemUri);
                _storageIdToItemUriCache.Remove(cachedStorageId.StorageId);
            }

            // Same eviction from the StorageId side, so an old U0<->S is dropped when S is paired
            // with a new ItemUri.
            if (existingItemUri)
            {
                _storageIdToItemUriCache.Remove(newId.StorageId);
                _storageIdToItemUriCache.Remove(cachedItemUri!.StorageId);
                _itemUriToStorageIdCache.Remove(cachedItemUri.ItemUri);
            }

            // Update the cache with the new item
            _storageIdToItemUriCache[newId.StorageId] = newId;
            _itemUriToStorageIdCache[newId.ItemUri] = newId;
        }

        // Only a completely new pair counts as an add; replacing either side counts as an update.
        if (!existingItemUri && !existingStorageId)
        {
            LogCacheAdd(newId, logByStorageId);
            return;
        }

        LogCacheUpdate(newId, logByStorageId, cachedStorageId, cachedItemUri);
    }

    /// <summary>
    /// The old id handed to the Updated event is assembled from whichever cached entries were
    /// found, falling back to empty values when neither exists.
    /// </summary>
    private void LogCacheUpdate(DriveItemId newId, bool? logByStorageId, DriveItemId? cachedStorageId, DriveItemId? cachedItemUri)
    {
        if (logByStorageId != false)
        {
            _log.WithWarning("Cache-Update by StorageId\n\t{OldStorageId} -- {OldItemUri} with\n\t{NewStorageId} -- {NewItemUri}")
                .Args(() => new object?[]
                {
                    DriveStorageIdTools.StorageIdToString(cachedStorageId?.StorageId),
                    cachedItemUri?.ItemUri,
                    DriveStorageIdTools.StorageIdToString(newId.StorageId),
                    newId.ItemUri
                })
                .Log();
            CacheUpdated?.Invoke(this, DriveStorageIdToolsCacheEventArgs.Updated(newId, new DriveItemId
            {
                StorageId = cachedStorageId?.StorageId ?? cachedItemUri?.StorageId ?? [],
                ItemUri = cachedItemUri?.ItemUri ?? cachedStorageId?.ItemUri ?? string.Empty,
                Breadcrumb = cachedStorageId?.Breadcrumb ?? cachedStorageId?.Breadcrumb ?? string.Empty
            }));
        }

        if (logByStorageId == false)
        {
            _log.WithWarning("Cache-Update by ItemUri\n\t{OldItemUri} -- {OldStorageId} with\n\t{NewItemUri} -- {NewStorageId}")
                .Args(() => new object?[]
                {
                    cachedItemUri?.ItemUri,
                    DriveStorageIdTools.StorageIdToString(cachedStorageId?.StorageId),
                    newId.ItemUri,
                    DriveStorageIdTools.StorageIdToString(newId.StorageId)
                })
                .Log();
            CacheUpdated?.Invoke(this, DriveStorageIdToolsCacheEventArgs.Updated(newId, new DriveItemId
            {
                StorageId = cachedItemUri?.StorageId ?? cachedStorageId?.StorageId ?? [],
                ItemUri = cachedItemUri?.ItemUri ?? cachedStorageId?.ItemUri ?? string.Empty,
                Breadcrumb = cachedItemUri?.Breadcrumb ?? cachedItemUri?.Breadcrumb ?? string.Empty
            }));
        }
    }

    private void LogCacheAdd(DriveItemId newId, bool? logByStorageId)
    {
        if (logByStorageId != false)
        {
            _log.WithVerbose("Cache-Add by StorageId {StorageId} -- {ItemUri}")
                .Args(() => new object?[] { DriveStorageIdTools.StorageIdToString(newId.StorageId), newId.ItemUri })
                .Log();
            // Added is raised only on this branch; the ItemUri branch below logs without raising
            // an event.
            CacheUpdated?.Invoke(this, DriveStorageIdToolsCacheEventArgs.Added(newId));
        }

        if (logByStorageId == false)
        {
            _log.WithVerbose("Cache-Add by ItemUri {ItemUri} -- {StorageId}")
                .Args(() => new object?[] { newId.ItemUri, DriveStorageIdTools.StorageIdToString(newId.StorageId) })
                .Log();
        }
    }

    /// <summary>
    /// Read storage ID from provided parameters into a <see cref="List{T}"/>.
    /// </summary>
    /// <param name="id">The parameters to use for reading the storage ID.</param>
    /// <returns>Returning a <see cref="List{T}"/> of storage IDs.</returns>
    public async Task<List<DriveItemId>> Drive_ResolveIDs(DriveItemId id)
    {
        List<DriveItemId> result = [];
        // Each identifier is looked up on its own, wrapped in a fresh DriveItemId that carries
        // only that field, and is skipped when IsInvalidOrRoot rejects it.
        if (!DriveStorageIdTools.IsInvalidOrRoot(id.ItemUri))
        {
            // Try to read the item from cache
            (List<DriveItemId> cached, DriveItemId remaining) = await Drive_ResolveIDs_FromCache(new DriveItemId { ItemUri = id.ItemUri });
            if (cached.Count > 0)
            {
                result.AddRange(cached);
                // Keeps the caller's StorageId and Breadcrumb but replaces ItemUri with the
                // remaining one, which is empty after a hit.
                id = new DriveItemId { StorageId = id.StorageId, ItemUri = remaining.ItemUri, Breadcrumb = id.Breadcrumb };
            }
        }
        if (!DriveStorageIdTools.IsInvalidOrRoot(id.StorageId))
        {
            // Try to read the item from cache
            (List<DriveItemId> cached, DriveItemId remaining) = await Drive_ResolveIDs_FromCache(new DriveItemId { StorageId = id.StorageId });
            if (cached.Count > 0)
            {
                result.AddRange(cached);
                // Likewise clears StorageId after a hit, while keeping the ItemUri left by the
                // first lookup.
                id = new DriveItemId { StorageId = remaining.StorageId, ItemUri = id.ItemUri, Breadcrumb = id.Breadcrumb };
            }
        }

        // The backend is called only when HasValues reports something left to resolve; otherwise
        // the cached entries are returned without touching it.
        if (id.HasValues)
        {
            // If not found in cache, query the backend for the storage ID
            List<DriveItemId> newIDs = await _backend.Drive_ResolveIDs(id);
            result.AddRange(newIDs);
            foreach (DriveItemId newID in newIDs)
            {
                // Update the cache with the new item
                if (!DriveStorageIdTools.IsInvalidOrRoot(newID.StorageId))
                {
                    // Results with an invalid or root StorageId are returned to the caller but not
                    // cached; passing true logs these as by-StorageId adds or updates.
                    UpdateCache(newID, true);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Raised for reads, adds, updates and clears; every invocation uses ?. so having no
    /// subscribers needs no check.
    /// </summary>
    public event EventHandler<DriveStorageIdToolsCacheEventArgs> CacheUpdated;
}
