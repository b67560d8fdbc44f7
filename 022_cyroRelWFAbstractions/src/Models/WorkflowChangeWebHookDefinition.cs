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
    /// Declared as an interface, so Newtonsoft.Json needs type information or a converter to
    /// deserialize it.
    /// </summary>
    public IWorkflowPrincipalRef Principal { get; set; }
    public WorkflowStepInfoDTO Step { get; set; }
    public DTO.PendingUserWorkflowResultDTO Workflow { get; set; }
  }
}
