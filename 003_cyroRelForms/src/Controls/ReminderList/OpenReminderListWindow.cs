using cyroRel.API.Events;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.ReminderList
{
    /// <summary>
    /// Represents the request for opening the reminder list
    /// </summary>
    public class OpenReminderListWindow : MonitorPubSubEvent<OpenReminderListWindowPayload>
    {
        public OpenReminderListWindow()
        { 
        }
    }

    public class OpenReminderListWindowPayload
    {
        /// <summary>
        /// The item whose reminders should be shown.
        /// </summary>
        public ItemURI ItemURI { get; set; }
    }
}
