using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text.RegularExpressions;
using log4net;
using Nornenia;
using Nornenia.Archive;
using Nornenia.Archive.Audit;
using Nornenia.Archive.ImportFilter;
using Nornenia.Config;
using Nornenia.Utils;
using AuditElementCS = Nornenia.Archive.NorneniaConfigSection.AuditElementCS;
using FileFiltersCS = Nornenia.Archive.NorneniaConfigSection.FileFiltersCS;
using MetaData = Nornenia.Archive.NorneniaConfigSection.MetaData;
using ValidColumnNames = Nornenia.Archive.ValidColumnNames;
using Strings = A.c5fa62ee6cfe6927ab054052ec9b4745c;

namespace A
{
    internal class ArchiveConfiguration
    {

        public bool HsmAsciiNames;
        public bool EnableFullText;
        public int LocationId;
        public short DefaultArchive;
        public bool Auditing;
        private String configHashCode;
        public TriState State;
        public Dictionary<int, ArchiveInfo> Archives = new Dictionary<int, ArchiveInfo>();
        public string HsmServerName = string.Empty;
        public bool Nornenia3Compatible = true;
        public string RootDirectory = string.Empty; // RootDirectory
        public string ShelfDirectory = string.Empty;
        public string LocalStorageDirectory = string.Empty;
        public string ConfigHashCode
        {
            get { return configHashCode; }
            private set { configHashCode = value; }
        }

        /// <summary>
        /// Convenience overload that loads every archive and unit, filtered only by status.
        /// </summary>
        public static ArchiveConfiguration Load(NorneniaConfigSection section, bool includeInactive = false, ILog log = null)
        {
            return Load(section, 0, 0, includeInactive, log);
        }

        /// <summary>
        /// Builds the model from the section; archiveId and unitId of 0 mean no filter, and
        /// inactive archives and units are dropped unless includeInactive is set.
        /// </summary>
        public static ArchiveConfiguration Load(NorneniaConfigSection section, short archiveId = 0, short unitId = 0, bool includeInactive = false, ILog log = null)
        {

            ArchiveConfiguration config = new ArchiveConfiguration();
            config.EnableFullText = section.EnableFullText;
            config.HsmAsciiNames = section.HsmAsciiNames;

            config.HsmServerName = section.HsmServerName;
            config.Nornenia3Compatible = section.Nornenia3Compatible;
            config.Archives = new Dictionary<int, ArchiveInfo>();
            config.LocationId = section.LocationID;
            config.DefaultArchive = section.defaultArchive;
            config.RootDirectory = section.ResolvedRootDirectory;
            config.ShelfDirectory = section.shelfDirectory;
            config.LocalStorageDirectory = section.localStorageDirectory;
            config.Auditing = section.auditing;
            // The hash is computed from the whole section, not only from the archives and units
            // kept by the filters below.
            config.ConfigHashCode = section.GetConfigHash();
            if (log != null)
            {
                log.Info(string.Format(Strings.c693ba16b3bc0f773b644f243e543af47(14172), config.ConfigHashCode));
            }

            foreach (NorneniaConfigSection.Archive archiveElement in section.archives)
            {
                // An archive is skipped only when a specific archive is requested and this is
                // neither that archive nor the default archive; the default archive is always kept
                // so GetDefaultArchive can still resolve it in a filtered load.
                if (archiveId != 0 && archiveId != archiveElement.id && archiveElement.id != section.defaultArchive)
                {
                    continue;
                }
                if (!includeInactive && archiveElement.Status != ComponentStatus.Active)
                {
                    if (log != null)
                    {
                        log.Info(string.Format(Strings.c693ba16b3bc0f773b644f243e543af47(14231), archiveElement.name, archiveElement.Status));
                    }
                    continue;
                }

                ArchiveInfo archive = new ArchiveInfo();

                archive.ConnectionString = archiveElement.MakeConnectionString();
                archive.Scheme = archiveElement.dbScheme;
                archive.DatabaseType = archiveElement.dbType;
                archive.Id = archiveElement.id;
                archive.Name = archiveElement.name;
                archive.Status = archiveElement.Status;
                archive.DatabaseMode = archiveElement.DatabaseMode;
                archive.TenantId = archiveElement.TenantId;

                // Initialize HybridStore access if enabled
                if (archiveElement.HybridStoreEnabled)
                {
                    archive.HybridStore = Nornenia.Archive.HybridStore.HybridStoreAccessFactory.Create(
                        archiveElement.HybridStoreUrl,
                        archiveElement.HybridStoreTenant,
                        archive.Id,
                        archiveElement.HybridStoreTimeout
                    );
                }

                archive.SchemeAlias = archive.Scheme + Strings.c693ba16b3bc0f773b644f243e543af47(14350);

                ConfigurationElementCollection<AuditElementCS> archiveAuditing = archiveElement.Auditing;
                archive.Units = new Dictionary<int, ArchiveInfo.UnitInfo>();
                // Units are loaded only for the requested archive, or for every archive when
                // archiveId is 0; the default archive pulled in by the filter above keeps an empty
                // unit dictionary.
                if (archiveId == 0 || archiveId == archiveElement.id)
                    foreach (NorneniaConfigSection.Archive.Unit unitElement in archiveElement.units)
                    {
                        // A unitId of 0 means all units; any other value keeps only the unit with
                        // that id, in every archive whose units are loaded.
                        if (unitId != 0 && unitId != unitElement.id)
                        {
                            continue;
                        }
                        if (!includeInactive && unitElement.Status != ComponentStatus.Active)
                        {
                            if (log != null)
                            {
                                log.Info(string.Format(Strings.c693ba16b3bc0f773b644f243e543af47(14377), archiveElement.name, unitElement.name, unitElement.Status));
                            }
                            continue;
                        }
                        ArchiveInfo.UnitInfo unit = new ArchiveInfo.UnitInfo();
                        unit.HsmSchemeForCont = unitElement.hsmSchemeForCont;
                        unit.HsmSchemeForExt = unitElement.hsmSchemeForExt;
                        unit.HsmSchemeForTemp = unitElement.hsmSchemeForTemp;
                        unit.FileStorageType = unitElement.FileStorageType;

                        unit.Status = unitElement.Status;
                        unit.Id = unitElement.id;
                        unit.Name = unitElement.name;
                        if (unitElement.RetentionTimes != null)
                        {
                            RetentionDefinition retention = new RetentionDefinition();
                            retention.Column = unitElement.RetentionTimes.Column;
                            retention.Command = unitElement.RetentionTimes.Command;
                            retention.Default = unitElement.RetentionTimes.Default;
                            retention.MustBeFound = unitElement.RetentionTimes.MustBeFound;
                            // A null Parameters value leaves retention.Parameters null rather than
                            // an empty array.
                            retention.Parameters = unitElement.RetentionTimes.Parameters?.Split(Strings.c693ba16b3bc0f773b644f243e543af47(14519).ToCharArray());
                            // Must run after Column, Command, Default, MustBeFound and Parameters
                            // are set, since it prepares them for the archive's database type.
                            retention.PrepareForExecute(archive.DatabaseType);
                            unit.Retention = retention;
                        }
                        unit.Metadata = new List<ArchiveInfo.UnitInfo.MetadataEntry>();
                        if (unitElement.metadata != null)
                            foreach (MetaData metaData in unitElement.metadata)
                            {
                                ArchiveInfo.UnitInfo.MetadataEntry entry = new ArchiveInfo.UnitInfo.MetadataEntry();
                                // Metadata names are lowercased here, so later lookups by name
                                // should use lowercase keys.
                                entry.Name = metaData.Name.ToLower();
                                entry.Expression = metaData.Value.Replace(Strings.c693ba16b3bc0f773b644f243e543af47(14522), Strings.c693ba16b3bc0f773b644f243e543af47(14527));
                                unit.Metadata.Add(entry);
                            }
                        // When auditing is off globally every unit gets all-false audit settings,
                        // whatever the archive or unit elements say.
                        if (config.Auditing) //Auditing enabled?
                        {
                            // Unit-level audit elements are applied on top of the archive-level
                            // ones; with none, the archive-level elements alone decide.
                            if (unitElement.Auditing != null && unitElement.Auditing.Count > 0)
                            {
                                unit.Audit = new ArchiveInfo.AuditSettings(archiveAuditing, unitElement.Auditing);
                            }
                            else
                            {
                                unit.Audit = new ArchiveInfo.AuditSettings(archiveAuditing);
                            }
                        }
                        else
                        {
                            unit.Audit = new ArchiveInfo.AuditSettings();
                        }
                        // The filter is built from both the archive's and the unit's import
                        // filter, so each unit gets its own instance.
                        unit.FileFilter = FileFiltersCS.CreateFilter(archiveElement.FileImportFilter, unitElement.FileImportFilter);
                        // Dictionary.Add throws on a duplicate unit id within one archive, so two
                        // unit elements sharing an id fail the whole load.
                        archive.Units.Add(unit.Id, unit);
                    }
                // Dictionary.Add throws on a duplicate archive id, so two archive elements sharing
                // an id fail the whole load.
                config.Archives.Add(archive.Id, archive);
            }
            return config;
        }

        /// <summary>
        /// With DefaultArchive 0 this returns the first archive the dictionary enumerates, or null
        /// when none were loaded; otherwise a missing default archive throws
        /// NorneniaKeyNotFoundException.
        /// </summary>
        public ArchiveInfo GetDefaultArchive()
        {
            if (DefaultArchive == 0)
            {
                foreach (ArchiveInfo archive in Archives.Values)
                {
                    return archive;
                }
                return null;
            }
            return GetArchive(DefaultArchive);
        }

        /// <summary>
        /// Turns both a missing configured default and an empty archive set into a
        /// ConfigurationErrorsException with the same message.
        /// </summary>
        public ArchiveInfo GetRequiredDefaultArchive()
		{
            ArchiveInfo result;
            try
            {
                result = GetDefaultArchive();
            }
            catch (NorneniaKeyNotFoundException ex)
            {
                throw new ConfigurationErrorsException(Strings.c693ba16b3bc0f773b644f243e543af47(14530), ex);
            }
            if (result == null)
            {
                string message = Strings.c693ba16b3bc0f773b644f243e543af47(14530);
                throw new ConfigurationErrorsException(message);
            }
            return result;           
        }

        /// <summary>
        /// Any failure of the indexer, including a missing key, is rethrown as
        /// NorneniaKeyNotFoundException carrying the requested id.
        /// </summary>
        public ArchiveInfo GetArchive(short archiveId)
        {
            try
            {
                return Archives[archiveId];
            }
            catch (Exception ex)
            {
                throw new NorneniaKeyNotFoundException(ex, Nornenia.LangString.CreateOwnRes(Strings.c693ba16b3bc0f773b644f243e543af47(14603), new object[]
                {
                archiveId
                }));
            }
        }

        /// <summary>
        /// Throws NorneniaKeyNotFoundException when either the archive or the unit is missing; archive
        /// is already assigned when the unit lookup fails.
        /// </summary>
        public void GetUnit(short archiveId, short unitId, out ArchiveInfo archive, out ArchiveInfo.UnitInfo unit)
        {
            archive = this.GetArchive(archiveId);
            if (!archive.Units.TryGetValue(unitId, out unit))
            {
                throw new NorneniaKeyNotFoundException(Nornenia.LangString.CreateOwnRes(Strings.c693ba16b3bc0f773b644f243e543af47(14638), new object[]
                {
                    unitId,
                    archive
                }));
            }
        }

        public ArchiveInfo.UnitInfo GetUnit(short archiveId, short unitId)
        {
            ArchiveInfo archive = GetArchive(archiveId);
            ArchiveInfo.UnitInfo unit;
            if (!archive.Units.TryGetValue(unitId, out unit))
            {
                throw new Nornenia.NorneniaKeyNotFoundException(Nornenia.LangString.CreateOwnRes(Strings.c693ba16b3bc0f773b644f243e543af47(14638), new object[]
                {
                    unitId,
                    archive
                }));
            }
            return unit;
        }

        public void GetUnit(EID documentId, out ArchiveInfo archive, out ArchiveInfo.UnitInfo unit)
        {
            GetUnit(documentId.Archive, documentId.ArchiveUnit, out archive, out unit);
        }

        /// <summary>
        /// Matches names case-insensitively and returns the first hit in dictionary order, or -1
        /// when no archive matches.
        /// </summary>
        public short FindArchiveId(string name)
		{
            foreach (ArchiveInfo archive in this.Archives.Values)
			{
                if (archive.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
				{
                    return archive.Id;
				}
			}
			return -1;
		}

        /// <summary>
        /// Throws KeyNotFoundException when archiveId is not loaded; returns -1 when no unit name
        /// matches.
        /// </summary>
        public short FindUnitId(short archiveId, string name)
		{
            foreach (ArchiveInfo.UnitInfo unit in this.Archives[archiveId].Units.Values)
			{
				if (unit.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
				{
					return unit.Id;
				}
			}
			return -1;
		}

        /// <summary>
        /// unitId is -1 whenever the archive name is not found, so callers can test unitId alone
        /// for a complete match.
        /// </summary>
        public void FindIds(string archiveName, string unitName, out short archiveId, out short unitId)
        {
            archiveId = FindArchiveId(archiveName);
            if (archiveId >= 0)
            {
                unitId = FindUnitId(archiveId, unitName);
            }
            else
            {
                unitId = -1;
            }
        }
        public bool HasShelfDirectory
        {
            get
            {
                // An empty string counts as no shelf directory, as does null.
                return this.ShelfDirectory != null && this.ShelfDirectory.Length > 0;
            }
        }

        internal class ArchiveInfo
        {
            public string Name;
            public short Id;
            public Nornenia.DB.DatabaseType DatabaseType;
            public string Scheme;
            public string ConnectionString;
            public string SchemeAlias;
            public int TenantId;
            public Nornenia.ComponentStatus Status;
            /// <summary>
            /// A SortedList enumerates units in ascending id order; Load replaces this with a plain
            /// Dictionary, which gives no such order.
            /// </summary>
            public IDictionary<int, UnitInfo> Units = new SortedList<int, UnitInfo>();

            // HybridStore access (optional, only when HybridStoreEnabled=true)
            public Nornenia.Archive.HybridStore.IHybridStoreAccess HybridStore;
            public override string ToString()
            {
                return this.Name + Strings.c693ba16b3bc0f773b644f243e543af47(61184) + this.Id.ToString() + Strings.c693ba16b3bc0f773b644f243e543af47(23532);
            }

            private Nornenia.DB.DbMode databaseMode;
            public Nornenia.DB.DbMode DatabaseMode
            {
                get { return databaseMode; }
                set { databaseMode = value; }
            }

            public Nornenia.DB.DBAccess.NorneniaDBConnection CreateConnection()
            {
                return new Nornenia.DB.DBAccess.NorneniaDBConnection(this.ConnectionString, this.DatabaseType);
            }

            /// <summary>
            /// Without a connection a new one is created, and any transaction passed is ignored;
            /// with one, the context wraps the caller's connection and transaction.
            /// </summary>
            public Nornenia.DB.DBAccess.DBContext CreateContext(Nornenia.DB.DBAccess.NorneniaDBConnection connection, IDbTransaction transaction)
            {
                if (connection == null)
                {
                    return new Nornenia.DB.DBAccess.DBContext(this.CreateConnection(), null);
                }
                return Nornenia.DB.DBAccess.DBContext.CreateExternalDBContext(connection, transaction);
            }

            /// <summary>
            /// The scheme comes from schemeArchive while the connection comes from this archive, so
            /// the two may differ.
            /// </summary>
            public Nornenia.DB.DBAccess.DBConnectionLogger ConnectLogger(Nornenia.DB.SetupType setupType, ArchiveInfo schemeArchive)
            {
                return Nornenia.DB.DBAccess.ConnectDBLogger(setupType, this.ConnectionString, this.DatabaseType, schemeArchive.Scheme);
            }

            public Nornenia.DB.DBAccess.DBConnectionLogger ConnectLoggerIgnoreExistingInvalidScripts(Nornenia.DB.SetupType setupType, ArchiveInfo schemeArchive)
            {
                return Nornenia.DB.DBAccess.ConnectDBLoggerIgnoreExistingInvalidScripts(setupType, this.ConnectionString, this.DatabaseType, schemeArchive.Scheme);
            }

            public Nornenia.DB.DBAccess.DBConnectionLogger ConnectLogger(string setupName, ArchiveInfo schemeArchive)
            {
                return Nornenia.DB.DBAccess.ConnectDBLogger(setupName, this.ConnectionString, this.DatabaseType, schemeArchive.Scheme);
            }

            public Nornenia.DB.DBAccess.DBConnectionLogger ConnectLoggerIgnoreExistingInvalidScripts(string setupName, ArchiveInfo schemeArchive)
            {
                return Nornenia.DB.DBAccess.ConnectDBLoggerIgnoreExistingInvalidScripts(setupName, this.ConnectionString, this.DatabaseType, schemeArchive.Scheme);
            }

            public Nornenia.DB.DBAccess.NorneniaDBCommand CreateCommand()
            {
                return Nornenia.DB.DBAccess.ConnectCommand(this.ConnectionString, this.DatabaseType);
            }

            /// <summary>
            /// Two archives share a database only when connection string, scheme and database type
            /// all match exactly, with case-sensitive string comparison.
            /// </summary>
            internal bool UsesSameDatabase(ArchiveInfo other)
            {
                return other != null && string.Equals(other.ConnectionString, this.ConnectionString) && string.Equals(other.Scheme, this.Scheme) && other.DatabaseType == this.DatabaseType;
            }
            internal class ColumnInfo
            {
                public string Name;
                public Type ClrType;
                public int Size;
                public DbType DbType;

                public byte Precision;

                public byte Scale;

                public bool AllowNull;
                public ColumnInfo(string name, Type clrType)
                {
                    this.Name = name;
                    this.ClrType = clrType;
                }

                public ColumnInfo(string name, Type clrType, DbType dbType)
                {
                    this.Name = name;
                    this.ClrType = clrType;
                    this.DbType = dbType;
                }

                public override string ToString()
                {
                    return this.Name;
                }
            }

            internal class AuditSettings
            {
                public bool DocumentRead;

                public bool DocumentAdd;

                public bool DocumentDelete;

                public bool DocumentCheckin;

                public bool DocumentCheckout;

                public bool DocumentChange;

                public bool DocumentSendByEmail;

                public bool DocumentPrint;

                public bool DocumentSaveLocal;

                public bool DocumentInsertToItem;

                public bool DocumentRemoveFromItem;

                public bool DocumentRemoveFromTask;

                public bool ContentAdd;

                public bool ContentDelete;

                public bool ContentChange;

                public bool DocumentPurge;

                public AuditSettings()
                {
                }

                public AuditSettings(ConfigurationElementCollection<AuditElementCS> elements)
                {
                    this.Apply(elements);
                }

                public AuditSettings(ConfigurationElementCollection<AuditElementCS> defaults, ConfigurationElementCollection<AuditElementCS> elements)
                {
                    this.Apply(defaults, elements);
                }

                public void Apply(ConfigurationElementCollection<AuditElementCS> elements)
                {
                    this.Apply(null, elements);
                }

                /// <summary>
                /// Defaults are applied first so that entries in elements overwrite them event by
                /// event; events named in neither keep their current value.
                /// </summary>
                public void Apply(ConfigurationElementCollection<AuditElementCS> defaults, ConfigurationElementCollection<AuditElementCS> elements)
                {
                    if (defaults != null)
                    {
                        this.Apply(defaults);
                    }
                    // elements must not be null; the single-argument Apply passes null defaults
                    // and then iterates elements directly.
                    foreach (AuditElementCS auditElementCS in elements)
                    {
                        switch (auditElementCS.Event)
                        {
                            case ArchiveAuditEvents.DocumentRead:
                                this.DocumentRead = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentAdd:
                                this.DocumentAdd = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentDelete:
                                this.DocumentDelete = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentCheckin:
                                this.DocumentCheckin = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentCheckout:
                                this.DocumentCheckout = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentChange:
                                this.DocumentChange = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentSendByEmail:
                                this.DocumentSendByEmail = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentSaveLocal:
                                this.DocumentSaveLocal = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentPrint:
                                this.DocumentPrint = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentInsertToItem:
                                this.DocumentInsertToItem = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentRemoveFromItem:
                                this.DocumentRemoveFromItem = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentRemoveFromTask:
                                this.DocumentRemoveFromTask = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.ContentAdd:
                                this.ContentAdd = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.ContentDelete:
                                this.ContentDelete = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.ContentChange:
                                this.ContentChange = auditElementCS.IsEnabled(defaults);
                                break;
                            case ArchiveAuditEvents.DocumentPurge:
                                this.DocumentPurge = auditElementCS.IsEnabled(defaults);
                                break;
                            // An audit event not handled above makes the whole configuration load
                            // fail instead of being ignored.
                            default:
                                throw new ConfigurationErrorsException(string.Format(Strings.c693ba16b3bc0f773b644f243e543af47(95712), auditElementCS.Event));
                        }
                    }
                }
            }
            internal class UnitInfo
            {
                public string Name;
                public short Id;
                public ComponentStatus Status;
                public int HsmSchemeForExt;
                public int HsmSchemeForCont;
                public int HsmSchemeForTemp;
                public NorneniaConfigSection.Archive.StorageType FileStorageType;
                public RetentionDefinition Retention;

                public List<MetadataEntry> Metadata;

                public Nornenia.Utils.NameCollection<ColumnInfo> DocColumns;

                public Nornenia.Utils.NameCollection<ColumnInfo> ContColumns;

                public TableNames Tables = new TableNames();

                public HashSet<string> DocFieldNames;

                public HashSet<string> ContFieldNames;

                public ColdformLookup ColdformCache = new ColdformLookup();

                public AuditSettings Audit;

                public FileFilters FileFilter;

                public Dictionary<ValidColumnNames.DocField.Exclude, DbType> DocFieldTypes;

                public Dictionary<ValidColumnNames.ContField.Exclude, DbType> ContFieldTypes;

                public Dictionary<ValidColumnNames.ExtensionField.Exclude, DbType> ExtensionFieldTypes;

                public string CachedText1;

                public string CachedText2;

                public string CachedText3;

                public string CachedText4;

                private TriState firstDocColumnState;

                private TriState secondDocColumnState;

                private TriState docColumnPairState;

                // HybridStore feature
                private bool hybridStoreEnabled; // false default

                // AttachmentSplit feature
                private bool attachmentSplitEnabled; // false default

                // AttachmentGZip feature
                private bool attachmentGZip; // false default

                private TriState contColumnState;

                public override string ToString()
                {
                    return this.Name + Strings.c693ba16b3bc0f773b644f243e543af47(61184) + this.Id.ToString() + Strings.c693ba16b3bc0f773b644f243e543af47(23532);
                }

                /// <summary>
                /// A scheme of 0 means none was given and falls back to the unit's content scheme;
                /// for example 0 resolves to HsmSchemeForCont and 7 stays 7.
                /// </summary>
                public int ResolveContScheme(int scheme)
                {
                    return (scheme != 0) ? scheme : this.HsmSchemeForCont;
                }

                public int ResolveExtScheme(int scheme)
                {
                    return (scheme != 0) ? scheme : this.HsmSchemeForExt;
                }

                /// <summary>
                /// Throws KeyNotFoundException when DocFieldTypes lacks the field, and
                /// NullReferenceException when DocFieldTypes was never assigned.
                /// </summary>
                public DbType GetDocFieldType(ValidColumnNames.DocField.Exclude field)
                {
                    return this.DocFieldTypes[field];
                }

                public DbType GetContFieldType(ValidColumnNames.ContField.Exclude field)
                {
                    return this.ContFieldTypes[field];
                }

                public DbType GetExtensionFieldType(ValidColumnNames.ExtensionField.Exclude field)
                {
                    return this.ExtensionFieldTypes[field];
                }

                /// <summary>
                /// The result is computed once and cached in a TriState; DocColumns must be
                /// assigned before the first read, and later changes to DocColumns are not seen.
                /// </summary>
                public bool HasFirstDocColumn
                {
                    get
                    {
                        if (!this.firstDocColumnState.IsSet)
                        {
                            this.firstDocColumnState = (TriState)this.DocColumns.ContainsKey(Strings.c693ba16b3bc0f773b644f243e543af47(87338));
                        }
                        return (bool)this.firstDocColumnState;
                    }
                }
                public bool HasSecondDocColumn
                {
                    get
                    {
                        if (!this.secondDocColumnState.IsSet)
                        {
                            this.secondDocColumnState = (TriState)this.DocColumns.ContainsKey(Strings.c693ba16b3bc0f773b644f243e543af47(70958));
                        }
                        return (bool)this.secondDocColumnState;
                    }
                }

                /// <summary>
                /// True only when both columns exist; cached after the first read like the other
                /// column checks.
                /// </summary>
                public bool HasDocColumnPair
                {
                    get
                    {
                        if (!this.docColumnPairState.IsSet)
                        {
                            this.docColumnPairState = (TriState)(this.DocColumns.ContainsKey(Strings.c693ba16b3bc0f773b644f243e543af47(58026)) && this.DocColumns.ContainsKey(Strings.c693ba16b3bc0f773b644f243e543af47(58057)));
                        }
                        return (bool)this.docColumnPairState;
                    }
                }

                public bool HybridStoreEnabled
                {
                    get { return hybridStoreEnabled; }
                    internal set { hybridStoreEnabled = value; }
                }

                public bool AttachmentSplitEnabled
                {
                    get { return attachmentSplitEnabled; }
                    internal set { attachmentSplitEnabled = value; }
                }

                public bool AttachmentGZip
                {
                    get { return attachmentGZip; }
                    internal set { attachmentGZip = value; }
                }

                /// <summary>
                /// Cached after the first read; ContColumns must be assigned before then.
                /// </summary>
                public bool HasContColumn
                {
                    get
                    {
                        if (!this.contColumnState.IsSet)
                        {
                            this.contColumnState = (TriState)this.ContColumns.ContainsKey(Strings.c693ba16b3bc0f773b644f243e543af47(95781));
                        }
                        return (bool)this.contColumnState;
                    }
                }

                internal class ColdformLookup
                {
                    private EID documentId = new EID();

                    public Dictionary<int, FileID> Files = new Dictionary<int, FileID>();

                    public ColdformLookup()
                    {
                    }

                    public EID DocumentId
                    {
                        get
                        {
                            return this.documentId;
                        }
                        set
                        {
                            // A null value is replaced by an empty EID so documentId is never null
                            // and DocID can be tested directly.
                            this.documentId = ((value != null) ? value : new EID());
                        }
                    }

                    /// <summary>
                    /// Resolves the cached document once, first by a fixed id and then by a
                    /// descriptor search, and keeps its id for later calls; the file map is rebuilt
                    /// from the document on every call.
                    /// </summary>
                    public FileID GetColdformIdentifierAfterUpdate(ArchiveInfo archive, UnitInfo unit, INorneniaArchive norneniaArchive, int coldformFile)
                    {
                        IDocument document;
                        if (string.IsNullOrEmpty(this.documentId.DocID))
                        {
                            try
                            {
                                this.documentId = new EID(norneniaArchive.Location, archive.Id, unit.Id, Strings.c693ba16b3bc0f773b644f243e543af47(98079));
                                document = norneniaArchive.Retrieve(this.documentId);
                            }
                            catch (DocumentNotFoundException)
                            {
                                this.documentId = new EID(norneniaArchive.Location, archive.Id, unit.Id);
                                DescValue[] descValues = new DescValue[]
                                {
                                    new DescValue(Strings.c693ba16b3bc0f773b644f243e543af47(50256), Strings.c693ba16b3bc0f773b644f243e543af47(98124), typeof(string))
                                };
                                document = norneniaArchive.RetrieveByDesc(archive.Id, unit.Id, descValues);
                                this.documentId.DocID = document.DocID;
                            }
                        }
                        else
                        {
                            document = norneniaArchive.Retrieve(this.documentId);
                        }
                        this.Files = new Dictionary<int, FileID>(document.Contents.Count);
                        foreach (IContent content in document.Contents)
                        {
                            // Contents with a ColdformFile of 0 are not mapped; two contents with
                            // the same nonzero number make Add throw.
                            if (content.ColdformFile != 0)
                            {
                                this.Files.Add(content.ColdformFile, content.File.Id);
                            }
                        }
                        FileID result;
                        if (this.Files.TryGetValue(coldformFile, out result))
                        {
                            return result;
                        }
                        // The document was found but has no content for the requested number.
                        throw new NorneniaKeyNotFoundException(Nornenia.LangString.CreateOwnRes(Strings.c693ba16b3bc0f773b644f243e543af47(98141), new object[]
                        {
                coldformFile
                        }));
                    }

                    /// <summary>
                    /// Reads only the map built by the last update and returns null when the number
                    /// is absent or no update has run.
                    /// </summary>
                    public FileID TryGetColdformIdentifierAfterUpdate(int coldformFile)
                    {
                        FileID result;
                        this.Files.TryGetValue(coldformFile, out result);
                        return result;
                    }
                }

                internal class MetadataEntry
                {
                    public string Name;

                    public string Expression;

                    public MetadataEntry()
                    {
                    }

                    /// <summary>
                    /// Kind and field are compared case-insensitively; an unknown kind, or the
                    /// third kind with any other field, yields null.
                    /// </summary>
                    private object Evaluate(IDocument document, IContent content, string kind, string field)
                    {
                        object result = null;
                        if (string.Compare(kind, Strings.c693ba16b3bc0f773b644f243e543af47(98178), true) == 0)
                        {
                            result = document.GetValue<object>(field, null);
                            return result;
                        }
                        if (string.Compare(kind, Strings.c693ba16b3bc0f773b644f243e543af47(98185), true) == 0)
                        {
                            result = content.GetValue<object>(field, null);
                            return result;
                        }
                        if (string.Compare(kind, Strings.c693ba16b3bc0f773b644f243e543af47(98192), true) == 0)
                        {
                            if (string.Compare(field, Strings.c693ba16b3bc0f773b644f243e543af47(98199), true) != 0)
                            {
                                return result;
                            }
                            result = DateTime.Now;
                        }
                        return result;
                    }

                    /// <summary>
                    /// An expression made of exactly one placeholder spanning the whole string
                    /// returns the raw value with its type kept; any other expression is rewritten
                    /// to indexed format items and returned as a formatted string.
                    /// </summary>
                    public object Evaluate(IDocument document, IContent content)
                    {
                        Regex regex = new Regex(Strings.c693ba16b3bc0f773b644f243e543af47(98206));
                        MatchCollection matchCollection = regex.Matches(this.Expression);
                        if (matchCollection.Count == 1 && this.Expression.StartsWith(Strings.c693ba16b3bc0f773b644f243e543af47(29285)) && this.Expression.EndsWith(Strings.c693ba16b3bc0f773b644f243e543af47(29288)) && !matchCollection[0].Groups[Strings.c693ba16b3bc0f773b644f243e543af47(98311)].Success)
                        {
                            string kind = matchCollection[0].Groups[Strings.c693ba16b3bc0f773b644f243e543af47(98324)].Value;
                            string field = matchCollection[0].Groups[Strings.c693ba16b3bc0f773b644f243e543af47(98333)].Value;
                            return this.Evaluate(document, content, kind, field);
                        }
                        string text = this.Expression;
                        // The values are gathered in match order so index i in the rewritten text
                        // refers to array[i].
                        object[] array = new object[matchCollection.Count];
                        for (int i = 0; i < matchCollection.Count; i++)
                        {
                            Match match = matchCollection[i];
                            string kind = match.Groups[Strings.c693ba16b3bc0f773b644f243e543af47(98324)].Value;
                            string field = match.Groups[Strings.c693ba16b3bc0f773b644f243e543af47(98333)].Value;
                            array[i] = this.Evaluate(document, content, kind, field);
                            // Replace changes every occurrence, so a placeholder repeated in the
                            // expression is mapped to the index of its first match.
                            text = text.Replace(Strings.c693ba16b3bc0f773b644f243e543af47(29285) + kind + Strings.c693ba16b3bc0f773b644f243e543af47(24966) + field, Strings.c693ba16b3bc0f773b644f243e543af47(29285) + i.ToString());
                        }
                        // Braces in the expression that are not placeholders make string.Format
                        // throw FormatException.
                        return string.Format(text, array);
                    }
                }
            }
        }
    }
}
