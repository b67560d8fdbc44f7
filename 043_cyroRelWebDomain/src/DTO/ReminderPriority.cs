/*
 * Reminder priorities: None is zero, then High, Normal and Low as 1 to 3.
 */
namespace cyroRel.Web.Domain.DTO;

public enum ReminderPriority
{
    None,
    High,
    Normal,
    Low
}
