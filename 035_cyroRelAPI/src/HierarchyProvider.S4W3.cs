// Added for the build (session 4, W3): the IHierarchyProvider member 065's FolderService calls and no part declared.
// Same shape as Element_DeleteAsync (Added/HierarchyProvider.Element.cs), whose logical delete this undoes: gRPC with the
// provider State when gRpcActive, else the NorneniaWCF operation of the same name.
using System;
using System.Threading.Tasks;
using cyroRel.Common;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    /// <summary>Restores a logically deleted folder from the recycle bin (RepositoryLogicalRestoreItem).</summary>
    public async Task<HierarchyProviderResult> DocumentFolder_UnDeleteElementAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch(nameof(DocumentFolder_UnDeleteElementAsync));
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.RepositoryLogicalRestoreItem(itemUri, State), parameters, nameof(DocumentFolder_UnDeleteElementAsync))
        : await WcfAsync(a => a.RepositoryLogicalRestoreItemAsync(itemUri), parameters, nameof(DocumentFolder_UnDeleteElementAsync));
      return new HierarchyProviderResult(taskResult, parameters());
    }
  }
}
