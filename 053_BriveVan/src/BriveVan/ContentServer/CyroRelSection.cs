using System.Configuration;
using System.Runtime.InteropServices;
using Nornenia.Config;

namespace BriveVan.ContentServer
{
    /// <summary>
    /// Configuration section named "BriveVan.cyroRel"; its "cyroRel" element is optional, so
    /// CyroRel may be null.
    /// </summary>
    [NorneniaConfigSectionName("BriveVan.cyroRel")]
    [ComVisible(false)]
    public class CyroRelSection : NorneniaConfigSectionBase
    {
        [ConfigurationProperty("cyroRel", IsRequired = false)]
        public CyroRelConfiguration CyroRel
        {
            get { return ((CyroRelConfiguration)(base["cyroRel"])); }
            set { base["cyroRel"] = value; }
        }

        /// <summary>
        /// Nothing to reset; the override only satisfies the base class.
        /// </summary>
        override public void Clean()
        {
        }

    }
}
