/*
 * Describes the approval webhook to the hooks framework. Name returns the static WebHookName, so
 * code can refer to "IPWF.Approval" without creating an instance.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Hooks.Common.Abstractions;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class ApprovalWebHookDefinition : IWebHookDefinition
{
    public string Description => "ApprovalWorkflow specific events with Approval information.";
    public string DisplayName => "cyroRel.Workflow ApprovalWorkflow Events";
    public string Name => WebHookName;

    public static string WebHookName => "IPWF.Approval";
}
