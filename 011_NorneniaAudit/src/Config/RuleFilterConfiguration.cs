/*
 * Reads rule filter settings from an application configuration section, where each "filter"
 * element gives an optional name, a required type name, an and/or grouping and name/value
 * parameters. After loading, a missing name is filled with a new GUID, because the collection keys
 * its elements by name. The RuleFilter property resolves the type name on first access, creates an
 * instance through its parameterless constructor and caches it on the element.
 */
using System;
using System.Configuration;
using Nornenia.Audit.Rules;

namespace Nornenia.Audit.Config
{
    public class RuleFilterConfiguration : ConfigurationSection
    {
        protected IRuleFilter _ruleFilter;

        public RuleFilterConfiguration()
            : base()
        {
        }

        [ConfigurationProperty(@"name", IsRequired = false)]
        public string Name
        {
            get { return this[@"name"] as string; }
            private set { this.SetPropertyValue(new ConfigurationProperty(@"name", typeof(string)), value, true); }
        }

        [ConfigurationProperty(@"type", IsRequired = true)]
        public string TypeName
        {
            get {
                // A bare name with no dot is taken as a type in the rules namespace, e.g. "Foo"
                // becomes "Nornenia.Audit.Rules.Foo".
                if (((string)this[@"type"]).IndexOf('.') == -1) {
                    return @"Nornenia.Audit.Rules." + this[@"type"];
                }
				return (string)this[@"type"];
			}
            private set { this.SetPropertyValue(new ConfigurationProperty(@"type", typeof(string)), value, true); }
        }

        [ConfigurationProperty(@"grouping", DefaultValue = AndOr.And, IsRequired = false)]
        public AndOr Grouping
        {
            get
            {
                // Only "or", in any letter case, selects Or; any other value, such as "either",
                // falls back to And.
                if (Convert.ToString(this[@"grouping"]).Equals(@"or", StringComparison.InvariantCultureIgnoreCase))
                {
                    return AndOr.Or;
                }
                
                return AndOr.And;
            }
        }

        /// <summary>
        /// As the default collection, its items are read from child elements placed directly inside
        /// the filter element.
        /// </summary>
        [ConfigurationProperty(@"", IsDefaultCollection = true)]
        public NameValueConfigurationCollection Parameters
        {
            get { return this[@""] as NameValueConfigurationCollection; }
        }

        protected override void PostDeserialize()
        {
            base.PostDeserialize();
            // Runs after the attributes are read, so GetElementKey always finds a name, and two
            // unnamed filters get different GUIDs instead of clashing in the map.
            if (string.IsNullOrEmpty(this.Name))
            {
                Name = System.Guid.NewGuid().ToString();
            }
        }

        public IRuleFilter RuleFilter
        {
            get
            {
                // The instance is built once and the same object is returned on later calls.
                if (this._ruleFilter == null)
                {
                    if (string.IsNullOrEmpty(this.TypeName))
                        throw new ArgumentNullException("configType");

                    // Type.GetType returns null rather than throwing when the name cannot be
                    // resolved, which is why the next check exists.
                    Type type = Type.GetType(this.TypeName);

                    if (type == null)
                        throw new ArgumentException("Unable to find type: '" + this.TypeName);

                    this._ruleFilter = (IRuleFilter)Activator.CreateInstance(type);
                }
                return this._ruleFilter;
            }
        }
    }

    public class RuleFilterConfigurationCollection : ConfigurationElementCollection
    {
        public RuleFilterConfigurationCollection()
            : base()
        {
        }

        public RuleFilterConfiguration this[int index]
        {
            get { return this.BaseGet(index) as RuleFilterConfiguration; }
            set
            {
                // Removing first and then inserting at the same index makes the setter replace the
                // element in place.
                if (this.BaseGet(index) != null)
                    this.BaseRemoveAt(index);

                this.BaseAdd(index, value);
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new RuleFilterConfiguration();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((RuleFilterConfiguration)element).Name;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            // With BasicMap, filter elements appear directly, without add, remove or clear tags.
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "filter"; }
        }
    }

    public enum AndOr
    {
        And,
        Or
    }
}
