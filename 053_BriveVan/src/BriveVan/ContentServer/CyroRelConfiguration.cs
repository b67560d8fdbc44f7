/*
 * Maps the cyroRel configuration element and the EID-to-repository mapping element onto typed
 * properties. Two static checks read the same attributes with different rules. IsNullOrEmpty
 * decides whether the settings are worth loading at all, and IsCyroRelWriteEnabled decides whether
 * writing is allowed. A non-zero hierarchy id relaxes both checks. The mapping element builds its
 * collection key from all three of its attributes.
 */
using System;
using System.Configuration;
using Nornenia.Config;

namespace BriveVan.ContentServer
{
    /// <summary>
    /// Raw cyroRel settings; IsNullOrEmpty and IsCyroRelWriteEnabled decide whether they are
    /// usable.
    /// </summary>
    public class CyroRelConfiguration : ConfigurationElement
    {
        [ConfigurationProperty("folderTable", IsRequired = false)]
        public string FolderTable
        {
            get
            {
                return (string)this["folderTable"];
            }
            set
            {
                this["folderTable"] = value;
            }
        }

        [ConfigurationProperty("linkTable", IsRequired = false)]
        public string LinkTable
        {
            get
            {
                return (string)this["linkTable"];
            }
            set
            {
                this["linkTable"] = value;
            }
        }

        [ConfigurationProperty("parentElementUri", IsRequired = false)]
        public string ParentElementUri
        {
            get
            {
                return (string)this["parentElementUri"];
            }
            set
            {
                this["parentElementUri"] = value;
            }
        }

        [ConfigurationProperty("elementType", IsRequired = false)]
        public int ElementType
        {
            get
            {
                return (int)this["elementType"];
            }
            set
            {
                this["elementType"] = value;
            }
        }

        [ConfigurationProperty("formatId", IsRequired = false)]
        public int FormatId
        {
            get
            {
                return (int)this["formatId"];
            }
            set
            {
                this["formatId"] = value;
            }
        }

        [ConfigurationProperty("tenantId", IsRequired = false)]
        public int TenantId
        {
            get
            {
                return (int)this["tenantId"];
            }
            set
            {
                this["tenantId"] = value;
            }
        }
        [ConfigurationProperty("hierarchyId", IsRequired = false)]
        public int HierarchyId
        {
            get
            {
                return (int) this["hierarchyId"];
            }
            set
            {
                this["hierarchyId"] = value;
            }
        }

        [ConfigurationProperty("createSubFolder", IsRequired = false)]
        public string CreateSubFolder
        {
            get { return (string)this["createSubFolder"]; }
            // Goes through SetNoDefault, so an empty string is stored as null rather than "".
            set { SetNoDefault("createSubFolder", value); }
        }

        /// <summary>
        /// Storing null for an empty value makes the getter return null, so callers can treat empty
        /// and absent the same way.
        /// </summary>
        private void SetNoDefault(string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                this[name] = null;
            }
            else
            {
                this[name] = value;
            }
        }

        public static bool IsNullOrEmpty(CyroRelConfiguration config)
        {
            if (config == null)
                return true;

            // A non-zero hierarchy id counts as usable even with tables or tenant missing, because
            // InitCyroRelHierarchy in CyroRelSettings can fill those in from the database.
            if (config.HierarchyId != 0)
                return false;

            // Example: HierarchyId 0, FolderTable "F", LinkTable "L", a URI, ElementType 1,
            // FormatId 0, TenantId 0 gives true because TenantId is not positive. FormatId 0 is
            // accepted; only negative values are rejected.
            return string.IsNullOrEmpty(config.FolderTable)
                   || string.IsNullOrEmpty(config.LinkTable)
                   || string.IsNullOrEmpty(config.ParentElementUri)
                   || config.ElementType <= 0
                   || config.FormatId <= -1
                   || config.TenantId <= 0;
        }

        /// <summary>
        /// config is dereferenced directly, so it must not be null. With a non-zero HierarchyId the
        /// tables and tenant may be missing, but ParentElementUri, ElementType &gt; 0 and FormatId
        /// &gt;= 0 are still required. So HierarchyId 3 with an empty ParentElementUri passes
        /// IsNullOrEmpty yet is not write-enabled.
        /// </summary>
        public static bool IsCyroRelWriteEnabled(CyroRelConfiguration config)
        {
            if (!string.IsNullOrEmpty(config.FolderTable) || config.HierarchyId != 0) 
                if (!string.IsNullOrEmpty(config.LinkTable) || config.HierarchyId != 0)
                    if (!string.IsNullOrEmpty(config.ParentElementUri) && config.ElementType > 0 && config.FormatId > -1)
                        return config.TenantId > 0 || config.HierarchyId != 0;
            return false;
        }
    }

    public class EidToRepository : ConfigurationElementForCollection
    {
        [ConfigurationProperty("archId", IsRequired = true)]
        public short ArchId
        {
            get { return (short)this["archId"]; }
            set { this["archId"] = value; }
        }

        [ConfigurationProperty("unitId", IsRequired = true)]
        public short UnitId
        {
            get { return (short)this["unitId"]; }
            set { this["unitId"] = value; }
        }
        [ConfigurationProperty("repository", IsRequired = false)]
        public string Repository
        {
            get { return (string)this["repository"]; }
            set { this["repository"] = value; }
        }
        
        public override object GetElementKey()
        {
            // Example: ArchId 1, UnitId 2, Repository "A1" gives the key "1|2|A1". A missing
            // repository gives "1|2|", so such entries are distinct only by archive and unit.
            return String.Format("{0}|{1}|{2}", ArchId, UnitId, Repository);
        }
    }
}
