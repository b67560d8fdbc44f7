/*
 * Maps file extensions to MIME types through a configuration section named mimeTypes, which holds
 * a default collection of MimeMap elements. Each element has required fileExtension and mimeType
 * attributes. Both values are lowercased when read, not when stored. The element key joins the two
 * values, so one extension can appear with several MIME types, and entries that differ only in
 * case produce the same key.
 */
using Nornenia.Config;
using System;
using System.Configuration;

namespace Nornenia.MimeTypes.Config
{
    [NorneniaConfigSectionName("mimeTypes")]
    public class MimeTypeMappingConfig : NorneniaConfigSectionBase
    {
        public MimeTypeMappingConfig()
            : base()
        {
        }

        [ConfigurationCollection(typeof(ConfigurationElementCollection<MimeMap>))]
        [ConfigurationProperty("mimeTypeMap", IsDefaultCollection = true, IsRequired = false)]
        public ConfigurationElementCollection<MimeMap> MimeTypeMap
        {
            get
            {
                return (ConfigurationElementCollection<MimeMap>)this["mimeTypeMap"];
            }
            set
            {
                this["mimeTypeMap"] = value;
            }
        }

        public override void Clean()
        {
            return;
        }

        public class MimeMap : ConfigurationElementForCollection
        {
            public MimeMap()
            : base()
            {
            }

            [ConfigurationProperty("fileExtension", IsRequired = true)]
            public string FileExtension
            {
                get
                {
                    // Lowercasing happens only in the getter, so the setter stores the value
                    // exactly as given and the raw configuration value keeps its case.
                    return MakeItLowercase((string)this["fileExtension"]);
                }
                set
                {
                    this["fileExtension"] = value;
                }
            }

            [ConfigurationProperty("mimeType", IsRequired = true)]
            public string MimeType
            {
                get
                {
                    return MakeItLowercase((string)this["mimeType"]);
                }
                set
                {
                    this["mimeType"] = value;
                }
            }

            public override object GetElementKey()
            {
                // Example: extension .TXT with type Text/Plain gives the key .txt|text/plain.
                string tKey = string.Format("{0}|{1}", FileExtension, MimeType);
                return tKey;
            }

            private string MakeItLowercase(string in_data)
            {
                // Null or empty values are returned unchanged, so ToLower is never called on null.
                if (string.IsNullOrEmpty(in_data) == true)
                    return in_data;
                else
                    return in_data.ToLower();
            }
        }
    }
}
