using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using cyroRel.API.Breadcrumb;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.API.UnifyWcfService;
using cyroRel.Common.Notes;
using HierarchyCommon;
using Newtonsoft.Json;
using Nornenia.API;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using static cyroRel.API.HierarchyProvider;
using UserNote = Nornenia.API.UserNote;
using LookupOptions = Nornenia.API.LookupOptions;
using RepositoryField = HierarchyCommon.RepositoryField;

namespace cyroRel.API
{
    public partial class HierarchyProvider :
        IDisposable
        , IStreamHierarchyProvider
        , INotifyPropertyChanged<IHierarchyProviderState>
        , IHierarchyProviderInternal
        , IPluginProviderInternal
        , IHierarchyProvider
        , ISearchProvider
        , ISecurityProvider
        , ISettingProvider
        , ITreeItemProvider
        , IUserGroupProvider
        , ISqlProvider
        , IJobQueueProvider
        , IItemLinkProvider
        , IDocumentProvider
        , IDocument_GetByItemUriAsync
        , IElementProvider
        , IElementLinkProvider
        , IElementFormatProvider
        , IWorkflowProvider
        , ILocalizationProvider
        , ILookupProvider
        , IBreadcrumbProvider
        , cyroRel.API.Breadcrumb.IBreadcrumbProviderEx
        , IFolderItemProvider
        , IItemNoteProvider
        , ICustomMenuActionProvider
        , IShareProvider
        , INotificationProvider
        , ILayoutProvider
        , IPluginProvider
        , IShellExtensionProvider
        , ITemplateProvider
        , IReminderProvider
        , IPurgeRequestProvider
        , IFolderTemplateProvider
    {
        /// <summary>
        /// Reads notes of one item; comment_id, pageSize and pageNum are passed through unchanged,
        /// including null.
        /// </summary>
#if HIERARCHYPROVIDER_OLDER_GENERATION // UserNote over WCF/gRPC: ItemNotesFixForWcfRead/Write (the 'special way' null extras travel), GrpcSerializers.ItemNotes*Request, gRPC ItemNotes_Read/ModifyAsync(request) and string.FromString() exist nowhere; built instead: HierarchyProvider.Misc.cs (UserNote_Read/Modify, UnifyWCF ItemNotes_Read/Modify, as src/HierarchyProviderInternal.cs)
        public async Task<HierarchyProviderResult<List<UserNote>>> ItemNotes_ReadAsync(
            string itemUri, long? comment_id, int? pageSize, int? pageNum)
        {
            // Arguments are built lazily by a local function so the debug log only pays for them
            // when it is enabled, and the same set is attached to the result.
            NameValueCollectionEx GetArgs() => new()
            {
                {nameof(itemUri), itemUri.ToNonShareItemUri()},
                {nameof(comment_id), comment_id},
                {nameof(pageSize), pageSize},
                {nameof(pageNum), pageNum},
            };
            _log.MyDebug(GetArgs, "");
            using var sw = StartStopWatch();

            // The share form is stripped before the call so the server always receives the
            // non-share item URI; the logged arguments apply the same conversion on their own.
            itemUri = itemUri.ToNonShareItemUri();
            var result = (await (
                    gRpcActive
                        ? GrpcAsync(
                            g => g.ItemNotes_ReadAsync(
                                GrpcSerializers.ItemNotesReadRequest.WithRequest(itemUri, comment_id,
                                    pageSize, pageNum)),
                            GetArgs)
                        : WcfUnifyAsync(
                            async service => await service.ItemNotes_ReadAsync(await itemUri.FromString(), comment_id, pageSize, pageNum),
                            GetArgs))
                .ConfigureAwait(false))
                .ToHierarchyProviderResult(GetArgs());

            // Null cannot be sent through by WCF, need to send in a special way
            // ReSharper disable once InvertIf
            if (result.IsSuccess)
            {
                // The WCF read fix-up also runs for gRPC results, so both channels hand callers
                // notes in the same shape.
                result.SetSuccess(ItemNotesFixForWcfRead(result.Result));
            }

            _log.MyDebug(() => result);
            return result;
        }
#endif
        /// <summary>
        /// Deletes the given rows of a lookup table and, on success, drops this repository's cached
        /// lookup data.
        /// </summary>
        public async Task<HierarchyProviderResult<bool>> Lookup_DeleteRowsAsync(
            string itemUriText, int repositoryId, List<int> seqId)
        {
            NameValueCollectionEx GetArgs() => new NameValueCollectionEx
            {
                {nameof(itemUriText), itemUriText},
                {nameof(repositoryId), repositoryId},
                {nameof(seqId), JsonConvert.SerializeObject(seqId)},
            };
            _log.MyDebug(GetArgs, "");
            using var sw = StartStopWatch();
            var result = (await (
                    gRpcActive
                        ? GrpcAsync(
                            g => g.LookupDeleteRows(
                                itemUriText, repositoryId, seqId, State),
                            GetArgs)
                        : WcfAsync(
                            c => c.LookupDeleteRowsAsync(itemUriText, repositoryId, seqId),
                            GetArgs))
                .ConfigureAwait(false))
                .ToHierarchyProviderResult(GetArgs());
            if (result.IsSuccess)
            {
                // Only the cache for this repository is reset, and only on success; a failed
                // delete leaves cached rows as they were.
                LookupCache.Reset(repositoryId); // Because they have deleted some rows, we need to refresh the cache
            }
            _log.MyDebug(() => result);
            return result;
        }

        public async Task<HierarchyProviderResult<List<RepositoryField>>> Lookup_GetFieldsAsync(int repositoryId)
        {
            NameValueCollectionEx GetArgs() => new NameValueCollectionEx
            {
                {nameof(repositoryId), repositoryId},
            };
            _log.MyDebug(GetArgs, "");
            using var sw = StartStopWatch();
            var result = (await (
                    gRpcActive
                        ? GrpcAsync(
                            g => g.LookupGetFields(
                                repositoryId, State),
                            GetArgs)
                        : WcfAsync(
                            c => c.LookupGetFieldsAsync(repositoryId),
                            GetArgs))
                .ConfigureAwait(false))
                .ToHierarchyProviderResultNotNull(a => a?? new List<RepositoryField>(), GetArgs());
            // Fields are cached only after a successful read; because a null list was already
            // replaced by an empty one, an empty list can be cached here.
            if (result.IsSuccess)
            {
                LookupCache.SetFields(repositoryId, result.Result);
            }
            _log.MyDebug(() => result);
            return result;
        }

        /// <summary>
        /// Reads master values for a linked lookup value; nothing from this call is put in the
        /// lookup cache.
        /// </summary>
        public async Task<HierarchyProviderResult<List<Dictionary<string, object>>>>
            Lookup_GetMasterFieldValuesAsync(
                int masterRepID, int linkRepID, string linkRepValue, LookupOptions lookupOptions)
        {
            NameValueCollectionEx GetArgs() => new NameValueCollectionEx
            {
                {nameof(masterRepID), masterRepID},
                {nameof(linkRepID), linkRepID},
                {nameof(linkRepValue), linkRepValue},
                {nameof(lookupOptions), lookupOptions},
            };
            _log.MyDebug(GetArgs, "");
            using var sw = StartStopWatch();
            var result = (await (
                    gRpcActive
                        ? GrpcAsync(
                            g => g.LookupGetFilteredMasterLinkRows( // the built gRPC client's operation (as src/HierarchyProviderInternal.cs calls it)
                                    masterRepID, linkRepID, linkRepValue, lookupOptions, State),
                            GetArgs)
                        : WcfAsync(
                            c =>  c
                                .LookupGetFilteredMasterLinkRowsAsync(masterRepID, linkRepID, linkRepValue, lookupOptions),
                            GetArgs))
                .ConfigureAwait(false))
                .ToHierarchyProviderResultNotNull(a => a ?? new List<Dictionary<string, object>>(), GetArgs()); // a null list becomes empty, as in Lookup_GetFieldsAsync
            _log.MyDebug(() => result);
            return result;
        }

        public async Task<HierarchyProviderResult<ItemNote>> ItemNotes_ModifyAsync(string itemUri,
            ItemNote itemNote)
        {
            NameValueCollectionEx GetArgs() => new NameValueCollectionEx
            {
                {nameof(itemUri), itemUri},
                {nameof(itemNote), itemNote},
            };
            _log.MyDebug(GetArgs, "");
            using var sw = StartStopWatch();
            // The extra note data is restored when this scope ends, after the call and the
            // optional JSON re-read below, even if the call throws.
            using var ir = new ItemNoteRestoreExtra(itemNote);
            // This overload wraps the raw answer with WrapResult instead of the conversion used by
            // the other calls.
            var result = WrapResult(await (
                    gRpcActive
                        ? GrpcAsync(g => g.ItemNotes_Modify(
                            itemUri, itemNote, State),
                            GetArgs)
                        : WcfUnifyAsync(async service =>
                            await service.ItemNotes_ModifyNoteAsync(itemUri, itemNote), GetArgs))
                .ConfigureAwait(false), GetArgs());

            // ReSharper disable once InvertIf
            if (ir.Changed && result.IsSuccess)
            {
                // The returned note is re-read from JSON only when the restore helper reports a
                // change and the call succeeded.
                result.Result?.FromJson();
            }

            _log.MyDebug(() => result);
            return result;
        }

#if HIERARCHYPROVIDER_OLDER_GENERATION // UserNote over WCF/gRPC: ItemNotesFixForWcfRead/Write (the 'special way' null extras travel), GrpcSerializers.ItemNotes*Request, gRPC ItemNotes_Read/ModifyAsync(request) and string.FromString() exist nowhere; built instead: HierarchyProvider.Misc.cs (UserNote_Read/Modify, UnifyWCF ItemNotes_Read/Modify, as src/HierarchyProviderInternal.cs) (the other version, src/HierarchyProvider.ArchiveOptionsAndItemNotes.cs under OLDER_VERSION_OF_ITEMNOTES_MODIFY, needs the same helpers plus CurrentLogin)
        public async Task<HierarchyProviderResult<UserNote>> ItemNotes_ModifyAsync(string itemUri,
            UserNote toModifyUserNote)
        {
            NameValueCollectionEx GetArgs() => new() {
                { nameof(itemUri), itemUri.ToNonShareItemUri() },
                { nameof(toModifyUserNote), toModifyUserNote },
            };

            _log.MyDebug(GetArgs, "");
            using var sw = StartStopWatch();

            itemUri = itemUri.ToNonShareItemUri();
            // The note is prepared for the wire before sending, on both channels; the returned
            // object is disposed at scope end and may be null.
            using var ir = ItemNotesFixForWcfWrite(toModifyUserNote);
            var result = (await (
                gRpcActive
                    ? GrpcAsync(g => g.ItemNotes_ModifyAsync(GrpcSerializers.ItemNotesModifyRequest.WithRequest(itemUri, toModifyUserNote)), GetArgs)
                    : WcfUnifyAsync(async service =>
                        await service.ItemNotes_ModifyAsync(await itemUri.FromString(), toModifyUserNote), GetArgs)
            ).ConfigureAwait(false))
                .ToHierarchyProviderResult(GetArgs());

            // The read fix-up is applied only when a write fix-up was made and a non-null note
            // came back.
            if (ir is not null && result.IsSuccess && result.Result is not null)
            {
                ItemNotesFixForWcfRead(result.Result);
            }

            _log.MyDebug(()=>result);
            return result;
        }
#endif
    }
}
