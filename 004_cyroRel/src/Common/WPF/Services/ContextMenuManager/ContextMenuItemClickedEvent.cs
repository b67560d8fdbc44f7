using cyroRel.API.Events;
using System.Windows.Controls;

namespace cyroRel.Common.WPF.Services.ContextMenuManager
{
    /// <summary>
    /// Defines EventPayload of ContextMenuItemClickedEvent
    /// </summary>
    public class ContextMenuItemClickedEventPayLoad
    {
        /// <summary>
        /// Gets or sets the Command verb
        /// </summary>
        public string Verb { get; set; }
        /// <summary>
        /// Gets or sets the UserControl
        /// </summary>
        public UserControl SourceControl { get; set; }
        /// <summary>
        /// Gets or sets the Status
        /// </summary>
        public EventStatus Status { get; set; }
    }

     /// <summary>
    /// Command call Event
    /// </summary>
    public class ContextMenuItemClickedEvent : MonitorPubSubEvent<ContextMenuItemClickedEventPayLoad>
    {
        /// <summary>
        /// CTOR
        /// </summary>
        public ContextMenuItemClickedEvent() : base(){
        }
    }
}
