/*
 * User principal that adds a Lang string to IWorkflowPrincipal.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public interface IWorkflowUser : IWorkflowPrincipal
    {
        string Lang { get; }
    }
}
