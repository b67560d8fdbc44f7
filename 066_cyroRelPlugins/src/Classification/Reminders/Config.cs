using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.Reminders
{
    /// <summary>
    /// Plugin configuration data class
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Config() { }
        
        /// <summary>
        /// Custom constructor that loads plugin configuration data from dictionary 
        /// that was loaded from configuration file (cyroRel.Plugins.Client.exe.config)
        /// </summary>
        /// <param name="pluginConfig"></param>
        public Config(Dictionary<string, string> pluginConfig)
        {
            // A null dictionary or a missing key leaves the property null; the default constructor
            // also leaves all four properties null.
            if (pluginConfig != null)
            {
                if (pluginConfig.ContainsKey(nameof(DatesGridAttributeName)))
                {
                    // Values are taken exactly as stored, with no trimming or checks.
                    DatesGridAttributeName = pluginConfig[nameof(DatesGridAttributeName)];
                }
                if (pluginConfig.ContainsKey(nameof(EndDateAttributeName)))
                {
                    EndDateAttributeName = pluginConfig[nameof(EndDateAttributeName)];
                }
                if (pluginConfig.ContainsKey(nameof(ReminderDateAttributeName)))
                {
                    ReminderDateAttributeName = pluginConfig[nameof(ReminderDateAttributeName)];
                }
                if (pluginConfig.ContainsKey(nameof(ReminderNoteAttributeName)))
                {
                    ReminderNoteAttributeName = pluginConfig[nameof(ReminderNoteAttributeName)];
                }                
            }
        }

        /// <summary>
        /// Attribute name of the dates grid attribute
        /// </summary>
        public string DatesGridAttributeName { get; set; }

        /// <summary>
        /// Attribute name of the end date of the project
        /// </summary>
        public string EndDateAttributeName { get; set; }
        
        /// <summary>
        /// Attribute name of the reminder date of the project
        /// </summary>
        public string ReminderDateAttributeName { get; set; }
        
        /// <summary>
        /// Attribute name of the reminder notes of the project
        /// </summary>
        public string ReminderNoteAttributeName { get; set; }


        #region configuration converter

        /// <summary>
        /// Unset properties are written as null values. Reading that dictionary back yields null
        /// again, so the round trip keeps them unset.
        /// </summary>
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string> 
            {
                { nameof(DatesGridAttributeName), DatesGridAttributeName },
                { nameof(EndDateAttributeName), EndDateAttributeName },
                { nameof(ReminderDateAttributeName), ReminderDateAttributeName },
                { nameof(ReminderNoteAttributeName), ReminderNoteAttributeName },                
            };
        }

        #endregion

    }
}
