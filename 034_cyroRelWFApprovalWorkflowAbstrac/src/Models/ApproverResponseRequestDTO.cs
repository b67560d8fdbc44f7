/*
 * Carries an approver's answer: who responded, which response was chosen, and an optional comment.
 */
using System.Diagnostics.CodeAnalysis;

using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class ApproverResponseRequestDTO
{
    public WorkflowPrincipalRef ResponderUserRef { get; set; }
    
    public ApproverActionResponse Response { get; set; }
    
    public string? Comment { get; set; }
}
