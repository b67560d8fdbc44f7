using cyroRel.API.Events;

namespace cyroRel.Common.WPF.Services.ContextMenuManager
{
    /// <summary>
    /// Defines EventPayload of CommandCallEvent
    /// </summary>
    public class CommandCallEventPayload
    {
        /// <summary>
        /// Gets or sets the Command verb
        /// </summary>
        public string Verb { get; set; }
        /// <summary>
        /// Gets or sets the Status
        /// </summary>
        public EventStatus Status { get; set; }
    }

    /// <summary>
    /// Command call Event
    /// </summary>
    public class CommandExecuteCallEvent : MonitorPubSubEvent<CommandCallEventPayload>
    {
        /// <summary>
        /// CTOR
        /// </summary>
        public CommandExecuteCallEvent() : base()
        {
        }
    }

    /// <summary>
    /// Command call Event
    /// </summary>
    public class CommandCanExecuteCallEvent : MonitorPubSubEvent<CommandCallEventPayload>
    {
        /// <summary>
        /// CTOR
        /// </summary>
        public CommandCanExecuteCallEvent() : base()
        {
        }
    }
}
