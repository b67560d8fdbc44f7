/*
 * Holds one name/value pair as a configuration element keyed by its name. The extension methods
 * copy such elements between a ConfigurationElementCollection<NameValueElement> and a plain string
 * dictionary, in either direction.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Nornenia.Config
{
    public class NameValueElement : ConfigurationElementForCollection
    {
        public NameValueElement()
        {
        }

        public NameValueElement(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// The name is the key that the generic collection reads through its GetElementKey
        /// override.
        /// </summary>
        public override object GetElementKey() => Name;

        /// <summary>
        /// Gets and sets name.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        /// <summary>
        /// Gets and sets value.
        /// </summary>
        [ConfigurationProperty("value", IsRequired = true)]
        public string Value
        {
            get { return (string)this["value"]; }
            set { this["value"] = value; }
        }

        public override string ToString() => $"<add name=\"{Name}\" value=\"{Value}\" />";
    }

    public static class ConfigurationElementCollectionNameValueElementExtension
    {
        public static IDictionary<string, string> CopyToDictionary(this ConfigurationElementCollection<NameValueElement> configCollection)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            for (int i = 0; i < configCollection.Count; ++i)
            {
                NameValueElement element = configCollection[i];
                // This uses indexer assignment rather than Add, so when two elements share a name
                // the later value wins instead of throwing; for example, a=1 followed by a=2
                // leaves a→2.
                dict[element.Name] = element.Value;
            }
            return dict;
        }

        public static void CopyFromDictionary(this ConfigurationElementCollection<NameValueElement> configCollection, Dictionary<string, string> dict)
        {
            // Entries already in the collection are kept, and each pair is appended through Add.
            foreach(var pair in dict)
            {
                configCollection.Add(new NameValueElement(pair.Key, pair.Value));
            }
        }
    }
}
