/*
 * Resolved principal that adds a display name, email and name to the reference fields of
 * IWorkflowPrincipalRef.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public interface IWorkflowPrincipal : IWorkflowPrincipalRef
    {
        public string DisplayName { get; }
        public string Email { get; }
        public string Name { get; }
    }
}
