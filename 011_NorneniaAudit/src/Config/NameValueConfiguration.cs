using System.Configuration;

namespace Nornenia.Audit.Config
{
    /// <summary>
    /// Configuration holder for a name value pair
    /// </summary>
    public class NameValueConfiguration : ConfigurationElement
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NameValueConfiguration()
            : base()
        {
        }

        /// <summary>
        /// The name (key) of the configuration
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get
            {
                // Returns null when the name attribute is absent; the as cast never throws on a
                // missing value.
                return this["name"] as string;
            }
            private set
            {
                // The private setter writes through a fresh ConfigurationProperty, so the element
                // accepts the change even when read only.
                this.SetPropertyValue(new ConfigurationProperty("name", typeof(string)), value, true);
            }
        }

        /// <summary>
        /// The value of the configuration
        /// </summary>
        [ConfigurationProperty("value", IsRequired = true)]
        public string Value
        {
            get
            {
                // Returns null rather than throwing when the value attribute is missing or not a
                // string.
                return this["value"] as string;
            }
            private set
            {
                this.SetPropertyValue(new ConfigurationProperty("value", typeof(string)), value, true);
            }
        }
    }
}
