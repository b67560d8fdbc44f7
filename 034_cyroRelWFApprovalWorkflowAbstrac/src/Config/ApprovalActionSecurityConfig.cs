using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions;
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Config;

/// <summary>
/// Who may run an action. Originator defaults to true, Everyone and Approvers to false.
/// </summary>
[ExcludeFromCodeCoverage]
public class ApprovalActionSecurityConfig
{
    public bool Everyone { get; set; }

    public bool Approvers { get; set; }

    /// <summary>
    /// Indicates that workflow variable <see cref="WorkflowVariables.Originator"/> can perform the action if the permission is enabled
    /// </summary>

    public bool Originator { get; set; } = true;

    public List<WorkflowPrincipalRef?> AdditionalRef { get; set; } = new List<WorkflowPrincipalRef?>();
}
