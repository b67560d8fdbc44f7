// Added for the build (session 3, 003 cyroRel.Forms): IHierarchyProvider members 003 (and 046/066) call that no part implemented.
// - Document_OpenAsync: 003 DocumentOpen uses it for the current, not deleted, not linked version and Document_DownloadAndOpenAsync
//   for every other case; 052/066 open a document through its WebDAV URL (Document_OpenWithWebdavAsync, which reports false when the
//   server gives no such URL "so the caller can fall back to a download"). So: WebDAV first, else download and open.
// - ElementFormat_GetLookupValuesAsync: NorneniaWCF GetLookupValues(lookupRepositoryID, keyword, parentKeyword) (no gRPC operation).
// - GetCurrentUserNameOrIdForLogging: the signed-in user for log lines (003 SearchViewModel, SearchFormWizardViewModel, ReminderListViewModel).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using Nornenia.Unify.WCF;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    /// <summary>Opens the document for editing: through its WebDAV URL, else downloaded to a temp file (true once it is opened).</summary>
    public async Task<HierarchyProviderResult<bool>> Document_OpenAsync(HierarchyDocument document)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => document.ItemUri);
      using var psw = StartStopWatch(this, nameof(Document_OpenAsync));
      var webDav = await Document_OpenWithWebdavAsync(document);
      if (webDav.IsFailure || webDav.Result)
        return webDav;
      var downloaded = await Document_DownloadAndOpenAsync(document.ItemUri, document.WebDavName);
      return downloaded.IsFailure
        ? TaskResultTools.NewFailureTaskResult<bool>(downloaded.Exception).ToHierarchyProviderResult(parameters())
        : TaskResultTools.NewSuccessTaskResult(true).ToHierarchyProviderResult(parameters());
    }

    /// <summary>The rows of lookup repository <paramref name="lookupRepositoryId"/> (keys SEQID, PARENTSEQID, VALUE and further columns),
    /// filtered by keyword / parent keyword when given.</summary>
    public async Task<HierarchyProviderResult<List<Dictionary<string, string>>>> ElementFormat_GetLookupValuesAsync(int lookupRepositoryId, string keyword = null, string parentKeyword = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => lookupRepositoryId, () => keyword, () => parentKeyword);
      using var psw = StartStopWatch(this, nameof(ElementFormat_GetLookupValuesAsync));
      return (await WcfAsync(c => c.GetLookupValuesAsync(lookupRepositoryId, keyword, parentKeyword), parameters, nameof(ElementFormat_GetLookupValuesAsync)))
        .ToHierarchyProviderResult(parameters());
    }
  }
}
