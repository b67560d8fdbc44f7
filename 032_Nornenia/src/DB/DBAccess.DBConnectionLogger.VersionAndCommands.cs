/*
 * Picks and commits the setup version for a logging database connection, records executed
 * statements as rows in the script-details table, and builds commands and command builders bound
 * to this connection. SetSetupVersion first checks the database mode against schema ownership. It
 * then uses the flags from IsNorneniaAssembly to choose where the version comes from.
 * CommitSetupVersion commits through a modifications-version logger and records a failure if
 * anything throws. Statement logging runs LogStatementIntoScriptDetails, then
 * InsertStatementInScriptDetail, then InsertScriptDetailRow, writing on LogTransaction only in
 * DbSaveDdl mode. Shared state such as ScriptLogger, ScriptId, LoggedStatementsCount,
 * systemStatementTypeDepth and the repair id ties these calls together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Reflection;


namespace Nornenia.DB
{
  public partial class DBAccess : MarshalByRefObject
  {

    public partial class DBConnectionLogger : NorneniaDBConnection
    {

      /// <summary>
      /// Two checks run in order. The first compares ownership with DatabaseMode and throws on a
      /// mismatch. The second sets SetupVersion from one of three sources: the initial-script
      /// logger, the calling assembly's own version, or the database record that matches the
      /// assembly-property version. The optional version parts go to
      /// GetSetupVersionFromPrmAssemblyAndFromAssemblyProperty with the calling assembly.
      /// </summary>
      private void SetSetupVersion(
        Assembly callingAssembly,
        int? versionRevision = null,
        int? versionBuild = null,
        int? versionMinor = null,
        int? versionMajor = null)
      {
        (SetupVersion callingAssemblySetupVersion, SetupVersion assemblyPropertySetupVersion) = GetSetupVersionFromPrmAssemblyAndFromAssemblyProperty(callingAssembly, versionRevision, versionBuild, versionMinor, versionMajor);
        // IsNorneniaAssembly gets the manifest module name in lower case, together with the
        // callingAssemblyName field.
        string lower = callingAssembly.ManifestModule.Name.ToLower();
        (bool flag1, bool flag2, bool flag3) = IsNorneniaAssembly(callingAssemblyName, lower);
        // With ownership, only DbNoDdl is rejected. Without ownership, only Default is rejected.
        // Any other mode passes both checks.
        if (!this.HasNoDatabaseOwnership())
        {
          if (this.DatabaseMode == DbMode.DbNoDdl)
            throw new DBAccess.InvalidDbModeException("Can modify the database structure only if the User the '" + this.DefaultSchema + "' has ownership to database. Maybe the database mode should be changed.");
          // A pending uncommitted setup version is cleared only on the owned-database path. The
          // no-ownership path leaves it as it is.
          if (this.hasUncommittedSetupVersion)
            this.hasUncommittedSetupVersion = false;
        }
        else if (this.DatabaseMode == DbMode.Default)
          throw new DBAccess.InvalidDbModeException("Can't modify the database structure if the User '" + this.DefaultSchema + "' has no ownership to database. Maybe the database mode should be changed.");
        // True when flag1 and flag2 agree. For example, true/true or false/false gives true, and
        // true/false gives false. CommitSetupVersion uses the same test to allow a commit.
        this.useConstantSetupVersion = flag1 && flag2 || !flag1 && !flag2;
        if (this.useConstantSetupVersion)
        {
          // On the constant path the version comes from the initial-script logger, which is fed
          // the calling assembly's major, minor, build and revision parts.
          this.SetupVersion = this.GetScrInitialSetupVersion(callingAssemblyName, callingAssemblySetupVersion.Major, callingAssemblySetupVersion.Minor, callingAssemblySetupVersion.Build, callingAssemblySetupVersion.Revision, callingAssembly);
        }
        else
        {
          // When flag3 is false, the calling assembly's version is used directly and the database
          // is not consulted.
          if (!flag3)
          {
            this.SetupVersion = callingAssemblySetupVersion;
            return;
          }
          // Looks up the database record for the assembly-property version. A null result means no
          // record exists, and an exception names the expected SetupId.
          SetupVersion assemblyPropVersionFromDb = GetExpectedSetupVersionFromDB(assemblyPropertySetupVersion);
          if (assemblyPropVersionFromDb == null)
            throw new ApplicationException("Cannot find NORNENIA version record in the database. For debugging this data pump make setup-version ID '" + assemblyPropertySetupVersion.SetupId + "' manually valid in database.");
          this.SetupVersion = assemblyPropVersionFromDb;
        }
      }
      /// <summary>
      /// Runs two ScriptLogger checks against DefaultSchema with this connection: one on the script
      /// state, then one on statements with Failed status.
      /// </summary>
      private void LogCurrentSetupVersion()
      {
        DBAccess.ScriptLogger.CheckScriptState(this, null, DefaultSchema, true, false);
        DBAccess.ScriptLogger.CheckScriptStatementsState(this, null, StatementStatus.Failed, DefaultSchema, true);
      }

      internal void EnsureSetupVersionIsInDb()
      {

        // Does nothing unless the mode is DbSaveDdl and the version is not constant. Only then is
        // the last setup version read from the database.
        if (DatabaseMode != DbMode.DbSaveDdl || useConstantSetupVersion)
          return;
        SetupVersion setupVersionfromDb = GetLastSetupVersionFromDB(null, null);

      }

      /// <summary>
      /// The factory supplies a logger for the given assembly name and version parts. Its script is
      /// committed only when it is not yet logged, so a repeated call for an already logged version
      /// does not commit again. The logger's SetupVersion is returned in both cases.
      /// </summary>
      private SetupVersion GetScrInitialSetupVersion(
        string currentAssemblyName,
        int versionMajorForSelectedAssembly,
        int versionMinorForSelectedAssembly,
        int versionBuildForSelectedAssembly,
        int versionRevisionForSelectedAssembly,
        Assembly assembly)
      {

        DBAccess.SetupInitialScriptLogger setupInitialScriptLogger = Factory.GetSetupInitialScriptLogger(currentAssemblyName, versionMajorForSelectedAssembly, versionMinorForSelectedAssembly, versionBuildForSelectedAssembly, versionRevisionForSelectedAssembly, assembly);
        if (!setupInitialScriptLogger.isLogged)
          setupInitialScriptLogger.CommitScript(null);
        return setupInitialScriptLogger.SetupVersion;

      }

      /// <summary>
      /// Reads the variable only from the machine scope, so process or user values are ignored. If
      /// it is unset or empty, 10 is returned. A value such as "25" returns 25. A value such as
      /// "abc" throws ArgumentOutOfRangeException instead of falling back to the default.
      /// </summary>
      internal static int GetStatementsCountForSelectColumnsInCurrentConnection()
      {
        string environmentVariable = Environment.GetEnvironmentVariable(NorneniaEnvVarConstants.STATEMENTS_COUNT_FOR_SELECT_CLAUSE_IN_IN, EnvironmentVariableTarget.Machine);
        if (!string.IsNullOrEmpty(environmentVariable))
        {
          Logger.Debug("ENVIRONMENT VARIABLE '" + NorneniaEnvVarConstants.STATEMENTS_COUNT_FOR_SELECT_CLAUSE_IN_IN + "' exists with value '" + environmentVariable + "'");
          int result;
          if (!int.TryParse(environmentVariable, out result))
            throw new ArgumentOutOfRangeException("STATEMENTS_COUNT_FOR_SELECT_CLAUSE_IN_IN environment variable value '" + environmentVariable + "' cannot be converted to int");
          return result;
        }
        return 10;
      }

      /// <summary>
      /// Reads the machine-scope variable and falls back to true when it is unset or empty.
      /// bool.TryParse accepts "True" or "false" in any letter case. A value like "1" fails to
      /// parse and throws.
      /// </summary>
      internal static bool GetWriteSystemStacktraceInLogger()
      {
        string environmentVariable = Environment.GetEnvironmentVariable(NorneniaEnvVarConstants.WRITE_SYSTEM_STACKTRACE_IN_LOGGER, EnvironmentVariableTarget.Machine);
        if (!string.IsNullOrEmpty(environmentVariable))
        {
          Logger.Debug("ENVIRONMENT VARIABLE '" + NorneniaEnvVarConstants.WRITE_SYSTEM_STACKTRACE_IN_LOGGER + "' exists with value '" + environmentVariable + "'");
          bool result;
          if (!bool.TryParse(environmentVariable, out result))
            throw new ArgumentOutOfRangeException("STATEMENTS_COUNT_FOR_SELECT_CLAUSE_IN_IN environment variable value '" + environmentVariable + "' cannot be converted to int");
          return result;
        }
        return true;
      }


      /// <summary>
      /// Refuses to run while an uncommitted setup version is pending. In DbSaveDdl mode it returns
      /// (SetupVersion.VersionId, script id captured before the commit). In other allowed modes it
      /// returns (null, null). When the two flags disagree it throws UnauthorizedAccessException.
      /// Every exception, including that one, is recorded through SetSetupVersionAsFailed and then
      /// rethrown.
      /// </summary>
      public (int? mainVersionId, int? prerequisiteVersionId) CommitSetupVersion()
      {
        if (hasUncommittedSetupVersion)
          throw new NotSupportedException("Cannot commit new setup version when the existing one has not been committed yet.");
        Assembly callingAssembly = Assembly.GetCallingAssembly();
        try
        {
          // The script id is read from the logger before CommitScript runs, and the returned tuple
          // carries that value.
          int ScriptIdAtOldVersionScript = 0;
          string lower = callingAssembly.ManifestModule.Name.ToLower();
          (bool flag1, bool flag2, bool flag3) = IsNorneniaAssembly(callingAssemblyName, lower);
          if ((flag1 && flag2) || (!flag1 && !flag2))
          {
            DBAccess.SetupModificationsVersionLogger modificationsVersionLogger = Factory.GetSetupModificationsVersionLogger(callingAssembly);
            if (this.DatabaseMode == DbMode.DbSaveDdl)
            {
              // In DbSaveDdl mode a missing ScriptId throws here. The catch below turns it into a
              // failed setup-version record.
              ScriptIdAtOldVersionScript = modificationsVersionLogger.ScriptId ?? throw new ArgumentNullException("We have to have an ScriptId!!");
            }
            modificationsVersionLogger.CommitScript(null);
            if (this.DatabaseMode == DbMode.DbSaveDdl)
            {
              return (SetupVersion.VersionId ?? throw new ArgumentNullException("We have to have an VersionId!!"), ScriptIdAtOldVersionScript);
            }
            return (null, null);
          }
          throw new UnauthorizedAccessException("Cannot save assembly '" + callingAssemblyName + "' version, Tha assembly is Security check required assembly");
        }
        catch (Exception ex)
        {
          // The full exception text, including its stack, is stored as the failure message. The
          // bare throw then rethrows with the original stack trace.
          SetSetupVersionAsFailed(ex.ToString(), callingAssembly);
          throw;
        }
      }

      /// <summary>
      /// Gets a modifications-version logger for the assembly and marks it failed. If that throws
      /// OperationCanceledException, SetAsFailed is called a second time and the exception is
      /// rethrown. Other exception types propagate unchanged.
      /// </summary>
      private void SetSetupVersionAsFailed(string errorMessage, Assembly callingAssembly)
      {
        DBAccess.SetupModificationsVersionLogger setupModificationsVersionLogger = null;
        try
        {
          setupModificationsVersionLogger = Factory.GetSetupModificationsVersionLogger(callingAssembly);
          setupModificationsVersionLogger.SetAsFailed(errorMessage);
        }
        catch (OperationCanceledException)
        {
          setupModificationsVersionLogger.SetAsFailed(errorMessage);
          throw;
        }
      }



      public void SetSetupVersionAsFailed(string errorMessage)
      {
        // Passes this method's own caller as the assembly, so the private overload works with the
        // external caller's assembly.
        SetSetupVersionAsFailed(errorMessage, Assembly.GetCallingAssembly());
      }

      /// <summary>
      /// Both overloads keep the started transaction in the transaction field. The parameterless
      /// one goes through the base class; the isolation-level one goes through GetOwningConnection.
      /// </summary>
      public override IDbTransaction BeginTransaction() => this.transaction = base.BeginTransaction();

      public override IDbTransaction BeginTransaction(IsolationLevel il) => this.transaction = GetOwningConnection().BeginTransaction(il);

      internal void SetScriptLogger(ScriptLogger scriptLogger)
      {
        this.ScriptLogger = scriptLogger;
      }

      /// <summary>
      /// Resetting LoggedStatementsCount to zero means later validation no longer demands a
      /// ScriptId after the logger is detached.
      /// </summary>
      internal void UnsetScriptLogger()
      {
        this.ScriptLogger = null;
        this.LoggedStatementsCount = 0;
      }

      internal void IncrementScriptDetailsCount() => ++this.ScriptDetailsCount;

      internal void ResetScriptDetailsCount() => this.ScriptDetailsCount = 0;

      /// <summary>
      /// Calls nest: only the outermost call, at depth 1, sets the type. For example, Set(A) then
      /// Set(B) gives depth 2 with type A still set. Each Set needs a matching Unset before the
      /// type is cleared again.
      /// </summary>
      internal void SetSystemStatementType(StatementType statementType)
      {
        if (++this.systemStatementTypeDepth != 1)
          return;
        this.SystemStatementType = new Nornenia.DB.StatementType?(statementType);
      }

      internal void UnsetSystemStatementType()
      {
        // The type is cleared only when the depth returns to 0, which happens at the last of the
        // nested Unset calls.
        if (--this.systemStatementTypeDepth != 0)
          return;
        this.SystemStatementType = new Nornenia.DB.StatementType?();
      }

      /// <summary>
      /// Only records the statement id. RepairStatementOnRetryObjectNotFound later reads it and
      /// clears it.
      /// </summary>
      internal void CheckIfRepairIsPossible(int statementIdToRepair) => this.RepairStatementIdOnRetryObjectNotFound = statementIdToRepair;

      internal void SetLogFirstXOnly()
      {
        this.LogFirstXOnly = true;
      }

      /// <summary>
      /// Turning the mode off also resets the custom DML counter, so the next SetLogFirstXOnly
      /// starts counting from zero.
      /// </summary>
      internal void UnsetFirstXOnly()
      {
        this.LogFirstXOnly = false;
        this.CurrentCustomDmlLogCount = 0;
      }

      /// <summary>
      /// Runs the statement through a DBCommandLogger, which is disposed as soon as the row count
      /// is returned.
      /// </summary>
      public override int ExecuteNonQuery(IDbTransaction transaction, string statement)
      {
        using (DBAccess.DBCommandLogger commandLogger = this.CreateCommandLogger(transaction, statement))
          return commandLogger.ExecuteNonQuery();
      }

      public override NorneniaDBCommand CreateCommand(IDbTransaction dbTrans)
      {
        return  CreateCommand(dbTrans, (string) null);
      }

      /// <summary>
      /// Plain commands from this connection are marked with SetSystem(this). The
      /// CreateCommandLogger overloads below wrap the base command in a DBCommandLogger and do not
      /// make that call.
      /// </summary>
      public override NorneniaDBCommand CreateCommand(IDbTransaction dbTrans, string sql)
      {
        var r= base.CreateCommand(dbTrans, sql);
        r.SetSystem(this);

        return r;
      }

      public DBCommandLogger CreateCommandLogger(IDbTransaction transaction)
      {
        return this.CreateCommandLogger(transaction, (string) null);
      }

      public DBCommandLogger CreateCommandLogger(IDbTransaction transaction, string sql)
      {
        NorneniaDBCommand command = base.CreateCommand(transaction, sql);
        return new DBAccess.DBCommandLogger((DBConnectionLogger) this, command);
      }

      public DBContextLogger CreateContextLogger()
      {
        return DBAccess.DBContextLogger.CreateExternalDBContext(this, LogTransaction);
      }

      /// <summary>
      /// Each plain builder overload here and below creates the base builder on this connection and
      /// calls SetSystem(this) on it. The matching Logger overloads pass this connection straight
      /// to the DBCommandBuilderLogger constructor.
      /// </summary>
      public override NorneniaDBCommandBuilder.Insert CreateInsert(
        IDbTransaction dbTrans,
        string fullTableName)
      {
        var x= new NorneniaDBCommandBuilder.Insert((NorneniaDBConnection) this, dbTrans, fullTableName);
        x.SetSystem(this);
        return x;
      }

      public override NorneniaDBCommandBuilder.Insert CreateInsert(
        IDbTransaction dbTrans,
        string fullTableName,
        IDictionary<string, object> values)
      {
        var x = new NorneniaDBCommandBuilder.Insert((NorneniaDBConnection) this, dbTrans, null, fullTableName, values);
        x.SetSystem(this);
        return x;
      }

      public override NorneniaDBCommandBuilder.Insert CreateInsert(
        IDbTransaction dbTrans,
        string fullTableName,
        IList<string> fields)
      {
        var x =  new NorneniaDBCommandBuilder.Insert((NorneniaDBConnection) this, dbTrans, null, fullTableName, fields);
        x.SetSystem(this);
        return x;
      }

      public DBCommandBuilderLogger.Insert CreateInsertLogger(
        IDbTransaction dbTrans,
        string fullTableName)
      {
        // The Logger variants keep the same argument order as the plain builders, passing null
        // where the plain overloads also pass null.
        return new DBCommandBuilderLogger.Insert(this, dbTrans, fullTableName);
      }

      public DBCommandBuilderLogger.Insert CreateInsertLogger(
        IDbTransaction dbTrans,
        string fullTableName,
        IDictionary<string, object> values)
      {
        return new DBCommandBuilderLogger.Insert(this, dbTrans, (string) null, fullTableName, values);
      }

      public DBCommandBuilderLogger.Insert CreateInsertLogger(
        IDbTransaction dbTrans,
        string fullTableName,
        IList<string> fields)
      {
        return new DBCommandBuilderLogger.Insert(this, dbTrans, (string) null, fullTableName, fields);
      }

      public override NorneniaDBCommandBuilder.Update CreateUpdate(
        IDbTransaction dbTrans,
        string fullTableName)
      {
        var x= new NorneniaDBCommandBuilder.Update((NorneniaDBConnection) this, dbTrans, fullTableName);
        x.SetSystem(this);
        return x;
      }

      public override NorneniaDBCommandBuilder.Update CreateUpdate(
        IDbTransaction dbTrans,
        string fullTableName,
        IList<string> fieldList,
        IList<string> conditionList)
      {
        var x = new NorneniaDBCommandBuilder.Update((NorneniaDBConnection) this, dbTrans, null, fullTableName, fieldList, conditionList);
        x.SetSystem(this);
        return x;
      }

      public override NorneniaDBCommandBuilder.Update CreateUpdate(
        IDbTransaction dbTrans,
        string fullTableName,
        IDictionary<string, object> values,
        IDictionary<string, object> conditions)
      {
        var x= new NorneniaDBCommandBuilder.Update((NorneniaDBConnection) this, dbTrans, null, fullTableName, values, conditions);
        x.SetSystem(this);
        return x;
      }

      public DBCommandBuilderLogger.Update CreateUpdateLogger(
        IDbTransaction dbTrans,
        string fullTableName)
      {
        return new DBCommandBuilderLogger.Update(this, dbTrans, fullTableName);
      }

      public DBCommandBuilderLogger.Update CreateUpdateLogger(
        IDbTransaction dbTrans,
        string fullTableName,
        IList<string> fieldList,
        IList<string> conditionList)
      {
        return new DBCommandBuilderLogger.Update(this, dbTrans, (string) null, fullTableName, fieldList, conditionList);
      }

      public DBCommandBuilderLogger.Update CreateUpdateLogger(
        IDbTransaction dbTrans,
        string fullTableName,
        IDictionary<string, object> values,
        IDictionary<string, object> conditions)
      {
        return new DBCommandBuilderLogger.Update(this, dbTrans, (string) null, fullTableName, values, conditions);
      }

      public override NorneniaDBCommandBuilder.Delete CreateDelete(IDbTransaction dbTrans, string fullTableName)
      {
        var x = new NorneniaDBCommandBuilder.Delete((NorneniaDBConnection) this, dbTrans, fullTableName);
        x.SetSystem(this);
        return x;
      }

      public override NorneniaDBCommandBuilder.Delete CreateDelete(
        IDbTransaction dbTrans,
        string fullTableName,
        IDictionary<string, object> conditions)
      {
        var x = new NorneniaDBCommandBuilder.Delete((NorneniaDBConnection) this, dbTrans, fullTableName, conditions);
        x.SetSystem(this);
        return x;
      }

      public override NorneniaDBCommandBuilder.Delete CreateDelete(
        IDbTransaction dbTrans,
        string fullTableName,
        IList<string> fieldList)
      {
        var x = new NorneniaDBCommandBuilder.Delete((NorneniaDBConnection) this, dbTrans, fullTableName, fieldList);
        x.SetSystem(this);
        return x;
      }

      public DBCommandBuilderLogger.Delete CreateDeleteLogger(
        IDbTransaction dbTrans,
        string fullTableName)
      {
        return new DBCommandBuilderLogger.Delete(this, dbTrans, fullTableName);
      }

      public DBCommandBuilderLogger.Delete CreateDeleteLogger(
        IDbTransaction dbTrans,
        string fullTableName,
        IDictionary<string, object> conditions)
      {
        return new DBCommandBuilderLogger.Delete(this, dbTrans, fullTableName, conditions);
      }

      public DBCommandBuilderLogger.Delete CreateDeleteLogger(
        IDbTransaction dbTrans,
        string fullTableName,
        IList<string> fieldList)
      {
        return new DBCommandBuilderLogger.Delete(this, dbTrans, fullTableName, fieldList);
      }

      public override NorneniaDBCommandBuilder.StoredProcedure CreateProc(
        IDbTransaction dbTrans,
        string fullProcName)
      {
        var x = new NorneniaDBCommandBuilder.StoredProcedure((NorneniaDBConnection) this, dbTrans, fullProcName);
        x.SetSystem(this);
        return x;
      }

      public override NorneniaDBCommandBuilder.StoredProcedure CreateProc(
        IDbTransaction dbTrans,
        string fullProcName,
        IDictionary<string, object> inputParams)
      {
        var x = new NorneniaDBCommandBuilder.StoredProcedure((NorneniaDBConnection) this, dbTrans, fullProcName, inputParams);
        x.SetSystem(this);
        return x;
      }

      public DBCommandBuilderLogger.StoredProcedure CreateProcLogger(
        IDbTransaction dbTrans,
        string fullProcName)
      {
        return new DBCommandBuilderLogger.StoredProcedure(this, dbTrans, fullProcName);
      }

      public DBCommandBuilderLogger.StoredProcedure CreateProcLogger(
        IDbTransaction dbTrans,
        string fullProcName,
        IDictionary<string, object> inputParams)
      {
        return new DBCommandBuilderLogger.StoredProcedure(this, dbTrans, fullProcName, inputParams);
      }

      /// <summary>
      /// Public entry for logging a custom statement. Validation runs with checkForScriptOnDemand
      /// false first, so an on-demand script logger can be told that statements were logged. The
      /// row is then written as CustomStatement, and its id is not returned.
      /// </summary>
      public void LogIntoScriptDetails(
        string statement,
        StatementStatus statementStatus,
        string errorMessage = null)
      {
        ValidateIfScriptAndExecutableScriptStatementsHaveBeenLogged(false);
        int num = this.LogStatementIntoScriptDetails(statement, statementStatus, errorMessage, null, StatementType.CustomStatement);
      }

      /// <summary>
      /// Writes nothing and returns 0 when the mode is not DbSaveDdl or the statement is blank.
      /// Otherwise it writes one row and returns that row's id. When the status equals the enum's
      /// default value, a second log-only row is added holding the executable SQL text produced by
      /// the first insert.
      /// </summary>
      internal int LogStatementIntoScriptDetails(
        string statement,
        StatementStatus statementStatus,
        string errorMessage = null,
        bool? objectNotFoundEx = null,
        StatementType statementType = StatementType.CustomStatement)
      {
        if (this.DatabaseMode != DbMode.DbSaveDdl || string.IsNullOrWhiteSpace(statement))
          return 0;
        this.ValidateIfScriptAndExecutableScriptStatementsHaveBeenLogged(true);
        string deflatedStatement;
        int idScriptDetails;
        deflatedStatement = InsertStatementInScriptDetail(statement, statementStatus, false, out idScriptDetails, errorMessage, objectNotFoundEx, statementType);

        if (statementStatus == default(StatementStatus))
        {
          int idScriptDetails2;
          string executableStatement = InsertStatementInScriptDetail(deflatedStatement, statementStatus, true, out idScriptDetails2, errorMessage, objectNotFoundEx, statementType);
        }
        return idScriptDetails;
      }

      internal string InsertStatementInScriptDetail(
        string statement,
        StatementStatus statementStatus,
        bool writeToLogOnly,
        out int idScriptDetails,
        string errorMessage = null,
        bool? objectNotFoundEx = null,
        StatementType statementType = StatementType.CustomStatement)
      {
        string executableStatement;
        idScriptDetails = InsertScriptDetailRow(statement, statementStatus, writeToLogOnly, out executableStatement, errorMessage, objectNotFoundEx, statementType);
        return executableStatement;
      }

      /// <summary>
      /// Picks the statement type. A set SystemStatementType overrides the passed type unless the
      /// ScriptLogger creates scripts on demand, which requires ScriptLogger to be non-null
      /// whenever SystemStatementType has a value. Types ordered at or after
      /// SetIdentitySequenceOfView can set PREREQUISITE to 1 for prerequisite scripts, and they
      /// increment ScriptDetailsCount.
      /// </summary>
      private int InsertScriptDetailRow(
        string statement,
        StatementStatus statementStatus,
        bool writeToLogOnly,
        out string executableStatement,
        string errorMessage = null,
        bool? objectNotFoundEx = null,
        StatementType statementType = StatementType.CustomStatement)
      {
        StatementType statementType1;
        if (SystemStatementType.HasValue)
        {
          if (this.ScriptLogger.CreateScriptOnDemand)
            statementType1 = statementType;
          else
            statementType1 = this.SystemStatementType.GetValueOrDefault();
        }
        else
          statementType1 = statementType;
        bool flag = statementType1 < StatementType.SetIdentitySequenceOfView;
        using (DBAccess.NorneniaDBCommandBuilder.Insert insert = this.CreateInsert(this.LogTransaction, this.ScriptDetailsTab.TableName))
        {
          // Each row gets a new GUID, so two identical statements still produce distinct rows.
          Guid guid = Guid.NewGuid();
          insert.AddValue(this.ScriptDetailsTab.STATEMENT_GUID, guid.ToString());
          insert.AddValue(this.ScriptDetailsTab.SCRIPT_ID, this.ScriptId);
          insert.AddValue(this.ScriptDetailsTab.STATEMENT, statement);
          insert.AddValue(this.ScriptDetailsTab.STATEMENT_TYPE, (int) statementType1);
          insert.AddValue(this.ScriptDetailsTab.STATUS, (int) statementStatus);
          insert.AddValue(this.ScriptDetailsTab.LOG_STATEMENT_ONLY, writeToLogOnly);
          insert.AddValue(this.ScriptDetailsTab.OBJECTNOTFOUNDEX,objectNotFoundEx);
          insert.AddValue(this.ScriptDetailsTab.PREREQUISITE, !flag && this.ScriptType.GetValueOrDefault() == global::Nornenia.DB.ScriptType.Prerequisite ? 1 : 0);
          insert.SetAutoKeyParameter(this.ScriptDetailsTab.ID.Name, this.ScriptDetailsTab.ID.DataType, this.ScriptDetailsTab.ID.Len1);
          // Error message and stack trace are stored only for Failed rows. The stack trace is
          // captured here only when DBAccess.WriteStackTraceInLogger is set, otherwise null is
          // stored.
          if (statementStatus == StatementStatus.Failed)
          {
            insert.AddValue(this.ScriptDetailsTab.ERROR_MESSAGE, errorMessage);
            insert.AddValue(this.ScriptDetailsTab.STACKTRACE, DBAccess.WriteStackTraceInLogger ? new StackTrace().ToString() : (string) null);
          }
          // The logging check is switched off on this builder before it executes its own log write
          // on LogTransaction.
          insert.TurnOffLoggingCheck();
          int num = insert.Execute();
          // The executable SQL text is built from the insert after it runs. The caller uses it as
          // the statement of the second, log-only row.
          executableStatement = insert.CreateExecutableSqlStatement();
          // If no key came back, the id falls back to 0.
          int idScriptDetails = ConvertValue<int>(insert.AutoKeyValue, 0);
          if (!flag)
            this.IncrementScriptDetailsCount();
          return idScriptDetails;
          
        }
      }

      /// <summary>
      /// Works only in DbSaveDdl mode and needs an id recorded earlier through
      /// CheckIfRepairIsPossible, otherwise it throws. It sets that script-details row to
      /// Interrupted on LogTransaction. If no row matches, OperationCanceledException is thrown. On
      /// success the id is cleared, so each recorded id is repaired only once.
      /// </summary>
      public void RepairStatementOnRetryObjectNotFound()
      {
        if (this.DatabaseMode != DbMode.DbSaveDdl)
          return;
        int? objectNotFoundEx = this.RepairStatementIdOnRetryObjectNotFound;
        if (!objectNotFoundEx.HasValue)
          throw new NotSupportedException("To set the statement that needs to be repaired over 254 arguments was not fixed.Maybe in the code was set !this.RepairStatementIdOnRetryObjectNotFound = ...!, but did not produce any result. Code should not come her!!");
        using (DBAccess.NorneniaDBCommandBuilder.Update update = this.CreateUpdate(this.LogTransaction, this.ScriptDetailsTab.TableName))

        {
          update.AddConditionEqual(this.ScriptDetailsTab.ID.Name, this.ScriptDetailsTab.ID.DataType, this.RepairStatementIdOnRetryObjectNotFound);
          update.AddSet(this.ScriptDetailsTab.STATUS, (int) StatementStatus.Interrupted);
          update.TurnOffLoggingCheck();
          if (update.Execute() == 0)
            throw new System.OperationCanceledException(string.Format(
                "Statement which has DDl_ID = '{0}' and should be repaired to batch again after ORA-04098 or ORA-06508 error wasn't found.",
                this.RepairStatementIdOnRetryObjectNotFound));
              this.RepairStatementIdOnRetryObjectNotFound = new int?();
        }

      }

      /// <summary>
      /// Nothing is checked while LoggedStatementsCount is zero. With logged statements, the
      /// non-on-demand call requires a ScriptLogger and notifies it if it creates scripts on
      /// demand. Every call with logged statements also requires ScriptId to have a value.
      /// </summary>
      internal void ValidateIfScriptAndExecutableScriptStatementsHaveBeenLogged(bool checkForScriptOnDemand = false)
      {
        if (!checkForScriptOnDemand && this.LoggedStatementsCount > 0)
        {
          if ((this.ScriptLogger ?? throw new ArgumentNullException("ScriptLogger!!")).CreateScriptOnDemand)
            this.ScriptLogger.SetThatThereWereLoggedStatements();
        }
        if (this.LoggedStatementsCount <= 0)
          return;
        int? nullable = this.ScriptId;
        if (!nullable.HasValue)
          throw new ArgumentNullException("Value of the ScriptDetailsId in the DbAccess class!!");
      }



    }

  }
}
