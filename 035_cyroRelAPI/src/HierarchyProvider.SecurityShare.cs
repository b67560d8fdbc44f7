/*
 * Security checks, ACL and rule changes and share operations, each forwarded to the service and
 * wrapped as a HierarchyProviderResult. Every async method builds a lazy parameter factory, times
 * itself, logs the parameters, then picks the transport. It sends over gRPC when gRpcActive is set
 * and otherwise over the WCF or UnifyWCF client. The TaskResult is converted into a
 * HierarchyProviderResult carrying the parameters, so callers see one result shape whichever
 * transport ran. The gRPC calls also carry State, and a few operations exist on one transport
 * only. The two synchronous right checks block on their async counterparts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Common;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.WCF;
using DocumentShareInfo = Nornenia.Unify.Common.DocumentShareInfo;
using ElementShareInfo = Nornenia.Unify.Common.ElementShareInfo;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    #region ISecurityProvider (synchronous)

    /// <summary>Synchronous document right check: <c>true</c> only when the check succeeded and the right is granted.</summary>
    public bool Security_IsAllowed(string docUriOrLink, DocumentRights right)
    {
      // The call goes through the ISecurityProvider interface and RunSync blocks the calling
      // thread until the async check finishes.
      HierarchyProviderResult<bool> result = AsyncHelpers.RunSync(() => ((ISecurityProvider)this).Security_IsAllowedAsync(docUriOrLink, right));
      // A failed check reads the same as a denied right. For example, a transport error with
      // IsSuccess false returns false even though no answer about the right came back.
      return result.IsSuccess && result.Result;
    }

    /// <summary>Synchronous folder right check: <c>true</c> only when the check succeeded and the right is granted.</summary>
    public bool Security_IsAllowed(string itemUri, FolderRights right)
    {
      // Same blocking pattern as the document overload, but the folder overload is called on the
      // instance directly.
      HierarchyProviderResult<bool> result = AsyncHelpers.RunSync(() => Security_IsAllowedAsync(itemUri, right));
      // Both success and the granted flag must hold; a failure result returns false.
      return result.IsSuccess && result.Result;
    }

    #endregion

    #region ISecurityProvider (ACL / rules)

    /// <summary>
    /// Returns the outcome only; a successful TaskResult carries no payload here.
    /// </summary>
    public async Task<HierarchyProviderResult> Security_RepositoryResetSecurityAsync(string itemUri)
    {
      // A factory rather than a collection, so the parameters are built each time it is invoked.
      // Here that is for logging, for the transport helper and once more to attach to the result.
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri } };
      // psw is disposed when the method returns, so the stopwatch spans the whole remote call
      // including the await.
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      // Reset sends only the item; it carries no rights.
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(c => c.RepositoryResetSecurity(itemUri, State), parameters)
        : await WcfAsync(c => c.RepositoryResetSecurityAsync(itemUri), parameters);
      // The parameter factory is invoked again so the returned result carries the same itemUri
      // that was sent.
      HierarchyProviderResult result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>
    /// The rights list and overwriteChildAcls are passed unchanged to whichever transport is
    /// active.
    /// </summary>
    public async Task<HierarchyProviderResult> Security_RepositorySetSecurityAsync(string itemUri, List<AssignedRights> rights, bool overwriteChildAcls)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx
        { { nameof(itemUri), itemUri }, { nameof(rights), rights }, { nameof(overwriteChildAcls), overwriteChildAcls } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      // Only the gRPC branch appends State; the WCF client takes just the three arguments.
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(c => c.RepositorySetSecurity(itemUri, rights, overwriteChildAcls, State), parameters)
        : await WcfAsync(c => c.RepositorySetSecurityAsync(itemUri, rights, overwriteChildAcls), parameters);
      HierarchyProviderResult result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>
    /// The whole ExtendedAcl object is sent as one argument, and it is also the only logged
    /// parameter.
    /// </summary>
    public async Task<HierarchyProviderResult> Security_RepositorySetExtendedSecurityAsync(ExtendedAcl extendedAcl)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(extendedAcl), extendedAcl } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(c => c.RepositorySetExtendedSecurity(extendedAcl, State), parameters)
        : await WcfAsync(c => c.RepositorySetExtendedSecurityAsync(extendedAcl), parameters);
      HierarchyProviderResult result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>
    /// Same shape as the reset call: only the item uri is sent, with State added on gRPC.
    /// </summary>
    public async Task<HierarchyProviderResult> Security_RepositoryReevaluateSecurityAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(c => c.RepositoryReevaluateSecurity(itemUri, State), parameters)
        : await WcfAsync(c => c.RepositoryReevaluateSecurityAsync(itemUri), parameters);
      HierarchyProviderResult result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>
    /// formatId travels with the item uri on both transports and is logged alongside it.
    /// </summary>
    public async Task<HierarchyProviderResult> Security_RepositoryReevaluateFormatRuleSecurityAsync(string itemUri, int formatId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(formatId), formatId } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(c => c.RepositoryReevaluateFormatRuleSecurity(itemUri, formatId, State), parameters)
        : await WcfAsync(c => c.RepositoryReevaluateFromatRuleSecurityAsync(itemUri, formatId), parameters);
      HierarchyProviderResult result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>Obsolete on the interface (compile error on use); only the WCF operation exists for it.</summary>
    public async Task<HierarchyProviderResult<bool>> Security_RepositorySetRulesOrder(string itemUri, List<int> ruleIdsInOrder)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(ruleIdsInOrder), ruleIdsInOrder } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      // There is no gRPC branch, so this request always goes over WCF even when gRpcActive is set.
      TaskResult<bool> taskResult = await WcfAsync(c => c.RepositorySetRulesOrderAsync(itemUri, ruleIdsInOrder), parameters);
      // The bool answer of the operation stays in the generic result rather than being turned into
      // success or failure.
      HierarchyProviderResult<bool> result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>The sites the current user may administer (an empty list when the server sends none).</summary>
    public async Task<HierarchyProviderResult<List<string>>> Security_ListAdministrableSitesAsync()
    {
      // The operation takes no arguments, so the parameter collection is empty and nothing is
      // logged before the call.
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<List<string>> taskResult = gRpcActive
        ? await GrpcAsync(c => c.ListAdministrableSites(State), parameters)
        : await WcfUnifyAsync(c => c.ListAdministrableSitesAsync(), parameters);
      // A successful reply with a null list becomes an empty list, so callers on the success path
      // need not null-check Result.
      HierarchyProviderResult<List<string>> result = taskResult.ToHierarchyProviderResultNotNull(a => a ?? new List<string>(), parameters());
      _log.MyDebug(() => result);
      return result;
    }

    #endregion

    #region IShareProvider

    /// <summary>Obsolete on the interface (compile error on use); only the UnifyWCF operation exists for it.</summary>
    public async Task<HierarchyProviderResult<Tuple<List<ElementShareInfo>, List<DocumentShareInfo>>>> Share_GetShareInfosAsync()
    {
      // Only the UnifyWCF operation is used, whatever gRpcActive says.
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<Tuple<List<ElementShareInfo>, List<DocumentShareInfo>>> taskResult = await WcfUnifyAsync(c => c.GetShareInfosAsync(), parameters);
      // The converted result is returned without the debug log the other methods write.
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>
    /// paging may be null and is passed as is to both transports.
    /// </summary>
    public async Task<HierarchyProviderResult<DocumentLockInfos>> Share_GetLockInfosWithLinksAsync(PagingOptions paging = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(paging), paging } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      // On gRPC the request is DocumentListLocksWithLinks with State appended; on UnifyWCF it is
      // the matching async operation.
      TaskResult<DocumentLockInfos> taskResult = gRpcActive
        ? await GrpcAsync(c => c.DocumentListLocksWithLinks(paging, State), parameters)
        : await WcfUnifyAsync(c => c.DocumentListLocksWithLinksAsync(paging), parameters);
      HierarchyProviderResult<DocumentLockInfos> result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>
    /// Checks the share name (webdav name) in the folder. A non-null result means the name is taken and carries the
    /// recommended name; gRPC: ValidateName in mode Share (the gRPC client gives null when nothing was found).
    /// </summary>
    public async Task<HierarchyProviderResult<NameUnique>> Share_CheckUniqueNameAsync(string itemUri, string webDavName)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(webDavName), webDavName } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      // On gRPC the check is a ValidateName call in Share mode, with the name before the item uri,
      // the reverse of the UnifyWCF argument order. The literal 0 is passed unchanged.
      TaskResult<NameUnique> taskResult = gRpcActive
        ? await GrpcAsync(c => c.ValidateName(cyroRel.Common.GRPC.ValidateNameMode.Share, webDavName, itemUri, 0, State), parameters)
        : await WcfUnifyAsync(c => c.HierarchyShareIsNameUniqueAsync(itemUri, webDavName), parameters);
      // A null NameUnique inside a successful result means the name is free, as the summary above
      // states.
      HierarchyProviderResult<NameUnique> result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>Creates the document share; the result is the share's item URI.</summary>
    public async Task<HierarchyProviderResult<string>> Share_CreateShareDocumentAsync(DocumentShareInfo shareInfo, bool disableMailNotification = false,
      List<int> notificationUsers = null, List<int> notificationGroups = null)
    {
      // All four notification arguments are logged; null recipient lists are passed on as null.
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx
        { { nameof(shareInfo), shareInfo }, { nameof(disableMailNotification), disableMailNotification }, { nameof(notificationUsers), notificationUsers }, { nameof(notificationGroups), notificationGroups } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      // Both transports receive the same four arguments; gRPC also gets State.
      TaskResult<string> taskResult = gRpcActive
        ? await GrpcAsync(c => c.ShareDocument(shareInfo, disableMailNotification, notificationUsers, notificationGroups, State), parameters)
        : await WcfUnifyAsync(c => c.ShareDocumentAsync(shareInfo, disableMailNotification, notificationUsers, notificationGroups), parameters);
      HierarchyProviderResult<string> result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>Creates the element (folder) share; the result is the share's item URI.</summary>
    public async Task<HierarchyProviderResult<string>> Share_CreateShareElementAsync(ElementShareInfo shareInfo, bool disableMailNotification = false,
      List<int> notificationUsers = null, List<int> notificationGroups = null)
    {
      // Mirrors the document share, but with an ElementShareInfo and the ShareElement operations.
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx
        { { nameof(shareInfo), shareInfo }, { nameof(disableMailNotification), disableMailNotification }, { nameof(notificationUsers), notificationUsers }, { nameof(notificationGroups), notificationGroups } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      // The returned string is the new share's item URI on either transport.
      TaskResult<string> taskResult = gRpcActive
        ? await GrpcAsync(c => c.ShareElement(shareInfo, disableMailNotification, notificationUsers, notificationGroups, State), parameters)
        : await WcfUnifyAsync(c => c.ShareElementAsync(shareInfo, disableMailNotification, notificationUsers, notificationGroups), parameters);
      HierarchyProviderResult<string> result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>Removes a share. The operation answers whether it removed the share; <c>false</c> gives a failed result.</summary>
    public async Task<HierarchyProviderResult> Share_RemoveShareAsync(string shareUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(shareUri), shareUri } };
      using var psw = StartStopWatch();
      _log.MyDebug(parameters);
      // The operation answers with a bool, which is converted below before the result is built.
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(c => c.ShareRemove(shareUri, State), parameters)
        : await WcfUnifyAsync(c => c.ShareRemoveAsync(shareUri), parameters);
      // Three cases: a transport failure passes through unchanged, and a success with true passes
      // through. A success with false is replaced by a failure wrapping an
      // InvalidOperationException that names shareUri. For example, shareUri "s1" answered false
      // yields a failed result with the message "The share 's1' was not removed."
      TaskResult removed = taskResult.IsSuccess && !taskResult.Result
        ? TaskResultTools.NewFailureTaskResult(new InvalidOperationException($"The share '{shareUri}' was not removed."))
        : taskResult;
      // The non-generic result drops the bool, so callers only see success or failure.
      HierarchyProviderResult result = removed.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    #endregion
  }
}
