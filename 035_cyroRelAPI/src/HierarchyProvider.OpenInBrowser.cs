// Added for the build (session 3): IDocumentProvider.Document_OpenInBrowserAsync, called by 003 DocListViewModelBase.OpenCloudSync_Execute
// (failure text Failure_OpenDocument_InCloud). The document's cloud address is what Document_GetCloudInfoAsync gives (065's
// DocumentService.GetCloudInfo hands the same CloudInfo.WebUrl to the browser client); it is opened with the default browser.
using System;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    /// <summary>Opens the document's cloud (web) address in the default browser: true once started, false when the document has none.</summary>
    public async Task<HierarchyProviderResult<bool>> Document_OpenInBrowserAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "ItemUri", itemUri } };
      var cloudInfo = await Document_GetCloudInfoAsync(itemUri);
      if (cloudInfo.IsFailure)
        return TaskResultTools.NewFailedHierarchyProviderResult<bool>(cloudInfo.Exception, parameters());
      if (string.IsNullOrEmpty(cloudInfo.Result?.WebUrl))
        return TaskResultTools.NewSuccessTaskResult(false).ToHierarchyProviderResult(parameters());
      try
      {
        using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(cloudInfo.Result.WebUrl) { UseShellExecute = true })) { }
      }
      catch (Exception ex)
      {
        return TaskResultTools.NewFailedHierarchyProviderResult<bool>(ex, parameters());
      }
      return TaskResultTools.NewSuccessTaskResult(true).ToHierarchyProviderResult(parameters());
    }
  }
}
