/*
 * Stores CMIS types, folders, documents and document versions in relational tables on MSSQL or
 * Oracle, and turns parsed CMIS queries into SQL. The constructor first calls EnsureTables to
 * create or extend the schema and seed the predefined rows. It then reads the hierarchy
 * configuration to build an EID template and the document join strings that later queries reuse.
 * Each data method gets its connection from ConnectOrShare, so it either opens its own connection
 * or joins a caller's connection and transaction. QueryDb assembles a WHERE clause from the parsed
 * conditions, a FROM clause from CreateQuery, and sorting, paging and XML namespace or XMLTABLE
 * parts specific to each provider before reading typed rows back.
 */
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.Query;
using SearchOrder = cyroRel.DORMELIA.CMIS.Query.SearchOrder;
using SearchParam = cyroRel.DORMELIA.CMIS.Query.SearchParam;
using SearchOperator = cyroRel.DORMELIA.CMIS.Query.SearchOperator;
using Microsoft.Extensions.Logging;
using Nornenia.Archive;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

namespace cyroRel.DORMELIA.CMIS.DB;

/// <summary>
/// Holds read-only per-repository configuration fixed in the constructor: table objects, the EID
/// template, the join SQL and the lock hint. Methods mutate no instance state, so concurrent calls
/// share nothing but these values.
/// </summary>
public class RepositoryDatabase : IRepositoryDatabase
{
    /// <summary>
    /// Combined with dbScheme to rebuild TableNames in GetTableInfo.
    /// </summary>
    private readonly string repositoryName;

    /// <summary>
    /// Chooses the provider whenever ConnectDb opens a new connection.
    /// </summary>
    private readonly DatabaseType dbType;
    private readonly string dbScheme;
    private readonly string dbConnectionString;
    /// <summary>
    /// Archive and archive unit read from the hierarchy configuration. Every EID handed out is
    /// derived from it, and DocidFromEid compares incoming object ids against its Archive and
    /// ArchiveUnit.
    /// </summary>
    private readonly EID eidTemplate;
    private readonly ILogger<RepositoryDatabase> logger;

    /// <summary>
    /// Predefined folder ids seeded by EnsureTables. ConvertParamObjectId and ConvertParamToInt map
    /// the name "root" to id 0. The folder branch of CreateQuery filters on l.Id &gt;= 0, which
    /// keeps the unfiled folder (-1) out of folder query results.
    /// </summary>
    public const int RootFolderId = 0;
    public const int UnfiledId = -1;
    public const string RootFolderName = "root";
    public const string UnfiledName = "unfiled";

    /// <summary>
    /// Current documents (alias l) left-joined to the description table (alias d) on DOCID.
    /// Documents without a description row still appear, with NULL d columns.
    /// </summary>
    private readonly string sqlDocJoin;
    /// <summary>
    /// Inner join to the version table, so only documents with stored older versions produce rows.
    /// The archive version table is matched on both DOCID and DOCVER.
    /// </summary>
    private readonly string sqlDocJoinVer;
    /// <summary>
    /// Same join with the current row aliased c and the version row aliased l.
    /// </summary>
    private readonly string sqlDocJoinVerForQuery;

    /// <summary>
    /// Table descriptors are set once in the constructor. They supply table names, column names and
    /// data types to every statement.
    /// </summary>
    private IP_CSSC_X_TYPE TabType { get; init; }
    private IP_CSSC_X_FOLDER TabFolder { get; init; }
    private IP_CSSC_X_FOLDER_TYPES TabFolderTypes { get; init; }
    private IP_CSSC_X_DOC TabDoc { get; init; }
    private IP_CSSC_X_DOC_VER TabDocVer { get; init; }
    private PAMAU_X_DESC TabDocAU { get; init; }
    /// <summary>
    /// MSSQL table hint, or empty on other providers. It is spliced between a table alias and the
    /// next keyword, which is why it carries its own surrounding spaces.
    /// </summary>
    private string UseNoLock { get; init; }

    /// <summary>
    /// Converts column descriptors into the sort-column list that DBTableBuilder index definitions
    /// expect.
    /// </summary>
    private static List<SortByColumn> SortByColumns(params ColumnInfo[] columns) => columns.Select(c => new SortByColumn(c.Name)).ToList();

    /// <summary>
    /// The order of steps matters. EnsureTables runs first so the tables exist before the
    /// descriptors are built on the new connection. The hierarchy lookup must then succeed, because
    /// the join strings need both the description table and the version table. A missing
    /// configuration row throws InvalidConfiguration, and no instance is created.
    /// </summary>
    public RepositoryDatabase(string repositoryName, string dbScheme, string dbConnectionString, DatabaseType dbType, int hierarchyId, ILogger<RepositoryDatabase> logger)
    {
        this.logger = logger;
        this.repositoryName = repositoryName;
        this.dbConnectionString = dbConnectionString;
        this.dbScheme = dbScheme;
        this.dbType = dbType;
        // Example: on MSSQL the join strings contain "... l  with (nolock) left outer join ...",
        // and on Oracle the hint disappears entirely.
        UseNoLock = dbType.IsMSSQL() ? " with (nolock) " : string.Empty;

        // EnsureTables opens its own logging connection and commits its script before this
        // constructor opens its connection below.
        EnsureTables(dbConnectionString, dbType, dbScheme, repositoryName);

        // The connection lives only for the duration of the constructor. It is handed to the table
        // descriptors while they are created.
        using var db = DBAccess.ConnectNorneniaDB( dbConnectionString, dbType);

        var tabs = new TableNames(dbScheme, repositoryName);
        TabType = new IP_CSSC_X_TYPE(tabs.SchemeDotType, db);
        TabFolder = new IP_CSSC_X_FOLDER(tabs.SchemeDotFolder, db);
        TabFolderTypes = new IP_CSSC_X_FOLDER_TYPES(tabs.SchemeDotFolderTypes, db);
        TabDoc = new IP_CSSC_X_DOC(tabs.SchemeDotDocument, db);
        TabDocVer = new IP_CSSC_X_DOC_VER(tabs.SchemeDotDocumentVer, db);

        string? tabActDesc = null;

        using (var cmd = db.CreateCommand())
        {
            // The scheme is inserted as text ({0}) and the hierarchy id is bound as parameter HID.
            // Only hierarchy levels whose repository object type is Document or ArchiveUnit are
            // considered.
            cmd.FormatCommandText(
                "select AUDESC_OWNER,AUDESC_TABLE_NAME,ARCHIVE_ID, ARCUNITID from {0}.NORNENIA_HIERARCHIES h\r\n" +
                "inner join {0}.NORNENIA_HIERARCHY_LEVELS l on h.HIERARCHY_ID  = l.HIERARCHY_ID\r\n" +
                "inner join {0}.NORNENIA_REPOSITORY       r on r.REPOSITORY_ID = l.REPOSITORY_ID\r\n" +
                "where r.OBJECT_TYPE IN ('Document','ArchiveUnit')\r\n" +
                "and h.HIERARCHY_ID = {1}",
                dbScheme, cmd.AddParameterIn("HID", DbType.Int32, hierarchyId));
            using var reader = cmd.ExecuteReader();

            // Only the first matching row is used. Further rows for the same hierarchy are
            // ignored.
            if (reader.Read())
            {
                var owner = reader.GetValue(0, string.Empty);
                var tbl = reader.GetValue(1, string.Empty);
                // NULL archive or archive unit values fall back to 1.
                var archiveId = reader.ConvertValue<short>(2, 1);
                var arcUnitId = reader.ConvertValue<short>(3, 1);

                // The template carries 0 as its first argument, and CreateEid later combines it
                // with a real docid.
                eidTemplate = new EID(0, archiveId, arcUnitId);
                tabActDesc = owner + "." + tbl;
            }

            // eidTemplate stays null when no row was read. The table name can also be empty when
            // both owner and table are NULL, which yields "." only if at least one of them is set.
            if (string.IsNullOrEmpty(tabActDesc) || eidTemplate == null)
                throw new CmisException(CmisErrorType.InvalidConfiguration, $"No description table found for hierarchy {hierarchyId}");
        }

        // The description table is named owner.table and is used as alias d in sqlDocJoin.
        TabDocAU = new PAMAU_X_DESC(tabActDesc);

        // Looks up the archive unit's document table in PAMUNITS, keyed by ARCUNITID. The "as
        // string" cast turns a missing row or a non-string value into null, which triggers the
        // exception below.
        var tableName = db.ExecuteTypedScalar(null,
            "select ARCUNITDOCTABLE from " + dbScheme + ".PAMUNITS",
            "ARCUNITID", DbType.Int32, eidTemplate.ArchiveUnit) as string;

        if (tableName == null)
            throw new CmisException(CmisErrorType.InvalidConfiguration, $"No 'ARCUNITDOCTABLE' found for archive unit {eidTemplate.ArchiveUnit} (in PAMUNITS)!");

        // A second lookup reads DVERDTAB from the table found above, using the same ARCUNITID key.
        // The resulting name becomes the description table joined for document versions.
        var actDocVerTableName = tableName;
        var archiveVerTableOrg = db.ExecuteTypedScalar(null,
            "select DVERDTAB from " + actDocVerTableName,
            "ARCUNITID", DbType.Int32, eidTemplate.ArchiveUnit) as string;

        if (archiveVerTableOrg == null)
            throw new CmisException(CmisErrorType.InvalidConfiguration, $"No 'ARCUNITDOCTABLE' found for archive unit {eidTemplate.ArchiveUnit} (in {actDocVerTableName})!");

        var archiveVerTable = archiveVerTableOrg;

        // Example on MSSQL: "S.DOC l  with (nolock) left outer join O.T d  with (nolock) on
        // d.DOCID = l.DOCID". Callers append " where ..." directly after it.
        sqlDocJoin =
            $"{TabDoc.TableName} l {UseNoLock}left outer join {TabDocAU.TableName} d {UseNoLock}on d.DOCID = l.DOCID";

        // Rows exist only for document/version pairs present in the version table. The description
        // columns come from the archive version table matched on the version number.
        sqlDocJoinVer =
            $"{TabDoc.TableName} l {UseNoLock}inner join {TabDocVer.TableName} lv {UseNoLock}on l.Id = lv.Id " +
            $"left outer join {archiveVerTable} d {UseNoLock}on d.DOCID = l.DOCID and lv.Version = d.DOCVER";

        sqlDocJoinVerForQuery =
            $"{TabDoc.TableName} c {UseNoLock}inner join {TabDocVer.TableName} l  {UseNoLock}on c.Id =  l.Id " +
            $"left outer join {archiveVerTable} d {UseNoLock}on d.DOCID = c.DOCID and  l.Version = d.DOCVER";
    }

    /// <summary>
    /// Returns idempotent DDL that creates XML indexes on an XML column of one table, or null for
    /// providers other than MSSQL and Oracle. Each statement first checks the catalog, so running
    /// it again on an existing schema changes nothing.
    /// </summary>
    private static List<string>? CreateXmlIndex(NorneniaDBConnection dbConn, string dbScheme, string tableName, string columnName)
    {
        List<string>? sql = new();
        // Example: table "T" yields "PX_T_Data", and the MSSQL secondary index below becomes
        // "PX_T_Data_V".
        var indexName = "PX_" + tableName + "_Data";

        if (dbConn.IsMSSQL)
        {
            // The primary XML index must come first in the list, because the secondary index
            // statement that follows references it with USING XML INDEX.
            sql.Add($"""
                     IF NOT EXISTS (
                         SELECT 1
                         FROM sys.xml_indexes xi
                         INNER JOIN sys.objects o ON xi.object_id = o.object_id
                         INNER JOIN sys.schemas s ON o.schema_id = s.schema_id
                         WHERE xi.name = '{indexName}'
                           AND o.name  = '{tableName}'
                           AND s.name  = '{dbScheme}'
                     )
                     BEGIN
                         CREATE PRIMARY XML INDEX {indexName} ON {dbScheme}.{tableName}({columnName})
                     END
                     """);
            // A FOR VALUE secondary index supports value comparisons inside XML, such as the
            // exist() predicates built by GetXmlSearchConditionMsSql.
            var secindexName = "PX_" + tableName + "_Data_V";
            sql.Add($"""
                     IF NOT EXISTS (
                         SELECT 1
                         FROM sys.xml_indexes xi
                         INNER JOIN sys.objects o ON xi.object_id = o.object_id
                         INNER JOIN sys.schemas s ON o.schema_id = s.schema_id
                         WHERE xi.name = '{secindexName}'
                           AND o.name  = '{tableName}'
                           AND s.name  = '{dbScheme}'
                     )
                     BEGIN
                         CREATE XML INDEX {secindexName} ON {dbScheme}.{tableName}({columnName})
                         USING XML INDEX {indexName}
                         FOR VALUE;
                     END
                     """);
        }
        else if (dbConn.IsOracle)
        {
            // Oracle has no IF NOT EXISTS for indexes, so a PL/SQL block counts matching rows in
            // all_indexes, comparing names in upper case, and runs CREATE INDEX through EXECUTE
            // IMMEDIATE only when the count is 0.
            sql.Add($"""
                     DECLARE
                         v_index_count NUMBER;
                     BEGIN
                         SELECT COUNT(*)
                         INTO v_index_count
                         FROM all_indexes ai
                         WHERE  ai.owner        = UPPER('{dbScheme}')   -- schema
                             AND ai.table_name   = UPPER('{tableName}')  -- table
                             AND ai.index_name   = UPPER('{indexName}'); -- index name

                         IF v_index_count = 0 THEN
                             EXECUTE IMMEDIATE '
                                 CREATE INDEX {dbScheme}.{indexName}
                                 ON {dbScheme}.{tableName}({columnName})
                                 INDEXTYPE IS XDB.XMLIndex
                             ';
                         END IF;
                     END;
                     """);
        }

        // Null signals "nothing to run", and EnsureTables skips that table.
        return sql.Count == 0 ? null : sql;
    }

    /// <summary>
    /// Builds a fresh TableNames on every call from the stored scheme and repository name.
    /// </summary>
    public TableNames GetTableInfo() => new(dbScheme, repositoryName);

    /// <summary>
    /// Creates or extends the five repository tables in foreign-key order: types, folders,
    /// folder-type links, documents, then document versions. It then adds XML indexes and seeds the
    /// predefined types plus the root and unfiled folders. Everything runs inside one logged
    /// script: on success it is committed, and on failure it is marked failed and the exception is
    /// rethrown to the caller.
    /// </summary>
    public static void EnsureTables(string dbConnectionString, DatabaseType dbType, string dbScheme, string repository)
    {
        // A new column reference is created for each foreign key, pointing at USER_ID in the
        // scheme's user reference table.
        DBColumnBase CreateUserColumn() => new(dbScheme + ".NORNENIA_USERREFERENCE", "USER_ID");

        var logName = "cyroRel.DORMELIA.Cmis." + repository;
        // The logging connection owns LogTransaction, which every DDL and seed statement below
        // runs in.
        using var dbLogger = DBAccess.ConnectDBLogger(logName, dbConnectionString, dbType, dbScheme);
        using var scriptLogger = dbLogger.Factory.BeginScript(logName, logName);
        try
        {
            var tabs = new TableNames(dbScheme, repository);

            IP_CSSC_X_TYPE tabType = new(tabs.SchemeDotType);

            // The type table gets an identity Id, a self-referencing ParentId foreign key, creator
            // and modifier foreign keys to the user table, and an index on TypeId.
            var tableType = new DBTableBuilder()
                .FromNorneniaDBTableInfo(tabType)
                .Columns.SetIdentity(tabType.Id.Name)
                .Keys.SetPrimaryKey(tabType.Id.Name)
                .SetForeignKey("FK_" + tabs.Type + "_P", tabType.ParentId.Name, tabType.ToDBColumnBase(t => t.Id))
                .SetForeignKey("FK_" + tabs.Type + "_UC", tabType.CreatedBy.Name, CreateUserColumn())
                .SetForeignKey("FK_" + tabs.Type + "_UM", tabType.ModifiedBy.Name, CreateUserColumn())
                .Indexes.NewIndex(dbLogger, true, SortByColumns(tabType.TypeId), "IX_" + tabs.Type + "_TI");

            // EnsureTable compares the definition with the database and applies it within the log
            // transaction.
            dbLogger.EnsureTable(dbLogger.LogTransaction, tableType);

            //
            IP_CSSC_X_FOLDER tabFolder = new(tabs.SchemeDotFolder);

            // Folders get a ParentId self-reference, an ObjectTypeId reference into the type
            // table, and an index over (ParentId, Name). BaseTypeId gets a column default
            // formatted with the invariant culture.
            var tableF =
              new DBTableBuilder()
                  .FromNorneniaDBTableInfo(tabFolder)
                  .Columns.SetIdentity(tabFolder.Id.Name)
                  .SetDefaultValue(tabFolder.BaseTypeId.Name, (-2).ToString("D", CultureInfo.InvariantCulture))
                  .Keys.SetPrimaryKey(tabFolder.Id.Name)
                  .SetForeignKey("FK_" + tabs.Folder + "_P", tabFolder.ParentId.Name, tabFolder.ToDBColumnBase(t => t.Id))
                  .SetForeignKey("FK_" + tabs.Folder + "_T", tabFolder.ObjectTypeId.Name, tabType.ToDBColumnBase(t => t.Id))
                  .SetForeignKey("FK_" + tabs.Folder + "_UC", tabFolder.CreatedBy.Name, CreateUserColumn())
                  .SetForeignKey("FK_" + tabs.Folder + "_UM", tabFolder.ModifiedBy.Name, CreateUserColumn())
                  .Indexes.NewIndex(dbLogger, true, SortByColumns(tabFolder.ParentId, tabFolder.Name), "IX_" + tabs.Folder + "_TI");

            dbLogger.EnsureTable(dbLogger.LogTransaction, tableF);

            //
            IP_CSSC_X_FOLDER_TYPES tabFolderTypes = new(tabs.SchemeDotFolderTypes);

            // The link table that GetAllowedTypes reads. It references folders and types, and it
            // is indexed over (FolderId, TypeId).
            var tableFT =
               new DBTableBuilder()
                  .FromNorneniaDBTableInfo(tabFolderTypes)
                  .Columns.SetIdentity(tabFolderTypes.Id.Name)
                  .Keys.SetPrimaryKey(tabFolderTypes.Id.Name)
                  .SetForeignKey("FK_" + tabs.FolderTypes + "_F", tabFolderTypes.FolderId.Name, tabFolder.ToDBColumnBase(t => t.Id))
                  .SetForeignKey("FK_" + tabs.FolderTypes + "_T", tabFolderTypes.TypeId.Name, tabType.ToDBColumnBase(t => t.Id))
                  .Indexes.NewIndex(dbLogger, true, SortByColumns(tabFolderTypes.FolderId, tabFolderTypes.TypeId), "IX_" + tabs.Folder + "_FT");

            dbLogger.EnsureTable(dbLogger.LogTransaction, tableFT);

            //
            IP_CSSC_X_DOC tabDoc = new(tabs.SchemeDotDocument);

            // New documents start with Version 1 through the column default. ParentId references
            // the folder table, so a document's parent must be an existing folder id.
            var tabDocB = new DBTableBuilder()
                .FromNorneniaDBTableInfo(tabDoc)
                .Columns.SetDefaultValue(tabDoc.Version.Name, "1")
                .SetIdentity(tabDoc.Id.Name)
                .Keys
                .SetPrimaryKey(tabDoc.Id.Name)
                .SetForeignKey("FK_" + tabs.Document + "_P", tabDoc.ParentId.Name, tabFolder.ToDBColumnBase(t => t.Id))
                .SetForeignKey("FK_" + tabs.Document + "_T", tabDoc.ObjectTypeId.Name, tabType.ToDBColumnBase(t => t.Id));

            dbLogger.EnsureTable(dbLogger.LogTransaction, tabDocB);

            //
            IP_CSSC_X_DOC_VER tabDocVer = new(tabs.SchemeDotDocumentVer);

            // Version rows are keyed by (Id, Version) and reference the document's Id.
            // UpdateDocument copies the outgoing version into this table.
            var tableDocVersion =
                new DBTableBuilder()
                    .FromNorneniaDBTableInfo(tabDocVer)
                    .Keys
                    .SetPrimaryKey(tabDocVer.Id.Name, tabDocVer.Version.Name)
                    .SetForeignKey("FK_" + tabs.Document, tabDocVer.Id.Name, tabDoc.ToDBColumnBase(t => t.Id), true);

            dbLogger.EnsureTable(dbLogger.LogTransaction, tableDocVersion);

            //
            // ensure all defined XML indexes actually exist
            //
            foreach (var tabName in new[] { tabs.Folder, tabs.Document, tabs.DocumentVer })
            {
                var sqlInd = CreateXmlIndex(dbLogger, dbScheme, tabName, "Data");
                if (sqlInd != null)
                {
                    foreach (var sql in sqlInd)
                    {
                        dbLogger.ExecuteNonQuery(dbLogger.LogTransaction, sql);
                    }
                }
            }

            //
            // ensure basic rows
            //
            using (var cmd = dbLogger.CreateCommand(dbLogger.LogTransaction))
            {
                // Only rows with a negative Id are read. A predefined type counts as present when
                // its IdDb is among them.
                cmd.FormatCommandText("select Id from {0} where Id < 0", tabType.TableName);
                var existingIds = new List<int>();
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        existingIds.Add(rdr.ConvertValue(0, 0));
                    }
                }

                #region Insert missing predefined types

                // These predefined types are checked, and any of them missing from the table is
                // inserted with its fixed IdDb.
                TypeDefinition[] missingTypePredefined =
                [
                    TypeDefinition.Document,
                    TypeDefinition.Folder,
                    TypeDefinition.Secondary,
                    TypeDefinition.Item,
                    TypeDefinition.Sapbo_basedocument,
                    TypeDefinition.Sapbo_SAPoffice,
                    TypeDefinition.Sapbo_ArchiveLink,
                    TypeDefinition.Sapbo_KnowledgeProvider,
                    TypeDefinition.Cmis_rm_hold
                ];

                var predefinedToCreate = missingTypePredefined.Where(t => !existingIds.Contains(t.IdDb)).ToList();

                if (predefinedToCreate.Count > 0)
                {
                    // Explicit values cannot be written to an MSSQL identity column without
                    // IDENTITY_INSERT. The finally block below switches it off again even when an
                    // insert fails, because it can be ON for only one table per session.
                    if (dbLogger.IsMSSQL)
                    {
                        dbLogger.ExecuteNonQuery(dbLogger.LogTransaction, "SET IDENTITY_INSERT " + tabType.TableName + " ON ");
                    }

                    try
                    {
                        // One insert command is built with placeholder values and reused.
                        // SetParamValue changes Id, TypeId, BaseId and ParentId for each type,
                        // while creator, modifier and the UTC timestamps keep the values set here.
                        using var cmdInsert = dbLogger.CreateInsertLogger(dbLogger.LogTransaction, tabType.TableName);

                        cmdInsert.AddValue(tabType.Id, 0);
                        cmdInsert.AddValue(tabType.TypeId, null);
                        cmdInsert.AddValue(tabType.BaseId, null);
                        cmdInsert.AddValue(tabType.CreatedBy, 1);
                        cmdInsert.AddValue(tabType.CreationDate, DateTime.UtcNow);
                        cmdInsert.AddValue(tabType.ModifiedBy, 1);
                        cmdInsert.AddValue(tabType.ModifiedDate, DateTime.UtcNow);
                        cmdInsert.AddValue(tabType.ParentId, null);

                        foreach (var item in predefinedToCreate)
                        {
                            // A type that names itself as parent, or has no parent, gets NULL.
                            // Otherwise the parent's IdDb comes from FindPredefined, and an
                            // unknown parent id also becomes NULL.
                            object? parentDbId = null;
                            if (item.Id != item.ParentId && item.ParentId != null)
                                parentDbId = TypeDefinition.FindPredefined(item.ParentId)?.IdDb;

                            cmdInsert.SetParamValue(tabType.Id.Name, item.IdDb);
                            cmdInsert.SetParamValue(tabType.TypeId.Name, item.Id);
                            // BaseId is stored as its NiceName text rather than the enum value.
                            cmdInsert.SetParamValue(tabType.BaseId.Name, item.BaseId.NiceName());
                            cmdInsert.SetParamValue(tabType.ParentId.Name, parentDbId);
                            cmdInsert.Execute();
                        }
                    }
                    finally
                    {
                        if (dbLogger.IsMSSQL)
                        {
                            dbLogger.ExecuteNonQuery(dbLogger.LogTransaction, "SET IDENTITY_INSERT " + tabType.TableName + " OFF ");
                        }
                    }
                }

                #endregion Insert missing predefined types

                #region Insert Default Folders

                // ConvertValue yields 1 when no row comes back. Example: only the root exists, so
                // nId0Exists = 0 and nId1Exists = 1, and only the unfiled folder is inserted
                // below.
                var nId0Exists = DBAccess.ConvertValue(dbLogger.ExecuteScalar(dbLogger.LogTransaction, "select Id from " + tabFolder.TableName + " where Id =  0"), 1);
                var nId1Exists = DBAccess.ConvertValue(dbLogger.ExecuteScalar(dbLogger.LogTransaction, "select Id from " + tabFolder.TableName + " where Id = -1"), 1);
                if (nId0Exists != 0 || nId1Exists != -1)
                {
                    if (dbLogger.IsMSSQL)
                        dbLogger.ExecuteNonQuery(dbLogger.LogTransaction, "SET IDENTITY_INSERT " + tabFolder.TableName + " ON ");

                    try
                    {
                        // The root values (fixed timestamp, creator 1, folder type, FullPath "/")
                        // are registered once. The unfiled folder reuses them and changes only Id,
                        // Name and FullPath.
                        using var cmdInsert = dbLogger.CreateInsertLogger(dbLogger.LogTransaction, tabFolder.TableName);

                        cmdInsert.AddValue(tabFolder.Id, RootFolderId);
                        cmdInsert.AddValue(tabFolder.Name, RootFolderName);
                        cmdInsert.AddValue(tabFolder.CreatedBy, 1);
                        cmdInsert.AddValue(tabFolder.CreationDate, new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                        cmdInsert.AddValue(tabFolder.ModifiedBy, 1);
                        cmdInsert.AddValue(tabFolder.ModifiedDate, new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                        cmdInsert.AddValue(tabFolder.ObjectTypeId, TypeDefinition.Folder.IdDb);
                        cmdInsert.AddValue(tabFolder.FullPath, "/");

                        // Skipping Execute for an existing root still leaves the command's values
                        // in place, so the unfiled insert below can reuse them.
                        if (nId0Exists != 0)
                            cmdInsert.Execute();

                        if (nId1Exists != -1)
                        {
                            cmdInsert.SetParamValue(tabFolder.Id.Name, UnfiledId);
                            cmdInsert.SetParamValue(tabFolder.Name.Name, UnfiledName);
                            cmdInsert.SetParamValue(tabFolder.FullPath.Name, "/");
                            cmdInsert.Execute();
                        }
                    }
                    finally
                    {
                        if (dbLogger.IsMSSQL)
                            dbLogger.ExecuteNonQuery(dbLogger.LogTransaction, "SET IDENTITY_INSERT " + tabFolder.TableName + " OFF ");
                    }
                }

                #endregion Insert Default Folders
            }

            // Without this call the script is not recorded as successful.
            scriptLogger.CommitScript();
        }
        catch (Exception ex)
        {
            // The script is marked failed with the message and stack trace, and the exception is
            // rethrown so the constructor calling this method fails too.
            scriptLogger.SetAsFailed(ex.Message, ex.StackTrace ?? string.Empty);
            throw;
        }
    }

    /// <summary>
    /// Opens a new connection on every call. ConnectOrShare wraps it in an owned context.
    /// </summary>
    private NorneniaDBConnection ConnectDb() => DBAccess.ConnectNorneniaDB(dbConnectionString, dbType);

    /// <summary>
    /// A null or empty docid yields a copy of the template. Otherwise the template is combined with
    /// the given docid.
    /// </summary>
    public EID CreateEid(string? docid) => string.IsNullOrEmpty(docid) ? new EID(eidTemplate) : new EID(eidTemplate, docid);

    /// <summary>
    /// With no caller context, a new connection is opened, optionally with its own transaction.
    /// With a caller context, the caller's connection and transaction are wrapped as an external
    /// context, so the statements below join the caller's unit of work.
    /// </summary>
    private DatabaseCtx ConnectOrShare(
        DatabaseCtx? ctx,
        bool startTransaction = false
    )
    {
        return ctx == null
            ? DatabaseCtx.CreateOwnDBContext(ConnectDb(), startTransaction)
            : DatabaseCtx.CreateExternalDBContext(ctx.Connection, ctx.Transaction);
    }

    // Public method to create DB context for external use
    public DatabaseCtx CreateDbContext(DatabaseCtx existing = null, bool startTransaction = false) => ConnectOrShare(existing, startTransaction);

    /// <summary>
    /// Looks up a type by its TypeId string. ExecuteTypedSelect receives the column name, data type
    /// and value as the lookup key, and only the first returned row is read. Returns null when
    /// nothing matches.
    /// </summary>
    public CmisTypeRow? FindType(string typeNameId, DatabaseCtx? ctx = null)
    {
        using var db = ConnectOrShare(ctx);
        using var rdr = db.Connection.ExecuteTypedSelect(
            db.Transaction,
            "select Id,TypeId,BaseId,ParentId,CreatedBy,CreationDate,ModifiedBy,ModifiedDate,Data from " + TabType.TableName,
            TabType.TypeId.Name, TabType.TypeId.DataType, typeNameId);

        if (rdr.Read())
        {
            CmisTypeRow tr = new();
            tr.Read(rdr);
            return tr;
        }

        return null;
    }

    /// <summary>
    /// Builds a recursive query over Id/ParentId seeded with the rows whose ParentId equals typeId,
    /// and returns the first column of each row as an int (NULL becomes 0).
    /// </summary>
    public List<int> FindTypeChildren(int typeId, DatabaseCtx? ctx = null)
    {
        using var db = ConnectOrShare(ctx);
        using var cmd = db.Connection.CreateCommand(db.Transaction);
        var strrId = "ParentId = " + cmd.AddParameterIn(TabType.ParentId, typeId);
        cmd.CommandText = cmd.BuildRecursiveCommandText(TabType.TableName, strrId, "Id", "ParentId", false, null, null, ["Id", "ParentId"]);

        using var rdr = cmd.ExecuteReader();
        List<int> res = new();
        while (rdr.Read())
        {
            res.Add(rdr.ConvertValue(0, 0));
        }
        return res;
    }

    /// <summary>
    /// Same as the string overload, but keyed on the numeric database Id.
    /// </summary>
    public CmisTypeRow? FindType(int typeId, DatabaseCtx? ctx = null)
    {
        using var db = ConnectOrShare(ctx);
        using var rdr = db.Connection.ExecuteTypedSelect(
            db.Transaction,
            "select Id,TypeId,BaseId,ParentId,CreatedBy,CreationDate,ModifiedBy,ModifiedDate,Data from " + TabType.TableName,
            TabType.Id.Name, TabType.Id.DataType, typeId);
        if (rdr.Read())
        {
            CmisTypeRow tr = new();
            tr.Read(rdr);
            return tr;
        }

        return null;
    }

    /// <summary>
    /// Rows whose TypeId is NULL or empty are left out of the result.
    /// </summary>
    public IList<CmisTypeRow> ListTypes(DatabaseCtx? ctx = null)
    {
        List<CmisTypeRow> res = new();
        using var db = ConnectOrShare(ctx);
        using var rdr = db.Connection.ExecuteSelect(
            db.Transaction,
            "select Id,TypeId,BaseId,ParentId,CreatedBy,CreationDate,ModifiedBy,ModifiedDate,Data from " + TabType.TableName);
        while (rdr.Read())
        {
            CmisTypeRow tr = new();
            tr.Read(rdr);
            if (!string.IsNullOrEmpty(tr.TypeId))
                res.Add(tr);
        }

        return res;
    }

    /// <summary>
    /// Inserts a type and returns its generated Id, or -1 when no key value comes back. A
    /// unique-key violation is reported as nameConstraintViolation, and other database errors pass
    /// through unchanged.
    /// </summary>
    public int CreateType(CmisTypeRow typeRow, DatabaseCtx? ctx = null)
    {
        if (typeRow == null)
            throw new ArgumentNullException("typeRow");

        using var db = ConnectOrShare(ctx);
        using var ins = db.Connection.CreateInsert(db.Transaction, TabType.TableName);
        ins.AddValue(TabType.TypeId, typeRow.TypeId);
        ins.AddValue(TabType.BaseId, typeRow.BaseId);
        ins.AddValue(TabType.ParentId, typeRow.ParentId);
        ins.AddValue(TabType.CreatedBy, typeRow.CreatedBy);
        ins.AddValue(TabType.CreationDate, typeRow.CreationDate);
        ins.AddValue(TabType.ModifiedBy, typeRow.ModifiedBy);
        ins.AddValue(TabType.ModifiedDate, typeRow.ModifiedDate);
        ins.AddValue(TabType.Data, typeRow.Data);
        ins.SetAutoKeyParameter(TabType.Id.Name, TabType.Id.DataType, 10);
        try
        {
            ins.Execute();
        }
        catch (NorneniaDBException e)
        {
            if (e.IsUniqueKeyException())
                throw new CmisException(CmisErrorType.nameConstraintViolation, "Type '" + typeRow.TypeId + "' already exists", e);
            throw;
        }

        return DBAccess.ConvertValue(ins.AutoKeyValue, -1);
    }

    /// <summary>
    /// Both conditions must hold. Deleting an unknown TypeId, or the TypeId of a predefined type,
    /// affects no rows and raises no error.
    /// </summary>
    public void DeleteType(string typeId, DatabaseCtx? ctx = null)
    {
        using var db = ConnectOrShare(ctx);
        using var del = db.Connection.CreateDelete(db.Transaction, TabType.TableName);

        del.AddCondition(TabType.TypeId, "=", typeId);
        del.AddCondition(TabType.Id, ">", 0); // No predefined type can be deleted

        del.Execute();
    }

    /// <summary>
    /// The row must match on both Id and TypeId, so a mismatched pair updates nothing. Only
    /// ModifiedBy, ModifiedDate and Data change.
    /// </summary>
    public void UpdateType(CmisTypeRow typeRow, DatabaseCtx? ctx = null)
    {
        if (typeRow == null)
            throw new ArgumentNullException("typeRow");

        using var db = ConnectOrShare(ctx);
        using var upd = db.Connection.CreateUpdate(db.Transaction, TabType.TableName);
        upd.AddCondition(TabType.Id, "=", typeRow.Id);
        upd.AddCondition(TabType.TypeId, "=", typeRow.TypeId);
        upd.AddSet(TabType.ModifiedBy, typeRow.ModifiedBy);
        upd.AddSet(TabType.ModifiedDate, typeRow.ModifiedDate);
        upd.AddSet(TabType.Data, typeRow.Data);
        upd.Execute();
    }

    /// <summary>
    /// Returns the types linked to a folder in the folder-type table as (TypeId, database Id)
    /// pairs. NULL values are read as "" and 0, and a folder with no links yields an empty list.
    /// </summary>
    public List<TypeInfo> GetAllowedTypes(long folderId, DatabaseCtx? dbCtx = null)
    {
        using var ctx = ConnectOrShare(dbCtx);
        using var cmd = ctx.Connection.CreateCommand(ctx.Transaction);
        cmd.FormatCommandText(
            "select t.Id, t.TypeId from {0} ft inner join {1} t on ft.TypeId = t.Id where ft.FolderId = {2}",
            TabFolderTypes.TableName, TabType.TableName, cmd.AddParameterIn(TabFolder.Id, folderId));
        using var reader = cmd.ExecuteReader();
        List<TypeInfo> result = new();
        while (reader.Read())
        {
            var dbId = reader.ConvertValue(0, 0);
            var typeId = reader.ConvertValue(1, "");
            result.Add(new TypeInfo(typeId, dbId));
        }
        return result;
    }

    /// <summary>
    /// FullPath is the lookup key, and the first matching row wins. The MSSQL lock hint is appended
    /// to the table name.
    /// </summary>
    public CmisFolderRow? FindFolderByPath(string path, DatabaseCtx? dbCtx = null)
    {
        using var ctx = ConnectOrShare(dbCtx);
        using var rdr = ctx.Connection.ExecuteTypedSelect(
            ctx.Transaction,
            "select Id,Name,ParentId,Description,ObjectTypeId,CreatedBy,CreationDate,ModifiedBy,ModifiedDate,FullPath,Data,BaseTypeId from " +
            TabFolder.TableName + UseNoLock,
            TabFolder.FullPath.Name, TabFolder.FullPath.DataType, path);

        if (rdr.Read())
        {
            CmisFolderRow fr = new();
            fr.Read(rdr);
            return fr;
        }

        return null;
    }

    /// <summary>
    /// Lookup by the folder's primary key. Returns null when no folder has that id.
    /// </summary>
    public CmisFolderRow? FindFolder(long folderId, DatabaseCtx? dbCtx = null)
    {
        using var ctx = ConnectOrShare(dbCtx);
        using var rdr = ctx.Connection.ExecuteTypedSelect(
            ctx.Transaction,
            "select Id,Name,ParentId,Description,ObjectTypeId,CreatedBy,CreationDate,ModifiedBy,ModifiedDate,FullPath,Data,BaseTypeId from " +
            TabFolder.TableName + UseNoLock,
            TabFolder.Id.Name, TabFolder.Id.DataType, folderId);

        if (rdr.Read())
        {
            CmisFolderRow fr = new();
            fr.Read(rdr);
            return fr;
        }

        return null;
    }

    /// <summary>
    /// The folder table is self-joined: c is the folder asked about and f is its parent. A folder
    /// with a NULL ParentId, or an unknown id, gives no row and therefore null.
    /// </summary>
    public CmisFolderRow? FindFolderParent(long folderId, DatabaseCtx? dbCtx = null)
    {
        using var ctx = ConnectOrShare(dbCtx);
        using var cmd = ctx.Connection.CreateCommand(ctx.Transaction);
        var idPar = cmd.AddParameterIn(TabFolder.Id, folderId);
        var query =
            $"select f.Id,f.Name,f.ParentId,f.Description,f.ObjectTypeId,f.CreatedBy,f.CreationDate,f.ModifiedBy,f.ModifiedDate,f.FullPath,f.Data,f.BaseTypeId from {TabFolder.TableName} f{UseNoLock} " +
            $"inner join {TabFolder.TableName} c{UseNoLock} on f.Id = c.ParentId where c.Id = {idPar}";

        cmd.CommandText = query;
        using var rdr = cmd.ExecuteReader();
        if (rdr.Read())
        {
            CmisFolderRow fr = new();
            fr.Read(rdr);
            return fr;
        }

        return null;
    }

    /// <summary>
    /// Folder f is joined to document l on the document's ParentId. The Docid key and its type are
    /// passed to ExecuteTypedSelect, and the first row found is returned.
    /// </summary>
    public CmisFolderRow? FindDocumentParent(string documentId, DatabaseCtx? dbCtx = null)
    {
        using var ctx = ConnectOrShare(dbCtx);
        var query =
            $"select f.Id,f.Name,f.ParentId,f.Description,f.ObjectTypeId,f.CreatedBy,f.CreationDate,f.ModifiedBy,f.ModifiedDate,f.FullPath,f.Data,f.BaseTypeId from {TabFolder.TableName} f{UseNoLock} " +
            $"inner join {TabDoc.TableName} l{UseNoLock} on f.ID = l.ParentId";
        using var rdr = ctx.Connection.ExecuteTypedSelect(ctx.Transaction, query, TabDoc.Docid.Name, TabDoc.Docid.DataType, documentId);

        if (rdr.Read())
        {
            CmisFolderRow fr = new();
            fr.Read(rdr);
            return fr;
        }

        return null;
    }

    /// <summary>
    /// Lists the subfolders of a folder, with optional sorting, OFFSET/FETCH paging and a total row
    /// count. Returns -1 as the count when it is not requested or when no row comes back.
    /// </summary>
    public (List<CmisFolderRow> Rows, int TotalCount) FindFolderChildren(
        long folderId,
        int skip,
        int count,
        string sort,
        DatabaseCtx? dbCtx = null,
        bool fetchTotalCount = false
    )
    {
        int totalCount = -1;
        var results = new List<CmisFolderRow>();

        using var ctx = ConnectOrShare(dbCtx);
        using var cmd = ctx.Connection.CreateCommand(ctx.Transaction);

        // Columns
        var strSelFields = "l.Id,l.Name,l.ParentId,l.Description,l.ObjectTypeId,l.CreatedBy,l.CreationDate,l.ModifiedBy,l.ModifiedDate,l.FullPath,l.Data, l.BaseTypeId";
        var strFrom = TabFolder.TableName + " l" + UseNoLock;

        // Example: skip 0 and count 0 means no paging; skip 10 and count 0 gives OFFSET without
        // FETCH; skip 0 and count 5 gives OFFSET 0 plus FETCH 5.
        var wpaging = skip != 0 || count > 0;

        // Where
        var frolderId = cmd.AddParameterIn(TabFolder.ParentId, folderId);
        StringBuilder sql = new(" where l.ParentId = " + frolderId);

        if (fetchTotalCount)
        {
            // The window count is computed before OFFSET/FETCH, so each returned row carries the
            // total number of children, not just the page size.
            strSelFields += ", COUNT(*) OVER () AS TotalCount";
        }

        // isFolder is true, so sort names map to folder columns. On Oracle, sort properties stored
        // in XML are collected into a list that becomes an XMLTABLE join below. Passing paging
        // also forces a cmis:objectId tie-breaker into the ORDER BY.
        var xmlForSort = QueryAddSorting(
            sort,
            wpaging,
            cmd,
            TypeDefinition.Folder,
            true,
            sql,
            new List<PropertyDefinition>(),
            cmd.IsOracle ? new List<PropertyDefinition>() : null
        );
        if (wpaging)
        {
            QueryAddPaging(cmd, skip, count, sql);
        }

        // The x.<name> sort columns produced by FindSortField exist only after this XMLTABLE join
        // is appended to the FROM text.
        if (cmd.IsOracle)
        {
            if (xmlForSort?.Count > 0)
            {
                strFrom += QueryDbOracleXmlTable(xmlForSort);
            }
        }

        cmd.CommandText = $"select {strSelFields} from {strFrom}{sql}";
        using var rdr = cmd.ExecuteReader();

        while (rdr.Read())
        {
            CmisFolderRow tr = new();
            // Read returns the position of its last column, so the count column is read at the
            // next index.
            var pos = tr.Read(rdr);
            results.Add(tr);

            // Total count
            if (fetchTotalCount)
            {
                totalCount = rdr.ConvertValue(++pos, 0);
                // The total is the same on every row, so the count is read from the first row
                // only.
                fetchTotalCount = false;
            }
        }

        return (results, totalCount);
    }

    /// <summary>
    /// Inserts the current document row and returns the generated Id, or 0 when none is reported. A
    /// duplicate Docid surfaces as nameConstraintViolation.
    /// </summary>
    public long CreateDocument(CmisDocumentRow docRow, DatabaseCtx? dbCtx = null)
    {
        if (docRow == null)
            throw new ArgumentNullException("docRow");

        using var ctx = ConnectOrShare(dbCtx);
        using var ins = ctx.Connection.CreateInsert(ctx.Transaction, TabDoc.TableName);
        ins.SetAutoKeyParameter(TabDoc.Id);
        ins.AddValue(TabDoc.ParentId, docRow.ParentId);
        ins.AddValue(TabDoc.Docid, docRow.Docid);
        ins.AddValue(TabDoc.ObjectTypeId, docRow.ObjectTypeId);
        ins.AddValue(TabDoc.Data, docRow.Data);
        ins.AddValue(TabDoc.HasContent, docRow.HasContent);

        try
        {
            ins.Execute();
        }
        catch (NorneniaDBException e)
        {
            if (e.IsUniqueKeyException())
                throw new CmisException(CmisErrorType.nameConstraintViolation, "Document '" + docRow.Docid + "' already exists", e);
            throw;
        }

        return ins.GetAutoKeyValue<int>(0);
    }

    /// <summary>
    /// With createVersion, the current row is copied into the version table first, so that table
    /// keeps the outgoing version. docRow.Version is then written, and the caller must have set it
    /// to the new number. A ParentId of 0 or an ObjectTypeId of 0 keeps the stored value. The
    /// method commits through its context before returning.
    /// </summary>
    public void UpdateDocument(CmisDocumentRow docRow, bool createVersion, DatabaseCtx? dbCtx = null)
    {
        if (docRow == null)
            throw new ArgumentNullException("docRow");

        using var ctx = ConnectOrShare(dbCtx);
        if (createVersion)
        {
            // Copy current version, increment will be done with update
            using var cmdVerCreate = ctx.Connection.CreateCommand(ctx.Transaction);
            // The INSERT ... SELECT copies Version, Data and HasContent as they were before the
            // update. That is why it has to run before the update below.
            cmdVerCreate.FormatCommandText("insert into {0} (Id, Version, Data, HasContent) select Id, Version, Data, HasContent from {1} where Id = {2}",
                TabDocVer.TableName, TabDoc.TableName, cmdVerCreate.AddParameterIn(TabDoc.Id, docRow.Id));
            cmdVerCreate.ExecuteNonQuery();
        }

        using var upd = ctx.Connection.CreateUpdate(ctx.Transaction, TabDoc.TableName);
        upd.AddCondition(TabFolder.Id, "=", docRow.Id);
        if (docRow.ParentId != 0L)
            upd.AddSet(TabDoc.ParentId, docRow.ParentId);
        if (docRow.ObjectTypeId != 0)
            upd.AddSet(TabDoc.ObjectTypeId, docRow.ObjectTypeId);

        upd.AddSet(TabDoc.Data, docRow.Data);
        upd.AddSet(TabDoc.HasContent, docRow.HasContent);
        if (createVersion)
            upd.AddSet(TabDoc.Version, docRow.Version);
        upd.Execute();

        ctx.Commit();
    }

    /// <summary>
    /// Keyset paging over a folder's documents. Rows come back ordered by Docid, up to count rows,
    /// starting after lastDoc's Docid when it is given. Each row gets an EID built from the
    /// template.
    /// </summary>
    public List<CmisDocumentDetailRow> FindFolderDocumentIds(long folderId, int count, EID? lastDoc, DatabaseCtx? dbCtx = null)
    {
        List<CmisDocumentDetailRow> trs = new();
        using var ctx = ConnectOrShare(dbCtx);
        using var cmd = ctx.Connection.CreateCommand(ctx.Transaction);
        var strSelFields =
            "Id, Docid, Version, ParentId, ObjectTypeId, Data, HasContent," +
            "WEBDAVNAME,DOCNAME,DOCCREATORID,DOCCREATIONDATE,DOCLASTMODIFIEDID,DOCLASTMODIFIEDDATE,DOCCHECKOUTSTATUS, DOCCHECKOUTNAME, DOCFILESIZE";

        var idPar = cmd.AddParameterIn(TabDoc.ParentId, folderId);
        string strFrom;
        var strSelFlds = "l.Id, l.Docid, l.Version, l.ParentId, l.ObjectTypeId, l.Data, l.HasContent," +
            "d.WEBDAVNAME,d.DOCNAME,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE";

        if (lastDoc == null)
        {
            // The inner select is wrapped as derived table X, so SetCommandTextWithPaging can
            // select the unqualified column names in strSelFields and page on Docid.
            strFrom = $"({"select " + strSelFlds + " from " + sqlDocJoin + " where l.ParentId = " + idPar}) X";
        }
        else
        {
            var idDoc = cmd.AddParameterIn(TabDoc.Docid, lastDoc.DocID);
            strFrom = $"({"select " + strSelFlds + " from " + sqlDocJoin + " where l.ParentId = " + idPar + " and l.Docid > " + idDoc}) X";

        }

        // Paging
        cmd.SetCommandTextWithPaging(strSelFields, "Docid", strFrom, 0, count);

        using var rdr = cmd.ExecuteReader();
        while (rdr.Read())
        {
            CmisDocumentDetailRow tr = new(true);
            tr.Read(rdr);
            tr.Eid = new EID(eidTemplate, tr.Docid);
            trs.Add(tr);
        }

        return trs;
    }

    /// <summary>
    /// Document counterpart of FindFolderChildren. It reads from sqlDocJoin and passes isFolder as
    /// false, so sort names map to description-table columns such as d.WEBDAVNAME.
    /// </summary>
    public (List<CmisDocumentDetailRow> Rows, int TotalCount) FindFolderDocuments(
        long folderId,
        int skip,
        int count,
        string sort,
        DatabaseCtx? dbCtx = null,
        bool fetchTotalCount = false
    )
    {
        var trs = new List<CmisDocumentDetailRow>();
        var totCnt = -1;
        using var ctx = ConnectOrShare(dbCtx);
        using var cmd = ctx.Connection.CreateCommand(ctx.Transaction);
        // Colums
        var strSelFields = "l.Id, l.Docid, l.Version, l.ParentId, l.ObjectTypeId, l.Data, l.HasContent," +
                           "d.WEBDAVNAME,d.DOCNAME,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE";
        var strFrom = sqlDocJoin;

        var wpaging = skip != 0 || count > 0;

        // Where
        var idPar = cmd.AddParameterIn(TabDoc.ParentId, folderId);
        StringBuilder where = new(" where l.ParentId = " + idPar);

        var xmlForSort = QueryAddSorting(
            sort,
            wpaging,
            cmd,
            TypeDefinition.Document,
            false,
            where,
            new List<PropertyDefinition>(),
            cmd.IsOracle ? new List<PropertyDefinition>() : null
        );

        // Paging
        if (wpaging)
        {
            QueryAddPaging(cmd, skip, count, where);
        }

        if (cmd.IsOracle)
        {
            if (xmlForSort?.Count > 0)
            {
                strFrom += QueryDbOracleXmlTable(xmlForSort);
            }
        }

        // Adding the count column after sorting and paging is fine, because the select list is
        // kept apart from the where/order/paging text until the final concatenation.
        if (fetchTotalCount)
        {
            strSelFields += ", COUNT(*) OVER () AS TotalCount";
        }

        cmd.CommandText = $"select {strSelFields} from {strFrom}{where}";

        using var rdr = cmd.ExecuteReader();

        while (rdr.Read())
        {
            CmisDocumentDetailRow tr = new(true);
            var pos = tr.Read(rdr);
            tr.Eid = new EID(eidTemplate, tr.Docid);
            trs.Add(tr);

            // Total count
            if (fetchTotalCount)
            {
                totCnt = rdr.ConvertValue(++pos, 0);
                fetchTotalCount = false;
            }
        }

        return (trs, totCnt);
    }

    /// <summary>
    /// Reads the current version of a document by DOCID through sqlDocJoin. Returns null when no
    /// row matches.
    /// </summary>
    public CmisDocumentDetailRow? FindDocument(string documentId, DatabaseCtx? dbCtx = null)
    {
        using var ctx = ConnectOrShare(dbCtx);
        using var cmd = ctx.Connection.CreateCommand(ctx.Transaction);
        cmd.FormatCommandText("select l.Id, l.Docid, l.Version, l.ParentId, l.ObjectTypeId, l.Data, l.HasContent," +
                              "d.WEBDAVNAME,d.DOCNAME,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE from {0} where l.DOCID = {1}",
            sqlDocJoin, cmd.AddParameterIn(TabDoc.Docid, documentId));
        using var rdr = cmd.ExecuteReader();
        if (rdr.Read())
        {
            CmisDocumentDetailRow tr = new(true);
            tr.Read(rdr);
            tr.Eid = CreateEid(tr.Docid);
            return tr;
        }

        return null;
    }

    /// <summary>
    /// Finds a document in a folder by WEBDAVNAME. An empty name returns null without running a
    /// query. Because the filter is on the description table's column, documents without a
    /// description row never match. The parameter size is at least 250 characters.
    /// </summary>
    public CmisDocumentDetailRow? FindDocumentByName(long parentId, string name, DatabaseCtx? dbCtx = null)
    {
        using var ctx = ConnectOrShare(dbCtx);
        using var cmd = ctx.Connection.CreateCommand(ctx.Transaction);
        if (string.IsNullOrEmpty(name))
            return null;

        cmd.FormatCommandText("select l.Id, l.Docid, l.Version, l.ParentId, l.ObjectTypeId, l.Data, l.HasContent," +
                              "d.WEBDAVNAME,d.DOCNAME,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE from {0} " +
                              "where l.ParentId = {1} and d.WEBDAVNAME = {2}",
            sqlDocJoin, cmd.AddParameterIn(TabDoc.ParentId, parentId), cmd.AddParameterIn("WEBDAVNAME", DbType.String, name, Math.Max(250, name.Length)));
        using var rdr = cmd.ExecuteReader();
        if (rdr.Read())
        {
            CmisDocumentDetailRow tr = new(true);
            tr.Read(rdr);
            return tr;
        }

        return null;
    }

    /// <summary>
    /// First tries the exact version in the version table. When no stored row matches, it falls
    /// back to FindDocument. Example: a document at version 3 with versions 1 and 2 copied by
    /// UpdateDocument returns the stored row for 2, but the current document for 3 or for 7.
    /// </summary>
    public CmisDocumentDetailRow? FindDocument(string documentId, int version, DatabaseCtx? dbCtx = null)
    {
        using var ctx = ConnectOrShare(dbCtx);
        using var cmd = ctx.Connection.CreateCommand(ctx.Transaction);
        cmd.FormatCommandText(
            "select l.Id, l.Docid, lv.Version, l.ParentId, l.ObjectTypeId, lv.Data, lv.HasContent, d.WEBDAVNAME,d.DOCNAME,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE from {0} where l.DOCID = {1} and lv.Version = {2} order by lv.Version desc",
            sqlDocJoinVer, cmd.AddParameterIn(TabDoc.Docid, documentId), cmd.AddParameterIn(TabDoc.Version, version));

        using (var rdr = cmd.ExecuteReader())
        {
            if (rdr.Read())
            {
                CmisDocumentDetailRow tr = new(false);
                // Rows from the version table are read with isOlderVersion set.
                tr.ReadVersion(rdr, isOlderVersion: true);
                return tr;
            }
        }

        return FindDocument(documentId, dbCtx);
    }

    /// <summary>
    /// Returns only rows stored in the version table, newest first. The current version lives in
    /// the document table and is not part of this list. A document that was never versioned yields
    /// an empty list.
    /// </summary>
    public List<CmisDocumentDetailRow> FindDocumentVersions(string documentId, DatabaseCtx? dbCtx = null)
    {
        using var ctx = ConnectOrShare(dbCtx);
        using var cmd = ctx.Connection.CreateCommand(ctx.Transaction);
        cmd.FormatCommandText(
            "select l.Id, l.Docid, lv.Version, l.ParentId, l.ObjectTypeId, lv.Data, lv.HasContent," +
            "d.WEBDAVNAME,d.DOCNAME,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE from {0} where l.DOCID = {1} order by lv.Version desc",
            sqlDocJoinVer, cmd.AddParameterIn(TabDoc.Docid, documentId));

        using var rdr = cmd.ExecuteReader();
        var trs = new List<CmisDocumentDetailRow>();
        while (rdr.Read())
        {
            CmisDocumentDetailRow tr = new(false);
            tr.Read(rdr);
            trs.Add(tr);
        }

        return trs;
    }

    /// <summary>
    /// Inserts a folder and returns its generated Id, or 0. A unique-key violation, for example
    /// from the (ParentId, Name) index set up in EnsureTables, is reported as
    /// nameConstraintViolation.
    /// </summary>
    public long CreateFolder(CmisFolderRow folderRow, DatabaseCtx? dbCtx = null)
    {
        if (folderRow == null)
            throw new ArgumentNullException("folderRow");

        using var ctx = ConnectOrShare(dbCtx);
        using var ins = ctx.Connection.CreateInsert(ctx.Transaction, TabFolder.TableName);
        ins.SetAutoKeyParameter(TabFolder.Id);
        ins.AddValue(TabFolder.Name, folderRow.Name);
        ins.AddValue(TabFolder.ParentId, folderRow.ParentId);
        ins.AddValue(TabFolder.Description, folderRow.Description);
        ins.AddValue(TabFolder.ObjectTypeId, folderRow.ObjectTypeId);
        ins.AddValue(TabFolder.CreatedBy, folderRow.CreatedBy);
        ins.AddValue(TabFolder.CreationDate, folderRow.CreationDate);
        ins.AddValue(TabFolder.ModifiedBy, folderRow.ModifiedBy);
        ins.AddValue(TabFolder.ModifiedDate, folderRow.ModifiedDate);
        ins.AddValue(TabFolder.FullPath, folderRow.FullPath);
        ins.AddValue(TabFolder.Data, folderRow.Data);
        ins.AddValue(TabFolder.BaseTypeId, folderRow.BaseTypeId);
        try
        {
            ins.Execute();
        }
        catch (NorneniaDBException e)
        {
            if (e.IsUniqueKeyException())
                throw new CmisException(CmisErrorType.nameConstraintViolation, "Folder '" + folderRow.Name + "' already exists", e);
            throw;
        }

        return ins.GetAutoKeyValue<int>(0);
    }

    /// <summary>
    /// Overwrites every column, including creator and creation date. The caller must pass a fully
    /// populated row, not just the changed fields.
    /// </summary>
    public void UpdateFolder(CmisFolderRow folderRow, DatabaseCtx? ctx = null)
    {
        if (folderRow == null)
            throw new ArgumentNullException("folderRow");

        using var db = ConnectOrShare(ctx);
        using var upd = db.Connection.CreateUpdate(db.Transaction, TabFolder.TableName);
        upd.AddCondition(TabFolder.Id, "=", folderRow.Id);
        upd.AddSet(TabFolder.Name, folderRow.Name);
        upd.AddSet(TabFolder.ParentId, folderRow.ParentId);
        upd.AddSet(TabFolder.Description, folderRow.Description);
        upd.AddSet(TabFolder.ObjectTypeId, folderRow.ObjectTypeId);
        upd.AddSet(TabFolder.CreatedBy, folderRow.CreatedBy);
        upd.AddSet(TabFolder.CreationDate, folderRow.CreationDate);
        upd.AddSet(TabFolder.ModifiedBy, folderRow.ModifiedBy);
        upd.AddSet(TabFolder.ModifiedDate, folderRow.ModifiedDate);
        upd.AddSet(TabFolder.FullPath, folderRow.FullPath);
        upd.AddSet(TabFolder.Data, folderRow.Data);
        upd.AddSet(TabFolder.BaseTypeId, folderRow.BaseTypeId);

        upd.Execute();
    }

    /// <summary>
    /// Returns true when a row was removed, and commits through the context before returning.
    /// </summary>
    public bool DeleteFolder(long folderId, DatabaseCtx? ctx = null)
    {
        using var db = ConnectOrShare(ctx);
        using var del = db.Connection.CreateDelete(db.Transaction, TabFolder.TableName);
        del.AddCondition(TabFolder.Id, "=", folderId);
        var res = del.Execute() > 0;
        db.Commit();
        return res;
    }

    /// <summary>
    /// Deletes by Docid and returns true when at least one row was removed. Commits through the
    /// context before returning.
    /// </summary>
    public bool DeleteDocument(string documentId, DatabaseCtx? ctx = null)
    {
        using var db = ConnectOrShare(ctx);

        using var del = db.Connection.CreateDelete(db.Transaction, TabDoc.TableName);
        del.AddCondition(TabDoc.Docid, "=", documentId);
        var res = del.Execute() > 0;
        db.Commit();
        return res;
    }

    /// <summary>
    /// One parameterized DELETE is reused for each id. It is prepared when there are more than two
    /// ids, and parameter 0 is replaced on each pass. The result counts ids that removed at least
    /// one row. A null or empty list returns 0 without opening a connection.
    /// </summary>
    public int DeleteDocuments(IList<string> documentIds, DatabaseCtx? ctx = null)
    {
        if (documentIds == null || documentIds.Count == 0)
            return 0;

        var count = 0;
        using var db = ConnectOrShare(ctx);
        using var cmdDel = db.Connection.CreateCommand(db.Transaction);
        cmdDel.FormatCommandText("delete {0} where docid = {1}", TabDoc.TableName, cmdDel.AddParameterIn(TabDoc.Docid, documentIds.FirstOrDefault()));

        if (documentIds.Count > 2)
            cmdDel.Prepare();

        for (var i = 0; i < documentIds.Count; i++)
        {
            cmdDel.SetParamValue(0, documentIds[i]);
            if (cmdDel.ExecuteNonQuery() > 0)
                ++count;
        }

        db.Commit();
        return count;
    }

    /// <summary>
    /// Reads one row of the secondary-type union. Column colPos + 2 is Docid (index 1 without the
    /// VERINFO column, 2 with it). It is NULL only in the folder branch, so that row becomes a
    /// CmisFolderRow. Document rows skip the two trailing folder columns, FullPath and BaseTypeId.
    /// </summary>
    private NorneniaDBTableRow ReadUnion(IDataReader reader, ref int colPos, bool isCurrentDoVersion)
    {
        if (reader.IsDBNull(colPos + 2))
        {
            CmisFolderRow res = new();
            colPos = res.ReadUnion(reader, colPos);
            return res;
        }

        CmisDocumentDetailRow tr = new(isCurrentDoVersion);
        colPos = tr.Read(reader, colPos);
        colPos += 2;
        return tr;
    }

    /// <summary>
    /// Builds the FROM and SELECT text for the queried base type, with the WHERE clause placed
    /// inside it. The returned wVersions is false for documents and true for folders, items and
    /// secondary types. QueryDb combines it with unionSort to decide whether sort names map to
    /// folder columns.
    /// </summary>
    private (string cmdfrom, string cmdselect, bool wVersions) CreateQuery(
        IQueryParser queryParser,
        bool fetchTotalCount,
        bool searchAllVersions,
        TypeDefinition type,
        ref IList<int>? allTypes,
        StringBuilder where)
    {
        var wVersions = true;
        string strfrom, strselect;
        var strwhere = where.ToString();

        switch (type.BaseId)
        {
            case BaseObjectTypeId.CmisDocument:
                if (searchAllVersions)
                {
                    // Current rows are tagged 'C' and stored versions 'V'. Each branch is wrapped
                    // as L and filtered by the same WHERE text, and the UNION ALL is wrapped again
                    // as L so that sorting and paging see one result set. With all versions
                    // searched, a version stored in the version table appears in addition to the
                    // current row.
                    strfrom = $"(\r\n    select * from (select 'C' as VERINFO, {"l.Id, l.Docid,  l.Version, l.ParentId, l.ObjectTypeId,  l.Data,  l.HasContent,d.WEBDAVNAME,d.DOCNAME,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE"} from {
                        sqlDocJoin}" +
                              $") L{
                                  strwhere}\r\n" +
                              $"    UNION ALL\r\n" +
                              $"    select * from (select 'V' as VERINFO, {"l.Id, l.Docid, lv.Version, l.ParentId, l.ObjectTypeId, lv.Data, lv.HasContent,d.WEBDAVNAME,d.DOCNAME,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE"} from {
                        sqlDocJoinVer}" +
                              $") L{
                                  strwhere}\r\n" +
                              $") L";
                    strselect = "L.*";
                }
                else
                {
                    // Without versions, the WHERE text follows the join directly and the l/d
                    // aliases stay visible for sorting.
                    strfrom = sqlDocJoin + strwhere;
                    strselect = "l.Id, l.Docid,  l.Version, l.ParentId, l.ObjectTypeId,  l.Data,  l.HasContent,d.WEBDAVNAME,d.DOCNAME,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE";
                }

                wVersions = false;
                break;

            case BaseObjectTypeId.CmisFolder:
            case BaseObjectTypeId.CmisItem:
                // Folders and items share the folder table and are told apart by BaseTypeId. Id >=
                // 0 keeps out the unfiled folder (-1). Example: " where l.Name = @p" becomes "T l
                // where l.Name = @p and l.Id >= 0 and l.BaseTypeId = <Folder IdDb>".
                var baseTypeDbId = type.BaseId == BaseObjectTypeId.CmisFolder ? TypeDefinition.Folder.IdDb : TypeDefinition.Item.IdDb;
                var strBaseTypeId = baseTypeDbId.ToString("D", CultureInfo.InvariantCulture);
                var strF = string.IsNullOrEmpty(strwhere) ?
                    TabFolder.TableName + " l where l.Id >= 0 and l.BaseTypeId = " + strBaseTypeId :
                    TabFolder.TableName + " l" + strwhere + " and l.Id >= 0 and l.BaseTypeId = " + strBaseTypeId;

                var strSelFlds = "Id,Name,ParentId,Description,ObjectTypeId,CreatedBy,CreationDate,ModifiedBy,ModifiedDate,FullPath,Data,BaseTypeId";

                strfrom = $"(\r\n    select {strSelFlds} from {strF}\r\n" +
                          $") L";

                strselect = "L.*";

                break;
            case BaseObjectTypeId.CmisSecondary:
                // We need to fake a secondary type for example when we try to return all documents to CMIS client using simple ObjectType name
                // So we merge the data from folders and documents to this fake type/table
                if (searchAllVersions)
                {
                    // This adds a third branch tagged 'F' that maps folder columns onto the
                    // document column names, such as Name to WEBDAVNAME and Description to
                    // DOCNAME. Every branch then has the same column list, and ReadVerInfo plus
                    // ReadUnion can tell them apart.
                    strfrom = $"(\r\n    select * from (select 'C' as VERINFO, {"l.Id, l.Docid       ,  l.Version     , l.ParentId, l.ObjectTypeId,  l.Data,  l.HasContent     ,d.WEBDAVNAME        ,d.DOCNAME         ,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE, NULL as FullPath, NULL AS BaseTypeId"} from {
                        sqlDocJoin}" +
                              $") L{
                                  strwhere}\r\n" +
                              $"    UNION ALL\r\n" +
                              $"    select * from (select 'V' as VERINFO, {"l.Id, l.Docid       , lv.Version     , l.ParentId, l.ObjectTypeId, lv.Data, lv.HasContent     ,d.WEBDAVNAME        ,d.DOCNAME         ,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE, NULL as FullPath, NULL AS BaseTypeId"} from {
                        sqlDocJoinVer}" +
                              $") L{
                                  strwhere}\r\n" +
                              $"    UNION ALL\r\n" +
                              $"    select * from (select 'F' as VERINFO, {"l.Id, null as Docid , null as version, l.ParentId, l.ObjectTypeId,l.Data, null as HasContent,l.NAME as WEBDAVNAME,l.Description as DOCNAME,l.CreatedBy as DOCCREATORID,l.CreationDate as DOCCREATIONDATE,l.ModifiedBy as DOCLASTMODIFIEDID,l.ModifiedDate as DOCLASTMODIFIEDDATE,null as DOCCHECKOUTSTATUS, null as DOCCHECKOUTNAME, NULL as DOCFILESIZE, FullPath, BaseTypeId"} from {TabFolder.TableName + " l"}{
                                  UseNoLock}) L" +
                              $"{strwhere}\r\n" +
                              $") L";
                }
                else
                {
                    // Without versions, the union has no VERINFO column, so ReadUnion starts at
                    // position -1 and checks column 1 for a NULL Docid.
                    strfrom = $"(\r\n    select * from (select {"l.Id, l.Docid       ,  l.Version     , l.ParentId, l.ObjectTypeId,  l.Data,  l.HasContent     ,d.WEBDAVNAME        ,d.DOCNAME         ,d.DOCCREATORID,d.DOCCREATIONDATE,d.DOCLASTMODIFIEDID,d.DOCLASTMODIFIEDDATE,d.DOCCHECKOUTSTATUS, d.DOCCHECKOUTNAME, d.DOCFILESIZE, NULL as FullPath, NULL AS BaseTypeId"} from {
                        sqlDocJoin}" +
                              $") L{
                                  strwhere}\r\n" +
                              $"    UNION ALL\r\n" +
                              $"    select * from (select {"l.Id, null as Docid , null as version, l.ParentId, l.ObjectTypeId,l.Data, null as HasContent,l.NAME as WEBDAVNAME,l.Description as DOCNAME,l.CreatedBy as DOCCREATORID,l.CreationDate as DOCCREATIONDATE,l.ModifiedBy as DOCLASTMODIFIEDID,l.ModifiedDate as DOCLASTMODIFIEDDATE,null as DOCCHECKOUTSTATUS, null as DOCCHECKOUTNAME, NULL as DOCFILESIZE, FullPath, BaseTypeId"} from {TabFolder.TableName + " l"}{
                                  UseNoLock}) L" +
                              $"{strwhere}\r\n" +
                              $") L";
                }

                strselect = "L.*";
                // This clears the caller's allTypes variable. The type filter has already been
                // written into WHERE by this point.
                allTypes = null;
                break;
            default:
                // Any other base type is rejected, and the original CMIS query text is quoted in
                // the error.
                throw new CmisException(CmisErrorType.notSupported, "Only types based on cmis:document or cmis:folder are supported!: " + queryParser.SqlQuery);
        }

        // Total count
        if (fetchTotalCount)
            strselect += ", COUNT(*) OVER () AS TotalCount";
        return (strfrom, strselect, wVersions);
    }

    /// <summary>
    /// Turns a parsed CMIS query into one SQL statement and reads typed rows back. The statement is
    /// assembled as: optional WITH prefix, SELECT list, FROM with WHERE, then sorting and paging.
    /// Documents yield CmisDocumentDetailRow, folders and items yield CmisFolderRow, and secondary
    /// types yield either one. totalCount stays 0 when a count is requested but no rows come back.
    /// </summary>
    public QueryResult QueryDb(
        IRepositoryDatabase repDb,
        IQueryParser queryParser,
        TypeDefinition type,
        long? maxItems,
        long? skipCount,
        IList<int>? allTypes,
        DatabaseCtx? ctx = null,
        bool fetchTotalCount = false,
        bool searchAllVersions = false
    )
    {
        if (repDb == null)
            throw new ArgumentNullException("repDb");
        if (queryParser == null)
            throw new ArgumentNullException("queryParser");
        if (type == null)
            throw new ArgumentNullException("type");

        // Filled by the MSSQL XML conditions. A non-empty map makes the statement start with WITH
        // XMLNAMESPACES.
        var nsPrefixesUsed = new Dictionary<string, string>();

        using var db1 = ConnectOrShare(ctx, false);
        using var dbCmd = db1.Connection.CreateCommand(db1.Transaction);
        StringBuilder where = new();
        var queriedCheckedOut = "";
        // With a null parser this evaluates to false, but the parser was already checked above.
        var hasSearches = queryParser?.SearchConditions?.Any() ?? false;
        var wAllTypes = allTypes?.Any() ?? false;
        List<PropertyDefinition> usedXmlTypes = new();

        // One type id is bound as a parameter, while several are written inline as integers.
        // Example: [3, 7] gives "l.ObjectTypeId IN (3,7)". When search conditions follow, " AND (
        // " opens a group that is closed after the loop.
        if (wAllTypes && allTypes != null)
        {
            where.Append(" where ");
            where.Append(allTypes.Count == 1 ? "l." + TabFolder.ObjectTypeId.Name + " = " + dbCmd.AddParameterInCtr(TabFolder.ObjectTypeId, allTypes[0]) : $"l.{TabFolder.ObjectTypeId.Name} IN ({string.Join(",", allTypes)})");

            if (hasSearches) where.Append(" AND ( ");
        }
        else if (queryParser.SearchConditions.Count > 0)
        {
            where.Append(" where ");
        }

        // Controls whether a connector goes before the next condition. It is reset after "(" and
        // set after ")" and after each condition. Example: GroupBegin, A, B (Or), GroupEnd, C
        // (And) gives "( A or B ) and C ".
        var insertBool = false;
        foreach (var sp in queryParser.SearchConditions)
        {
            if (sp.SearchOp == SearchOperator.GroupBegin)
            {
                if (sp.Not)
                    where.Append("Not ");
                where.Append("( ");
                insertBool = false;
                continue;
            }

            if (sp.SearchOp == SearchOperator.GroupEnd)
            {
                where.Append(") ");
                insertBool = true;
                continue;
            }

            if (insertBool)
            {
                where.Append(sp.Condition == SearchConditionsOperator.And ? "and " : "or ");
            }

            if (sp.Not)
                where.Append("Not ");

            insertBool = true;

            // IN_TREE writes its condition here and returns the MSSQL CTE text. When several
            // IN_TREE conditions occur, only the last returned text is kept.
            if (sp.SearchOp == SearchOperator.IN_TREE)
                queriedCheckedOut = QueryDbOperatorTree(sp, where, dbCmd);
            else
            {
                // Items use the folder column mapping, and secondary types use the union column
                // names.
                if (type.BaseId == BaseObjectTypeId.CmisDocument)
                    where.Append(GetSearchConditionDocument(sp, type, dbCmd, usedXmlTypes, nsPrefixesUsed, searchAllVersions));
                else if (type.BaseId == BaseObjectTypeId.CmisFolder)
                    where.Append(GetSearchConditionFolder(sp, type, dbCmd, usedXmlTypes, nsPrefixesUsed));
                else if (type.BaseId == BaseObjectTypeId.CmisItem)
                    where.Append(GetSearchConditionFolder(sp, type, dbCmd, usedXmlTypes, nsPrefixesUsed));
                else if (type.BaseId == BaseObjectTypeId.CmisSecondary)
                    where.Append(GetSearchConditionUnion(sp, type, dbCmd, usedXmlTypes, nsPrefixesUsed));
                where.Append(' ');
            }
        }

        if (hasSearches && wAllTypes)
        {
            where.Append(" )");
        }

        StringBuilder sqlend = new();

        // CreateQuery receives the finished WHERE text and embeds it, repeating it in each union
        // branch.
        var (strfrom, strselect, wVersions) = CreateQuery(queryParser, fetchTotalCount, searchAllVersions, type, ref allTypes, where);

        var xmlForSort = dbCmd.IsOracle ? new List<PropertyDefinition>() : null;

        // Union queries expose the document columns only through the outer alias L, so they sort
        // on the document fields and read them from L.
        var unionSort = type.BaseId == BaseObjectTypeId.CmisSecondary || (searchAllVersions && type.BaseId == BaseObjectTypeId.CmisDocument);

        // Union queries sort with the document mapping (isFolder false). OFFSET/FETCH is added
        // only when maxItems is positive and skipCount is given, and with paging the sort gains
        // the cmis:objectId tie-breaker.
        if (maxItems > 0 && skipCount != null)
        {
            xmlForSort = QueryAddSorting(queryParser.SortOrder, dbCmd, type, wVersions && !unionSort, sqlend, true, usedXmlTypes, xmlForSort);
            QueryAddPaging(dbCmd, skipCount.Value, maxItems.Value, sqlend);
        }
        else
        {
            // For Oracle with a total count, paging is forced with skip 0 and no limit.
            // QueryAddPaging then emits only " OFFSET :p ROWS" and no FETCH clause.
            var wPaging = false;
            if (fetchTotalCount && dbCmd.IsOracle)
                wPaging = true;
            xmlForSort = QueryAddSorting(queryParser.SortOrder, dbCmd, type, wVersions && !unionSort, sqlend, wPaging, usedXmlTypes, xmlForSort);
            if (wPaging)
            {
                QueryAddPaging(dbCmd, 0, -1, sqlend);
            }
        }

        // The document sort fields use the d alias, which does not exist outside the union.
        // Example: " order by d.WEBDAVNAME ASC, l.DOCID ASC" becomes " order by L.WEBDAVNAME ASC,
        // l.DOCID ASC". Sort fields always follow "order by " or ", ", so each one is preceded by
        // a space.
        if (unionSort)
            sqlend.Replace(" d.", " L.");

        if (dbCmd.IsOracle)
        {
            // if xmlForSort is not empty, we need to add the xml table to the query
            if (xmlForSort?.Count > 0)
            {
                // The XMLTABLE join exposes the Oracle x.<name> sort columns collected by
                // FindSortField.
                strfrom += QueryDbOracleXmlTable(xmlForSort);
            }
        }

        // WITH XMLNAMESPACES has to open the statement, and a second WITH is not allowed after it.
        // When an IN_TREE CTE exists, its leading "WITH " is cut off and it follows the namespace
        // list after a comma. Example: "WITH XMLNAMESPACES (...),subTree (Id,ParentId) AS (...)
        // select ...".
        if (nsPrefixesUsed.Count > 0 && dbCmd.IsMSSQL)
        {
            StringBuilder nsDef = new("WITH XMLNAMESPACES (\r\n");
            nsDef.AppendLine(string.Join(",\r\n", nsPrefixesUsed.Select(ns => "    '" + ns.Key + "' as " + ns.Value)));
            nsDef.AppendLine(string.IsNullOrEmpty(queriedCheckedOut) ? ")\r\n" : "),");
            dbCmd.CommandText = $"{nsDef}{(string.IsNullOrEmpty(queriedCheckedOut) ? queriedCheckedOut : queriedCheckedOut.Substring("WITH ".Length))}select {strselect} from {strfrom}{sqlend}";
        }
        else
        {
            // Without namespaces, the CTE text from IN_TREE, or an empty string, simply goes in
            // front of the SELECT.
            dbCmd.CommandText = $"{queriedCheckedOut}select {strselect} from {strfrom}{sqlend}";
        }

        var results = new List<NorneniaDBTableRow>();
        int? totalCount = 0;

        // The whole command script, including parameters, is rendered only when debug logging is
        // enabled, because rendering it costs time on every query.
        if (logger.IsEnabled(LogLevel.Debug))
        {
            // catch offending query execution
            logger.LogDebug("Executing query:\r\n{statement}", dbCmd.CreateScriptForCommand());
        }

        using (var rdr = dbCmd.ExecuteReader())
        {
            while (rdr.Read())
            {
                NorneniaDBTableRow tr;
                // Positions are tracked so each reader knows where to start. -1 means "before
                // column 0", and ReadVerInfo advances it past the VERINFO marker when versions are
                // searched.
                var pos = -1;
                if (type.BaseId == BaseObjectTypeId.CmisDocument)
                {
                    var isCurrentDocVersion = true;
                    if (searchAllVersions)
                    {
                        isCurrentDocVersion = ReadVerInfo(rdr, ref pos, queryParser);
                    }
                    tr = new CmisDocumentDetailRow(isCurrentDocVersion);
                    pos = tr.Read(rdr, pos);
                }
                else if (type.BaseId == BaseObjectTypeId.CmisFolder || type.BaseId == BaseObjectTypeId.CmisItem)
                {
                    tr = new CmisFolderRow();
                    // Folder rows start at column 0. The folder queries never have a VERINFO
                    // column.
                    pos = tr.Read(rdr);
                }
                else if (type.BaseId == BaseObjectTypeId.CmisSecondary)
                {
                    var isCurrentDocVersion = true;
                    if (searchAllVersions)
                    {
                        isCurrentDocVersion = ReadVerInfo(rdr, ref pos, queryParser);
                    }
                    tr = ReadUnion(rdr, ref pos, isCurrentDocVersion);
                }
                else
                {
                    throw new CmisException(CmisErrorType.notSupported, "Only types based on cmis:document or cmis:folder are supported!: " + queryParser.SqlQuery);
                }

                // Total count
                if (fetchTotalCount)
                {
                    // The count column follows the last column read for the row, and it is read
                    // from the first row only.
                    totalCount = rdr.ConvertValue(++pos, 0);
                    fetchTotalCount = false;
                }

                results.Add(tr);
            }
        } // rdr.Close(); & dispose() is called here

        return new QueryResult(results, totalCount);
    }

    /// <summary>
    /// Adds an IN_TREE condition matching objects whose parent is the given folder or any folder
    /// below it, because both variants include the start folder itself. The folder id is converted
    /// to an int first. Oracle gets an inline CONNECT BY subquery and an empty return value. MSSQL
    /// gets a reference to the recursive CTE subTree, whose text is returned so QueryDb can put it
    /// in front of the SELECT.
    /// </summary>
    private string QueryDbOperatorTree(SearchParam p, StringBuilder sql, NorneniaDBCommand dbCmd)
    {
        ConvertParamToInt(p);
        var strId = dbCmd.AddParameterInCtr(TabFolder.Id, p.Value);

        if (dbCmd.IsOracle)
        {
            sql.Append(CultureInfo.InvariantCulture, $"l.ParentId IN (SELECT Id FROM {TabFolder.TableName} START WITH Id = {strId} CONNECT BY PRIOR Id = ParentId) ");
            return string.Empty;
        }

        sql.Append("l.ParentId  IN (select Id from subTree) ");

        return $"WITH subTree  (Id,ParentId)\r\n" +
               $"AS  \r\n" +
               $"( \r\n" +
               $"    select l.Id,l.ParentId from {TabFolder.TableName} l where Id = {strId}\r\n" +
               $"    UNION ALL \r\n" +
               $"    select l.Id,l.ParentId from {TabFolder.TableName} l inner join subTree t on l.ParentId = t.Id\r\n" +
               $")\r\n";
    }

    private static string QueryDbOracleXmlTable(List<PropertyDefinition> usedXmlTypes)
    {
        // With no XML properties in use, no join is added.
        if (usedXmlTypes.Count == 0)
            return "";

        Dictionary<string, string> namespaces = new();

        // build namespaces declarations
        foreach (var pd in usedXmlTypes)
        {
            if (!string.IsNullOrEmpty(pd.XmlNamespace))
            {
                // Namespaces are keyed by their declared id, or by the URI when no id is set.
                // Duplicates therefore collapse to one declaration.
                namespaces[pd.XmlNamespaceId ?? pd.XmlNamespace] = pd.XmlNamespace;
            }
        }

        StringBuilder sb = new();

        sb.Append(" LEFT OUTER JOIN XMLTABLE(");
        if (namespaces.Count > 0)
        {
            sb.Append("XMLNAMESPACES(");
            var isFirst = true;
            foreach (var ns in namespaces)
            {
                if (!isFirst)
                    sb.Append(", ");
                sb.Append(CultureInfo.InvariantCulture, $"'{ns.Value}' AS \"{ns.Key}\"");
                isFirst = false;
            }

            sb.Append("), ");
        }

        // The single /root element of l.Data is the row source, and the property columns below are
        // read relative to it.
        sb.Append("'/root' PASSING l.Data COLUMNS ");

        // for each property we need to add a column
        for (var i = 0; i < usedXmlTypes.Count; i++)
        {
            var pd = usedXmlTypes[i];
            if (i > 0) sb.Append(", ");

            // Column names come from the property id with disallowed characters replaced, matching
            // the x.<name> names that FindSortField emits.
            var xmlName = EnsureSafeName(pd.Id);

            // Boolean values become NUMBER(1), dates become TIMESTAMP WITH TIME ZONE, and integer
            // and decimal become NUMBER. Text-like and unknown types become VARCHAR2(500).
            var colType = pd.PropertyType switch
            {
                PropertyType.boolean => "NUMBER(1)",
                PropertyType.datetime => "TIMESTAMP WITH TIME ZONE",
                PropertyType.integer => "NUMBER",
                PropertyType.@decimal => "NUMBER",
                PropertyType.@string => "VARCHAR2(500)",
                PropertyType.html => "VARCHAR2(500)",
                PropertyType.id => "VARCHAR2(500)",
                PropertyType.uri => "VARCHAR2(500)",
                _ => "VARCHAR2(500)"
            };

            sb.Append(CultureInfo.InvariantCulture, $"{xmlName} {colType} PATH '{pd.XmlFullName}'");
        }

        // ON 1=1 joins the XMLTABLE rows to each base row without an extra condition. The LEFT
        // OUTER form keeps base rows whose XML lacks the element.
        sb.Append(") x ON 1=1");

        return sb.ToString();
    }

    /// <summary>
    /// Parses a sort string into SearchOrder entries. Example: "cmis:name DESC, cmis:objectId"
    /// becomes (cmis:name, descending), (cmis:objectId, ascending). A null sort leads to the
    /// default order. An empty string gives an empty list, so no default is used and an ORDER BY
    /// appears only if paging adds cmis:objectId.
    /// </summary>
    [return: NotNullIfNotNull(nameof(generateXmlForSort))]
    private List<PropertyDefinition>? QueryAddSorting(
        string? sort,
        bool paging,
        NorneniaDBCommand dbCmd,
        TypeDefinition typeDef,
        bool isFolder,
        StringBuilder sql,
        List<PropertyDefinition>? usedXmlTypes,
        List<PropertyDefinition>? generateXmlForSort
    )
    {
        var set = sort?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(sortField =>
        {
            var sortFieldParts = sortField.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            if (sortFieldParts.Length == 1)
                return new SearchOrder(sortFieldParts[0], true);
            // Any second word other than ASC, ignoring case, means descending. Example: "cmis:name
            // up" sorts descending.
            if (sortFieldParts.Length == 2)
                return new SearchOrder(sortFieldParts[0], sortFieldParts[1].Equals("ASC", StringComparison.OrdinalIgnoreCase));
            // Three or more words in one sort entry are rejected.
            throw new CmisException(CmisErrorType.invalidArgument, $"Invalid sort field '{sortField}' found in '{sort}!'");
        }).ToList();
        return QueryAddSorting(set, dbCmd, typeDef, isFolder, sql, paging, usedXmlTypes, generateXmlForSort);
    }


    /// <summary>
    /// Appends OFFSET when skipCount &gt;= 0 and FETCH NEXT when maxItems &gt; 0. Both values are
    /// bound as Int32 parameters. MSSQL accepts OFFSET only after an ORDER BY, which the sorting
    /// step supplies when paging is requested.
    /// </summary>
    private void QueryAddPaging(
        NorneniaDBCommand dbCmd,
        long skipCount,
        long maxItems,
        StringBuilder sql
    )
    {
        if (skipCount >= 0)
        {
            var par = dbCmd.AddParameterIn("SELECT_ROW_FROM", DbType.Int32, skipCount);
            sql.Append(CultureInfo.InvariantCulture, $" OFFSET {par} ROWS");
        }

        if (maxItems > 0)
        {
            var par = dbCmd.AddParameterIn("SELECT_ROW_TO", DbType.Int32, maxItems);
            sql.Append(CultureInfo.InvariantCulture, $" FETCH NEXT {par} ROWS ONLY");
        }
    }

    /// <summary>
    /// These fields are not sorted by in the database. The comparison ignores case.
    /// </summary>
    private static readonly HashSet<string> ignoreSort = new(StringComparer.OrdinalIgnoreCase) { "cmis:baseTypeId", "cmis:objectTypeId" };

    /// <summary>
    /// Appends " order by f1 dir, f2 dir" to sql. A null order becomes name then objectId, both
    /// ascending. With paging, cmis:objectId is added to the given list itself when it is missing,
    /// so rows with equal sort values keep a stable order across pages. Returns the Oracle XML sort
    /// list that FindSortField filled.
    /// </summary>
    [return: NotNullIfNotNull(nameof(generateXmlForSort))]
    private List<PropertyDefinition>? QueryAddSorting(
        IList<SearchOrder>? sortOrder,
        NorneniaDBCommand dbCmd,
        TypeDefinition typeDef,
        bool isFolder,
        StringBuilder sql,
        bool paging,
        List<PropertyDefinition>? usedXmlTypes,
        List<PropertyDefinition>? generateXmlForSort
    )
    {
        if (sortOrder == null)
        {
            sortOrder = [new SearchOrder("cmis:name", true), new SearchOrder("cmis:objectId", true)];
        }
        else
        {
            if (paging && !sortOrder.Any(item => "cmis:objectId" == item.Column))
                sortOrder.Add(new SearchOrder("cmis:objectId", true));
        }

        if (sortOrder is { Count: > 0 })
        {
            // Despite its name, isFirst becomes true once " order by " has been written. Later
            // fields are then prefixed with ", ".
            var isFirst = false;
            foreach (var field in sortOrder)
            {
                if (ignoreSort.Contains(field.Column) == true)
                {
                    logger.LogInformation("Field: {SortName} will be skipped for DB sorting.", field.Column);
                    continue;
                }
                // FindSortField throws for unknown names, so a field that is not ignored either
                // yields a column expression or ends the query.
                var sqlField = FindSortField(dbCmd, isFolder, typeDef, field.Column, usedXmlTypes, generateXmlForSort);
                if (sqlField != null)
                {
                    if (isFirst)
                    {
                        sql.Append(", ");
                    }
                    else
                    {
                        sql.Append(" order by ");
                        isFirst = true;
                    }

                    var s = field.Ascending ? "ASC" : "DESC";
                    sql.Append(CultureInfo.InvariantCulture, $"{sqlField} {s}");
                }
            }
        }

        return generateXmlForSort;
    }


    /// <summary>
    /// Replaces every character outside AllowedDbOjectNameChars with '_'. A null name becomes "X".
    /// The result is used for parameter names and XMLTABLE column names.
    /// </summary>
    private static string EnsureSafeName(string? name)
    {
        if (name == null)
            return "X";

        StringBuilder safeName = new(name);
        foreach (var cin in name)
        {
            if (!DBAccess.AllowedDbOjectNameChars.Contains(cin))
                safeName.Replace(cin, '_');
        }

        return safeName.ToString();
    }

    /// <summary>
    /// Maps simple comparison operators to SQL or XQuery text. Between, In, Any, IN_TREE and
    /// IN_FOLDER return null, and the callers handle them separately.
    /// </summary>
    private static string? GetQueryParam(SearchParam p)
    {
        return p.SearchOp switch
        {
            SearchOperator.Equal => "=",
            SearchOperator.NotEqual => "!=",
            SearchOperator.Less => "<",
            SearchOperator.LessOrEqual => "<=",
            SearchOperator.Greater => ">",
            SearchOperator.GreaterOrEqual => ">=",
            SearchOperator.Like => $"LIKE",
            SearchOperator.IsNull => $"IS NULL",
            _ => null
        };
    }

    /// <summary>
    /// Resolves the property definition from the queried type, falling back to the default
    /// properties. It rejects unknown or non-queryable properties, checks that Between has exactly
    /// two values, and hands the comparison to the MSSQL or Oracle builder. Any provider that is
    /// not MSSQL goes to the Oracle builder.
    /// </summary>
    private static string GetXmlSearchCondition(SearchParam p,
            TypeDefinition type,
            NorneniaDBCommand dbCmd,
            List<PropertyDefinition>? usedXmlTypes,
            Dictionary<string, string>? xmlNamespaces)
    {
        if (type.PropertyDefinitions == null || !type.PropertyDefinitions.TryGetValue(p.Name ?? "", out var searchPropDefinition))
        {
            searchPropDefinition = TypeDefinition.FindDefaultProperty(p.Name ?? "")
                ?? throw new CmisException(CmisErrorType.invalidArgument, "Unknown property: " + p.Name + " in type " + type.Id);
        }

        if (searchPropDefinition?.Queryable != true)
        {
            throw new CmisException(CmisErrorType.notSupported, $"Property {p.Name} from type {type.Id} is not queryable");
        }

        var searchOp = GetQueryParam(p);
        var searchParam = EnsureSafeName(p.Name ?? "<not found>");

        List<object>? valueList = null;
        if (p.SearchOp == SearchOperator.Between)
        {
            valueList = p.ValueAsList;
            if (valueList is not { Count: 2 })
                throw new CmisException(CmisErrorType.invalidArgument, $"A between search requires two values! (Condition: {p}");
        }
        else if (p.SearchOp is SearchOperator.In or SearchOperator.Any)
        {
            // In and Any carry their values as a list. Other operators use p.Value.
            valueList = p.ValueAsList;
        }

        if (dbCmd.IsMSSQL)
        {
            return GetXmlSearchConditionMsSql(p, dbCmd, searchPropDefinition, searchParam, searchOp, valueList, xmlNamespaces);
        }

        return GetXmlSearchConditionOracle(p, dbCmd, searchPropDefinition, searchParam, searchOp, valueList, xmlNamespaces);
    }

    /// <summary>
    /// Builds a condition on a relational column instead of an XPath. The column is x.&lt;name&gt;
    /// from XMLTABLE when forXml is set, and f.&lt;name&gt; otherwise. With forXml, date values are
    /// parsed from ISO text with to_timestamp_tz and cast to DATE. Operators without a branch below
    /// return an empty string.
    /// </summary>
    private static string GetXmlSearchConditionColumn(SearchParam p, NorneniaDBCommand dbCmd,
        PropertyDefinition propDef,
        string? searchParam,
        string? searchOp,
        List<object>? valueList,
        bool forXml)
    {
        var strW = "";

        var dataType = propDef.GetDataDbType();
        var safeName = EnsureSafeName(p.Name);

        var colExpr = dataType == DbType.DateTime & forXml ?
            "CAST(to_timestamp_tz(x." + safeName + ",'YYYY-MM-DD\"T\"HH24:MI:SS.FF9tzh:tzm') AS DATE)" :
            forXml ? "x." + safeName : "f." + safeName;

        if (p.SearchOp == SearchOperator.Between)
        {
            if (valueList == null)
                throw new ArgumentNullException(nameof(valueList), "BETWEEN requires a list of two values");

            var strParF = dbCmd.AddParameterInCtr(propDef.QueryName + "F", propDef.GetDataDbType(), valueList[0]);
            var strParT = dbCmd.AddParameterInCtr(propDef.QueryName + "T", propDef.GetDataDbType(), valueList[1]);

            // Example: "x.due BETWEEN :dueF and :dueT". Parameter names come from the property's
            // QueryName with F/T suffixes.
            strW = $"{colExpr} BETWEEN {strParF} and {strParT}";
        }
        else if (p.SearchOp == SearchOperator.In)
        {
            if (valueList == null)
                throw new ArgumentNullException(nameof(valueList), "IN requires a list of values");

            StringBuilder sb = new();
            sb.Append(CultureInfo.InvariantCulture, $" {colExpr} IN (");
            for (var i = 0; i < valueList.Count; i++)
            {
                var p1 = dbCmd.AddParameterInCtr($"{propDef.QueryName}_{i}", propDef.GetDataDbType(), valueList[i]);
                if (i > 0) sb.Append(", ");
                sb.Append(p1);
            }
            sb.Append(')');

            strW = sb.ToString();
        }
        else if (p.SearchOp == SearchOperator.IsNull)
        {
            strW = colExpr + " IS NULL";
        }
        else if (searchOp != null)
        {
            var par = dbCmd.AddParameterInCtr(searchParam, propDef.GetDataDbType(), p.Value);
            strW = $"{colExpr} {searchOp} {par}";
        }

        return strW;
    }

    /// <summary>
    /// Builds an MSSQL XQuery condition on l.Data. LIKE reads the first element as nvarchar(500).
    /// Other operators test inside an exist() predicate after casting the element to the property
    /// type. The values are bound SQL parameters referenced through sql:variable. The namespace is
    /// recorded in xmlNamespaces, so QueryDb can emit the WITH XMLNAMESPACES header.
    /// </summary>
    private static string GetXmlSearchConditionMsSql(SearchParam p, NorneniaDBCommand dbCmd,
            PropertyDefinition propDef,
            string? searchParam,
            string? searchOp,
            List<object>? valueList,
            Dictionary<string, string>? xmlNamespaces)
    {
        // search or sort by xml data
        // use special non indexed comparison
        var strW = "";

        if (!string.IsNullOrEmpty(propDef.XmlNamespace))
        {
            xmlNamespaces[propDef.XmlNamespace] = propDef.XmlNamespace;
        }

        var strElement = propDef.XmlFullName;

        // special 'LIKE' query
        if (p.SearchOp == SearchOperator.Like)
        {
            var strPar = dbCmd.AddParameterInCtr(searchParam, propDef.GetDataDbType(), p.Value);
            strW = "l.Data.value('(/root/" + strElement + ")[1]', 'nvarchar(500)') like " + strPar;
            return strW;
        }

        // prefix, aliasS and suffix together form "l.Data.exist('/root[<expr> op
        // sql:variable(\"@p\")]') = 1".
        var prefix = "";    // "l.Data.exist('/root
        var aliasS = "";    // xs:decimal
        var suffix = "]') = 1";

        switch (propDef.PropertyType)
        {
            case PropertyType.boolean:
                prefix = "l.Data.exist('/root[";
                // The cast uses the first matching element. Example: a boolean property E gives
                // "xs:boolean(E[1])".
                aliasS = "xs:boolean" + "(" + strElement + "[1])";
                break;

            case PropertyType.datetime:
                prefix = "l.Data.exist('/root[";
                aliasS = "xs:dateTime" + "(" + strElement + "[1])";
                break;

            case PropertyType.integer:
            case PropertyType.@decimal:
                prefix = "l.Data.exist('/root[";
                aliasS = "xs:decimal" + "(" + strElement + "[1])";
                break;

            // Text-like types compare the element node itself, without a cast.
            case PropertyType.id:
            case PropertyType.html:
            case PropertyType.@string:
            case PropertyType.uri:
                prefix = "l.Data.exist('/root[";
                aliasS = strElement ?? "";
                break;
            default:
                throw new CmisException(CmisErrorType.invalidArgument, $"Unknown property type: {propDef.PropertyType} in type.");
        }

        if (p.SearchOp == SearchOperator.Between)
        {
            if (valueList == null)
                throw new ArgumentNullException(nameof(valueList), "BETWEEN requires a list of two values");

            var strParF = dbCmd.AddParameterInCtr(searchParam + "F", propDef.GetDataDbType(), valueList[0]);
            var strParT = dbCmd.AddParameterInCtr(searchParam + "T", propDef.GetDataDbType(), valueList[1]);

            // Example: "l.Data.exist('/root[xs:decimal(E[1]) >=  sql:variable(\"@pF\") and
            // xs:decimal(E[1]) <=  sql:variable(\"@pT\")]') = 1".
            strW = $"{prefix}{aliasS} >=  sql:variable(\"{strParF}\") and {aliasS} <=  sql:variable(\"{strParT}\"){suffix}";
        }
        else if (p.SearchOp == SearchOperator.In || p.SearchOp == SearchOperator.Any)
        {
            if (valueList == null)
                throw new ArgumentNullException(nameof(valueList), "IN requires a list of values");

            StringBuilder sb = new();
            sb.Append(CultureInfo.InvariantCulture, $" {prefix}");
            for (var i = 0; i < valueList.Count; i++)
            {
                // Each list value gets its own parameter (name_0, name_1, ...), and the
                // comparisons are or-ed inside one predicate.
                var par = dbCmd.AddParameterInCtr(searchParam + "_" + i, propDef.GetDataDbType(), valueList[i]);
                if (i > 0) sb.Append(" or");
                sb.Append(CultureInfo.InvariantCulture, $" {aliasS}=sql:variable(\"{par}\")");
            }
            sb.Append(suffix);

            strW = sb.ToString();
        }
        else if (p.SearchOp == SearchOperator.IsNull)
        {
            // IsNull means that the element does not exist in the XML at all.
            strW = "NOT l.Data.exist('/root/" + strElement + "') = 1";
        }
        else if (searchOp != null)
        {
            var par = dbCmd.AddParameterInCtr(searchParam, propDef.GetDataDbType(), p.Value);
            strW = $"{prefix}{aliasS}  {searchOp}  sql:variable(\"{par}\"){suffix}";
        }

        return strW;
    }

    /// <summary>
    /// Builds an Oracle XMLEXISTS or XMLQUERY condition on l.Data. The SQL parameters are passed in
    /// as XQuery variables ($val, $vF/$vT, $v0..$vn). The namespace declarations come first, and
    /// they include every namespace collected so far in this query, not only this property's.
    /// </summary>
    private static string GetXmlSearchConditionOracle(SearchParam p, NorneniaDBCommand dbCmd,
        PropertyDefinition propDef,
        string? searchParam,
        string? searchOp,
        List<object>? valueList,
        Dictionary<string, string>? xmlNamespaces)
    {
        // search or sort by xml data
        // use special non indexed comparison
        var strW = "";

        if (!string.IsNullOrEmpty(propDef.XmlNamespace))
        {
            xmlNamespaces[propDef.XmlNamespace] = propDef.XmlNamespace;
        }

        var strElement = propDef.XmlFullName;
        var nsDefinitions = BuildOracleXPathNamespaces(xmlNamespaces);

        // special 'LIKE' query
        if (p.SearchOp == SearchOperator.Like)
        {
            var strPar = dbCmd.AddParameterInCtr(searchParam, propDef.GetDataDbType(), p.Value);
            strW = $"XMLCAST(XMLQUERY('{nsDefinitions}/root/{strElement}/text()' PASSING l.Data RETURNING CONTENT) AS VARCHAR2(500)) LIKE {strPar}";
            return strW;
        }

        // Unlike MSSQL, booleans are compared without an XPath cast. Only dates and numbers are
        // cast.
        string? xpathCast;

        switch (propDef.PropertyType)
        {
            case PropertyType.boolean:
            case PropertyType.id:
            case PropertyType.html:
            case PropertyType.@string:
            case PropertyType.uri:
                xpathCast = "";
                break;

            case PropertyType.datetime:
                xpathCast = "xs:dateTime";
                break;

            case PropertyType.integer:
            case PropertyType.@decimal:
                xpathCast = "xs:decimal";
                break;

            default:
                throw new CmisException(CmisErrorType.invalidArgument, $"Unknown property type: {propDef.PropertyType} in type.");
        }

        // Wraps the element path in the cast when one applies. Example: "xs:decimal(E)", or plain
        // "E" for text.
        string ColExpr(string element)
        {
            return !string.IsNullOrEmpty(xpathCast) ? $"{xpathCast}({element})" : element;
        }

        if (p.SearchOp == SearchOperator.Between)
        {
            if (valueList == null)
                throw new ArgumentNullException(nameof(valueList), "BETWEEN requires a list of two values");

            var strParF = dbCmd.AddParameterInCtr(searchParam + "F", propDef.GetDataDbType(), valueList[0]);
            var strParT = dbCmd.AddParameterInCtr(searchParam + "T", propDef.GetDataDbType(), valueList[1]);

            var colExpr = ColExpr(strElement);
            var xpath = $"{nsDefinitions}/root[{colExpr} >= $vF and {colExpr} <= $vT]";
            // Example: "XMLEXISTS('/root[xs:dateTime(E) >= $vF and xs:dateTime(E) <= $vT]' PASSING
            // l.Data, :pF AS \"vF\", :pT AS \"vT\")".
            strW = $"XMLEXISTS('{xpath}' PASSING l.Data, {strParF} AS \"vF\", {strParT} AS \"vT\")";
        }
        else if (p.SearchOp == SearchOperator.In || p.SearchOp == SearchOperator.Any)
        {
            if (valueList == null)
                throw new ArgumentNullException(nameof(valueList), "IN requires a list of values");

            StringBuilder sb = new();
            var predicates = new List<string>();

            for (var i = 0; i < valueList.Count; i++)
            {
                var par = dbCmd.AddParameterInCtr($"{searchParam}_{i}", propDef.GetDataDbType(), valueList[i]);
                var varName = $"v{i}";

                // Each value becomes its own variable $v0, $v1, ..., and the list of comparisons
                // is joined with "or" below.
                predicates.Add($"{ColExpr(strElement)} = ${varName}");
                if (sb.Length > 0)
                    sb.Append(", ");
                sb.Append(CultureInfo.InvariantCulture, $"{par} AS \"{varName}\"");
            }

            var predicate = nsDefinitions + "/root[" + string.Join(" or ", predicates) + "]";
            strW = $"XMLEXISTS('{predicate}' PASSING l.Data, {sb})";
        }
        else if (p.SearchOp == SearchOperator.IsNull)
        {
            // IsNull tests that the element path does not exist.
            strW = $"(NOT XMLEXISTS('{nsDefinitions}/root/{strElement}' PASSING l.Data))";
        }
        else if (searchOp != null)
        {
            var par = dbCmd.AddParameterInCtr(searchParam, propDef.GetDataDbType(), p.Value);
            var colExpr = ColExpr(strElement);
            var xpath = $"{nsDefinitions}/root[{colExpr} {searchOp} $val]";

            strW = $"XMLEXISTS('{xpath}' PASSING l.Data, {par} AS \"val\")";
        }

        return strW;
    }

    /// <summary>
    /// Turns the namespace map into XQuery prolog declarations. Example: one entry gives "declare
    /// namespace k=\"uri\"; ". An empty map gives an empty prolog.
    /// </summary>
    private static string BuildOracleXPathNamespaces(Dictionary<string, string>? xmlNamespaces)
    {
        if (xmlNamespaces.Count == 0)
            return "";

        StringBuilder sb = new();
        foreach (var ns in xmlNamespaces)
        {
            sb.Append(CultureInfo.InvariantCulture, $"declare namespace {ns.Key}=\"{ns.Value}\"; ");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Maps standard CMIS properties to folder table columns and everything else to an XML
    /// condition. fixDate is false, so date values are bound unchanged.
    /// </summary>
    private string GetSearchConditionFolder(SearchParam p, TypeDefinition type, NorneniaDBCommand cmd, List<PropertyDefinition>? usedXmlTypes, Dictionary<string, string>? xmlNamespaces)
    {
        string colName;
        var dbType = DbType.String;
        switch (p.Name)
        {
            case "cmis:objectId":
                colName = "l.Id";
                dbType = DbType.Int32;
                // cmis:objectId values are turned into ints, and "root" is accepted as folder 0.
                ConvertParamToInt(p, true);
                break;

            case "cmis:name":
                colName = "l.Name";
                dbType = DbType.String;
                break;

            case "cmis:description":
                colName = "l.Description";
                dbType = DbType.String;
                break;

            case "cmis:createdBy":
                colName = "l.CreatedBy";
                dbType = DbType.String;
                break;

            case "cmis:creationDate":
                colName = "l.CreationDate";
                dbType = DbType.DateTime;
                break;

            case "cmis:lastModifiedBy":
                colName = "l.ModifiedBy";
                dbType = DbType.String;
                break;

            case "cmis:lastModificationDate":
                colName = "l.ModifiedDate";
                dbType = DbType.DateTime;
                break;

            // Any property without a fixed column is looked up in the type's XML properties.
            default:
                // Search in xml document
                colName = "";
                break;
        }

        if (string.IsNullOrEmpty(colName))
            return GetXmlSearchCondition(p, type, cmd, usedXmlTypes, xmlNamespaces);
        return GetSearchCondition(p, cmd, colName, dbType, false);
    }

    /// <summary>
    /// Maps CMIS properties to the column names shared by all branches of the secondary-type union.
    /// cmis:objectTypeId becomes a subquery on the type table by TypeId, so the search uses type
    /// names instead of database ids.
    /// </summary>
    private string GetSearchConditionUnion(SearchParam p, TypeDefinition type, NorneniaDBCommand cmd, List<PropertyDefinition>? usedXmlTypes, Dictionary<string, string>? xmlNamespaces)
    {
        string colName;
        var dbType = DbType.String;
        switch (p.Name)
        {
            // The column and its type depend on the values. Numbers and "root" stay on l.Id, while
            // other strings switch the condition to l.DOCID.
            case "cmis:objectId":
                (colName, dbType) = ConvertParamObjectId(p);
                break;

            case "cmis:name":
                colName = "l.WEBDAVNAME";
                dbType = DbType.String;
                break;

            case "cmis:description":
                colName = "l.DOCNAME";
                dbType = DbType.String;
                break;

            case "cmis:createdBy":
                colName = "l.DOCCREATORNAME";
                dbType = DbType.String;
                break;

            case "cmis:creationDate":
                colName = "l.DOCCREATIONDATE";
                dbType = DbType.DateTime;
                break;

            case "cmis:lastModifiedBy":
                colName = "l.DOCLASTMODIFIEDNAME";
                dbType = DbType.String;
                break;

            case "cmis:lastModificationDate":
                colName = "l.DOCLASTMODIFIEDDATE";
                dbType = DbType.DateTime;
                break;

            case "DOCCHECKOUTSTATUS":
                colName = "l.DOCCHECKOUTSTATUS";
                dbType = DbType.Int32;
                break;

            case "cmis:objectTypeId":
                var objTypeConditon = GetSearchCondition(p, cmd, TabType.TypeId.Name, TabType.TypeId.DataType);
                // Example: "l.ObjectTypeId IN (select Id from S.TYPE where TypeId =
                // @cmis_objectTypeId)". The inner condition is built with the unqualified TypeId
                // column.
                var strW = $"l.ObjectTypeId IN (select Id from {TabType.TableName}{UseNoLock} where {objTypeConditon})";
                return strW;

            default:
                // Search in xml document
                colName = "";
                break;
        }

        if (string.IsNullOrEmpty(colName))
            return GetXmlSearchCondition(p, type, cmd, usedXmlTypes, xmlNamespaces);
        return GetSearchCondition(p, cmd, colName, dbType, false);
    }

    /// <summary>
    /// Rewrites objectId values for the union query. "root" becomes 0 and integer strings become
    /// ints on l.Id. Other strings become Docids through DocidFromEid, and the column switches to
    /// l.DOCID as AnsiString. In a mixed list, a single non-numeric string switches the whole
    /// condition to l.DOCID.
    /// </summary>
    private (string colName, DbType dbType) ConvertParamObjectId(SearchParam p)
    {
        var name = "l.Id";
        var type = DbType.Int32;

        // When there is an id search criteria it has to got to the DOCID column
        // but this might also include the Docid, which is then str and need to be converted back to a number

        var allNumbers = true;
        if (p.SearchOp == SearchOperator.In || p.SearchOp == SearchOperator.Between)
        {
            var tmp = p.ValueAsList;
            p.Value = tmp.Select(x => ConvertIdToFolderDocId(x)).ToList();
        }
        else
        {
            p.Value = ConvertIdToFolderDocId(p.Value);
        }

        // LIKE becomes Equal unless some value was neither a string nor an int. A LIKE on a Docid
        // string is therefore also turned into an equality test.
        if (allNumbers && p.SearchOp == SearchOperator.Like)
            p.SearchOp = SearchOperator.Equal;

        return (name, type);

        object? ConvertIdToFolderDocId(object? value)
        {
            if (value is string strVal)
            {
                if (strVal.Equals(RootFolderName, StringComparison.OrdinalIgnoreCase))
                    return RootFolderId;
                if (int.TryParse(strVal, NumberStyles.Integer, CultureInfo.InvariantCulture, out var iVal))
                    return iVal;

                name = "l.DOCID";
                type = DbType.AnsiString;

                return DocidFromEid(strVal);
            }

            if (value is int i)
                return i;

            allNumbers = false;
            return value;
        }
    }

    /// <summary>
    /// Turns string values into ints in place, for a single value or a list. Example: "42" becomes
    /// 42, and "root" becomes 0 only with allowRoot. "abc" stays a string and marks the conversion
    /// as incomplete, so a LIKE is then kept.
    /// </summary>
    private static void ConvertParamToInt(SearchParam p, bool allowRoot = false)
    {
        var allNumbers = true;
        if (p.SearchOp == SearchOperator.In || p.SearchOp == SearchOperator.Between)
        {
            var tmp = p.ValueAsList;
            p.Value = tmp.Select(x => convert(x)).ToList();
        }
        else
        {
            p.Value = convert(p.Value);
        }

        // A LIKE on ids that are all numbers cannot match patterns, so it is reduced to equality.
        if (allNumbers && p.SearchOp == SearchOperator.Like)
            p.SearchOp = SearchOperator.Equal;

        object? convert(object? value)
        {
            if (value is string strValue)
            {
                if (allowRoot && strValue.Equals(RootFolderName, StringComparison.OrdinalIgnoreCase))
                    return RootFolderId;
                if (int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var iVal))
                    return iVal;
            }

            if (value is int i)
                return i;

            allNumbers = false;
            return value;
        }
    }

    /// <summary>
    /// Replaces each value with its Docid through DocidFromEid, converting non-string values with
    /// ToString first.
    /// </summary>
    private void ConvertParamForEid(SearchParam p)
    {
        if (p.SearchOp == SearchOperator.In || p.SearchOp == SearchOperator.Between)
        {
            var tmp = p.ValueAsList;
            p.Value = tmp.Select(x => DocidFromEid(x?.ToString())).ToList();
        }
        else
        {
            p.Value = DocidFromEid(p.Value?.ToString());
        }
    }

    /// <summary>
    /// Extracts the Docid from a CMIS object id. A parsed EID from this archive and archive unit
    /// yields its DocID, and a parsed EID from elsewhere is returned unchanged. Strings that do not
    /// parse lose their first 14 characters when longer than 14. Null or empty input yields null.
    /// </summary>
    private string? DocidFromEid(string? objectId)
    {
        if (string.IsNullOrEmpty(objectId))
            return null;

        // Must be same as repositoryId!
        var eid = CmisEID.TryParse(objectId);
        if (eid != null)
        {
            return eid.Archive != eidTemplate.Archive || eid.ArchiveUnit != eidTemplate.ArchiveUnit ? objectId : eid.DocID;
        }

        // Must be same arc unit
        if (objectId.Length > 14)
            objectId = objectId.Substring(14);

        return objectId;
    }

    /// <summary>
    /// Maps a sort name to an SQL expression. Standard CMIS names map to fixed columns, with l.*
    /// for folders and l.DOCID or d.* for documents. The type's own properties map, on MSSQL, to a
    /// typed value() read from l.Data; on Oracle, they are added to both lists and read from the
    /// XMLTABLE alias x. Names that are neither raise invalidArgument.
    /// </summary>
    private string? FindSortField(NorneniaDBCommand dbCmd,
        bool isFolder,
        TypeDefinition typeDef,
        string sortName,
        List<PropertyDefinition>? usedXmlTypes,
        List<PropertyDefinition>? usedXmlForSort
    )
    {
        var strName = isFolder
            ? sortName switch
            {
                "cmis:objectId" => "l.Id",
                "cmis:name" => "l.Name",
                "cmis:description" => "l.Description",
                "cmis:createdBy" => "l.CreatedBy",
                "cmis:creationDate" => "l.CreationDate",
                "cmis:lastModifiedBy" => "l.ModifiedBy",
                "cmis:lastModificationDate" => "l.ModifiedDate",
                _ => null
            }
            : sortName switch
            {
                "cmis:objectId" => "l.DOCID",
                "cmis:name" => "d.WEBDAVNAME",
                "cmis:description" => "d.DOCNAME",
                "cmis:createdBy" => "d.DOCCREATORNAME",
                "cmis:creationDate" => "d.DOCCREATIONDATE",
                "cmis:lastModifiedBy" => "d.DOCLASTMODIFIEDNAME",
                "cmis:lastModificationDate" => "d.DOCLASTMODIFIEDDATE",
                _ => null
            };

        // Only the queried type's own property definitions are searched here. Unlike search
        // conditions, there is no fallback to the default properties.
        if (strName == null && typeDef.PropertyDefinitions is { } propertyDefinitions && propertyDefinitions.TryGetValue(sortName, out var propDef) && propDef != null)
        {
            if (dbCmd.IsMSSQL)
            {
                // Example: an integer property q sorts by "l.Data.value('(/root/q/text())[1]',
                // 'int')". Strings and other text types are cut to nvarchar(500) for the
                // comparison.
                strName = propDef.PropertyType switch
                {
                    PropertyType.boolean => $"l.Data.value('(/root/{propDef.QueryName}/text())[1]', 'bit')",
                    PropertyType.datetime => $"l.Data.value('(/root/{propDef.QueryName}/text())[1]', 'datetime')",
                    PropertyType.integer => $"l.Data.value('(/root/{propDef.QueryName}/text())[1]', 'int')",
                    PropertyType.@decimal => $"l.Data.value('(/root/{propDef.QueryName}/text())[1]', 'decimal')",
                    PropertyType.@string => $"l.Data.value('(/root/{propDef.QueryName}/text())[1]', 'nvarchar(500)')",
                    PropertyType.html => $"l.Data.value('(/root/{propDef.QueryName}/text())[1]', 'nvarchar(500)')",
                    PropertyType.id => $"l.Data.value('(/root/{propDef.QueryName}/text())[1]', 'nvarchar(500)')",
                    PropertyType.uri => $"l.Data.value('(/root/{propDef.QueryName}/text())[1]', 'nvarchar(500)')",
                    _ => throw new CmisException(CmisErrorType.invalidArgument, $"Unknown property type: {propDef.PropertyType} in type {typeDef.Id}")
                };
            }
            else
            {
                // The property is recorded so QueryDbOracleXmlTable can add a matching column.
                // usedXmlTypes must be a list here.
                usedXmlTypes.Add(propDef);
                usedXmlForSort?.Add(propDef);
                strName = "x." + EnsureSafeName(propDef.Id);
            }
        }

        if (string.IsNullOrEmpty(strName))
        {
            logger.LogWarning("Unknown field: {SortName} in type {TypeId} used for sorting.", sortName, typeDef.Id);
            throw new CmisException(CmisErrorType.invalidArgument, $"Unknown field: {sortName} in type {typeDef.Id} used for sorting.");
        }

        return strName ?? (isFolder ? "l.Id" : "l.DOCID");
    }

    /// <summary>
    /// Maps CMIS properties to document or description columns and everything else to an XML
    /// condition. When all versions are searched, the union re-exposes the columns under L, so the
    /// alias switches from d. to l.. cmis:objectId always targets l.DOCID after converting object
    /// ids into Docids.
    /// </summary>
    private string GetSearchConditionDocument(
            SearchParam p,
            TypeDefinition type,
            NorneniaDBCommand cmd,
            List<PropertyDefinition>? usedXmlTypes,
            Dictionary<string, string>? xmlNamespaces,
            bool searchAllVersions)
    {
        var alias = searchAllVersions ? "l." : "d.";

        string colName;
        var dbType = DbType.String;
        switch (p.Name)
        {
            case "DOCCHECKOUTSTATUS":
                colName = alias + "DOCCHECKOUTSTATUS";
                dbType = DbType.Int32;
                break;

            case "cmis:objectId":
                colName = "l.DOCID";
                dbType = DbType.String;
                ConvertParamForEid(p);
                break;

            case "cmis:name":
                colName = alias + "WEBDAVNAME";
                dbType = DbType.String;
                break;

            case "cmis:description":
                colName = alias + "DOCNAME";
                dbType = DbType.String;
                break;

            case "cmis:createdBy":
                colName = alias + "DOCCREATORNAME";
                dbType = DbType.String;
                break;

            case "cmis:creationDate":
                colName = alias + "DOCCREATIONDATE";
                dbType = DbType.DateTime;
                break;

            case "cmis:lastModifiedBy":
                colName = alias + "DOCLASTMODIFIEDNAME";
                dbType = DbType.String;
                break;

            case "cmis:lastModificationDate":
                colName = alias + "DOCLASTMODIFIEDDATE";
                dbType = DbType.DateTime;
                break;

            default:
                // Search in xml document
                colName = "";
                break;
        }

        if (string.IsNullOrEmpty(colName))
            return GetXmlSearchCondition(p, type, cmd, usedXmlTypes, xmlNamespaces);
        // fixDate is true here, so DateTime values for document columns are converted to local
        // time before binding.
        return GetSearchCondition(p, cmd, colName, dbType, true);
    }

    /// <summary>
    /// Builds a condition on a relational column. BETWEEN and IN get numbered parameters, IS NULL
    /// needs no parameter, and IN_FOLDER compares l.ParentId. The other operators use
    /// GetQueryParam. Parameter names derive from the property name, for example
    /// "&lt;name&gt;F"/"&lt;name&gt;T" and "&lt;name&gt;_0".
    /// </summary>
    private string GetSearchCondition(SearchParam p, NorneniaDBCommand cmd, string fullName, DbType dbType, bool fixDate = false)
    {
        var par = EnsureSafeName(p.Name ?? fullName);

        if (p.SearchOp == SearchOperator.Between)
        {
            var valueList = p.ValueAsList;
            if (valueList == null || valueList.Count != 2)
                throw new CmisException(CmisErrorType.invalidArgument, $"A between search requires two values! (Condition: {p}");

            // ToLocalTime leaves Local values unchanged and treats Utc and Unspecified values as
            // UTC. The converted values are written back into the parameter's own list.
            if (fixDate)
            {
                var tmp = valueList[0];
                if (tmp is DateTime dtmp)
                    valueList[0] = dtmp.ToLocalTime();
                tmp = valueList[1];
                if (tmp is DateTime dtmp1)
                    valueList[1] = dtmp1.ToLocalTime();
            }

            var p1 = cmd.AddParameterInCtr(par + "F", dbType, valueList[0]);
            var p2 = cmd.AddParameterInCtr(par + "T", dbType, valueList[1]);
            return $"{fullName} BETWEEN {p1} AND {p2}";
        }

        if (p.SearchOp == SearchOperator.In)
        {
            var valueList = p.ValueAsList;
            StringBuilder strW = new();
            strW.Append(CultureInfo.InvariantCulture, $"{fullName} IN (");
            for (var i = 0; i < valueList.Count; i++)
            {
                if (i > 0) strW.Append(", ");

                if (fixDate)
                {
                    var tmp = valueList[i];
                    if (tmp is DateTime dtmp)
                        valueList[i] = dtmp.ToLocalTime();
                }
                strW.Append(cmd.AddParameterInCtr($"{par}_{i}", dbType, valueList[i]));
            }
            strW.Append(")");
            return strW.ToString();
        }

        if (p.SearchOp == SearchOperator.IsNull)
        {
            return fullName + " IS NULL";
        }

        // IN_FOLDER ignores fullName and always compares the row's l.ParentId with the value.
        if (p.SearchOp == SearchOperator.IN_FOLDER)
        {
            // from CMIS3
            return "l.ParentId = " + cmd.AddParameterInCtr(TabFolder.ParentId, p.Value);
        }

        var cmp = GetQueryParam(p);
        var pval = p.Value;
        if (fixDate)
        {
            if (pval is DateTime dtmp)
            {
                pval = dtmp.ToLocalTime();
            }
        }

        // The comparison operator comes from GetQueryParam. Example: an Equal on l.Name gives
        // "l.Name = @cmis_name" when ':' is not an allowed name character.
        var par1 = cmd.AddParameterInCtr(par, dbType, pval);
        return $"{fullName} {cmp} {par1}";
    }

    /// <summary>
    /// Reads the union marker column at the next position and advances colPos past it. 'C' (current
    /// document) and 'F' (folder) count as current, while 'V' (stored version) does not. Any other
    /// value is logged with the query text and raised as an internal error.
    /// </summary>
    private bool ReadVerInfo(IDataReader reader, ref int colPos, IQueryParser queryParser)
    {
        string verinfo = reader.GetString(++colPos);
        if ("C".Equals(verinfo, StringComparison.Ordinal))
        {
            return true;
        }
        else if ("V".Equals(verinfo, StringComparison.Ordinal))
        {
            return false;
        }
        else if ("F".Equals(verinfo, StringComparison.Ordinal))
        {
            return true;
        }
        else
        {
            logger.LogError("INTERNAL ERROR: Invalid version info '{verInfo}' found in query result for query: {statement}.!", verinfo, queryParser.SqlQuery);
            throw new CmisException($"INTERNAL ERROR: Invalid version info '{verinfo}' found in query result.");
        }
    }
}
