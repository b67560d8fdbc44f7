using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    /// <summary>IStorageIdResolver: resolves the id through the gRPC DriveResolveIds operation (exceptions propagate, as DriveStorageIdTools expects).</summary>
    public Task<List<cyroRel.Common.Drive.DriveItemId>> Drive_ResolveIDs(cyroRel.Common.Drive.DriveItemId id)
      => Client.DriveResolveIds(id, State);
  }
}
