/*
 * Implements the IDbConnection members of DBAccess.NorneniaDBConnection by passing each call to an
 * inner provider connection held in Connection. It also adds helpers that build SELECT and typed
 * DELETE commands, change a user's password, and read, write or clear per-connection context
 * values. The select, password and context helpers branch on the database type (IsMSSQL, IsOracle,
 * _TypeOfDb), so the same call produces TOP or ROWNUM limits, sp_password or ALTER USER, and
 * CONTEXT_INFO or schema stored procedures. The ConnectionString setter runs
 * ConvertConnectionString to strip a timeout entry and a mode entry before the rest reaches the
 * provider. It keeps the timeout in _commandTimeout, which the explicit CreateCommand copies into
 * every new command. After Dispose sets Connection to null, the null-tolerant members report empty
 * or closed values and Close does nothing.
 */
#region NAMESPACES

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;

#endregion

#region INTER-NAMESPACES CLASSES



#endregion

namespace Nornenia.DB
{
    /// <summary>
    /// Class containing database infrastructure and management functions
    /// </summary>
    public partial class DBAccess : MarshalByRefObject
    {
        public partial class NorneniaDBConnection : MarshalByRefObject, IDbConnection
        {
            #region INorneniaDB METHODS

            /// <summary>
            /// Typesafe variant of <see cref="NorneniaDBCommandBuilder.Delete.AddCondition"/>.
            /// </summary>
            public virtual int ExecuteTypedDelete(IDbTransaction dbTrans, NorneniaDBTableInfo table, ColumnInfo column, object value)
            {
                // When this instance is a DBConnectionLogger, the delete is built through its
                // CreateDeleteLogger; otherwise the plain CreateDelete builder is used. Only one
                // of the two builders below is created and the other stays null. A using statement
                // on a null reference simply skips Dispose, so both usings can stand together.
                var treatAsDbConnectionLogger = this is DBConnectionLogger;
                using (var builder = treatAsDbConnectionLogger ? ((DBConnectionLogger)this).CreateDeleteLogger(dbTrans, table.TableName) : null)
                using (var cmdBuilder = treatAsDbConnectionLogger ? null : CreateDelete(dbTrans, table.TableName))
                {
                    // Both branches add the single condition "column = value" and return whatever
                    // the builder's Execute returns. The column is passed as ColumnInfo rather
                    // than as a name string.
                    if (treatAsDbConnectionLogger)
                    {
                        builder.AddCondition(column, "=", value);
                        return builder.Execute();
                    }
                    else
                    {
                        cmdBuilder.AddCondition(column, "=", value);
                        return cmdBuilder.Execute();
                    }
                }
            }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.Insert"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.Insert CreateInsert(IDbTransaction dbTrans, string fullTableName)
            { return new NorneniaDBCommandBuilder.Insert(this, dbTrans, fullTableName); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.Insert"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.Insert CreateInsert(IDbTransaction dbTrans, string fullTableName, IDictionary<string, object> values)
            { return new NorneniaDBCommandBuilder.Insert(this, dbTrans, null, fullTableName, values); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.Insert"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.Insert CreateInsert(IDbTransaction dbTrans, string fullTableName, IList<string> fields)
            { return new NorneniaDBCommandBuilder.Insert(this, dbTrans, null, fullTableName, fields); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.Update"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.Update CreateUpdate(IDbTransaction dbTrans, string fullTableName)
            { return new NorneniaDBCommandBuilder.Update(this, dbTrans, fullTableName); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.Update"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.Update CreateUpdate(IDbTransaction dbTrans, string fullTableName, IList<string> fieldList, IList<string> conditionList)
            { return new NorneniaDBCommandBuilder.Update(this, dbTrans, null, fullTableName, fieldList, conditionList); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.Update"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.Update CreateUpdate(IDbTransaction dbTrans, string fullTableName, IDictionary<string, object> values, IDictionary<string, object> conditions)
            { return new NorneniaDBCommandBuilder.Update(this, dbTrans, null, fullTableName, values, conditions); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.Delete"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.Delete CreateDelete(IDbTransaction dbTrans, string fullTableName)
            { return new NorneniaDBCommandBuilder.Delete(this, dbTrans, fullTableName); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.Delete"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.Delete CreateDelete(IDbTransaction dbTrans, string fullTableName, IDictionary<string, object> conditions)
            { return new NorneniaDBCommandBuilder.Delete(this, dbTrans, fullTableName, conditions); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.Delete"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.Delete CreateDelete(IDbTransaction dbTrans, string fullTableName, IList<string> fieldList)
            { return new NorneniaDBCommandBuilder.Delete(this, dbTrans, fullTableName, fieldList); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.StoredProcedure"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.StoredProcedure CreateProc(IDbTransaction dbTrans, string fullProcName)
            { return new NorneniaDBCommandBuilder.StoredProcedure(this, dbTrans, fullProcName); }

            /// <summary>
            /// Shortcut method for <see cref="NorneniaDBCommandBuilder.StoredProcedure"/>.
            /// </summary>
            public virtual NorneniaDBCommandBuilder.StoredProcedure CreateProc(IDbTransaction dbTrans, string fullProcName, IDictionary<string, object> inputParams)
            { return new NorneniaDBCommandBuilder.StoredProcedure(this, dbTrans, fullProcName, inputParams); }

            #endregion INorneniaDB METHODS

            /// <summary>
            /// Creates SQL Command which is ready to be executed.
            /// </summary>
            /// <param name="trans">Database transaction to which command must be connected.</param>
            /// <param name="limitRows">Limits number of returned rows. Supported for MSSQL and Oracle.
            /// In MSSQL is <c>SELECT TOP (XXX)</c>, in Oracle <c>WHERE ROWNUM &lt;= XXX</c>.</param>
            /// <param name="selectValues">List of values coma separated which must be returned..</param>
            /// <param name="selectTable">Table name will be used as SQL FROM parameter. If needed must include schema name.</param>
            /// <param name="conditions">SQL WHERE clause. It has key-value pairs where keys are column names and value is value which to compare to column.
            /// <para>It will be treated as (key[0] = value[0] AND key[1] = value[1] AND ...).</para></param>
            /// <returns>New SQL Command</returns>
            public NorneniaDBCommand CreateSelect(IDbTransaction trans,
                int limitRows, string selectValues, string selectTable,
                IDictionary<string, object> conditions)
            {
                // The command comes from this class's own CreateCommand overload bound to trans,
                // so the parameters added below through AddParameterInValue belong to this same
                // command object.
                var selectCommand = CreateCommand(trans);
                selectCommand.CommandType = CommandType.Text;

                // This initial text is replaced in each branch that follows; the final SQL is
                // always cmd followed by the WHERE text.
                string cmd = "SELECT ";

                string wherePar = null;

                // A negative limitRows means no row limit, and zero or more is applied in one of
                // two places. MSSQL puts TOP (n) into the SELECT head here, and Oracle appends
                // ROWNUM to the WHERE text further down. Example: limitRows 10 on MSSQL gives
                // "SELECT TOP (10) cols FROM tbl". When both IsMSSQL and IsOracle are false, the
                // limit is dropped.
                if (limitRows >= 0)
                {
                    if (IsMSSQL)
                    {
                        cmd = string.Format("SELECT TOP ({0}) {1} FROM {2}", limitRows, selectValues, selectTable);
                    }
                    else
                    {
                        cmd = string
                            .Format("SELECT {0} FROM {1}",
                                    selectValues,
                                    selectTable);
                    }
                }
                else
                {
                    cmd = string
                        .Format("SELECT {0} FROM {1}",
                                selectValues,
                                selectTable);
                }

                // Only the values become parameters; the keys, selectValues and selectTable are
                // written into the SQL text as given. wherePar starts as null, and appending a
                // string to null yields just that string. The first key therefore produces " WHERE
                // key=..." and every later key produces " AND key=...".
                if (conditions != null)
                {
                    if (conditions.Count > 0)
                    {
                        foreach (string key in conditions.Keys)
                        {
                            if (wherePar == null)
                                wherePar += " WHERE "
                                    + key + "="
                                    + selectCommand.AddParameterInValue(key, conditions[key]);
                            else
                                wherePar += " AND "
                                    + key + "="
                                    + selectCommand.AddParameterInValue(key, conditions[key]);
                        }
                    }
                }

                // Oracle has no TOP, so the limit becomes a ROWNUM predicate ANDed with any column
                // conditions. Example: limitRows 5 with one condition on ID gives "SELECT cols
                // FROM tbl WHERE ID=<placeholder> AND ROWNUM <= 5"; with no conditions it is
                // "SELECT cols FROM tbl WHERE ROWNUM <= 5". A limit of 0 returns no rows on either
                // database.
                if (limitRows >= 0)
                {
                    if (IsOracle)
                    {
                        if (wherePar == null)
                        {
                            // Here wherePar is null, so the concatenation contributes nothing
                            // before " WHERE ROWNUM".
                            wherePar = wherePar + " WHERE ROWNUM" + " <= " + limitRows.ToString();
                        }
                        else
                        {
                            wherePar = wherePar + " AND ROWNUM" + " <= " + limitRows.ToString();
                        }
                    }
                }

                // When no condition and no Oracle limit applied, wherePar is still null and the
                // command text is just the SELECT head.
                selectCommand.CommandText = cmd + wherePar;
                return selectCommand;
            }

            /// <summary>
            /// Creates SQL Command which is ready to be executed.
            /// </summary>
            /// <param name="trans">Database transaction to which command must be connected.</param>
            /// <param name="limitRows">>Limits number of returned rows. Supported for MSSQL and Oracle.
            /// In MSSQL is <c>SELECT TOP (XXX)</c>, in Oracle <c>WHERE ROWNUM &lt;= XXX</c>.</param>
            /// <param name="selectValues">List of values coma separated which must be returned..</param>
            /// <param name="selectTable">Table name will be used as SQL FROM parameter. If needed must include schema name.</param>
            /// <param name="conditions">SQL WHERE clause. It has element pairs where element[0], element[2], element[4], etc are names of the columns
            /// and element[1], element[3], element[5], etc are values to compare to columns names fron element[0], element[2], element[4], etc.
            /// <para>It will be treated as (element[0] = element[1] AND element[2] = element[3] AND ...).</para></param>
            /// <returns>New SQL Command</returns>
            public NorneniaDBCommand CreateSelect(IDbTransaction trans,
                int limitRows, string selectValues, string selectTable,
                params object[] conditions)
            {
                DBAccess.CheckParameterForSimple("conditions", conditions);
                var selectCommand = CreateCommand(trans);
                selectCommand.CommandType = CommandType.Text;

                string cmd = "SELECT ";

                string wherePar = null;

                // Same limit handling as the dictionary overload: TOP (n) for MSSQL here, ROWNUM
                // for Oracle below, nothing for other database types, and no limit when limitRows
                // is negative.
                if (limitRows >= 0)
                {
                    if (IsMSSQL)
                    {
                        cmd = string.Format("SELECT TOP ({0}) {1} FROM {2}", limitRows, selectValues, selectTable);
                    }
                    else
                    {
                        cmd = string
                            .Format("SELECT {0} FROM {1}",
                                    selectValues,
                                    selectTable);
                    }
                }
                else
                {
                    cmd = string
                        .Format("SELECT {0} FROM {1}",
                                selectValues,
                                selectTable);
                }

                // The array is read as name/value pairs, stepping i by two. Example: ("STATUS", 1,
                // "KIND", "A") yields " WHERE STATUS=<p1> AND KIND=<p2>". An odd count makes
                // conditions[i + 1] throw IndexOutOfRangeException on the last name, and a null
                // name throws from ToString. A null value is passed on to AddParameterInValue as
                // it is.
                if (conditions != null && conditions.Length > 0)
                {
                    for (int i = 0; i < conditions.Length; i += 2)
                    {
                        string key = conditions[i].ToString();
                        object value = conditions[i + 1];

                        if (wherePar == null)
                            wherePar += " WHERE ";
                        else
                            wherePar += " AND ";

                        // The key serves both as the column name in the SQL text and as the
                        // parameter name given to AddParameterInValue, whose return value is
                        // placed after the equals sign.
                        wherePar += key
                            + "="
                            + selectCommand.AddParameterInValue(key, value);
                    }
                }

                // As in the dictionary overload, Oracle gets the limit as a ROWNUM predicate
                // appended after the pair conditions.
                if (limitRows >= 0)
                {
                    if (IsOracle)
                    {
                        if (wherePar == null)
                        {
                            wherePar = wherePar + " WHERE ROWNUM" + " <= " + limitRows.ToString();
                        }
                        else
                        {
                            wherePar = wherePar + " AND ROWNUM" + " <= " + limitRows.ToString();
                        }
                    }
                }

                selectCommand.CommandText = cmd + wherePar;
                return selectCommand;
            }

            #region IDbConnection implementation

            /// <summary>
            /// Both BeginTransaction overloads call ThrowIfNotOpen first and return the provider
            /// connection's own transaction object, not a wrapper.
            /// </summary>
            public virtual IDbTransaction BeginTransaction()
            {
                ThrowIfNotOpen();
                return Connection.BeginTransaction();
            }

            public virtual IDbTransaction BeginTransaction(IsolationLevel il)
            {
                ThrowIfNotOpen();
                return Connection.BeginTransaction(il);
            }

            public virtual void ChangeDatabase(string databaseName)
            {
                ThrowIfNotOpen();
                Connection.ChangeDatabase(databaseName);
            }

            /// <summary>
            /// Runs one non-query on a new command from this connection's CreateCommand overload.
            /// The database type decides whether that is a stored procedure call or a DDL
            /// statement, and the count stored in res is not returned.
            /// </summary>
            public void ChangeUserPassword(string userName, string oldPassword, string newPassword)
            {
                using (var cmd = this.CreateCommand())
                {
                    // On MSSQL the system procedure sp_password receives the old password, the new
                    // password and the login name as ANSI string parameters.
                    if (this.IsMSSQL)
                    {
                        cmd.CommandText = "sp_password";
                        cmd.CommandType = CommandType.StoredProcedure;

                        var pOld = cmd.AddParameterIn("@old", DbType.AnsiString, oldPassword);
                        var pNew = cmd.AddParameterIn("@new", DbType.AnsiString, newPassword);
                        var pLogin = cmd.AddParameterIn("@loginame", DbType.AnsiString, userName);
                    }
                    else
                    {
                        // Other databases get an ALTER USER statement with the user name and new
                        // password inside double quotes. Every double quote is removed from both
                        // values first, so neither ends its quoted part early. The user name is
                        // upper-cased because a name inside double quotes is matched with its
                        // exact case. The old password plays no part on this path.
                        cmd.CommandText = string.Format("ALTER USER \"{0}\" IDENTIFIED BY \"{1}\" ",
                                                        userName.Replace("\"", "").ToUpper(),
                                                        newPassword.Replace("\"", ""));
                    }

                    int res = cmd.ExecuteNonQuery();
                }
            }

            /// <summary>
            /// Close does nothing when there is no provider connection, for example after Dispose
            /// has set Connection to null.
            /// </summary>
            public virtual void Close()
            {
                if (Connection == null)
                    return;

                Connection.Close();
            }

            public virtual string ConnectionString
            {
                // Returns null rather than throwing when no provider connection exists.
                get { return Connection?.ConnectionString; }
                set
                {
                    // A set on a wrapper without a provider object first creates one through
                    // Connect for the current TypeOfDb, so the string has somewhere to go.
                    if (Connection == null)
                        Connection = Connect(null, TypeOfDb);

					// The provider never sees the timeout and mode entries, because
					// ConvertConnectionString removes them and returns them separately. A mode of
					// NotSet means the string had no mode entry, and DatabaseMode then keeps its
					// current value. _connStringDbMode still records the raw result, NotSet
					// included, so it holds what the string itself said while DatabaseMode holds
					// the effective mode.
					var conAndMode = ConvertConnectionString(value);
					string connString = conAndMode.connectionString;
					int	   ctmo       = conAndMode.connTimeout;
					var    dbMode     = conAndMode.dbMode == DbMode.NotSet ? DatabaseMode : conAndMode.dbMode;

					Connection.ConnectionString = connString;
					// The parsed timeout replaces _commandTimeout outright. A string without a
					// timeout entry therefore resets it to 30, even if a larger value was set
					// before.
					_commandTimeout = ctmo;
                    DatabaseMode = dbMode;
                    _connStringDbMode = conAndMode.dbMode;
                }
            }

            /// <summary>
            /// Returns the connection string with two entries removed, plus their parsed values.
            /// Defaults are a timeout of 30 and DbMode.NotSet, and a null or empty input comes back
            /// unchanged with those defaults.
            /// </summary>
            internal static (string connectionString, int connTimeout, DbMode dbMode) ConvertConnectionString(string connectionString)
			{
                string connString = connectionString;
                int ctmo = 30;
                var dbMode = DbMode.NotSet;

                if (string.IsNullOrEmpty(connectionString))
                    return (connString, ctmo, dbMode);

                // DbConnectionStringBuilder parses the key=value pairs, matches keys without
                // regard to case, and rebuilds the string from what remains. The returned text can
                // therefore differ in form from the input.
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };

                if (builder.TryGetValue(ADO_CONNECTION_TIMEOUT_PARAMETER_NAME, out var timeoutRaw))
                {
                    // int.TryParse sets ctmo to 0 when it fails, so the explicit reset is needed.
                    // Example: a timeout entry of "abc" yields 30 and "60" yields 60. The entry is
                    // removed in both cases.
                    if (!int.TryParse(timeoutRaw?.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out ctmo))
                        ctmo = 30;

                    if (!builder.Remove(ADO_CONNECTION_TIMEOUT_PARAMETER_NAME))
                        throw new Exception("Could not remove timeout parameter from connection string.");
                }

                // The mode entry must match a DbMode member name with exact case, and a numeric
                // text also parses, as Enum.TryParse allows. An unknown name, or NotSet itself,
                // raises ArgumentOutOfRangeException listing every other member name. The message
                // carries "***" where the connection string would go, so the string's contents are
                // not repeated in it.
                if (builder.TryGetValue(DBGLOBAL_ACCESS_PARAMETER_NAME, out object rawMode))
                {
                    if (!Enum.TryParse(rawMode.ToString(), false, out dbMode) || dbMode == DbMode.NotSet)
                    {
                        var availableModes = string.Join(", ", Enum.GetNames(typeof(DbMode)).Where(e => e != DbMode.NotSet.ToString()));
                        throw new ArgumentOutOfRangeException(string.Format("Invalid {0} RemoteMode value '{1}' in connection string '{2}'.\n" +
                                                                            "Expected values are: {3}",
                                                                            rawMode,
                                                                            DBGLOBAL_ACCESS_PARAMETER_NAME,
                                                                            "***",
                                                                            availableModes));
                    }

                    // If Remove reports false, the method throws a plain Exception instead of
                    // returning a string that still holds the entry.
                    if (!builder.Remove(DBGLOBAL_ACCESS_PARAMETER_NAME))
                        throw new Exception("Could not remove DbMode parameter from connection string.");
                }

                connString = builder.ConnectionString;
                return (connString, ctmo, dbMode);
            }

            /// <summary>
            /// Gets global database access restriction set up on server machine.
            /// Currently checks enviorment variable from Windows HKLM: <see cref="DBGLOBAL_ACCESS_PARAMETER_NAME"/>.
            /// </summary>
            /// <exception cref="ArgumentOutOfRangeException">
            /// Environment variable <see cref="DBGLOBAL_ACCESS_PARAMETER_NAME"/> is defined in HKLM but we could not parse value.
            /// </exception>
            public static DbMode GetGlobalDatabaseRestriction()
            {
                // Reads the variable from the machine-wide environment scope only, so a process or
                // user variable of the same name has no effect here.
                string globalDbModeString = Environment.GetEnvironmentVariable(DBGLOBAL_ACCESS_PARAMETER_NAME, EnvironmentVariableTarget.Machine);
                // A missing, empty or whitespace-only value means no restriction and yields
                // DbMode.Default.
                if (!string.IsNullOrWhiteSpace(globalDbModeString))
                {
                    Logger.Debug("GetGlobalDbMode({envVar})",
                               globalDbModeString);

                    // Parsing follows the same rules as the connection-string entry: an exact-case
                    // member name, with NotSet rejected by an ArgumentOutOfRangeException that
                    // lists the allowed names.
                    if (!Enum.TryParse(globalDbModeString, false, out DbMode globalDbMode) || globalDbMode == DbMode.NotSet)
                    {
                        var availableModes = string.Join(", ", Enum.GetNames(typeof(DbMode)).Where(e => e != DbMode.NotSet.ToString()));
                        throw new ArgumentOutOfRangeException($"Invalid environment variable '{DBGLOBAL_ACCESS_PARAMETER_NAME}' RemoteMode value '{globalDbModeString}'.\n" +
                                                              $"Expected values are: {availableModes}");
                    }

                    return globalDbMode != DbMode.NotSet ? globalDbMode : DbMode.Default;
                }

                return DbMode.Default;
            }            

            /// <summary>
            /// Zero stands for no provider connection, for example after Dispose.
            /// </summary>
            public virtual int ConnectionTimeout => Connection?.ConnectionTimeout ?? 0;

            /// <summary>
            /// Unlike ConnectionTimeout, this value is held by the wrapper itself and copied into
            /// each command when the command is created.
            /// </summary>
            public int CommandTimeout
            {
                get => _commandTimeout;
                set => _commandTimeout = value;
            }

			/// <summary>
			/// Only raises the timeout, never lowers it. Example: with 30 stored, a call with 10
			/// leaves 30 and a call with 120 stores 120. Commands created earlier keep the value
			/// they were given.
			/// </summary>
			public void EnsureCommandTimeout(int commandTimeout)
			{
				if (commandTimeout > _commandTimeout)
					_commandTimeout = commandTimeout;
			}


            /// <summary>
            /// The explicit interface version wraps the provider's command in a NorneniaDBCommand
            /// that carries the database type and whether this connection is a DBConnectionLogger.
            /// The timeout is copied as an int at this point, so a later change to CommandTimeout
            /// does not reach this command.
            /// </summary>
            IDbCommand IDbConnection.CreateCommand()
            {
                ThrowIfNotOpen();
                NorneniaDBCommand createCommand = new NorneniaDBCommand(Connection.CreateCommand(), _TypeOfDb, this is DBConnectionLogger)
                {
                    CommandTimeout = _commandTimeout 
                };

                return createCommand;
            }

            /// <summary>
            /// DataSource and Database return an empty string when no provider connection exists,
            /// rather than the null that ConnectionString returns.
            /// </summary>
            public virtual string DataSource => Connection?.DataSource ?? String.Empty;

            public virtual string Database
            {
                get { return Connection == null ? string.Empty : Connection.Database; }
            }

            /// <summary>
            /// Open goes through the same ThrowIfNotOpen call as the other delegating members
            /// before calling the provider's Open.
            /// </summary>
            public virtual void Open()
            {
                ThrowIfNotOpen();
                Connection.Open();
            }

            /// <summary>
            /// Reported as Closed when there is no provider connection.
            /// </summary>
            public virtual ConnectionState State
            {
                get { return Connection?.State ?? ConnectionState.Closed; }
            }

            /// <summary>
            /// ThrowIfDisposed runs first. The provider connection is then disposed and Connection
            /// set to null, which is what makes Close, State, ConnectionString, DataSource,
            /// Database and ConnectionTimeout fall back to their empty values afterwards.
            /// GC.SuppressFinalize is only called when a provider connection existed.
            /// </summary>
            public virtual void Dispose()
            {
                ThrowIfDisposed();

                if (Connection != null)
                {
                    Connection.Dispose();
                    Connection = null;

                    GC.SuppressFinalize(this);
                }
            }

            /// <summary>
            /// The three GetSchema overloads return the provider's schema tables unchanged after
            /// the ThrowIfNotOpen call.
            /// </summary>
            public DataTable GetSchema()
            {
                ThrowIfNotOpen();
                return Connection.GetSchema();
            }

            public virtual DataTable GetSchema(string collectionName)
            {
                ThrowIfNotOpen();
                return Connection.GetSchema(collectionName);
            }

            public virtual DataTable GetSchema(string collectionName, string[] restrictionValues)
            {
                ThrowIfNotOpen();
                return Connection.GetSchema(collectionName, restrictionValues);
            }

			#endregion IDbConnection implementation

			#region USER CONTEXT 

			/// <summary>
			/// Gets NorneniaContext variable from database context of current connection.
			/// </summary>
			/// <param name="dbSchema">Database schema (not for MS SQL).</param>
			/// <param name="key">Enumerized variable name.</param>
			/// <param name="defaultValue">Default value if not found.</param>
			[Obsolete("Will be removed after 2023.1!", true)]
			public T GetNorneniaContext<T>(string dbSchema, NorneniaContextVariable key, T defaultValue)
            {
                // The Obsolete attribute has its error flag set, so any call site fails to
                // compile. A null or empty stored value returns defaultValue. Anything else goes
                // through Convert.ChangeType, which uses the current culture and throws when the
                // text does not fit T, for example "abc" for int.
                string val = GetNorneniaContext(dbSchema, key);
                if (string.IsNullOrEmpty(val))
                    return defaultValue;

                return (T)Convert.ChangeType(val, typeof(T));
            }

            /// <summary>
            /// Gets NorneniaContext variable from database context of current connection.
            /// </summary>
            /// <param name="dbSchema">Database schema (not for MS SQL).</param>
            /// <param name="key">Enumerized variable name.</param>
            [Obsolete("Will be removed after 2023.1!", true)]
            public string GetNorneniaContext(string dbSchema, NorneniaContextVariable key)
            {
                // On MSSQL every variable is read at once from a raw byte value and picked out by
                // position; other databases ask a schema-qualified procedure for one key.
                if (_TypeOfDb.IsMSSQL())
                {
                    using (var trans = this.CreateCommand())
                    {
                        // The enum's integer value is the position in the comma-separated list.
                        // Example: if the decoded text is "a,b,c", a key whose value is 1 returns
                        // "b", and any value of 3 or more returns null.
                        int index = (int)key;

                        using (var cmd = this.CreateCommand())
                        {
                            // The procedure name is fixed under dbo, so dbSchema plays no part on
                            // MSSQL.
                            cmd.CommandText = "dbo.nornenia_GetContext_GetRaw";
                            // GetValue receives the scalar result with null as its fallback; a
                            // null byte array means nothing is stored, and the method returns
                            // null.
                            var varValuesRaw = GetValue<byte[]>(cmd.ExecuteScalar(), null);
                            if (varValuesRaw == null)
                                return null;

                            // The bytes are read as ASCII, and Trim strips NUL characters from
                            // both ends before the split on commas, so they do not end up in the
                            // first or last value.
                            string[] varValues = (varValuesRaw == null ? "" : Encoding.ASCII.GetString(varValuesRaw).Trim('\0')).Split(',');
                            if (varValues.Length <= index)
                                return null;

                            return varValues[index];
                        }
                    }
                }

                using (var cmd = this.CreateCommand())
                {
                    // The key is passed as the text from KeyToString, not as the integer position
                    // used in the MSSQL branch.
                    string ctxkey = KeyToString(key);
                    cmd.AutoParamPrefix = false;
                    // dbSchema is joined to the procedure name with a dot exactly as given.
                    cmd.CommandText = dbSchema + ".nornenia_GetContext";
                    cmd.CommandType = CommandType.StoredProcedure;
                    var pKey = cmd.AddParameterIn("key", DbType.AnsiString, ctxkey);
                    // The value comes back through an output parameter sized 128. After
                    // ExecuteNonQuery it is read with GetParameterValueEx and turned into a string
                    // by GetValue, with null as the fallback.
                    var pValue = cmd.AddParameterOut("value", DbType.AnsiString, 128);
                    int ret = cmd.ExecuteNonQuery();

                    return GetValue<string>(cmd.GetParameterValueEx("value"), null);
                }
            }

            /// <summary>
            /// Sets all NorneniaContext variables, or those are not null to values of current connection in database context.
            /// </summary>
            /// <param name="dbSchema">Database schema (not for MS SQL).</param>
            /// <param name="userid">Userid if not null.</param>
            /// <param name="userLanguage">Language if not null.</param>
            /// <param name="fulltextTriggerDisable">Disables ODF triggers if not null.</param>
            [Obsolete("Will be removed after 2023.1!", true)]
            public void SetNorneniaContextAll(string dbSchema, int? userid = null, string userLanguage = null, bool? fulltextTriggerDisable = null)
            {
                // MSSQL writes all three values in one round trip; other databases call the set
                // procedure once for each argument that is not null.
                if (_TypeOfDb.IsMSSQL())
                {
                    using (var trans = this.CreateCommand())
                    {
                        using (var cmd = this.CreateCommand())
                        {
                            // The script's body only runs when a Nornenia_Context user table
                            // exists, and otherwise raises an error of severity 16. It sets
                            // CONTEXT_INFO when that is empty and otherwise updates the
                            // CONTEXT_INFO row of the table. Placeholders {0}, {1} and {2} fill
                            // the first three comma slots.
                            const string script = @"
IF EXISTS(SELECT 1 FROM sys.tables WHERE name = 'Nornenia_Context' AND type = 'U') BEGIN
	DECLARE @input VARCHAR(MAX) = '{0},{1},{2},,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,ALWAYS_FALSE';
	IF CONTEXT_INFO() = 0x
	BEGIN
		SET CONTEXT_INFO @input
	END
	ELSE
	BEGIN
		UPDATE Nornenia_Context SET Value = @input WHERE [Key] = 'CONTEXT_INFO';
	END
END
ELSE
BEGIN
	RAISERROR('NORNENIA context is not initialized!', 16, 1);
	RETURN
END
";
                            // Each null argument becomes an empty slot, and the flag becomes "1"
                            // or "0". Example: userid 7, userLanguage null and
                            // fulltextTriggerDisable true fill the first three slots as "7,,1".
                            string userMsSql = userid.HasValue ? userid.ToString() : "";
                            string langMsSql = userLanguage != null ? userLanguage : "";
                            string fulltextTriggerDisableMsSql = fulltextTriggerDisable.HasValue ? (fulltextTriggerDisable.Value ? "1" : "0") : "";
                            string scriptExec = string.Format(script, userMsSql, langMsSql, fulltextTriggerDisableMsSql);

                            // The formatted script is encoded as ASCII and passed as the binary
                            // @contextKey parameter of SET CONTEXT_INFO, with its byte length as
                            // the parameter size.
                            cmd.CommandText = "SET CONTEXT_INFO @contextKey";
                            byte[] bytesCtx = Encoding.ASCII.GetBytes(scriptExec);
                            var pKey = cmd.AddParameter("contextKey", DbType.Binary, ParameterDirection.Input, bytesCtx, bytesCtx.Length);
                            int retSetCo = cmd.ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    // One command and one key/value parameter pair are reused, sized 30 for the
                    // key and 128 for the value. Each non-null argument sets both values and
                    // executes once, so up to three calls are made, and none when every argument
                    // is null.
                    using (var cmd = this.CreateCommand())
                    {
                        cmd.CommandText = dbSchema + ".nornenia_SetContext";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.AutoParamPrefix = false;
                        var pKey = cmd.AddParameterIn("key", DbType.AnsiString, "", 30);
                        var pValue = cmd.AddParameterIn("value", DbType.AnsiString, "", 128);

                        if (userid.HasValue)
                        {
                            string userIdKey = KeyToString(NorneniaContextVariable.UserId);
                            cmd.SetParamValue("key", userIdKey);
                            cmd.SetParamValue("value", userid.Value.ToString());
                            int retUserId = cmd.ExecuteNonQuery();
                        }

                        if (userLanguage != null)
                        {
                            string langKey = KeyToString(NorneniaContextVariable.Language);
                            cmd.SetParamValue("key", langKey);
                            cmd.SetParamValue("value", userLanguage);
                            int retLang = cmd.ExecuteNonQuery();
                        }

                        if (fulltextTriggerDisable.HasValue)
                        {
                            string ftdKey = KeyToString(NorneniaContextVariable.FulltextTriggerDisable);
                            cmd.SetParamValue("key", ftdKey);
                            // The flag is sent as the text "1" or "0", the same encoding the MSSQL
                            // branch uses.
                            cmd.SetParamValue("value", fulltextTriggerDisable.Value ? "1" : "0");
                            int retFtd = cmd.ExecuteNonQuery();
                        }
                    }
                }
            }

            /// <summary>
            /// Clears NorneniaContext variables of current connection in database context.
            /// </summary>
            /// <param name="dbSchema">Database schema (not for MS SQL).</param>
            public void ClearNorneniaContext(string dbSchema)
            {
                // Unlike the get and set methods above, this method is not marked obsolete. MSSQL
                // resets CONTEXT_INFO to the empty binary 0x, which is the state the script in
                // SetNorneniaContextAll tests for with CONTEXT_INFO() = 0x.
                if (_TypeOfDb.IsMSSQL())
                {
                    using (var trans = this.CreateCommand())
                    {
                        using (var cmd = this.CreateCommand())
                        {
                            const string script = @"SET CONTEXT_INFO 0x";
                            cmd.CommandText = script;
                            int retSetCo = cmd.ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    using (var cmd = this.CreateCommand())
                    {
                        // Other databases call the schema-qualified clear procedure with no
                        // parameters. A null dbSchema leaves just ".nornenia_ClearContext", since
                        // concatenating null adds nothing.
                        cmd.CommandText = dbSchema + ".nornenia_ClearContext";
                        cmd.CommandType = CommandType.StoredProcedure;
                        int ret = cmd.ExecuteNonQuery();
                    }
                }
            }

            #endregion USER CONTEXT
        }
    }
}
