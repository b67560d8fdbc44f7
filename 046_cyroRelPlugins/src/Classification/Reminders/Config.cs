/*
 * Holds the four attribute-name settings of the reminders plugin and converts them to and from the
 * string dictionary form of plugin configuration, using each property's name as its key.
 */
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.Reminders
{
    public class Config
    {
        public string DatesGridAttributeName { get; set; }

        public string EndDateAttributeName { get; set; }

        public string ReminderDateAttributeName { get; set; }

        public string ReminderNoteAttributeName { get; set; }

        /// <summary>
        /// Leaves all four names null.
        /// </summary>
        public Config()
        {
        }

        /// <summary>
        /// Each key is copied only when it is present. Missing keys, and all four keys when the
        /// dictionary is null, leave the property null.
        /// </summary>
        public Config(Dictionary<string, string> pluginConfig)
        {
            if (pluginConfig != null)
            {
                if (pluginConfig.ContainsKey("DatesGridAttributeName")) { DatesGridAttributeName = pluginConfig["DatesGridAttributeName"]; }
                if (pluginConfig.ContainsKey("EndDateAttributeName")) { EndDateAttributeName = pluginConfig["EndDateAttributeName"]; }
                if (pluginConfig.ContainsKey("ReminderDateAttributeName")) { ReminderDateAttributeName = pluginConfig["ReminderDateAttributeName"]; }
                if (pluginConfig.ContainsKey("ReminderNoteAttributeName")) { ReminderNoteAttributeName  = pluginConfig["ReminderNoteAttributeName"]; }
            }
        }

        /// <summary>
        /// Always writes all four keys, so an unset property becomes an entry with a null value;
        /// passing that dictionary back to the constructor yields null again.
        /// </summary>
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                { "DatesGridAttributeName", DatesGridAttributeName },
                { "EndDateAttributeName", EndDateAttributeName },
                { "ReminderDateAttributeName", ReminderDateAttributeName },
                { "ReminderNoteAttributeName", ReminderNoteAttributeName },
            };
        }
    }
}
