/*
 * Describes one item note raised on a flow event: which items receive it, and whether its text
 * comes from a named template or from inline script entries.
 */
using System.Collections.Generic;

using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public class EventItemNoteConfig
    {
        public FlowEvent Event { get; set; }

        public ItemNoteTargetType Target { get; set; }

        public string Template { get; set; }

        public ItemNoteSourceType Source { get; set; }

        [PropertyRework(PropertyReworkType.Variable)]
        public Dictionary<string, string> InlineScript { get; set; }
    }
}
