using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API.Cache;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.API.UnifyWcfService;
using cyroRel.Common;
using cyroRel.Common.GRPC;
using cyroRel.Common.Notes;
using cyroRel.Utils;
using cyroRel.Web.Secure;
using Microsoft.Extensions.Caching.Memory;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Job;
using Nornenia.Unify.Common.TempFileManagers;
using Nornenia.Unify.CommonItemURI;
using NorneniaFileHandle = cyroRel.Common.NorneniaFileHandle;
using UserNote = Nornenia.API.UserNote;
using LookupOptionsWithFilters = Nornenia.API.LookupOptionsWithFilters;
using RepositoryField = HierarchyCommon.RepositoryField;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    #region Lookup cache and the cached lookups

    private ILookupCache _lookupCache;

    /// <summary>Per-provider cache of lookup fields and rows (filled by Lookup_GetFieldsAsync / Lookup_GetRowsFiltered,
    /// reset per repository when rows are updated or deleted).</summary>
    internal ILookupCache LookupCache
      => _lookupCache ??= new Cache.LookupCache(new MemoryCache(new MemoryCacheOptions()));

    public async Task<HierarchyProviderResult<List<RepositoryField>>> Lookup_GetFieldsCachedAsync(int repositoryId)
    {
      var (hasValue, value) = LookupCache.GetFields(repositoryId);
      if (hasValue)
        return TaskResultTools.NewSuccessHierarchyProviderResult(value, new NameValueCollectionEx { { nameof(repositoryId), repositoryId } });
      return await Lookup_GetFieldsAsync(repositoryId);
    }

    public async Task<HierarchyProviderResult<List<Dictionary<string, object>>>> Lookup_GetRowsFilteredCached(int repositoryId, LookupOptionsWithFilters lookupOptions)
    {
      var (hasValue, value) = LookupCache.GetMap(repositoryId, lookupOptions);
      if (hasValue)
        return TaskResultTools.NewSuccessHierarchyProviderResult(value,
          new NameValueCollectionEx { { nameof(repositoryId), repositoryId }, { nameof(lookupOptions), lookupOptions } });
      return await Lookup_GetRowsFiltered(repositoryId, lookupOptions);
    }

    #endregion

    #region Item notes helpers and the obsolete UserNote overloads

    private static HierarchyProviderResult<T> WrapResult<T>(TaskResult<T> taskResult, NameValueCollectionEx parameters)
      => taskResult.ToHierarchyProviderResult(parameters);

    /// <summary>
    /// Extras of an ItemNote do not travel over protobuf: while the scope lives, the note tree carries them as
    /// ExtrasJson (ItemNote.ToJson); on dispose the caller's Extras are put back. Changed tells whether any
    /// note of the tree had extras.
    /// </summary>
    private sealed class ItemNoteRestoreExtra : IDisposable
    {
      private readonly List<(ItemNote note, Dictionary<string, object> extras)> _saved = new();

      public bool Changed => _saved.Count > 0;

      public ItemNoteRestoreExtra(ItemNote itemNote)
      {
        Save(itemNote);
        if (Changed)
          itemNote.ToJson();
      }

      private void Save(ItemNote note)
      {
        if (note == null) return;
        if (note.Extras != null && note.Extras.Count > 0)
          _saved.Add((note, note.Extras));
        if (note.Children?.Data != null)
          foreach (var child in note.Children.Data)
            Save(child);
      }

      public void Dispose()
      {
        foreach (var (note, extras) in _saved)
        {
          note.Extras = extras;
          note.ExtrasJson = null;
        }
      }
    }

    // The UserNote bodies of src/HierarchyProvider.ArchiveOptionsAndItemNotes.cs (Create) and src/HierarchyProvider.ItemNotes.cs (Read/Modify) stay fenced:
    // their ItemNotesFixForWcfWrite/Read helpers (how null extras travel) exist nowhere; these follow src/HierarchyProviderInternal.cs.
    [Obsolete("Migrate to use ItemNote: Use ItemNotes_CreateAsync(ItemNote), Will be removed 2026.1")]
    public async Task<HierarchyProviderResult<UserNote>> ItemNotes_CreateAsync(string itemUri, UserNote newUserNote)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri } };
      using var psw = StartStopWatch(this, nameof(ItemNotes_CreateAsync));
      itemUri = itemUri.ToNonShareItemUri();
      TaskResult<UserNote> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserNote_Create(itemUri, newUserNote, State), parameters, nameof(ItemNotes_CreateAsync))
        : await WcfUnifyAsync(a => a.ItemNotes_CreateAsync(itemUri, newUserNote), parameters, nameof(ItemNotes_CreateAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    [Obsolete("Migrate to use ItemNote: Use ItemNotes_ListAsync(), Will be removed 2026.1")]
    public Task<HierarchyProviderResult<List<UserNote>>> ItemNotes_ReadAsync(string itemUri, int? comment_id, int? pageSize = null, int? pageNum = null)
      => ItemNotes_ReadAsync(itemUri, (long?)comment_id, pageSize, pageNum);

    [Obsolete("Migrate to use ItemNote: Use ItemNotes_ListAsync, Will be removed 2026.1")]
    public async Task<HierarchyProviderResult<List<UserNote>>> ItemNotes_ReadAsync(string itemUri, long? comment_id = null, int? pageSize = null, int? pageNum = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx
        { { nameof(itemUri), itemUri }, { nameof(comment_id), comment_id }, { nameof(pageSize), pageSize }, { nameof(pageNum), pageNum } };
      using var psw = StartStopWatch(this, nameof(ItemNotes_ReadAsync));
      itemUri = itemUri.ToNonShareItemUri();
      TaskResult<List<UserNote>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserNote_Read(itemUri, comment_id, pageSize, pageNum, State), parameters, nameof(ItemNotes_ReadAsync))
        : await WcfUnifyAsync(a => a.ItemNotes_ReadAsync(itemUri, comment_id, pageSize, pageNum), parameters, nameof(ItemNotes_ReadAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<UserNote>, List<UserNote>>(a => a ?? new List<UserNote>(), parameters());
    }

    [Obsolete("Migrate to use ItemNote: Use ItemNotes_ModifyAsync(ItemNote), Will be removed 2026.1")]
    public async Task<HierarchyProviderResult<UserNote>> ItemNotes_ModifyAsync(string itemUri, UserNote toModifyUserNote)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(toModifyUserNote), toModifyUserNote } };
      using var psw = StartStopWatch(this, nameof(ItemNotes_ModifyAsync));
      itemUri = itemUri.ToNonShareItemUri();
      TaskResult<UserNote> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserNote_Modify(itemUri, toModifyUserNote, State), parameters, nameof(ItemNotes_ModifyAsync))
        : await WcfUnifyAsync(a => a.ItemNotes_ModifyAsync(itemUri, toModifyUserNote), parameters, nameof(ItemNotes_ModifyAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    [Obsolete("Migrate to use ItemNote: Use ItemNotes_DeleteAsync(string,long), Will be removed 2026.1")]
    public Task<HierarchyProviderResult<bool>> ItemNotes_DeleteAsync(string itemUri, int comment_id)
      => ItemNotes_DeleteAsync(itemUri, (long)comment_id);

    #endregion

    #region Plugin data (public user data of the key, gRPC UserGet/SetPublicData, else NorneniaWCF)

    public async Task<HierarchyProviderResult<List<byte>>> Plugin_GetDataAsync(string key)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => key);
      using var psw = StartStopWatch(this, nameof(Plugin_GetDataAsync));
      TaskResult<List<byte>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserGetPublicData(key, State), parameters, nameof(Plugin_GetDataAsync))
        : (await WcfAsync(a => a.UserGetPublicDataAsync(key), parameters, nameof(Plugin_GetDataAsync))).ConvertTo(a => a?.ToList());
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult> Plugin_SetDataAsync(string key, List<byte> dataBytes)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(key), key }, { nameof(dataBytes), dataBytes?.Count } };
      using var psw = StartStopWatch(this, nameof(Plugin_SetDataAsync));
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserSetPublicData(key, dataBytes, State), parameters, nameof(Plugin_SetDataAsync))
        : await WcfAsync(a => a.UserSetPublicDataAsync(key, dataBytes?.ToArray()), parameters, nameof(Plugin_SetDataAsync));
      return new HierarchyProviderResult(taskResult, parameters());
    }

    #endregion

    #region ElementList, download, Outlook drag and drop

    public IItemListProvider ElementList(int elementFormatId, IPagingInfo pagingInfo = null)
      => new ElementListProvider(this, elementFormatId, pagingInfo);

    private const int DownloadPartLength = 1024 * 1024;

    /// <summary>
    /// Downloads the content behind the file handle part by part (gRPC FileDownloadPart, else NorneniaWCF
    /// FileDownloadPartAsync) into expectedOriginalFilePath, or a random file in the global temp folder when none
    /// is given. An existing file is replaced only with overwriteDownloadFiles = true (null: the provider's OverwriteDownloadFiles); otherwise the content goes
    /// to a free name "name (n).ext" beside it. Progress is the percentage of fileSize.
    /// </summary>
    public async Task<HierarchyProviderResult<string>> DownloadFirstContentInfoTempFileAsync(NorneniaFileHandle fileHandle,
      string expectedOriginalFilePath, long fileSize, CancellationToken? cancelToken = null, IProgress<int> progress = null,
      bool? overwriteDownloadFiles = null)
    {
      NameValueCollectionEx parameters() => new NameValueCollectionEx
        { { nameof(expectedOriginalFilePath), expectedOriginalFilePath }, { nameof(fileSize), fileSize }, { nameof(overwriteDownloadFiles), overwriteDownloadFiles } };
      using var psw = StartStopWatch(this, nameof(DownloadFirstContentInfoTempFileAsync));
      _log.MyDebug(parameters, "", nameof(DownloadFirstContentInfoTempFileAsync));
      var result = TaskResultTools.NewFailedHierarchyProviderResult<string>(null, parameters());
      string target = string.IsNullOrEmpty(expectedOriginalFilePath)
        ? Path.Combine(GlobalTempFileManager.Instance.TempPath, Path.GetRandomFileName())
        : expectedOriginalFilePath;
      bool written = false;
      try
      {
        if (fileHandle == null)
          throw new ArgumentNullException(nameof(fileHandle));
        var token = cancelToken ?? CancellationToken.None;
        if (File.Exists(target) && (overwriteDownloadFiles ?? OverwriteDownloadFiles) != true)
          target = FreeFileName(target);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
        var wcfHandle = gRpcActive ? null : fileHandle.ToWcfNorneniaFileHandle();
        using (var file = new FileStream(target, FileMode.Create, FileAccess.Write, FileShare.None))
        {
          written = true;
          long offset = 0;
          int lastPercent = -1;
          while (true)
          {
            token.ThrowIfCancellationRequested();
            long from = offset;
            byte[] part = gRpcActive
              ? (await GrpcAsync(a => a.FileDownloadPart(fileHandle, from, DownloadPartLength, false, State), parameters,
                  nameof(DownloadFirstContentInfoTempFileAsync))).ResultOrThrow()?.Data?.ToArray()
              : (await WcfAsync(a => a.FileDownloadPartAsync(wcfHandle, from, DownloadPartLength), parameters,
                  nameof(DownloadFirstContentInfoTempFileAsync))).ResultOrThrow();
            if (part == null || part.Length == 0)
              break;
            await file.WriteAsync(part, 0, part.Length, token);
            offset += part.Length;
            if (progress != null && fileSize > 0)
            {
              int percent = (int)Math.Min(100, offset * 100 / fileSize);
              if (percent != lastPercent)
                progress.Report(lastPercent = percent);
            }
            if (part.Length < DownloadPartLength || (fileSize > 0 && offset >= fileSize))
              break;
          }
        }
        TaskResultTools.SetSuccess(result, target);
      }
      catch (Exception ex)
      {
        _log.Exception(ex, nameof(DownloadFirstContentInfoTempFileAsync));
        if (written)
          try { File.Delete(target); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        TaskResultTools.SetFailed(result, ex);
      }
      _log.MyDebug(() => result, "", nameof(DownloadFirstContentInfoTempFileAsync));
      return result;
    }

    private static string FreeFileName(string path)
    {
      string dir = Path.GetDirectoryName(path) ?? "";
      string name = Path.GetFileNameWithoutExtension(path);
      string ext = Path.GetExtension(path);
      for (int i = 1; ; i++)
      {
        string candidate = Path.Combine(dir, $"{name} ({i}){ext}");
        if (!File.Exists(candidate))
          return candidate;
      }
    }

    /// <summary>
    /// Mails dropped from Outlook need their Outlook data when the setting EmailPostArchiveCategory names a
    /// category to set on them after archiving (003 SetMailItemCategoryHelper).
    /// </summary>
    public RequireOutlookDataForDragAndDropResult RequireOutlookDataForDragAndDrop()
    {
      var setting = AsyncHelpers.RunSync(() => Setting_GetValueAsync(SettingsName.EmailPostArchiveCategory, 0, 0, 0, null));
      return new RequireOutlookDataForDragAndDropResult { EmailPostArchiveCategory = setting.IsSuccess ? setting.Result : null };
    }

    #endregion

    #region Item URI encryption

    // The item-URI encryption of 063 cyroRel.Web.Secure (Crypto.DecryptItemUri), with the rule of 003's IPCMessageBase.DecodeItemURI:
    // plain hierarchy URIs pass unless forced; on failure throw or hand back the input.
    private const string PlainHierarchyUriPrefix = "nornenia-item://hierarchy=";

    /// <summary>
    /// Decrypts an item URI that came encrypted from outside (web links, IPC). A plain
    /// "nornenia-item://hierarchy=" URI is handed back as is unless <paramref name="force"/> is set (secure
    /// parameters were found, so the URIs are expected encrypted). When decryption fails the exception is
    /// thrown with <paramref name="failOnError"/>, else the input is handed back.
    /// </summary>
    public string DecryptItemUri(string itemUri, bool force, bool failOnError = true)
    {
      if (itemUri == null)
        return null;
      if (!force && itemUri.StartsWith(PlainHierarchyUriPrefix, StringComparison.InvariantCultureIgnoreCase))
        return itemUri;
      try
      {
        return Crypto.DecryptItemUri(itemUri);
      }
      catch (Exception ex)
      {
        _log.Error($"DecryptItemUri failed for {itemUri}", ex);
        if (failOnError)
          throw;
        return itemUri;
      }
    }

    #endregion
  }

  // ILayoutProvider (gRPC Layout_* with LayoutRequestMode, else UnifyWCF Layout_*)
  public partial class HierarchyProvider
  {
    private async Task<HierarchyProviderResult> LayoutSaveAsync(Layout layout, LayoutRequestMode mode, Func<IUnifyWcf, Task> wcf, string methodName)
    {
      if (layout == null)
        throw new ArgumentNullException(nameof(layout));
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(layout), layout }, { nameof(mode), mode } };
      using var psw = StartStopWatch(this, methodName);
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.Layout_Save(layout, mode, State), parameters, methodName)
        : await WcfUnifyAsync(wcf, parameters, methodName);
      return new HierarchyProviderResult(taskResult, parameters());
    }

    public Task<HierarchyProviderResult> Layout_SaveAsDefaultAsync(Layout layout)
      => LayoutSaveAsync(layout, LayoutRequestMode.SaveAsDefault, a => a.Layout_SaveAsDefaultAsync(layout), nameof(Layout_SaveAsDefaultAsync));

    public Task<HierarchyProviderResult> Layout_SaveAsDefaultUserAsync(Layout layout)
      => LayoutSaveAsync(layout, LayoutRequestMode.SaveAsDefaultUser, a => a.Layout_SaveAsDefaultUserAsync(layout), nameof(Layout_SaveAsDefaultUserAsync));

    public Task<HierarchyProviderResult> Layout_CreateOrUpdateUserAsync(Layout layout)
      => LayoutSaveAsync(layout, LayoutRequestMode.CreateOrUpdateUser, a => a.Layout_CreateOrUpdateUserAsync(layout), nameof(Layout_CreateOrUpdateUserAsync));

    public async Task<HierarchyProviderResult<Layout>> Layout_GetForItemUriAsync(string itemUri)
    {
      if (itemUri == null)
        throw new ArgumentNullException(nameof(itemUri));
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch(this, nameof(Layout_GetForItemUriAsync));
      TaskResult<Layout> taskResult = gRpcActive
        ? await GrpcAsync(a => a.Layout_GetForItemUri(itemUri, State), parameters, nameof(Layout_GetForItemUriAsync))
        : await WcfUnifyAsync(a => a.Layout_GetForItemUriAsync(itemUri), parameters, nameof(Layout_GetForItemUriAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult> Layout_DeleteAllFormatIdAsync(int formatId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => formatId);
      using var psw = StartStopWatch(this, nameof(Layout_DeleteAllFormatIdAsync));
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.Layout_DeleteAllFormatId(formatId, State), parameters, nameof(Layout_DeleteAllFormatIdAsync))
        : await WcfUnifyAsync(a => a.Layout_DeleteAllFormatIdAsync(formatId), parameters, nameof(Layout_DeleteAllFormatIdAsync));
      return new HierarchyProviderResult(taskResult, parameters());
    }

    public async Task<HierarchyProviderResult> Layout_DeleteAllUserAsync()
    {
      using var psw = StartStopWatch(this, nameof(Layout_DeleteAllUserAsync));
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.Layout_DeleteAllUser(State), null, nameof(Layout_DeleteAllUserAsync))
        : await WcfUnifyAsync(a => a.Layout_DeleteAllUserAsync(), null, nameof(Layout_DeleteAllUserAsync));
      return new HierarchyProviderResult(taskResult, null);
    }
  }

  // INotificationProvider
  public partial class HierarchyProvider
  {
    public async Task<HierarchyProviderResult<Guid>> Notification_CreateForRecipientsByIdAsync(NotificationMessage message)
    {
      if (message == null)
        throw new ArgumentNullException(nameof(message));
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => message);
      using var psw = StartStopWatch(this, nameof(Notification_CreateForRecipientsByIdAsync));
      TaskResult<Guid> taskResult = gRpcActive
        ? await GrpcAsync(a => a.CreateNotificationMessageRecipientsById(message, State), parameters, nameof(Notification_CreateForRecipientsByIdAsync))
        : await WcfUnifyAsync(a => a.CreateNotificationMessageRecipientsByIdAsync(message), parameters, nameof(Notification_CreateForRecipientsByIdAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<Guid>> Notification_CreateForReminderAsync(Reminder reminder)
    {
      if (reminder == null)
        throw new ArgumentNullException(nameof(reminder));
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => reminder);
      using var psw = StartStopWatch(this, nameof(Notification_CreateForReminderAsync));
      TaskResult<Guid> taskResult = gRpcActive
        ? await GrpcAsync(a => a.CreateReminderNotificationMessage(reminder, State), parameters, nameof(Notification_CreateForReminderAsync))
        : await WcfUnifyAsync(a => a.CreateReminderNotificationMessageAsync(reminder), parameters, nameof(Notification_CreateForReminderAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult> Notification_DeleteAsync(Guid notificationMessageGuid)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => notificationMessageGuid);
      using var psw = StartStopWatch(this, nameof(Notification_DeleteAsync));
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.DeleteNotificationMessage(notificationMessageGuid, State), parameters, nameof(Notification_DeleteAsync))
        : await WcfUnifyAsync(a => a.DeleteNotificationMessageAsync(notificationMessageGuid), parameters, nameof(Notification_DeleteAsync));
      return new HierarchyProviderResult(taskResult, parameters());
    }

    /// <summary>The notification source is the sending program (entry assembly name).</summary>
    public async Task<HierarchyProviderResult<Guid>> Notification_SendDocumentsAsAttachment(string senderName, string senderAddress, string recipients,
      string title, string body, string[] textItemUris, bool sendPdfExtension)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx
      {
        { nameof(senderName), senderName }, { nameof(senderAddress), senderAddress }, { nameof(recipients), recipients },
        { nameof(title), title }, { nameof(textItemUris), textItemUris == null ? null : string.Join(";", textItemUris) },
        { nameof(sendPdfExtension), sendPdfExtension }
      };
      using var psw = StartStopWatch(this, nameof(Notification_SendDocumentsAsAttachment));
      string source = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? nameof(HierarchyProvider);
      var uris = textItemUris?.ToList() ?? new List<string>();
      TaskResult<Guid> taskResult = await WcfGrpcAsync(
        a => a.NotificationSendEmailWithAttachmentDocumentAsync(senderName, senderAddress, source, recipients, title, body, uris, sendPdfExtension),
        a => a.NotificationSendEmailWithAttachmentDocument(senderName, senderAddress, source, recipients, title, body, uris, sendPdfExtension, State),
        parameters, nameof(Notification_SendDocumentsAsAttachment));
      return taskResult.ToHierarchyProviderResult(parameters());
    }
  }

  // IJobQueueProvider (UnifyWCF JobQueue_*; the gRPC contract has no job queue operation)
  public partial class HierarchyProvider
  {
    public async Task<HierarchyProviderResult<int>> JobQueue_AddAsync(string jobType, string itemOrLinkUri, byte[] settings)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx
        { { nameof(jobType), jobType }, { nameof(itemOrLinkUri), itemOrLinkUri }, { nameof(settings), settings?.Length } };
      using var psw = StartStopWatch(this, nameof(JobQueue_AddAsync));
      TaskResult<int> taskResult = await WcfUnifyAsync(a => a.JobQueue_AddAsync(jobType, itemOrLinkUri, settings), parameters, nameof(JobQueue_AddAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<List<cyroRelJob>>> JobQueue_FindJobAsync(string jobType, string itemOrLinkUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => jobType, () => itemOrLinkUri);
      using var psw = StartStopWatch(this, nameof(JobQueue_FindJobAsync));
      TaskResult<List<cyroRelJob>> taskResult = await WcfUnifyAsync(a => a.JobQueue_FindJobAsync(jobType, itemOrLinkUri), parameters, nameof(JobQueue_FindJobAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<cyroRelJob>> JobQueue_FindJobLatestAsync(string jobType, string itemOrLinkUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => jobType, () => itemOrLinkUri);
      using var psw = StartStopWatch(this, nameof(JobQueue_FindJobLatestAsync));
      TaskResult<cyroRelJob> taskResult = await WcfUnifyAsync(a => a.JobQueue_FindJobLatestAsync(jobType, itemOrLinkUri), parameters, nameof(JobQueue_FindJobLatestAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<cyroRelJob>> JobQueue_GetJobAsync(int jobId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => jobId);
      using var psw = StartStopWatch(this, nameof(JobQueue_GetJobAsync));
      TaskResult<cyroRelJob> taskResult = await WcfUnifyAsync(a => a.JobQueue_GetJobAsync(jobId), parameters, nameof(JobQueue_GetJobAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }
  }

  // ISqlProvider (NorneniaWCF SqlExecutePredefined*; no gRPC operation)
  public partial class HierarchyProvider
  {
    public async Task<HierarchyProviderResult<object>> Sql_ExecutePredefinedScalarAsync(string statementId, List<NameValue1> arguments)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => statementId, () => arguments);
      using var psw = StartStopWatch(this, nameof(Sql_ExecutePredefinedScalarAsync));
      TaskResult<object> taskResult = await WcfAsync(a => a.SqlExecutePredefinedScalarAsync(statementId, arguments), parameters, nameof(Sql_ExecutePredefinedScalarAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<int>> Sql_ExecutePredefinedNonQueryAsync(string statementId, List<NameValue1> arguments)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => statementId, () => arguments);
      using var psw = StartStopWatch(this, nameof(Sql_ExecutePredefinedNonQueryAsync));
      TaskResult<int> taskResult = await WcfAsync(a => a.SqlExecutePredefinedNonQueryAsync(statementId, arguments), parameters, nameof(Sql_ExecutePredefinedNonQueryAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<NorneniaResultTable>> Sql_ExecutePredefinedReaderAsync(string statementId, List<NameValue1> arguments)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => statementId, () => arguments);
      using var psw = StartStopWatch(this, nameof(Sql_ExecutePredefinedReaderAsync));
      TaskResult<NorneniaResultTable> taskResult = await WcfAsync(a => a.SqlExecutePredefinedReaderAsync(statementId, arguments), parameters, nameof(Sql_ExecutePredefinedReaderAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }
  }

  // IWorkflowProvider (gRPC Workflow_*, else UnifyWCF Workflow_*)
  public partial class HierarchyProvider
  {
    public async Task<HierarchyProviderResult<List<WorkflowTask>>> Workflow_GetUserTasksAsync()
    {
      using var psw = StartStopWatch(this, nameof(Workflow_GetUserTasksAsync));
      TaskResult<List<WorkflowTask>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.Workflow_GetUserTasks(State), null, nameof(Workflow_GetUserTasksAsync))
        : await WcfUnifyAsync(a => a.Workflow_GetUserTasksAsync(), null, nameof(Workflow_GetUserTasksAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<WorkflowTask>, List<WorkflowTask>>(a => a ?? new List<WorkflowTask>());
    }

    public async Task<HierarchyProviderResult<List<Workflow>>> Workflow_GetUserWorkflowsAsync()
    {
      using var psw = StartStopWatch(this, nameof(Workflow_GetUserWorkflowsAsync));
      TaskResult<List<Workflow>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.Workflow_GetUserWorkflows(State), null, nameof(Workflow_GetUserWorkflowsAsync))
        : await WcfUnifyAsync(a => a.Workflow_GetUserWorkflowsAsync(), null, nameof(Workflow_GetUserWorkflowsAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<Workflow>, List<Workflow>>(a => a ?? new List<Workflow>());
    }

    public async Task<HierarchyProviderResult<bool>> Workflow_VisibleForUserAsync()
    {
      using var psw = StartStopWatch(this, nameof(Workflow_VisibleForUserAsync));
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.Workflow_VisibleForUser(State), null, nameof(Workflow_VisibleForUserAsync))
        : await WcfUnifyAsync(a => a.Workflow_VisibleForUserAsync(), null, nameof(Workflow_VisibleForUserAsync));
      return taskResult.ToHierarchyProviderResult();
    }
  }

  // ILocalizationProvider (NorneniaWCF Localization*; no gRPC operation)
  public partial class HierarchyProvider
  {
    public async Task<HierarchyProviderResult<int>> Localization_SetAsync(int id, string area, string language, string value)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id, () => area, () => language, () => value);
      using var psw = StartStopWatch(this, nameof(Localization_SetAsync));
      TaskResult<int> taskResult = await WcfAsync(a => a.LocalizationSetAsync(id, area, language, value), parameters, nameof(Localization_SetAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<List<LocalizationValue>>> Localization_SetAllAsync(string area, string language, List<LocalizationValue> localizations)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx
        { { nameof(area), area }, { nameof(language), language }, { nameof(localizations), localizations?.Count } };
      using var psw = StartStopWatch(this, nameof(Localization_SetAllAsync));
      TaskResult<List<LocalizationValue>> taskResult = await WcfAsync(a => a.LocalizationSetAllAsync(area, language, localizations), parameters, nameof(Localization_SetAllAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<LocalizationValue>, List<LocalizationValue>>(a => a ?? new List<LocalizationValue>(), parameters());
    }

    public async Task<HierarchyProviderResult<string>> Localization_GetAreaAsync(int localizationId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => localizationId);
      using var psw = StartStopWatch(this, nameof(Localization_GetAreaAsync));
      TaskResult<string> taskResult = await WcfAsync(a => a.LocalizationGetAreaAsync(localizationId), parameters, nameof(Localization_GetAreaAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<string>> Localization_GetAsync(int id, string language, bool allowDefault)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id, () => language, () => allowDefault);
      using var psw = StartStopWatch(this, nameof(Localization_GetAsync));
      TaskResult<string> taskResult = await WcfAsync(a => a.LocalizationGetAsync(id, language, allowDefault), parameters, nameof(Localization_GetAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<List<LocalizationValue>>> Localization_GetAllAsync(string area, string language, bool allowDefault)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => area, () => language, () => allowDefault);
      using var psw = StartStopWatch(this, nameof(Localization_GetAllAsync));
      TaskResult<List<LocalizationValue>> taskResult = await WcfAsync(a => a.LocalizationGetAllAsync(area, language, allowDefault), parameters, nameof(Localization_GetAllAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<LocalizationValue>, List<LocalizationValue>>(a => a ?? new List<LocalizationValue>(), parameters());
    }

    public async Task<HierarchyProviderResult> Localization_DeleteAsync(string area, string language)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => area, () => language);
      using var psw = StartStopWatch(this, nameof(Localization_DeleteAsync));
      TaskResult taskResult = await WcfAsync(a => a.LocalizationDeleteAsync(area, language), parameters, nameof(Localization_DeleteAsync));
      return new HierarchyProviderResult(taskResult, parameters());
    }

    public async Task<HierarchyProviderResult<List<LocalizationCopy>>> Localization_CopyAreaAsync(string sourceArea, string targetArea)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => sourceArea, () => targetArea);
      using var psw = StartStopWatch(this, nameof(Localization_CopyAreaAsync));
      TaskResult<List<LocalizationCopy>> taskResult = await WcfAsync(a => a.LocalizationCopyAreaAsync(sourceArea, targetArea), parameters, nameof(Localization_CopyAreaAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<LocalizationCopy>, List<LocalizationCopy>>(a => a ?? new List<LocalizationCopy>(), parameters());
    }
  }
}
