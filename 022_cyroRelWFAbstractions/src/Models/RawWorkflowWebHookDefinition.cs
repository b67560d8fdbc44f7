/*
 * Defines the raw-event webhook by name, display name and null description, plus a payload that
 * wraps one WorkflowLifecycleEvent.
 */
using cyroRel.Web.Hooks.Common.Abstractions;

namespace cyroRel.WF.Abstractions.Models
{
  public class RawWorkflowWebHookDefinition : IWebHookDefinition
  {
    public static string WebHookName => "IPWF.Raw";

    public string Description => null;

    public string DisplayName => "cyroRel.Workflow RawEvent";

    /// <summary>
    /// Returns the static WebHookName, so the name can also be read without an instance.
    /// </summary>
    public string Name => WebHookName;
  }

  public class RawWorkflowWebHookData : IWebHookPayloadData
  {
    public WorkflowLifecycleEvent RawEvent { get; set; }
  }
}
