/*
 * Resolves configuration section names from an optional attribute. Gives sections a common base
 * with an optional ExternalFile property and an MD5 hash of the section's raw XML. The hash is
 * kept so that a later failed read can still return the last good value.
 */
using Nornenia.Archive;
using System;
using System.Configuration;
using System.Text;

namespace Nornenia.Config
{
#pragma warning disable SA1649 // File name should match first type name
    public class NorneniaConfigSectionName : Attribute
#pragma warning restore SA1649 // File name should match first type name
    {
        private string sectionName;

        public NorneniaConfigSectionName(string sectionName)
        {
            this.sectionName = sectionName;
        }

        public string SectionName { get => sectionName; set => sectionName = value; }

        public static string GetSectionNameForClass(Type type)
        {
            object attr = Attribute.GetCustomAttribute(type, typeof(NorneniaConfigSectionName));
            if (attr is NorneniaConfigSectionName name)
                return name.SectionName;
            // Without the attribute the bare type name is used; for example, a class FooSection
            // maps to "FooSection".
            return type.Name;
        }
    }

    [Serializable]
    public abstract class NorneniaConfigSectionBase : ConfigurationSection
	{
        /// <summary>
        /// Holds the last hash computed by GetConfigHash, which is returned when reading the raw
        /// XML fails.
        /// </summary>
        private string oldConfigHash;

		public abstract void Clean();
        protected NorneniaConfigSectionBase() : base() { }

        /// <summary>
        /// Gets and sets "external file".
        /// </summary>
        [ConfigurationProperty("ExternalFile", IsRequired = false)]
        public string ExternalFile
        {
            get { return (string)this["ExternalFile"]; }
            set { this["ExternalFile"] = value; }
        }

        public static string GetSectionName(Type type)
        {
            //return section name from custom config attribute "SectionName"
            return NorneniaConfigSectionName.GetSectionNameForClass(type);
        }

        /// <summary>
        /// Gets the hash of last known xml representation of the configuration.
        /// </summary>
        /// <returns></returns>
        public string GetConfigHash()
        {
            string hash = null;
            try
            {
                string xml = this.SectionInformation.GetRawXml();
                if (xml != null)
                    hash = Md5Value.CreateMD5(Encoding.Unicode.GetBytes(xml)).AsString;
                // The hash is stored even when null, so after a section with no raw XML a later
                // failure returns null.
                this.oldConfigHash = hash;
            }
            catch (ConfigurationErrorsException)
            {
                return oldConfigHash;
            }
            return hash;
        }
	}
}
