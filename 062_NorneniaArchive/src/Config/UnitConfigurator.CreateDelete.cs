/*
 * Deletes archive units, creates them with default settings, and makes sure the database tables
 * they share exist. Delete and EnsureUnitTables each pick one of two database paths. When the
 * caller passes no connection or a DBConnectionLogger, they work through a DBContextLogger whose
 * script scope records the statements. Otherwise they use a plain context from
 * DBContextFactory.Create, which has no scope. Work done inside a scope ends with CommitScript on
 * success, or with SetAsFailed and the exception text before the exception is rethrown.
 * EnsureRecycleBin always takes the logger path and builds the recycle bin table definition before
 * ensuring it.
 */
using Nornenia.Archive.API;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;

namespace Nornenia.Archive.Config
{
    using System.ComponentModel;

    public partial class UnitConfigurator : MarshalByRefObject
    {
        /// <summary>
        /// Returns true only when the units collection reports that the unit was removed. It
        /// returns false if controlGUID is not PAMREG_GUIDs.REG_Web, if the unit id is unknown, or
        /// if the Cont table exists and still holds rows.
        /// </summary>
        public bool Delete(short unitId, string controlGUID, NorneniaDBConnection dbConnection, IDbTransaction transaction)
        {
            bool result = false;
            if (controlGUID == PAMREG_GUIDs.REG_Web)
            {
                var unitConfig = c31e6a1333f50f0db8e0664caa665b862.units.FindById(unitId);
                if (unitConfig != null)
                {
                    // The object returned by Edit supplies the per-unit table names that are used
                    // below.
                    var udb = this.Edit(unitId, dbConnection, transaction);

                    TableNames tableNames = udb.GetTableNames();

                    var contextKey = cfd67e4a180ecc582cd9235f0a1086954.archives.FindById(cfd67e4a180ecc582cd9235f0a1086954.defaultArchive);

                    var connectionLogger = dbConnection as DBConnectionLogger;
                    // The logging path applies when dbConnection is null or is a
                    // DBConnectionLogger. For example, a null connection gives a logger built from
                    // a null connectionLogger, while a plain NorneniaDBConnection goes through
                    // DBContextFactory.Create and the cmd2 branch.
                    bool useLoggingWrappers = dbConnection == null || connectionLogger != null;
                    // The logger is created outside a using block, so the finally clause below has
                    // to dispose it.
                    DBContextLogger dbContextLogger = useLoggingWrappers ? DBContextFactory.CreateLogger(connectionLogger, transaction, false, c31e6a1333f50f0db8e0664caa665b862, contextKey) : null;
                    try
                    {
                        using (
                            var dbConn = !useLoggingWrappers ? DBContextFactory.Create(dbConnection, transaction, false, c31e6a1333f50f0db8e0664caa665b862) : null)
                        {
                            // On the plain path, scope and cmd are null and cmd2 carries the work;
                            // on the logging path, cmd2 is null. Every branch below tests the same
                            // flag so that it never touches a null command.
                            using (var scope = dbContextLogger?.Connection.Factory.BeginScript(ScriptType.CreationDrops))
                            using (var cmd = dbContextLogger?.Connection.CreateCommandLogger(transaction))
                            using (var cmd2 = dbConn?.Connection.CreateCommand(transaction))
                            {
                                try
                                {
                                    bool alreadyDeleted = false;
                                    // The same timeout value, c14519bb586a73c59f307c57041585607,
                                    // applies to whichever command is live.
                                    if (useLoggingWrappers)
                                        cmd.CommandTimeout = c14519bb586a73c59f307c57041585607;
                                    else
                                        cmd2.CommandTimeout = c14519bb586a73c59f307c57041585607;

                                    // Deletion goes ahead only when the Cont table is missing, or
                                    // when it is empty and has been truncated. If Cont still has
                                    // rows, alreadyDeleted stays false and nothing is removed.
                                    if (
                                        dbContextLogger != null ? dbContextLogger.Connection.TableExists(tableNames.Cont, transaction) : dbConn.Connection.TableExists(tableNames.Cont, transaction))
                                    {
                                        if (dbContextLogger != null ?  dbContextLogger.Connection.TableIsEmptyEx(transaction, tableNames.Cont) : dbConn.Connection.TableIsEmptyEx(transaction, tableNames.Cont))
                                        {
                                            //to avoid 'ORA-02449: unique/primary keys in table(s) referenced by foreign keys' error 
                                            alreadyDeleted = true;
                                            if (useLoggingWrappers)
                                            {
                                                cmd.CommandText = string.Format("TRUNCATE TABLE {0}", tableNames.Cont);
                                                cmd.ExecuteNonQuery();
                                            }
                                            else
                                            {
                                                cmd2.CommandText = string.Format("TRUNCATE TABLE {0}", tableNames.Cont);
                                                cmd2.ExecuteNonQuery();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        alreadyDeleted = true;
                                    }

                                    if (alreadyDeleted)
                                    {
                                        // Removes this unit's rows from the shared P_CONT table
                                        // and then from EL_P_CONT_V. Each table name is prefixed
                                        // with dbScheme, and the filter it$id=:p1 is bound to the
                                        // unit id.
                                        if (dbContextLogger != null)
                                            dbContextLogger.Connection.ExecuteDelete(transaction, c31e6a1333f50f0db8e0664caa665b862.dbScheme + P_CONT.__.@__name, "it$id=:p1", unitConfig.id);
                                        else
                                            dbConn.Connection.ExecuteDelete(transaction, c31e6a1333f50f0db8e0664caa665b862.dbScheme + P_CONT.__.@__name, "it$id=:p1", unitConfig.id);

                                        if (dbContextLogger != null)
                                            dbContextLogger.Connection.ExecuteDelete(transaction, c31e6a1333f50f0db8e0664caa665b862.dbScheme + P_CONT.__.EL_P_CONT_V.@__name, "it$id=:p1", unitConfig.id);
                                        else
                                            dbConn.Connection.ExecuteDelete(transaction, c31e6a1333f50f0db8e0664caa665b862.dbScheme + P_CONT.__.EL_P_CONT_V.@__name, "it$id=:p1", unitConfig.id);

                                        // Hands the remaining unit tables to TryDelete in this
                                        // order. Info is the only table passed false.
                                        TryDelete(tableNames.ContV, true);
                                        TryDelete(tableNames.Desc, true);
                                        TryDelete(tableNames.DescV, true);
                                        TryDelete(tableNames.Ext, true);
                                        TryDelete(tableNames.ExtV, true);
                                        TryDelete(tableNames.Info, false);

                                        // The unit is dropped from the units collection only after
                                        // all its database work has run without throwing.
                                        result = c31e6a1333f50f0db8e0664caa665b862.units.RemoveById(unitConfig.id);
                                    }

                                    // Commits the script even when nothing was deleted, so the
                                    // scope also closes cleanly when false is returned.
                                    scope?.CommitScript();
                                }
                                catch (Exception ex)
                                {
                                    // Marks the recorded script as failed with the full exception
                                    // text, then rethrows so the caller still sees the error.
                                    scope?.SetAsFailed(ex.ToString());
                                    throw;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs whether or not the deletion threw. This is the only place the
                        // logger context is released.
                        if (dbContextLogger != null)
                            dbContextLogger.Dispose();
                    }
                }
            }
            return result;
        }

        public IUnitConfig Create(Int16 unitId, string name, UnitCreationOptions options, Client.ICreateTable createTableCallback)
        {
            // Uses the default table prefix "T" and passes null for both the connection and the
            // transaction.
            UnitCreationSettings settings = new UnitCreationSettings() { TablePrefix = "T", UnitCreationOptions = options };
            return this.Create(unitId, name, settings, createTableCallback, null, null);
        }

		/// <summary>
		/// Same defaults as the overload above, but it forwards the caller's connection and
		/// transaction.
		/// </summary>
		public IUnitConfig Create(Int16 unitId, string name, UnitCreationOptions options, Client.ICreateTable createTableCallback, NorneniaDBConnection connection, IDbTransaction transaction)
		{
            UnitCreationSettings settings = new UnitCreationSettings() { TablePrefix = "T", UnitCreationOptions = options };
            return this.Create(unitId, name, settings, createTableCallback, connection, transaction);
        }

		public void EnsureUnitTables(NorneniaConfigSection norneniaSection, Client.ICreateTable createTableCallback, NorneniaDBConnection connection = null, IDbTransaction transaction = null)
		{
			// Looks up the context key from the archives collection, using its defaultArchive id.
			var contextKey = cfd67e4a180ecc582cd9235f0a1086954.archives.FindById(cfd67e4a180ecc582cd9235f0a1086954.defaultArchive); 
            var connectionLogger = connection as DBConnectionLogger;
            // Uses the same path choice as Delete. A null connection or a DBConnectionLogger
            // selects the logging wrappers.
            bool useLoggingWrappers = connection==null || connectionLogger != null;
            using (var dbContextLogger = useLoggingWrappers ? DBContextFactory.CreateLogger(connectionLogger, transaction, false, c31e6a1333f50f0db8e0664caa665b862, contextKey): null)
            using (var dbConn = !useLoggingWrappers ? DBContextFactory.Create(connection, transaction, false, c31e6a1333f50f0db8e0664caa665b862) : null)
            {
                using (var scope = dbContextLogger?.Connection.Factory.BeginScript(ScriptType.CreationDrops))
                {
                    try
                    {
                        // Takes both the connection and the transaction from whichever context was
                        // built, not from the transaction parameter. The first call ensures P_CONT
                        // under the index name T_CONT_INFO, and the second ensures
                        // NORNENIA_SYSTEM_NORNENIA_FILE_INFO with its own index name. Both use
                        // IT$ID as the key column list.
                        EnsureUnitTable(dbContextLogger?.Connection ?? dbConn.Connection, useLoggingWrappers ? dbContextLogger.Transaction : dbConn.Transaction, c31e6a1333f50f0db8e0664caa665b862.dbScheme, P_CONT.__.@__name, "T_CONT_INFO", new string[] { "IT$ID" }, createTableCallback);
                        EnsureUnitTable(dbContextLogger?.Connection ?? dbConn.Connection, useLoggingWrappers ? dbContextLogger.Transaction : dbConn.Transaction, c31e6a1333f50f0db8e0664caa665b862.dbScheme, NORNENIA_SYSTEM_NORNENIA_FILE_INFO.__.@__name, NORNENIA_SYSTEM_NORNENIA_FILE_INFO.__.@__index, new string[] { "IT$ID" }, createTableCallback);

                        // The scope is null on the plain path, so this commit and SetAsFailed
                        // below do nothing there.
                        scope?.CommitScript();
                    }
                    catch (Exception ex)
                    {
                        scope?.SetAsFailed(ex.ToString());
                        throw;
                    }
                }
            }
		}

        public void EnsureRecycleBin(DBContextLogger dbContextLogger)
        {
            // Falls back from the default archive entry to c31e6a1333f50f0db8e0664caa665b862
            // itself. If both are null, it throws ConfigurationErrorsException.
            var contextKey = cfd67e4a180ecc582cd9235f0a1086954.archives.FindById(cfd67e4a180ecc582cd9235f0a1086954.defaultArchive) ?? c31e6a1333f50f0db8e0664caa665b862 ?? throw new ConfigurationErrorsException("Unable to determine archive config");
            // Derives a child logger context from the one passed in, using contextKey for both key
            // arguments.
            using (var dbContext = DBContextFactory.CreateLogger(dbContextLogger, true, contextKey, contextKey))
            {
                using (var scope = dbContext.Connection.Factory.BeginScript(ScriptType.CreationDrops))
                {
                    try
                    {
                        var dbo = new NORNENIA_RECYCLE_BIN(c31e6a1333f50f0db8e0664caa665b862.dbScheme + M_NORNENIA_RECYCLE_BIN.TableName);

                        // Defines the index column order as TENANT_ID, HIERARCHY_ID, RECYCLE_ID,
                        // DOCID, ITEM_URI and DELETION_DATE, all ascending. The first three carry
                        // role None and the last three carry role Unit.
                        List<SortByColumn> recycle_bin_index = new List<SortByColumn>() {
                            new SortByColumn(dbo.TENANT_ID, ListSortDirection.Ascending, IndexColumnRole.None),
                            new SortByColumn(dbo.HIERARCHY_ID, ListSortDirection.Ascending, IndexColumnRole.None),
                            new SortByColumn(dbo.RECYCLE_ID, ListSortDirection.Ascending, IndexColumnRole.None),
                            new SortByColumn(dbo.DOCID, ListSortDirection.Ascending, IndexColumnRole.Unit),
                            new SortByColumn(dbo.ITEM_URI, ListSortDirection.Ascending, IndexColumnRole.Unit),
                            new SortByColumn(dbo.DELETION_DATE, ListSortDirection.Ascending, IndexColumnRole.Unit)
                        };


                        // Oracle gets a sequence and a second object, both named after the table.
                        // For example, a TableName of RB yields RB_SEQ and RB_PK_BI. On MSSQL the
                        // value stays null.
                        OraclePrimaryKeyGenerationInfo pk_info_oracle = dbContext.Connection.IsMSSQL ? null : new OraclePrimaryKeyGenerationInfo($"{dbo.TableName}_SEQ", $"{dbo.TableName}_PK_BI");
                        // RECYCLE_ID becomes an identity column starting at 1 and stepping by 1,
                        // and it is also the sole primary key column. TENANT_ID gets a default
                        // value of "1", and the index is built against the current connection.
                        DBTable tableInfo = (DBTable)new DBTableBuilder()
                            .FromNorneniaDBTableInfo(dbo)
                            .Columns
                            .SetIdentity(dbo.RECYCLE_ID.Name, 1, 1, pk_info_oracle)
                            .SetDefaultValue(dbo.TENANT_ID.Name, "1")
                            .Keys
                            .SetPrimaryKey(new[] { dbo.RECYCLE_ID.Name })
                            .Indexes
                            .NewIndex(dbContext.Connection, false, recycle_bin_index, M_NORNENIA_RECYCLE_BIN.IndexName);
                        // EnsureTable receives the full definition, including the identity, the
                        // default value, the key and the index.
                        dbContext.Connection.EnsureTable(dbContext.Transaction, tableInfo);

                        // The database commit comes before CommitScript. If the commit fails, the
                        // catch marks the script as failed instead of committing it.
                        dbContext.Commit();

                        scope?.CommitScript();
                    }
                    catch (Exception ex)
                    {
                        scope?.SetAsFailed(ex.ToString());
                        throw;
                    }
                }
            }
        }
    }
}
