/*
 * Registers flow events as a web hook type with fixed texts; Name returns the static WebHookName,
 * so the instance and static names always match.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Hooks.Common.Abstractions;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class BusinessProcessFlowWebHookDefinition : IWebHookDefinition
{
    public string Description => "BusinessProcessFlow specific events with BusinessProcessFlow information.";

    public string DisplayName => "cyroRel.Workflow BusinessProcessFlow Events";

    public string Name => WebHookName;

    public static string WebHookName => "IPWF.BusinessProcessFlow";
}
