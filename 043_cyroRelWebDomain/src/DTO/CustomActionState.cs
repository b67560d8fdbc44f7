/*
 * Run states of a custom action. Error is pinned at 9, so Done and Abort become 10 and 11.
 */
namespace cyroRel.Web.Domain.DTO;

public enum CustomActionState
{
    None,
    NotStarted,
    Retry,
    Error = 9,
    Done,
    Abort,
    // members cyroRel.Web.EnterpriseServices (065) names (ReminderExtensions)
    Suspended = 12,
    Running = 13,
    Succeeded = 14,
    Failed = 15
}
