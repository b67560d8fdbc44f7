using System.Configuration;

namespace Nornenia.Audit.Config
{
    /// <summary>
    /// A collection of RuleBookConfiguration object
    /// </summary>
    public class RuleBookConfigurationCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RuleBookConfigurationCollection()
            : base()
        {
        }

        /// <summary>
        /// Array like access to the rulebook configurations
        /// </summary>
        /// <param name="index">Index of the item to retrieve</param>
        /// <returns>A RuleBookConfiguration object</returns>
        public RuleBookConfiguration this[int index]
        {
            get
            {
                // Returns null if the element is not a RuleBookConfiguration; an index outside the
                // collection throws.
                return base.BaseGet(index) as RuleBookConfiguration;
            }
            set
            {
                // The old rule book is removed first so the new one takes its place at the same
                // index.
                if (base.BaseGet(index) != null)
                {
                    base.BaseRemoveAt(index);
                }
                base.BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Creates a new configuration object
        /// </summary>
        /// <returns></returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new RuleBookConfiguration();
        }

        /// <summary>
        /// Workout the unique key for a rule book        
        /// </summary>
        /// <param name="element">The RuleBookConfigruation instance</param>
        /// <returns>The name of the rule book</returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            // Rule books are keyed by name; unnamed books get a GUID in PostDeserialize, so two
            // named alike collide.
            return ((RuleBookConfiguration)element).Name;
        }

        /// <summary>
        /// The type of configuration collection we are
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // BasicMap lets rule books appear directly as "rulebook" elements in the section.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        /// <summary>
        /// The name to give indiviual rulebook instances
        /// </summary>
        protected override string ElementName
        {
            get
            {
                return "rulebook";
            }
        }
    }
}
