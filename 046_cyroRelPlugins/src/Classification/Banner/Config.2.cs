/*
 * Holds the banner's image name and icon image name, and converts them to and from the
 * plugin-configuration string dictionary under keys with the same names.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.Banner
{
    [Serializable]
    public class Config
    {
        public string ImageName { get; set; }
        public string IconImageName { get; set; }

        public Config()
        {
            this.ImageName = string.Empty;
            this.IconImageName = string.Empty;
        }

        public Config(Dictionary<string, string> pluginConfig)
        {
            // Missing keys become empty strings, while a null dictionary leaves both names null.
            if (pluginConfig != null)
            {
                this.ImageName = pluginConfig.ContainsKey("ImageName") ? pluginConfig["ImageName"] : string.Empty;
                this.IconImageName = pluginConfig.ContainsKey("IconImageName") ? pluginConfig["IconImageName"] : string.Empty;
            }
        }

        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                {"ImageName",this.ImageName},
                {"IconImageName",this.IconImageName}
            };
        }

    }
}
