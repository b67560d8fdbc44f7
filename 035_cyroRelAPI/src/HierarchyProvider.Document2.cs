using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Common;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using NameUnique = cyroRel.Common.NameUnique;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    #region Document

    /// <summary>The document of the item URI (gRPC/UnifyWCF GetDocument); deleted documents only when asked for.</summary>
    public async Task<HierarchyProviderResult<HierarchyDocument>> Document_GetByItemUriAsync(string documentItemUri, bool returnDeleted = false)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => documentItemUri, () => returnDeleted);
      using var psw = StartStopWatch();
      TaskResult<HierarchyDocument> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetDocument(documentItemUri, returnDeleted, State), parameters)
        : await WcfUnifyAsync(a => a.GetDocumentAsync(documentItemUri, returnDeleted), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Whether webDavName is free (unique) for a new document in the parent element (ValidateName DocumentForCreate).</summary>
    public async Task<HierarchyProviderResult<NameUnique>> Document_ValidateNameForCreateAsync(string webDavName, string parentItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => webDavName, () => parentItemUri);
      using var psw = StartStopWatch();
      TaskResult<NameUnique> taskResult = gRpcActive
        ? await GrpcAsync(async a => await a.ValidateName(cyroRel.Common.GRPC.ValidateNameMode.DocumentForCreate, webDavName, parentItemUri, 0, State), parameters)
        : await WcfUnifyAsync(a => a.ValidateDocumentNameForCreateAsync(webDavName, parentItemUri), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    #endregion

    #region ElementFormat

    public async Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByIdAsync(int formatId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => formatId);
      using var psw = StartStopWatch();
      TaskResult<ElementFormat> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetElementFormat(formatId, State), parameters)
        : await WcfUnifyAsync(a => a.GetElementFormatAsync(formatId), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByItemUriAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch();
      TaskResult<ElementFormat> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetElementFormatByItemUri(itemUri, State), parameters)
        : await WcfUnifyAsync(a => a.GetElementFormatByItemUriAsync(itemUri), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<List<ElementFormatInfo>>> ElementFormat_ListMultipleAsync(ElementType type, int siteId, int hierarchyId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => type, () => siteId, () => hierarchyId);
      using var psw = StartStopWatch();
      TaskResult<List<ElementFormatInfo>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ListElementFormatsHierarchy(type, siteId, hierarchyId, State), parameters)
        : await WcfUnifyAsync(a => a.ListElementFormatsHierarchyAsync(type, siteId, hierarchyId), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<ElementFormatInfo>, List<ElementFormatInfo>>(a => a ?? new List<ElementFormatInfo>(), parameters());
    }

    public async Task<HierarchyProviderResult<List<ElementFormatInfoWithCount>>> ElementFormat_ListMultipleForElementAsync(HierarchyElement element, ElementType type, bool listAllElementTypes)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => element.ItemUri, () => type, () => listAllElementTypes);
      using var psw = StartStopWatch();
      TaskResult<List<ElementFormatInfoWithCount>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ListElementFormatsForElement(element, type, listAllElementTypes, State), parameters)
        : await WcfUnifyAsync(a => a.ListElementFormatsForElementAsync(element, type, listAllElementTypes), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<ElementFormatInfoWithCount>, List<ElementFormatInfoWithCount>>(a => a ?? new List<ElementFormatInfoWithCount>(), parameters());
    }

    /// <summary>Creates the format (UnifyWCF CreateElementFormat; the gRPC contract has no format administration); the new format id.</summary>
    public async Task<HierarchyProviderResult<int>> ElementFormat_CreateAsync(ElementFormat elementFormat)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => elementFormat.Id);
      using var psw = StartStopWatch();
      TaskResult<int> taskResult = await WcfUnifyAsync(a => a.CreateElementFormatAsync(elementFormat), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> ElementFormat_ModifyAsync(ElementFormat format)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => format.Id);
      using var psw = StartStopWatch();
      TaskResult<bool> taskResult = await WcfUnifyAsync(a => a.ModifyElementFormatAsync(format), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<int>> ElementFormat_DeleteAsync(int elementFormatId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => elementFormatId);
      using var psw = StartStopWatch();
      TaskResult<int> taskResult = await WcfUnifyAsync(a => a.DeleteElementFormatAsync(elementFormatId), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<List<int>>> ElementFormat_ApplyAsync(HierarchyElement element, ElementFormatScope scope, ElementFormatInfo formatInfo)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => element.ItemUri, () => scope, () => formatInfo.FormatId);
      using var psw = StartStopWatch();
      TaskResult<List<int>> taskResult = await WcfUnifyAsync(a => a.ApplyElementFormatAsync(element, scope, formatInfo), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<int>, List<int>>(a => a ?? new List<int>(), parameters());
    }

    public async Task<HierarchyProviderResult<List<MailFieldViewSettings>>> ElementFormat_GetMailFieldViewSettings()
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<List<MailFieldViewSettings>> taskResult = await WcfUnifyAsync(a => a.GetMailFieldViewSettingsAsync(), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<MailFieldViewSettings>, List<MailFieldViewSettings>>(a => a ?? new List<MailFieldViewSettings>(), parameters());
    }

    /// <summary>The lookup repositories as (id, name): NorneniaWCF AdminGetLookupTableRepositoriesSummary (the (id, name)
    /// summary the callers — 046 ModuleCache, PurgeRequest, 003 FieldSelection — read). A null list becomes empty.</summary>
    public async Task<HierarchyProviderResult<List<KeyValuePair<int, string>>>> ElementFormat_GetLookupRepositoriesAsync()
      => (await WcfAsync(c => c.AdminGetLookupTableRepositoriesSummaryAsync(), null, nameof(ElementFormat_GetLookupRepositoriesAsync)))
        .ToHierarchyProviderResultNotNull(a => a ?? new List<KeyValuePair<int, string>>());

    /// <summary>The rows of lookup repository <paramref name="lookupRepositoryId"/> (keys SEQID, PARENTSEQID, VALUE and further columns),
    /// filtered by keyword / parent keyword when given (NorneniaWCF GetLookupValues; the gRPC contract has no such operation).</summary>
    public async Task<HierarchyProviderResult<List<Dictionary<string, string>>>> ElementFormat_GetLookupValuesAsync(int lookupRepositoryId, string keyword = null, string parentKeyword = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => lookupRepositoryId, () => keyword, () => parentKeyword);
      using var psw = StartStopWatch(this, nameof(ElementFormat_GetLookupValuesAsync));
      return (await WcfAsync(c => c.GetLookupValuesAsync(lookupRepositoryId, keyword, parentKeyword), parameters, nameof(ElementFormat_GetLookupValuesAsync)))
        .ToHierarchyProviderResult(parameters());
    }

    /// <summary>
    /// The element formats a kid of an element of <paramref name="parentFormat"/> may have (003 Kids plugin configuration): those of
    /// every element type allowed below the format's type (HierarchyElement.AllowedChildTypes, as the configuration's own fallback
    /// list), each listed with ElementFormat_ListMultipleAsync in the format's site and hierarchy. The first failure is returned as is.
    /// </summary>
    public async Task<HierarchyProviderResult<List<ElementFormatInfo>>> ElementFormat_ListMultipleForElementFormatAsync(ElementFormat parentFormat)
    {
      ArgumentNullException.ThrowIfNull(parentFormat);
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => parentFormat.Id, () => parentFormat.ElementType, () => parentFormat.SiteId, () => parentFormat.HierarchyId);
      var all = new List<ElementFormatInfo>();
      foreach (var type in HierarchyElement.AllowedChildTypes(parentFormat.ElementType))
      {
        var formats = await ElementFormat_ListMultipleAsync(type, parentFormat.SiteId, parentFormat.HierarchyId);
        if (!formats.IsSuccess)
          return formats;
        all.AddRange(formats.Result);
      }
      return TaskResultTools.NewSuccessTaskResult(all).ToHierarchyProviderResult(parameters());
    }

    #endregion

    #region PurgeRequest (UnifyWCF PurgeJob_*; the gRPC contract has no purge operations)

    public async Task<HierarchyProviderResult<string>> PurgeRequest_FindForUser()
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<string> taskResult = await WcfUnifyAsync(a => a.PurgeJob_RequestFindAsync(), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>
    /// PurgeJob_CreateRequest: the server assigns the id; the request folder goes as the work order, priority 0.
    /// The operation has no element type: elementType is not sent (the server's purge template decides).
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
    public async Task<HierarchyProviderResult<string>> PurgeRequest_CreateAsync(string name, string description, bool recursive = false, ItemURI auditLocation = null,
      ElementType elementType = ElementType.All, ItemURI requestFolder = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => name, () => description, () => recursive, () => auditLocation, () => elementType, () => requestFolder);
      using var psw = StartStopWatch();
      TaskResult<string> taskResult = await WcfUnifyAsync(a => a.PurgeJob_CreateRequestAsync(null, name, description, requestFolder?.ToString(),
        auditLocation?.ToString(), recursive, 0), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult> PurgeRequest_AddItemsAsync(string purgeId, List<string> uris)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => purgeId, () => uris == null ? 0 : uris.Count);
      using var psw = StartStopWatch();
      TaskResult taskResult = await WcfUnifyAsync(a => a.PurgeJob_AddItemsToRequestAsync(purgeId, uris), parameters);
      return new HierarchyProviderResult(taskResult, parameters());
    }

    /// <summary>
    /// Ends the 'Prepare' (New) state of the request: UnifyWCF PurgeJob_GetRequest, status set to ConfirmationPending (the confirmation
    /// workflow the caller starts decides) or, withoutWorkflow, to ConfirmationOk (evaluation and purge job run at once), PurgeJob_ChangeRequest.
    /// </summary>
    public async Task<HierarchyProviderResult> PurgeRequest_FinishAsync(string purgeId, bool withoutWorkflow = false)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => purgeId, () => withoutWorkflow);
      using var psw = StartStopWatch();
      TaskResult taskResult = await WcfUnifyAsync(async a =>
      {
        var request = await a.PurgeJob_GetRequestAsync(purgeId, true)
          ?? throw new InvalidOperationException($"Purge request '{purgeId}' not found.");
        if (request.Status != cyroRel.Common.Purge.PurgeStatus.New)
          throw new InvalidOperationException($"Purge request '{purgeId}' is not in the 'Prepare' state (status {request.Status}).");
        request.Status = withoutWorkflow ? cyroRel.Common.Purge.PurgeStatus.ConfirmationOk : cyroRel.Common.Purge.PurgeStatus.ConfirmationPending;
        await a.PurgeJob_ChangeRequestAsync(request);
      }, parameters);
      return new HierarchyProviderResult(taskResult, parameters());
    }

    public async Task<HierarchyProviderResult<int>> PurgeRequest_AddItemsByQueryJobAsync(string purgeId, SearchQuery searchQuery)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => purgeId);
      using var psw = StartStopWatch();
      TaskResult<int> taskResult = await WcfUnifyAsync(a => a.PurgeJob_AddItemsByQueryJobAsync(purgeId, searchQuery), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Deletes a purge request (UnifyWCF PurgeJob_Delete; the gRPC contract has no purge operation).</summary>
    public async Task<HierarchyProviderResult> PurgeRequest_DeleteAsync(string purgeId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => purgeId);
      using var psw = StartStopWatch(this, nameof(PurgeRequest_DeleteAsync));
      TaskResult taskRes = await WcfUnifyAsync(a => a.PurgeJob_DeleteAsync(purgeId), parameters, nameof(PurgeRequest_DeleteAsync));
      return new HierarchyProviderResult(taskRes, parameters());
    }

    /// <summary>
    /// Ensures one lookup repository of the purge module (src/HierarchyProvider.Lookup.cs PurgeRequest_EnsureLookupsAsync calls it),
    /// as src/HierarchyProviderInternal.cs PurgeRequest_EnsureLookupsAsync (not built) does: the tenant's repository named
    /// definitionUri is looked up; if none, it is created as a view over viewUri. Failures are logged and rethrown.
    /// </summary>
    private async Task EnsurePurgeLookupRepositoryAsync(string definitionUri, int tenantId, string viewUri, string viewDisplayName)
    {
      try
      {
        var allLookups = (await WcfAsync(a => a.AdminGetLookupRepositoriesAsync(tenantId), includeTakeValueToLogText: "PurgeRequest_EnsureLookupsAsync")).ResultOrThrow("PurgeRequest_EnsureLookupsAsync");
        var requestRep = allLookups?.FirstOrDefault(r => r.RepositoryName == definitionUri);
        if (requestRep == null)
        {
          requestRep = new cyroRel.API.Service.LookupRepository { TenantId = tenantId, RepositoryName = definitionUri, Owner = null, RepositoryDesc = viewDisplayName, TableName = viewUri, IsView = true };
          requestRep.RepositoryId = (await WcfAsync(a => a.AdminCreateLookupRepositoryAsync(requestRep), includeTakeValueToLogText: "PurgeRequest_EnsureLookupsAsync")).ResultOrThrow("PurgeRequest_EnsureLookupsAsync");
          _log.InfoCmn(() => $"PurgeRequest: Created Repository '{requestRep.RepositoryName}' for '{requestRep.TableName}', got id: {requestRep.RepositoryId}", "PurgeRequest_EnsureLookupsAsync");
        }
        else
        {
          _log.InfoCmn(() => $"PurgeRequest: found Repository '{requestRep.RepositoryName}' for '{requestRep.TableName}', with id: {requestRep.RepositoryId}", "PurgeRequest_EnsureLookupsAsync");
        }
      }
      catch (Exception ex)
      {
        _log.Error($"Error creating the lookup {definitionUri}!", ex);
        throw;
      }
    }

    #endregion
  }
}

namespace cyroRel.API
{
  using CustomAction = Nornenia.API.CustomAction;
  using CustomActionList = Nornenia.API.CustomActionList;
  using ElementLink = cyroRel.Common.ElementLink;
  using DocumentDeleteResult = Nornenia.WCF.DocumentDeleteResult;

  // Document_*/ElementLink_*/CustomMenuAction_* members the repo calls (003, 046, 049, 052, 065, 066), typed as the callers read them.
  public partial class HierarchyProvider
  {
    #region Document (more)

    public async Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetVersionsAsync(string documentItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => documentItemUri);
      using var psw = StartStopWatch();
      TaskResult<List<HierarchyDocument>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetDocumentVersions(documentItemUri, State), parameters)
        : await WcfUnifyAsync(a => a.GetDocumentVersionsAsync(documentItemUri), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetMultipleAsync(List<string> itemUris, bool returnDeleted = false, bool returnRemaining = false)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUris == null ? 0 : itemUris.Count, () => returnDeleted, () => returnRemaining);
      using var psw = StartStopWatch();
      TaskResult<List<HierarchyDocument>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetMultipleDocuments(itemUris, returnDeleted, returnRemaining, State), parameters)
        : await WcfUnifyAsync(a => a.GetMultipleDocumentsAsync(itemUris, returnDeleted, returnRemaining), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>The documents of the element, links included.</summary>
    public async Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetWithLinksAsync(string elementItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => elementItemUri);
      using var psw = StartStopWatch();
      TaskResult<List<HierarchyDocument>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.Document_GetWithLinks(elementItemUri, State), parameters)
        : await WcfUnifyAsync(a => a.GetDocumentsWithLinksAsync(elementItemUri), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<List<MailBoxDocument>>> Document_GetMailBoxDocumentsAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch();
      TaskResult<List<MailBoxDocument>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetMailBoxDocuments(itemUri, State), parameters)
        : await WcfUnifyAsync(a => a.GetMailBoxDocumentsAsync(itemUri), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<MailBoxDocument>> Document_GetMailBoxDocumentAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch();
      TaskResult<MailBoxDocument> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetMailBoxDocument(itemUri, State), parameters)
        : await WcfUnifyAsync(a => a.GetMailBoxDocumentAsync(itemUri), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Documents with the same content hash.</summary>
    public async Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetRelatedAsync(string hash)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => hash);
      using var psw = StartStopWatch();
      TaskResult<List<HierarchyDocument>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetRelatedDocuments(hash, State), parameters)
        : await WcfUnifyAsync(a => a.GetRelatedDocumentsAsync(hash), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<byte[]>> Document_GetThumbnailAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch();
      TaskResult<byte[]> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetDocumentThumbnail(itemUri, State), parameters)
        : await WcfAsync(a => a.GetDocumentThumbnailAsync(itemUri), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<NameUnique>> Document_ValidateNameForUpdateAsync(string newWebDavName, string documentItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => newWebDavName, () => documentItemUri);
      using var psw = StartStopWatch();
      TaskResult<NameUnique> taskResult = gRpcActive
        ? await GrpcAsync(async a => await a.ValidateName(cyroRel.Common.GRPC.ValidateNameMode.DocumentForUpdate, newWebDavName, documentItemUri, 0, State), parameters)
        : await WcfUnifyAsync(a => a.ValidateDocumentNameForUpdateAsync(newWebDavName, documentItemUri), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Checks the document out for the current user (userMachineName: optional machine name stored with the lock).</summary>
    public async Task<HierarchyProviderResult> Document_LockAsync(string itemUri, string userMachineName = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => userMachineName);
      using var psw = StartStopWatch();
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.DocumentLock(itemUri, userMachineName, State), parameters)
        : await WcfAsync(a => a.DocumentLockAsync(itemUri, userMachineName), parameters);
      return new HierarchyProviderResult(taskResult, parameters());
    }

    public async Task<HierarchyProviderResult> Document_UnlockAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch();
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.DocumentUnlock(itemUri, State), parameters)
        : await WcfAsync(a => a.DocumentUnlockAsync(itemUri), parameters);
      return new HierarchyProviderResult(taskResult, parameters());
    }

    /// <summary>Deletes the documents logically (recycle bin; Document_UnDeleteElementAsync restores them).</summary>
    public async Task<HierarchyProviderResult> Document_DeleteAsync(List<string> itemUris)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => string.Join(";", itemUris ?? new List<string>()));
      using var psw = StartStopWatch();
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.DocumentDeleteLogical(itemUris, State), parameters)
        : await WcfAsync(a => a.DocumentDeleteLogicalAsync(itemUris), parameters);
      return new HierarchyProviderResult(taskResult, parameters());
    }

    public async Task<HierarchyProviderResult> Document_UnDeleteElementAsync(List<string> itemUris)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => string.Join(";", itemUris ?? new List<string>()));
      using var psw = StartStopWatch();
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.DocumentRestoreLogical(itemUris, State), parameters)
        : await WcfAsync(a => a.DocumentRestoreLogicalAsync(itemUris), parameters);
      return new HierarchyProviderResult(taskResult, parameters());
    }

    /// <summary>Deletes the documents definitely (DocumentDelete with purge).</summary>
    public async Task<HierarchyProviderResult<DocumentDeleteResult>> Document_DeleteDefiniteAsync(List<string> itemUris)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => string.Join(";", itemUris ?? new List<string>()));
      using var psw = StartStopWatch();
      TaskResult<DocumentDeleteResult> taskResult = gRpcActive
        ? await GrpcAsync(a => a.DocumentDelete(itemUris, true, State), parameters)
        : await WcfAsync(a => a.DocumentDeleteAsync(itemUris, true), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Deletes all versions of the document but keepVersions (DocumentCleanupVersion); the result names a version that could not be purged.</summary>
    public async Task<HierarchyProviderResult<DocumentDeleteResult.FailedPurgedItem>> Document_DeleteVersionsAsync(string documentItemUri, List<int> keepVersions)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => documentItemUri, () => string.Join(",", keepVersions ?? new List<int>()));
      using var psw = StartStopWatch();
      TaskResult<DocumentDeleteResult.FailedPurgedItem> taskResult = gRpcActive
        ? await GrpcAsync(async a => await a.DocumentCleanupVersion(documentItemUri, keepVersions, State), parameters)
        : await WcfAsync(a => a.DocumentCleanupVersionAsync(documentItemUri, keepVersions), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>The documents shared with the current user (UnifyWCF GetSharedHierarchyDocuments).</summary>
    public async Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetSharedAsync()
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<List<HierarchyDocument>> taskResult = await WcfUnifyAsync(a => a.GetSharedHierarchyDocumentsAsync(), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>The documents in the user's basket (UnifyWCF GetBasketDocuments).</summary>
    public async Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetBasketAsync()
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<List<HierarchyDocument>> taskResult = await WcfUnifyAsync(a => a.GetBasketDocumentsAsync(), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> Document_ClearBasketAsync()
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<bool> taskResult = await WcfUnifyAsync(a => a.ClearBasketAsync(), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    #endregion

    #region ElementLink (favourites, recent items, search terms, subscriptions)

    private async Task<HierarchyProviderResult<bool>> ElementLinkAddAsync(string itemUri, string name, Nornenia.Archive.API.LinkType linkType, string methodName)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => name, () => linkType);
      using var psw = StartStopWatch(methodName);
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserAddElementLink(itemUri, name, linkType, State), parameters, methodName)
        : await WcfAsync(a => a.UserAddElementLinkAsync(itemUri, name, (cyroRel.API.Service.LinkType)linkType), parameters, methodName);
      if (linkType == Nornenia.Archive.API.LinkType.Favorite) _favoriteItemUris = null;
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    private async Task<HierarchyProviderResult<bool>> ElementLinkRemoveAsync(string itemUri, Nornenia.Archive.API.LinkType linkType, string methodName)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => linkType);
      using var psw = StartStopWatch(methodName);
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserRemoveElementLinkByUri(itemUri, linkType, State), parameters, methodName)
        : await WcfAsync(a => a.UserRemoveElementLinkByUriAsync(itemUri, (cyroRel.API.Service.LinkType)linkType), parameters, methodName);
      if (linkType == Nornenia.Archive.API.LinkType.Favorite) _favoriteItemUris = null;
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public Task<HierarchyProviderResult<bool>> ElementLink_AddFavoriteAsync(string itemUri, string name)
      => ElementLinkAddAsync(itemUri, name, Nornenia.Archive.API.LinkType.Favorite, nameof(ElementLink_AddFavoriteAsync));

    public Task<HierarchyProviderResult<bool>> ElementLink_RemoveFavoriteAsync(string itemUri)
      => ElementLinkRemoveAsync(itemUri, Nornenia.Archive.API.LinkType.Favorite, nameof(ElementLink_RemoveFavoriteAsync));

    public Task<HierarchyProviderResult<bool>> ElementLink_AddRecentAsync(string itemUri, string name)
      => ElementLinkAddAsync(itemUri, name, Nornenia.Archive.API.LinkType.Recent, nameof(ElementLink_AddRecentAsync));

    public async Task<HierarchyProviderResult<List<string>>> ElementLink_GetFavoriteItemUrisAsync()
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<List<string>> taskResult = await WcfUnifyAsync(a => a.GetFavoriteItemUrisAsync(), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<string>, List<string>>(a => a ?? new List<string>(), parameters());
    }

    /// <summary>The user's favourite folders, links resolved (UnifyWCF GetFavoriteElementsWithLinks).</summary>
    public async Task<HierarchyProviderResult<List<HierarchyElement>>> ElementLink_GetFolderFavoritesWithLinksAsync()
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<List<HierarchyElement>> taskResult = await WcfUnifyAsync(a => a.GetFavoriteElementsWithLinksAsync(), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<HierarchyElement>, List<HierarchyElement>>(a => a ?? new List<HierarchyElement>(), parameters());
    }

    public async Task<HierarchyProviderResult<List<RecentHierarchyItem>>> ElementLink_GetRecentFoldersWithLinksAsync()
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<List<RecentHierarchyItem>> taskResult = await WcfUnifyAsync(a => a.GetRecentFoldersWithLinksAsync(), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<RecentHierarchyItem>, List<RecentHierarchyItem>>(a => a ?? new List<RecentHierarchyItem>(), parameters());
    }

    /// <summary>The user's last search terms (count: how many, newest first).</summary>
    public async Task<HierarchyProviderResult<List<RecentSearchItem>>> ElementLink_GetRecentSearchTermsAsync(int count = 20)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => count);
      using var psw = StartStopWatch();
      TaskResult<List<RecentSearchItem>> taskResult = await WcfUnifyAsync(a => a.GetRecentSearchTermsAsync(count), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<RecentSearchItem>, List<RecentSearchItem>>(a => a ?? new List<RecentSearchItem>(), parameters());
    }

    /// <summary>The user's saved (favourite) search terms; count null: all.</summary>
    public async Task<HierarchyProviderResult<List<FavoriteSearchItem>>> ElementLink_GetFavoriteSearchTermsAsync(int? count = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => count);
      using var psw = StartStopWatch();
      TaskResult<List<FavoriteSearchItem>> taskResult = await WcfUnifyAsync(a => a.GetFavoriteSearchTermsAsync(count), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<FavoriteSearchItem>, List<FavoriteSearchItem>>(a => a ?? new List<FavoriteSearchItem>(), parameters());
    }

    public async Task<HierarchyProviderResult<int>> ElementLink_SaveSearchTermAsRecentAsync(string term)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => term);
      using var psw = StartStopWatch();
      TaskResult<int> taskResult = gRpcActive
        ? await GrpcAsync(a => a.SaveSearchTermAsRecent(term, State), parameters)
        : await WcfUnifyAsync(a => a.SaveSearchTermAsRecentAsync(term), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<int>> ElementLink_SaveSearchTermAsFavoriteAsync(string term, string name)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => term, () => name);
      using var psw = StartStopWatch();
      TaskResult<int> taskResult = gRpcActive
        ? await GrpcAsync(a => a.SaveSearchTermAsFavorite(term, name, State), parameters)
        : await WcfUnifyAsync(a => a.SaveSearchTermAsFavoriteAsync(term, name), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult> ElementLink_RemoveSearchTermFromFavoritesAsync(int linkId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => linkId);
      using var psw = StartStopWatch();
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.RemoveSearchTermFromFavorites(linkId, State), parameters)
        : await WcfUnifyAsync(a => a.RemoveSearchTermFromFavoritesAsync(linkId), parameters);
      return new HierarchyProviderResult(taskResult, parameters());
    }

    public async Task<HierarchyProviderResult<List<ElementLink>>> ElementLink_GetSubscriptions()
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx();
      using var psw = StartStopWatch();
      TaskResult<List<ElementLink>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserGetSubscriptions(State), parameters)
        : await WcfAsync(a => a.UserGetSubscriptionsAsync(), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<ElementLink>, List<ElementLink>>(a => a ?? new List<ElementLink>(), parameters());
    }

    /// <summary>Subscribes the current user to the item (no target user/group: both ids 0, "not sent").</summary>
    public async Task<HierarchyProviderResult<bool>> ElementLink_AddUserSubscription(string itemUri, string name)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => name);
      using var psw = StartStopWatch();
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserAddSubscription(itemUri, name, 0, 0, State), parameters)
        : await WcfAsync(a => a.UserAddSubscriptionAsync(itemUri, name, 0, 0), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> ElementLink_RemoveSubscription(int linkId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => linkId);
      using var psw = StartStopWatch();
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserRemoveSubscription(linkId, State), parameters)
        : await WcfAsync(a => a.UserRemoveSubscriptionAsync(linkId), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    #endregion

    #region CustomMenuAction

    /// <summary>The custom menu actions of a pagelet (userId/tenantId 0: the current user's / all tenants).</summary>
    public async Task<HierarchyProviderResult<CustomActionList>> CustomMenuAction_GetAsync(string pagelet, int userId = 0, int tenantId = 0)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => pagelet, () => userId, () => tenantId);
      using var psw = StartStopWatch();
      TaskResult<CustomActionList> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetActionsByDepartment(pagelet, userId, tenantId, State), parameters)
        : await WcfAsync(async a => new CustomActionList(await a.GetActionsByDepartmentAsync(pagelet, tenantId, userId) ?? new List<CustomAction>()), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<CustomActionList>> CustomMenuAction_GetMultipleAsync(List<string> pagelets, int userId = 0)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => string.Join(";", pagelets ?? new List<string>()), () => userId);
      using var psw = StartStopWatch();
      TaskResult<CustomActionList> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetActionsMultiple(pagelets, userId, State), parameters)
        : await WcfAsync(async a => new CustomActionList(await a.GetActionsMultipleAsync(pagelets, userId) ?? new List<CustomAction>()), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Creates the action; the result is its new id.</summary>
    public async Task<HierarchyProviderResult<int>> CustomMenuAction_CreateAsync(CustomAction action)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => action);
      using var psw = StartStopWatch();
      TaskResult<int> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ActionCreate(action, State), parameters)
        : await WcfAsync(a => a.ActionCreateAsync(action), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult> CustomMenuAction_DeleteAsync(CustomAction action)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => action);
      using var psw = StartStopWatch();
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.ActionDelete(action, State), parameters)
        : await WcfAsync(a => a.ActionDeleteAsync(action), parameters);
      return new HierarchyProviderResult(taskResult, parameters());
    }

    #endregion
  }
}

namespace cyroRel.API
{
  // WebDAV path <-> item URI resolution that GetWebDavFromUri / GetUriFromWebDav / ShellExtension_* call.
  public partial class HierarchyProvider
  {
    /// <summary>The WebDAV full path of an item URI (gRPC/NorneniaWCF WebDavResolveUriToFullPath).</summary>
    private Task<TaskResult<string>> WebDavResolveUriToFullPath(string uri, Func<NameValueCollectionEx> parameters,
      [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
      => WcfGrpcAsync(a => a.WebDavResolveUriToFullPathAsync(uri), a => a.WebDavResolveUriToFullPath(uri, State), parameters, methodName);

    /// <summary>The item URI of a WebDAV full path (gRPC/NorneniaWCF WebDavResolveFullPathToUri).</summary>
    private Task<TaskResult<string>> WebDavResolveFullPathToUri(string path, Func<NameValueCollectionEx> parameters,
      [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
      => WcfGrpcAsync(a => a.WebDavResolveFullPathToUriAsync(path), a => a.WebDavResolveFullPathToUri(path, State), parameters, methodName);
  }
}

namespace cyroRel.API
{
  // IShellExtensionProvider: the interface's one/two-argument forms over
  // ShellExtension_GetPathFromItemUriAsync(rootPath, itemUri, pathOnDisk) (HierarchyProvider.ShellExtensionp.cs).
  public partial class HierarchyProvider
  {
    /// <summary>The provider's own values logged with every ShellExtension/Share/Security call: environment and impersonated user.</summary>
    private System.Linq.Expressions.Expression<Func<object>>[] GetProperties()
      => new System.Linq.Expressions.Expression<Func<object>>[]
      {
        () => Configuration != null && Configuration.CurrentEnvironment != null ? Configuration.CurrentEnvironment.Name : null,
        () => ImpersonationUser,
      };

    /// <summary>The shell path of the item (no root, global site as in the WebDAV tree).</summary>
    public Task<HierarchyProviderResult<string>> ShellExtension_GetPathFromItemUriAsync(string itemUri)
      => ShellExtension_GetPathFromItemUriAsync(null, itemUri, false);

    /// <summary>The path of the item on disk below rootPath (global site items under GLOBALSITE).</summary>
    public Task<HierarchyProviderResult<string>> ShellExtension_GetPathOnDiskFromItemUriAsync(string rootPath, string itemUri)
      => ShellExtension_GetPathFromItemUriAsync(rootPath, itemUri, true);

  }
}

namespace cyroRel.API
{
  // The call shapes HierarchyProvider_APIDocument_Ext.cs uses unqualified: MyDebug(_log, ...), Exception(_log, ...),
  // SetSuccess/SetFailed(result, ...), NewFailedHierarchyProviderResult<T>(...) — forwarded to LogExtensions / TaskResultTools.
  public partial class HierarchyProvider
  {
    private static void MyDebug<T>(log4net.ILog log, Func<T> messageFunc, string prefix, string methodName)
      => log.MyDebug(messageFunc, prefix ?? "", methodName);

    private static void Exception(log4net.ILog log, Exception exception, string optionalMessage)
      => log.Exception(exception, optionalMessage);

    private static T SetSuccess<T>(T result) where T : TaskResult
      => result.SetSuccess();

    private static TaskResult<T> SetSuccess<T>(TaskResult<T> result, T value)
      => result.SetSuccess(value);

    private static T SetFailed<T>(T result, Exception exception) where T : TaskResult
      => result.SetFailed(exception);

    private static HierarchyProviderResult NewFailedHierarchyProviderResult(Exception exception, NameValueCollectionEx parameters)
      => TaskResultTools.NewFailedHierarchyProviderResult(exception, parameters);

    private static HierarchyProviderResult<T> NewFailedHierarchyProviderResult<T>(Exception exception, NameValueCollectionEx parameters)
      => TaskResultTools.NewFailedHierarchyProviderResult<T>(exception, parameters);

    /// <summary>The PDF conversion hands out a Nornenia.WCF file handle (same wire data as cyroRel.Common's).</summary>
    private Task<HierarchyProviderResult<string>> DownloadFirstContentInfoTempFileAsync(Nornenia.WCF.NorneniaFileHandle fileHandle,
      string expectedOriginalFilePath, long fileSize, CancellationToken? cancelToken = null, IProgress<int> progress = null, bool? overwriteDownloadFiles = null)
      => DownloadFirstContentInfoTempFileAsync(fileHandle == null ? null : new cyroRel.Common.NorneniaFileHandle { Data = fileHandle.Data },
        expectedOriginalFilePath, fileSize, cancelToken, progress, overwriteDownloadFiles);
  }
}

namespace cyroRel.API
{
  using System.Diagnostics;
  using cyroRel.API.GRPC;
  using cyroRel.Archive_copy.API;
  using Nornenia.Unify.Common.TempFileManagers;
  using ArchiveOptions = cyroRel.Archive_copy.API.ArchiveOptions;
  using RetrieveOptions = cyroRel.Archive_copy.API.RetrieveOptions;
  using WcfNorneniaDocument = cyroRel.API.Service.NorneniaDocument;

  // Content transfer: retrieve (with content info), upload, download, archive options — used by Document_CreateAsync,
  // Document_DownloadAsync, Document_ModifyContentAndAttributesAsync and Document_MoveAsync — and the document open operations.
  public partial class HierarchyProvider
  {
    private const int UploadPartLength = 1024 * 1024;

    /// <summary>
    /// The archive document with its description (and content info when asked for): NorneniaWCF DocumentRetrieve (the gRPC client's
    /// DocumentRetrieve is obsolete-as-error, "find a new implementation without NorneniaDocument").
    /// </summary>
    private Task<TaskResult<WcfNorneniaDocument>> DocumentRetrieve(string itemUri, string textEid, bool includeContentInfo, RetrieveOptions options,
      Func<NameValueCollectionEx> parameters, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
      => WcfAsync(a => a.DocumentRetrieveAsync(itemUri, textEid, includeContentInfo, options?.ToWcfArchiveOptions()), parameters, methodName);

    /// <summary>
    /// The archive options the server settings give for the item's global site (storage scheme, retention), for archive calls
    /// that file a document below the item; null when the settings name none.
    /// </summary>
    private ArchiveOptions FindArchiveOptionsFromServerSettings(string itemUri, bool refresh = false)
    {
      var found = cyroRel.Utils.AsyncHelpers.RunSync(() => GlobalSite_FindArchiveOptionsAsync(itemUri, refresh));
      var options = found != null && found.IsSuccess ? found.Result : null;
      return options == null
        ? null
        : new ArchiveOptions { ExplicitStorageSchemeId = options.StorageScheme, ExplicitRetentionTimeMonths = options.RetentionTimeMonth };
    }

    /// <summary>
    /// Uploads the file part by part (gRPC FileUploadStart/FileUploadPart, else NorneniaWCF FileUploadStartAsync/FileUploadPartAsync);
    /// the handle of the upload and the MD5 of the content (lower-case hex).
    /// </summary>
    private async Task<(cyroRel.Common.NorneniaFileHandle fileId, string md5Value)> uploadFile(string filepath, IProgress<int> progress, CancellationToken cancelToken)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => filepath);
      using var md5 = System.Security.Cryptography.MD5.Create();
      using var file = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);
      long length = file.Length;
      long done = 0;
      int lastPercent = -1;
      var buffer = new byte[UploadPartLength];
      cyroRel.Common.NorneniaFileHandle handle = null;
      cyroRel.API.Service.NorneniaFileHandle wcfHandle = null;
      bool started = false;
      while (true)
      {
        cancelToken.ThrowIfCancellationRequested();
        int read = 0, n;
        while (read < buffer.Length && (n = await file.ReadAsync(buffer, read, buffer.Length - read, cancelToken)) > 0)
          read += n;
        byte[] chunk = new byte[read];
        Array.Copy(buffer, chunk, read);
        md5.TransformBlock(chunk, 0, read, null, 0);
        if (!started)
        {
          if (gRpcActive)
            handle = (await GrpcAsync(a => a.FileUploadStart(new List<byte>(chunk), State), parameters, nameof(uploadFile))).ResultOrThrow();
          else
            wcfHandle = (await WcfAsync(a => a.FileUploadStartAsync(chunk), parameters, nameof(uploadFile))).ResultOrThrow();
          started = true;
        }
        else if (read > 0)
        {
          TaskResult part = gRpcActive
            ? await GrpcAsync(a => a.FileUploadPart(handle, new List<byte>(chunk), State), parameters, nameof(uploadFile))
            : await WcfAsync(a => a.FileUploadPartAsync(wcfHandle, chunk), parameters, nameof(uploadFile));
          if (part.IsFailure)
            throw part.Exception ?? new IOException($"Upload of '{filepath}' failed.");
        }
        done += read;
        if (progress != null && length > 0)
        {
          int percent = (int)Math.Min(100, done * 100 / length);
          if (percent != lastPercent)
            progress.Report(lastPercent = percent);
        }
        if (read < buffer.Length)
          break;
      }
      md5.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
      return (handle ?? wcfHandle?.FromWcfNorneniaFileHandle(), Convert.ToHexString(md5.Hash).ToLowerInvariant());
    }

    /// <summary>
    /// Creates the document below the parent element, the mirror of Document_ModifyContentAndAttributesAsync / Document_MoveAsync:
    /// uploads the file, describes the document with one content that points at the upload and creates it (gRPC DocumentCreate,
    /// else NorneniaWCF DocumentCreate) with the archive options of the server settings. rawMode is the archive options' RawMode:
    /// the element image that HierarchyProvider.ElementModifyAndGlobalSite.cs resizes itself is stored as it is (true); user files go through the server's
    /// normal processing (false).
    /// </summary>
    public async Task<HierarchyProviderResult<CreateDocumentResult>> Document_CreateAsync(HierarchyDocument document, string filepath, HierarchyElement parentElement,
      bool rawMode = false, IProgress<int> progress = null, CancellationToken? cancelToken = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(document), document?.WebDavName }, { nameof(filepath), filepath }, { nameof(parentElement), parentElement?.ItemUri } };
      using var psw = StartStopWatch(this, nameof(Document_CreateAsync));
      var result = TaskResultTools.NewFailedHierarchyProviderResult<CreateDocumentResult>(null, parameters());
      try
      {
        long length = new FileInfo(filepath).Length;
        var (fileHandle, md5) = await uploadFile(filepath, progress, cancelToken ?? CancellationToken.None);

        var norneniaDocument = document.CreateNorneniaDocument();
        norneniaDocument.Contents = new List<Service.NorneniaContent>
        {
          new Service.NorneniaContent
          {
            File = new Service.NorneniaFile
            {
              Action = Service.NorneniaFile.ActionFlag.upload,
              CheckSum = md5,
              FileName = string.IsNullOrEmpty(document.WebDavName) ? Path.GetFileName(filepath) : document.WebDavName,
              ExternalId = new Service.NorneniaFile.NorneniaFileInfo { ExternalId = fileHandle?.ToWcfNorneniaFileHandle(), Size = length }
            }
          }
        };
        norneniaDocument.ContentCount = 1;

        var archiveOptions = FindArchiveOptionsFromServerSettings(parentElement.ItemUri) ?? new ArchiveOptions();
        archiveOptions.RawMode = rawMode;

        var created = gRpcActive
          ? await GrpcAsync(client => client.DocumentCreate(parentElement.ItemUri, archiveOptions, norneniaDocument, State), parameters, nameof(Document_CreateAsync))
          : await WcfAsync(client => client.DocumentCreateAsync(parentElement.ItemUri, norneniaDocument, cyroRel.Archive_copy.API.ArchiveOptionsExtension2.ToWcfArchiveOptions(archiveOptions)), parameters, nameof(Document_CreateAsync));

        // The document only counts as created when the server names its new item URI.
        if (created.IsSuccess && !string.IsNullOrEmpty(created.Result))
        {
          result.Result = new CreateDocumentResult { ItemUri = new ItemURI(created.Result), ParentElement = parentElement };
          result.SetSuccess();
        }
        else
        {
          result.SetFailed(created.Exception);
        }
      }
      catch (Exception ex)
      {
        result.SetFailed(ex);
        _log.Exception(ex, nameof(Document_CreateAsync));
      }
      return result;
    }

    /// <summary>
    /// Copies the document into the target folder (gRPC DocumentCopy / NorneniaWCF DocumentCopy, the document's attributes sent along,
    /// archive options of the target's site); like Document_MoveAsync, success needs the new item URI back.
    /// </summary>
    public async Task<HierarchyProviderResult<string>> Document_CopyAsync(HierarchyDocument sourceDocument, string targetItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "ItemUri", sourceDocument?.ItemUri }, { "TargetItemUri", targetItemUri } };
      using var psw = StartStopWatch();
      var result = TaskResultTools.NewFailedHierarchyProviderResult<string>(null, parameters());
      try
      {
        var norneniaDocument = sourceDocument.CreateNorneniaDocument();
        var archiveOptions = FindArchiveOptionsFromServerSettings(targetItemUri);
        TaskResult<string> taskResult = gRpcActive
          ? await GrpcAsync(a => a.DocumentCopy(sourceDocument.ItemUri, targetItemUri, norneniaDocument, archiveOptions, State), parameters)
          : await WcfAsync(a => a.DocumentCopyAsync(sourceDocument.ItemUri, targetItemUri, norneniaDocument, archiveOptions.ToWcfArchiveOptions()), parameters);
        result = taskResult.ToHierarchyProviderResult(parameters());
        if (taskResult.IsSuccess && !string.IsNullOrEmpty(taskResult.Result))
          result.SetSuccess();
        else
          result.SetFailed(taskResult.Exception);
      }
      catch (Exception ex)
      {
        _log.Exception(ex, nameof(Document_CopyAsync));
        result.SetFailed(ex);
      }
      return result;
    }

    /// <summary>
    /// Writes the document's attributes: the archive document is retrieved (NorneniaWCF DocumentRetrieve), changed by the
    /// HierarchyDocument's values (ChangeNorneniaDocument) and sent back (gRPC/NorneniaWCF DocumentModify); the result is the item URI.
    /// </summary>
    public async Task<HierarchyProviderResult<string>> Document_ModifyAttributesAsync(HierarchyDocument document)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "ItemUri", document?.ItemUri } };
      using var psw = StartStopWatch();
      TaskResult<WcfNorneniaDocument> retrieved = await DocumentRetrieve(document.ItemUri, null, false, null, parameters);
      if (retrieved.IsFailure || retrieved.Result == null)
        return TaskResultTools.NewFailedHierarchyProviderResult<string>(retrieved.Exception ?? new InvalidOperationException($"Document '{document.ItemUri}' not found."), parameters());
      var norneniaDocument = retrieved.Result.ChangeNorneniaDocument(document);
      var archiveOptions = FindArchiveOptionsFromServerSettings(document.ItemUri);
#pragma warning disable CS0618 // the gRPC DocumentModify is marked "find a new implementation without NorneniaDocument" (warning): still the operation there is
      TaskResult modified = gRpcActive
        ? await GrpcAsync(a => a.DocumentModify(document.ItemUri, norneniaDocument, archiveOptions, State), parameters)
        : await WcfAsync(a => a.DocumentModifyAsync(document.ItemUri, norneniaDocument, archiveOptions.ToWcfArchiveOptions()), parameters);
#pragma warning restore CS0618
      return modified.IsSuccess
        ? TaskResultTools.NewSuccessHierarchyProviderResult(document.ItemUri)
        : TaskResultTools.NewFailedHierarchyProviderResult<string>(modified.Exception, parameters());
    }

    /// <summary>Replaces the document's content by the file (the document's own attributes kept): Document_ModifyContentAndAttributesAsync with the document as stored.</summary>
    public async Task<HierarchyProviderResult> Document_ModifyContentAsync(string itemUri, string filePath, IProgress<int> progress = null, CancellationToken? cancelToken = null)
    {
      var document = await Document_GetByItemUriAsync(itemUri);
      if (document.IsFailure || document.Result == null)
        return TaskResultTools.NewFailedHierarchyProviderResult(document.Exception ?? new InvalidOperationException($"Document '{itemUri}' not found."),
          new NameValueCollectionEx { { "ItemUri", itemUri }, { "FilePath", filePath } });
      return await Document_ModifyContentAndAttributesAsync(document.Result, filePath, progress, cancelToken);
    }

    /// <summary>
    /// The document's content as a stream over a downloaded file in the cache folder (as Document_GetPdfStreamAsync does for the PDF);
    /// with deleteOnClose the file goes when the caller disposes the stream.
    /// </summary>
    public async Task<HierarchyProviderResult<Stream>> Document_GetStreamAsync(string itemUri, bool deleteOnClose, IProgress<int> progress = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "ItemUri", itemUri } };
      using var psw = StartStopWatch();
      var downloaded = await Document_DownloadAsync(itemUri, Path.Combine(Configuration.CacheFolder, Path.GetRandomFileName()), null, progress, true);
      if (downloaded.IsFailure)
        return TaskResultTools.NewFailedHierarchyProviderResult<Stream>(downloaded.Exception, parameters());
      try
      {
        Stream stream = new FileStream(downloaded.Result, FileMode.Open, FileAccess.Read, FileShare.Read, 4096,
          deleteOnClose ? FileOptions.DeleteOnClose : FileOptions.None);
        return TaskResultTools.NewSuccessHierarchyProviderResult(stream, parameters());
      }
      catch (Exception ex)
      {
        _log.Exception(ex, nameof(Document_GetStreamAsync));
        return TaskResultTools.NewFailedHierarchyProviderResult<Stream>(ex, parameters());
      }
    }

    /// <summary>The document's content as a stream (drag and drop of remote files): the downloaded file, removed when the stream is disposed.</summary>
    public Task<HierarchyProviderResult<Stream>> Document_DownloadRemoteStreamAsync(string itemUri)
      => Document_GetStreamAsync(itemUri, true);

    /// <summary>The document's content in memory (downloaded to a temp file that is removed afterwards).</summary>
    public async Task<HierarchyProviderResult<byte[]>> Document_GetByteArrayAsync(string itemUri)
    {
      var stream = await Document_GetStreamAsync(itemUri, true);
      if (stream.IsFailure)
        return TaskResultTools.NewFailedHierarchyProviderResult<byte[]>(stream.Exception, new NameValueCollectionEx { { "ItemUri", itemUri } });
      using var content = stream.Result;
      using var memory = new MemoryStream();
      await content.CopyToAsync(memory);
      return TaskResultTools.NewSuccessHierarchyProviderResult(memory.ToArray(), new NameValueCollectionEx { { "ItemUri", itemUri } });
    }

    /// <summary>The storage schemes the item's archive offers (gRPC/NorneniaWCF DocumentListStorageSchemes).</summary>
    public async Task<HierarchyProviderResult<List<StorageSchemeInfo>>> Document_ListStorageSchemes(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "ItemUri", itemUri } };
      using var psw = StartStopWatch();
      TaskResult<List<StorageSchemeInfo>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.DocumentListStorageSchemes(itemUri, State), parameters)
        : await WcfAsync(async a => (await a.DocumentListStorageSchemesAsync(itemUri) ?? new List<cyroRel.API.Service.StorageSchemeInfo>())
            .ConvertAll(w => new StorageSchemeInfo { Id = w.Id, Name = w.Name, Description = w.Description }), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<List<StorageSchemeInfo>, List<StorageSchemeInfo>>(a => a ?? new List<StorageSchemeInfo>(), parameters());
    }

    /// <summary>Makes the given version (item URI with version) the current one (gRPC/NorneniaWCF DocumentRestoreVersion).</summary>
    public async Task<HierarchyProviderResult<bool>> Document_DocumentRestoreVersionAsync(string documentItemUriWithVersion)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "ItemUri", documentItemUriWithVersion } };
      using var psw = StartStopWatch();
      var archiveOptions = FindArchiveOptionsFromServerSettings(documentItemUriWithVersion);
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.DocumentRestoreVersion(documentItemUriWithVersion, archiveOptions, State), parameters)
        : await WcfAsync(a => a.DocumentRestoreVersionAsync(documentItemUriWithVersion, archiveOptions.ToWcfArchiveOptions()), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> Document_CopyMultipleAsync(List<string> sourceItemUris, string targetFolderItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "ItemUris", string.Join(";", sourceItemUris ?? new List<string>()) }, { "TargetItemUri", targetFolderItemUri } };
      using var psw = StartStopWatch();
      var archiveOptions = FindArchiveOptionsFromServerSettings(targetFolderItemUri);
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.DocumentCopyMultiple(sourceItemUris, targetFolderItemUri, archiveOptions, State), parameters)
        : await WcfAsync(a => a.DocumentCopyMultipleAsync(sourceItemUris, targetFolderItemUri, archiveOptions.ToWcfArchiveOptions()), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> Document_MoveMultipleAsync(List<string> sourceItemUris, string targetFolderItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "ItemUris", string.Join(";", sourceItemUris ?? new List<string>()) }, { "TargetItemUri", targetFolderItemUri } };
      using var psw = StartStopWatch();
      var archiveOptions = FindArchiveOptionsFromServerSettings(targetFolderItemUri);
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.DocumentMoveMultiple(sourceItemUris, targetFolderItemUri, archiveOptions, State), parameters)
        : await WcfAsync(a => a.DocumentMoveMultipleAsync(sourceItemUris, targetFolderItemUri, archiveOptions.ToWcfArchiveOptions()), parameters);
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>The document of the folder with that WebDAV name (the folder's documents, links included; names compared as WebDAV names).</summary>
    public async Task<HierarchyProviderResult<HierarchyDocument>> Document_GetByWebDavNameAsync(string parentItemUri, string webDavName)
    {
      var parameters = new NameValueCollectionEx { { "ParentItemUri", parentItemUri }, { "WebDavName", webDavName } };
      var documents = await Document_GetWithLinksAsync(parentItemUri);
      if (documents.IsFailure)
        return TaskResultTools.NewFailedHierarchyProviderResult<HierarchyDocument>(documents.Exception, parameters);
      var document = documents.Result?.Find(d => d.WebDavName.EqualsWebDavName(webDavName));
      return document != null
        ? TaskResultTools.NewSuccessHierarchyProviderResult(document, parameters)
        : TaskResultTools.NewFailedHierarchyProviderResult<HierarchyDocument>(new FileNotFoundException($"No document '{webDavName}' in '{parentItemUri}'."), parameters);
    }

    /// <summary>The document at the WebDAV path (WebDavResolveFullPathToUri, then Document_GetByItemUriAsync).</summary>
    public async Task<HierarchyProviderResult<HierarchyDocument>> Document_GetByWebDavPathAsync(string webDavPath)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "WebDavPath", webDavPath } };
      TaskResult<string> uri = await WebDavResolveFullPathToUri(webDavPath, parameters);
      if (uri.IsFailure || string.IsNullOrEmpty(uri.Result))
        return TaskResultTools.NewFailedHierarchyProviderResult<HierarchyDocument>(uri.Exception ?? new FileNotFoundException($"No item at '{webDavPath}'."), parameters());
      return await Document_GetByItemUriAsync(uri.Result);
    }

    /// <summary>Puts the documents (item URI → name) into the user's basket (element links of type DocBasket); fails at the first that fails.</summary>
    public async Task<HierarchyProviderResult> Document_AddToBasketAsync(Dictionary<string, string> documents)
    {
      foreach (var document in documents ?? new Dictionary<string, string>())
      {
        var added = await ElementLinkAddAsync(document.Key, document.Value, Nornenia.Archive.API.LinkType.DocBasket, nameof(Document_AddToBasketAsync));
        if (added.IsFailure)
          return TaskResultTools.NewFailedHierarchyProviderResult(added.Exception, new NameValueCollectionEx { { "ItemUri", document.Key } });
      }
      return TaskResultTools.NewSuccessHierarchyProviderResult(new NameValueCollectionEx { { "Count", documents?.Count ?? 0 } });
    }

    /// <summary>
    /// Downloads the document into a new folder of the global temp folder under fileName (a version's name, a .msg name …) and opens it
    /// with the program the shell associates; the result is the local path.
    /// </summary>
    public async Task<HierarchyProviderResult<string>> Document_DownloadAndOpenAsync(string itemUri, string fileName, CancellationToken? cancelToken = null,
      IProgress<int> progress = null)
    {
      string target = Path.Combine(GlobalTempFileManager.Instance.TempPath, Path.GetRandomFileName(), Path.GetFileName(fileName));
      var downloaded = await Document_DownloadAsync(itemUri, target, cancelToken, progress, true);
      if (downloaded.IsFailure)
        return downloaded;
      try
      {
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(downloaded.Result) { UseShellExecute = true });
        return downloaded;
      }
      catch (Exception ex)
      {
        _log.Exception(ex, nameof(Document_DownloadAndOpenAsync));
        return TaskResultTools.NewFailedHierarchyProviderResult<string>(ex, new NameValueCollectionEx { { "ItemUri", itemUri }, { "Path", downloaded.Result } });
      }
    }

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

    /// <summary>
    /// Opens the document's cloud (web) address in the default browser: true once started, false when the document has none.
    /// The address is the CloudInfo.WebUrl Document_GetCloudInfoAsync gives (065's DocumentService.GetCloudInfo hands the same to the
    /// browser client).
    /// </summary>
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

    /// <summary>
    /// The cloud (Office online / WebDAV) addresses of the document: gRPC CloudItemFind decoded by CloudInfo.CreateIfSet (null when the
    /// item has none). Only the gRPC contract has the operation; over WCF the result is failed.
    /// </summary>
    public async Task<HierarchyProviderResult<CloudInfo>> Document_GetCloudInfoAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { "ItemUri", itemUri } };
      using var psw = StartStopWatch();
      if (!gRpcActive)
        return TaskResultTools.NewFailedHierarchyProviderResult<CloudInfo>(
          new NotSupportedException($"{nameof(Document_GetCloudInfoAsync)} needs the gRPC API ({gRpcAvailableReason ?? "gRPC disabled"})."), parameters());
      TaskResult<Dictionary<string, string>> taskResult = await GrpcAsync(a => a.CloudItemFind(itemUri, State), parameters);
      return taskResult.ToHierarchyProviderResultNotNull<CloudInfo, Dictionary<string, string>>(CloudInfo.CreateIfSet, parameters());
    }

    /// <summary>
    /// Downloads the document's (first) content to targetPath, or into a new folder in the global temp folder under the content's
    /// file name when none is given; the result is the written file's path. An existing target is replaced with forceDownload or
    /// when the provider's OverwriteDownloadFiles is set (050's shell worker sets it for its mirror files), otherwise the content
    /// goes to a free name beside it.
    /// </summary>
    public async Task<HierarchyProviderResult<string>> Document_DownloadAsync(string itemUri, string targetPath = null, CancellationToken? cancelToken = null,
      IProgress<int> progress = null, bool forceDownload = false)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => targetPath, () => forceDownload);
      using var psw = StartStopWatch();
      TaskResult<WcfNorneniaDocument> retrieved = await DocumentRetrieve(itemUri, null, true, null, parameters);
      if (retrieved.IsFailure)
        return TaskResultTools.NewFailedHierarchyProviderResult<string>(retrieved.Exception, parameters());
      var file = retrieved.Result?.Contents?.Count > 0 ? retrieved.Result.Contents[0].File : null;
      if (file?.ExternalId?.ExternalId == null)
        return TaskResultTools.NewFailedHierarchyProviderResult<string>(new InvalidOperationException($"Document '{itemUri}' has no content."), parameters());
      string target = targetPath;
      if (string.IsNullOrEmpty(target))
      {
        string name = string.IsNullOrEmpty(file.FileName) ? Path.GetRandomFileName() : Path.GetFileName(file.FileName);
        target = Path.Combine(GlobalTempFileManager.Instance.TempPath, Path.GetRandomFileName(), name);
      }
      return await DownloadFirstContentInfoTempFileAsync(file.ExternalId.ExternalId.FromWcfNorneniaFileHandle(), target, file.ExternalId.Size,
        cancelToken, progress, forceDownload ? true : null);
    }
  }
}
