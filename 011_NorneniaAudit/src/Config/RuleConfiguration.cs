/*
 * Describes one audit rule read from a configuration file: an on/off switch, a name, and nested
 * collections of filter and action elements. RuleConfigurationCollection reads repeated "rule"
 * elements into RuleConfiguration objects keyed by name. Each rule fills in a generated name after
 * it is read, so every rule has a key.
 */
using System;
using System.Configuration;
namespace Nornenia.Audit.Config
{
    public class RuleConfiguration : ConfigurationElement
    {
        public RuleConfiguration()
            : base()
        {
        }

        /// <summary>
        /// When the attribute is absent, the rule counts as enabled.
        /// </summary>
        [ConfigurationProperty(@"enabled", IsRequired = false, DefaultValue = true)]
		public bool Enabled
		{
			get{ return Convert.ToBoolean(this[@"enabled"]); }
		}

        [ConfigurationProperty(@"name", IsRequired = false)]
        public string Name
        {
            get { return this[@"name"] as string; }
            private set { this.SetPropertyValue(new ConfigurationProperty(@"name", typeof(string)), value, true); }
        }

        [ConfigurationProperty(@"filters", IsRequired = false)]
        public RuleFilterConfigurationCollection Filters
        {
            get { return this[@"filters"] as RuleFilterConfigurationCollection; }
        }

        [ConfigurationProperty(@"actions", IsRequired = false)]
        public RuleActionConfigurationCollection Actions
        {
            get { return this[@"actions"] as RuleActionConfigurationCollection; }
        }

        /// <summary>
        /// Runs after the element's attributes are read; an unnamed rule gets a fresh GUID string
        /// as its name, giving GetElementKey a distinct key for it.
        /// </summary>
        protected override void PostDeserialize()
        {
            base.PostDeserialize();
            if (string.IsNullOrEmpty(this.Name))
            {
                Name = System.Guid.NewGuid().ToString();
            }
        }
    }

    public class RuleConfigurationCollection : ConfigurationElementCollection
    {
        public RuleConfigurationCollection()
            : base()
        {
        }

        public RuleConfiguration this[int index]
        {
            get { return this.BaseGet(index) as RuleConfiguration; }
            // Removes any element at the index before inserting there, so the setter replaces that
            // entry instead of shifting the ones after it.
            set
            {
                if (this.BaseGet(index) != null)
                    this.BaseRemoveAt(index);

                this.BaseAdd(index, value);
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new RuleConfiguration();
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            // BasicMap lets rules appear directly as "rule" elements, without add/remove/clear
            // wrappers.
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "rule"; }
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((RuleConfiguration)element).Name;

        }
    }
}
