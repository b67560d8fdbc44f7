/*
 * Thin client wrappers over the authenticated gRPC service contract for item notes, layouts,
 * lookup repositories, name validation, user resources, notifications and per-user public data.
 * Each method builds a code-first client from the shared Channel, derives call credentials from
 * the caller's state or token, and wraps them with a cancellation token in a call context. It then
 * sends exactly one request and awaits the reply, reshaping it only in a few places. Lookup rows
 * travel as protobuf list and map values and are converted to and from dictionaries through the
 * MapValueExtensions helpers. WhoAmI alone can open a short-lived channel of its own, which it
 * disposes before returning.
 */
using Google.Protobuf;
using Grpc.Net.Client;
using Grpc.Core;
using cyroRel.Common;
using cyroRel.Common.GRPC;
using cyroRel.Common.Notes;
using cyroRel.Common.Pagination;
using Nornenia.API;
using Nornenia.Unify.Common;
using ProtoBuf.Grpc.Client;
using ProtoBuf.Grpc.Configuration;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static cyroRel.Common.GRPC.MapValueExtensions;
using CallContext = ProtoBuf.Grpc.CallContext;
using IDictionary = System.Collections.IDictionary;
using IEnumerable = System.Collections.IEnumerable;

namespace cyroRel.API.GRPC
{
    public partial class GrpcApiAuthenticatedClient : IDisposable
    {
        /// <summary>
        /// Obsolete with the error flag set to true, so any call to this method fails at compile
        /// time rather than only warning; it stays only so the signature still exists.
        /// </summary>
        [Obsolete("Replaced by ItemNote_Modify, Will be removed 2026.1", true)]
        public async Task<Nornenia.API.UserNote> UserNote_Modify(string itemUri, Nornenia.API.UserNote userNote,
            IHierarchyProviderState state)
        {
            // The service proxy is built from the shared Channel on every call; the same three
            // setup steps repeat in nearly every method below.
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            // A null state falls back to CancellationToken.None, so such a call cannot be
            // cancelled by the caller; no deadline is passed here, only in WhoAmI.
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.UserNote_Modify(new ModifyUserNoteRequest { ItemUri = itemUri, UserNote = userNote }, callContext);
        }

        /// <summary>
        /// Wraps the item URI and the note into one CreateItemNoteRequest and returns the note the
        /// service sends back.
        /// </summary>
        public async Task<ItemNote> ItemNotes_Create(string itemUri, ItemNote itemNote, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.ItemNote_Create(new CreateItemNoteRequest { ItemUri = itemUri, ItemNote = itemNote }, callContext);
        }

        /// <summary>
        /// The caller's request object is forwarded unchanged, so any paging or filtering it holds
        /// reaches the service exactly as built.
        /// </summary>
        public async Task<ListItemNotesResult> ItemNotes_List(ListItemNotesRequest noteRequest, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.ItemNotes_List(noteRequest, callContext);
        }

        /// <summary>
        /// The note is sent with its item URI in a ModifyItemNoteRequest; the returned ItemNote is
        /// the service's copy, not the argument.
        /// </summary>
        public async Task<ItemNote> ItemNotes_Modify(string itemUri, ItemNote userNote,
            IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.ItemNote_Modify(new ModifyItemNoteRequest { ItemUri = itemUri, ItemNote = userNote }, callContext);
        }

        /// <summary>
        /// The note is addressed by the item URI plus its numeric comment id; the bool is passed
        /// straight through from the service.
        /// </summary>
        public async Task<bool> ItemNotes_Delete(string itemUri, long commentId, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.ItemNote_Delete(new DeleteItemNoteRequest { CommentId = commentId, ItemUri = itemUri }, callContext);
        }

        /// <summary>
        /// The layout and the request mode travel together in one LayoutRequest; the service
        /// returns nothing, so only a thrown RpcException signals failure.
        /// </summary>
        public async Task Layout_Save(Layout layout, LayoutRequestMode mode, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            await grpcClient.Layout_Save(new LayoutRequest { Mode = mode, Layout = layout }, callContext);
        }

        /// <summary>
        /// The nullable return type allows a null layout, which is handed to the caller as is.
        /// </summary>
        public async Task<Layout?> Layout_GetForItemUri(string itemUri, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.Layout_GetForItemUri(itemUri, callContext);
        }

        /// <summary>
        /// Only the format id is sent, so every layout the service holds under that format id is in
        /// scope of the deletion.
        /// </summary>
        public async Task Layout_DeleteAllFormatId(int formatId, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            await grpcClient.Layout_DeleteAllFormatId(formatId, callContext);
        }

        /// <summary>
        /// No payload is sent; the call context with its credentials is the only input, so the
        /// scope of the deletion rests on the credentials derived from state.
        /// </summary>
        public async Task Layout_DeleteAllUser(IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            await grpcClient.Layout_DeleteAllUser(callContext);
        }

        /// <summary>
        /// Filters master rows by a link repository and value; the reply is converted back into
        /// plain dictionaries for the caller.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> LookupGetFilteredMasterLinkRows(int masterRepId, int linkRepId, string linkRepValue, LookupOptions lookupOptions, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);

            var masterLinkRowsRequest = new LookupGetFilteredMasterLinkRowsRequest
            {
                MasterRepId = masterRepId,
                LinkRepId = linkRepId,
                LinkRepValue = linkRepValue,
                LookupOptions = lookupOptions
            };

            var listValue = await grpcClient.LookupGetFilteredMasterLinkRows(masterLinkRowsRequest, callContext);
            // Each entry of the list value is a map value whose values are unpacked with
            // FromAnyType, so a reply holding three maps of two fields each yields three
            // dictionaries with two keys apiece.
            var result = listValue.FromListValue(m => m.FromMapValue(v => v.FromAnyType()));
            return result;
        }

        /// <summary>
        /// Sends a batch of row dictionaries for one repository and item and returns the per-row
        /// results the service sends back.
        /// </summary>
        public async Task<List<Nornenia.WCF.LookupUpdateMultipleRows>> LookupUpdateMultipleRows(string itemUriText, int repositoryId, List<Dictionary<string, object>>? values, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);

            var lookupUpdateMultipleRows = new LookupUpdateMultipleRowsRequest
            {
                ItemUriText = itemUriText,
                RepositoryId = repositoryId,
                Values = values?.ToListValue(m => m.ToMapValue(v => v.ToAnyType()))
            };

            var resultList = await grpcClient.LookupUpdateMultipleRows(lookupUpdateMultipleRows, callContext);
            // A null reply is replaced by an empty list, so callers never receive null from this
            // method.
            return resultList ??= new List<Nornenia.WCF.LookupUpdateMultipleRows>();
        }

        /// <summary>
        /// Row sequence ids are passed as given, including null; the bool comes straight from the
        /// service.
        /// </summary>
        public async Task<bool> LookupDeleteRows(string itemUriText, int repositoryId, List<int>? seqIds, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);

            var lookupDeleteRows = new LookupDeleteRowsRequest()
            {
                ItemUriText = itemUriText,
                RepositoryId = repositoryId,
                SeqIds = seqIds
            };

            return await grpcClient.LookupDeleteRows(lookupDeleteRows, callContext);
        }

        /// <summary>
        /// Returns the repository's field list exactly as the service sends it, with no conversion.
        /// </summary>
        public async Task<List<HierarchyCommon.RepositoryField>> LookupGetFields(int repositoryId, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.LookupGetFields(repositoryId, callContext);
        }

        /// <summary>
        /// Same conversion as the master-link read, but the rows are selected by the filters
        /// carried in LookupOptionsWithFilters.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> LookupGetRowsFiltered(int repositoryId, LookupOptionsWithFilters lookupOptions, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            var getRowsRequest = new LookupGetRowsFilteredRequest{ RepositoryId = repositoryId, LookupOptions = lookupOptions };

            var listValue = await grpcClient.LookupGetRowsFiltered(getRowsRequest, callContext);
            // Reuses the list-of-maps conversion, so every row comes back as a dictionary keyed by
            // field name with unpacked values.
            var result = listValue.FromListValue(m => m.FromMapValue(v => v.FromAnyType()));
            return result;
        }

        /// <summary>
        /// Unlike the state-based methods, this one takes raw bearer tokens, an optional deadline
        /// and a plain cancellation token, which makes it usable before any provider state exists.
        /// </summary>
        public async Task<(string WelcomeData, string User)> WhoAmI(string helloData, string channelBearerToken = null, string callBearerToken = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
        {
            GrpcChannel? channel = null;

            // Only when a channel token is given is a dedicated channel created with it; otherwise
            // the shared Channel is used and nothing new needs disposing.
            if (channelBearerToken != null)
            {
                channel = CreateChannel(channelBearerToken);
            }

            try
            {
                // The dedicated channel, when present, takes priority over the shared one for this
                // single call.
                var grpcClient = (channel ?? Channel).CreateGrpcService<IGrpcApiAuthenticated>();
                // The per-call token is independent of the channel token, so a call can carry
                // either token, both, or neither.
                var callCredentials = CreateCallCredentials(callBearerToken);
                // This is the only call context in this code that receives a deadline; a null
                // deadline leaves the call without one.
                var callContext = CreateCallContext(callCredentials: callCredentials, deadline: deadline, cancellationToken: cancellationToken);
                // The contract (IGrpcApiAuthenticated) takes its nested WhoAmIRequest record and answers only the user name.
                var result = await grpcClient.WhoAmI(new IGrpcApiAuthenticated.WhoAmIRequest(helloData), callContext);
                // The first tuple element is always null here, so callers must read only User.
                return (null, result.UserName);
            }
            finally
            {
                // Runs even when the call throws or is cancelled, so the dedicated channel is
                // always released; the shared Channel is never disposed here.
                channel?.Dispose();
            }
        }

        /// <summary>
        /// Takes a bearer token and cancellation token directly instead of provider state; the slim
        /// flag is the only field of the request.
        /// </summary>
        public async Task<InitProviderResult> Bundle_InitProvider(bool slim, string bearerToken, CancellationToken cancellationToken)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(bearerToken);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: cancellationToken);
            return await grpcClient.Bundle_InitProvider(new BundleInitProviderRequest { Slim = slim }, callContext);
        }

        /// <summary>
        /// Sends the name, mode, item URI and element format id in one request to the service.
        /// </summary>
        public async Task<NameUnique?> ValidateName(ValidateNameMode mode, string webDavName, string itemUri, int elementFormatId, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            var result = await grpcClient.ValidateName(new ValidateNameRequest { Mode = mode, WebDavName = webDavName, ItemUri = itemUri, ElementFormatId = elementFormatId }, callContext);
            // Both a null reply and a reply without FoundItemUri become null, so any non-null
            // result is guaranteed to have FoundItemUri set.
            return result?.FoundItemUri != null ? result : null;
        }

        public async Task<List<MyUserResource>> GetMyUserResources(List<MyUserResourceItem> resourceItems, List<MyUserResourceType> resourceTypes, bool includeImages, bool includeSearchCounts, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            // Null item or type lists are replaced by empty lists, so the request never carries a
            // null collection whatever the caller passes.
            return await grpcClient.GetMyUserResources(new GetMyUserResourcesRequest
            {
                ResourceItems = resourceItems ?? new List<MyUserResourceItem>(),
                ResourceTypes = resourceTypes ?? new List<MyUserResourceType>(),
                IncludeImages = includeImages,
                IncludeSearchCounts = includeSearchCounts
            }, callContext);
        }

        public async Task<UserResourcesQueryResult> GetUserResources(UserResourcesQueryRequest request, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);

            // The caller's query request is forwarded unchanged and the result is returned without
            // conversion.
            return await grpcClient.GetUserResources(request, callContext );
        }

        /// <summary>
        /// The message is addressed only by its Guid; nothing comes back, so failures surface as
        /// exceptions.
        /// </summary>
        public async Task DeleteNotificationMessage(Guid notificationMessageGuid, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            await grpcClient.DeleteNotificationMessage(notificationMessageGuid, callContext);
        }

        /// <summary>
        /// The reminder is sent as the request itself and the Guid the service answers with is
        /// returned.
        /// </summary>
        public async Task<Guid> CreateReminderNotificationMessage(Reminder followupEntry, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.CreateReminderNotificationMessage(followupEntry, callContext);
        }

        /// <summary>
        /// The message is sent as the request itself; the returned Guid comes from the service.
        /// </summary>
        public async Task<Guid> CreateNotificationMessageRecipientsById(NotificationMessage message, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.CreateNotificationMessageRecipientsById(message, callContext);
        }

        /// <summary>
        /// Every argument is copied into one request; recipients is a single string, so any
        /// splitting into several addresses is left to the service.
        /// </summary>
        public async Task<Guid> NotificationSendEmailWithAttachmentDocument(string senderName, string senderAddress, string source, string recipients, string title, string body, List<string> textItemUris, bool sendPdfExtension, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.NotificationSendEmailWithAttachmentDocument(new NotificationSendEmailWithAttachmentDocumentRequest
            {
                SenderName = senderName,
                SenderAddress = senderAddress,
                Source = source,
                Recipients = recipients,
                Title = title,
                Body = body,
                TextItemUris = textItemUris,
                SendPdfExtension = sendPdfExtension
            }, callContext);
        }

        /// <summary>
        /// Public data is addressed by a string key alone, and the same key ties together the
        /// clear, set and get calls below.
        /// </summary>
        public async Task UserClearPublicData(string key, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            await grpcClient.UserClearPublicData(key, callContext);
        }

        /// <summary>
        /// The data is sent as a list of bytes, one list element per byte, under the given key.
        /// </summary>
        public async Task UserSetPublicData(string key, List<byte> userData, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            await grpcClient.UserSetPublicData(new UserSetPublicDataRequest { Key = key, UserData = userData }, callContext);
        }

        /// <summary>
        /// Returns the byte list stored under the key exactly as the service sends it.
        /// </summary>
        public async Task<List<byte>> UserGetPublicData(string key, IHierarchyProviderState state)
        {
            var grpcClient = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);
            var callContext = CreateCallContext(callCredentials: callCredentials, cancellationToken: state?.CancellationToken ?? CancellationToken.None);
            return await grpcClient.UserGetPublicData(key, callContext);
        }
    }
}
