/*
 * Describes one approver's request within a workflow, with the approver, its status and the
 * actions available to it.
 */
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

public class ApproverRequestDTO
{
    public string? WorkflowId { get; set; }

    public string? RequestId { get; set; }

    public IWorkflowPrincipal? Approver { get; set; }

    /// <summary>
    /// StringEnumConverter writes Status as its member name, not its number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ApprovalStatus Status { get; set; }

    public ApproverActionsDTO? Actions { get; set; }
}
