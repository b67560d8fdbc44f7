/*
 * Carries a flow outward as plain data: identity, localized texts, originator, item references,
 * status, and its tasks and event log as nested DTOs; the lists start empty.
 */
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;

public class FlowDTO
{
    public string FlowId { get; set; } = string.Empty;
    public Dictionary<string, string> Caption { get; set; } = LocalizedString.GetDefault();
    public Dictionary<string, string>? Description { get; set; }
    public IWorkflowPrincipalRef? Originator { get; set; }
    public string? Icon { get; set; }
    public string? Item { get; set; }
    public FlowStatusDTO Status { get; set; }
    public string? StatusReason { get; set; }
    /// <summary>
    /// A public field, not a property, unlike every other member here.
    /// </summary>
    public IList<string>? AdditionalItems = [];
    public IList<FlowTaskDTO> Tasks { get; set; } = [];
    public IList<FlowEventLogEntryDTO> EventLog { get; set; } = [];
}
