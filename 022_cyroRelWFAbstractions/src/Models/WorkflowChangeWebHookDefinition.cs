using cyroRel.Web.Hooks.Common.Abstractions;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
  public class WorkflowChangeWebHookDefinition : IWebHookDefinition
  {
    /// <summary>
    /// Name under which change events are registered; Name returns the same value.
    /// </summary>
    public static string WebHookName => "IPWF.Change";
    public string Description => null;

    public string DisplayName => "cyroRel.Workflow ChangeEvent";
    public string Name => WebHookName;
  }

  public class WorkflowChangeWebHookData : IWebHookPayloadData
  {
    public string WorkflowDefinitionId { get; set; }
    public string WorkflowId { get; set; }
    public IEnumerable<string> ItemUris { get; set; }
    public string Event { get; set; }
    /// <summary>
    /// The concrete reference type (as Step and Workflow use), so Newtonsoft.Json can build it from the webhook data.
    /// </summary>
    public WorkflowPrincipalRef Principal { get; set; }
    public WorkflowStepInfoDTO Step { get; set; }
    public DTO.PendingUserWorkflowResultDTO Workflow { get; set; }
  }
}
