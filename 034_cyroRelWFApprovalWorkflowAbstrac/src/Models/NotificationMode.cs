/*
 * Selects direct or grouped notification. Variants default to Direct.
 */
namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models
{
    public enum NotificationMode
    {
        Direct,
        Grouped,
    }
}
