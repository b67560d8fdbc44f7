/*
 * Extends the generic workflow start request with a string-keyed map of assignees, and pairs such
 * a request with a full FlowConfig.
 */
using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;

public class StartBusinessProcessFlowDTO : GenericWorkflowStartDTO
{
    public IDictionary<string, WorkflowPrincipalRef>? Assignees { get; set; }
}

public class StartBusinessProcessFlowWithConfigDTO
{
    public StartBusinessProcessFlowDTO Start { get; set; }
    public BusinessProcessFlow.Abstractions.Config.FlowConfig Config { get; set; }
}
