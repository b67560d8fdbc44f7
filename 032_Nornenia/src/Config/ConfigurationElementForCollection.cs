using System.Configuration;

namespace Nornenia.Config
{
    /// <summary>
    /// Subclasses supply the key their collection uses to tell elements apart.
    /// </summary>
    public abstract class ConfigurationElementForCollection : ConfigurationElement
    {
        /// <summary>
        /// Returns the key that identifies this element within its collection.
        /// </summary>
        /// <returns></returns>
        public abstract object GetElementKey();
    }

}
