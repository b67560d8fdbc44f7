/*
 * Creates and extends the plugin and plugin-assembly tables, finds plugin rows by ID, by name and
 * version, or by internal ID, and keeps loaded Plugin instances in a static cache so that Execute
 * and GetObject reuse them. UpdateTables takes one of two routes. With a DBConnectionLogger it
 * describes the tables through DBTableBuilder and EnsureTable inside a script. Otherwise it writes
 * CREATE TABLE or column-adding SQL itself, and on non-MSSQL connections it also adds a sequence
 * and an insert trigger. LoadPlugin, Execute and GetObject share the cache guarded by SyncRoot,
 * while GetPlugin, GetPlugins and GetActivePlugins build fresh, uncached Plugin objects on every
 * call. GetPlugins repairs the schema with UpdateTables and retries once when reading fails,
 * unless the no-change variant is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using Database;
using Nornenia.DB;
using Nornenia.DB.Data;
using static Nornenia.DB.DBAccess;

namespace Nornenia.Plugins
{
    /// <summary>
    /// Manager class for <see cref="Plugin"/>s
    /// </summary>
    [Serializable]
    public class PluginManager
    {
        /// <summary>
        /// Lock object for LoadPlugin's check-then-add on LoadedPlugins. Loading a new plugin also
        /// runs while it is held, so concurrent callers for any context wait for that load to
        /// finish.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Process-wide cache. The outer key is the PluginContext's ToString() text and the inner
        /// key is the plugin ID, so two context objects with the same ToString() share one inner
        /// dictionary. Entries stay until one of the Unload overloads removes them.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<int, Plugin>> LoadedPlugins =
            new Dictionary<string, Dictionary<int, Plugin>>();

        /// <summary>
        /// Makes sure that the necessary database-tables exist.
        /// If not so, they are created.
        /// <note>
        /// This overload uses it's own database transaction if the given DB-Connection does not support 
        /// transactional scripts. In this case the <see cref="NorneniaDBConnection.Factory"/>-Property will be null.  
        /// </note>
        /// </summary>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        [Obsolete("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!")]
        public static void UpdateTables(NorneniaDBConnection connection, PluginContext context)
        {
            // Checked here because the private overload uses the connection immediately. Passing a
            // null transaction makes the private overload open, commit and dispose its own
            // transaction.
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            UpdateTables(connection, null, context);
        }

        /// <summary>
        /// Makes sure that the necessary database-tables exist.
        /// If not so, they are created.
        /// <note>
        /// This overload uses it's own database transaction if the given DB-Connection does not support 
        /// transactional scripts. In this case the <see cref="NorneniaDBConnection.Factory"/>-Property will be null.  
        /// </note>
        /// </summary>
        /// <param name="dbContextLogger">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        public static void UpdateTables(DBContextLogger dbContextLogger, PluginContext context)
        {
            // A null logger and a logger without a connection end in the same
            // ArgumentNullException. The logger's transaction, which may be null, is passed on;
            // when it is null, the private overload opens its own.
            var connection = dbContextLogger?.Connection;
            if (connection == null) throw new ArgumentNullException(nameof(dbContextLogger));
            UpdateTables(connection, dbContextLogger?.Transaction, context);
        }

        /// <summary>
        /// Ensures the plugin table and then the assembly table exist with the expected columns,
        /// inside one transaction. The route depends on whether the connection is a
        /// DBConnectionLogger. The sequence name is built once and used for the Oracle triggers of
        /// both tables.
        /// </summary>
        private static void UpdateTables(NorneniaDBConnection connection, IDbTransaction transaction, PluginContext pluginContext)
        {
            var connectionLogger = connection as DBConnectionLogger;
            var supportsExternalTransactions = (connectionLogger != null);
            // Only a DBConnectionLogger connection can join a caller's transaction. Example: a
            // logger plus a non-null transaction gives ownTransaction false, so this method
            // neither commits nor disposes it and the caller decides. A logger with a null
            // transaction, or a plain connection, gives true.
            var ownTransaction = !supportsExternalTransactions || transaction == null;

            var transaction2Use = ownTransaction ? connection.BeginTransaction() : transaction;
            try
            {
                // Exactly one of context and dbContext is non-null: context on the logger route,
                // dbContext otherwise. The chains below of the form context?.X ?? dbContext.X rely
                // on this to pick the matching connection wrapper.
                var context = supportsExternalTransactions
                    ? DBContextLogger.CreateExternalDBContext(connectionLogger, transaction2Use)
                    : null;
                // A using statement on a null reference is allowed and simply skips Dispose, so
                // both usings can stand whichever route is taken.
                using (context)
                using (var dbContext = supportsExternalTransactions
                    ? null
                    : DBContext.CreateExternalDBContext(connection, transaction2Use))
                {
                    // A script is opened only on the logger route and only when the connection has
                    // a Factory. On the plain route script stays null, and the commit and fail
                    // calls below are skipped.
                    using (var script = context?.Connection.Factory?.BeginScript(ScriptType.Script))
                    {
                        try
                        {
                            // Derived from the full table name, so a table MYSCHEMA.PLUGINS gives
                            // MYSCHEMA.PLUGINS_SEQ. The sequence is created only on non-MSSQL
                            // connections and is later used by the insert triggers of both tables.
                            var sequence = $"{pluginContext.PluginFullTableName}_SEQ";
                            if (!connection.IsMSSQL)
                            {
                                // When context is null, context?.… yields null and ?? falls
                                // through to the dbContext check. A sequence that already exists
                                // is left as is; only a newly created one starts at 1.
                                if (!(context?.Connection.OracleSequenceExists(sequence, transaction2Use) ??
                                      dbContext.Connection.OracleSequenceExists(sequence, transaction2Use)))
                                {
                                    if (context != null)
                                        context.Connection.ExecuteNonQuery(transaction2Use,
                                            $"create sequence {sequence} start with 1");
                                    else
                                        dbContext.Connection.ExecuteNonQuery(transaction2Use,
                                            $"create sequence {sequence} start with 1");
                                }
                            }

                            // Describes the plugin table for the builder route. Its ConfigId,
                            // IsLocked and Owner column names are also used on the plain route to
                            // pick defaults, and for the assembly table's foreign key.
                            var table = new ConfigTableInfo(pluginContext.PluginFullTableName);

                            // Column set for the plain route only. ID is written separately in
                            // front of these columns, and each name becomes a column in CREATE
                            // TABLE or is passed to EnsureTableColum when the table already
                            // exists.
                            var sqlDefinitionList = new List<ColumnInfo>
                            {
                                connection.GetColumnInfo("PLUGINNAME", SimpleDbType.String, 50, false),
                                connection.GetColumnInfo("ISRELEASE", SimpleDbType.Boolean, 0, false),
                                connection.GetColumnInfo("FRAMEWORK", SimpleDbType.String, 20, false),
                                connection.GetColumnInfo("VERSION", SimpleDbType.Int32, 0, false),
                                connection.GetColumnInfo("INTERNALID", SimpleDbType.AnsiString, 30, true),
                                connection.GetColumnInfo("REPOSITORY", SimpleDbType.AnsiString, 30, true),
                                connection.GetColumnInfo("ISACTIVE", SimpleDbType.Boolean, 0, false),
                                connection.GetColumnInfo("UPDATEDBY", SimpleDbType.AnsiString, 30, false)
                            };

                            // When a synonym with the table's full name exists, this whole block
                            // is skipped and nothing is created or altered for this table.
                            if (!(context?.Connection.SynonymExists(pluginContext.PluginFullTableName, transaction2Use) ??
                                  dbContext.Connection.SynonymExists(pluginContext.PluginFullTableName,
                                      transaction2Use)))
                            {
                                if (supportsExternalTransactions)
                                {
                                    // Builder route: identity on the ConfigId column, defaults for
                                    // IsLocked and Owner, and a primary key named after the short
                                    // PluginTableName rather than the full name. EnsureTable gets
                                    // the transaction in use, so the change commits or rolls back
                                    // with it.
                                    DBTable tableWithPks =
                                        new DBTableBuilder()
                                            .FromNorneniaDBTableInfo(table)
                                            .Columns.SetIdentity(table.ConfigId.Name)
                                            .SetDefaultValue(table.IsLocked.Name, "F")
                                            .SetDefaultValue(table.Owner.Name, "CF_NORNENIA_CORE")
                                            .Keys.SetPrimaryKeyWithName($"{pluginContext.PluginTableName}_PK", table.ConfigId.Name);

                                    context.Connection.EnsureTable(transaction2Use,tableWithPks);
                                }
                                else if (!dbContext.Connection.TableExists(pluginContext.PluginFullTableName,
                                    transaction2Use))
                                {
                                    // dbContext is non-null here, because this branch is reached
                                    // only on the plain route.
                                    using (var dbCommand = dbContext?.Connection.CreateCommand(transaction2Use))
                                    {
                                        // Table and constraint names are taken from the context as
                                        // plain text, without quoting or parameters, so the
                                        // context values must already be usable as SQL
                                        // identifiers.
                                        var cmd =
                                            "create table " + pluginContext.PluginFullTableName +
                                            "\n(\n";

                                        cmd += connection.IsMSSQL
                                            ? "  ID NUMERIC(18,0) NOT NULL"
                                            : "ID NUMERIC(18,0) NOT NULL";

                                        // ISACTIVE gets default 0 and NOT NULL, so rows inserted
                                        // without it count as inactive. The owner column, if
                                        // present in the list, defaults to 'CF_NORNENIA_CORE'.
                                        foreach (var column in sqlDefinitionList)
                                            if (column.Name == "ISACTIVE")
                                                cmd += ",\n  " + column.ToSqlDefinition("0 NOT NULL");
                                            else if (column.Name == table.Owner.Name)
                                                cmd += ",\n  " + column.ToSqlDefinition("'CF_NORNENIA_CORE' NOT NULL");
                                            else
                                                cmd += ",\n  " + column.ToSqlDefinition();

                                        // The resulting shape is: create table <full name> ( ID
                                        // NUMERIC(18,0) NOT NULL, PLUGINNAME …, …, UPDATEDBY …,
                                        // constraint <short name>_PK primary key (ID) ). Each
                                        // column's leading comma joins it to the line before.
                                        cmd +=
                                            $"\n,\n  constraint {pluginContext.PluginTableName}_PK primary key (ID)\n)";

                                        dbCommand.CommandText = cmd;
                                        dbCommand.ExecuteNonQuery();

                                        // Non-MSSQL tables get a before-insert trigger that fills
                                        // ID from the sequence when an insert leaves it null.
                                        // MSSQL tables get neither the trigger nor the sequence.
                                        if (!connection.IsMSSQL)
                                        {
                                            // Erstelle den Trigger

                                            dbCommand.CommandText =
                                                GetInsertTriggerScript(pluginContext.PluginFullTableName, sequence);

                                            var num = dbCommand.ExecuteNonQuery();
                                        }
                                    }
                                }
                                else
                                {
                                    // Erweitere die Tabelle um ggfs neue Spalten

                                    foreach (var column in sqlDefinitionList)
                                    {
                                        // For an existing table, each listed column is passed to
                                        // EnsureTableColum with a default snippet. The snippet is
                                        // null for every column except ISACTIVE and the owner
                                        // column. The return value is not used.
                                        var sqlDefaultSnippet = default(string);

                                        if (column.Name == "ISACTIVE")
                                            sqlDefaultSnippet = "0 NOT NULL";
                                        if (column.Name == table.Owner.Name)
                                            sqlDefaultSnippet = "'CF_NORNENIA_CORE' NOT NULL";

                                        var modified = dbContext.Connection.EnsureTableColum(transaction2Use,
                                            pluginContext.PluginFullTableName,
                                            column, sqlDefaultSnippet);
                                    }
                                }
                            }

                            // und erstelle analog für die Assemblytabelle ...

                            var assemblyColumns = new List<ColumnInfo>
                            {
                                connection.GetColumnInfo("PLUGINID", SimpleDbType.Int32, 0, false),
                                connection.GetColumnInfo("SYMBOLSTORE", SimpleDbType.String, 100, false),
                                connection.GetColumnInfo("SYMBOLID", SimpleDbType.String, 100, false),
                                connection.GetColumnInfo("ASSEMBLY", SimpleDbType.Binary, 0, false),
                                connection.GetColumnInfo("LASTUPDATE", SimpleDbType.DateTime, 0, false),
                                connection.GetColumnInfo("SIZE", SimpleDbType.Int64, 0, true)
                            };

                            // The assembly table is handled after the plugin table because both
                            // routes give it a foreign key to the plugin table, which must already
                            // exist when that constraint is created.
                            if (!(context?.Connection.SynonymExists(pluginContext.PluginAssemblyFullTableName,
                                      transaction2Use) ??
                                  dbContext.Connection.SynonymExists(pluginContext.PluginAssemblyFullTableName,
                                      transaction2Use)))
                            {
                                if (supportsExternalTransactions)
                                {
                                    // EventTableInfo supplies the column names for the builder
                                    // route. EventId becomes the identity and primary key,
                                    // CreatedAt defaults to the connection's current-date SQL, and
                                    // SourceId references the plugin table's ConfigId column.
                                    var assemblyTableInfo = new EventTableInfo(pluginContext.PluginAssemblyFullTableName);
                                    DBTable tableWithPks =
                                        new DBTableBuilder()
                                            .FromNorneniaDBTableInfo(assemblyTableInfo)
                                            .Columns.SetIdentity(assemblyTableInfo.EventId.Name)
                                            .SetDefaultValue(assemblyTableInfo.CreatedAt.Name, context.Connection.SqlSnippetCurrentDate())
                                            .Keys.SetPrimaryKeyWithName($"{pluginContext.PluginAssemblyTableName}_PK", assemblyTableInfo.EventId.Name)
                                            .SetForeignKey(
                                                $"{pluginContext.PluginAssemblyTableName}_FK",
                                                assemblyTableInfo.SourceId.Name,
                                                DBColumnBase.FromColumnInfo(table.TableName, table.ConfigId));

                                    // The EnsureTable result is discarded. A failure surfaces as
                                    // an exception and reaches the catch below.
                                    var _ = context.Connection.EnsureTable(transaction2Use, tableWithPks);
                                }
                                else if (!dbContext.Connection.TableExists(pluginContext.PluginAssemblyFullTableName,
                                    transaction2Use))
                                {
                                    using (var dbCommand = dbContext?.Connection.CreateCommand(transaction2Use))
                                    {
                                        var cmd =
                                            "create table " + pluginContext.PluginAssemblyFullTableName +
                                            "\n(\n";

                                        cmd += connection.IsMSSQL
                                            ? "  ID NUMERIC(18,0) NOT NULL"
                                            : "ID NUMERIC(18,0) NOT NULL";

                                        // Only LASTUPDATE gets a default: the server clock,
                                        // GetDate() on MSSQL and SYSDATE otherwise, together with
                                        // NOT NULL. All other columns use their plain definition.
                                        foreach (var column in assemblyColumns)
                                        {
                                            switch (column.Name)
                                            {
                                                case "LASTUPDATE":
                                                    cmd +=
                                                        ",\n  " +
                                                        column.ToSqlDefinition(connection.IsMSSQL
                                                            ? "GetDate() NOT NULL"
                                                            : "SYSDATE NOT NULL");
                                                    break;
                                                default:
                                                    cmd += ",\n  " + column.ToSqlDefinition();
                                                    break;
                                            }
                                        }

                                        // Adds the primary key and a foreign key from this table's
                                        // ID to the plugin table's ID. Both are named after the
                                        // short assembly table name, as <short>_PK and <short>_FK.
                                        cmd +=
                                            $"\n,\n  constraint {pluginContext.PluginAssemblyTableName}_PK primary key (ID)" +
                                            $"\n,\n  constraint {pluginContext.PluginAssemblyTableName}_FK foreign key (ID) " +
                                            $"references {pluginContext.PluginFullTableName} (ID)\n)";

                                        dbCommand.CommandText = cmd;
                                        dbCommand.ExecuteNonQuery();

                                        // The trigger reuses the sequence built for the plugin
                                        // table, so on non-MSSQL connections both tables draw
                                        // their IDs from one sequence.
                                        if (!connection.IsMSSQL)
                                        {
                                            // Erstelle den Trigger

                                            dbCommand.CommandText =
                                                GetInsertTriggerScript(pluginContext.PluginAssemblyFullTableName, sequence);

                                            var num = dbCommand.ExecuteNonQuery();
                                        }
                                    }
                                }
                                else
                                {
                                    // Erweitere die Tabelle um ggfs neue Spalten

                                    foreach (var columns in assemblyColumns)
                                    {
                                        // When an existing table is extended, LASTUPDATE gets the
                                        // clock default without NOT NULL and SIZE gets an explicit
                                        // NULL default. Every other column gets none.
                                        var sqlDefaultSnippet = default(string);

                                        if (columns.Name == "LASTUPDATE")
                                            sqlDefaultSnippet = connection.IsMSSQL ? "GETDATE()" : "SYSDATE";
                                        if (columns.Name == "SIZE")
                                            sqlDefaultSnippet = "NULL";

                                        var modified = dbContext.Connection.EnsureTableColum(transaction2Use,
                                            pluginContext.PluginAssemblyFullTableName,
                                            columns, sqlDefaultSnippet);
                                    }
                                }
                            }

                            // The transaction is committed before the script, so the script is
                            // marked committed only after the schema changes are. A borrowed
                            // transaction is left for the caller to commit.
                            if (ownTransaction) transaction2Use.Commit();
                            if (script != null) script.CommitScript();
                        }
                        catch (Exception e)
                        {
                            // On failure the script records the full exception text, and the
                            // exception is rethrown unchanged. An owned transaction is then
                            // disposed uncommitted in the finally block, which ADO.NET providers
                            // treat as a rollback.
                            if (script != null)
                                script.SetAsFailed(e.ToString());
                            throw;
                        }
                    }
                }
            }
            finally
            {
                // Only owned transactions are disposed. A caller's transaction stays open and
                // usable after this method returns or throws.
                if (ownTransaction)
                    transaction2Use.Dispose();
            }
        }

        /// <summary>
        /// Loads a specific <see cref="Plugin"/> (recently only used internally!)
        /// </summary>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        /// <param name="pluginId">the ID of the plugin in <see cref="PluginContext.PluginTableName"/></param>
        /// <returns></returns>
        public static Plugin LoadPlugin(NorneniaDBConnection connection, PluginContext context, int pluginId)
        {
            // The lookup, the load and the insert all run under SyncRoot, so two threads asking
            // for the same context and ID get one shared Plugin, and Load runs once. A cached
            // Plugin is returned as is even when a different connection is passed later; database
            // changes show only after Unload.
            lock (SyncRoot)
            {
                var contextKey = context.ToString();
                if (!LoadedPlugins.ContainsKey(contextKey))
                    LoadedPlugins.Add(contextKey, new Dictionary<int, Plugin>());
                Plugin plugin;
                if (!LoadedPlugins[contextKey].TryGetValue(pluginId, out plugin))
                {
                    plugin = new Plugin();
                    plugin.ID = pluginId;
                    // The plugin is added to the cache only after Load returns. If Load throws,
                    // nothing is cached and the next call tries again.
                    plugin.Load(connection, context);
                    LoadedPlugins[contextKey].Add(pluginId, plugin);
                }

                return plugin;
            }
        }

        /// <summary>
        /// Loads a specific <see cref="Plugin"/> (recently only used internally!)
        /// </summary>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        /// <param name="pluginName">the internal name of the plugin (debug-mode only names!, see <see cref="PluginContext.IsRelease"/>)</param>
        /// <param name="version">the version of the plugin</param>
        /// <returns></returns>
        public static Plugin LoadPlugin(NorneniaDBConnection connection, PluginContext context, string pluginName,
            int version)
        {
            var id = -1;

            using (var dbCommand = connection.CreateCommand())
            {
                // PLUGINNAME and VERSION are bound as parameters: AddParameterIn returns the
                // placeholder text that is placed in the SQL. The table name is interpolated
                // directly from the context.
                dbCommand.CommandText =
                    $"select ID from {context.PluginFullTableName} where PLUGINNAME={dbCommand.AddParameterIn("PLUGINNAME", DbType.String, pluginName)} " +
                    $"and VERSION={dbCommand.AddParameterIn("VERSION", DbType.Int32, version)}";
                using (var dbReader = dbCommand.ExecuteReader())
                {
                    // Exactly one match is required. No row, or a second row, both throw
                    // ArgumentException, so a duplicated name and version pair cannot be loaded
                    // this way.
                    if (!dbReader.Read())
                        throw new ArgumentException(
                            $"The assembly '{pluginName}' with the version '{version}' does not exist!");
                    // ID is read as object and then converted, because the created tables declare
                    // it NUMERIC(18,0). A value above int.MaxValue makes Convert.ToInt32 throw
                    // OverflowException.
                    id = Convert.ToInt32(dbReader.GetValue<object>("ID"));
                    if (dbReader.Read())
                        throw new ArgumentException(
                            $"The assembly '{pluginName}' with the version '{version}' exists more than one time!");
                }
            }

            // Hands the found ID to the cached overload, so a plugin loaded by name and the same
            // plugin loaded by ID share one cached instance.
            return LoadPlugin(connection, context, id);
        }

        /// <summary>
        /// Follows the same single-match rule as the name and version overload, but on INTERNALID,
        /// bound as AnsiString. A null internalId never equals anything in SQL, so it finds no row
        /// and throws ArgumentException.
        /// </summary>
        public static Plugin LoadPlugin(NorneniaDBConnection connection, PluginContext context, string internalId)
        {
            var id = -1;

            using (var dbCommand = connection.CreateCommand())
            {
                dbCommand.CommandText =
                    $"select ID from {context.PluginFullTableName} where INTERNALID={dbCommand.AddParameterIn("INTERNALID", DbType.AnsiString, internalId)}";
                using (var dbReader = dbCommand.ExecuteReader())
                {
                    if (!dbReader.Read())
                        throw new ArgumentException(
                            $"The assembly '{internalId}' does not exist!");
                    id = Convert.ToInt32(dbReader.GetValue<object>("ID"));
                    if (dbReader.Read())
                        throw new ArgumentException(
                            $"The assembly '{internalId}' exists more than one time!");
                }
            }

            return LoadPlugin(connection, context, id);
        }

        /// <summary>
        /// This function returns the <see cref="Plugin"/> defined by <paramref name="pluginId"/>
        /// </summary>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        /// <param name="pluginId">the internal ID in the database</param>
        [Obsolete("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!")]
        public static Plugin GetPlugin(NorneniaDBConnection connection, PluginContext context, int pluginId)
        {
            // Passes a null transaction, so the query runs outside any caller transaction.
            return GetPlugin(connection, null, context, pluginId);
        }

        /// <summary>
        /// This function returns the <see cref="Plugin"/> defined by <paramref name="pluginId"/>
        /// </summary>
        /// <param name="dbContextLogger">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        /// <param name="pluginId">the internal ID in the database</param>
        public static Plugin GetPlugin(DBContextLogger dbContextLogger, PluginContext context, int pluginId)
        {
            var connection = dbContextLogger?.Connection;
            if (connection == null) throw new ArgumentNullException(nameof(dbContextLogger));
            return GetPlugin(connection, dbContextLogger.Transaction, context, pluginId);
        }

        /// <summary>
        /// Builds a new Plugin on every call and bypasses LoadedPlugins, so the result is never
        /// cached and Unload does not dispose it. doNoDbChange is forwarded as the last argument of
        /// LoadInternal; the two false arguments before it are fixed here.
        /// </summary>
        private static Plugin GetPlugin(NorneniaDBConnection connection, IDbTransaction transaction, PluginContext context,
            int pluginId, bool doNoDbChange = false)
        {
            var plugin = new Plugin() { ID = pluginId };
            plugin.LoadInternal(connection, transaction, context, false, false, doNoDbChange);
            return plugin;
        }

        /// <summary>
        /// This function returns all <see cref="Plugin"/>
        /// </summary>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        [Obsolete("Switch to the overload with the DBContextLogger. This overload will be removed in the 2021.1 release!")]
        public static IDictionary<int, Plugin> GetPlugins(NorneniaDBConnection connection, PluginContext context)
        {
            // This obsolete path runs without a transaction and keeps the normal behaviour that
            // may call UpdateTables.
            return GetPlugins(connection, null, context, false);
        }

        /// <summary>
        /// This function returns all <see cref="Plugin"/>
        /// </summary>
        /// <param name="dbContextLogger">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        public static IDictionary<int, Plugin> GetPlugins(DBContextLogger dbContextLogger, PluginContext context)
        {
            var connection = dbContextLogger?.Connection;
            if (connection == null) throw new ArgumentNullException(nameof(dbContextLogger));
            return GetPlugins(connection, dbContextLogger.Transaction, context, false);
        }

        /// <summary>
        /// This function returns all <see cref="Plugin"/>
        /// </summary>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        public static IDictionary<int, Plugin> GetPluginsNoDbChange(NorneniaDBConnection connection, PluginContext context)
        {
            // Runs without a transaction and never calls UpdateTables. A read failure that raises
            // NorneniaDBException yields an empty dictionary.
            return GetPlugins(connection, null, context, true);
        }

        private static IDictionary<int, Plugin> GetPlugins(NorneniaDBConnection connection, IDbTransaction transaction, PluginContext context,
            bool doNoDbChange = false)
        {
            // Reads every ID first and closes the reader before any plugin is loaded, so only one
            // reader is open on the connection at a time. Each ID then becomes a fresh Plugin
            // through GetPlugin, and an empty table yields an empty dictionary.
            IDictionary<int, Plugin> ReadPlugins()
            {
                var pluginIDs = new List<int>();
                using (var dbReader = connection.ExecuteSelect(transaction, "select ID from " + context.PluginFullTableName))
                    while (dbReader.Read())
                        pluginIDs.Add(Convert.ToInt32(dbReader.GetValue<object>("ID")));

                var dict = new Dictionary<int, Plugin>();
                foreach (var pluginID in pluginIDs)
                    dict.Add(pluginID,
                        GetPlugin(connection, transaction, context, pluginID, !doNoDbChange));

                return dict;
            }

            // On a NorneniaDBException, the normal path repairs the schema with UpdateTables in
            // the same transaction and retries once. An exception from the retry is not caught.
            // The no-change path returns an empty dictionary instead.
            try
            {
                return ReadPlugins();
            }
            catch (NorneniaDBException)
            {
                if (doNoDbChange)
                    // Fängt die Ausnahme ab, die aufgrund von DB-Versionsunterschieden beim normalen laden auftreten könnten                  
                    return new Dictionary<int, Plugin>();
                else
                {
                    UpdateTables(connection, transaction, context);
                    return ReadPlugins();
                }
            }
        }

        /// <summary>
        /// This function returns all PlugIns witch are active
        /// </summary>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        public static IList<Plugin> GetActivePlugins(NorneniaDBConnection connection, PluginContext context)
        {
            var intList = new List<int>();
            // ISACTIVE and 1 are passed to ExecuteSelect together with the base select. All IDs
            // are collected and the reader is closed before any plugin is loaded.
            using (var dbReader = connection.ExecuteSelect(null,
                "select ID from " + context.PluginFullTableName, "ISACTIVE", (object)1))
                while (dbReader.Read())
                    intList.Add(Convert.ToInt32(dbReader.GetValue<object>("ID")));
            var pluginList = new List<Plugin>();
            foreach (var num in intList)
                pluginList.Add(GetPlugin(connection, context, num));
            return pluginList;
        }

        /// <summary>
        /// This function returns the framework the System runns on
        /// </summary>
        public static FrameworkRuntime GetCurrentRuntime()
        {
            string desc = RuntimeInformation.FrameworkDescription;
            // Order matters because every description tested here starts with .NET, so .NET
            // Framework must be checked first. A description starting with .NET Framework gives
            // NetFramework, one starting with .NET Core gives NetCore, and a plain .NET one falls
            // to the third test and also gives NetCore. Any other prefix gives Unknown.
            if (desc.StartsWith(".NET Framework"))
                return FrameworkRuntime.NetFramework;

            if (desc.StartsWith(".NET Core"))
                return FrameworkRuntime.NetCore;

            if (desc.StartsWith(".NET"))
                return FrameworkRuntime.NetCore;

            return FrameworkRuntime.Unknown;
        }

        /// <summary>
        /// This function allows the call of a member function defined by <paramref name="methodName"/>
        /// on an object defined by <paramref name="typeName"/>
        /// </summary>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        /// <param name="pluginId">the internal ID in the database</param>
        /// <param name="typeName">the type of the object</param>
        /// <param name="methodName">the method on the object</param>
        /// <param name="methodParamTypes">the type of parameters</param>
        /// <param name="methodParams">the concreate parameters (must assigneable to the types)</param>
        public static object Execute(NorneniaDBConnection connection, PluginContext context, int pluginId, string typeName,
            string methodName, Type[] methodParamTypes, object[] methodParams)
        {
            // Goes through the cached LoadPlugin, so the plugin stays loaded after the call until
            // Unload is called for it. The call on the named type is made by Plugin.Execute.
            return LoadPlugin(connection, context, pluginId)
                .Execute(typeName, methodName, methodParamTypes, methodParams);
        }

        /// <summary>
        /// This function creates an instance of the object defined by <paramref name="typeName"/>
        /// </summary>
        /// <typeparam name="T">the expected return-type <note>typeof(object) leads to an exception!</note> </typeparam>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        /// <param name="pluginId">the internal ID in the database</param>
        /// <param name="typeName">the type of the object</param>
        public static T GetObject<T>(NorneniaDBConnection connection, PluginContext context, int pluginId, string typeName)
            where T : class, new()
        {
            // Uses the same cached lookup as Execute. The class, new() constraint limits T to
            // reference types with a public parameterless constructor.
            return LoadPlugin(connection, context, pluginId).GetObject<T>(typeName);
        }

        /// <summary>
        /// This function unloads a <see cref="Plugin"/> defined by <paramref name="pluginId"/> 
        /// within the context defined by <paramref name="context"/> which was formerly 
        /// loaded with one of the LoadPlugin Functions from this class.
        /// </summary>
        /// <param name="context">the plugin-context</param>
        /// <param name="pluginId">the internal id in the database</param>
        /// <seealso cref="AppDomain"/>
        public static void Unload(PluginContext context, int pluginId)
        {
            var contextKey = context.ToString();
            // Both missing cases return quietly, so unloading an unknown context or ID does
            // nothing.
            if (!LoadedPlugins.ContainsKey(contextKey))
                return;
            if (!LoadedPlugins[contextKey].ContainsKey(pluginId))
            {
                return;
            }

            var plugin = LoadedPlugins[contextKey][pluginId];
            // The entry is removed before Dispose, so a later LoadPlugin for the same ID creates
            // and loads a new instance. If Dispose throws, the entry is already gone.
            var _= LoadedPlugins[contextKey].Remove(pluginId);
            plugin.Dispose();
        }

        /// <summary>
        /// This function unloads a <see cref="Plugin"/>s within the context defined by <paramref name="context"/> 
        /// which was formerly loaded with one of the LoadPlugin Functions from this class.
        /// </summary>
        /// <param name="context">the plugin-context</param>
        /// <seealso cref="AppDomain"/>
        public static void Unload(PluginContext context)
        {
            var contextKey = context.ToString();
            if (!LoadedPlugins.ContainsKey(contextKey))
                return;
            // The keys are copied first because the single-ID Unload removes from the same
            // dictionary, and removing entries while enumerating Keys throws
            // InvalidOperationException. The context's inner dictionary remains afterwards, now
            // empty.
            var pluginIds = new List<int>();
            pluginIds.AddRange((IEnumerable<int>) LoadedPlugins[context.ToString()].Keys);
            foreach (var pluginId in pluginIds)
                Unload(context, pluginId);
        }

        /// <summary>
        /// This function checks if there is a <see cref="Plugin"/> with the internalID defined by <paramref name="internalID"/>
        /// </summary>
        /// <param name="connection">an open database connection</param>
        /// <param name="context">the plugin-context</param>
        /// <param name="internalID">the value of internalID on the plugin.</param>
        public static bool Exists(NorneniaDBConnection connection, PluginContext context, string internalID)
        {
            // INTERNALID is handed to the command builder as a column and value pair, alongside
            // the count query.
            var dictionary = new Dictionary<string, object>
            {
                {
                    "INTERNALID", internalID
                }
            };
            using (var dbCommand = NorneniaDBCommandBuilder.SelectCommand(connection, null,
                $"select count(1) from {context.PluginFullTableName}", dictionary))
            {
                // count(1) comes back as different numeric types depending on the provider, so it
                // is converted to long. A null or DBNull result counts as not found, just like a
                // count of 0.
                var obj = dbCommand.ExecuteScalar();
                if (obj != null && obj != DBNull.Value)
                    return Convert.ToInt64(obj) > 0;
            }

            return false;
        }

        /// <summary>
        /// Produces an Oracle PL/SQL row trigger: before each insert on {0} whose ID is null, it
        /// selects {1}.NEXTVAL from DUAL into the new row's ID. Lines are joined with
        /// Environment.NewLine. Finally every single quote in the text, including any inside the
        /// table or sequence name, is doubled.
        /// </summary>
        private static string GetInsertTriggerScript(string tableName, string sequenceName)
        {
            return string
                .Format("CREATE OR REPLACE TRIGGER \"BIG_TAB_TRIGGER\" " + Environment.NewLine +
                        "BEFORE INSERT ON {0}" + Environment.NewLine +
                        "REFERENCING " + Environment.NewLine +
                        "NEW AS New " + Environment.NewLine +
                        "OLD AS Old " + Environment.NewLine +
                        "FOR EACH ROW " + Environment.NewLine +
                        "WHEN (New.ID IS NULL) " + Environment.NewLine +
                        "BEGIN " + Environment.NewLine +
                        "IF INSERTING THEN" + Environment.NewLine +
                        "SELECT {1}.NEXTVAL INTO :New.ID FROM DUAL;" + Environment.NewLine +
                        "END IF; " + Environment.NewLine + "END;",
                    (object) tableName, (object) sequenceName).Replace("'", "''");
        }
    }
}
