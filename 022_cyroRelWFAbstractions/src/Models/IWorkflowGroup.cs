namespace cyroRel.WF.Abstractions.Models
{
    /// <summary>
    /// A group principal (<see cref="WorkflowGroup"/> implements it and IIdentityService returns
    /// it). A group adds nothing to <see cref="IWorkflowPrincipal"/>.
    /// </summary>
    public interface IWorkflowGroup : IWorkflowPrincipal
    {
    }
}
