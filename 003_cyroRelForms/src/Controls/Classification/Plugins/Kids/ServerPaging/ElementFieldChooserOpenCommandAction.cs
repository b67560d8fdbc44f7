/*
 * An empty subclass of MonitorPubSubEvent<object> that adds no members, so only its distinct type
 * tells this event apart from others.
 */
using cyroRel.API;
using cyroRel.API.Events;

namespace cyroRel.Forms.Controls.Classification.Plugins.Kids.ServerPaging
{
    public class ElementFieldChooserOpenCommandAction : MonitorPubSubEvent<object>
    {
    }


}
