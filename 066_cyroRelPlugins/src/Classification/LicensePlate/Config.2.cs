/*
 * Holds the WebDAV name of the license number attribute and converts it to and from the string
 * dictionary of plugin settings, stored under the key "LicenseAttributeName".
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.LicensePlate
{
    [Serializable]
    public class Config
    {
        /// <summary>
        /// Gets or sets WebDAV name of license number attribute.
        /// </summary>
        public string LicenseAttributeName { get; set; }

        public Config()
        {
            this.LicenseAttributeName = string.Empty;
        }

        public Config(Dictionary<string, string> pluginConfig)
        {
            // A null dictionary or a missing key leaves the property null here, unlike the
            // parameterless constructor, which sets it to an empty string.
            if (pluginConfig != null && pluginConfig.ContainsKey("LicenseAttributeName"))
            {
                this.LicenseAttributeName = pluginConfig["LicenseAttributeName"];
            }
        }

        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>
                {
                    { "LicenseAttributeName", this.LicenseAttributeName }
                };
        }
    }
}
