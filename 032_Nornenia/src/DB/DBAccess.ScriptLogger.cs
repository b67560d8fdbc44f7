/*
 * In DbSaveDdl mode, records each script run as a row in the IP_SCRIPT table through the
 * connection logger that this script logger shares with its caller. BeginScript inserts a Pending
 * row with a new id and GUID, commits it and registers this logger as the connection's active
 * script. CommitScript or SetAsFailed then moves that row to Enabled or Disabled through
 * SetEnabledOnCommit, and AppendError can add more error text before either happens. Outside
 * DbSaveDdl these methods skip the table and mostly just manage the log transaction and flags. The
 * static CheckScriptState reports earlier Pending or Disabled rows, and AnythingToExport tests the
 * lowest non-enabled id. A logger can be committed or failed once, and never both.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Diagnostics;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using Serilog;

namespace Nornenia.DB
{
    public partial class DBAccess : MarshalByRefObject
    {

        /// <summary>
        /// API for logging scipt execution.
        /// </summary>
        public partial class ScriptLogger : ScriptInfo, IScriptLogger, IDisposable
        {
            #region Private


            /// <summary>
            /// Opens a script record and returns this logger so calls can be chained. Outside
            /// DbSaveDdl no row is written and the script id is set to 0. In DbSaveDdl the
            /// IP_SCRIPT row is inserted and committed. A plain ScriptLogger whose
            /// CreateScriptOnDemand flag is off only sets that flag and returns without writing a
            /// row. Derived types, or a plain logger whose flag is already set, clear the flag and
            /// go on.
            /// </summary>
            internal virtual IScriptLogger BeginScript()
            {
                // When no transaction is open and creation is not on demand, this starts the
                // transaction before registering as the active script logger.
                if (this.ConnectionLogger.IsInTransaction == false)
                {
                    if (!this.CreateScriptOnDemand)
                    {
                        this.ConnectionLogger.StartTransaction();
                    }
                }

                // Registered before any row exists, so the connection sees this logger even on the
                // early returns below; it is registered again once the new id is known.
                this.ConnectionLogger.SetActiveScriptLogger(this);

                // Outside DbSaveDdl the script table is never read or written; only the
                // transaction and flag handling below run.
                if (this.ConnectionLogger.DatabaseMode != DbMode.DbSaveDdl)
                {
                    // In this branch a logger that is not on demand asks for a transaction again
                    // after registering.
                    if (!this.CreateScriptOnDemand)
                    {
                        this.ConnectionLogger.StartTransaction();
                    }

                    if (this.GetType() == typeof(ScriptLogger))
                    {
                        if (!this.CreateScriptOnDemand)
                        {
                            this.SetCreateScriptOnDemandFlag();
                            return this;
                        }
                    }

                    if (this.CreateScriptOnDemand)
                    {
                        this.ClearCreateScriptOnDemandFlag();
                    }

                    // Zero is used here because no IP_SCRIPT row is written in this mode.
                    this.SetScriptId(0);
                    return this;
                }
                int? versionId;
                int i;
                string cmdLog;
                {
                    // A connection that already carries a script id is rejected, with a warning
                    // log and InvalidOperationException, so a second script cannot start on it.
                    int? _ScriptId = this.ConnectionLogger.ScriptId;
                    if (_ScriptId.HasValue)
                    {
                        string msg = "SCRIPTID_MUST_BE_INITIALLY_NULL";
                        DBAccess.Logger.Warning(msg);
                        throw new InvalidOperationException(msg);
                    }

                    // Pending rows do not throw here, because throwExceptionOnPending keeps its
                    // false default. A Disabled row throws OperationCanceledException unless the
                    // connection's suppressIfScriptIsDisabled is set.
                    CheckScriptState(this.ConnectionLogger, this.ConnectionLogger.LogTransaction, null, throwExceptionOnDisabled: !this.ConnectionLogger.suppressIfScriptIsDisabled);

                    versionId = this.ConnectionLogger.ExportFromVersionNumber();

                    // The export-from version wins; when it is null the export-to version is used,
                    // and when both are null the run stops before anything is inserted. Example:
                    // from null and to 7 give versionId 7.
                    versionId = versionId ?? this.ConnectionLogger.ExportToVersionNumber() ?? throw new ApplicationException("toVersionValue cannot be null.");
                }

                // Repeats the StartTransaction request after the version lookup, under the same
                // CreateScriptOnDemand rule.
                if (this.CreateScriptOnDemand == false)
                {
                    this.ConnectionLogger.StartTransaction();
                }


                if (this.GetType() == typeof(ScriptLogger))
                {
                    if (this.CreateScriptOnDemand == false)
                    {
                        // If this is plain ScriptLogger (not custom or derived type), then act as a single script.
                        SetCreateScriptOnDemandFlag();
                        return this;
                    }
                }

                // From here on the flag is off, so a later BeginScript on this logger takes the
                // non-on-demand paths again.
                if (this.CreateScriptOnDemand)
                {
                    ClearCreateScriptOnDemandFlag();
                }


                // Tags the insert that follows as a BeginScript statement on the connection
                // logger.
                this.ConnectionLogger.SetStatementType(StatementType.BeginScript);

                i = 0;
                // cmdLog stays empty when the failure happens before the insert SQL is built, so
                // the catch block then passes an empty statement on.
                cmdLog = string.Empty;
                try
                {
                    // The insert runs on LogTransaction, the same transaction used for the MAX(ID)
                    // read and committed below.
                    using (NorneniaDBCommandBuilder.Insert insertIP_SCRIPT = this.ConnectionLogger.CreateInsert(this.ConnectionLogger.LogTransaction, this.ConnectionLogger.ScriptTab.TableName))
                    {
                        // The GUID is stored as text and gives the row an identity besides the
                        // numeric id.
                        Guid script_guid = Guid.NewGuid();
                        
                        // On MSSQL the id is the current MAX(ID) plus one. On other databases
                        // GetNextScriptId supplies it. An empty table yields 1, because
                        // Convert.ToInt32 turns DBNull into 0.
                        if (this.ConnectionLogger.IsMSSQL)
                        {
                            using (NorneniaDBCommand command = this.ConnectionLogger.CreateCommand(this.ConnectionLogger.LogTransaction, "SELECT MAX(ID) FROM \"" + this.ConnectionLogger.DefaultSchema + "\".\"IP_SCRIPT\""))
                            {
                                // Example: MAX(ID) of 41 gives id 42.
                                i = Convert.ToInt32(command.ExecuteScalar()) + 1;
                            }
                        }
                        else
                        {
                            i = this.GetNextScriptId();
                        }

                        insertIP_SCRIPT.AddValue(this.ConnectionLogger.ScriptTab.ID, i);

                        insertIP_SCRIPT.AddValue(this.ConnectionLogger.ScriptTab.SCRIPT_GUID, script_guid.ToString());

                        // Built-in script types store both the enum number and its name. Custom
                        // stores only the custom type name plus the customFileName suffix and
                        // leaves SCRIPT_TYPE unset.
                        if (this.ScriptType != ScriptType.Custom)
                        {
                            insertIP_SCRIPT.AddValue(this.ConnectionLogger.ScriptTab.SCRIPT_TYPE, (int)this.ScriptType);
                            insertIP_SCRIPT.AddValue(this.ConnectionLogger.ScriptTab.SCRIPT_TYPE_NAME, this.ScriptType.ToString());
                        }
                        else
                        {
                            insertIP_SCRIPT.AddValue(this.ConnectionLogger.ScriptTab.SCRIPT_TYPE_NAME, this.CustomScriptTypeName);
                            insertIP_SCRIPT.AddValue(this.ConnectionLogger.ScriptTab.CUSTOM_FILE_NAME_SUFFIX, customFileName);
                        }
                        

                        // versionId cannot be null here, since the null case threw above.
                        insertIP_SCRIPT.AddValue(this.ConnectionLogger.ScriptTab.VERSION_ID, versionId);

                        // New rows start as Pending; SetEnabledOnCommit later moves them to
                        // Enabled or Disabled, and CheckScriptState reports a leftover Pending
                        // row.
                        insertIP_SCRIPT.AddValue(this.ConnectionLogger.ScriptTab.STATUS, (int)ComponentStatus.Pending);
                        insertIP_SCRIPT.AddValue(this.ConnectionLogger.ScriptTab.DETAILS_COUNT, this.ConnectionLogger.ScriptDetailsCount);
                        // The executable SQL text is captured before Execute, so the catch block
                        // still has it if the insert throws.
                        cmdLog = insertIP_SCRIPT.CreateExecutableSqlStatement();
                        // Logging checks are switched off for this insert; its SQL text is handled
                        // through cmdLog after the commit instead.
                        insertIP_SCRIPT.TurnOffLoggingCheck();
                        int cnt = insertIP_SCRIPT.Execute();
                        // The id is stored only after the row exists, and the logger is registered
                        // again so the connection sees the new id.
                        this.SetScriptId(i);
                        this.ConnectionLogger.SetActiveScriptLogger(this);
                        // LogFirstXOnly scripts end the request through
                        // EndRequestAndSaveTransactionLogConditional. Every other type commits, so
                        // the Pending row is committed before BeginScript returns.
                        if (this.ScriptType == Nornenia.DB.ScriptType.LogFirstXOnly)
                        {
                            this.ConnectionLogger.EndRequestAndSaveTransactionLogConditional();
                        }
                        else
                        {
                            this.ConnectionLogger.CommitTransaction();
                        }

                        // A non-delayed script passes the insert text to ExecNonQuery as an
                        // Executed custom statement; a delayed one keeps it in DelayedScript
                        // instead.
                        if (isDelayedScript == false)
                        {
                            this.ConnectionLogger.ExecNonQuery(cmdLog, StatementStatus.Executed, null, null, StatementType.CustomStatement);
                        }
                        else
                        {
                            this.DelayedScript = cmdLog;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // On failure the same split applies, with the Failed status and the exception
                    // text. The exception is then rethrown so the caller still sees it.
                    if (isDelayedScript == false)
                    {
                        this.ConnectionLogger.ExecNonQuery(cmdLog, StatementStatus.Failed, ex.ToString(), null, StatementType.CustomStatement);
                    }
                    else
                    {
                        this.DelayedScript = cmdLog;
                    }

                    throw;
                }

                // Runs after the try block, so any failure above skips it.
                this.ConnectionLogger.CheckLogTransactionDirty();
                return this;
            }

            /// <summary>
            /// Commits the script execution result, i.e. will mark the script as a <see cref="ComponentStatus.Enabled"/>.
            /// </summary>
            public virtual void CommitScript(string description = null)
            {
                // State checks come first: committing a failed logger, or committing twice,
                // asserts in debug builds and then throws InvalidOperationException.
                if (this.isFailedScript == true)
                {
                    string msfFormatString = "SCRIPT_{0}_ID_{1}_ALREADY_SET_AS_FAILED_CANNOT_COMMIT";
                    // Debug.Assert stops debug builds here; release builds go on to the exception
                    // with the same text.
                    Debug.Assert(false, string.Format(msfFormatString, this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));

                    throw new InvalidOperationException(string.Format(msfFormatString, this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
                }

                if (this.isCommitted == false)
                {
                    // With logging disabled no row is updated; the logger only calls
                    // SaveOnCompletion and marks itself committed.
                    if (!ConnectionLogger.IsLoggingEnabled)
                    {
                        this.ConnectionLogger.SaveOnCompletion();
                        isCommitted = true;
                        return;
                    }

                    ConnectionLogger.SetStatementType(StatementType.CommitScript);

                    // Sets STATUS to Enabled and writes the description. SetEnabledOnCommit opens
                    // and closes the log transaction itself.
                    this.SetEnabledOnCommit(ComponentStatus.Enabled, true, description);

                    // Order: dirty check, commit, then SaveOnCompletion. The committed flag is set
                    // only if all three return without throwing, so after a failure isCommitted is
                    // still false and CommitScript can be called again.
                    ConnectionLogger.CheckLogTransactionDirty();
                    ConnectionLogger.CommitTransaction();
                    this.ConnectionLogger.SaveOnCompletion();
                    isCommitted = true;
                    return;
                }

                // Reached only when isCommitted is already true.
                string formatString = "SCRIPT_{0}_ID_{1}_ALREADY_COMMITTED";
                Debug.Assert(false, string.Format(formatString, this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
                
                throw new InvalidOperationException(string.Format(formatString, this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
            }

            /// <summary>
            /// Marks the row Enabled without touching DESCRIPTION and without the dirty check.
            /// Unlike CommitScript it sets no flag and commits no transaction.
            /// </summary>
            protected void SetAsEnabled()
            {
                SetEnabledOnCommit(ComponentStatus.Enabled, false, checkLogTransactionDirty: false);
            }


            /// <summary>
            /// Sets the script execution result as failed, i.e. will mark the script as a <see cref="ComponentStatus.Disabled"/>.
            /// </summary>
            /// <param name="errorMessage">Error message describing the failure.</param>
            public virtual void SetAsFailed(string errorMessage)
            {
                // Passes no stack trace, so SetEnabledOnCommit captures the current stack when
                // WriteStackTraceInLogger is on.
                SetAsFailed(errorMessage, null);
            }


            /// <summary>
            /// Sets the script execution result as failed, i.e. will mark the script as a <see cref="ComponentStatus.Disabled"/>.
            /// </summary>
            /// <param name="errorMessage">Error message describing the failure.</param>
            /// <param name="stackTrace"><see cref="StackTrace"/> of the error being reported.</param>
            public virtual void SetAsFailed(string errorMessage, string stackTrace)
            {
                // A committed logger cannot be failed; this mirrors the failed check in
                // CommitScript.
                if (this.isCommitted == true)
                {
                    string msfFormatString = "SCRIPT_{0}_ID_{1}_ALREADY_SET_AS_COMMITTED_CANNOT_SET_AS_FAILED";
                    Debug.Assert(false, string.Format(msfFormatString, this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));

                    throw new InvalidOperationException(string.Format(msfFormatString, this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
                }

                if (this.isFailedScript == false)
                {
                    // With logging disabled, as in CommitScript, only SaveOnCompletion runs and
                    // the failed flag is set.
                    if (!ConnectionLogger.IsLoggingEnabled)
                    {
                        this.ConnectionLogger.SaveOnCompletion();
                        isFailedScript = true;
                        return;
                    }

                    ConnectionLogger.SetStatementType(StatementType.SetAsFailedScript);

                    // Set on the shared connection so that SetEnabledOnCommit skips its
                    // CheckScriptState call. BeginScript also reads this flag when deciding
                    // whether a Disabled row throws.
                    ConnectionLogger.suppressIfScriptIsDisabled = true;

                    // Writes Disabled with the error text and stack trace and leaves DESCRIPTION
                    // alone. throwExceptionOnDisabled is false, so the row written here cannot
                    // raise the Disabled exception.
                    this.SetEnabledOnCommit(ComponentStatus.Disabled, false, errorMessage: errorMessage, throwExceptionOnDisabled: false, stackTrace: stackTrace);

                    ConnectionLogger.CheckLogTransactionDirty();
                    // Unlike CommitScript, no CommitTransaction call follows the update; only
                    // SaveOnCompletion does.
                    this.ConnectionLogger.SaveOnCompletion();
                    isFailedScript = true;
                    return;
                }

                // A second SetAsFailed throws without a debug assertion.
                string formatString = "SCRIPT_{0}_ID_{1}_ALREADY_COMMITTED";
                string execMessage = string.Format(formatString, this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault());

                throw new InvalidOperationException(execMessage);
            }


            public virtual void AppendError(string errorMessage)
            {
                AppendError(errorMessage, null);
            }


            /// <summary>
            /// Adds text to ERROR_MESSAGE, and to STACKTRACE when that is enabled, without changing
            /// the row's status. Outside DbSaveDdl it does nothing. It throws once the logger is
            /// committed or failed, or when the message is null; an empty message is still
            /// appended.
            /// </summary>
            public virtual void AppendError(string errorMessage, string stackTrace)
            {
                if (ConnectionLogger.DatabaseMode != DbMode.DbSaveDdl)
                    return;

                if (this.isCommitted == true)
                {
                    string formatString = "SCRIPT_{0}_ID_{1}_ALREADY_COMMITTED";
                    throw new InvalidOperationException(string.Format(formatString, this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
                }

                if (this.isFailedScript == true)
                {
                    string formatString = "SCRIPT_{0}_ID_{1}_ALREADY_COMMITTED";
                    throw new InvalidOperationException(string.Format(formatString, this.CustomScriptTypeName ?? this.ScriptType.ToString(), this.ScriptId.GetValueOrDefault()));
                }

                // Checked after the state checks, so a committed or failed logger reports that
                // before a null message is noticed.
                if (errorMessage == null)
                {
                    throw new ArgumentNullException("errorMessage");
                }

                this.ConnectionLogger.OpenLogTransaction(false);


                // A ScriptId of null or 0 skips the update, so nothing is written.
                if (ConnectionLogger.ScriptId.GetValueOrDefault() > 0)
                {
                    IP_SCRIPT SCRIPT = ConnectionLogger.ScriptTab;
                    // On MSSQL the old text is read with CAST to varchar(MAX); elsewhere it goes
                    // through UPDATE_reduce(ERROR_MESSAGE, ''). Either way the new text is joined
                    // onto it with the connection's concatenation operator.
                    string UPDATE_reduce_VARCHAR2Value = (ConnectionLogger.IsMSSQL ? "CAST(ERROR_MESSAGE as varchar(MAX))" : "UPDATE_reduce(ERROR_MESSAGE, '')");

                    using (DBCommandBuilderLogger.Update updateIP_SCRIPT = ConnectionLogger.CreateUpdateLogger(ConnectionLogger.LogTransaction, SCRIPT.TableName))
                    {
                        updateIP_SCRIPT.AddConditionEqual(SCRIPT.ID.Name, ConnectionLogger.ScriptId ?? throw new ArgumentNullException(nameof(ConnectionLogger.ScriptId)));

                        // Builds ERROR_MESSAGE = old text, a separator of line break, three dashes
                        // and line break, then the new message as a bound parameter. Example: old
                        // 'A' plus 'B' becomes 'A', CRLF, '---', CRLF, 'B'.
                        updateIP_SCRIPT.AddSetString(SCRIPT.ERROR_MESSAGE + " = " + UPDATE_reduce_VARCHAR2Value + " " + ConnectionLogger.SqlConcatOperator + " '\r\n---\r\n' " + ConnectionLogger.SqlConcatOperator + " " + updateIP_SCRIPT.GetDbCommand().AddParameterIn(SCRIPT.ERROR_MESSAGE, errorMessage));

                        if (ConnectionLogger.WriteStackTraceInLogger)
                        {
                            // When no stack trace is given, the current call stack is captured at
                            // this point.
                            updateIP_SCRIPT.AddSetString(SCRIPT.STACKTRACE + " = " + UPDATE_reduce_VARCHAR2Value + " " + ConnectionLogger.SqlConcatOperator + " '\r\n---\r\n' " + ConnectionLogger.SqlConcatOperator + " " + updateIP_SCRIPT.GetDbCommand().AddParameterIn(SCRIPT.STACKTRACE, stackTrace ?? new StackTrace().ToString()));
                        }

                        int updated = 0;
                        try
                        {
                            updated = updateIP_SCRIPT.Execute();
                        }
                        catch (NorneniaDBException ex)
                        {
                            // Retries through the plain command builder with logging checks off,
                            // but only for an integrity violation on a log transaction that has
                            // lost its connection. Any other NorneniaDBException is rethrown.
                            if (ex.IsIntegrityViolationException() && this.ConnectionLogger.LogTransaction != null && this.ConnectionLogger.LogTransaction.Connection == null)
                            {
                                using (NorneniaDBCommandBuilder.Update updateLOG = this.ConnectionLogger.CreateUpdate(this.ConnectionLogger.LogTransaction, SCRIPT.TableName))
                                {
                                    updateLOG.TurnOffLoggingCheck();
                                    updateLOG.AddConditionEqual(SCRIPT.ID.Name, ConnectionLogger.ScriptId ?? throw new ArgumentNullException(nameof(ConnectionLogger.ScriptId)));

                                    updateLOG.AddSetString(SCRIPT.ERROR_MESSAGE + " = " + UPDATE_reduce_VARCHAR2Value + " " + ConnectionLogger.SqlConcatOperator + " '\r\n---\r\n' " + ConnectionLogger.SqlConcatOperator + " " + updateLOG.GetDbCommand().AddParameterIn(SCRIPT.ERROR_MESSAGE, errorMessage));

                                    if (ConnectionLogger.WriteStackTraceInLogger)
                                    {
                                        updateLOG.AddSetString(SCRIPT.STACKTRACE + " = " + UPDATE_reduce_VARCHAR2Value + " " + ConnectionLogger.SqlConcatOperator + " '\r\n---\r\n' " + ConnectionLogger.SqlConcatOperator + " " + updateLOG.GetDbCommand().AddParameterIn(SCRIPT.STACKTRACE, stackTrace ?? new StackTrace().ToString()));
                                    }

                                    updated = updateLOG.Execute();
                                }

                                if (updated == 0)
                                {
                                    updated = 1; // First row already committed with the BeginScript/CommitScript - so it cannot be updated - we will ingore it and report one updated row.
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }


                        // Outside the retry path, a zero count means no row has this id, and that
                        // is reported as InvalidOperationException.
                        if (updated == 0)
                        {
                            throw new InvalidOperationException(string.Format("COULD_NOT_UPDATE_SCRIPT_ROW_{0}_NO_SUCH_ROW", ConnectionLogger.ScriptId));
                        }
                    }
                }
            }



            /// <summary>
            /// Writes the final STATUS, DETAILS_COUNT and FILE_NAME of the current script row
            /// inside the log transaction, then rechecks script state and closes the transaction.
            /// Error text and stack trace are appended only for Disabled. Outside DbSaveDdl only
            /// the optional dirty check and the close happen.
            /// </summary>
            private void SetEnabledOnCommit(ComponentStatus status, bool setDescription, string description = null, bool checkLogTransactionDirty = true, string errorMessage = null, bool throwExceptionOnDisabled = true, string stackTrace = null)
            {
                if (ConnectionLogger.DatabaseMode != DbMode.DbSaveDdl)
                {
                    if (checkLogTransactionDirty)
                        ConnectionLogger.GetLogTransactionDirty();

                    ConnectionLogger.CloseLogTransaction();
                    return;
                }

                // Opened here and closed at the end of every path that does not throw.
                this.ConnectionLogger.OpenLogTransaction(false);

                // As in AppendError, a ScriptId of null or 0 skips the update but still runs the
                // checks and the close below.
                if (ConnectionLogger.ScriptId.GetValueOrDefault() > 0)
                {
                    IP_SCRIPT SCRIPT = ConnectionLogger.ScriptTab;
                    string UPDATE_reduce_VARCHAR2Value = (ConnectionLogger.IsMSSQL ? "CAST(ERROR_MESSAGE as varchar(MAX))" : "UPDATE_reduce(ERROR_MESSAGE, '')");

                    using (DBCommandBuilderLogger.Update updateIP_SCRIPT = ConnectionLogger.CreateUpdateLogger(ConnectionLogger.LogTransaction, SCRIPT.TableName))
                    {
                        updateIP_SCRIPT.AddConditionEqual(SCRIPT.ID.Name, ConnectionLogger.ScriptId ?? throw new ArgumentNullException(nameof(ConnectionLogger.ScriptId)));
                        updateIP_SCRIPT.AddSet(SCRIPT.STATUS, (int)status);
                        // DETAILS_COUNT is taken from the connection again, replacing the count
                        // written by the insert.
                        updateIP_SCRIPT.AddSet(SCRIPT.DETAILS_COUNT, ConnectionLogger.ScriptDetailsCount);
                        updateIP_SCRIPT.AddSet(SCRIPT.FILE_NAME, ScriptFileNameSuffixWithoutExtension);

                        // With setDescription false, DESCRIPTION is left as it is; with true, a
                        // null description is written as given.
                        if (setDescription)
                        {
                            updateIP_SCRIPT.AddSet(SCRIPT.DESCRIPTION, description);
                        }

                        if (status == ComponentStatus.Disabled)
                        {
                            // Make sure we do not overwrite with empty strings...
                            if (!string.IsNullOrEmpty(errorMessage))
                                updateIP_SCRIPT.AddSetString(SCRIPT.ERROR_MESSAGE + " = " + UPDATE_reduce_VARCHAR2Value + " " + ConnectionLogger.SqlConcatOperator + " '\r\n---\r\n' " + ConnectionLogger.SqlConcatOperator + " " + updateIP_SCRIPT.GetDbCommand().AddParameterIn(SCRIPT.ERROR_MESSAGE, errorMessage));
                        }

                        if (status == ComponentStatus.Disabled)
                        {
                            if (ConnectionLogger.WriteStackTraceInLogger)
                            {
                                updateIP_SCRIPT.AddSetString(SCRIPT.STACKTRACE + " = " + UPDATE_reduce_VARCHAR2Value + " " + ConnectionLogger.SqlConcatOperator + " '\r\n---\r\n' " + ConnectionLogger.SqlConcatOperator + " " + updateIP_SCRIPT.GetDbCommand().AddParameterIn(SCRIPT.STACKTRACE, stackTrace ?? new StackTrace().ToString()));
                            }
                        }


                        int updated = 0;
                        try
                        {
                            updated = updateIP_SCRIPT.Execute();
                        }
                        catch (NorneniaDBException ex)
                        {
                            // Same retry rule as in AppendError: the update is rebuilt with the
                            // same SET clauses on the plain builder, but only for an integrity
                            // violation on a log transaction that has no connection.
                            if (ex.IsIntegrityViolationException() && this.ConnectionLogger.LogTransaction != null && this.ConnectionLogger.LogTransaction.Connection == null)
                            { 
                                using (NorneniaDBCommandBuilder.Update updateLOG = this.ConnectionLogger.CreateUpdate(this.ConnectionLogger.LogTransaction, SCRIPT.TableName))
                                {
                                    updateLOG.TurnOffLoggingCheck();

                                    updateLOG.AddConditionEqual(SCRIPT.ID.Name, ConnectionLogger.ScriptId ?? throw new ArgumentNullException(nameof(ConnectionLogger.ScriptId)));
                                    updateLOG.AddSet(SCRIPT.STATUS, (int)status);
                                    updateLOG.AddSet(SCRIPT.DETAILS_COUNT, ConnectionLogger.ScriptDetailsCount);
                                    updateLOG.AddSet(SCRIPT.FILE_NAME, ScriptFileNameSuffixWithoutExtension);

                                    if (setDescription)
                                    {
                                        updateLOG.AddSet(SCRIPT.DESCRIPTION, description);
                                    }

                                    if (status == ComponentStatus.Disabled)
                                    {
                                        // Make sure we do not overwrite with empty strings...
                                        if (!string.IsNullOrEmpty(errorMessage))
                                            updateLOG.AddSetString(SCRIPT.ERROR_MESSAGE + " = " + UPDATE_reduce_VARCHAR2Value + " " + ConnectionLogger.SqlConcatOperator + " '\r\n---\r\n' " + ConnectionLogger.SqlConcatOperator + " " + updateLOG.GetDbCommand().AddParameterIn(SCRIPT.ERROR_MESSAGE, errorMessage));
                                    }

                                    if (status == ComponentStatus.Disabled)
                                    {
                                        if (ConnectionLogger.WriteStackTraceInLogger)
                                        {
                                            updateLOG.AddSetString(SCRIPT.STACKTRACE + " = " + UPDATE_reduce_VARCHAR2Value + " " + ConnectionLogger.SqlConcatOperator + " '\r\n---\r\n' " + ConnectionLogger.SqlConcatOperator + " " + updateLOG.GetDbCommand().AddParameterIn(SCRIPT.STACKTRACE, stackTrace ?? new StackTrace().ToString()));
                                        }
                                    }

                                    updated = updateLOG.Execute();
                                }

                                if (updated == 0)
                                {
                                    updated = 1; // First row already committed with the BeginScript/CommitScript - so it cannot be updated - we will ingore it and report one updated row.
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }

                        if (updated == 0)
                        {
                            throw new InvalidOperationException(string.Format("COULD_NOT_UPDATE_SCRIPT_ROW_{0}_NO_SUCH_ROW", ConnectionLogger.ScriptId));
                        }
                    }
                }

                // On commit this rereads IP_SCRIPT after the Enabled update and throws
                // OperationCanceledException if any row is still Disabled.
                if (ConnectionLogger.suppressIfScriptIsDisabled == false) // Skip this check if we already are setting as failed...
                {
                    CheckScriptState(this.ConnectionLogger, ConnectionLogger.LogTransaction, null, throwExceptionOnDisabled: throwExceptionOnDisabled);
                }

                // The dirty check runs after the state check and before the close.
                if (checkLogTransactionDirty)
                    ConnectionLogger.GetLogTransactionDirty();

                ConnectionLogger.CloseLogTransaction();
            }


            /// <summary>
            /// Checks for Pending first, then Disabled. Pending throws only when asked, while
            /// Disabled throws by default. Outside DbSaveDdl both checks return at once.
            /// </summary>
            public static void CheckScriptState(NorneniaDBConnection connection, IDbTransaction transaction, string schema, bool throwExceptionOnDisabled = true, bool throwExceptionOnPending = false)
            {
                CheckScriptState(connection, transaction, ComponentStatus.Pending, schema, throwExceptionOnPending);
                CheckScriptState(connection, transaction, ComponentStatus.Disabled, schema, throwExceptionOnDisabled);
            }


            /// <summary>
            /// Looks up an IP_SCRIPT id with the given status and throws OperationCanceledException
            /// when one exists and throwExceptionOnError is set. The schema comes from
            /// DefaultSchema when the connection is a DBConnectionLogger, and from the schema
            /// argument otherwise.
            /// </summary>
            private static void CheckScriptState(NorneniaDBConnection connection, IDbTransaction transaction, ComponentStatus state, string schema, bool throwExceptionOnError)
            {
                if (connection.DatabaseMode != DbMode.DbSaveDdl)
                {
                    return;
                }


                try
                {
                    string schemaSuffix = (connection as DBConnectionLogger)?.DefaultSchema ?? schema;

                    using (NorneniaDBCommand command = connection.CreateCommand(transaction))
                    {
                        // The status is bound as a parameter, while the schema is placed inside
                        // the quoted table name. ExecuteScalar returns the ID from the first row
                        // the query yields.
                        command.CommandText = @"SELECT ID FROM """ + schemaSuffix + @""".""IP_SCRIPT"" WHERE STATUS = " +
                                              command.AddParameterIn("STATUS", DbType.Int32, (int)state) +
                                              @" ORDER BY rownum";

                        int? id = DBAccess.ConvertValue<int?>(command.ExecuteScalar());

                        // A value means at least one row has the requested status.
                        if (id.HasValue)
                        {
                            string message;

                            switch (state)
                            {
                                case ComponentStatus.Pending:
                                    message = string.Format("FOUND_PENDING_SCRIPT_EXECUTION_WITH_ID_{0}", id, id);
                                    break;

                                case ComponentStatus.Disabled:
                                    message = string.Format("FOUND_FAILED_SCRIPT_EXECUTION_WITH_ID_{0}", id);
                                    break;

                                // The public overload passes only Pending and Disabled, so it
                                // never reaches this empty message.
                                default:
                                    message = string.Empty;
                                    break;
                            }

                            if (throwExceptionOnError)
                            {
                                throw new OperationCanceledException(message);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any error is swallowed when throwExceptionOnError is false and rethrown
                    // otherwise; this covers the OperationCanceledException above as well as query
                    // failures.
                    if (throwExceptionOnError)
                    {
                        throw;
                    }
                }
            }


            /// <summary>
            /// Returns true when the lowest ID found is below 13. The IDs come from IP_APPLY_SCRIPT
            /// rows whose SCRIPT_ID is not 2 and IP_SCRIPT rows whose STATUS is not Enabled.
            /// Outside DbSaveDdl it returns false without querying.
            /// </summary>
            public static bool AnythingToExport(NorneniaDBConnection connection, IDbTransaction transaction, string schema)
            {
                if (connection.DatabaseMode != DbMode.DbSaveDdl)
                {
                    return false;
                }


                // Same schema rule as CheckScriptState.
                string schemaSuffix = (connection as DBConnectionLogger)?.DefaultSchema ?? schema;

                using (NorneniaDBCommand command = connection.CreateCommand(transaction))
                {
                    // UNION merges the ids from both tables, and row_number over ID picks the
                    // smallest. Example: ids 5 and 20 give 5, which is below 13, so the result is
                    // true; ids 20 and 30 give no row, so the result is false.
                    command.CommandText = @"select ID from (select ID, row_number() over (order by ID) as rn from (SELECT ID FROM """ + schemaSuffix + @""".""IP_APPLY_SCRIPT"" WHERE SCRIPT_ID != 2 UNION SELECT ID FROM """ + schemaSuffix + @""".""IP_SCRIPT"" WHERE STATUS != " + command.AddParameterIn("STATUS", DbType.Int32, (int)ComponentStatus.Enabled) + "))t where t.rn = 1 AND t.ID < " + command.AddParameterIn("SCRIPT_ID", DbType.Int32, 13);
                    int? id = DBAccess.ConvertValue<int?>(command.ExecuteScalar());

                    // An empty result means there is nothing to export.
                    return id.HasValue;
                }
            }

            #endregion
        }
    }
}
