/*
 * Gives each archive connection its user identity, its archive and unit lookups, and the database
 * connections it works with. Name and id lookups go through this connection's own config field,
 * while DefaultArchive, GetDBSchemeForArchive, DefaultArchiveDBScheme and ConfigHash read the
 * static sharedConfig instead. Callers can register one connection and transaction per archive
 * with SetDbConnection or SetDbConnectionLogger, read them back with the TryGet methods and drop
 * them with the Clear methods. The sorted lists behind these are created on the first Set and
 * reset to null once emptied. Logger connections are built only after the stack is walked to find
 * the outside calling assembly, which is passed to DBConnectionLogger.AuthorizeSetupVersion. The
 * static SaveConfig writes the config through configLoader using the saveConfigNeeded and
 * purgeConfigBackup flags, and logs failures rather than throwing them.
 */
using log4net;
using Nornenia.Archive.API;
using Nornenia.Archive.Config;
using Nornenia.Archive.Config.Client;
using Nornenia.ArchiveFileAccess;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using PipeMethodCalls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using System.Xml.Xsl;
using Nornenia.Plugins;
using NorneniaStopWatch;

namespace Nornenia.Archive
{
    /// <summary>
    /// Provides access to the Mediaware-Archive
    /// </summary>
    public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
    {
        /// <summary>
        /// Represent one connection to the archive
        /// </summary>
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            /// <summary>
            /// Both loggers are static, so every connection instance writes through the same
            /// log4net logger, named after this nested type.
            /// </summary>
            private static readonly ILog log = LogManager.GetLogger(typeof(NorneniaArchiveConnection));
            private static readonly SwLog swLog = new SwLog(typeof(NorneniaArchiveConnection));

            private static ReaderWriterLock configLock = new ReaderWriterLock();

            /// <summary>
            /// The plugin context for plugins
            /// </summary>
            private static PluginContext pluginContext = null;

            private static string bridgePath = null;

            private static object syncRoot = new object();

            /// <summary>
            /// Used for saving the config
            /// </summary>
            internal static NorneniaConfigLoader configLoader = null;

            /// <summary>
            /// When the config should be saved (see <see cref="configLoader"/>)
            /// </summary>
            internal static bool saveConfigNeeded = false;

            /// <summary>
            /// When the config backup should be purged on save (see <see cref="configLoader"/>)
            /// </summary>
            internal static bool purgeConfigBackup = false;

            private static Dictionary<string, XslCompiledTransform> xslTransforms = new Dictionary<string, XslCompiledTransform>();

            /// <summary>
            /// Current time in Ticks. Last time the archive configuration changed.
            /// </summary>
            private static long configChangedTicks = DateTime.Now.Ticks;
            /// <summary>
            /// Captured once when the type is initialised rather than read from
            /// NorneniaArchiveAccessInt.Single on each use.
            /// </summary>
            private static NorneniaArchiveAccessInt archiveAccess = NorneniaArchiveAccessInt.Single;
            private static char[] allowedRandomChars = GenerateRng446AllowedChars();

            private static NorneniaArchiveConnection.NorneniaServerMediawareVersion serverVersion = new NorneniaArchiveConnection.NorneniaServerMediawareVersion();

            /// <summary>
            /// Access to Nornenia3
            /// </summary>
            private Nornenia3FileAccess GetNornenia3FileAccess()
            {
                // Created on the first call and reused for later calls on this connection; the
                // field may still be null before that, so callers should go through this method.
                if(cb5fa4f731fb1ef8fecc72dbf8985e782 == null)
                {
                    cb5fa4f731fb1ef8fecc72dbf8985e782 = new Nornenia3FileAccess();
                }
                return cb5fa4f731fb1ef8fecc72dbf8985e782;
            }

            /// <summary>
            /// User of the Archive
            /// </summary>
            public PAUser PAUserInfo
            {
                get
                {
                    // Returns the stored user object as is, which can be null; UserIdOrNull and
                    // UserId below turn a missing user into null or 0.
                    return this.cf3b9bcd091ae464345ed511c5f7953a0;
                }
            }

            public int? UserIdOrNull
            {
                get
                {
                    // Reads the field once into a local so the null check and the Id read work on
                    // the same object.
                    PAUser user = this.cf3b9bcd091ae464345ed511c5f7953a0;
                    if(user == null)
                    {
                        return null;
                    }
                    else
                    {
                        return user.Id;
                    }
                }
            }

            /// <summary>
            /// User id of the Media Archive user. Can be 0
            /// </summary>
            public int UserId
            {
                get
                {
                    // A missing user yields 0, the same value as a user whose Id is 0, so the two
                    // cases can't be told apart here; UserIdOrNull keeps them apart.
                    if(this.cf3b9bcd091ae464345ed511c5f7953a0 != null)
                    {
                        return this.cf3b9bcd091ae464345ed511c5f7953a0.Id;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Get username or login name for audit
            /// </summary>
            public string UserForAudit
            {
                get
                {
                    // A user with a non-zero Id is audited by that number, e.g. Id 42 gives "42";
                    // a missing user or Id 0 falls back to UserInfo(), giving "(login;machine)" or
                    // "(?)".
                    if(this.cf3b9bcd091ae464345ed511c5f7953a0 != null && this.cf3b9bcd091ae464345ed511c5f7953a0.Id != 0)
                    {
                        return this.cf3b9bcd091ae464345ed511c5f7953a0.Id.ToString();
                    }
                    return UserInfo();
                }
            }

            /// <summary>
            /// Windows login name of the User
            /// </summary>
            public string User
            {
                get
                {
                    return this.userName;
                }
            }

            /// <summary>
            /// Name of the User without domain prefix
            /// </summary>
            public string UserNameWithoutDomain
            {
                get
                {
                    if(!string.IsNullOrEmpty(User) && User.Contains(@"\"))
                    {
                        return User.Substring(User.IndexOf(@"\") + 1);
                    }
                    else
                    {
                        return User;
                    }
                }
            }

            public int TenantId
            {
                get
                {
                    return this.tenantId;
                }
            }

            /// <summary>
            /// Host of the User
            /// </summary>
            public string Machine
            {
                get
                {
                    return this.userMachine;
                }
            }

            /// <summary>
            /// Location of the User
            /// </summary>
            public int Location
            {
                get
                {
                    return this.location;
                }
            }

            /// <summary>
            /// Id of the Default Archive (if set, else 0)
            /// </summary>
            public short DefaultArchive
            {
                get
                {
                    // Reads the static shared config, while GetDbConnectionDefaultArchive and the
                    // default-archive logger methods take the default archive id from this
                    // connection's config.
                    return sharedConfig.cf6f7d2ceb64d4b0fc93ffd45f17ca9ee;
                }
            }

            public bool RawMode
            {
                get
                {
                    return this.c57f7f97f9f05bae566cdc69adb28fc71;
                }
                set
                {
                    this.c57f7f97f9f05bae566cdc69adb28fc71 = value;
                }
            }

            /// <summary>
            /// Name of the db scheme of the default archive
            /// </summary>
            public string DefaultArchiveDBScheme
            {
                get
                {
                    // A null result from the shared config yields string.Empty instead of an
                    // exception.
                    NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 archiveConfig = sharedConfig.c0528d548ad18c4ca9730e9c106352dc6();
                    return archiveConfig != null ? archiveConfig.c3f5fd7132cc440209e46effe68c9e8de : string.Empty;
                }
            }

            public string GetDBSchemeForArchive(short archiveId)
            {
                // Resolves through the static shared config, like DefaultArchiveDBScheme, not
                // through this connection's config.
                return sharedConfig.c9eb434a81e2c14cf2983730f119a8126(archiveId).c3f5fd7132cc440209e46effe68c9e8de;
            }

            /// <summary>
            /// Internal access to the configuration of the archives
            /// </summary>
            private Dictionary<int, NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587> ArchiveConfigs
            {
                get
                {
                    // Backs ListArchives and ListArchivesUnit; the dictionary is keyed by int, so
                    // short archive ids are widened when they are used as keys.
                    return this.config.c32baa1d36a218ac8007d962004ed2107;
                }
            }

            public string UserInfo()
            {
                if(string.IsNullOrEmpty(this.userName)
                    || string.IsNullOrEmpty(this.userMachine))
                {
                    return "(?)";
                }
                return string.Format(@"({0};{1})", this.userName, this.userMachine);
            }

            public bool IsServerConnection
            {
                get
                {
                    // Only both fields being null counts as a server connection; empty strings do
                    // not count, though UserInfo treats empty and null alike.
                    return this.userName == null && this.userMachine == null;
                }
            }

            /// <summary>
            /// Is Logical Removal (Shelving) enabled by the current archive?
            /// Basically indicates if this feature is implemented and licensed
            /// </summary>
            public bool ShelvingAllowed
            {
                get
                {
                    return this.config.c9739aa1af340516db02a78610df1e17d;
                }
            }

            public static string ConfigHash
            {
                get
                {
                    // Static and null-conditional, so it returns null while sharedConfig is null;
                    // CurrentConfigHash reads the same property from this connection's own config.
                    return sharedConfig?.ConfigHashCode;
                }
            }

            public string CurrentConfigHash
            {
                get
                {
                    return this.config?.ConfigHashCode;
                }
            }

            public bool IsFileAllowed(short archive, short unit, string fileName, long fileSize)
            {
                Nornenia.Archive.NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 archiveConfig;
                Nornenia.Archive.NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587.c03caa467233c453495193768fd149b20 unitConfig;
                // The lookup fills both the archive and the unit config for the pair through out
                // parameters; only the unit config is used below.
                this.config.cbffdd42bd2485f075662c26088207453(archive, unit, out archiveConfig, out unitConfig);

                // A unit without this object allows every file; otherwise its IsAllowed decides
                // from the file name and size.
                if(unitConfig.c7de0443d0ddc314b5f472993dea857a9 != null)
                {
                    return unitConfig.c7de0443d0ddc314b5f472993dea857a9.IsAllowed(fileName, fileSize);
                }
                return true;
            }

            /// <summary>
            /// Free used memory/being responsible for closing connection
            /// </summary>
            public void ClearDbConnection(short archiveId)
            {
                // Nothing has been registered for any archive, so there is nothing to remove.
                if(c2fb1445bed07e0fe2c4d70788d174172 == null)
                {
                    return;
                }

                // Removing an id that is not present leaves the list unchanged; once the last
                // entry goes, the list is reset to null, so SetDbConnection builds a new one and
                // the TryGet path returns false through its null check.
                var result = c2fb1445bed07e0fe2c4d70788d174172.Remove(archiveId);
                if(c2fb1445bed07e0fe2c4d70788d174172.Count == 0)
                {
                    c2fb1445bed07e0fe2c4d70788d174172 = null;
                }
            }

            /// <summary>
            /// Free used memory/being responsible for closing connection
            /// </summary>
            public void ClearDbConnectionLogger(short archiveId)
            {
                if(c0aee40ee06926e720da74d20e8150677 == null)
                {
                    return;
                }

                // Same pattern for logger connections: emptying the list resets it to null.
                var result = c0aee40ee06926e720da74d20e8150677.Remove(archiveId);
                if(c0aee40ee06926e720da74d20e8150677.Count == 0)
                {
                    c0aee40ee06926e720da74d20e8150677 = null;
                }
            }

            /// <summary>
            /// Set DB connection used from INorneniaArchive
            /// </summary>
            public void SetDbConnection(short archiveId, NorneniaDBConnection dbConnection, IDbTransaction transaction)
            {
                // The list is created on the first registration, with its capacity set to the
                // number of configured archives.
                if(c2fb1445bed07e0fe2c4d70788d174172 == null)
                {
                    c2fb1445bed07e0fe2c4d70788d174172 = new SortedList<short, DBConnectionAndTransation<NorneniaDBConnection>>(this.config.c32baa1d36a218ac8007d962004ed2107.Count);
                }
                // The indexer replaces any earlier entry for the same archive id, so a second call
                // swaps both connection and transaction; neither value is checked for null.
                c2fb1445bed07e0fe2c4d70788d174172[archiveId] = new DBConnectionAndTransation<NorneniaDBConnection>() { ConnectionaCompatible = dbConnection, Transaction = transaction };
            }

            /// <summary>
            /// Set DB connection used from INorneniaArchive
            /// </summary>
            public void SetDbConnectionLogger(short archiveId, DBConnectionLogger dbConnection, IDbTransaction transaction)
            {
                // Logger connections are kept in a separate list, so registering one never
                // overwrites a plain connection for the same archive id.
                if(c0aee40ee06926e720da74d20e8150677 == null)
                {
                    c0aee40ee06926e720da74d20e8150677 = new SortedList<short, DBConnectionAndTransation<DBConnectionLogger>>(this.config.c32baa1d36a218ac8007d962004ed2107.Count);
                }
                c0aee40ee06926e720da74d20e8150677[archiveId] = new DBConnectionAndTransation<DBConnectionLogger>() { ConnectionaCompatible = dbConnection, Transaction = transaction };
            }

            /// <summary>
            /// Get DB connection used from INorneniaArchive
            /// </summary>
            public bool TryGetDbConnection(short archiveId, out NorneniaDBConnection dbConn, out IDbTransaction dbTran)
            {
                DBConnectionAndTransation<NorneniaDBConnection> conAndTran;
                // Delegates to the internal helper and unpacks the pair; on failure both out
                // values are set to null.
                if(TryGetDbConnectionAndTransation(archiveId, out conAndTran))
                {
                    dbConn = conAndTran.ConnectionaCompatible;
                    dbTran = conAndTran.Transaction;
                    return true;
                }
                else
                {
                    dbConn = null;
                    dbTran = null;
                    return false;
                }
            }

            internal bool TryGetDbConnectionAndTransation(short archiveId, out DBConnectionAndTransation<NorneniaDBConnection> conAndTran)
            {
                // Set first because the out parameter must be assigned even when the list is null
                // and TryGetValue is never called.
                conAndTran = null;
                // With a null list the ?. yields a null bool?, and null == true is false, so a
                // missing registry and a missing entry both return false.
                return c2fb1445bed07e0fe2c4d70788d174172?.TryGetValue(archiveId, out conAndTran) == true;
            }

            /// <summary>
            /// Get DB connection used from INorneniaArchive
            /// </summary>
            public bool TryGetDbConnectionLogger(short archiveId, out DBConnectionLogger dbConn, out IDbTransaction dbTran)
            {
                // Inline form of the same lookup for logger connections; both outs are null when
                // the list is missing or has no entry for archiveId.
                if(c0aee40ee06926e720da74d20e8150677 != null)
                {
                    DBConnectionAndTransation<DBConnectionLogger> conAndTran;
                    if(c0aee40ee06926e720da74d20e8150677.TryGetValue(archiveId, out conAndTran))
                    {
                        dbConn = conAndTran.ConnectionaCompatible;
                        dbTran = conAndTran.Transaction;
                        return true;
                    }
                }
                dbConn = null;
                dbTran = null;
                return false;
            }

            /// <summary>
            /// Used to tell .NET Remoting that we do not want a lease
            /// </summary>
            public override object InitializeLifetimeService()
            {
                // Returning null gives the remoted object no lease, so .NET Remoting does not
                // expire it after an idle period; it stays alive until it is disconnected or the
                // process ends.
                return null;
            }


            /// <summary>
            /// Get the DB connection e.g. to MsSql-Db, based on the actual Archive
            /// </summary>
            public NorneniaDBConnection GetDbConnection(short archiveId)
            {
                NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 archiveConfig;
                // An unknown archive id throws KeyNotFoundException with the id in the message
                // rather than returning null; the short id is widened because the dictionary is
                // keyed by int.
                if(!this.config.c32baa1d36a218ac8007d962004ed2107.TryGetValue((int)archiveId, out archiveConfig))
                {
                    throw new KeyNotFoundException(string.Format(@"Archive with id {0} not found", archiveId));
                }
                // The connection comes from the archive's config entry; this method adds only the
                // lookup and the error.
                return archiveConfig.c2318e80199abfea9c86c1b6c2ef58959();
            }
            public DBConnectionLogger GetDbConnectionLogger(SetupType setupType, short archiveId)
            {
                // The enum goes through ToString, so SetupType members and custom strings share
                // one path, with the member's name used as the setup type string.
                return GetDbConnectionLogger(setupType.ToString(), archiveId);
            }
            public DBConnectionLogger GetDbConnectionLoggerIgnoreExistingInvalidScripts(SetupType setupType, short archiveId)
            {
                // Same as the overload above but with the flag set, so the private overload picks
                // its second builder.
                return GetDbConnectionLogger(setupType.ToString(), archiveId, true);
            }
            public DBConnectionLogger GetDbConnectionLogger(string customSetupType, short archiveId)
            {
                return GetDbConnectionLogger(customSetupType, archiveId, false);
            }
            public DBConnectionLogger GetDbConnectionLoggerIgnoreExistingInvalidScripts(string customSetupType, short archiveId)
            {
                return GetDbConnectionLogger(customSetupType, archiveId, true);
            }

            private DBConnectionLogger GetDbConnectionLogger(string setupType, short archiveId, bool ignoreExistingInvalidScripts = false)
            {
                NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 archiveConfig;
                NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 systemArchiveConfig;

                // Both the requested archive and the default archive named in this connection's
                // config must exist; either one missing throws KeyNotFoundException naming the
                // missing id.
                if(!this.config.c32baa1d36a218ac8007d962004ed2107.TryGetValue((int)archiveId, out archiveConfig))
                {
                    throw new KeyNotFoundException(string.Format(@"Archive with id {0} not found", archiveId));
                }
                if(!this.config.c32baa1d36a218ac8007d962004ed2107.TryGetValue((int)this.config.cf6f7d2ceb64d4b0fc93ffd45f17ca9ee, out systemArchiveConfig))
                {
                    throw new KeyNotFoundException(string.Format(@"Archive with id {0} not found", this.config.cf6f7d2ceb64d4b0fc93ffd45f17ca9ee));
                }

                // Runs before any logger is built and receives the assembly of the first caller
                // outside this class; if it throws, the exception propagates and no connection is
                // returned.
                DBConnectionLogger.AuthorizeSetupVersion(setupType, GetExternalCallingAssembly());

                // The flag only picks which of the archive config's two builders is called; both
                // receive setupType and the default archive's config.
                if(!ignoreExistingInvalidScripts)
                {
                    return archiveConfig.c21a52bd5112693131c7b61ed288f810e(setupType, systemArchiveConfig);
                }
                else
                {
                    return archiveConfig.c60c2a30b8af1b65d8891851b642f09ce(setupType, systemArchiveConfig);
                }
            }

            /// <summary>
            /// Returns the assembly of the first method on the stack that is not declared in this class
            /// </summary>
            private static Assembly GetExternalCallingAssembly()
            {
                // The first frame is this method itself; it is skipped because it is declared in
                // this class, and so are the GetDbConnectionLogger frames that led here.
                System.Diagnostics.StackFrame[] frames = new System.Diagnostics.StackTrace().GetFrames();
                if(frames != null)
                {
                    foreach(System.Diagnostics.StackFrame frame in frames)
                    {
                        Type type = frame.GetMethod()?.DeclaringType;
                        // Only this exact type is skipped; frames from the enclosing
                        // NorneniaArchiveAccessInt or any other type count as external, so a
                        // caller in the outer class yields this same assembly.
                        if(type != null && type != typeof(NorneniaArchiveConnection))
                        {
                            return type.Assembly;
                        }
                    }
                }
                // Reached when no frames are available or when every frame belongs to this class.
                return Assembly.GetCallingAssembly();
            }

            /// <summary>
            /// Get the DB connection of the default archive
            /// </summary>
            public NorneniaDBConnection GetDbConnectionDefaultArchive()
            {
                // Uses the default archive id from this connection's config, unlike the
                // DefaultArchive property, which reads sharedConfig.
                return GetDbConnection(this.config.cf6f7d2ceb64d4b0fc93ffd45f17ca9ee);
            }

            /// <summary>
            /// Get the DB connection e.g. to MsSql-Db, based on the actual Archive
            /// </summary>
            public DBConnectionLogger GetDbConnectionLoggerDefaultArchive(SetupType setupType)
            {
                // Resolves to the SetupType overload, which converts the enum to its name before
                // the shared path.
                return GetDbConnectionLogger(setupType, this.config.cf6f7d2ceb64d4b0fc93ffd45f17ca9ee);
            }

            /// <summary>
            /// Get the DB connection e.g. to MsSql-Db, based on the actual Archive
            /// </summary>
            public DBConnectionLogger GetDbConnectionLoggerDefaultArchive(string customSetupType)
            {
                return GetDbConnectionLogger(customSetupType, this.config.cf6f7d2ceb64d4b0fc93ffd45f17ca9ee);
            }

            /// <summary>
            /// Get the DB connection to a specific archive by name
            /// </summary>
            public NorneniaDBConnection GetDbConnectionByName(string archive)
            {
                // GetArchiveID throws NorneniaKeyNotFoundException for an unknown name, so a
                // negative id never reaches GetDbConnection.
                var archiveID = GetArchiveID(archive);

                return GetDbConnection(archiveID);
            }

            public DBConnectionLogger GetDbConnectionLoggerByName(SetupType setupType, string archive)
            {
                var archiveID = GetArchiveID(archive);

                return GetDbConnectionLogger(setupType, archiveID);
            }

            public DBConnectionLogger GetDbConnectionLoggerByName(string customSetupType, string archive)
            {
                var archiveID = GetArchiveID(archive);

                return GetDbConnectionLogger(customSetupType, archiveID);
            }

            /// <summary>
            /// Get the table name for the archive unit
            /// </summary>
            public TableNames GetTableName(short archive, short unit)
            {
                // This overload of the config lookup returns the unit entry directly, and its
                // table names value is returned as is.
                return this.config.cbffdd42bd2485f075662c26088207453(archive, unit).c8f4fd063d7c3f01a41f764228b40ef48;
            }

            /// <summary>
            /// Get a list of all active archives with their units
            /// </summary>
            public IList<ArchiveInfo> ListArchives()
            {
                return ListArchives(false);
            }

            /// <summary>
            /// Get a list of all archives with all units
            /// </summary>
            /// <param name="includeAllStates">If true all configured archives are returned, else active items only</param>
            public IList<ArchiveInfo> ListArchives(bool includeAllStates)
            {
                // The capacity covers every configured archive, though inactive ones may be
                // skipped below.
                List<ArchiveInfo> archives = new List<ArchiveInfo>(this.ArchiveConfigs.Count);

                foreach(NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 config in this.ArchiveConfigs.Values)
                {
                    // With includeAllStates false only archives whose status is Active are listed,
                    // and the same flag is passed on to filter their units.
                    if(!includeAllStates && config.ceed107e4426c05099532ee90d67b2e4a != ComponentStatus.Active)
                    {
                        continue;
                    }

                    ArchiveInfo item = new ArchiveInfo();

                    item.Id = config.c1ed7a81680992e6ebdc7a3d1b27b1f39;
                    item.Name = config.c960af83b80c6711521f676a4680717ca;
                    item.Status = config.ceed107e4426c05099532ee90d67b2e4a;
                    item.TenantId = config.c9199160e1f2c861dd1df1196c108d343;
                    item.Units = this.GetUnitInfos(includeAllStates, config);

                    archives.Add(item);
                }

                return archives;
            }

            /// <summary>
            /// Returns a list of all Units within a given Archive
            /// </summary>
            public IList<ArchiveInfo.UnitInfo> ListArchivesUnit(short archiveID)
            {
                // The int-keyed indexer throws KeyNotFoundException for an unknown archive id;
                // this overload lists active units only.
                return this.GetUnitInfos(false, this.ArchiveConfigs[archiveID]);
            }

            /// <summary>
            /// Returns a list of all Units within a given Archive
            /// </summary>
            public IList<ArchiveInfo.UnitInfo> ListArchivesUnit(bool includeAllStates, short archiveID)
            {
                // Same as the overload above, but the caller chooses whether inactive units are
                // included.
                return this.GetUnitInfos(includeAllStates, this.ArchiveConfigs[archiveID]);
            }

            /// <summary>
            /// List storage schemes for a unit
            /// </summary>
            public IList<StorageSchemeInfo> ListStorageSchemes(short archive, short unit)
            {
                NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 archiveConfig;
                NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587.c03caa467233c453495193768fd149b20 unitConfig;
                this.config.cbffdd42bd2485f075662c26088207453(archive, unit, out archiveConfig, out unitConfig);

                List<StorageSchemeInfo> schemesToRetrieve = new List<StorageSchemeInfo>();

                // When this unit flag is set, a pseudo-scheme with Id -1 named "Auto select" is
                // listed first, ahead of any real scheme.
                if(unitConfig.c94ccde824a1d5b9305ba06317f59beb7)
                {
                    schemesToRetrieve.Add(new StorageSchemeInfo()
                    {
                        Id = -1,
                        Name = @"Auto select"
                    });
                }

                // Archive-level schemes are listed only when hybrid store is enabled and the
                // unit's storage type is HybridStore; both other cases use
                // hsmFileAccess.ListSchemes.
                if(unitConfig.HybridStoreEnabled)
                {
                    if(unitConfig.c913d44916b49f228883ba92615240534 ==
                        NorneniaConfigSection.Archive.StorageType.HybridStore)
                    {
                        // Each scheme keeps its Id and Name, and its StoreName becomes the
                        // Description; the two branches below map schemes the same way.
                        foreach(SchemeInfo scheme in archiveConfig.cf29e04adf3685e5ed193fa552fc1b304.ListSchemes())
                        {
                            schemesToRetrieve.Add(new StorageSchemeInfo()
                            {
                                Id = scheme.Id,
                                Name = scheme.Name,
                                Description = scheme.StoreName,
                            });
                        }
                    }
                    else
                    {
                        foreach(SchemeInfo scheme in this.hsmFileAccess.ListSchemes())
                        {
                            schemesToRetrieve.Add(new StorageSchemeInfo()
                            {
                                Id = scheme.Id,
                                Name = scheme.Name,
                                Description = scheme.StoreName,
                            });
                        }
                    }
                }
                else
                {
                    foreach(SchemeInfo scheme in this.hsmFileAccess.ListSchemes())
                    {
                        schemesToRetrieve.Add(new StorageSchemeInfo()
                        {
                            Id = scheme.Id,
                            Name = scheme.Name,
                            Description = scheme.StoreName,
                        });
                    }
                }

                // The list can be empty when the auto flag is off and the chosen source returns no
                // schemes.
                return schemesToRetrieve;
            }

            /// <summary>
            /// Returns the Id of the storageScheme, a unit should use for storing its content (if FileServer.StorageSchemeAuto is used)
            /// </summary>
            public int GetDefaultStorageSchemeForContent(short archive, short unit)
            {
                NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 archiveConfig;
                NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587.c03caa467233c453495193768fd149b20 unitConfig;
                this.config.cbffdd42bd2485f075662c26088207453(archive, unit, out archiveConfig, out unitConfig);

                // The value is read straight from the unit config that the lookup fills.
                return unitConfig.c5d95ec306a6a37350f6eda11506fcf15;
            }

            /// <summary>
            /// Tries to find the Archive stored in archive.cfg
            /// </summary>
            public short GetArchiveID(string name)
            {
                // The lookup reports a missing name with a negative id, which is turned into a
                // NorneniaKeyNotFoundException with a localizable message instead of being
                // returned.
                short archiveID = this.config.c1250cfe8228f335886766e5630460156(name);
                if(archiveID < 0)
                {
                    throw new NorneniaKeyNotFoundException(LangString.CreateOwnRes("The archive {0} could not be found by its name. Check archive.cfg and make sure the entry for FileServer is ok", name));
                }
                return archiveID;
            }

            /// <summary>
            /// Tries to find the Archive Unit id from the given name and archive id (multiple archives might have the same unit name)
            /// </summary>
            public short GetArchiveUnitID(short archiveID, string name)
            {
                // Unit names are resolved within one archive, so the same name in two archives
                // gives two different ids; a negative result throws, and the archive name is
                // looked up for the message.
                short archiveUnitID = this.config.cec344b10a8bba3c7844096d5fc061772(archiveID, name);
                if(archiveUnitID < 0)
                {
                    throw new NorneniaKeyNotFoundException(LangString.CreateOwnRes("The Archive Unit {0} could not be found within Archive {1}. Check archive.cfg and make sure the UnitName exists in the Archive", name, this.config.c9eb434a81e2c14cf2983730f119a8126(archiveID).c960af83b80c6711521f676a4680717ca));
                }
                return archiveUnitID;
            }

            /// <summary>
            /// Returns the name of the Archive
            /// </summary>
            public string GetArchiveName(short archiveID)
            {
                // Resolved through this connection's config, whereas GetDBSchemeForArchive
                // resolves through sharedConfig.
                return this.config.c9eb434a81e2c14cf2983730f119a8126(archiveID).c960af83b80c6711521f676a4680717ca;
            }

            /// <summary>
            /// Returns the name of the Archive Unit
            /// </summary>
            public string GetArchiveUnitName(short archiveID, short unitID)
            {
                NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 archiveConfig;
                NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587.c03caa467233c453495193768fd149b20 unitConfig;
                this.config.cbffdd42bd2485f075662c26088207453(archiveID, unitID, out archiveConfig, out unitConfig);
                // Reads the name from the unit config filled by the lookup above.
                return unitConfig.c960af83b80c6711521f676a4680717ca;
            }

            /// <summary>
            /// Get IDs of archive and archive unit
            /// </summary>
            public void GetArchiveAndUnitID(string archiveName, string archiveUnit, out short archiveID, out short archiveUnitID)
            {
                // Both ids come back through out parameters; the archive is checked first, so when
                // both are unknown the error names the archive.
                this.config.c046d08634e33248f6581595d817c7955(archiveName, archiveUnit, out archiveID, out archiveUnitID);

                if(archiveID < 0)
                {
                    throw new NorneniaKeyNotFoundException(LangString.CreateOwnRes("The archive {0} could not be found by its name. Check archive.cfg and make sure the entry for FileServer is ok", archiveName));
                }
                if(archiveUnitID < 0)
                {
                    throw new NorneniaKeyNotFoundException(LangString.CreateOwnRes("The Archive Unit {0} could not be found within Archive {1}. Check archive.cfg and make sure the UnitName exists in the Archive", archiveUnit, archiveName));
                }
            }

            /// <summary>
            /// Helper
            /// </summary>
            internal IList<ArchiveInfo.UnitInfo> GetUnitInfos(bool includeAllStates, NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587 archiveConfig)
            {
                // The capacity covers all units of the archive, including any that are skipped
                // below.
                List<ArchiveInfo.UnitInfo> units = new List<ArchiveInfo.UnitInfo>(archiveConfig.c4f3ac961a44f23a16474d3453fe074dd.Count);

                foreach(NorneniaArchiveConfig.c28c667ba620207e67271b8f80ba3b587.c03caa467233c453495193768fd149b20 unitConfig in archiveConfig.c4f3ac961a44f23a16474d3453fe074dd.Values)
                {
                    ArchiveInfo.UnitInfo item = new ArchiveInfo.UnitInfo();

                    // The skip test reads the status of each unit. With includeAllStates false,
                    // only active units are listed.
                    if(!includeAllStates
                        && unitConfig.ceed107e4426c05099532ee90d67b2e4a != ComponentStatus.Active)
                    {
                        continue;
                    }

                    item.Id = unitConfig.c1ed7a81680992e6ebdc7a3d1b27b1f39;
                    item.Name = unitConfig.c960af83b80c6711521f676a4680717ca;
                    item.Status = unitConfig.ceed107e4426c05099532ee90d67b2e4a;

                    units.Add(item);
                }

                return units;
            }

            /// <summary>
            /// Static, so one save covers all connections, and it is driven by the shared flags
            /// saveConfigNeeded and purgeConfigBackup.
            /// </summary>
            private static void SaveConfig()
            {
                log.Info("Saving the config (if needed))");
                try
                {
                    // configLoader is read inside the try, so a null loader or any failure during
                    // the save is logged as an error and swallowed instead of reaching the caller.
                    cf6434dc01b7147642f20ddff250c41ec(configLoader.FilePath,
                        true, saveConfigNeeded,
                        purgeConfigBackup,
                        null, null);
                }
                catch(Exception ex)
                {
                    log.Error("Unable to do save of archive config", ex);
                }
            }
        }
    }
}
