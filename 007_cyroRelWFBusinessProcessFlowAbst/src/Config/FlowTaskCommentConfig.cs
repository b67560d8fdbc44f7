/*
 * Configures the comment field shown with a task: localizable title and placeholder keyed by
 * string, and whether a comment must be given.
 */
using System.Collections.Generic;

using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public class FlowTaskCommentConfig
    {
        [PropertyRework(PropertyReworkType.Variable, PropertyReworkType.Localization)]
        public Dictionary<string, string> Title { get; set; }

        [PropertyRework(PropertyReworkType.Variable, PropertyReworkType.Localization)]
        public Dictionary<string, string> Placeholder { get; set; }

        /// <summary>
        /// Defaults to false, so a comment is optional unless this is set.
        /// </summary>
        public bool Required { get; set; }
    }
}
