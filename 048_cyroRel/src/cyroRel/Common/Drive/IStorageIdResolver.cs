/*
 * Asynchronously resolves one drive item ID into a list of DriveItemId values; the list is
 * declared non-null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Common.Drive
{
    public interface IStorageIdResolver
    {
        Task<List<DriveItemId>> Drive_ResolveIDs(DriveItemId id);
    }
}
