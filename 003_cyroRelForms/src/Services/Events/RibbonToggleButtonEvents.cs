/*
 * Declares two event types derived from MonitorPubSubEvent that carry the same payload: a ribbon
 * toggle button type plus a boolean state.
 */
using cyroRel.API.Events;
using cyroRel.SharedRibbon;

namespace cyroRel.Forms.Services.Events
{
    public class SetRibbonToggleButtonState : MonitorPubSubEvent<RibbonToggleButtonStatePayLoad>
    {
    }
    public class RibbonToggleButtonStatePayLoad
    {
        public RibbonToogleButtonType Type { get; set; }
        public bool State { get; set; }
    }

    public class RibbonToggleButtonClicked : MonitorPubSubEvent<RibbonToggleButtonStatePayLoad>
    {
    }
}
