/*
 * Holds the license plate plugin's single attribute-name setting and converts it to and from the
 * string dictionary that stores plugin configuration; both directions use the key
 * "LicenseAttributeName".
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.LicensePlate
{
    /// <summary>
    /// Contains the configuration data of the license plate plugin
    /// </summary>    
    [Serializable]
    public class Config
    {
        public string LicenseAttributeName { get; set; }
       
        public Config()
        {
            LicenseAttributeName = string.Empty;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves LicenseAttributeName null when the
        /// dictionary is null or lacks the key.
        /// </summary>
        public Config(Dictionary<string, string> pluginConfig)
        {
            if (pluginConfig != null)
            {
                if (pluginConfig.ContainsKey("LicenseAttributeName")) { LicenseAttributeName = pluginConfig["LicenseAttributeName"]; }
            }
        }

        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                { "LicenseAttributeName", LicenseAttributeName }
            };
        }
    }
}
