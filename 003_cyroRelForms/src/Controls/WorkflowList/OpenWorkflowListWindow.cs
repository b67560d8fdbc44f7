/*
 * Defines two event types on the generic MonitorPubSubEvent base that carry the same payload, an
 * item URI, whose ToString reports the runtime type name and the URI.
 */
using cyroRel.API.Events;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.WorkflowList
{
  public class OpenWorkflowListWindow : MonitorPubSubEvent<OpenWorkflowListWindowPayload> { }

  public class WorkflowNewList : MonitorPubSubEvent<OpenWorkflowListWindowPayload> { }

  public class OpenWorkflowListWindowPayload
  {
    public ItemURI ItemURI { get; set; }

    public override string ToString()
    {
      return $"{GetType().Name}(ItemURI:{ItemURI})";
    }
  }
}
