using log4net;
using System.Configuration;

namespace Nornenia.Audit.Config
{
    /// <summary>
    /// Collection of NameValueConfiguration elements
    /// </summary>
    public class NameValueConfigurationCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NameValueConfigurationCollection()
            : base()
        {
        }

        /// <summary>
        /// Allows access to the NameValueConfobject at the specified index
        /// </summary>
        /// <param name="index">The index of the configuration item to retrieve</param>
        /// <returns>The NameValueConfiguration at the specified index</returns>
        public NameValueConfiguration this[int index]
        {
            get
            {
                // Returns null both for a missing element and one of another type, but an index
                // outside the collection throws.
                return base.BaseGet(index) as NameValueConfiguration;
            }
            set
            {
                // Removing the old element first keeps the index a replacement rather than an
                // insert that shifts later settings down.
                if (base.BaseGet(index) != null)
                {
                    base.BaseRemoveAt(index);
                }
                base.BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Allows access to the NameValueConfiguration with the specified key
        /// </summary>
        /// <param name="key">The key of the configuration item to retrieve</param>
        /// <returns>The NameValueConfiguration with the specified key</returns>
        public new NameValueConfiguration this[string key]
        {
            get
            {
                // Looks the setting up by its name, the key from GetElementKey; an unknown key
                // gives null.
                return base.BaseGet(key) as NameValueConfiguration;
            }
        }

        /// <summary>
        /// Overidden to create a new instance of a NameValueConfiguration element
        /// </summary>
        /// <returns></returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new NameValueConfiguration();
        }

        /// <summary>
        /// Overidden to get the key of the NameValueConfiguration element
        /// </summary>
        /// <param name="element">The element to get the key of</param>
        /// <remarks>This is used as the identifier for the element</remarks>
        /// <returns>The key of the element</returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            // The name is the map key, so two settings with the same name clash instead of both
            // being kept.
            return ((NameValueConfiguration)element).Name;
        }

        /// <summary>
        /// The type of collection method
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // BasicMap lets the settings appear directly as "setting" elements, without add,
                // remove or clear tags.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        /// <summary>
        /// Overidden to specify that NameValueConfiguration instances are to be named "setting"
        /// </summary>
        protected override string ElementName
        {
            get
            {
                return "setting";
            }
        }

        /// <summary>
        /// Adds a NameValueConfiguration to the collection
        /// </summary>
        /// <param name="nvc">The NameValueConfiguration item to add</param>
        public void Add(NameValueConfiguration nvc)
        {
            BaseAdd(nvc);
        }

        /// <summary>
        /// Determines whether this NameValueConfigurationCollection contains the specified keys
        /// </summary>
        /// <param name="keys">keys to check for</param>
        public bool Contains(params string[] keys)
        {
            // An empty key list passes every check, so calling with no keys returns true.
            foreach (var key in keys)
            {
                if (BaseGet(key) == null)
                {
                    // Stops at the first missing key; later keys are not looked at.
                    return false;
                }
            }

            return true;
        }
    }
}
