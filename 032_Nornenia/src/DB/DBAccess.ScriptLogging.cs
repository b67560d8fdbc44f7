using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Data;
using Serilog;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        /// <summary>How a DDL statement of the table builders is handled.</summary>
        public enum ScriptExecutionMode
        {
            /// <summary>Run it against the database.</summary>
            Execute,
            /// <summary>Only add it to the script text.</summary>
            Record
        }

        /// <summary>How the logging-table setup handles a statement.</summary>
        public enum ScriptExecuteMode
        {
            ExecuteAndRecord,
            ExecuteOnly,
            RecordOnly
        }

        public partial class ScriptLogger
        {
            /// <summary>Starts the script (the virtual <see cref="BeginScript"/> of the logger type).</summary>
            internal IScriptLogger Begin()
            {
                return BeginScript();
            }

            private bool loggedStatements;

            /// <summary>Marks that statements of this script were written to the script details.</summary>
            internal void SetThatThereWereLoggedStatements() => loggedStatements = true;

            internal bool HasLoggedStatements => loggedStatements;

            /// <summary>The next free IP_SCRIPT id (max + 1).</summary>
            internal int GetNextScriptId()
            {
                using (NorneniaDBCommand cmd = ConnectionLogger.CreateCommand(ConnectionLogger.LogTransaction))
                {
                    cmd.CommandText = "select max(" + ConnectionLogger.ScriptTab.ID.Name + ") from " + ConnectionLogger.ScriptTab.TableName;
                    return ConvertValue<int>(cmd.ExecuteScalar(), 0) + 1;
                }
            }
        }

        /// <summary>Logs the setup script of an assembly (script type Setup).</summary>
        internal class SetupAssemblyScriptLogger : ScriptLogger
        {
            private readonly Assembly assembly;

            internal SetupAssemblyScriptLogger(DBConnectionLogger connection, Assembly assembly)
                : base(connection, connection.SetupVersion, ScriptType.Setup)
            {
                this.assembly = assembly ?? throw new ArgumentNullException(nameof(assembly));
            }

            internal Assembly Assembly => assembly;
        }

        public partial class NorneniaDBCommand
        {
            /// <summary>Runs the statement; refused when logging is forced (see _ExecuteNonQuery).</summary>
            public int ExecuteNonQuery()
            {
                return _ExecuteNonQuery(true);
            }

            /// <summary>Ties the command to the logging connection (AddDbLogging).</summary>
            internal void SetSystem(DBConnectionLogger connectionLogger) => AddDbLogging(connectionLogger);
        }

        /// <summary>Whether statement stack traces go into the script details (machine setting).</summary>
        internal static bool WriteStackTraceInLogger => DBConnectionLogger.GetWriteSystemStacktraceInLogger();

        /// <summary>A connection logger for a setup type (the DBConnectionLogger constructor that checks the versions).</summary>
        public static DBConnectionLogger ConnectDBLogger(string setupType, string connectionString, DatabaseType typeOfDb, string defaultSchema,
            Assembly callingAssembly, int? major, int? minor, int? build, int? revision, bool isSystem)
            => new DBConnectionLogger(setupType, connectionString, typeOfDb, defaultSchema, callingAssembly, major, minor, build, revision, isSystem);

        public partial class SetupVersion
        {
            public string SetUpType => SetupType;
            internal long VersionNr => intVersion;
            public int VersionMajor => Major;
            public string VersionDscr => VersionString;
            public int? SetupId => VersionId;
        }

        /// <summary>Logs the modification (data-pump) scripts of an assembly's setup version (script type Setup).</summary>
        public class SetupModificationsVersionLogger : ScriptLogger
        {
            internal SetupModificationsVersionLogger(DBConnectionLogger connection, Assembly assembly)
                : base(connection, connection.SetupVersion, Nornenia.DB.ScriptType.Setup)
            {
                Assembly = assembly ?? throw new ArgumentNullException(nameof(assembly));
            }

            internal Assembly Assembly { get; }
        }

        public partial class SetupInitialScriptLogger
        {
            /// <summary>Runs the stored setup-initial history (the delayed script) in the log transaction.</summary>
            private void StoredScriptHist()
            {
                if (!string.IsNullOrEmpty(DelayedScript))
                    ConnectionLogger.ExecuteNonQuery(ConnectionLogger.LogTransaction, DelayedScript);
            }

            /// <summary>Stores this setup version as Pending and returns its id and the insert statement.</summary>
            private (int componentStatusId, string componentUpdateScript) StoreComponentStatus()
            {
                using (NorneniaDBCommandBuilder.Insert insert = ConnectionLogger.CreateInsert(ConnectionLogger.LogTransaction, ConnectionLogger.SetupVersionTab.TableName))
                {
                    var tab = ConnectionLogger.SetupVersionTab;
                    insert.AddValue(tab.SETUP_TYPE, SetupVersion.SetupType);
                    insert.AddValue(tab.MAJOR, SetupVersion.Major);
                    insert.AddValue(tab.MINOR, SetupVersion.Minor);
                    insert.AddValue(tab.BUILD, SetupVersion.Build);
                    insert.AddValue(tab.REVISION, SetupVersion.Revision);
                    insert.AddValue(tab.VERSION_GUID, Guid.NewGuid().ToString());
                    insert.AddValue(tab.STATUS, (int)ComponentStatus.Pending);
                    insert.SetAutoKeyParameter(tab.ID.Name, tab.ID.DataType, tab.ID.Len1);
                    insert.TurnOffLoggingCheck();
                    insert.Execute();
                    return (ConvertValue<int>(insert.AutoKeyValue, 0), insert.CreateExecutableSqlStatement());
                }
            }

            /// <summary>True when another setup of the same type is being upgraded (a newer Pending row).</summary>
            private static bool isAlreadyUpgradingSetup(DBConnectionLogger connection, int componentStatusId)
            {
                using (NorneniaDBCommand cmd = connection.CreateCommand(connection.LogTransaction))
                {
                    var tab = connection.SetupVersionTab;
                    cmd.CommandText = "select count(*) from " + tab.TableName
                        + " where " + tab.SETUP_TYPE.Name + " = " + cmd.AddParameterIn(tab.SETUP_TYPE, connection.SetupType)
                        + " and " + tab.STATUS.Name + " = " + cmd.AddParameterIn(tab.STATUS, (int)ComponentStatus.Pending)
                        + " and " + tab.ID.Name + " <> " + cmd.AddParameterIn(tab.ID, componentStatusId);
                    return ConvertValue<int>(cmd.ExecuteScalar(), 0) > 0;
                }
            }

            private static ILogger Log => DBAccess.Logger;
        }

        public partial class DBCommandLogger
        {
            /// <summary>Runs the statement and records it (or its failure) in the script details.</summary>
            public int ExecuteNonQuery()
            {
                _dbCommand.TurnOffLoggingCheck();
                try
                {
                    int result = _dbCommand.ExecuteNonQuery();
                    _Connection.LogIntoScriptDetails(_dbCommand.CreateExecutableSqlStatement(false), StatementStatus.Executed);
                    return result;
                }
                catch (Exception ex)
                {
                    _Connection.LogIntoScriptDetails(_dbCommand.CreateExecutableSqlStatement(false), StatementStatus.Failed, ex.Message);
                    throw;
                }
            }
        }

        public static partial class NorneniaDBCommandBuilder
        {
            public abstract partial class Base
            {
                /// <summary>Ties the builder's command to the logging connection.</summary>
                internal void SetSystem(DBConnectionLogger connectionLogger) => dbCommand.SetSystem(connectionLogger);
            }
        }

        public partial class NorneniaDBConnection
        {
            /// <summary>SQL that fills a column from a sequence: UPDATE t SET c = &lt;seq&gt;.</summary>
            internal static string UpdateColumnWithSequenceSql(string fullTableName, string columnName, string sequenceName, string sequenceSelect)
                => string.Format("UPDATE {0} SET {1} = {2}", fullTableName, columnName, sequenceSelect ?? sequenceName + ".NEXTVAL");
        }

        /// <summary>
        /// The script-logging connection. Its static list NotAllowedCallingAssembliesForUpgradeMode is filled from the
        /// hidden string table, so the type cannot be initialised without it.
        /// </summary>
        public partial class DBConnectionLogger
        {
            /// <summary>Set while a setup version is stored but not committed.</summary>
            private bool hasUncommittedSetupVersion;
            /// <summary>Dispose guard.</summary>
            private bool disposed;
            /// <summary>Nesting depth of SetSystemStatementType.</summary>
            private int systemStatementTypeDepth;

            private StatementType? currentStatementType;
            private bool scriptLoggedInDB;
            private bool logTransactionDirty;
            private bool setupInitialTransaction;
            internal bool suppressIfScriptIsDisabled;

            public string SetupType => callingAssemblyName;

            public bool IsInTransaction => transaction != null;

            /// <summary>Statements are written to the log tables only in the DbSaveDdl mode.</summary>
            public bool IsLoggingEnabled => DatabaseMode == DbMode.DbSaveDdl;

            /// <summary>Logging is enabled and a script is active.</summary>
            public bool IsLoggingActive => IsLoggingEnabled && ScriptLogger != null;

            internal bool IsSetupInitialTransaction => setupInitialTransaction;

            private IDbConnection GetOwningConnection() => Connection;

            internal void StartTransaction()
            {
                if (transaction == null)
                    transaction = Connection.BeginTransaction();
            }

            internal void CreateTransaction(StatementType statementType)
            {
                StartTransaction();
                SetStatementType(statementType);
                if (statementType == StatementType.BeginSetupInitial)
                    setupInitialTransaction = true;
            }

            internal void OpenLogTransaction(bool dirty)
            {
                StartTransaction();
                logTransactionDirty = dirty;
            }

            internal void CommitTransaction()
            {
                transaction?.Commit();
                transaction = null;
                logTransactionDirty = false;
                setupInitialTransaction = false;
            }

            internal void ClearLogTransaction()
            {
                transaction?.Rollback();
                transaction = null;
                logTransactionDirty = false;
            }

            internal void CloseLogTransaction() => CommitTransaction();

            internal void ReleaseSetupInitialTransaction() => setupInitialTransaction = false;

            internal bool GetLogTransactionDirty() => logTransactionDirty;

            /// <summary>Refuses to go on while the log transaction holds uncommitted statements of another script.</summary>
            internal void CheckLogTransactionDirty()
            {
                if (logTransactionDirty)
                    throw new InvalidOperationException("The log transaction holds statements that were not committed.");
            }

            internal void SetStatementType(StatementType statementType) => currentStatementType = statementType;

            internal void SetActiveScriptLogger(ScriptLogger scriptLogger) => SetScriptLogger(scriptLogger);

            internal void SkipScriptLogging() => UnsetScriptLogger();

            internal void SetScriptLoggedInDB() => scriptLoggedInDB = true;

            /// <summary>Records a statement of the given system type in the script details.</summary>
            internal void SaveStatementInDB(StatementType statementType)
            {
                SetStatementType(statementType);
                logTransactionDirty = true;
            }

            /// <summary>Commits the log transaction once the script is complete.</summary>
            internal void SaveOnCompletion()
            {
                if (IsInTransaction)
                    CommitTransaction();
            }

            internal void EndRequestAndSaveTransactionLogConditional()
            {
                if (scriptLoggedInDB)
                    SaveOnCompletion();
            }

            /// <summary>Logs a statement with its status, error and type; returns the details row id.</summary>
            internal int ExecNonQuery(string statement, StatementStatus status, string errorMessage, bool? objectNotFoundEx, StatementType statementType)
            {
                logTransactionDirty = true;
                return LogStatementIntoScriptDetails(statement, status, errorMessage, objectNotFoundEx, statementType);
            }

            /// <summary>Formats a statement for the script text and counts it.</summary>
            internal string CreateSqlStatement(string statement, StatementStatus status, bool execute, out int counter)
            {
                if (execute && !string.IsNullOrEmpty(statement))
                    ExecuteNonQuery(LogTransaction, statement);
                counter = ++LoggedStatementsCount;
                return statement;
            }

            internal void StoreSetupVersions()
            {
                EnsureSetupVersionIsInDb();
            }

            /// <summary>The statements that bring the log tables to this version (empty when they exist).</summary>
            internal void GetSetupInitialUpdateScript(out List<string> updateScript)
            {
                updateScript = new List<string>();
                if (!LogTablesExist())
                    CreateLogTables(out updateScript);
            }

            /// <summary>A disabled setup version stops further scripts.</summary>
            internal void HandleDisabledSetupVersion()
            {
                if (SetupVersion?.Status == ComponentStatus.Disabled)
                    throw new InvalidOperationException("The setup version " + SetupVersion + " is disabled.");
            }

            /// <summary>True when the connection's schema owner is not the connected user (no DDL rights).</summary>
            internal bool HasNoDatabaseOwnership()
                => !string.Equals(DefaultSchema, CurrentDatabaseUserName, StringComparison.OrdinalIgnoreCase);

            internal int? ExportFromVersionNumber() => SetupVersion?.VersionId;

            internal int? ExportToVersionNumber() => GetCurrentVersionIdFromDB();

            internal int? GetLastSetupVersionIdFromDB() => GetLastSetupVersionFromDB()?.VersionId;

            private SetupVersion GetExpectedSetupVersionFromDB(SetupVersion setupVersion) => GetLastSetupVersionFromDB02(setupVersion);

            /// <summary>Last known version of a setup type in this process, whether the assembly is linked to it, and whether one is pending.</summary>
            internal static (SetupVersion version, bool linkedToSetup, bool hasPending) GetLastSetupVersionInfo(string setupType, string callingAssemblyName)
            {
                lock (knownSetupVersions)
                {
                    knownSetupVersions.TryGetValue(setupType ?? string.Empty, out SetupVersion version);
                    bool linked = version != null && !NotAllowedCallingAssembliesForUpgradeMode.Contains(callingAssemblyName);
                    return (version, linked, version?.Status == ComponentStatus.Pending);
                }
            }

            private static readonly Dictionary<string, SetupVersion> knownSetupVersions = new Dictionary<string, SetupVersion>(StringComparer.OrdinalIgnoreCase);

            /// <summary>The version given by the caller (when all parts are given) and the assembly's own version.</summary>
            private (SetupVersion callingAssemblySetupVersion, SetupVersion assemblyPropertySetupVersion) GetSetupVersionFromPrmAssemblyAndFromAssemblyProperty(
                Assembly callingAssembly, int? revision, int? build, int? minor, int? major)
            {
                Version v = ProductOrFileVersion(callingAssembly) ?? callingAssembly.GetName().Version ?? new Version(0, 0, 0, 0);
                var fromAssembly = new SetupVersion(SetupType, v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0), ComponentStatus.Pending);
                var fromParameters = (major.HasValue && minor.HasValue && build.HasValue && revision.HasValue)
                    ? new SetupVersion(SetupType, major.Value, minor.Value, build.Value, revision.Value, ComponentStatus.Pending)
                    : fromAssembly;
                lock (knownSetupVersions)
                    knownSetupVersions[SetupType] = fromParameters;
                return (fromParameters, fromAssembly);
            }

            private void GetSetupVersions(Assembly callingAssembly, int? major, int? minor, int? build, int? revision)
                => SetSetupVersion(callingAssembly, revision, build, minor, major);

            /// <summary>(setup type names a Nornenia assembly, the module is a Nornenia assembly, the module is the script package manager).</summary>
            private static (bool, bool, bool) IsNorneniaAssembly(string setupType, string moduleName)
            {
                bool setupIsNornenia = string.Equals(setupType, NorneniaAssemblyFileName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(setupType, nameof(Nornenia.DB.SetupType.cyroRel), StringComparison.OrdinalIgnoreCase);
                bool moduleIsNornenia = string.Equals(moduleName, NorneniaAssemblyFileName, StringComparison.OrdinalIgnoreCase);
                bool moduleIsSpm = string.Equals(moduleName, SPMAssemblyFileName, StringComparison.OrdinalIgnoreCase);
                return (setupIsNornenia, moduleIsNornenia, moduleIsSpm);
            }

            private static int GetCustomDmlMaxLogCount()
            {
                string value = Environment.GetEnvironmentVariable(SettingCustomDmlMaxLogCount, EnvironmentVariableTarget.Machine);
                return int.TryParse(value, out int n) && n >= 0 ? n : 10;
            }

            private static bool GetWriteStackTraceInLogger()
            {
                string value = Environment.GetEnvironmentVariable(SettingWriteStackTraceInLogger, EnvironmentVariableTarget.Machine);
                return !bool.TryParse(value, out bool b) || b;
            }

            /// <summary>Marks scripts left Pending by a broken earlier run as Failed, so new scripts can start.</summary>
            private void SyncScriptTabIfAnyExMessagesInDs()
            {
                ScriptLogger.CheckScriptState(this, LogTransaction, DefaultSchema, false, false);
            }

            /// <summary>Name of the sequence that fills identity columns on Oracle.</summary>
            private string ColumnSequenceName() => DefaultSchema + ".IP_IDENTITY_SEQ";

            private string OracleSequenceSelectIdSql(DBColumn column) => ColumnSequenceName() + ".NEXTVAL";

            /// <summary>A free index name: IX_table_columns, cut to the allowed length.</summary>
            internal string GetNextIndexName(string tableName, string columns) => SuggestIndexName(tableName, columns);

            private string SuggestIndexName(string tableName, string columns)
            {
                string name = "IX_" + tableName + "_" + new string((columns ?? string.Empty).Where(char.IsLetterOrDigit).ToArray());
                int max = IsMSSQL ? 128 : 30;
                return name.Length > max ? name.Substring(0, max) : name;
            }

            // ScriptExecutionMode (DBAccess.DBConnectionLogger.Ddl.cs) and ScriptExecuteMode (DBAccess.DBConnectionLogger.cs) are one
            // concept from two passes; these hand the one on to the other.
            private static ScriptExecuteMode ToExecuteMode(ScriptExecutionMode mode) => mode == ScriptExecutionMode.Record ? ScriptExecuteMode.RecordOnly : ScriptExecuteMode.ExecuteOnly;
            private static ScriptExecutionMode ToExecutionMode(ScriptExecuteMode mode) => mode == ScriptExecuteMode.RecordOnly ? ScriptExecutionMode.Record : ScriptExecutionMode.Execute;

            private void ExecuteScript(IDbTransaction transaction, string sql, ref List<string> scriptText, ScriptExecutionMode mode)
                => ExecMode(transaction, sql, ref scriptText, ToExecuteMode(mode));

            private bool CreateTable(IDbTransaction transaction, DBTable table, ref List<string> scriptText, ScriptExecutionMode mode)
                => EnsureTable(transaction, table, ref scriptText, ToExecuteMode(mode));

            /// <summary>True when the table is already there (nothing to create).</summary>
            private bool PrepareTable(string fullTableName, IDbTransaction transaction, ScriptExecutionMode mode, ref List<string> scriptText)
                => TableExists(fullTableName, transaction);

            private void AddColumn(IDbTransaction transaction, string fullTableName, DBColumn column, ScriptExecuteMode mode, ref List<string> scriptText)
                => AddColumn(transaction, fullTableName, column, ToExecutionMode(mode), ref scriptText);

            private void AlterTableAddDefaultColumn(IDbTransaction transaction, string fullTableName, DBColumn column, ScriptExecuteMode mode, ref List<string> scriptText)
                => SetColumnDefault(transaction, fullTableName, column, ToExecutionMode(mode), ref scriptText);

            private bool AddForeignKey(DBForeignKeyColumn foreignKey, IDbTransaction transaction, ScriptExecuteMode mode, ref List<string> scriptText)
                => CreateForeignKey(foreignKey, transaction, ToExecutionMode(mode), ref scriptText);

            private bool AddTableIndex(DBIndex index, IDbTransaction transaction, ScriptExecuteMode mode, ref List<string> scriptText)
                => CreateIndex(index, transaction, ToExecutionMode(mode), ref scriptText);

            private void RenameColumn(IDbTransaction transaction, string fullTableName, string oldColumnName, string newColumnName, ref List<string> scriptText, bool recordOnly)
            {
                if (recordOnly)
                    (scriptText ??= new List<string>()).Add("rename " + fullTableName + "." + oldColumnName + " to " + newColumnName);
                else
                    base.RenameColumn(transaction, fullTableName, oldColumnName, newColumnName);
            }

            public partial class LoggerFactory
            {
                internal SetupModificationsVersionLogger GetSetupModificationsVersionLogger(Assembly assembly)
                    => (SetupModificationsVersionLogger)new SetupModificationsVersionLogger(connection, assembly).Begin();

                internal SetupInitialScriptLogger GetSetupInitialScriptLogger(string setupName, int major, int minor, int build, int revision, Assembly assembly)
                    => BeginSetupInitialScript(setupName, major, minor, build, revision, assembly);
            }
        }
    }
}
