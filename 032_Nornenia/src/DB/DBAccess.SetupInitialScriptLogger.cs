using System;
using System.Collections.Generic;

namespace Nornenia.DB
{
	/// <summary>
	/// Data base access class. 
	/// Reimplemented as an extensible class for a better separation of logic.
	/// </summary>
	public partial class DBAccess
	{
		#region Logger for setup-initial scripts

		public partial class SetupInitialScriptLogger : ScriptLogger
		{
			public override void CommitScript(string description = null)
			{
				// A failed setup-initial must never be committed; the failed flag is final for
				// this logger.
				if (isInitialFailedScript) throw new InvalidOperationException($"Failed script of custom type {CustomScriptTypeName?? ScriptType.ToString()} with Id {ScriptId.GetValueOrDefault()} should not be committed.");
				// Committing twice is rejected so the commit statement is never written twice for
				// one script.
				if (isInitialCommitted)    throw new InvalidOperationException($"Setup-Initial of setup type {CustomScriptTypeName?? ScriptType.ToString()} with Id {ScriptId.GetValueOrDefault()} has been committed more than once.");

				// When no setup-initial transaction is open, the release call is the whole commit
				// and no commit statement is stored.
				if (!ConnectionLogger.IsSetupInitialTransaction) // We may be in 2 upgrades of the same setype (AP): nothing to do => do not create a new transaction!
				{
					ConnectionLogger.ReleaseSetupInitialTransaction();

					// Marked committed even though nothing was written, so a later SetAsFailed or
					// second commit throws.
					isInitialCommitted = true;
				}
				else
				{
					// Oracle will raise an exception "ORA-01453: SET TRANSACTION must be first statement of transaction" if you execute
					// a custom setup-initial script before commiting the setup-initial (for the case 2 aps are being upgraded at the same time).
					// To avoid this we track the transaction and only commit if it's not the case.
					ConnectionLogger.CreateTransaction(StatementType.CommitSetupInitial);
					// The base commit runs inside the transaction just created, so the commit
					// record and the transaction end together.
					base.CommitScript(description);
					ConnectionLogger.CommitTransaction();

					isInitialCommitted = true;
				}
			}

			/// <summary>
			/// Delegates with a null stack trace so both overloads share the same guards.
			/// </summary>
			public override void SetAsFailed(string errorMessage)
			{
				SetAsFailed(errorMessage, null);
			}

			public override void SetAsFailed(string errorMessage, string stackTrace)
			{
				// Should not occur!
				// When the transaction is committed the script is directly disposed.
				if (isInitialCommitted)    throw new InvalidOperationException($"Setup-Initial of setup type {CustomScriptTypeName?? ScriptType.ToString()} with Id {ScriptId.GetValueOrDefault()} has been committed and cannot be set as failed.");
				// Setting as failed twice is rejected, as is failing after a commit; each script
				// ends exactly once.
				if (isInitialFailedScript) throw new InvalidOperationException($"Setup-Initial of setup type {CustomScriptTypeName?? ScriptType.ToString()} with Id {ScriptId.GetValueOrDefault()} has been set as failed more than once.");

				// Same as "CommitScript" to avoid the exception when another SU/AP is being upgraded
				if (!ConnectionLogger.IsSetupInitialTransaction)
				{
					ConnectionLogger.ReleaseSetupInitialTransaction();

					isInitialFailedScript = true;
				}
				else
				{
					ConnectionLogger.CreateTransaction(StatementType.SetAsFailedSetupInitial);
					// Only the message reaches the base call; the stack trace is not passed on
					// here.
					base.SetAsFailed(errorMessage);
					ConnectionLogger.CommitTransaction();

					isInitialFailedScript = true;
				}
			}

			/// <summary>
			/// Starts the setup-initial script. The DbNoDdl and Default modes only store versions
			/// and never open a transaction here.
			/// </summary>
			internal override IScriptLogger BeginScript()
			{
				switch (ConnectionLogger.DatabaseMode)
				{
				case DbMode.DbNoDdl:
					StoredScriptHist(); // Executes and Stores the setup-initial (for the database who needs it)
					ConnectionLogger.StoreSetupVersions();

					return this;

				case DbMode.Default:
					ConnectionLogger.StoreSetupVersions();

					return this;
				}

				// Every later step up to the final commit runs inside this transaction.
				ConnectionLogger.CreateTransaction(StatementType.BeginSetupInitial);

				// The update script is fetched before the history is stored, so it reflects the
				// state before this script.
				ConnectionLogger.GetSetupInitialUpdateScript(out List<string> updateScript);
				StoredScriptHist();

				CheckSetupVersionsState(callingAssembly, ConnectionLogger, ConnectionLogger.LogTransaction, false);

				(int componentStatusId, string componentUpdateScript) = StoreComponentStatus();
				// The new component status id becomes the version id, linking the setup version to
				// the stored row.
				SetupVersion.SetVersionId(componentStatusId);

				// In Oracle DB it is not possible to execute DDL statements of Setup 'A' while another unrelated Setup upgrade 'B' with DDL is
				//    not committed yet. 'B' should be committed before!
				// Solution: we detect if this is the case in the method 'isAlreadyUpgradingSetup' methodopen and commit the Setup script of
				//    'A' right away. A new transaction is created when the setup upgrade of 'B' finishes, committed or failed.
				if (isAlreadyUpgradingSetup(ConnectionLogger, componentStatusId))
				{
					// Commits early and skips the delayed statements; they are not replayed on
					// this path.
					ConnectionLogger.CommitTransaction();

					return this;
				}

				// The 'Setup-Initial' script is still to be executed
				// We don't have the guarantee that the schema is ready to be used
				SetAsDelayedScript();

				List<string> sqlStatements = new List<string>(); // save the results 

				// The base call must come after SetAsDelayedScript so the base logger registers a
				// delayed script.
				IScriptLogger delayedScript = base.BeginScript();

				// The counter is overwritten by each call; only its last value is carried into the
				// replay loop.
				int counter = 0;
				foreach (string statement in updateScript) // initial-setup updatescript is executed first now
				{
					// First pass with false only builds and records the statement text; the true
					// pass below executes it.
					string sqlStatementResult = ConnectionLogger.CreateSqlStatement(statement, StatementStatus.Executed, false, out counter); //save these statements
					sqlStatements.Add(sqlStatementResult);
				}

				string sqlStatementResultAssembly = ConnectionLogger.CreateSqlStatement(componentUpdateScript, StatementStatus.Executed, false, out counter);
				sqlStatements.Add(sqlStatementResultAssembly);

				// Order matters: update statements, then component status, then setup history.
				string sqlStatementSetupHistory = ConnectionLogger.CreateSqlStatement(DelayedScript, StatementStatus.Executed, false, out counter);
				sqlStatements.Add(sqlStatementSetupHistory);


				//now execute the saved sql statements to current database , with the current connection logger!! (and the currend counter!)
				foreach (string sqlStatement in sqlStatements)
				{
					// Replays the saved statements in the same order on this connection logger,
					// inside the open transaction.
					ConnectionLogger.CreateSqlStatement(sqlStatement, StatementStatus.Executed, true, out counter);
				}

				ConnectionLogger.CommitTransaction();

				return this;
			}

		} // end SetupInitialScriptLogger

		#endregion
	}
}
