/*
 * Describes the raw approval webhook to the hooks framework. The static WebHookName,
 * "IPWF.Raw.Approval", is also returned by Name for each instance.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Hooks.Common.Abstractions;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class RawApprovalWebHookDefinition : IWebHookDefinition
{
    public string Description => "Extends IPWF.Raw WebHooks with full Approval information.";
    public string DisplayName => "cyroRel.Workflow Raw ApprovalWorkflow Events";
    public string Name => WebHookName;

    public static string WebHookName => "IPWF.Raw.Approval";
}
