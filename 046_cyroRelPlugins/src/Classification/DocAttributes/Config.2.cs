/*
 * Holds the list of DocAttributes prefill rules and stores it as one serialized string under the
 * "DocArchiveAttributes" plugin-configuration key.
 */
using System;
using System.Collections.Generic;
using Helpers = cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    [Serializable]
    public class Config
    {

        public Config()
        {
            this.DocArchiveAttributes = new List<DocArchiveAttribute>();
        }


        public Config(Dictionary<string, string> pluginConfig)
        {
            if (pluginConfig != null)
            {
                // Deserialization errors are not caught here and reach the caller; a null
                // dictionary leaves the list null, which GetCurrentConfig treats as having no
                // rules.
                this.DocArchiveAttributes = pluginConfig.ContainsKey("DocArchiveAttributes") ? Helpers.Storage.Deserialize<List<DocArchiveAttribute>>(pluginConfig["DocArchiveAttributes"]) : new List<DocArchiveAttribute>();
            }
        }

        public Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                {"DocArchiveAttributes", Helpers.Storage.Serialize(this.DocArchiveAttributes, false)}
            };
        }

        public List<DocArchiveAttribute> DocArchiveAttributes { get; set; }
    }
}
