/*
 * Names the default variant, which is "Approval" unless configuration overrides it.
 */
using cyroRel.WF.Abstractions.Config;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Config
{
    public class ApprovalWorkflowConfig
    {
        public string DefaultVariantName { get; set; } = "Approval";
    }
}
