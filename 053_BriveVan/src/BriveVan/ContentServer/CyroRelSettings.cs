/*
 * Turns the cyroRel configuration into resolved settings and completes them from the archive
 * database. The constructor copies the attributes, parses the parent element URI into its element
 * and site ids, and works out whether writing is enabled. RequireInitCyroRelHierarchy reports true
 * when a hierarchy id is known but tables or the hierarchy object are missing.
 * InitCyroRelHierarchy must then be called to load the levels and default tables. ReadConfig is
 * the entry point and yields null when nothing usable is configured.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Nornenia.Archive;
using Nornenia.Config;
using static Nornenia.DB.DBAccess;
using Nornenia.Unify.CommonItemURI;
using EID = Nornenia.Archive.EID;
using ConfigurationException = System.Configuration.ConfigurationException;

namespace BriveVan.ContentServer
{
    /// <summary>
    /// Resolved cyroRel settings; hierarchy-derived values are filled later by
    /// InitCyroRelHierarchy.
    /// </summary>
    public class CyroRelSettings
    {
        public int HierarchyId { get; private set; }
        public string FolderTable { get; private set; }
        public string LinkTable { get; private set; }
        public ItemURI ParentElementUri { get; private set; }
        public int SiteId { get; private set; }
        public int TenantId { get; private set; }
        public int ElementType { get; private set; }
        public int FormatId { get; private set; }
        public bool CyroRelEnabled { get; private set; }
        public int ParentElementId { get; private set; }
        public bool NoDocumentFolder { get { return !DocumentFolderCreationEnabled; } }

        public CyroRelHierarchy Hierarchy { get; private set; }

        /// <summary>
        /// The getter has a side effect. When HierarchyId is 0 it copies the id from
        /// ParentElementUri, so reading this property can change HierarchyId.
        /// </summary>
        public bool RequireInitCyroRelHierarchy
        {
            get
            {
                if (HierarchyId == 0)
                {
                    if (ParentElementUri == null)
                        return false;
                    HierarchyId = ParentElementUri.HierarchyID;
                    if (HierarchyId == 0)
                        return false;
                }
                return string.IsNullOrEmpty(FolderTable)
                       || string.IsNullOrEmpty(LinkTable)
                       || Hierarchy == null;
            }
        }

        /// <summary>
        /// Starts as true, so document folders are created unless CreateSubFolder explicitly says
        /// false.
        /// </summary>
        public bool DocumentFolderCreationEnabled { get; private set; } = true;

        public CyroRelSettings(CyroRelConfiguration cyroRel)
        {
            // When the configuration is empty, every other property keeps its default (zero, null
            // or true).
            if (!CyroRelConfiguration.IsNullOrEmpty(cyroRel))
            {
                FolderTable = cyroRel.FolderTable;
                LinkTable = cyroRel.LinkTable;
                ParentElementUri = !string.IsNullOrEmpty(cyroRel.ParentElementUri)
                    ? new ItemURI(cyroRel.ParentElementUri)
                    : null;
                HierarchyId = cyroRel.HierarchyId;
                TenantId = cyroRel.TenantId;
                ElementType = cyroRel.ElementType;
                FormatId = cyroRel.FormatId;
                if (ParentElementUri != null)
                {
                    // Simplify runs before any key is read, so both ids come from the simplified
                    // URI.
                    ParentElementUri.Simplify();
                    // int.Parse throws FormatException if the first primary key is not numeric.
                    // SiteId is taken from the first key of the first hierarchy level.
                    ParentElementId = int.Parse(ParentElementUri.FirstPrimaryKeyAsString);
                    SiteId = int.Parse(ParentElementUri.Hierarchy.Levels[0].PrimaryKeys[0].Value);
                }

                CyroRelEnabled = CyroRelConfiguration.IsCyroRelWriteEnabled(cyroRel);
                if (!string.IsNullOrEmpty(cyroRel.CreateSubFolder))
                    DocumentFolderCreationEnabled = bool.Parse(cyroRel.CreateSubFolder);
            }
            else
            {
                CyroRelEnabled = false;
            }
        }

        /// <summary>
        /// Runs two queries on one command in order: first the folder levels of HierarchyId, then
        /// its document repository. Configured tables and tenant are kept, and only gaps are
        /// filled. The connection and command are disposed on return or on an exception.
        /// </summary>
        public CyroRelHierarchy InitCyroRelHierarchy(INorneniaArchive paa)
        {
            using (var con = paa.GetDbConnectionDefaultArchive())
            using (var cmd = con.CreateCommand())
            {
                // Get the hierarchy levels
                var hid = cmd.AddParameterIn("HID", System.Data.DbType.Int32, HierarchyId);
                // Levels are ordered by HLEVEL ascending. That order becomes LevelIds and fixes
                // which folder key CreateUri pairs with each level.
                cmd.CommandText = string.Format(@"select hl.LEVEL_ID, r.OWNER,r.TABLE_NAME 
   from {0}.NORNENIA_HIERARCHIES h
	inner join {0}.NORNENIA_HIERARCHY_LEVELS hl on h.HIERARCHY_ID = hl.HIERARCHY_ID
	inner join {0}.NORNENIA_REPOSITORY r on r.REPOSITORY_ID = hl.REPOSITORY_ID
where h.HIERARCHY_ID = {1} and r.OBJECT_TYPE = 'Folder'
order by HLEVEL ASC", paa.DefaultArchiveDBScheme, hid);
                var levelIds = new List<int>();
                string defFolderTable = null;
                string folderTable = null;
                string docTable = null;
                string name = null;
                int tenantId = 0;
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        levelIds.Add(r.ConvertValue<int>(0));
                        // Only the first, top-level folder row supplies the default folder table.
                        // The owner falls back to the default archive scheme.
                        if (defFolderTable == null)
                        {
                            var owner = r.GetValue<string>(1, paa.DefaultArchiveDBScheme);
                            var table = r.GetValue<string>(2, string.Empty);
                            defFolderTable = owner + "." + table;
                        }
                    }
                }
                // Get the default tables
                cmd.CommandText = string.Format(@"select distinct h.HIERARCHY_NAME,h.TENANT_ID, r.OWNER,r.TABLE_NAME, r.AUDESC_OWNER, r.AUDESC_TABLE_NAME
   from {0}.NORNENIA_HIERARCHIES h
	inner join {0}.NORNENIA_HIERARCHY_LEVELS hl on h.HIERARCHY_ID = hl.HIERARCHY_ID
	inner join {0}.NORNENIA_REPOSITORY r on r.REPOSITORY_ID = hl.REPOSITORY_ID
where h.HIERARCHY_ID = {1} and r.OBJECT_TYPE = 'Document'", paa.DefaultArchiveDBScheme, hid);
                using (var r = cmd.ExecuteReader())
                {
                    // If several distinct document rows are returned, each overwrites the last, so
                    // the final row's values win.
                    while (r.Read())
                    {
                        name = r.GetValue(0, "<unknown>");
                        tenantId = r.ConvertValue<int>(1);
                        var owner = r.GetValue(2, paa.DefaultArchiveDBScheme);
                        var table = r.GetValue(3, string.Empty);
                        var adOwner = r.GetValue<string>(4, paa.DefaultArchiveDBScheme);
                        var adTable = r.GetValue<string>(5, string.Empty);
                        folderTable = owner + "." + table;
                        docTable = adOwner + "." + adTable;
                    }
                }

                // owner + "." + table is never empty once a row has been read. So this throws only
                // when a query returned no rows, for example an unknown hierarchy id.
                if (string.IsNullOrEmpty(defFolderTable) || string.IsNullOrEmpty(folderTable) ||
                    string.IsNullOrEmpty(docTable))
                {
                    throw new KeyNotFoundException(string.Format(
                        "The hierarchy '{0}' could not be found in the database or is not configured correctly",
                        HierarchyId));
                }

                // Values from configuration take precedence. Database values fill in only empty
                // tables and a zero tenant.
                if (string.IsNullOrEmpty(FolderTable))
                    FolderTable = defFolderTable;
                if (string.IsNullOrEmpty(LinkTable))
                    LinkTable = folderTable;
                if (TenantId == 0)
                    TenantId = tenantId;

                // In the hierarchy object the folder table is the first folder level's table, the
                // link table is the document repository table, and the doc table is its AUDESC
                // table.
                var h = new CyroRelHierarchy(HierarchyId, name, defFolderTable, folderTable, docTable, levelIds.ToArray());
                Hierarchy = h;
                return h;
            }
        }

        public string CreateDocumentUriWithoutFolder(EID eid)
        {
            // If ParentElementUri is null, string concatenation treats it as empty and the result
            // starts with "@eid=".
            return ParentElementUri + "@eid=" + eid.PathFormat();
        }

        /// <summary>
        /// Returns null when the section or its cyroRel element is missing or incomplete, so
        /// callers must check for null.
        /// </summary>
        public static CyroRelSettings ReadConfig()
        {
            NorneniaConfigLoader<CyroRelSection> loader = new NorneniaConfigLoader<CyroRelSection>();
            CyroRelSection cyroRel = loader.Load();
            // Null is returned both when the section is missing and when its cyroRel element is
            // incomplete.
            if (cyroRel == null || CyroRelConfiguration.IsNullOrEmpty(cyroRel.CyroRel))
            {
                return null;
            }

            return new CyroRelSettings(cyroRel.CyroRel);
        }
    }
}
