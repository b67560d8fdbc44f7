/*
 * Reads, creates, changes and deletes notes attached to an item through the provider, converting
 * between provider notes and ActivityDTO. Create and change build the provider note from the DTO
 * together with the current principal. Every provider Failure is rethrown as an ApiException with
 * an event code for the operation. After a successful add, update or delete, a server event is
 * pushed through the notification service. The event names the item and its folder or parent, both
 * encoded by the secure parameter handler using the current HTTP context. Reads send no event.
 */
namespace cyroRel.Web.EnterpriseServices.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Domain;
    using Domain.DTO;
    using Domain.Extensions;
    using Domain.Services;
    using Extensions;
    using cyroRel.API;
    using Microsoft.AspNetCore.Http;
    using Microsoft.IdentityModel.Tokens;
    using Nornenia;
    using Nornenia.Security;
    using Serilog;
    using Web.Secure.DI;
    using JsonSerializer = System.Text.Json.JsonSerializer;

    /// <summary>
    /// ItemNotes service.
    /// </summary>
    public class NoteService : INoteService
    {
        private static readonly ILogger _logger = Log.ForContext<NoteService>();
        private readonly IProvider _provider;
        private readonly IPrincipalService _principalService;
        private readonly INotificationService _notificationService;
        /// <summary>
        /// Gives access to the current request's HttpContext, which sendActivityEvent passes to
        /// SecureItemUri when encoding the URIs placed in event messages.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Encodes raw item URIs into the form sent out in event data, together with the HTTP
        /// context.
        /// </summary>
        private readonly ISecureParamsHandler _secureParamsHandler;

        #region Ctor

        public NoteService(IProvider provider, IPrincipalService principalService, INotificationService notificationService, IHttpContextAccessor httpContextAccessor, ISecureParamsHandler secureParamsHandler)
        {
            _provider = provider;
            _principalService = principalService;
            _notificationService = notificationService;
            _httpContextAccessor = httpContextAccessor;
            _secureParamsHandler = secureParamsHandler;
        }

        #endregion
        
        #region INoteService Members

        /// <inheritdoc cref="INoteService.GetNote" />
        public async Task<ActivityDTO> GetNote(string itemUri, int noteId, CancellationToken cancellationToken = default)
        {
            _logger.LogMethodTrace("{method} {@dto}", nameof(GetNote), itemUri, noteId);

            // Asks the provider for one note by id. The result is a collection, so only its first
            // entry is used.
            var result = await _provider.U.ItemNotes_ReadAsync(itemUri, noteId);
            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new Domain.ApiException(LoggingEvents.DataProviderCallFail, result.Exception, $"Could not read itemNote {noteId} for {itemUri}");
            }

            // A null result or an empty collection yields null rather than an exception, so
            // callers must handle a null ActivityDTO for a note that is not found.
            var note = result.Result?.FirstOrDefault();
            return note?.ToActivityDTO(itemUri);
        }

        /// <inheritdoc cref="INoteService.AddNote" />
        public async Task<ActivityDTO> AddNote(ActivityDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));
            _logger.LogMethodTrace("{method} {@dto}", nameof(AddNote), dto);

            // The principal is fetched first and folded into the provider note by ToUserNote. The
            // note returned by the provider, not the input DTO, is converted back, so the caller
            // sees what the provider stored.
            var addTask = await _provider.U.ItemNotes_CreateAsync(dto.ItemUri, dto.ToUserNote(await _principalService.GetPrincipal(cancellationToken: cancellationToken)));
            if (addTask.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new Domain.ApiException(LoggingEvents.ItemNoteCreateFail, addTask.Exception, "Could not create new itemNote for " + dto.ItemUri);
            }

            // The event is sent only after a successful create. If sending throws, the note
            // already exists but the caller receives the exception instead of the DTO.
            await sendActivityEvent(dto.ItemUri, ServerEventActionType.add);

            return addTask.Result.ToActivityDTO(dto.ItemUri);
        }

        /// <inheritdoc cref="INoteService.UpdateNote" />
        public async Task<ActivityDTO> UpdateNote(ActivityDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));
            _logger.LogMethodTrace("{method} {@dto}", nameof(UpdateNote), dto);

            // The note id is not passed separately. It has to reach the provider through the note
            // built by ToUserNote, the same conversion that create uses.
            var updateTask = await _provider.U.ItemNotes_ModifyAsync(dto.ItemUri, dto.ToUserNote(await _principalService.GetPrincipal(cancellationToken: cancellationToken)));
            if (updateTask.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new Domain.ApiException(LoggingEvents.ItemNoteUpdateFail, updateTask.Exception, $"Could not update itemNote {dto.Id} for {dto.ItemUri}");
            }

            // Update raises the same kind of event as add, differing only in the action value.
            await sendActivityEvent(dto.ItemUri, ServerEventActionType.Update);

            return updateTask.Result.ToActivityDTO(dto.ItemUri);
        }

        /// <inheritdoc cref="INoteService.DeleteNote" />
        public async Task<bool> DeleteNote(string itemUri, int noteId, CancellationToken cancellationToken = default)
        {
            _logger.LogMethodTrace("{method} {itemUri} {noteId}", nameof(DeleteNote), itemUri, noteId);

            // Nothing is read back before deleting. The method returns true whenever the provider
            // does not report Failure.
            var deleteTask = await _provider.U.ItemNotes_DeleteAsync(itemUri, noteId);
            if (deleteTask.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new Domain.ApiException(LoggingEvents.ItemNoteDeleteFail, deleteTask.Exception, $"Could not delete itemNote {noteId} for {itemUri}");
            }

            // The event uses the itemUri argument, so the folder or parent lookup happens after
            // the note is gone but on the item itself.
            await sendActivityEvent(itemUri, ServerEventActionType.delete);
            return true;
        }

        /// <inheritdoc cref="INoteService.GetItemNotes" />
        public async Task<List<ActivityDTO>> GetItemNotes(string itemUri, CancellationToken cancellationToken = default)
        {
            // A null note id is passed instead of GetNote's specific id, and whatever collection
            // the provider returns is converted in full.
            var result = await _provider.U.ItemNotes_ReadAsync(itemUri, default(long?));
            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new Domain.ApiException(LoggingEvents.DataProviderCallFail, result.Exception, "Could not get itemNotes for " + itemUri);
            }

            var items = new List<ActivityDTO>();
            // A null provider collection gives an empty list, so this method never returns null.
            if (result.Result is not null)
            {
                items.AddRange(result.Result.Select(n => n.ToActivityDTO(itemUri)));
            }

            return items;
        }

        /// <summary>
        /// Builds and publishes the change event shared by add, update and delete. It makes two
        /// more provider calls, one for the item type and one for the current user id, and runs
        /// only after the note change has succeeded.
        /// </summary>
        private async Task sendActivityEvent(string itemUri, ServerEventActionType actionType)
        {
            var isDoc = await _provider.U.IsDoc(itemUri);
            // A document is paired with its folder URI, and any other item is paired with its
            // parent URI. Both URIs are later secured before going into the event.
            var docItemUri = isDoc ? itemUri.GetFolderItemUri() : itemUri.GetParentItemUri();

            var message = new ServerEventMessageDTO
            {
                Item = ServerEventItemType.document,
                Action = actionType
            };

            // The event data holds the current user id, the secured URI of the item the note
            // belongs to, and the secured URI of that item's folder or parent.
            message.Data = new ServerEventItemUriDataDTO(
                (await _provider.U.GetCurrentUserId()).Value,
                _httpContextAccessor.HttpContext.SecureItemUri(_secureParamsHandler, itemUri),
                _httpContextAccessor.HttpContext.SecureItemUri(_secureParamsHandler, docItemUri));

            // Item is set to document for every note event, even for notes on non-document items.
            // Only Action distinguishes add, update and delete.
            await _notificationService.SendAsync(message);
        }
        #endregion
    }
}
