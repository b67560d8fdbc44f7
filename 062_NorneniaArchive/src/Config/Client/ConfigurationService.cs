/*
 * Wraps a loaded Nornenia configuration file and exposes its archives, units and base settings,
 * also to callers in other application domains, since it is a MarshalByRefObject whose lease never
 * expires. Each constructor calls Load, which builds a new loader. Every later read or write goes
 * through the private Section property, which creates an empty section when the file held none.
 * Changes to archives, units and settings stay in the in-memory section until Save writes them
 * through the loader. Unit-level schema work is handed to a new UnitConfigurator built for each
 * call over the section, the archive ID and an optional connection and transaction.
 */
using System;

namespace Nornenia.Archive.Config.Client
{
    /// <summary>
    /// Remote callers hold a proxy to this object, so every call they make runs against the
    /// configuration this instance loaded.
    /// </summary>
    public class ConfigurationService : MarshalByRefObject
    {
        /// <summary>
        /// Each Load call replaces this loader, and Section always reads from whichever loader is
        /// current.
        /// </summary>
        NorneniaConfigLoader configLoader;
        /// <summary>
        /// Only the two-argument constructor assigns this, so the other constructors leave it at
        /// the enum's default value.
        /// </summary>
        Nornenia.DB.DbMode databaseMode;

        public ConfigurationService(string configFile)
        {
            Load(configFile);
        }

        /// <summary>
        /// Records the mode before loading; nothing else in this class reads DatabaseMode.
        /// </summary>
        public ConfigurationService(string configFile, Nornenia.DB.DbMode databaseMode)
        {
            DatabaseMode = databaseMode;
            Load(configFile);
        }

        /// <summary>
        /// Passes null as the file path to the loader's Load.
        /// </summary>
        public ConfigurationService()
        {
            Load(null);
        }

        public Nornenia.DB.DbMode DatabaseMode
        {
            get { return databaseMode; }
            private set { databaseMode = value; }
        }

        /// <summary>
        /// Returning null gives the remoting object an infinite lease, so idle client proxies keep
        /// it alive instead of letting it expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public string ConfigFilePath
        {
            get { return configLoader.FilePath; }
        }

        public string ConfigSectionHash
        {
            // Reads NorneniaSection directly rather than through Section, so it returns null when
            // no section was loaded instead of creating an empty one.
            get
            {
                NorneniaConfigSection section = configLoader.NorneniaSection;
                if (section == null)
                    return null;
                return section.GetConfigHash();
            }
        }

        /// <summary>
        /// Converts each archive section into an Archive in collection order; an empty archive list
        /// yields an empty array.
        /// </summary>
        public Archive[] GetArchives()
        {
            System.Collections.Generic.List<Archive> result = new System.Collections.Generic.List<Archive>();
            foreach (NorneniaConfigSection.Archive archiveSection in Section.archives)
            {
                result.Add(Archive.cb27b60e500c9626b12ac91702c4b4d84(archiveSection));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Throwing counterpart of FindArchiveById: an unknown ID gives ArgumentException instead
        /// of null.
        /// </summary>
        public Archive GetArchiveById(short archiveId)
        {
            Archive archive = FindArchiveById(archiveId);
            if (archive == null)
                throw new System.ArgumentException("Archive with ID " + archiveId.ToString());
            return archive;
        }

        public Archive FindArchiveById(short archiveId)
        {
            // Lookup is left to the collection's FindById; a miss is reported as null rather than
            // as an exception.
            NorneniaConfigSection.Archive archiveSection = Section.archives.FindById(archiveId);
            if (archiveSection == null)
                return null;
            return Archive.cb27b60e500c9626b12ac91702c4b4d84(archiveSection);
        }

        /// <summary>
        /// Matching follows the collection's FindByName, which differs from GetArchiveByName's
        /// exact == comparison over converted archives.
        /// </summary>
        public Archive FindArchiveByName(string archiveName)
        {
            NorneniaConfigSection.Archive archiveSection = Section.archives.FindByName(archiveName);
            if (archiveSection == null)
                return null;
            return Archive.cb27b60e500c9626b12ac91702c4b4d84(archiveSection);
        }

        /// <summary>
        /// An unknown archive ID throws ArgumentException from GetArchiveSection; an archive with
        /// no units yields an empty array.
        /// </summary>
        public Archive.Unit[] GetUnits(short archiveId)
        {
            System.Collections.Generic.List<Archive.Unit> units = new System.Collections.Generic.List<Archive.Unit>();
            foreach (NorneniaConfigSection.Archive.Unit unitSection in GetArchiveSection(archiveId).units)
            {
                units.Add(Archive.Unit.cb27b60e500c9626b12ac91702c4b4d84(unitSection));
            }
            return units.ToArray();
        }

        /// <summary>
        /// Linear scan in collection order, so with duplicate IDs the first matching archive wins;
        /// no match throws instead of returning null.
        /// </summary>
        NorneniaConfigSection.Archive GetArchiveSection(short archiveId)
        {
            foreach (NorneniaConfigSection.Archive archiveSection in Section.archives)
            {
                if (archiveSection.id == archiveId)
                {
                    return archiveSection;
                }
            }
            throw new ArgumentException(@"Archive with ID " + archiveId.ToString());
        }

        public string GetHsmServerName()
        {
            return Section.HsmServerName;
        }

        public bool GetHsmAsciiNames()
        {
            return Section.HsmAsciiNames;
        }

        /// <summary>
        /// When the loader holds no section, CreateSection is called and NorneniaSection is read
        /// again, so setters and readers below work on a section even for a file that had none.
        /// </summary>
        NorneniaConfigSection Section
        {
            get
            {
                if (configLoader.NorneniaSection == null)
                    configLoader.CreateSection();
                return configLoader.NorneniaSection;
            }
        }

        /// <summary>
        /// Resolves the archive first, so an unknown ID throws ArgumentException before any
        /// connection is built; the new connection is handed to the caller to dispose.
        /// </summary>
        public Nornenia.DB.DBAccess.NorneniaDBConnection ConnectToArchiveDB(short archiveId)
        {
            Archive archive = GetArchiveById(archiveId);
            return new Nornenia.DB.DBAccess.NorneniaDBConnection(archive.ConnectionString, archive.DBType);
        }

        public Nornenia.DB.DBAccess.NorneniaDBConnection ConnectToDB(string connectionString, Nornenia.DB.DatabaseType dbType)
        {
            return new Nornenia.DB.DBAccess.NorneniaDBConnection(connectionString, dbType);
        }

        public Nornenia.DB.DBAccess.DBConnectionLogger ConnectToDBLogger(Nornenia.DB.SetupType setupType, string connectionString, Nornenia.DB.DatabaseType dbType)
        {
            // The schema always comes from the default archive, whatever connection string is
            // passed, so an unconfigured default archive ID throws ArgumentException here.
            return Nornenia.DB.DBAccess.ConnectDBLogger(setupType, connectionString, dbType, GetDefaultArchive().DBSchema);
        }

        /// <summary>
        /// Reads the first column of every ALL_TABLESPACES row; the using blocks dispose the reader
        /// and connection before sorting.
        /// </summary>
        public string[] GetOracleTableSpaces(string connectionString, Nornenia.DB.DatabaseType dbType)
        {
            System.Collections.Generic.List<string> tableSpaces = new System.Collections.Generic.List<string>();
            using (Nornenia.DB.DBAccess.NorneniaDBConnection connection = new Nornenia.DB.DBAccess.NorneniaDBConnection(connectionString, dbType))
            using (System.Data.IDataReader reader = connection.ExecuteSelect((System.Data.IDbTransaction)null, "select * from ALL_TABLESPACES"))
                while (reader.Read())
                    tableSpaces.Add(reader.GetString(0));
            // List.Sort on strings uses the default culture-sensitive comparer.
            tableSpaces.Sort();
            return tableSpaces.ToArray();
        }

        /// <summary>
        /// Reads the UNITS table of the given database without touching the configuration; any
        /// failure is wrapped in one Exception with the original as inner exception.
        /// </summary>
        public System.Collections.Generic.List<Archive.Unit> FetchArchiveUnitsFromDB(string connectionString, Nornenia.DB.DatabaseType dbType, string dbSchema)
        {
            try
            {
                using (Nornenia.DB.DBAccess.NorneniaDBConnection connection = new Nornenia.DB.DBAccess.NorneniaDBConnection(connectionString, dbType))
                using (Nornenia.DB.DBAccess.NorneniaDBCommand command = connection.CreateCommand((System.Data.IDbTransaction)null))
                {
                    // The schema is prefixed verbatim, so it must carry its own separator: "ARCH."
                    // gives ARCH.UNITS, and an empty schema gives plain UNITS. NVL replaces a null
                    // NAME with the placeholder text.
                    command.CommandText = string.Format("SELECT ID, NVL(NAME,'(nicht konfiguriert)') NAME from {0}UNITS", dbSchema);
                    System.Collections.Generic.List<Archive.Unit> units = new System.Collections.Generic.List<Archive.Unit>();
                    using (System.Data.IDataReader reader = command.ExecuteReaderIgnoreNoObject())
                    {
                        while (reader.Read())
                        {
                            Archive.Unit unit = new Archive.Unit();
                            unit.Id = (short)Nornenia.DB.DBAccess.ReadNumeric(reader, 0, 0);
                            unit.Name = reader.GetString(1);
                            units.Add(unit);
                        }
                    }
                    return units;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not retrieve Archive Units from database!", ex);
            }
        }

        /// <summary>
        /// A new loader replaces the old one, so any unsaved in-memory changes from the previous
        /// load are dropped.
        /// </summary>
        public void Load(string configFile)
        {
            configLoader = new NorneniaConfigLoader();
            configLoader.Load(configFile);
        }

        [System.ObsoleteAttribute("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!", false)]
        public bool DeleteUnit(short archiveId, short unitId, string controlGUID, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection, System.Data.IDbTransaction transaction)
        {
            return DeleteUnitCore(archiveId, unitId, controlGUID, dbConnection, transaction);
        }

        /// <summary>
        /// A null context and a context without a connection both raise ArgumentNullException
        /// naming dbContextLogger; the transaction may still be null.
        /// </summary>
        public bool DeleteUnit(short archiveId, short unitId, string controlGUID, Nornenia.DB.DBAccess.DBContextLogger dbContextLogger)
        {
            Nornenia.DB.DBAccess.DBConnectionLogger connection;
            if (dbContextLogger == null)
                connection = null;
            else
                connection = dbContextLogger.Connection;
            if (connection == null)
                throw new System.ArgumentNullException("dbContextLogger");
            return DeleteUnitCore(archiveId, unitId, controlGUID, connection, dbContextLogger.Transaction);
        }

        /// <summary>
        /// The configurator is built with unit ID 0 and the target unit goes to Delete; Delete's
        /// result is returned unchanged.
        /// </summary>
        bool DeleteUnitCore(short archiveId, short unitId, string controlGUID, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection, System.Data.IDbTransaction transaction)
        {
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, dbConnection, transaction, (short)0);
            return configurator.Delete(unitId, controlGUID, dbConnection, transaction);
        }

        [System.ObsoleteAttribute("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!", false)]
        public void EnsureUnitTables(short archiveId, ICreateTable createTableCallback = null, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection = null, System.Data.IDbTransaction transaction = null)
        {
            // Connection and transaction default to null and are passed through unchanged.
            EnsureUnitTablesCore(archiveId, dbConnection, transaction, createTableCallback);
        }

        /// <summary>
        /// Same context check as DeleteUnit: the context must exist and have a connection.
        /// </summary>
        public void EnsureUnitTables(short archiveId, Nornenia.DB.DBAccess.DBContextLogger dbContextLogger, ICreateTable createTableCallback = null)
        {
            Nornenia.DB.DBAccess.DBConnectionLogger connection;
            if (dbContextLogger == null)
                connection = null;
            else
                connection = dbContextLogger.Connection;
            if (connection == null)
                throw new System.ArgumentNullException("dbContextLogger");
            EnsureUnitTablesCore(archiveId, connection, dbContextLogger.Transaction, createTableCallback);
        }

        /// <summary>
        /// The section is handed both to the configurator's constructor and to its EnsureUnitTables
        /// call.
        /// </summary>
        void EnsureUnitTablesCore(short archiveId, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection, System.Data.IDbTransaction transaction, ICreateTable createTableCallback = null)
        {
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, dbConnection, transaction, (short)0);
            configurator.EnsureUnitTables(Section, createTableCallback, dbConnection, transaction);
        }

        [System.ObsoleteAttribute("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!", false)]
        public void EnsureUnitUserIdForeignKeys(short archiveId, short unitId, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection = null, System.Data.IDbTransaction transaction = null)
        {
            EnsureUnitUserIdForeignKeysCore(archiveId, unitId, dbConnection, transaction);
        }

        public void EnsureUnitUserIdForeignKeys(short archiveId, short unitId, Nornenia.DB.DBAccess.DBContextLogger dbContextLogger)
        {
            // The null-conditional read folds a missing context and a missing connection into one
            // ArgumentNullException.
            Nornenia.DB.DBAccess.DBConnectionLogger connection = dbContextLogger?.Connection;
            if (connection == null)
            {
                throw new System.ArgumentNullException("dbContextLogger");
            }
            EnsureUnitUserIdForeignKeysCore(archiveId, unitId, connection, dbContextLogger.Transaction);
        }

        void EnsureUnitUserIdForeignKeysCore(short archiveId, short unitId, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection, System.Data.IDbTransaction transaction)
        {
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, dbConnection, transaction, (short)0);
            configurator.EnsureUnitUserIdForeignKeys(unitId, dbConnection, transaction);
        }

        public void CreateUnit(short archiveId, Archive.Unit newUnit, UnitCreationOptions options, ICreateTable createTableCallback)
        {
            // Runs without a caller-supplied connection: both connection and transaction are null.
            CreateUnit_Internal(archiveId, newUnit, options, createTableCallback, (Nornenia.DB.DBAccess.NorneniaDBConnection)null, (System.Data.IDbTransaction)null);
        }

        [System.ObsoleteAttribute("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!", false)]
        public void CreateUnit(short archiveId, Archive.Unit newUnit, UnitCreationOptions options, ICreateTable createTableCallback, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection, System.Data.IDbTransaction transaction)
        {
            CreateUnit_Internal(archiveId, newUnit, options, createTableCallback, dbConnection, transaction);
        }

        public void CreateUnit(short archiveId, Archive.Unit newUnit, UnitCreationOptions options, ICreateTable createTableCallback, Nornenia.DB.DBAccess.DBContextLogger dbContextLogger)
        {
            Nornenia.DB.DBAccess.DBConnectionLogger connection;
            if (dbContextLogger == null)
                connection = null;
            else
                connection = dbContextLogger.Connection;
            if (connection == null)
                throw new System.ArgumentNullException("dbContextLogger");
            CreateUnit_Internal(archiveId, newUnit, options, createTableCallback, connection, dbContextLogger.Transaction);
        }

        /// <summary>
        /// The unit row and tables are created first, because the IUnitConfig to fill in only
        /// exists after Create returns. HSM schemes, retention times, storage type and status are
        /// then copied from newUnit and stored by Save on the unit config.
        /// </summary>
        public void CreateUnit_Internal(short archiveId, Archive.Unit newUnit, UnitCreationOptions options, ICreateTable createTableCallback, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection, System.Data.IDbTransaction transaction)
        {
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, dbConnection, transaction, (short)0);
            IUnitConfig unitConfig = configurator.Create(newUnit.Id, newUnit.Name, options, createTableCallback, dbConnection, transaction);
            unitConfig.HsmSchemeContent = newUnit.HsmSchemeContent;
            unitConfig.HsmSchemeExtension = newUnit.HsmSchemeExtension;
            unitConfig.HsmSchemeTemporary = newUnit.HsmSchemeTemporary;
            // The unit's RetentionTimes property maps onto the config's RetentionTime.
            unitConfig.RetentionTime = newUnit.RetentionTimes;
            unitConfig.FileStorageType = newUnit.FileStorageType;
            unitConfig.Status = newUnit.Status;
            unitConfig.Save();
        }

        [System.ObsoleteAttribute("Switch to the overload with the DBConnectionLogger. This overload will be removed in the 2021.1 release!", false)]
        public void CreateUnit(short archiveId, Archive.Unit newUnit, UnitCreationSettings settings, ICreateTable createTableCallback, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection, System.Data.IDbTransaction transaction)
        {
            CreateUnit_Internal(archiveId, newUnit, settings, createTableCallback, dbConnection, transaction);
        }

        public void CreateUnit(short archiveId, Archive.Unit newUnit, UnitCreationSettings settings, ICreateTable createTableCallback, Nornenia.DB.DBAccess.DBContextLogger dbContextLogger)
        {
            Nornenia.DB.DBAccess.DBConnectionLogger connection;
            if (dbContextLogger == null)
                connection = null;
            else
                connection = dbContextLogger.Connection;
            if (connection == null)
                throw new System.ArgumentNullException("dbContextLogger");
            CreateUnit_Internal(archiveId, newUnit, settings, createTableCallback, connection, dbContextLogger.Transaction);
        }

        /// <summary>
        /// Same flow as the UnitCreationOptions overload; only the settings type passed to Create
        /// differs.
        /// </summary>
        public void CreateUnit_Internal(short archiveId, Archive.Unit newUnit, UnitCreationSettings settings, ICreateTable createTableCallback, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection, System.Data.IDbTransaction transaction)
        {
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, dbConnection, transaction, (short)0);
            IUnitConfig unitConfig = configurator.Create(newUnit.Id, newUnit.Name, settings, createTableCallback, dbConnection, transaction);
            unitConfig.HsmSchemeContent = newUnit.HsmSchemeContent;
            unitConfig.HsmSchemeExtension = newUnit.HsmSchemeExtension;
            unitConfig.HsmSchemeTemporary = newUnit.HsmSchemeTemporary;
            unitConfig.RetentionTime = newUnit.RetentionTimes;
            unitConfig.FileStorageType = newUnit.FileStorageType;
            unitConfig.Status = newUnit.Status;
            unitConfig.Save();
        }

        /// <summary>
        /// Builds the column list for each flag set in options, with each column tagged with its
        /// table and the flag that adds it. Columns can repeat across flags, for example
        /// G_DOCUMENT_TYPE under SAP and SAP_ERPatNORNENIA, or TENANT_ID under normal and
        /// AttachmentSplit, so callers must expect duplicates. With no flags set the result is
        /// empty.
        /// </summary>
        public static FeatureColumn[] GetFeatureColumnList(UnitCreationOptions options)
        {
            System.Collections.Generic.List<FeatureColumn> result = new System.Collections.Generic.List<FeatureColumn>();
            // Each flag is tested separately with HasFlag, so combined options add up; no
            // deduplication happens at any step.
            if (options.HasFlag(UnitCreationOptions.normal))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "ID", "G_HASH1", "G_INDEXDATE", "G_SAVEDATE", "G_DOCUMENT_DATE", "G_U_ID", "G_U_GROUP", "G_UPLOAD_FILENAME", "G_URGENT_DAYS", "G_FILESTATUS", "G_REFERENCE", "AUDIT_G_U_ID", "STORAGE_TYPE", "TENANT_ID" },
                    TableType.Description, UnitCreationOptions.normal));
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "ID", "G_DELETE_FLAG", "NAME", "LOCALSTORAGE_TYPE", "SCHEME_ID", "TEMPORARY_URL", "AUDIT_G_U_ID", "G_DATA1", "G_DATA2", "G_KEYWORD", "G_ATTACHMENTS", "G_NCOMMENT", "G_RECEIVED", "URN", "DOCUMENT_STATUS_FLAG", "ARCHIVE_UNIT_NAME" },
                    TableType.Content, UnitCreationOptions.normal));
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "ID",
                    "G_\x44\x45\x4C\x45\x54\x45\x5F\x46\x4C\x41\x47", "PAGENUM", "NAME", "TEMPORARY_URL",
                    "AUDIT_G_U_ID", "G_U_ID", "G_U_GROUP", "G_UPLOAD_FILENAME", "SENDER", "G_KEYWORD", "G_DATA1", "G_DATA2",
                    "TRUSTEE", "G_ATTACHMENTS", "G_NCOMMENT", "G_RECEIVED", "OBJECT_GUID", "STORAGE_TYPE", "TENANT_ID",
                    "G_REFERENCE" },
                    TableType.Extension, UnitCreationOptions.normal));
            }
            if (options.HasFlag(UnitCreationOptions.Thumbnails))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "TN_DOCUMENT" },
                    TableType.Content, UnitCreationOptions.Thumbnails));
            }
            if (options.HasFlag(UnitCreationOptions.EForms))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "EFORMAT_FLAG", "EFORMAT_DATA" },
                    TableType.Content, UnitCreationOptions.EForms));
            }
            // Example: SAP | DocHash yields 7 Description and 5 Content entries from SAP plus 2
            // Description entries from DocHash, 14 in all.
            if (options.HasFlag(UnitCreationOptions.SAP))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "G_MANDT", "LOGICAL_SYSTEM", "G_OBJECT_TYPE", "G_OBJECT_KEY", "G_DOCUMENT_TYPE", "FILE_SIZE", "SAP_INFORMATION" },
                    TableType.Description, UnitCreationOptions.SAP));
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "ID", "G_MANDT", "G_OBJECT_TYPE", "G_DOCUMENT_TYPE", "G_OBJECT_KEY" },
                    TableType.Content, UnitCreationOptions.SAP));
            }
            if (options.HasFlag(UnitCreationOptions.SAP_ERPatNORNENIA))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "G_DOCUMENT_TYPE", "G_OBJECT_TYPE", "DESTINATION", "OBJECT_KEY", "ARCHIVE_ID", "UNIT_ID" },
                    TableType.Description, UnitCreationOptions.SAP_ERPatNORNENIA));
            }
            // Adds the same six Description columns as SAP_ERPatNORNENIA but tagged with this
            // flag, so setting both flags lists each of them twice.
            if (options.HasFlag(UnitCreationOptions.SAP_ERPatNORNENIA_Only))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "G_DOCUMENT_TYPE", "G_OBJECT_TYPE", "DESTINATION", "OBJECT_KEY", "ARCHIVE_ID", "UNIT_ID" },
                    TableType.Description, UnitCreationOptions.SAP_ERPatNORNENIA_Only));
            }
            if (options.HasFlag(UnitCreationOptions.NorneniaLocalStorage))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "NORNENIA_FILENAME", "NORNENIA_CHANGED" },
                    TableType.Content, UnitCreationOptions.NorneniaLocalStorage));
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "NORNENIA_FILENAME", "NORNENIA_CHANGED" },
                    TableType.Extension, UnitCreationOptions.NorneniaLocalStorage));
            }
            if (options.HasFlag(UnitCreationOptions.NORNENIA4_Basic))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "LZA_SHELF" },
                    TableType.Description, UnitCreationOptions.NORNENIA4_Basic));
            }
            if (options.HasFlag(UnitCreationOptions.cyroRelFlatAU))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "G_SHORTTEXT" },
                    TableType.Description, UnitCreationOptions.cyroRelFlatAU));
            }
            if (options.HasFlag(UnitCreationOptions.DocHash))
            {
                result.AddRange(FeatureColumn.CreateFeatureColumns(new string[] { "HASH", "HASHED" },
                    TableType.Description, UnitCreationOptions.DocHash));
            }
            // STORAGE_HANDLE goes into both the Content and Extension tables, each built directly
            // rather than through CreateFeatureColumns.
            if (options.HasFlag(UnitCreationOptions.HybridStore))
            {
                result.Add(new FeatureColumn("STORAGE_HANDLE", TableType.Content, UnitCreationOptions.HybridStore));
                result.Add(new FeatureColumn("STORAGE_HANDLE", TableType.Extension, UnitCreationOptions.HybridStore));
            }
            if (options.HasFlag(UnitCreationOptions.AttachmentSplit))
            {
                result.Add(new FeatureColumn("TENANT_ID", TableType.Content, UnitCreationOptions.AttachmentSplit));
            }
            return result.ToArray();
        }

        /// <summary>
        /// No connection or transaction is given; the features come from the unit opened with
        /// Edit(unitId).
        /// </summary>
        public UnitCreationOptions GetArchiveUnitFeatures(short archiveId, short unitId)
        {
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, null, null, unitId);
            return configurator.Edit(unitId).Features;
        }

        public void AddArchiveUnitFeatures(short archiveId, short unitId, UnitCreationOptions features)
        {
            // Uses an external context built from a null connection and transaction, then takes
            // the checked overload.
            AddArchiveUnitFeatures(archiveId, unitId, features, Nornenia.DB.DBAccess.DBContextLogger.CreateExternalDBContext(null, null));
        }

        public void AddArchiveUnitFeatures(short archiveId, short unitId, UnitCreationOptions features, Nornenia.DB.DBAccess.DBContextLogger dbContextLogger)
        {
            if (dbContextLogger == null)
                throw new System.ArgumentNullException("dbContextLogger");
            // The connection is cast to NorneniaDBConnection, so a context whose connection is of
            // another type fails with InvalidCastException here.
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, (Nornenia.DB.DBAccess.NorneniaDBConnection)dbContextLogger.Connection, dbContextLogger.Transaction, unitId);
            // Edit receives the same connection and transaction as the configurator, and
            // AddFeature receives the whole context.
            configurator.Edit(unitId, (Nornenia.DB.DBAccess.NorneniaDBConnection)dbContextLogger.Connection, dbContextLogger.Transaction).AddFeature(features, dbContextLogger);
        }

        /// <summary>
        /// Runs without a database connection; includeSystem is forwarded to ListColumns.
        /// </summary>
        public Column[] ListColumns(short archiveId, short unitId, TableType tabType, bool includeSystem)
        {
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, null, null, unitId);
            return configurator.Edit(unitId).ListColumns(tabType, includeSystem);
        }

        public ColumnType[] GetValidColumTypes(short archiveId)
        {
            // No unit is involved here, and the configurator is given -1 as unit ID.
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, null, null, (short)(-1));
            return configurator.GetValidColumTypes();
        }

        /// <summary>
        /// The optional connection and transaction are forwarded both to the configurator and to
        /// Edit.
        /// </summary>
        public string GetTableName(short archiveId, short unitId, TableType tableType, Nornenia.DB.DBAccess.NorneniaDBConnection dbConnection = null, System.Data.IDbTransaction transaction = null)
        {
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, dbConnection, transaction, unitId);
            return configurator.Edit(unitId, dbConnection, transaction).GetTableName(tableType);
        }

        public void AddColumn(short archiveId, short unitId, TableType tableType, ColumnType columnType, string name, int len1, int len2, bool nullable)
        {
            // Same pattern as AddArchiveUnitFeatures: an external context over a null connection
            // and transaction.
            AddColumn(archiveId, unitId, tableType, columnType, name, len1, len2, nullable, Nornenia.DB.DBAccess.DBContextLogger.CreateExternalDBContext(null, null));
        }

        public void AddColumn(short archiveId, short unitId, TableType tableType, ColumnType columnType, string name, int len1, int len2, bool nullable, Nornenia.DB.DBAccess.DBContextLogger dbContextLogger)
        {
            if (dbContextLogger == null)
                throw new System.ArgumentNullException("dbContextLogger");
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, (Nornenia.DB.DBAccess.NorneniaDBConnection)dbContextLogger.Connection, dbContextLogger.Transaction, unitId);
            configurator.Edit(unitId, (Nornenia.DB.DBAccess.NorneniaDBConnection)dbContextLogger.Connection, dbContextLogger.Transaction).AddColumn(tableType, columnType, name, len1, len2, nullable, dbContextLogger);
        }

        /// <summary>
        /// Unlike AddColumn, takes no connection or context and returns the string array produced
        /// by AddColumnSql.
        /// </summary>
        public string[] AddColumnSql(short archiveId, short unitId, TableType tableType, ColumnType columnType, string name, int len1, int len2, bool nullable)
        {
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, null, null, unitId);
            return configurator.Edit(unitId).AddColumnSql(tableType, columnType, name, len1, len2, nullable);
        }

        public void DelColumn(short archiveId, short unitId, TableType tableType, string columnName)
        {
            // Uses an external context over a null connection and transaction, then the checked
            // overload.
            DelColumn(archiveId, unitId, tableType, columnName, Nornenia.DB.DBAccess.DBContextLogger.CreateExternalDBContext(null, null));
        }

        public void DelColumn(short archiveId, short unitId, TableType tableType, string columnName, Nornenia.DB.DBAccess.DBContextLogger dbContextLogger)
        {
            if (dbContextLogger == null)
                throw new System.ArgumentNullException("dbContextLogger");
            UnitConfigurator configurator = new UnitConfigurator(Section, archiveId, (Nornenia.DB.DBAccess.NorneniaDBConnection)dbContextLogger.Connection, dbContextLogger.Transaction, unitId);
            configurator.Edit(unitId, (Nornenia.DB.DBAccess.NorneniaDBConnection)dbContextLogger.Connection, dbContextLogger.Transaction).DelColumn(tableType, columnName, dbContextLogger);
        }

        public bool GetNornenia3Compatible()
        {
            return Section.Nornenia3Compatible;
        }

        /// <summary>
        /// Converts every archive before comparing, and compares names with case-sensitive ==; no
        /// match throws ArgumentException instead of returning null.
        /// </summary>
        public Archive GetArchiveByName(string archiveName)
        {
            foreach (Archive archive in GetArchives())
            {
                if (archive.Name == archiveName)
                    return archive;
            }
            throw new System.ArgumentException("Archive with name " + archiveName + " does not exist!");
        }

        public void AddArchive(Archive a)
        {
            // Passes a null context, so the configurator below gets a null connection and
            // transaction through the null-conditional reads.
            AddArchive(a, null);
        }

        public void AddArchive(Archive a, Nornenia.DB.DBAccess.DBContextLogger dbContextLogger)
        {
            // The archive is appended to the in-memory section before the recycle bin is ensured;
            // the file itself changes only on Save.
            NorneniaConfigSection.Archive archiveSection = a.cfbc54888fb468e9d1757b5d7c9af13cb();
            Section.archives.Add(archiveSection);
            UnitConfigurator configurator = new UnitConfigurator(Section,
                a.Id, (Nornenia.DB.DBAccess.NorneniaDBConnection)dbContextLogger?.Connection, dbContextLogger?.Transaction, (short)0);
            configurator.EnsureRecycleBin(dbContextLogger);
        }

        public void ChangeArchive(Archive a)
        {
            // An unknown ID falls back to AddArchive with no database context.
            NorneniaConfigSection.Archive archiveSection = Section.archives.FindById(a.Id);
            if (archiveSection == null)
            {
                AddArchive(a);
                return;
            }
            // Fields are overwritten in place on the existing section; the archive ID itself is
            // never changed.
            archiveSection.name = a.Name;
            archiveSection.Status = a.Status;
            archiveSection.TenantId = a.TenantId;
            archiveSection.dbConnectionString = a.DBConnectionString;
            archiveSection.dbPassWord = a.DBPassWord;
            archiveSection.dbScheme = a.DBSchema;
            archiveSection.dbType = a.DBType;
            archiveSection.Auditing = Nornenia.Archive.Audit.AuditElement.ToConfigSectionList(a.ArchiveAuditSettings, true);
            // A null FileFilter clears the import filter instead of keeping the old one.
            archiveSection.FileImportFilter = a.FileFilter == null ? null : a.FileFilter.Create();
            archiveSection.HybridStoreUrl = a.HybridStoreUrl;
            archiveSection.HybridStoreTenant = a.HybridStoreTenant;
            archiveSection.HybridStoreTimeout = a.HybridStoreTimeout;
        }

        public int GetLocationID()
        {
            return Section.LocationID;
        }

        [System.ObsoleteAttribute("This setting changes the old fulltext search (before IntraFind/Lucene), which is not supported any more!")]
        public bool GetEnableFullText()
        {
            return Section.EnableFullText;
        }

        public string GetRootDirectory()
        {
            return Section.rootDirectory;
        }

        [System.ObsoleteAttribute("The setting 'enableFullText' changes the old fulltext search (before IntraFind/Lucene), which is not supported any more!")]
        public void SetBaseSettings(string hsmServerName, int locationID, string rootDirectory, bool enableFullText, bool nornenia3Compatible)
        {
            Section.HsmServerName = hsmServerName;
            Section.LocationID = locationID;
            Section.rootDirectory = rootDirectory;
            // The enableFullText and nornenia3Compatible arguments are not used: both settings are
            // always written as false.
            Section.EnableFullText = false;
            Section.Nornenia3Compatible = false;
        }

        /// <summary>
        /// Unlike the other overload, this one also stores the HSM ASCII-names flag.
        /// </summary>
        public void SetBaseSettings(string hsmServerName, bool hsmAsciiFilenames, int locationID, string rootDirectory, bool nornenia3Compatible)
        {
            Section.HsmServerName = hsmServerName;
            Section.HsmAsciiNames = hsmAsciiFilenames;
            Section.LocationID = locationID;
            Section.rootDirectory = rootDirectory;
            // The nornenia3Compatible argument is not used; both flags are always stored as false.
            Section.EnableFullText = false;
            Section.Nornenia3Compatible = false;
        }

        public bool Auditing
        {
            // This and the properties below pass straight through to the section; setters change
            // memory only until Save.
            get { return Section.auditing; }
            set { Section.auditing = value; }
        }

        public string ShelfDirectory
        {
            get { return Section.shelfDirectory; }
            set { Section.shelfDirectory = value; }
        }

        public string NorneniaLocalStorageDirectory
        {
            get { return Section.localStorageDirectory; }
            set { Section.localStorageDirectory = value; }
        }

        public string JobManagerUrl
        {
            get { return Section.JobManagerUrl; }
            set { Section.JobManagerUrl = value; }
        }

        [System.ObsoleteAttribute("NORNENIA-STORAGE3 is not supported any more!")]
        public void SaveNornenia3(bool includeArchives)
        {
        }

        [System.ObsoleteAttribute("NORNENIA-STORAGE3 is not supported any more!")]
        public void RemoveNornenia3Archive(string oldName)
        {
        }

        [System.ObsoleteAttribute("NORNENIA-STORAGE3 is not supported any more!")]
        public void SaveNornenia3Archive(Archive a)
        {
        }

        [System.ObsoleteAttribute("NORNENIA-STORAGE3 is not supported any more!")]
        public void SaveNornenia3Archive(Archive archive, string oldName)
        {
        }

        /// <summary>
        /// Returns the key's value as a string, or the empty string when the builder has no such
        /// key.
        /// </summary>
        string GetConnectionStringValue(System.Data.Common.DbConnectionStringBuilder builder, string key)
        {
            if (builder.ContainsKey(key))
                return builder[key].ToString();
            return string.Empty;
        }

        public void RemoveArchiveById(short archiveId)
        {
            // Only the configuration entry is removed, and nothing in this method touches the
            // archive's database.
            Section.archives.RemoveById(archiveId);
        }

        /// <summary>
        /// Queries the HSM server named in the configuration and appends the "None" entry after the
        /// list ListSchemes returns, so that list must accept Add.
        /// </summary>
        public System.Collections.Generic.IList<SchemeInfo> GetHSMSchemes()
        {
            Nornenia.ArchiveFileAccess.HsmFileAccess hsmAccess = new Nornenia.ArchiveFileAccess.HsmFileAccess(GetHsmServerName(), false, false);
            System.Collections.Generic.IList<SchemeInfo> schemes = hsmAccess.ListSchemes();
            SchemeInfo noneScheme = CreateNoneScheme();
            schemes.Add(noneScheme);
            return schemes;
        }

        public System.Collections.Generic.IList<SchemeInfo> GetHybridStoreSchemes(string urlOrName, System.Guid clientId)
        {
            // Asks the hybrid store for its schemes, then appends "None" as the last entry.
            Nornenia.Archive.HybridStore.HybridStoreAccess storeAccess = new Nornenia.Archive.HybridStore.HybridStoreAccess(urlOrName, clientId, (short)0);
            System.Collections.Generic.List<SchemeInfo> schemes = storeAccess.ListSchemes();
            SchemeInfo noneScheme = CreateNoneScheme();
            schemes.Add(noneScheme);
            return schemes;
        }

        /// <summary>
        /// Builds the list without contacting any store: "None" first, then one placeholder per
        /// distinct scheme ID referenced by HybridStore units of archives with HybridStoreEnabled,
        /// in first-seen order.
        /// </summary>
        public System.Collections.Generic.IList<SchemeInfo> GetHybridStoreSchemesOffline()
        {
            System.Collections.Generic.List<SchemeInfo> schemes = new System.Collections.Generic.List<SchemeInfo>();
            SchemeInfo noneScheme = CreateNoneScheme();
            schemes.Add(noneScheme);
            foreach (NorneniaConfigSection.Archive archiveSection in Section.archives)
            {
                if (archiveSection.HybridStoreEnabled)
                {
                    foreach (NorneniaConfigSection.Archive.Unit unitSection in archiveSection.units)
                    {
                        if (unitSection.FileStorageType == NorneniaConfigSection.Archive.StorageType.HybridStore)
                        {
                            // Example: units referencing schemes 3, 3 and 5 give None, 3, 5; a
                            // reference to -1 matches None and adds nothing.
                            AddDummyScheme(schemes, unitSection.hsmSchemeForCont);
                            AddDummyScheme(schemes, unitSection.hsmSchemeForExt);
                            AddDummyScheme(schemes, unitSection.hsmSchemeForTemp);
                        }
                    }
                }
            }
            return schemes;
        }

        SchemeInfo CreateNoneScheme()
        {
            // Id -1 marks the "None" entry that every scheme list in this class contains.
            return new SchemeInfo() { Id = -1, Name = "None", StoreName = "", HasError = false };
        }

        void AddDummyScheme(System.Collections.Generic.List<SchemeInfo> schemes, int schemeId)
        {
            // Deduplicates by ID with a linear FindIndex, so each add scans the whole list built
            // so far.
            if (schemes.FindIndex((SchemeInfo scheme) => scheme.Id == schemeId) < 0)
                schemes.Add(SchemeInfo.CreateDummy(schemeId));
        }

        /// <summary>
        /// Same shape as GetHybridStoreSchemesOffline, but without the archive-level enable check
        /// and counting only units whose storage type is HSM.
        /// </summary>
        public System.Collections.Generic.IList<SchemeInfo> GetHSMSchemesOffline()
        {
            System.Collections.Generic.List<SchemeInfo> schemes = new System.Collections.Generic.List<SchemeInfo>();
            SchemeInfo noneScheme = CreateNoneScheme();
            schemes.Add(noneScheme);
            foreach (NorneniaConfigSection.Archive archiveSection in Section.archives)
            {
                foreach (NorneniaConfigSection.Archive.Unit unitSection in archiveSection.units)
                {
                    if (unitSection.FileStorageType == NorneniaConfigSection.Archive.StorageType.HSM)
                    {
                        AddDummyScheme(schemes, unitSection.hsmSchemeForCont);
                        AddDummyScheme(schemes, unitSection.hsmSchemeForExt);
                        AddDummyScheme(schemes, unitSection.hsmSchemeForTemp);
                    }
                }
            }
            return schemes;
        }

        public void Save()
        {
            // Writes the current loader's section; until this runs, every change made through this
            // class lives only in memory.
            configLoader.Save();
        }

        public Archive GetDefaultArchive()
        {
            // Throws ArgumentException when the configured default archive ID has no archive.
            return GetArchiveById(Section.defaultArchive);
        }

        public short DefaultArchiveId
        {
            get { return Section.defaultArchive; }
            // The setter does not check that an archive with this ID exists.
            set { Section.defaultArchive = value; }
        }

        public Archive.Unit GetUnitById(short archiveId, short unitId)
        {
            // An unknown archive throws from GetArchiveSection; an unknown unit in a known archive
            // throws ArgumentException here.
            Archive.Unit unit = FindUnitById(archiveId, unitId);
            if (unit == null)
                throw new System.ArgumentException("Unit with archiveId " + archiveId.ToString() + " and unitId " + unitId.ToString());
            return unit;
        }

        public Archive.Unit FindUnitById(short archiveId, short unitId)
        {
            foreach (NorneniaConfigSection.Archive.Unit unitSection in GetArchiveSection(archiveId).units)
            {
                if (unitSection.id == unitId)
                {
                    return Archive.Unit.cb27b60e500c9626b12ac91702c4b4d84(unitSection);
                }
            }
            return null;
        }

        /// <summary>
        /// Matches names case-insensitively with the current culture, while GetUnitByName uses
        /// exact ==; an unknown archive still throws.
        /// </summary>
        public Archive.Unit FindUnitByName(short archiveId, string unitName)
        {
            foreach (NorneniaConfigSection.Archive.Unit unitSection in GetArchiveSection(archiveId).units)
            {
                if (string.Equals(unitSection.name, unitName, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return Archive.Unit.cb27b60e500c9626b12ac91702c4b4d84(unitSection);
                }
            }
            return null;
        }

        public Archive.Unit GetUnitByName(short archiveId, string name)
        {
            NorneniaConfigSection.Archive archiveSection = GetArchiveSection(archiveId);
            foreach (NorneniaConfigSection.Archive.Unit unitSection in archiveSection.units)
            {
                if (unitSection.name == name)
                {
                    return Archive.Unit.cb27b60e500c9626b12ac91702c4b4d84(unitSection);
                }
            }
            throw new System.ArgumentException("Unit '" + archiveSection.name + "' with ID '" + name);
        }

        /// <summary>
        /// An unknown archive throws before anything changes; removing by ID and then adding
        /// replaces an existing unit with the same ID, or simply adds a new one.
        /// </summary>
        public void SaveUnit(short archiveId, Archive.Unit u)
        {
            NorneniaConfigSection.Archive archiveSection = GetArchiveSection(archiveId);
            archiveSection.units.RemoveById(u.Id);
            archiveSection.units.Add(u.c6b7a5bfd73fe0f50a8f80d129df3b397());
        }

        public void RestartPlugins()
        {
            NorneniaArchiveAccessInt.RestartPlugins();
        }

        /// <summary>
        /// Adds a configuration entry for each database unit whose ID is not yet configured;
        /// existing units keep their configured names. Save then writes the file even when nothing
        /// was added.
        /// </summary>
        public void FetchArchiveUnitsFromDB(Archive archive)
        {
            try
            {
                using (Nornenia.DB.DBAccess.NorneniaDBConnection connection = new Nornenia.DB.DBAccess.NorneniaDBConnection(archive.ConnectionString, archive.DBType))
                using (Nornenia.DB.DBAccess.NorneniaDBCommand command = connection.CreateCommand((System.Data.IDbTransaction)null))
                {
                    command.CommandText = string.Format("SELECT ID, NVL(NAME,'(nicht konfiguriert)') NAME from {0}UNITS", archive.DBSchema);
                    using (System.Data.IDataReader reader = command.ExecuteReaderIgnoreNoObject())
                    {
                        while (reader.Read())
                        {
                            short unitId = (short)Nornenia.DB.DBAccess.ReadNumeric(reader, 0, 0);
                            // Each row triggers a fresh linear scan of the archive's units; an
                            // unconfigured archive throws here and is wrapped like every other
                            // failure.
                            if (this.FindUnitById(archive.Id, unitId) == null)
                            {
                                Archive.Unit unit = new Archive.Unit();
                                unit.Id = unitId;
                                unit.Name = reader.GetString(1);
                                this.SaveUnit(archive.Id, unit);
                            }
                        }
                    }
                }
                this.Save();
            }
            catch (System.Exception ex)
            {
                // Exceptions from reading, updating or Save all surface as this one Exception with
                // the original as inner exception.
                throw new System.Exception("Could not retrieve Archive Units from database!", ex);
            }
        }
    }
}
