using System;
using System.Threading.Tasks;
using cyroRel.API.Breadcrumb;
using cyroRel.Common;
using cyroRel.Common.Notes;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
    /// <summary>
    /// The HierarchyProvider provides all functionality for querying data from the Unify Server.
    /// </summary>
    public partial class HierarchyProvider : IBreadcrumbProviderEx, IHierarchyProvider, IDocumentProvider,
        IDocument_GetByItemUriAsync, IElementProvider, IItemLinkProvider, IElementLinkProvider,
        IElementFormatProvider, ICustomMenuActionProvider, IFolderItemProvider, ILayoutProvider,
        INotificationProvider, IPluginProvider, IReminderProvider, ISearchProvider, ISecurityProvider,
        ISettingProvider, IShareProvider, IShellExtensionProvider, ITreeItemProvider, IUserGroupProvider,
        IWorkflowProvider, ILocalizationProvider, ILookupProvider, ISqlProvider, IJobQueueProvider,
        IItemNoteProvider, IBreadcrumbProvider, ITemplateProvider, IPurgeRequestProvider,
        IFolderTemplateProvider, IDisposable, IStreamHierarchyProvider,
        INotifyPropertyChanged<IHierarchyProviderState>, System.ComponentModel.INotifyPropertyChanged,
        IHierarchyProviderInternal, IPluginProviderInternal
    {
        /// <summary>
        /// Gets the global site archive options resolved from the server settings.
        /// </summary>
        /// <param name="itemUri">Item URI used to resolve the matching archive options entry.</param>
        /// <param name="refresh">Whether the cached server settings should be refreshed first.</param>
        /// <returns>The archive options for the requested item URI.</returns>
        public async Task<HierarchyProviderResult<Nornenia.Unify.Common.ServerSettings.ArchiveOptions>> GlobalSite_FindArchiveOptionsAsync(string itemUri, bool refresh)
        {
            // refresh is passed to the stopwatch, so the timing entry can tell a refreshed lookup
            // from a cached one.
            using var __s = StartStopWatch("GlobalSite_FindArchiveOptionsAsync", refresh);
            Func<NameValueCollectionEx> af = () =>
                new NameValueCollectionEx
                {
                    { "itemUri", itemUri },
                    { "refresh", refresh.ToString() }
                };
            _log.MyDebug(af);

            // With refresh the settings are fetched again. Otherwise the cached copy is used,
            // which can be stale.
            HierarchyProviderResult<UnifyUserData> serverSettings = refresh 
                ? await Setting_GetServerSettingsAsync()
                : await Setting_GetServerSettingsCachedAsync();
                
            // A failed settings lookup is returned as a failed result.
            if (!serverSettings.IsSuccess)
                return TaskResultTools.NewFailedHierarchyProviderResult<Nornenia.Unify.Common.ServerSettings.ArchiveOptions>(serverSettings.Exception);

            // The archive options entry is chosen by matching the parsed item URI against the
            // server settings.
            var globalSiteArchiveOptions = serverSettings.Result.ServerSettings.ArchiveOptionFind(new ItemURI(itemUri));
            // The lookup result is always wrapped as a success, whatever ArchiveOptionFind
            // returned.
            var result = TaskResultTools.NewSuccessHierarchyProviderResult(globalSiteArchiveOptions);
            
            _log.MyDebug(() => result);

            return result.ToHierarchyProviderResult();
        }

        #region Item Notes

        /// <summary>
        /// Deletes an item note.
        /// </summary>
        /// <param name="itemUri">The itemUri.</param>
        /// <param name="comment_id">The note Id</param>
        /// <returns>Whether the note was deleted.</returns>
        public async Task<HierarchyProviderResult<bool>> ItemNotes_DeleteAsync(string itemUri, long comment_id)
        {
            using var __s = StartStopWatch("ItemNotes_DeleteAsync");
            Func<NameValueCollectionEx> af = () =>
                new NameValueCollectionEx
                {
                    { "itemUri", itemUri },
                    { "comment_id", comment_id.ToString() }
                };
            _log.MyDebug(af);

            // af captures the itemUri variable, not its value. The log call above shows the URI as
            // passed in, while af() below reports the converted URI.
            itemUri = itemUri.ToNonShareItemUri();

            TaskResult<bool> taskResult = gRpcActive
                ? await GrpcAsync((client) => client.ItemNotes_Delete(itemUri, comment_id, State), af,
                    "ItemNotes_DeleteAsync")
                : await WcfUnifyAsync((client) => client.ItemNotes_DeleteAsync(itemUri, comment_id), af,
                    "ItemNotes_DeleteAsync");

            // af() is evaluated here, after the URI conversion, so the result carries the
            // converted itemUri.
            var result = new HierarchyProviderResult<bool>(taskResult, af());

            _log.MyDebug(() => result);

            return result;
        }

        /// <summary>
        /// Lists item notes.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The notes.</returns>
        public async Task<HierarchyProviderResult<ListItemNotesResult>> ItemNotes_ListAsync(
            ListItemNotesRequest request)
        {
            using var __s = StartStopWatch("ItemNotes_ListAsync");
            // The whole request is serialized through ToJsonCache each time af is invoked. That
            // happens at least once below, when the result is built.
            Func<NameValueCollectionEx> af = () => new NameValueCollectionEx
            {
                { "request", Newtonsoft.Json.JsonConvert.SerializeObject(request) }
            };

            _log.MyDebug(af);

            TaskResult<ListItemNotesResult> taskResult = gRpcActive
                ? await GrpcAsync((client) =>
                    client.ItemNotes_List(request, State), af, "ItemNotes_ListAsync")
                : await WcfUnifyAsync((client) =>
                    client.ItemNotes_ListAsync(request), af, "ItemNotes_ListAsync");

            var result = WrapResult(taskResult, af());

            // Notes are decoded with FromJson only on success with a non-null Data list. A failed
            // or empty response is returned unchanged.
            if (result.IsSuccess && result.Result is not null && result.Result.Data is not null)
            {
                foreach (var note in result.Result.Data)
                {
                    note.FromJson();
                }
            }

            _log.MyDebug(() => result);

            return result;
        }


        /// <summary>
        /// Adds a new item note.
        /// </summary>
        /// <param name="itemUri">The itemUri.</param>
        /// <param name="newUserNote">The note.</param>
        /// <returns>Note's content.</returns>
#if HIERARCHYPROVIDER_OLDER_GENERATION // UserNote over WCF/gRPC: ItemNotesFixForWcfWrite/ItemNotesFixForWcfRead (the 'special way' null extras travel) are written nowhere, nor CurrentLogin and the 3-argument ItemNotes_CreateAsync(login, uri, note); built instead: HierarchyProvider.Misc.cs (UserNote_Create / UnifyWCF ItemNotes_Create, as src/HierarchyProviderInternal.cs)
        public async Task<HierarchyProviderResult<UserNote>> ItemNotes_CreateAsync(string itemUri,
            UserNote newUserNote)
        {
            using var __s = StartStopWatch("ItemNotes_CreateAsync");
            Func<NameValueCollectionEx> af = () =>
                new NameValueCollectionEx
                {
                    { "itemUri", itemUri }
                };
            _log.MyDebug(af);

            // Reassigning itemUri here also changes what af() reports later, because the lambda
            // reads the captured variable.
            itemUri = itemUri.ToNonShareItemUri();

            // ItemNotesFixForWcfWrite may return null, and a using on null is legal in C#. When it
            // returns an object, that object is disposed when the method returns, after the call
            // below has been awaited. Its non-null state also decides whether the returned note is
            // fixed up below.
            using var restoreBeforeWriteExtra = ItemNotesFixForWcfWrite(newUserNote);
            
            TaskResult<UserNote> taskResult = gRpcActive
                ? await GrpcAsync((client) =>
                    client.ItemNotes_CreateAsync(CurrentLogin, itemUri, newUserNote), af, "ItemNotes_CreateAsync")
                : await WcfUnifyAsync((client) =>
                    client.ItemNotes_CreateAsync(CurrentLogin, itemUri, newUserNote), af, "ItemNotes_CreateAsync");

            var result = taskResult.ToHierarchyProviderResult(af());

            // The read-side fix runs only when the write-side fix returned an object and the call
            // succeeded with a note, so the two are applied together.
            if (restoreBeforeWriteExtra != null && result.IsSuccess && result.Result != null)
            {
                ItemNotesFixForWcfRead(result.Result);
            }
            
            _log.MyDebug(() => result);
            
            return result;
        }
#endif

        /// <summary>
        /// Adds a new item note.
        /// </summary>
        /// <param name="itemUri">The itemUri.</param>
        /// <param name="itemNote">The note.</param>
        /// <returns>Note's content.</returns>
        public async Task<HierarchyProviderResult<ItemNote>> ItemNotes_CreateAsync(string itemUri,
            ItemNote itemNote)
        {
            using var __s = StartStopWatch("ItemNotes_CreateAsync");
            Func<NameValueCollectionEx> af = () =>
                new NameValueCollectionEx
                {
                    { "itemUri", itemUri }
                };
            _log.MyDebug(af);

            itemUri = itemUri.ToNonShareItemUri();

            // Disposed when the method returns, after the server call has completed. Changed
            // records whether the note was altered before sending.
            using var restoreExtra = new ItemNoteRestoreExtra(itemNote);

            TaskResult<ItemNote> taskResult = gRpcActive
                ? await GrpcAsync((client) =>
                    client.ItemNotes_Create(itemUri, itemNote, State), af, "ItemNotes_CreateAsync")
                : await WcfUnifyAsync((client) =>
                    client.ItemNotes_CreateNoteAsync(itemUri, itemNote), af, "ItemNotes_CreateAsync");

            var result = WrapResult(taskResult, af());

            // FromJson runs only when the note was altered before sending and the call succeeded.
            // Result may still be null, hence the null-conditional call.
            if (restoreExtra.Changed && result.IsSuccess)
            {
                result.Result?.FromJson();
            }

            _log.MyDebug(() => result);

            return result;
        }
        
#if OLDER_VERSION_OF_ITEMNOTES_MODIFY // one of the two ItemNotes_ModifyAsync(string, UserNote) (the other: HierarchyProvider.ItemNotes.cs); neither builds (ItemNotesFixForWcfWrite/Read, CurrentLogin exist nowhere): HierarchyProvider.Misc.cs is built
        /// <summary>
        /// Modifies an existing item note.
        /// </summary>
        /// <param name="itemUri">The itemUri.</param>
        /// <param name="toModifyUserNote">The note.</param>
        /// <returns>Note's content.</returns>
        public async Task<HierarchyProviderResult<UserNote>> ItemNotes_ModifyAsync(string itemUri,
            UserNote toModifyUserNote)
        {
            using var __s = StartStopWatch("ItemNotes_ModifyAsync");
            Func<NameValueCollectionEx> af = () =>
                new NameValueCollectionEx
                {
                    { "itemUri", itemUri }
                };
            _log.MyDebug(af);

            // As in create, af() after this line reports the converted URI.
            itemUri = itemUri.ToNonShareItemUri();
            
            // This is the same pairing as in the UserNote create. A null return means no write fix
            // was applied and no read fix follows.
            using var restoreBeforeWriteExtra = ItemNotesFixForWcfWrite(toModifyUserNote);
            
            TaskResult<UserNote> taskResult = gRpcActive
                ? await GrpcAsync((client) =>
                    client.ItemNotes_ModifyAsync(CurrentLogin, itemUri, toModifyUserNote), af, "ItemNotes_ModifyAsync")
                : await WcfUnifyAsync((client) =>
                    client.ItemNotes_ModifyAsync(CurrentLogin, itemUri, toModifyUserNote), af, "ItemNotes_ModifyAsync");

            var result = taskResult.ToHierarchyProviderResult(af());

            // This mirrors the create path: the returned note is fixed only if the write-side fix
            // was applied.
            if (restoreBeforeWriteExtra != null && result.IsSuccess && result.Result != null)
            {
                ItemNotesFixForWcfRead(result.Result);
            }

            _log.MyDebug(() => result);

            return result;
        }
#endif
        #endregion
    }
}
