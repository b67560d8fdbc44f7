using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

/// <summary>
/// Workflow schéma pre schvaľovanie má rozšírené systémové akcie Započať, Ukončiť, Prerušiť a Obnoviť
/// <see cref="ApprovalAction"/>
/// </summary>
[ExcludeFromCodeCoverage]
public class ApprovalActionsDTO
{
    /// <summary>
    /// Holds the list that was passed in, not a copy.
    /// </summary>
    public IList<WorkflowAction> Actions { get; }

    public ApprovalActionsDTO(IList<WorkflowAction> actions)
    {
        Actions = actions;
    }
}
