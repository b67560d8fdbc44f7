/*
 * Holds the current workflow user: SetUser or SetRootUser change it, GetUser reads it, and
 * IsRootUser checks a given principal.
 */
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IUserContextService
    {
        IWorkflowUser RootUser { get; }

        IWorkflowUser GetUser();

        void SetUser(IWorkflowPrincipalRef principal);

        void SetRootUser();

        bool IsRootUser(IWorkflowPrincipalRef principal);
    }
}
