using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API.GRPC
{
  public partial class GrpcApiAuthenticatedClient
  {
    /// <summary>Resolves a drive item id (storage id / item URI / breadcrumb) to the ids of its path.</summary>
    public async Task<List<cyroRel.Common.Drive.DriveItemId>> DriveResolveIds(cyroRel.Common.Drive.DriveItemId id, IHierarchyProviderState state)
    {
      var client = ProtoBuf.Grpc.Client.GrpcClientFactory.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>(Channel);
      var callCredentials = CreateCallCredentials(state);
      var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, callCredentials);
      return await client.DriveResolveIds(id, context) ?? new List<cyroRel.Common.Drive.DriveItemId>();
    }
  }
}
