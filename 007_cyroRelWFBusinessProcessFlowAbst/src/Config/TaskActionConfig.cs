/*
 * Describes one action button on a task: localizable caption and description, an enabled flag, a
 * colour and an icon.
 */
using System.Collections.Generic;

using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public class TaskActionConfig
    {
        [PropertyRework(PropertyReworkType.Variable, PropertyReworkType.Localization)]
        public Dictionary<string, string> Caption { get; set; } = new Dictionary<string, string>();

        [PropertyRework(PropertyReworkType.Variable, PropertyReworkType.Localization)]
        public Dictionary<string, string> Description { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Defaults to false, so an action stays disabled unless configured.
        /// </summary>
        public bool Enabled { get; set; }

        public string Color { get; set; }

        public string Icon { get; set; }
    }
}
