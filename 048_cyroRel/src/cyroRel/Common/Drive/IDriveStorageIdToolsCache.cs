/*
 * Contract for a cache of drive item ID resolutions. The cache can be queried, updated with a new
 * ID, counted and cleared, and it exposes a CacheUpdated event.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Common.Drive
{
    public interface IDriveStorageIdToolsCache
    {
        void ClearCache();
        int CacheCount { get; }
        Task<(List<DriveItemId>? ids, DriveItemId? id)> Drive_ResolveIDs_FromCache(DriveItemId id);
        void UpdateCache(DriveItemId newId);
        event System.EventHandler<DriveStorageIdToolsCacheEventArgs>? CacheUpdated;
    }
}
