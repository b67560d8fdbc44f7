/*
 * Declares the ILM options for cyroRel storage, each with a default, and gives every retention
 * update mode a readable label for logs or display.
 */
using System.Configuration;

namespace BriveVan.ContentServer
{
    /// <summary>
    /// Settings for the cyroRel ILM element; each attribute falls back to the default declared on
    /// it when left out.
    /// </summary>
    public class CyroRelIlmConfiguration : ConfigurationElement
    {
        [ConfigurationProperty("enabled", DefaultValue = false)]
        public bool Enabled
        {
            get { return (bool)this["enabled"]; }
            set { this["enabled"] = value; }
        }

        [ConfigurationProperty("useRecycleBin", IsRequired = false, DefaultValue = true)]
        public bool UseRecycleBin
        {
            get { return (bool)this["useRecycleBin"]; }
            set { this["useRecycleBin"] = value; }
        }

        /// <summary>
        /// Defaults to Database, which ToDisplayName describes as database only with the caller
        /// able to override it.
        /// </summary>
        [ConfigurationProperty("updateRetention", IsRequired = false, DefaultValue = RetentionUpdateType.Database)]
        public RetentionUpdateType UpdateRetention
        {
            get { return (RetentionUpdateType)this["updateRetention"]; }
            set { this["updateRetention"] = value; }
        }
        [ConfigurationProperty("recursiveCreateFolder", IsRequired = false, DefaultValue = false)]
        public bool RecursiveCreateFolder
        {
            get { return (bool)this["recursiveCreateFolder"]; }
            set { this["recursiveCreateFolder"] = value; }
        }
        [ConfigurationProperty("createFolderIgnoreExisting", IsRequired = false, DefaultValue = false)]
        public bool CreateFolderIgnoreExisting
        {
            get { return (bool)this["createFolderIgnoreExisting"]; }
            set { this["createFolderIgnoreExisting"] = value; }
        }
        [ConfigurationProperty("createDocumentVerifyExisting", IsRequired = false, DefaultValue = false)]
        public bool CreateDocumentVerifyExisting
        {
            get { return (bool)this["createDocumentVerifyExisting"]; }
            set { this["createDocumentVerifyExisting"] = value; }
        }
        
        /// <summary>
        /// Size limit in megabytes, 50 by default.
        /// </summary>
        [ConfigurationProperty("maxMemFileMB", IsRequired = false, DefaultValue = 50)]
        public int MaxMemFileMB
        {
            get { return (int)this["maxMemFileMB"]; }
            set { this["maxMemFileMB"] = value; }
        }
    }

    public static class RetentionUpdateTypeExtension
    {
        /// <summary>
        /// Maps the four named retention modes to fixed labels.
        /// </summary>
        public static string ToDisplayName(this RetentionUpdateType type)
        {
            switch (type)
            {
                case RetentionUpdateType.Database:
                    return "database only (caller can override)";
                case RetentionUpdateType.DatabaseOnly:
                    return "database only";
                case RetentionUpdateType.Storage:
                    return "propagate to file storage";
                case RetentionUpdateType.StorageAndWait:
                    return "propagate to file storage and wait for success";
                // Reached for any value outside the four named ones, such as an integer cast to
                // the enum. The raw value then appears in the text.
                default:
                    return string.Format("Unknown value {0}", type);
            }
        }
    }
}
