using log4net;
using System.Configuration;

namespace Nornenia.Audit.Config
{
    /// <summary>
    /// Collection of RuleActionConfiguration elements
    /// </summary>
    public class RuleActionConfigurationCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RuleActionConfigurationCollection()
            : base()
        {
        }

        /// <summary>
        /// Allows array like access to a RuleActionConfiguration element at the specified index
        /// </summary>
        /// <param name="index">The index of the rule to retrieve</param>
        /// <returns>The requested RuleConfiguration element</returns>
        public RuleActionConfiguration this[int index]
        {
            get
            {
                // Returns null if the element is not a RuleActionConfiguration; an index outside
                // the collection throws.
                return base.BaseGet(index) as RuleActionConfiguration;
            }
            set
            {
                // Replaces the action at this index rather than inserting in front of it.
                if (base.BaseGet(index) != null)
                {
                    base.BaseRemoveAt(index);
                }
                base.BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Overidden to create a new instance of a RuleConfiguration element
        /// </summary>
        /// <returns></returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new RuleActionConfiguration();
        }

        /// <summary>
        /// Overidden to get the key of the RuleConfiguration element
        /// </summary>
        /// <param name="element">The element to get the key of</param>
        /// <remarks>This is used as the identifier for the element</remarks>
        /// <returns>The key of the element</returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            // Actions are keyed by name; PostDeserialize fills in a GUID when none is given, so
            // unnamed actions do not clash.
            return ((RuleActionConfiguration)element).Name;
        }

        /// <summary>
        /// The type of collection method
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // BasicMap lets actions appear directly as "action" elements.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        /// <summary>
        /// Overidden to specify that RuleActionConfiguration instances are to be named "action"
        /// </summary>
        protected override string ElementName
        {
            get
            {
                return "action";
            }
        }
    }
}
