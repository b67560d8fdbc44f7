// Added for the build (052 cyroRel.Shell, issue 21): the two IHierarchyProvider operations 052's Worker.DeleteFolder
// (Element_DeleteAsync(itemUri, permanently: true)) and Element.OnOpen (Document_OpenWithWebdavAsync) call and no part declared.
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading.Tasks;
using cyroRel.Common;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    /// <summary>
    /// Deletes the element; permanently = a physical delete (NorneniaWCF RepositoryDeleteItem, no recycle bin), after the
    /// dependent objects (reminders, links, subscriptions) when deleteDependentObjects is set; otherwise the logical
    /// Element_DeleteAsync(itemUri, deleteDependentObjects).
    /// </summary>
    public async Task<HierarchyProviderResult<bool>> Element_DeleteAsync(string itemUri, bool permanently, bool deleteDependentObjects = true)
    {
      if (!permanently)
        return await Element_DeleteAsync(itemUri, deleteDependentObjects);

      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => deleteDependentObjects);
      if (deleteDependentObjects)
      {
        TaskResult dependents = gRpcActive
          ? await GrpcAsync(a => a.DeleteItemDependentObjects(itemUri, State), parameters, nameof(Element_DeleteAsync))
          : await WcfUnifyAsync(a => a.DeleteItemDependentObjectsAsync(itemUri), parameters, nameof(Element_DeleteAsync));
        if (!dependents.IsSuccess)
          return TaskResultTools.NewFailureTaskResult<bool>(dependents.Exception).ToHierarchyProviderResult(parameters());
      }
      return await RepositoryDeleteItem_Internal(itemUri);
    }

    /// <summary>
    /// Opens the document from its WebDAV http URL with the program the shell associates with it. False (success) when the
    /// server gives no WebDAV URL, so the caller can fall back to a download; a failure when the URL cannot be read.
    /// </summary>
    public async Task<HierarchyProviderResult<bool>> Document_OpenWithWebdavAsync(HierarchyDocument document)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => document.ItemUri);
      var url = await Document_GetWebDavHttpUrlAsync(document.ItemUri);
      if (url.IsFailure)
        return TaskResultTools.NewFailureTaskResult<bool>(url.Exception).ToHierarchyProviderResult(parameters());
      if (string.IsNullOrEmpty(url.Result))
        return TaskResultTools.NewSuccessTaskResult(false).ToHierarchyProviderResult(parameters());
      try
      {
        using (Process.Start(new ProcessStartInfo(url.Result) { UseShellExecute = true })) { }
        return TaskResultTools.NewSuccessTaskResult(true).ToHierarchyProviderResult(parameters());
      }
      catch (Exception ex)
      {
        return TaskResultTools.NewFailureTaskResult<bool>(ex).ToHierarchyProviderResult(parameters());
      }
    }
  }
}
