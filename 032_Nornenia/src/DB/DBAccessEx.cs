using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.OracleClient;
using Oracle.ManagedDataAccess.Client;

using System.Text;
using System.Xml.Serialization;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        public partial class NorneniaDBConnection : MarshalByRefObject, IDbConnection
        {
            #region "Parameter"

            /// <summary>
            /// Marked obsolete with the error flag set to false, so callers get a compiler warning
            /// rather than a build error. New code should create parameters through the command
            /// object instead.
            /// </summary>
            [Obsolete("Please use the CreateParameter of the Command Object!",false)]
            public IDbDataParameter CreateParameter(string name, object value)
            {
                // The parameter class is chosen from TypeOfDb, so the object returned always
                // matches the provider of this connection. Both ORA_ORACLE and ORACLE map to the
                // managed Oracle client, while MS_ORACLE maps to System.Data.OracleClient.
                switch (TypeOfDb)
                {
                    case DatabaseType.SQLSERVER:
                        return new SqlParameter(name, value);
#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
                    case DatabaseType.MS_ORACLE:
                        return new System.Data.OracleClient.OracleParameter(name, value);
#endif
                    case DatabaseType.ORA_ORACLE:
                    case DatabaseType.ORACLE:
                        return new Oracle.ManagedDataAccess.Client.OracleParameter(name, value);
                    case DatabaseType.OLEDB:
                        return new OleDbParameter(name, value);
                    // An unset database type is rejected explicitly, so it is not confused with an
                    // unrecognised value.
                    case DatabaseType.NONE:
                        throw new ArgumentException("Database type not set : NONE");
                }
                // This is reached only when TypeOfDb matches none of the cases above. Callers then
                // get null instead of an exception.
                return null;
            }
            #endregion

            #region "StoredProcedures"

            /// <summary>
            /// Validates a flat name/value argument list. A null array skips every check. A
            /// non-null array must hold at least one pair and an even count, so 4 items pass, while
            /// 3 items or an empty array throw ArgumentException.
            /// </summary>
            protected static void CheckParameterForSimple(string name, object[] args)
            {
                if (args != null)
                {
                    // The parity test runs first, so an odd count such as 1 is reported as an odd
                    // count, not as an empty list.
                    if ((args.Length % 2) != 0)
                        throw new ArgumentException(String.Format("The number of parameters in {0} must be even. Got the parameter count as {1}", name, args.Length));

                    // An empty array passes the parity test because 0 % 2 == 0, so this check is
                    // what rejects it.
                    if (args.Length < 2)
                        throw new ArgumentException(String.Format("There is no parameter in {0}. Param Count : {1}", name, args.Length));
                }
            }
            /// <summary>
            /// Validates a flat name/type/value argument list. A null array skips every check. A
            /// non-null array must be a multiple of three with at least one triple, so 6 items
            /// pass, while 4 items or an empty array throw. The message text says "even", but the
            /// rule enforced here is a multiple of three.
            /// </summary>
            protected static void CheckParameterForSimpleWithType(string name, object[] args)
            {
                if (args != null)
                {
                    if ((args.Length % 3) != 0)
                        throw new ArgumentException(String.Format("The number of parameters in {0} must be even. Got the parameter count as {1}", name, args.Length));

                    // An empty array passes the modulo test because 0 % 3 == 0, so this check is
                    // what rejects it.
                    if (args.Length < 3)
                        throw new ArgumentException(String.Format("There is no parameter in {0}. Param Count : {1}", name, args.Length));
                }
            }

            /// <summary>
            /// This provides a simple and easy to use interface for calling Stored Procedures.
            /// 
            /// Note : This is new version of ExecuteStoredProcedure, with using strong typed parameters.
            /// </summary>
            /// <param name="schema">This is the DB Schema of the stored procedure. ATTENTION : For MS-SQL Dbs, you should be assing this param value to NULL</param>
            /// <param name="procName">You can use any standart way here to call the Procedure.</param>
            /// <seealso cref="ExecuteTypedStoredProc"/>
            /// <seealso cref="ExecuteTypedStoredProcOutLen"/>
            /// <param name="args">
            /// <para>If your stored procedure requires you to pass parameters then you would add them in the SAME ORDER to the meta parameter array.<br/>
            /// Here is the base format : param1 name, param1 value, param2 name, param2 value, ... param n name, param n value<br/>
            /// Example : dbAccess.ExecuteStoredProc("dbo", "MY_PERSON_PROC", "NAME", "THOMAS", "AGE", 35)
            /// </para>
            /// </param>
            /// <returns></returns>
            public virtual int ExecuteStoredProc(IDbTransaction dbTrans, string schema, string procName, params object[] args)
            {
                // The check runs before any command or builder is created, so malformed argument
                // lists fail without touching the database.
                CheckParameterForSimple("ExecuteStoredProc", args);

                // Schema and procedure name are joined by BuildObjectName before either builder
                // sees them. Logging and non-logging paths therefore target the same object name.
                string wholeName = DBAccess.BuildObjectName(schema, procName);
                // Logging is chosen by the runtime type of this connection, not by a flag. Only a
                // DBConnectionLogger instance gets the logging builder; every other instance
                // leaves it null.
                DBCommandBuilderLogger.StoredProcedure logSp = 
                    (this is DBConnectionLogger) ?
                    new DBCommandBuilderLogger.StoredProcedure((DBConnectionLogger)this, dbTrans, wholeName) : default;
                bool isLoggingActive = (this is DBConnectionLogger);
                // Exactly one of the two builders is non-null. A using statement on a null
                // reference is legal and simply skips Dispose, so both declarations can share one
                // block.
                using (DBCommandBuilderLogger.StoredProcedure logCmdSp = logSp)
                using (NorneniaDBCommandBuilder.StoredProcedure sp = isLoggingActive ? default : new NorneniaDBCommandBuilder.StoredProcedure(this, dbTrans, wholeName))
                {
                    // Arguments are read as name at i and value at i + 1. The name is turned into
                    // text with ToString(), and parameters are added in the order they appear in
                    // the array.
                    for (int i = 0; i < args.Length; i += 2)
                    {
                        if (isLoggingActive) logSp.AddParamIn(args[i].ToString(), args[i + 1]);
                        else sp.AddParamIn(args[i].ToString(), args[i + 1]);
                    }
                    // When logging is active, logSp is non-null and its Execute result is used.
                    // When it is null, the null-conditional yields null and the ?? falls through
                    // to sp.Execute(), so only one builder ever executes.
                    return logSp?.Execute() ?? sp.Execute();
                }
            }

            /// <summary>
            /// This provides a simple and easy to use interface for calling Stored Procedures.
            /// 
            /// Note : This is new version of ExecuteStoredProcedureOut, with using strong typed parameters.
            /// </summary>
            /// <param name="schema">This is the DB Schema of the stored procedure. ATTENTION : For MS-SQL Dbs, you should be assing this param value to NULL</param>
            /// <param name="procName">You can use any standart way here to call the Procedure.</param>
            /// <seealso cref="ExecuteTypedStoredProc"/>
            /// <seealso cref="ExecuteTypedStoredProcOutLen"/>
            /// <param name="args">
            /// <para>If your stored procedure requires you to pass parameters then you would add them in the SAME ORDER to the meta parameter array.<br/>
            /// Here is the base format : param1 name, param1 value, param2 name, param2 value, ... param n name, param n value<br/>
            /// Example : dbAccess.ExecuteStoredProc("dbo", "MY_PERSON_PROC", "NAME", "THOMAS", "AGE", 35)
            /// </para>
            /// </param>
            /// <returns></returns>
            public virtual object ExecuteStoredProcOut(IDbTransaction dbTrans, string schema, string procName, string paramOutName, DbType paramOutType, params object[] args)
            {
                // Delegates with an output length of 0. Callers that need a sized output, such as
                // a string, should call ExecuteStoredProcOutLen directly.
                return ExecuteStoredProcOutLen(dbTrans, schema, procName, paramOutName, paramOutType, 0, args);
            }
            /// <summary>
            /// This provides a simple and easy to use interface for calling Stored Procedures.
            /// 
            /// Note : This is new version of ExecuteStoredProcedureOutLen, with using strong typed parameters.
            /// </summary>
            /// <param name="dbTrans">This is the DB Transaction...</param>
            /// <param name="schema">This is the DB Schema of the stored procedure. ATTENTION : For MS-SQL Dbs, you should be assing this param value to NULL</param>
            /// <param name="procName">You can use any standart way here to call the Procedure.</param>
            /// <param name="paramOutName">The output parameter name</param>
            /// <param name="paramOutType">This is the output parameter type</param>
            /// <param name="paramOutMaxLen">Length of output param. If it is a string value, you must set this value according to underlying database schema.</param>
            /// <param name="args">
            /// <para>If your stored procedure requires you to pass parameters then you would add them in the SAME ORDER to the meta parameter array.<br/>
            /// Here is the base format : param1 name, param1 value, param2 name, param2 value, ... param n name, param n value<br/>
            /// Example : dbAccess.ExecuteStoredProc("dbo", "MY_PERSON_PROC", "NAME", "THOMAS", "AGE", 35)
            /// </para>
            /// </param>
            /// <returns>Innner value of output parameter</returns>
            public virtual object ExecuteStoredProcOutLen(IDbTransaction dbTrans, string schema, string procName, string paramOutName, DbType paramOutType, int paramOutMaxLen, params object[] args)
            {
                // The name passed for error messages is "ExecuteStoredProc", so validation
                // failures from this method read as if they came from that one.
                CheckParameterForSimple("ExecuteStoredProc", args);

                string wholeName = DBAccess.BuildObjectName(schema, procName);
                DBCommandBuilderLogger.StoredProcedure logSp = 
                    (this is DBConnectionLogger) ? 
                    new DBCommandBuilderLogger.StoredProcedure((DBConnectionLogger)this, dbTrans, wholeName) : default;
                bool isLoggingActive = (this is DBConnectionLogger);
                using (DBCommandBuilderLogger.StoredProcedure logCmdSp = logSp)
                using (NorneniaDBCommandBuilder.StoredProcedure sp = (!isLoggingActive) ? new NorneniaDBCommandBuilder.StoredProcedure(this, dbTrans, wholeName) : default)
                {
                    // Input parameters are all added before the output parameter, so the output
                    // always comes last in the builder's parameter list.
                    for (int i = 0; i < args.Length; i += 2)
                    {
                        if (isLoggingActive) logSp.AddParamIn(args[i].ToString(), args[i + 1]);
                        else sp.AddParamIn(args[i].ToString(), args[i + 1]);
                    }

                    // The output value is read from the same builder that executed. A builder that
                    // was not executed has no populated output to return.
                    if (isLoggingActive)
                    {
                        logSp.AddParamOut(paramOutName, paramOutType, paramOutMaxLen);
                        int retVal = logSp.Execute();
                        // The int result of Execute is not returned here; only the output
                        // parameter's value goes back to the caller.
                        return logSp.GetParamValue(paramOutName);
                    }
                    else
                    {
                        sp.AddParamOut(paramOutName, paramOutType, paramOutMaxLen);
                        sp.Execute();
                        // The value is returned as object with no conversion, so callers must cast
                        // it themselves and may receive DBNull depending on the provider.
                        return sp.GetParamValue(paramOutName);
                    }
                }
            }
            /// <summary>
            /// This provides a simple and easy to use interface for calling Stored Procedures.
            /// 
            /// Note : This is new version of ExecuteStoredProcedure, with using strong typed parameters.
            /// </summary>
            /// <param name="dbTrans">This is the DB Transaction...</param>
            /// <param name="schema">This is the DB Schema of the stored procedure. ATTENTION : For MS-SQL Dbs, you should be assing this param value to NULL</param>
            /// <param name="procName">You can use any standart way here to call the Procedure.</param>
            /// <param name="args">
            /// <para>If your stored procedure requires you to pass parameters then you would add them in the SAME ORDER to the meta parameter array.<br/>
            /// Here is the base format : param1 name, param1 value, param2 name, param2 value, ... param n name, param n value<br/>
            /// Example : dbAccess.ExecuteStoredProc("dbo", "MY_PERSON_PROC", "NAME", "THOMAS", "AGE", 35)
            /// </para>
            /// </param>
            /// <returns></returns>
            public virtual int ExecuteTypedStoredProc(IDbTransaction dbTrans, string schema, string procName, params object[] args)
            {
                // Typed variant that expects triples of name, DbType and value, so the three-item
                // validator is used instead of the pair validator.
                CheckParameterForSimpleWithType("ExecuteStoredProc", args);

                string wholeName = DBAccess.BuildObjectName(schema, procName);
                DBCommandBuilderLogger.StoredProcedure logSp = 
                    (this is DBConnectionLogger) ?
                    new DBCommandBuilderLogger.StoredProcedure((DBConnectionLogger)this, dbTrans, wholeName) : default;
                bool isLoggingActive = (this is DBConnectionLogger);
                using (DBCommandBuilderLogger.StoredProcedure logCmdSp = logSp)
                using (NorneniaDBCommandBuilder.StoredProcedure sp = isLoggingActive ? default : new NorneniaDBCommandBuilder.StoredProcedure(this, dbTrans, wholeName))
                {
                    // The loop steps by three, reading name at i, type at i + 1 and value at i +
                    // 2.
                    for (int i = 0; i < args.Length; i += 3)
                    {
                        // The middle item of each triple must be a boxed DbType. A plain int with
                        // the same numeric value does not satisfy `is DbType` and falls to the
                        // exception below.
                        if (args[i + 1] is DbType)
                        {
                            if (isLoggingActive) logSp.AddParamIn(args[i].ToString(), (DbType)(args[i + 1]), args[i + 2]);
                            else sp.AddParamIn(args[i].ToString(), (DbType)(args[i + 1]), args[i + 2]);
                        }
                        else
                        {
                            // Parameters from earlier triples may already sit on the builder when
                            // this throws. Disposal through the using block still runs.
                            throw new ArgumentException(String.Format("Wrong parameter parameters given. I am expecting : stringParamName, DbType, paramValue; got : {0},{1},{2}", args[i], args[i + 1], args[i + 2]));
                        }
                    }

                    // As in ExecuteStoredProc, the null-conditional plus ?? guarantees that only
                    // the active builder executes.
                    return logSp?.Execute() ?? sp.Execute();
                }
            }
            /// <summary>
            /// This provides a simple and easy to use interface for calling Stored Procedures.
            /// 
            /// Note : This is new version of ExecuteStoredProcedureOut, with using strong typed parameters.
            /// </summary>
            /// <param name="dbTrans">This is the DB Transaction...</param>
            /// <param name="schema">This is the DB Schema of the stored procedure. ATTENTION : For MS-SQL Dbs, you should be assing this param value to NULL</param>
            /// <param name="procName">You can use any standart way here to call the Procedure.</param>
            /// <param name="paramOutName">The output parameter name</param>
            /// <param name="paramOutType">This is the output parameter type</param>
            /// <param name="paramOutMaxLen">Length of output param. If it is a string value, you must set this value according to underlying database schema.</param>
            /// <param name="args">
            /// <para>If your stored procedure requires you to pass parameters then you would add them in the SAME ORDER to the meta parameter array.<br/>
            /// Here is the base format : param1 name, param1 value, param2 name, param2 value, ... param n name, param n value<br/>
            /// Example : dbAccess.ExecuteStoredProc("dbo", "MY_PERSON_PROC", "NAME", "THOMAS", "AGE", 35)
            /// </para>
            /// </param>
            /// <returns>Innner value of output parameter</returns>
            public virtual object ExecuteTypedStoredProcOutLen(IDbTransaction dbTrans, string schema, string procName, string paramOutName, DbType paramOutType, int paramOutMaxLen, params object[] args)
            {
                // Same triple validation as ExecuteTypedStoredProc, so the output parameter itself
                // is not part of args and is passed separately.
                CheckParameterForSimpleWithType("ExecuteStoredProc", args);

                string wholeName = DBAccess.BuildObjectName(schema, procName);
                DBCommandBuilderLogger.StoredProcedure logSp =
                    (this is DBConnectionLogger) ?
                    new DBCommandBuilderLogger.StoredProcedure((DBConnectionLogger)this, dbTrans, wholeName) : default;
                bool isLoggingActive = (this is DBConnectionLogger);
                using (DBCommandBuilderLogger.StoredProcedure logCmdSp = logSp)
                using (NorneniaDBCommandBuilder.StoredProcedure sp = isLoggingActive ? default : new NorneniaDBCommandBuilder.StoredProcedure(this, dbTrans, wholeName))
                {
                    // Typed inputs are added first, then the output parameter, keeping the output
                    // last in the list.
                    for (int i = 0; i < args.Length; i += 3)
                    {
                        if (args[i + 1] is DbType)
                        {
                            if (isLoggingActive) logSp.AddParamIn(args[i].ToString(), (DbType)(args[i + 1]), args[i + 2]);
                            else sp.AddParamIn(args[i].ToString(), (DbType)(args[i + 1]), args[i + 2]);
                        }
                        else
                        {
                            throw new ArgumentException(String.Format("Wrong parameter parameters given. I am expecting : stringParamName, DbType, paramValue; got : {0},{1},{2}", args[i], args[i + 1], args[i + 2]));
                        }
                    }

                    // The branch keeps output-parameter handling on the same builder that
                    // executed, because the value is read back from that object.
                    if (isLoggingActive)
                    {
                        logSp.AddParamOut(paramOutName, paramOutType, paramOutMaxLen);
                        int retVal = logSp.Execute();
                        return logSp.GetParamValue(paramOutName);
                    }
                    else
                    {
                        sp.AddParamOut(paramOutName, paramOutType, paramOutMaxLen);
                        int retVal = sp.Execute();
                        return sp.GetParamValue(paramOutName);
                    }
                }
            }
            #endregion

            #region "SQL Injection Methods"
            /// <summary>
            /// This provides a very simple way to intert a record into a table.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteInsert provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="schema">Schema of the table, if exist. Set empty string if no schema exist.</param>
            /// <param name="tableName">Name of the table</param>
            /// <param name="args">name value pairs in order</param>
            /// <returns></returns>
            public virtual int ExecuteInsert(IDbTransaction dbTrans, string schema, string tableName, params object[] args)
            {
                // A null identity column and false tell the shared routine not to add an identity
                // output parameter or a trailing identity select.
                return ExecuteInsert_Internal(dbTrans, DBAccess.BuildObjectName(schema, tableName), null, false, args);
            }

            /// <summary>
            /// This provides a very simple way to intert a record into a table.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteInsert provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="schema">Schema of the table, if exist. Set empty string if no schema exist.</param>
            /// <param name="tableName">Name of the table</param>
            /// <param name="identityColumn">Name of the identity column(only for SQL server)</param>
            /// <param name="args">name value pairs in order</param>
            /// <returns></returns>
            public virtual int ExecuteInsertID(IDbTransaction dbTrans, string schema, string tableName, string identityColumn, params object[] args)
            {
                // When true is passed, the shared routine returns the new identity value instead
                // of the affected-row count.
                return ExecuteInsert_Internal(dbTrans, DBAccess.BuildObjectName(schema, tableName), identityColumn, true, args);
            }

            /// <summary>
            /// Shared body for ExecuteInsert and ExecuteInsertID. Column names are written into the
            /// SQL text as given; only values are bound as parameters. With bReturnID set, the
            /// returned int is the identity output value, not the row count.
            /// </summary>
            private int ExecuteInsert_Internal(IDbTransaction dbTrans, string strWholeTblName, string identityColumn, bool bReturnID, object[] args)
            {
                CheckParameterForSimple("ExecuteInsert", args);

                // The command logger is created only when this connection is a DBConnectionLogger;
                // otherwise it stays null and a plain NorneniaDBCommand is created instead.
                DBCommandLogger logDB =
                    (this is DBConnectionLogger) ? ((DBConnectionLogger)this).CreateCommandLogger(dbTrans) : default;
                bool isLoggingActive = (this is DBConnectionLogger);
                using (DBCommandLogger logCmd = logDB)
                using (NorneniaDBCommand cmds = isLoggingActive ? default : CreateCommand(dbTrans))
                {
                    // Columns and value placeholders are collected in two builders, so each column
                    // and its placeholder are appended in the same loop pass and stay in matching
                    // order.
                    StringBuilder sbSelColumn = new StringBuilder();
                    StringBuilder sbSelData = new StringBuilder();

                    // First create the insert statement
                    StringBuilder sbStatement = sbSelColumn.AppendFormat("INSERT INTO {0} (", strWholeTblName);
                    sbSelData.Append(") VALUES (");

                    // Now go through all the args and attach them to the param list
                    for (int i = 0; i < args.Length; i += 2)
                    {
                        string strColName = args[i].ToString();
                        object objColValue = args[i + 1];

                        // The returned paramName is the placeholder text to put in the SQL. It may
                        // differ from the column name, so the returned value, not strColName, goes
                        // into the VALUES list.
                        string paramName = isLoggingActive ? logCmd.AddParameterInValue(strColName, objColValue) : cmds.AddParameterInValue(strColName, objColValue);
                        // Separators are written only from the second pair on, so the lists never
                        // start with a comma.
                        if (i > 0)
                        {
                            sbSelColumn.Append(", ");
                            sbSelData.Append(", ");
                        }
                        sbSelColumn.Append(strColName);
                        sbSelData.Append(paramName);
                    }

                    // Append the param list to the insert statement
                    sbStatement.Append(sbSelData.ToString());

                    sbStatement.Append(")");

                    if (bReturnID)
                    {
                        // With no logger, logCmd is null and the whole comparison is null == null,
                        // so the Int32 output parameter is added to cmds. It must exist before
                        // execution, because its value is read back afterwards.
                        if (logCmd?.AddParameter(IDPARAMETER_NAME, DbType.Int32, ParameterDirection.Output, null, 0) == null)
                            // Add the return paramter
                            cmds.AddParameter(IDPARAMETER_NAME, DbType.Int32, ParameterDirection.Output, null, 0);

                        // Check the appending
                        if (TypeOfDb == DatabaseType.SQLSERVER)
                            sbStatement.Append(SELECTIDENTITY_STATEMENT);
                        else
                            sbStatement.AppendFormat(SELECTIDENTITY_STATEMENT, identityColumn);
                    }

                    // CommandText is set only after every parameter has been added, so the text
                    // and the parameter collection describe the same statement.
                    if (isLoggingActive) logCmd.CommandText = sbStatement.ToString();
                    else cmds.CommandText = sbStatement.ToString();
                    // The row count from ExecuteNonQuery is kept only when no identity was
                    // requested; otherwise it is overwritten below.
                    int iResult = logCmd?.ExecuteNonQuery() ?? cmds.ExecuteNonQuery();

                    // Return the value of the out param
                    if (bReturnID)
                    {
                        // Convert.ToInt32 returns 0 for null and throws InvalidCastException for
                        // DBNull. An output that was never filled therefore does not silently pass
                        // as a valid ID.
                        if (isLoggingActive) iResult = Convert.ToInt32(logCmd.GetParameterValueEx(IDPARAMETER_NAME));
                        else iResult = Convert.ToInt32(cmds.GetParameterValueEx(IDPARAMETER_NAME));
                    }

                    return iResult;
                }
            }
            /// <summary>
            /// This provides a very simple way to intert a record into a table.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteInsert provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="schema">Schema of the table, if exist. Set empty string if no schema exist.</param>
            /// <param name="tableName">Name of the table</param>
            /// <param name="args">3'lü parametreler... Hangi kolon, hangi type, hangi deger</param>
            /// <returns></returns>
            public virtual int ExecuteTypedInsert(IDbTransaction dbTrans, string schema, string tableName, params object[] args)
            {
                // Typed counterpart of ExecuteInsert; every column comes as name, DbType and
                // value.
                return ExecuteTypedInsert_Internal(dbTrans, DBAccess.BuildObjectName(schema, tableName), null, false, args);
            }
            /// <summary>
            /// This provides a very simple way to intert a record into a table.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteInsert provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="schema">Schema of the table, if exist. Set empty string if no schema exist.</param>
            /// <param name="tableName">Name of the table</param>
            /// <param name="identityColumn">Name of the identity column(only for SQL server)</param>
            /// <param name="args">3'lü parametreler... Hangi kolon, hangi type, hangi deger</param>
            /// <returns></returns>
            public virtual int ExecuteTypedInsertID(IDbTransaction dbTrans, string schema, string tableName, string identityColumn, params object[] args)
            {
                // Typed counterpart of ExecuteInsertID, returning the identity output value.
                return ExecuteTypedInsert_Internal(dbTrans, DBAccess.BuildObjectName(schema, tableName), identityColumn, true, args);
            }
            /// <summary>
            /// Same statement shape as ExecuteInsert_Internal, but each value is bound with an
            /// explicit DbType taken from the middle item of each triple.
            /// </summary>
            private int ExecuteTypedInsert_Internal(IDbTransaction dbTrans, string strWholeTblName, string identityColumn, bool bReturnID, object[] args)
            {
                // The three-item validator is used here, so an args array of 6 means two columns.
                CheckParameterForSimpleWithType("ExecuteTypedInsert", args);

                DBCommandLogger logDB =
                    (this is DBConnectionLogger) ? ((DBConnectionLogger)this).CreateCommandLogger(dbTrans) : default;
                bool isLoggingActive = (this is DBConnectionLogger);
                using (DBCommandLogger logCmd = logDB)
                using (NorneniaDBCommand cmds = isLoggingActive ? default : CreateCommand(dbTrans))
                {
                    StringBuilder sbSelColumn = new StringBuilder();
                    StringBuilder sbSelData = new StringBuilder();

                    // First create the insert statement
                    StringBuilder sbStatement = sbSelColumn.AppendFormat("INSERT INTO {0} (", strWholeTblName);
                    sbSelData.Append(") VALUES (");

                    // Now go through all the args and attach them to the param list
                    for (int i = 0; i < args.Length; i += (3))
                    {
                        string strColName = args[i].ToString();

                        string paramName = null;
                        // The DbType check runs before any parameter is added for this column, so
                        // a bad triple throws before its value is bound.
                        if (args[i + 1] is DbType)
                        {
                            DbType colType = (DbType)args[i + 1];
                            object objColValue = args[i + 2];

                            // The placeholder returned by AddParameterIn is what goes into the
                            // VALUES list, keeping text and parameter names aligned.
                            paramName = isLoggingActive ? logCmd.AddParameterIn(strColName, colType, objColValue) : cmds.AddParameterIn(strColName, colType, objColValue);
                        }
                        else
                        {
                            throw new ArgumentException(String.Format("Wrong parameter parameters given. I am expecting : stringParamName, DbType, paramValue; got : {0},{1},{2}", args[i], args[i + 1], args[i + 2]));
                        }

                        if (i > 0)
                        {
                            sbSelColumn.Append(", ");
                            sbSelData.Append(", ");
                        }
                        sbSelColumn.Append(strColName);
                        sbSelData.Append(paramName);
                    }

                    // Append the param list to the insert statement
                    sbStatement.Append(sbSelData.ToString());

                    sbStatement.Append(")");

                    if (bReturnID)
                    {
                        // With no logger, the null-conditional makes the comparison true and the
                        // identity output parameter goes onto cmds.
                        if (logCmd?.AddParameter(IDPARAMETER_NAME, DbType.Int32, ParameterDirection.Output, null, 0) == null)
                            // Add the return paramter
                            cmds.AddParameter(IDPARAMETER_NAME, DbType.Int32, ParameterDirection.Output, null, 0);

                        // Check the appending
                        if (TypeOfDb == DatabaseType.SQLSERVER)
                            sbStatement.Append(SELECTIDENTITY_STATEMENT);
                        else
                            sbStatement.AppendFormat(SELECTIDENTITY_STATEMENT, identityColumn);
                    }

                    if (isLoggingActive) logCmd.CommandText = sbStatement.ToString();
                    else cmds.CommandText = sbStatement.ToString();
                    // Only one of the two commands is non-null, and the ?? picks the one that was
                    // built.
                    int iResult = logCmd?.ExecuteNonQuery() ?? cmds.ExecuteNonQuery();

                    // Return the value of the out param
                    if (bReturnID)
                    {
                        // The identity output replaces the row count in the result.
                        // Convert.ToInt32 throws on DBNull.
                        if (isLoggingActive) iResult = Convert.ToInt32(logCmd.GetParameterValueEx(IDPARAMETER_NAME));
                        else iResult = Convert.ToInt32(cmds.GetParameterValueEx(IDPARAMETER_NAME));
                    }

                    return iResult;
                }
            }

            /// <summary>
            /// This provides a very simple way to update a record in a table
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteUpdate provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="schema">Schema of the table, if exist. Set empty string if no schema exist.</param>
            /// <param name="tableName">Name of the table</param>
            /// <param name="conditionName">Column that this condition will use</param>
            /// <param name="conditionType">Type of the value</param>
            /// <param name="conditionValue">Value of the Condition</param>
            /// <param name="args">Name value pairs for updating in given table</param>
            /// <returns></returns>
            public virtual int ExecuteTypedUpdate(IDbTransaction dbTrans, string schema, string tableName, string conditionName, DbType conditionType, object conditionValue, params object[] args)
            {
                // Only the SET list is validated. The condition is passed as separate arguments
                // and is not counted in args.
                CheckParameterForSimpleWithType("ExecuteTypedUpdate", args);
                DBCommandLogger logDB =
                    (this is DBConnectionLogger) ? ((DBConnectionLogger)this).CreateCommandLogger(dbTrans) : default;
                bool isLoggingActive = (this is DBConnectionLogger);
                using (DBCommandLogger logCmd = logDB)
                using (NorneniaDBCommand cmds = isLoggingActive ? default : CreateCommand(dbTrans))
                {
                    StringBuilder sbStatement = new StringBuilder();
                    // Table and column names are placed into the SQL text directly; only values
                    // become parameters.
                    sbStatement.AppendFormat("UPDATE {0} SET ", BuildObjectName(schema, tableName));

                    // Each triple sets colType anew, so the starting value is overwritten before
                    // the first use.
                    DbType colType = DbType.Object;

                    // Now go through all the name-value pair and make the update statement
                    for (int i = 0; i < args.Length; i += (3))
                    {
                        if (args[i + 1] is DbType)
                            colType = (DbType)args[i + 1];
                        else
                            throw new ArgumentException(String.Format("Wrong parameter parameters given. I am expecting : stringParamName, DbType, paramValue; got : {0},{1},{2}", args[i], args[i + 1], args[i + 2]));

                        string strColName = args[i].ToString();
                        object objColValue = args[i + 2];

                        // The comma goes before every assignment except the first, giving "UPDATE
                        // t SET a = p1, b = p2".
                        if (i > 0)
                            sbStatement.Append(", ");

                        // The parameter is added while the SQL text is being formatted, and its
                        // returned placeholder becomes the right-hand side of the assignment.
                        sbStatement.AppendFormat("{0} = {1}",
                                    strColName,
                                    isLoggingActive ? logCmd.AddParameterIn(strColName, colType, objColValue) : cmds.AddParameterIn(strColName, colType, objColValue));
                    }

                    // The WHERE value is bound by value only, without the conditionType passed in.
                    // The condition is a single equality, so an update touches every row whose
                    // column equals that value.
                    sbStatement.AppendFormat(" WHERE {0} = {1}",
                                conditionName,
                                isLoggingActive ? logCmd.AddParameterInValue(conditionName, conditionValue) : cmds.AddParameterInValue(conditionName, conditionValue));
                    // CommandText is assigned after the WHERE parameter has been added, so all
                    // placeholders in the text already exist on the command.
                    if (isLoggingActive) logCmd.CommandText = sbStatement.ToString();
                    else cmds.CommandText = sbStatement.ToString();

                    // Continue to execute and return
                    return logCmd?.ExecuteNonQuery()?? cmds.ExecuteNonQuery();
                }
            }
            /// <summary>
            /// This provides a very simple way to update a record into a table.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteUpdate provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="schema">Schema of the table, if exist. Set empty string if no schema exist.</param>
            /// <param name="tableName">Name of the table</param>
            /// <param name="conditionName">Column that this condition will use</param>
            /// <param name="conditionValue">Value of the Condition</param>
            /// <param name="args">Name value pairs for updating in given table</param>
            /// <returns></returns>
            public virtual int ExecuteUpdate(IDbTransaction dbTrans, string schema, string tableName, string conditionName, object conditionValue, params object[] args)
            {
                // Untyped update: args are name/value pairs, and the WHERE condition comes from
                // separate parameters.
                CheckParameterForSimple("ExecuteUpdate", args);
                DBCommandLogger logDB =
                    (this is DBConnectionLogger) ? ((DBConnectionLogger)this).CreateCommandLogger(dbTrans) : default;
                bool isLoggingActive = (this is DBConnectionLogger);
                using (DBCommandLogger logCmd = logDB)
                using (NorneniaDBCommand cmds = isLoggingActive ? default : CreateCommand(dbTrans))
                {
                    StringBuilder sbStatement = new StringBuilder();
                    sbStatement.AppendFormat("UPDATE {0} SET ", BuildObjectName(schema, tableName));

                    // Pairs are read as column at i and value at i + 1, and every value is bound
                    // through AddParameterInValue.
                    for (int i = 0; i < args.Length; i += (2))
                    {
                        string strColName = args[i].ToString();
                        object objColValue = args[i + 1];

                        if (i > 0)
                            sbStatement.Append(", ");

                        sbStatement.AppendFormat("{0} = {1}",
                                    strColName,
                                    isLoggingActive ? logCmd.AddParameterInValue(strColName, objColValue) : cmds.AddParameterInValue(strColName, objColValue));
                    }

                    // The condition parameter is added last, after all SET parameters, so it
                    // follows them in the parameter collection.
                    sbStatement.AppendFormat(" WHERE {0} = {1}",
                                conditionName,
                                isLoggingActive ? logCmd.AddParameterInValue(conditionName, conditionValue) : cmds.AddParameterInValue(conditionName, conditionValue));

                    // The statement is set and executed on the same command that received the
                    // parameters.
                    if (isLoggingActive)
                    {
                        logCmd.CommandText = sbStatement.ToString();
                        return logCmd.ExecuteNonQuery();
                    }
                    else
                    {
                        cmds.CommandText = sbStatement.ToString();
                        return cmds.ExecuteNonQuery();
                    }
                }
            }
            /// <summary>
            /// This provides a very simple way to select one or more records.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteSelect provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="selectStatement">The main select statement, example : "Select Name, LastName, Age From Person"</param>
            /// <param name="colName">The filter column, example : "Name"</param>
            /// <param name="colValue">The filter column's value, example : "Thomas"</param>
            /// <returns></returns>
            public IDataReader ExecuteSelect(IDbTransaction dbTrans, string selectStatement, string colName, object colValue)
            {
                // This path always uses CreateCommand and never checks for a logging connection.
                // The command is disposed when the method returns, and the caller owns the reader
                // and must close it.
                using (NorneniaDBCommand cmds = this.CreateCommand(dbTrans))
                {
                    // " WHERE col = placeholder" is appended, so selectStatement must not already
                    // contain a WHERE clause. The placeholder in the text is built by
                    // BuildParamName and must match the name AddParameterInValue gives the
                    // parameter on the next line.
                    cmds.CommandText = string.Format("{0} WHERE {1} = {2}", selectStatement, colName, BuildParamName(colName, false));
                    // The parameter is added after CommandText is set; both must be in place
                    // before ExecuteReader.
                    string paramName = cmds.AddParameterInValue(colName, colValue);

                    return cmds.ExecuteReader();
                }
            }

            /// <summary>
            /// This provides a very simple way to select one or more records.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteSelect provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="selectStatement">The main select statement, example : "Select Name, LastName, Age From Person"</param>
            /// <param name="colName">The filter column, example : "Name"</param>
            /// <param name="colValue">The filter column's value, example : "Thomas"</param>
            /// <returns></returns>
            public IDataReader ExecuteTypedSelect(IDbTransaction dbTrans, string selectStatement, string colName, DbType colType, object colValue)
            {
                // Typed variant of the filtered select; the filter value is bound with the given
                // DbType.
                using (NorneniaDBCommand cmds = this.CreateCommand(dbTrans))
                {
                    // As above, selectStatement must end before any WHERE clause, because one is
                    // appended here.
                    cmds.CommandText = string.Format("{0} WHERE {1} = {2}", selectStatement, colName, BuildParamName(colName, false));
                    string paramName = cmds.AddParameterIn(colName, colType,colValue);

                    return cmds.ExecuteReader();
                }
            }

            /// <summary>
            /// This provides a very simple way to select one or more records.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteSelect provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="selectStatement">The main select statement, example : "Select Name, LastName, Age From Person"</param>
            /// <returns></returns>
            public IDataReader ExecuteSelect(IDbTransaction dbTrans, string selectStatement)
            {
                // The statement runs exactly as given, with no parameters bound, and the caller
                // owns the returned reader.
                using (NorneniaDBCommand cmds = this.CreateCommand(dbTrans))
                {
                    cmds.CommandText = selectStatement;

                    return cmds.ExecuteReader();
                }
            }

            /// <summary>
            /// Passing default (null) for the flag means the logging check is turned off for this
            /// command.
            /// </summary>
            public virtual int ExecuteNonQuery(IDbTransaction dbTrans, string statement)
            {
                return ExecuteNonQuery_Internal(dbTrans, statement, default);
            }

            /// <summary>
            /// forceLoggingCheck decides whether TurnOffLoggingCheck is called. Only an explicit
            /// true keeps the check.
            /// </summary>
            protected virtual int ExecuteNonQuery_Internal(IDbTransaction dbTrans, string statement, bool? forceLoggingCheck = null)
            {
                using (NorneniaDBCommand cmd = this.CreateCommand(dbTrans, statement))
                {
                    // Walk-through of the expression. null becomes null, then null, then true, so
                    // the check is turned off. false becomes false, then true, so it is turned
                    // off. true becomes true, then false, so the check stays on.
                    if ((!forceLoggingCheck?.Equals(true) ?? null)
                        ?? true)
                        cmd.TurnOffLoggingCheck();
                    return cmd.ExecuteNonQuery();
                }
            }

            /// <summary>
            /// This provides a very simple way to select one or more records.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteSelect provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="selectStatement">The main select statement, example : "Select Name, LastName, Age From Person"</param>
            /// <returns></returns>
            public object ExecuteScalar(IDbTransaction dbTrans, string selectStatement)
            {
                // Runs the statement unchanged with no parameters and returns its first value, as
                // ExecuteScalar defines.
                using (NorneniaDBCommand cmds = this.CreateCommand(dbTrans))
                {
                    cmds.CommandText = selectStatement;

                    return cmds.ExecuteScalar();
                }
            }

            /// <summary>
            /// This provides a very simple way to select one or more records.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteSelect provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="selectStatement">The main select statement, example : "Select Name, LastName, Age From Person"</param>
            /// <param name="colName">The filter column, example : "Name"</param>
            /// <param name="colValue">The filter column's value, example : "Thomas"</param>
            /// <returns></returns>
            public object ExecuteScalar(IDbTransaction dbTrans, string selectStatement, string colName, object colValue)
            {
                // The filtered scalar appends its own WHERE clause, so selectStatement must not
                // already contain one.
                using (NorneniaDBCommand cmds = this.CreateCommand(dbTrans))
                {
                    // The text placeholder comes from BuildParamName and must match the parameter
                    // name returned by AddParameterInValue below.
                    cmds.CommandText = string.Format("{0} WHERE {1} = {2}", selectStatement, colName, BuildParamName(colName, false));
                    string paramName = cmds.AddParameterInValue(colName, colValue);

                    return cmds.ExecuteScalar();
                }
            }
            /// <summary>
            /// This provides a very simple way to select one or more records.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteSelect provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="selectStatement">The main select statement, example : "Select Name, LastName, Age From Person"</param>
            /// <param name="colName">The filter column, example : "Name"</param>
            /// <param name="colValue">The filter column's value, example : "Thomas"</param>
            /// <returns></returns>
            public object ExecuteTypedScalar(IDbTransaction dbTrans, string selectStatement, string colName, DbType colType, object colValue)
            {
                // Typed variant of the filtered scalar, binding the filter value with the given
                // DbType.
                using (NorneniaDBCommand cmds = this.CreateCommand(dbTrans))
                {
                    cmds.CommandText = string.Format("{0} WHERE {1} = {2}", selectStatement, colName, BuildParamName(colName, false));
                    string paramName = cmds.AddParameterIn(colName, colType,colValue);
                    return cmds.ExecuteScalar();
                }
            }

            /// <summary>
            /// This provides a very simple way to delete one or more records in a table.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteDelete provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="scheme">Table's schema name</param>
            /// <param name="tableName">Name of the table</param>
            /// <param name="colName">Column name od condtation</param>
            /// <param name="colValue">Column values of</param>
            /// <returns></returns>
            public virtual int ExecuteDelete(IDbTransaction dbTrans, string scheme, string tableName, string colName, object colValue)
            {
                // (DbType)(-1) lies outside the defined DbType members. It is passed through to
                // AddConditionEqual, which decides how an untyped condition is bound.
                return ExecuteTypedDelete(dbTrans, DBAccess.BuildObjectName(scheme, tableName), colName, (DbType)(-1), colValue);
            }

            /// <summary>
            /// This provides a very simple way to delete one or more records in a table.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteDelete provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="fullTableName">Schema name, dot, table's name</param>
            /// <param name="colName">Column name od condtation</param>
            /// <param name="colValue">Column values of</param>
            /// <returns></returns>
            public virtual int ExecuteDelete(IDbTransaction dbTrans, string fullTableName, string colName, object colValue)
            {
                // The table name is used as given here, so the caller supplies any schema prefix.
                return ExecuteTypedDelete(dbTrans, fullTableName, colName, (DbType)(-1), colValue);
            }
            /// <summary>
            /// This provides a very simple way to delete one or more records in a table.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteDelete provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="fullTableName">Schema name, dot, table's name</param>
            /// <param name="colName">Column name od condtation</param>
            /// <param name="colType">Column type</param>
            /// <param name="colValue">Column values of</param>
            /// <returns></returns>
            public virtual int ExecuteTypedDelete(IDbTransaction dbTrans, string fullTableName, string colName, DbType colType, object colValue)
            {
                // The logging delete builder comes from the logger connection itself and exists
                // only when this is a DBConnectionLogger.
                DBCommandBuilderLogger.Delete logCmd =
                    (this is DBConnectionLogger) ? ((DBConnectionLogger)this).CreateDeleteLogger(dbTrans, fullTableName) : default;
                bool isLoggingActive = (this is DBConnectionLogger);
                // As in the other methods, exactly one builder is non-null, and using on the null
                // one is a no-op.
                using (DBCommandBuilderLogger.Delete logSp = logCmd)
                using (NorneniaDBCommandBuilder.Delete sp = isLoggingActive ? default : CreateDelete(dbTrans, fullTableName))
                {
                    // A single equality condition is added. Every row matching colName = colValue
                    // is deleted, and Execute's result is returned.
                    if (isLoggingActive)
                    {
                        logCmd.AddConditionEqual(colName, colType, colValue);
                        return logCmd.Execute();
                    }
                    else
                    {
                        sp.AddConditionEqual(colName, colType, colValue);
                        return sp.Execute();
                    }
                }
            }
            /// <summary>
            /// This provides a very simple way to delete one or more records in a table.
            /// <remarks>
            /// <para>Note : This is a replacement method for ExecuteTypedDelete provides better SQL-Injection Prevention.</para>
            /// </remarks>
            /// </summary>
            /// <param name="dbTrans">Transaction Object</param>
            /// <param name="scheme">Table's schema name</param>
            /// <param name="tableName">Name of the table</param>
            /// <param name="colName">Column name od condtation</param>
            /// <param name="colType">Column type</param>
            /// <param name="colValue">Column values of</param>
            /// <returns></returns>
            public virtual int ExecuteTypedDelete(IDbTransaction dbTrans, string scheme, string tableName, string colName, DbType colType, object colValue)
            {
                // Joins schema and table with BuildObjectName, then calls the full-name overload,
                // so both overloads share one code path.
                return ExecuteTypedDelete(dbTrans, DBAccess.BuildObjectName(scheme, tableName), colName, colType, colValue);
            }
            #endregion
        }
    }
}
