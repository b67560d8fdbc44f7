using cyroRel.WF.Abstractions;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

/// <summary>
/// Actions one approver may take on one request.
/// </summary>
[ExcludeFromCodeCoverage]
public class ApproverActionsDTO
{
    public string? RequestId { get; set; }

    /// <summary>
    /// A custom description to allow additional details about then current workflow
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Id of assigned <see cref="IWorkflowPrincipal"/>
    /// </summary>
    public WorkflowPrincipalRef? AssignedPrincipalRef { get; set; }

    /// <summary>
    /// Holds the list given to the constructor, not a copy.
    /// </summary>
    public IList<WorkflowAction> Actions { get; }

    public ApproverActionsDTO(IList<WorkflowAction> actions)
    {
        Actions = actions;
    }
}
