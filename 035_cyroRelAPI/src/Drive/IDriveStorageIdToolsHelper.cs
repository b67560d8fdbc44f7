using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Common.Drive;

namespace cyroRel.API.Drive
{
    /// <summary>Resolves drive storage ids through the hierarchy provider (optionally cached).</summary>
    public interface IDriveStorageIdToolsHelper
    {
        Task<List<DriveItemId>> Drive_ResolveIDs(DriveItemId id);
        void ClearCache();
        // the rest of the members DriveStorageIdToolsHelper implements and DriveStorageIdToolsHelperService forwards
        int CacheCount { get; }
        Task<(List<DriveItemId> cachedPath, DriveItemId missingId)> Drive_ResolveIDs_FromCache(DriveItemId id);
        void UpdateCache(DriveItemId newId);
        event EventHandler<DriveStorageIdToolsCacheEventArgs> CacheUpdated;
    }
}
