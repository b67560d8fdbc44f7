using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Data.Common;
using System.Xml.Serialization;
#if !(ORACLE11)
using Oracle.ManagedDataAccess.Client;
#elif !(ORACLE11)
using Oracle.DataAccess.Client;
#endif
using System.Diagnostics;
#if NET45
using System.Runtime.Serialization;
#endif

namespace Nornenia.DB
{
    /// <summary>
    /// API providing access to DB functionality. This class acts as Facade between the application and the DB access layer.
    /// </summary>
    public partial class DBAccess : MarshalByRefObject
    {
        

        /// <summary>
        /// Defines the exception that is thrown to indicate that the database restriction mode does not support
        /// the attempted operation.
        /// </summary>
        public class InvalidDbModeException : System.InvalidOperationException
        {
            /// <summary>
            /// Generic Message Template
            /// </summary>
            const string DefaultMessage = "The current database restriction mode is not supporting the given operation.";
            /// <summary>
            /// Constructor
            /// </summary>
            public InvalidDbModeException() : this("database") { }
            /// <summary>
            /// Constructor allowing a specific operation description
            /// </summary>
            /// <param name="operation">The desired operation description.</param>
            public InvalidDbModeException(string operation) : base(DefaultMessage + operation) { }

#if NET45
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="info">StreamingContext</param>
            /// <param name="context">SerializationInfo</param>
            protected InvalidDbModeException(SerializationInfo info, StreamingContext context)
                : base(info, context) { }
#endif
        }

        /// <summary>
        /// Script information for the setup version setup initial script.
        /// </summary>
        public partial class SetupInitialScriptLogger : ScriptLogger
        {
            System.Reflection.Assembly callingAssembly;

            internal SetupInitialScriptLogger(
                DBConnectionLogger connection, string setupType, int major, int minor, int build, int revision, System.Reflection.Assembly callingAssembly)
                : base(connection, new SetupVersion(setupType, major, minor, build, revision, ComponentStatus.Pending), ScriptType.SetupInitial)
            {
                if (callingAssembly == null)
                {
                    throw new ArgumentNullException(nameof(callingAssembly));
                }

                this.callingAssembly = callingAssembly;
                this.callingProcess = Process.GetCurrentProcess().ProcessName;
            }

            string callingProcess;
            string callingAssemblyName { get { return callingAssembly.ManifestModule.Name.ToLower(); } }

            #region Is Committed

            /// <summary>
            /// Check, if the script was committed.
            /// </summary>
            protected bool isInitialCommitted { get; private set; }

            /// <summary>
            /// Check, if the script was set to failed.
            /// </summary>
            protected bool isInitialFailedScript { get; private set; }

            /// <summary>
            /// Check, if the script was logged in DB.
            /// </summary>
            internal bool isLogged { get; private set; }

            #endregion
            // the latest setup version in database
            private (int? VersionId, bool InsertNecessary) VerifySetupVersion()
            {
                DBConnectionLogger logger = ConnectionLogger;
                SetupVersion setupVersion = logger.GetLastSetupVersionFromDB();
                string errorMessage = string.Empty;

                if (logger.DatabaseMode == DbMode.DbNoDdl)
                {
                    if (setupVersion == null)
                    {
                        errorMessage = $"There is no version present in DB for current setup type [{this.SetupVersion.SetUpType}]. " +
                                       $"The DB works with DbMode [DbNoDdl]. " +
                                       $"A setup creates the setup version rows, with setup initial script.";
                    }
                    else if (this.SetupVersion.VersionNr < setupVersion?.VersionNr)
                    {
                        errorMessage = $"The current assembly setup type [{setupVersion.SetUpType}] " +
                                       $"is higher than the given setup type [{this.SetupVersion.SetUpType}" +
                                       $"]. The current assembly cannot work with the version in DB!";
                    }
                    else if (this.SetupVersion.VersionNr > setupVersion?.VersionNr)
                    {
                        errorMessage = $"The current assembly setup type [{setupVersion.SetUpType}] " +
                                       $"is lower than the given setup type [{this.SetupVersion.SetUpType}" +
                                       $"]. The current assembly cannot work with the version in DB!";
                    }
                    else
                    {
                        if (setupVersion != null)
                        {
                            if (setupVersion.Status == ComponentStatus.Disabled)
                            {
                                errorMessage = $"The current setup type [{setupVersion.SetUpType}] is marked as {setupVersion.Status}.";
                            }
                            else
                            {
                                // found same version
                                return (setupVersion.VersionId, false);
                            }
                        }
                    }
                }
                // All other (DBMode)
                else
                {
                    if (this.SetupVersion.VersionNr < setupVersion?.VersionNr)
                    {
                        errorMessage = $"The DB setup type [{setupVersion.SetUpType}] " +
                                        $"is higher than the given setup type [{this.SetupVersion.SetUpType}" +
                                        $"]. The setup version has to be equal or in future i.e. setup initial script in its Commit";
                    }
                    else if (setupVersion != null && setupVersion.Status == ComponentStatus.Disabled)
                    {
                        errorMessage = $"The current setup type [{setupVersion.SetUpType}] is marked as {setupVersion.Status}.";
                    }
                    else if (this.SetupVersion.VersionNr == setupVersion?.VersionNr)
                    {
                        return (setupVersion.VersionId, false);
                    }
                    else
                    {
                        return (setupVersion?.VersionId, true);
                    }
                }

                Log.Error(errorMessage);
                throw new VersionNotFoundException(errorMessage);
            }

            /// <summary>
            /// Method to verify the database state.
            /// When the database mode is not 'DbSaveDdl', the method returns without any checking.
            /// In mode 'DbSaveDdl' the method calls the database and verifies the setup versions of the connection's setup type.
            /// </summary>
            /// <param name="callingAssembly">The assembly, that is calling this method. Use 'Executing Assembly' for value.</param>
            /// <param name="connection">The DB Connection to check.</param>
            /// <param name="transaction">A transaction, that is active to select from table.</param>
            /// <param name="throwException">Indicate if the method should throw exceptions or only return value.</param>
            public static void CheckSetupVersionsState(System.Reflection.Assembly callingAssembly, DBConnectionLogger connection, IDbTransaction transaction = null, bool throwException = true)
            {
                string callingAssemblyName = callingAssembly.ManifestModule.Name.ToLower();

                // check for disabled setup versions
                SetupInitialScriptLogger.SetSetupPrivesVersionsInDB(connection, transaction, ComponentStatus.Disabled, true);

                // Now get the last valid setup version, to verify if we have an unprocessed setup initial script
                var (_, linkedToSetup, hasPending) = DBConnectionLogger.GetLastSetupVersionInfo(connection.SetupType, callingAssemblyName);

                if (!linkedToSetup || hasPending)
                {
                    SetupInitialScriptLogger.SetSetupPrivesVersionsInDB(connection, transaction, ComponentStatus.Pending, throwException);
                }
            }

            private bool IsInitialScriptLoggedInDB(DBConnectionLogger connection, int setupVersionId)
            {
                using (NorneniaDBCommand cmd = connection.CreateCommand(connection.LogTransaction))
                {
                    cmd.CommandText = "select 1 from " + connection.ScriptTab.TableName +
                                      " where VERSION_ID=" + cmd.AddParameterIn(connection.ScriptTab.VERSION_ID, setupVersionId) +
                                      " and SCRIPT_TYPE=" + cmd.AddParameterIn(connection.ScriptTab.SCRIPT_TYPE, (int)ScriptType.SetupInitial);

                    this.isLogged = null != cmd.ExecuteScalar();
                    return this.isLogged;
                }
            }

            /// <summary>
            /// This method checks, if there are setup versions of the connection's setup type with the given status in DB.
            /// </summary>
            /// <param name="connection">The DB connection to check.</param>
            /// <param name="transaction">The transaction to select with.</param>
            /// <param name="setupVersionStatus">The setup version status to look for.</param>
            /// <param name="throwException">Indicate if the method should throw exceptions.</param>
            private static void SetSetupPrivesVersionsInDB(DBConnectionLogger connection, IDbTransaction transaction, ComponentStatus setupVersionStatus, bool throwException)
            {
                // Check only for DbSaveDdl, because in that mode all Statement are directly send to DB, the setup lines are directly send to DB.
                if (connection.DatabaseMode != DbMode.DbSaveDdl)
                {
                    return;
                }

                try
                {
                    using (NorneniaDBCommand cmd = connection.CreateCommand(transaction))
                    {
                        cmd.CommandText = "select 1 from " + connection.SetupVersionTab.TableName +
                                          " where SETUP_TYPE=" + cmd.AddParameterIn(connection.SetupVersionTab.SETUP_TYPE, connection.SetupType) +
                                          " and STATUS=" + cmd.AddParameterIn(connection.SetupVersionTab.STATUS, (int)setupVersionStatus);

                        int? setupVersionId = ConvertValue<int?>(cmd.ExecuteScalar());
                        if (setupVersionId != null)
                        {
                            string exceptionMessage = (setupVersionStatus == ComponentStatus.Disabled)
                                ? $"There is no only-the-last setup version in DB, this comes from a bad setup initial script implementation! " +
                                $"The previous version with id {setupVersionId} has to be set to disabled. The setup initial script failed."
                                : (setupVersionStatus == ComponentStatus.Pending)
                                    ? $"The setup version with id {setupVersionId} is still pending in DB. " +
                                    $"Please finish or disable the setup version with id {setupVersionId}."
                                    : string.Empty;

                            if (throwException)
                            {
                                throw new OperationCanceledException(exceptionMessage);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    if (throwException)
                    {
                        throw;
                    }
                }
            }

            /// <summary>
            /// Method to log the setup version for loaded assembly. The setup version is needed to verify the database status each time, the program is started.
            /// Returns the new logged setup version id.
            /// </summary>
            /// <returns>A ValueTuple with the logged or selected setup version id and as second item a formatted script executed.</returns>
            private (int setupVersionId, string stmt) LogSetupVersionToDB()
            {
                // check if the setup version already exists, if so, do nothing and return the id
                SetupVersion existingSetupVersion = ConnectionLogger.GetLastSetupVersionFromDB(version: this.SetupVersion);
                if (existingSetupVersion != null)
                {
                    this.SetupVersion.Status = existingSetupVersion.Status;
                    return (existingSetupVersion.VersionId.GetValueOrDefault(), null);
                }

                int setupVersionId = 0;
                using (NorneniaDBCommandBuilder.Insert cmd = ConnectionLogger.CreateInsert(ConnectionLogger.LogTransaction, ConnectionLogger.SetupVersionTab.TableName))
                {
                    Guid scriptGUID = Guid.NewGuid();

                    if (ConnectionLogger.IsMSSQL)
                    {
                        using (NorneniaDBCommand c = ConnectionLogger.CreateCommand(ConnectionLogger.LogTransaction, "use " + ConnectionLogger.DefaultSchema + "; select next value for SEQU_NORNENIA_PLATFORM_TABS"))
                        {
                            setupVersionId = Convert.ToInt32(c.ExecuteScalar());
                        }
                    }
                    else
                    {
                        using (NorneniaDBCommand c = ConnectionLogger.CreateCommand(ConnectionLogger.LogTransaction, "select " + ConnectionLogger.DefaultSchema + ".SEQU_NORNENIA_PLATFORM_TABS.nextval from dual"))
                        {
                            setupVersionId = Convert.ToInt32(c.ExecuteScalar());
                        }
                    }

                    cmd.AddValue(ConnectionLogger.SetupVersionTab.ID, setupVersionId);
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.MAJOR, SetupVersion.Major);
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.MINOR, SetupVersion.Minor);
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.BUILD, SetupVersion.Build);
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.REVISION, SetupVersion.Revision);
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.VERSION_GUID, scriptGUID.ToString());
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.SETUP_TYPE, ConnectionLogger.SetupType);
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.CREATED_FROM_PROCESS, this.callingProcess);
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.CREATED_FROM_ASSEMBLY, this.callingAssemblyName);
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.STATUS, (int)ComponentStatus.Pending);
                    cmd.AddValue(ConnectionLogger.SetupVersionTab.PREVIOUS_VERSION_ID, ConnectionLogger.GetLastSetupVersionIdFromDB());
                    cmd.TurnOffLoggingCheck();

                    cmd.Execute();

                    return (setupVersionId, cmd.CreateExecutableSqlStatement());
                }
            }
        }

        /// <summary>
        /// Script information for the setup version setup final script.
        /// </summary>
        internal class SetupFinalScriptLogger : ScriptLogger
        {
            System.Reflection.Assembly callingAssembly;

            internal SetupFinalScriptLogger(DBConnectionLogger connection, System.Reflection.Assembly callingAssembly)
                : base(connection, connection.SetupVersion, ScriptType.SetupFinal)
            {
                if (callingAssembly == null)
                {
                    throw new ArgumentNullException(nameof(callingAssembly));
                }

                this.callingAssembly = callingAssembly;
            }

            string callingAssemblyName { get { return callingAssembly.ManifestModule.Name.ToLower(); } }

            /// <summary>
            /// Check, if the script was committed.
            /// </summary>
            protected bool isFinalCommitted { get; private set; }

            /// <summary>
            /// Check, if the script was set to failed.
            /// </summary>
            protected bool isFinalFailedScript { get; private set; }

            /// <summary>
            /// Verifies, that the setup version of this script exists in DB and has a valid status.
            /// </summary>
            private void CheckSetupVersionInDB()
            {
                using (NorneniaDBCommand cmd = ConnectionLogger.CreateCommand(ConnectionLogger.LogTransaction))
                {
                    cmd.CommandText = "select STATUS from " + ConnectionLogger.SetupVersionTab.TableName +
                                      " where ID=" + cmd.AddParameterIn(ConnectionLogger.SetupVersionTab.ID, this.SetupVersion.VersionId);

                    object status = cmd.ExecuteScalar();
                    if (status == null)
                    {
                        throw new InvalidOperationException(string.Format("The setup version with id {0} was not found in DB.", this.SetupVersion.VersionId));
                    }

                    if (this.SetupVersion.Status == ComponentStatus.Enabled)
                    {
                        return;
                    }

                    if (ConvertValue<int>(status) != 0)
                    {
                        throw new InvalidOperationException(string.Format("The setup version with id {0} has an invalid status in DB.", this.SetupVersion.VersionId));
                    }
                }
            }

            internal override IScriptLogger BeginScript()
            {
                if (ConnectionLogger.DatabaseMode != DbMode.DbSaveDdl)
                {
                    ConnectionLogger.SkipScriptLogging();
                    return this;
                }

                CheckSetupVersionInDB();

                // Log the Begin Script statement.
                ConnectionLogger.SaveStatementInDB(StatementType.BeginSetupFinal);

                base.BeginScript();

                ConnectionLogger.SetScriptLoggedInDB();

                return this;
            }

            /// <summary>
            /// Commits the setup final script and enables the setup version.
            /// </summary>
            /// <param name="description">An optional description.</param>
            public override void CommitScript(string description = null)
            {
                if (this.isFinalFailedScript)
                {
                    throw new InvalidOperationException(string.Format("The script '{0}' with id {1} was already set to failed and cannot be committed.",
                        this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
                }

                if (this.isFinalCommitted)
                {
                    throw new InvalidOperationException(string.Format("The script '{0}' with id {1} was already committed.",
                        this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
                }

                if (!ConnectionLogger.IsLoggingActive || ConnectionLogger.DatabaseMode != DbMode.DbSaveDdl)
                {
                    ConnectionLogger.ClearLogTransaction();
                    this.isFinalCommitted = true;
                    return;
                }

                ConnectionLogger.SaveStatementInDB(StatementType.CommitSetupFinal);
                UpdateSetupVersionStatus(ComponentStatus.Enabled, null);

                if (ConnectionLogger.DatabaseMode == DbMode.DbSaveDdl)
                {
                    base.CommitScript(description);
                }

                ConnectionLogger.SetScriptLoggedInDB();
                this.isFinalCommitted = true;
            }

            /// <summary>
            /// Sets the setup final script to failed.
            /// </summary>
            /// <param name="errorMessage">The error message.</param>
            public override void SetAsFailed(string errorMessage)
            {
                SetAsFailed(errorMessage, null);
            }

            /// <summary>
            /// Sets the setup final script to failed and disables the setup version.
            /// </summary>
            /// <param name="errorMessage">The error message.</param>
            /// <param name="stackTrace">The stack trace.</param>
            public override void SetAsFailed(string errorMessage, string stackTrace)
            {
                if (this.isFinalCommitted)
                {
                    throw new InvalidOperationException(string.Format("The script '{0}' with id {1} was already committed and cannot be set to failed.",
                        this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
                }

                if (this.isFinalFailedScript)
                {
                    throw new InvalidOperationException(string.Format("The script '{0}' with id {1} was already set to failed.",
                        this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
                }

                if (!ConnectionLogger.IsLoggingActive || ConnectionLogger.DatabaseMode != DbMode.DbSaveDdl)
                {
                    ConnectionLogger.ClearLogTransaction();
                    this.isFinalFailedScript = true;
                    return;
                }

                ConnectionLogger.SaveStatementInDB(StatementType.SetAsFailedSetupFinal);
                UpdateSetupVersionStatus(ComponentStatus.Disabled, errorMessage);
                ConnectionLogger.SetScriptLoggedInDB();
                this.isFinalFailedScript = true;
            }

            /// <summary>
            /// Updates the status of the setup version in DB.
            /// </summary>
            /// <param name="status">The new status.</param>
            /// <param name="errorMessage">The error message, saved when the status is Disabled.</param>
            private void UpdateSetupVersionStatus(ComponentStatus status, string errorMessage = null)
            {
                if (ConnectionLogger.DatabaseMode == DbMode.DbNoDdl)
                {
                    return;
                }

                using (DBCommandBuilderLogger.Update update = ConnectionLogger.CreateUpdateLogger(ConnectionLogger.LogTransaction, ConnectionLogger.SetupVersionTab.TableName))
                {
                    update.AddConditionEqual(ConnectionLogger.SetupVersionTab.ID.Name, this.SetupVersion.VersionId);
                    update.AddSet(ConnectionLogger.SetupVersionTab.STATUS, (int)status);

                    if (status == ComponentStatus.Disabled)
                    {
                        update.AddSet(ConnectionLogger.SetupVersionTab.ERROR_MESSAGE, errorMessage);
                    }

                    if (update.Execute() == 0)
                    {
                        throw new InvalidOperationException(string.Format("The setup version with id {0} could not be updated in DB.", this.SetupVersion.VersionId));
                    }
                }

                if (status == ComponentStatus.Disabled)
                {
                    ConnectionLogger.HandleDisabledSetupVersion();
                }
            }
        }

        /// <summary>
        /// Script information for the package script.
        /// </summary>
        public class PackageScriptLogger : ScriptLogger
        {
            internal PackageScriptLogger(DBConnectionLogger connection)
                : base(connection, ScriptType.Package)
            { }

            internal override IScriptLogger BeginScript()
            {
                // Log the Begin Script statement.
                ConnectionLogger.SaveStatementInDB(StatementType.BeginPackage);

                // call the base BeginScript -> mainly logs the Script (if not done yet) and the first ScriptHistory.
                base.BeginScript();

                // update the status of the script to 'Enabled' and the 'LogTransaction' to null.
                SetAsEnabled();
                ConnectionLogger.SetScriptLoggedInDB();

                return this;
            }

        }

        /// <summary>
        /// Script information for the general script.
        /// </summary>
        public partial class ScriptLogger : ScriptInfo, IScriptLogger, IDisposable
        {
            static public void CheckScriptStatementsState(NorneniaDBConnection connection, IDbTransaction transaction,
                StatementStatus status, string schema, bool throwException = true)
            {
                // Check only for DbSaveDdl, because in that mode all Statement are directly send to DB, the setup lines are directly send to DB.
                if (connection.DatabaseMode != DbMode.DbSaveDdl)
                {
                    return;
                }

                try
                {
                    string effectiveSchema = (connection as DBConnectionLogger)?.DefaultSchema ?? schema;

                    using (NorneniaDBCommand cmd = connection.CreateCommand(transaction))
                    {
                        cmd.CommandText = "select 1 from " + effectiveSchema + ".SCRIPT_STATEMENTS" +
                                          " where STATEMENT_STATUS=" + cmd.AddParameterIn(CommonDBParameterName.STATEMENT_STATUS, DbType.Int32, (int)status);

                        int? stmNrFailed = ConvertValue<int?>(cmd.ExecuteScalar());
                        if (stmNrFailed.HasValue)
                        {
                            string message = (status == StatementStatus.Failed)
                                ? $"There are {stmNrFailed} failed statements in the table 'SCRIPT_STATEMENTS', because i.e. the script execution was cancelled or stopped without setting all statements to failed or enabled accordingly."
                                : string.Empty;

                            if (throwException)
                            {
                                throw new OperationCanceledException(message);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    if (throwException)
                    {
                        throw;
                    }
                }
            }

            /// <param name="disposing">true if being called from a dispose method, false if being called from a finalizer</param>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        if ((!this.isCommitted) && (!this.isFailedScript))
                        {
                            string msg = string.Format("The script is obviously not explicit committed or set to failed in the script code. Now the Dispose() was called and sets the script to failed by default. ['{0}' with id {1}].", this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault());
                            string stackTrace = new StackTrace().ToString();

                            this.SetAsFailed(msg, stackTrace);
                        }
                    }

                    disposed = true;
                }
            }

            /// <summary>
            /// Dispose implementation of the IDisposable interface.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Get last Section Id from Database
            /// </summary>
            /// <returns>Int SectionId</returns>
            private int GetScriptSectionIdForScriptType()
            {
                using (var c = ConnectionLogger.CreateCommand(ConnectionLogger.LogTransaction, 
                    ConnectionLogger.IsMSSQL
                        ? "use " + ConnectionLogger.DefaultSchema + "; select next value for SEQU_NORNENIA_PLATFORM_TABS"
                        : "select " + ConnectionLogger.DefaultSchema + ".SEQU_NORNENIA_PLATFORM_TABS.nextval from dual"))
                {
                    return Convert.ToInt32(c.ExecuteScalar());
                }
            }
        }
    }
}
