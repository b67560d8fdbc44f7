/*
 * Input to IWorkflowService.StartWorkflow: the variant, item URIs and originator, plus context
 * data, which is the one settable member.
 */
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
    public interface IWorkflowStart
    {
        string VariantName { get; }

        IEnumerable<string> ItemUris { get; }
        string ContextData { get; set; }

        WorkflowPrincipalRef OriginatorRef { get; }
    }
}
