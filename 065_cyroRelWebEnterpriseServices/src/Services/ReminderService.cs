/*
 * Lists, creates or updates, and deletes the reminders on an item through the injected provider,
 * and turns each provider Failure result into an ApiException. An upsert replaces the reminder's
 * notification: it deletes any existing notification, creates a new one, stores the new id on the
 * reminder, and only then saves the reminder. A successful upsert or delete ends with
 * sendServerEvent. That method pushes a Reminder server event for the item and, for documents,
 * also invalidates the document cache and resolves the parent folder. Item uris sent to clients
 * pass through SecureItemUri with the current HttpContext.
 */
using Serilog;
using System.Security.Claims;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using Microsoft.AspNetCore.Http;
using cyroRel.Web.Secure.DI;
using cyroRel.Web.Domain.Extensions;

namespace cyroRel.Web.EnterpriseServices.Services;

public class ReminderService : IReminderService
{
    private static readonly ILogger _logger = Log.ForContext<NoteService>();

    private readonly IProvider _provider;
    private readonly IPrincipalService _principalService;
    private readonly INotificationService _notificationService;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly ISecureParamsHandler _secureParamsHandler;
    private readonly IUserResolverService _userResolverService;

    public ReminderService(
		IProvider provider, 
        IPrincipalService principalService, 
        INotificationService notificationService, 
        IHttpContextAccessor httpContextAccessor, 
        ISecureParamsHandler secureParamsHandler, 
        IUserResolverService userResolverService)
    {
        _provider = provider;
        _principalService = principalService;
        _notificationService = notificationService;
        _httpContextAccessor = httpContextAccessor;
        _secureParamsHandler = secureParamsHandler;
        _userResolverService = userResolverService;
    }

	public async Task<List<ReminderDTO>> GetReminders(string itemUri, CancellationToken cancellationToken = default)
	{
        _logger.LogInformation(LoggingEvents.GENERAL, "GetReminders {itemUri}", itemUri);

        // The same current user id is passed as both user arguments of the lookup below.
        int userId = (int)await _provider.U.GetCurrentUserId();
        HierarchyProviderResult<List<Nornenia.Unify.Common.Reminder>> result = await _provider.U.Reminder_GetAsync(new string[] { itemUri }, false, userId, userId);
        // Cancellation is checked only after the provider call has returned, so the call itself
        // runs to completion and a cancelled request throws before the failure check.
        cancellationToken.ThrowIfCancellationRequested();

        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            throw new ApiException(LoggingEvents.GENERAL, result.Exception, $"Could not get active reminders for {itemUri}");

        var reminders = new List<ReminderDTO>();
        // Reminders are converted one at a time, in provider order, and each item uri is secured
        // through the lambda; an empty provider result gives an empty list.
        foreach (var reminder in result.Result)
            reminders.Add(await reminder.ToReminderDTO(i => _httpContextAccessor.HttpContext.SecureItemUri(_secureParamsHandler, i), _principalService, _provider.U));

        return reminders;
    }

    public async Task<int> UpsertReminder(ReminderDTO reminderRequest, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation(LoggingEvents.GENERAL, "UpsertReminder {@ReminderRequestDTO}", reminderRequest);

        // The current principal is fetched with a null first argument and handed to ToReminder to
        // build the provider reminder.
        UserPrincipalDTO userPrincipal = await _principalService.GetPrincipal(null, cancellationToken);
        var reminder = reminderRequest.ToReminder(userPrincipal);

        // A failed delete of the old notification is only logged as a warning, and the upsert
        // carries on. Guid.Parse throws if the stored id is not a GUID.
        if (reminder.NotificationMessageID is not null)
        {
            var notificationDeleteResult = await _provider.U.Notification_DeleteAsync(Guid.Parse(reminder.NotificationMessageID));
            if (notificationDeleteResult.OperationResult == HierarchyProviderOperationResult.Failure)
                _logger.LogWarning(LoggingEvents.CUSTOM_ERROR, notificationDeleteResult.Exception, "Could not delete ReminderNotification {NotificationId} for {ReminderId}", reminder.NotificationMessageID, reminder.ReminderID);

            _logger.LogInformation(LoggingEvents.CUSTOM_ERROR, "ReminderNotification {NotificationId} for {ReminderId} deleted!", reminder.NotificationMessageID, reminder.ReminderID);
        }

        // The notification is created before the reminder is saved, so the saved reminder carries
        // the new id. If creation fails, the method throws before saving, after any old
        // notification was already deleted.
        HierarchyProviderResult<Guid> forumNotificationTask = await _provider.U.Notification_CreateForReminderAsync(reminder);

        if (forumNotificationTask.OperationResult == HierarchyProviderOperationResult.Failure)
            throw new ApiException(LoggingEvents.GENERAL, forumNotificationTask.Exception, $"Could not create notification for reminder {reminderRequest}");

        reminder.NotificationMessageID = forumNotificationTask.Result.ToString();

        _logger.LogInformation(LoggingEvents.CUSTOM_INFO, "New ReminderNotification {NotificationId} for {ReminderId} created.", reminder.NotificationMessageID, reminder.ReminderID);

        HierarchyProviderResult<int> reminderTask = await _provider.U.Reminder_CreateUpdateAsync(reminder);

        // This check comes after the save, so a cancelled request can leave the reminder and
        // notification stored but skip the server event.
        cancellationToken.ThrowIfCancellationRequested();

        if (reminderTask.OperationResult == HierarchyProviderOperationResult.Failure)
            throw new ApiException(LoggingEvents.GENERAL, reminderTask.Exception, $"Could not set reminder {reminderRequest}");

        await sendServerEvent(reminderRequest.ItemUri);

        // Returns the int from the provider save, falling back to 0 if it is null.
        return reminderTask?.Result ?? 0;
    }

    public async Task<bool> DeleteReminder(int reminderId, string itemUri, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation(LoggingEvents.GENERAL, "DeleteReminder {ReminderId}", reminderId);

        // Only ReminderID is set on the object sent for deletion; itemUri is used solely for the
        // server event.
        var reminder = new Nornenia.Unify.Common.Reminder { ReminderID = reminderId };
        HierarchyProviderResult task = await _provider.U.Reminder_DeleteAsync(reminder);
        cancellationToken.ThrowIfCancellationRequested();

        if (task.OperationResult == HierarchyProviderOperationResult.Failure)
            throw new ApiException(LoggingEvents.GENERAL, task.Exception, $"Could not delete reminder (ReminderId={reminderId})");

        await sendServerEvent(itemUri);

        return true;
    }

    /// <summary>
    /// parentItemUri defaults to null, and neither caller in this class passes it.
    /// </summary>
    private async Task sendServerEvent(string itemUri, string parentItemUri = null)
    {
        bool isDoc = await _provider.U.IsDoc(itemUri);

        var data = new ServerEventItemUriDataDTO(
            (int)await _provider.U.GetCurrentUserId(),
            _httpContextAccessor.HttpContext.SecureItemUri(_secureParamsHandler, itemUri),
            _httpContextAccessor.HttpContext.SecureItemUri(_secureParamsHandler, parentItemUri)
        );

        if (isDoc)
        {
            _provider.InvalidateDocCache(_userResolverService.User, itemUri);
            // The ??= assigns only when ParentItemUri is still null after construction; the folder
            // uri is derived from the document uri.
            data.ParentItemUri ??= _httpContextAccessor.HttpContext.SecureItemUri(_secureParamsHandler, itemUri.GetFolderItemUri());
        }
        
        await _notificationService.SendAsync(
            new IServerEventMessageDTO[] {
            new ServerEventMessageDTO
            {
                // The item type follows the IsDoc lookup, for example a document uri gives
                // document and anything else gives folder.
                Item = isDoc ? ServerEventItemType.document : ServerEventItemType.folder,
                Action = ServerEventActionType.Reminder,
                Data = data
            }
        });
    }
}
