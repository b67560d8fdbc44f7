/*
 * Maps reminders between the Unify entity and the client DTOs in both directions, including the
 * priority and custom-action state enums. ToReminderDTO is async because it resolves creator and
 * recipient IDs into principals and asks the hierarchy provider about group membership, while
 * ToReminder fills gaps from the current principal passed in. The flag-style ReminderType on the
 * DTO is built from, and split back into, the entity's separate IsChecked booleans plus the
 * presence of a custom action. Both reminder conversions reuse the enum helpers at the end.
 */
using cyroRel.API;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Web.EnterpriseServices.Extensions;

/// <summary>
/// Helpers around reminders.
/// </summary>
public static class ReminderExtensions
{
    /// <summary>
    /// Converts specified reminder entity ( from unify.dll ) to appropriate reminder DTO object. Not every property is converted, only subset ( id, date, reason, type, item and access ) that is relevant for client side.
    /// They contains  user and group display names, instead of their ids.
    /// </summary>
    public static async Task<ReminderDTO> ToReminderDTO(this Reminder reminder, Func<string?, string?> secureItemUri, IPrincipalService principalService, IHierarchyProvider userProvider)
    {
        ArgumentNullException.ThrowIfNull(reminder);
        ArgumentNullException.ThrowIfNull(secureItemUri);
        ArgumentNullException.ThrowIfNull(principalService);
        ArgumentNullException.ThrowIfNull(userProvider);

        // Recipient prefers the user ID over the group ID and is null when neither is set.
        // IsReadOnly starts as true for any calendar or task reminder; otherwise it is false only
        // when the current principal is the creator or the recipient user. The current principal
        // may be fetched twice here. NotificationMessageID must be a valid GUID string, or
        // Guid.Parse throws a FormatException.
        var result = new ReminderDTO
        {
            Id = reminder.ReminderID,
            ItemUri = secureItemUri(reminder.ItemUri),

            Date = reminder.ReminderDate,
            CreationDate = reminder.CreationDate,

            Creator = await principalService.GetPrincipalByUserId(reminder.CreatorID),
            Recipient = reminder.RecipientUserId is not null
                ? await principalService.GetPrincipalByUserId(reminder.RecipientUserId.Value)
                : reminder.RecipientGroupId is not null ? await principalService.GetPrincipalByGroupId(reminder.RecipientGroupId.Value) : null,

            Reason = reminder.Reason,
            Priority = reminder.Priority.ToReminderPriority(),
            IsReadOnly = !reminder.IsCheckedCalendar && !reminder.IsCheckedTask ? reminder.CreatorID != (await principalService.GetPrincipal()).Id && reminder.RecipientUserId != (await principalService.GetPrincipal()).Id : true,
            NotificationMessageID = reminder.NotificationMessageID is null ? null : Guid.Parse(reminder.NotificationMessageID),

            Type = ReminderType.None
        };

        // Type starts as None and each checked channel ORs in its flag, so a reminder with
        // calendar and mail checked yields Calendar | Mail.
        if (reminder.IsCheckedCalendar) result.Type |= ReminderType.Calendar;
        if (reminder.IsCheckedTask) result.Type |= ReminderType.Task;
        if (reminder.IsCheckedMail) result.Type |= ReminderType.Mail;

        // A custom action exists only when ActionId is non-empty; otherwise CustomAction stays
        // unset and no CustomAction flag is added.
        if (!string.IsNullOrEmpty(reminder.ActionId))
        {
            result.Type |= ReminderType.CustomAction;
            result.CustomAction = reminder.ToCustomActionReminderDTO();
        }

        // Group membership can only clear IsReadOnly, and it overrides the earlier rule. For
        // example, a task reminder from someone else sent to a group the current user belongs to
        // ends up editable. A failed membership lookup leaves IsReadOnly as computed above.
        if (reminder.RecipientGroupId is not null)
        {
            var user = await principalService.GetPrincipal();
            var isUserInGroup = await userProvider.UserGroup_IsUserInGroup(user.Id, reminder.RecipientGroupId.Value);
            if (isUserInGroup.OperationResult == HierarchyProviderOperationResult.Success && isUserInGroup.Result) result.IsReadOnly = false;
        }

        return result;
    }

    /// <summary>
    /// Copies the action fields as they are, even when ActionId is empty; ToReminderDTO calls it
    /// only when an action ID exists.
    /// </summary>
    public static CustomActionReminderDTO ToCustomActionReminderDTO(this Reminder reminder)
    {
        ArgumentNullException.ThrowIfNull(reminder);

        return new()
        {
            Id = reminder.ActionId,
            DisplayName = reminder.ActionDisplayName,
            State = reminder.ActionState.ToCustomActionState(),
            ExecutedDate = reminder.ActionExecutedDate,
            Error = reminder.ActionError
        };
    }

    /// <summary>
    /// Converts specified reminder DTO object ( from client side ) to appropriate  reminder entity ( for unify.dll ).
    /// Reminder ID remains unchanged. Hierarchy items ( users ) are not set. Object containing display names instead of only ID.
    /// Fields that are undefined are set to default or infered values.
    /// </summary>
    public static Reminder ToReminder(this ReminderDTO reminder, IPrincipalDTO principal)
    {
        ArgumentNullException.ThrowIfNull(reminder);
        ArgumentNullException.ThrowIfNull(principal);

        // ActiveForCurrentUser is true when the DTO has no recipient or the recipient is the
        // passed principal. The incoming dates are converted to local time; a missing creation
        // date and the last-modified date both use the current local time.
        return new Reminder
        {
            ActiveForCurrentUser = reminder.Recipient == null || reminder.Recipient.Id == principal.Id,

            ReminderID = reminder.Id,
            ItemURI = new ItemURI(reminder.ItemUri),

            ReminderDate = reminder.Date.LocalDateTime,
            CreationDate = reminder.CreationDate?.LocalDateTime ?? DateTime.Now,
            LastModifiedDate = DateTime.Now,

            CreatorID = reminder.Creator?.Id ?? principal.Id,
            CreatorUserDisplayName = reminder.Creator?.DisplayName ?? principal.DisplayName,

            RecipientUserId = reminder.Recipient is not null && reminder.Recipient.Type != PrincipalType.User ? null : reminder.Recipient?.Id ?? principal.Id,
            RecipientGroupId = reminder.Recipient?.Type != PrincipalType.Group ? null : reminder.Recipient?.Id ?? null,
            RecipientDisplayName = reminder.Recipient?.DisplayName ?? principal.DisplayName,

            LastModifiedUserId = principal.Id,
            LastModifiedUserDisplayName = principal.DisplayName,

            Reason = reminder.Reason,
            Priority = reminder.Priority.ToReminderPriority(),
            IsCheckedCalendar = reminder.Type.HasFlag(ReminderType.Calendar),
            IsCheckedTask = reminder.Type.HasFlag(ReminderType.Task),
            IsCheckedMail = reminder.Type.HasFlag(ReminderType.Mail),
            NotificationMessageID = reminder.NotificationMessageID?.ToString(),

            ActionId = reminder.Type.HasFlag(ReminderType.CustomAction) ? reminder.CustomAction?.Id : null,
            ActionDisplayName = reminder.Type.HasFlag(ReminderType.CustomAction) ? reminder.CustomAction?.DisplayName : null,
            ActionState = reminder.Type.HasFlag(ReminderType.CustomAction) ? reminder.CustomAction?.State.ToCustomActionState() ?? Reminder.CustomActionState.None : Reminder.CustomActionState.None,
            ActionExecutedDate = reminder.Type.HasFlag(ReminderType.CustomAction) ? reminder.CustomAction?.ExecutedDate : null,
            ActionError = reminder.Type.HasFlag(ReminderType.CustomAction) ? reminder.CustomAction?.Error : null,
        };
    }

    /// <summary>
    /// Converts specified reminder priority to its appropriate ReminderPriority DTO.
    /// </summary>
    public static cyroRel.Web.Domain.DTO.ReminderPriority ToReminderPriority(this Nornenia.Unify.Common.ReminderPriority priority) => priority switch
    {
        Nornenia.Unify.Common.ReminderPriority.Low => cyroRel.Web.Domain.DTO.ReminderPriority.Low,
        Nornenia.Unify.Common.ReminderPriority.Normal => cyroRel.Web.Domain.DTO.ReminderPriority.Normal,
        Nornenia.Unify.Common.ReminderPriority.High => cyroRel.Web.Domain.DTO.ReminderPriority.High,
        _ => throw new NotSupportedException($"The specified reminder priority {priority} is not supported.")
    };

    /// <summary>
    /// Converts specified reminder priority DTO to its appropriate ReminderPriority.
    /// </summary>
    public static Nornenia.Unify.Common.ReminderPriority ToReminderPriority(this cyroRel.Web.Domain.DTO.ReminderPriority priority) => priority switch
    {
        cyroRel.Web.Domain.DTO.ReminderPriority.Low => Nornenia.Unify.Common.ReminderPriority.Low,
        cyroRel.Web.Domain.DTO.ReminderPriority.Normal => Nornenia.Unify.Common.ReminderPriority.Normal,
        cyroRel.Web.Domain.DTO.ReminderPriority.High => Nornenia.Unify.Common.ReminderPriority.High,
        _ => throw new NotSupportedException($"The specified reminder priority {priority} is not supported.")
    };

    /// <summary>
    /// Unlike the priority conversions, which throw NotSupportedException on unknown values,
    /// unmatched action states map to None rather than throwing.
    /// </summary>
    public static CustomActionState ToCustomActionState(this Reminder.CustomActionState state) => state switch
    {
        Reminder.CustomActionState.Suspended => CustomActionState.Suspended,
        Reminder.CustomActionState.Running => CustomActionState.Running,
        Reminder.CustomActionState.Succeeded => CustomActionState.Succeeded,
        Reminder.CustomActionState.Failed => CustomActionState.Failed,
        _ => CustomActionState.None,
    };

    /// <summary>
    /// This is the reverse of the mapping above, and any unmatched DTO state likewise becomes None.
    /// </summary>
    public static Reminder.CustomActionState ToCustomActionState(this CustomActionState state) => state switch
    {
        CustomActionState.Suspended => Reminder.CustomActionState.Suspended,
        CustomActionState.Running => Reminder.CustomActionState.Running,
        CustomActionState.Succeeded => Reminder.CustomActionState.Succeeded,
        CustomActionState.Failed => Reminder.CustomActionState.Failed,
        _ => Reminder.CustomActionState.None,
    };
}
