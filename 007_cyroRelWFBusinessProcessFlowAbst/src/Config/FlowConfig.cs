/*
 * Root configuration of one business process flow, looked up by Name through INamedConfig. It
 * holds captions and descriptions keyed by string and marked for variable and localization rework,
 * the target item URIs and filters, the item status attribute, the ordered task list, and
 * flow-level notifications, item notes and web events.
 */
using System.Collections.Generic;

using cyroRel.WF.Abstractions.Config;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.Abstractions.Services;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public class FlowConfig : INamedConfig
    {
        public string Name { get; set; }

        [PropertyRework(PropertyReworkType.Variable, PropertyReworkType.Localization)]
        public Dictionary<string, string> Description { get; set; }

        [PropertyRework(PropertyReworkType.Variable, PropertyReworkType.Localization)]
        public Dictionary<string, string> Caption { get; set; } = new Dictionary<string, string>();

        public string ContextData { get; set; }
        public string Icon { get; set; }

        public string ItemUri { get; set; }

        public string ItemUriFilter { get; set; }

        public string AdditionalItemUriFilter { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public IList<string> AdditionalItemUris = new List<string>();

        public bool ItemUriRequired { get; set; }

        public string ContentType { get; set; }

        public string ItemStatusAttribute { get; set; }

        public FieldType ItemStatusAttributeType { get; set; }

        public string CustomStatusStartValue { get; set; }

        public List<FlowTaskConfig> Tasks { get; set; } = new();

        /// <summary>
        /// Has no initialiser: Notifications and ItemNotes stay null unless configured, while
        /// Tasks, Caption and WebEvents start non-null.
        /// </summary>
        public IList<EventNotificationConfig> Notifications { get; set; }

        public IList<EventItemNoteConfig> ItemNotes { get; set; }

        public WebEventsConfig WebEvents { get; set; } = new WebEventsConfig();
    }
}
