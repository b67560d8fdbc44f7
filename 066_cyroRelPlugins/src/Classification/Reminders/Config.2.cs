using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.Reminders
{
    /// <summary>
    /// Configuration of the Reminders plugin
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Gets or sets the WebDAV name of the 'Dates Grid' attribute within the element format
        /// </summary>
        public string DatesGridAttributeName { get; set; }
        
        /// <summary>
        /// Gets or sets the WebDAV name of the 'End Date' attribute within the 'Dates Grid' attribute
        /// </summary>
        public string EndDateAttributeName { get; set; }
        
        /// <summary>
        /// Gets or sets the WebDAV name of the 'Reminder Date' attribute within the 'Dates Grid' attribute
        /// </summary>
        public string ReminderDateAttributeName { get; set; }
        
        /// <summary>
        /// Gets or sets the WebDAV name of the 'Reminder Note' attribute within the 'Dates Grid' attribute
        /// </summary>
        public string ReminderNoteAttributeName { get; set; }

        /// <summary>
        /// Leaves every attribute name null.
        /// </summary>
        public Config()
        { }

        /// <summary>
        /// Only keys present in the dictionary are copied; missing keys leave the property null,
        /// and a null dictionary yields all nulls.
        /// </summary>
        public Config(Dictionary<string, string> pluginConfig)
        {
            if (pluginConfig != null)
            {
                if (pluginConfig.ContainsKey("DatesGridAttributeName"))
                {
                    DatesGridAttributeName = pluginConfig["DatesGridAttributeName"];
                }

                if (pluginConfig.ContainsKey("EndDateAttributeName"))
                {
                    EndDateAttributeName = pluginConfig["EndDateAttributeName"];
                }

                if (pluginConfig.ContainsKey("ReminderDateAttributeName"))
                {
                    ReminderDateAttributeName = pluginConfig["ReminderDateAttributeName"];
                }

                if (pluginConfig.ContainsKey("ReminderNoteAttributeName"))
                {
                    ReminderNoteAttributeName = pluginConfig["ReminderNoteAttributeName"];
                }
            }
        }

        /// <summary>
        /// Always writes all four keys, even with null values, so reading the result back restores
        /// the same settings.
        /// </summary>
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>
            {
                { "DatesGridAttributeName", DatesGridAttributeName },
                { "EndDateAttributeName", EndDateAttributeName },
                { "ReminderDateAttributeName", ReminderDateAttributeName },
                { "ReminderNoteAttributeName", ReminderNoteAttributeName },
            };
        }
    }
}
