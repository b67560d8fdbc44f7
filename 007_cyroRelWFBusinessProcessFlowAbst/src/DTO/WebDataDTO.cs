/*
 * Payload pairing a flow event with the flow and, optionally, one task.
 */
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;

public class WebDataDTO
{
    public FlowEvent Event { get; set; }
    public FlowDTO Flow { get; set; }
    public FlowTaskDTO? Task { get; set; }
}
