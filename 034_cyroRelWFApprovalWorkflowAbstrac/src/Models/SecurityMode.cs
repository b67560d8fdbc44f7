/*
 * Selects strict or relaxed security. Variants default to Strict.
 */
namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models
{
    public enum SecurityMode
    {
        Strict,
        Relaxed,
    }
}
