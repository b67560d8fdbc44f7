using System;
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.LicensePlate
{
    /// <summary>
    /// Plugin configuration data class
    /// </summary>
    [Serializable]
    public class Config
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Config()
        {
            // Only this constructor sets an empty name. The dictionary constructor leaves the name
            // null when the dictionary is null or lacks a LicenseAttributeName key.
            LicenseAttributeName = string.Empty;
        }

        /// <summary>
        /// Custom constructor that loads plugin configuration data from dictionary
        /// </summary>
        /// <param name="pluginConfig"></param>
        public Config(Dictionary<string, string> pluginConfig)
        {
            if (pluginConfig != null && pluginConfig.ContainsKey(nameof(LicenseAttributeName)))
            {
                // A key with a null value also gives null, and ConvertToPluginConfig writes that
                // null back as it is.
                LicenseAttributeName = pluginConfig[nameof(LicenseAttributeName)];
            }
        }

        /// <summary>
        /// Name of the attribute that is holding the plate
        /// </summary>
        public string LicenseAttributeName { get; set; }


        #region configuration converter

        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>
            {
                { nameof(LicenseAttributeName), LicenseAttributeName },  
            };
        }

        #endregion
    }
}
