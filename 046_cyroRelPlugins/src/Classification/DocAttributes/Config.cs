/*
 * Keeps a list of document archive attribute rules, each with an ID, name, match type, match
 * property, pattern and value, and moves that list in and out of a flat string dictionary of
 * plugin settings. The whole list travels as one string under the key "DocArchiveAttributes",
 * serialized and deserialized through Storage.
 */
using cyroRel.Plugins.Helpers;
using Serilog;
using System;
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    [Serializable]
    public class Config
    {
        public List<DocArchiveAttribute> DocArchiveAttributes { get; set; }

        public Config()
        {
            DocArchiveAttributes = new List<DocArchiveAttribute>();
        }

        public Config(Dictionary<string, string> pluginConfig)
        {
            if (pluginConfig != null)
            {
                // A missing key or a null entry gives an empty list; the key is the property name,
                // the same one ConvertToPluginConfig writes.
                if (pluginConfig.TryGetValue(nameof(DocArchiveAttributes), out string aa) &&
                    aa != null)
                {
                    DocArchiveAttributes = Storage.Deserialize<List<DocArchiveAttribute>>(aa);
                }
                else
                {
                    DocArchiveAttributes = new List<DocArchiveAttribute>();
                }
            }
        }

        public Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                { nameof(DocArchiveAttributes), Storage.Serialize(DocArchiveAttributes) },
            };
        }
    }

    public class DocArchiveAttribute
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public MatchType MatchType { get; set; }
        public string MatchProperty { get; set; }
        public string Pattern { get; set; }
        public string Value { get; set; }
    }
}
