/*
 * Builds parameterized UPDATE, INSERT and stored-procedure commands, plus DELETE fragment helpers,
 * on a command created from a NorneniaDBConnection and an optional transaction. Each builder
 * gathers SQL text in StringBuilders as callers add columns, values and conditions, and each added
 * item produces a "quoted column, operator, parameter name" fragment and a matching parameter.
 * PrepareCommand, overridden from Base, assembles the gathered pieces into CommandText and then
 * nulls the buffers, so all additions must come before it. Row limits and generated-key retrieval
 * are written differently for Oracle and SQL Server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Nornenia.DB;
using Oracle.ManagedDataAccess.Client;
using System.Security.Permissions;


namespace Nornenia.DB
{
    public partial class DBAccess : MarshalByRefObject
    {
        public static partial class NorneniaDBCommandBuilder
        {
            public partial class Delete : Base
            {
                /// <summary>
                /// Appends "quotedColumn operator paramName" to the caller's SQL and registers the
                /// input parameter straight on the command, unlike Update, which holds its
                /// parameters in lists until PrepareCommand. A null or empty operator falls back to
                /// "=".
                /// </summary>
                private void AddParaSet(System.Text.StringBuilder sql, string strOperator, string columnName, System.Data.DbType dbType, object value)
                {
                    if (string.IsNullOrEmpty(strOperator))
                        strOperator = "=";

                    string paramName = this.dbCommand.BuildParamName(columnName);
                    StringBuilder t = sql.AppendFormat("{0}{1}{2}", this.dbCommand.QuoteName(columnName), strOperator, paramName);

                    string sqlPara = this.dbCommand.AddParameterIn(paramName, dbType, value);
                }
                /// <summary>
                /// Same as the plain overload, but forwards maxLen so the parameter gets a size
                /// limit.
                /// </summary>
                private void AddParaSet(System.Text.StringBuilder sql, string strOperator, string columnName, System.Data.DbType dbType, object value, int maxLen)
                {
                    if (string.IsNullOrEmpty(strOperator))
                        strOperator = "=";

                    string paramName = this.dbCommand.BuildParamName(columnName);
                    StringBuilder t = sql.AppendFormat("{0}{1}{2}", this.dbCommand.QuoteName(columnName), strOperator, paramName);

                    string sqlPara = this.dbCommand.AddParameterIn(paramName, dbType, value, maxLen);
                }

                /// <summary>
                /// Same fragment as the other overloads; scale and precision are forwarded in that
                /// order to AddParameterIn.
                /// </summary>
                private void AddParaSet(StringBuilder sql, string strOperator, string columnName, DbType dbType, object value, byte scale, byte precision)
                {
                    if (string.IsNullOrEmpty(strOperator))
                        strOperator = "=";

                    string paramName = this.dbCommand.BuildParamName(columnName);
                    StringBuilder t = sql.AppendFormat("{0}{1}{2}", this.dbCommand.QuoteName(columnName), strOperator, paramName);

                    dbCommand.AddParameterIn(paramName, dbType, value, scale, precision);
                }
            }

            /// <summary>
            /// Keeps SET and WHERE text in separate buffers and their parameters in separate lists,
            /// so SET parameters are always added to the command before WHERE parameters. This
            /// matches the order their placeholders appear in the final text, whatever order the
            /// caller used.
            /// </summary>
            [Serializable]
            public class Update : Base
            {
                /// <summary>
                /// Null until the first SET item; it then starts with " SET " and later items are
                /// comma-separated.
                /// </summary>
                private System.Text.StringBuilder sqlSet;
                /// <summary>
                /// Built through WherePrefix before each condition; when it stays null the
                /// statement has no WHERE clause.
                /// </summary>
                private System.Text.StringBuilder sqlWhere;
                private string fullTableName;
                private List<IDbDataParameter> paraSet = new List<IDbDataParameter>();
                private List<IDbDataParameter> paraWhere = new List<IDbDataParameter>();
                /// <summary>
                /// -1 means no limit; any value of 0 or more is applied in PrepareCommand.
                /// </summary>
                private int limitRows = -1;

                /// <summary>
                /// The table name is used exactly as given, with no schema joining or quoting here.
                /// </summary>
                public Update(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string fullTableName)
                : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = fullTableName;
                }

                /// <summary>
                /// BuildObjectName joins the schema and table into the name placed after UPDATE.
                /// </summary>
                public Update(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string tableScheme, string tableName)
                : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = BuildObjectName(tableScheme, tableName);
                }

                /// <summary>
                /// Registers each field as a SET item and each condition as an equality test, all
                /// with null values and the DbType cast from -1, so the text and parameter lists
                /// exist before any value is known.
                /// </summary>
                public Update(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string tableScheme, string tableName, IList<string> fieldList, IList<string> conditionList)
                : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = BuildObjectName(tableScheme, tableName);

                    foreach (string name in fieldList)
                        this.AddSet(name, (DbType)(-1), null);

                    foreach (string name in conditionList)
                        this.AddConditionEqual(name, (DbType)(-1), null);
                }

                /// <summary>
                /// Each dictionary key becomes a SET column in the dictionary's enumeration order.
                /// No condition is added, so unless conditions are added later the statement
                /// updates every row.
                /// </summary>
                public Update(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string tableScheme, string tableName, IDictionary<string, object> values)
                : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = BuildObjectName(tableScheme, tableName);

                    foreach (string f in values.Keys)
                        AddSet(f, (DbType)(-1), values[f]);

                }

                /// <summary>
                /// Values become SET items and conditions become equality tests; both use the
                /// DbType cast from -1, passed on unchanged to parameter creation.
                /// </summary>
                public Update(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string tableScheme, string tableName, IDictionary<string, object> values, IDictionary<string, object> conditions)
                : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = BuildObjectName(tableScheme, tableName);

                    foreach (string f in values.Keys)
                        AddSet(f, (DbType)(-1), values[f]);

                    foreach (string f in conditions.Keys)
                        AddConditionEqual(f, (DbType)(-1), conditions[f]);
                }

                /// <summary>
                /// The getter has no checks; the setter runs the same CheckPrepared and
                /// CheckCommand guards as the add methods.
                /// </summary>
                public int LimitRows
                {
                    get { return limitRows; }
                    set
                    {
                        CheckPrepared();
                        CheckCommand();
                        limitRows = value;
                    }
                }

                /// <summary>
                /// Appends caller-written SQL to the SET list with no parameter, using the same
                /// first-item/comma logic as AddCheckSetBefore.
                /// </summary>
                public void AddSetString(string strValues)
                {
                    CheckPrepared();
                    CheckCommand();


                    if (this.sqlSet == null)
                        sqlSet = new System.Text.StringBuilder(" SET ");  //don't want to see ',' as the first character
                    else
                        sqlSet.Append(",");

                    sqlSet.Append(strValues);
                }

                /// <summary>
                /// Chooses the overload from LenType: len and prec both pass Len1 as a max length.
                /// precAndScale passes Len2 as scale and Len1 as precision, each cast to byte, so
                /// values above 255 wrap. Any other LenType uses -1.
                /// </summary>
                public void AddSet(ColumnInfo info, object value)
                {
                    switch (info.LenType)
                    {
                        case LenType.len:
                        case LenType.prec:
                            this.AddSet(info.Name, info.DataType, value, info.Len1);
                            break;

                        case LenType.precAndScale:
                            this.AddSet(info.Name, info.DataType, value, (byte)info.Len2, (byte)info.Len1);
                            break;

                        default:
                            this.AddSet(info.Name, info.DataType, value, -1);
                            break;
                    }
                }
                /// <summary>
                /// -1 marks no length; AddParaSet only skips the sized overload when maxLen is 0,
                /// so -1 still reaches the sized overload.
                /// </summary>
                public void AddSet(string name, System.Data.DbType dbType, object value)
                {
                    this.AddSet(name, dbType, value, -1);
                }

                /// <summary>
                /// Equivalent to calling AddSet(name, (DbType)(-1), value); the type is left to the
                /// cast value.
                /// </summary>
                public void AddSet(string name, object value)
                {
                    this.AddCheckSetBefore();
                    this.AddParaSet(this.paraSet, this.sqlSet, "=", name, (DbType)(-1), value, -1);
                }


                /// <summary>
                /// AddCheckSetBefore must run first: it creates sqlSet or adds the comma that
                /// AddParaSet relies on.
                /// </summary>
                public void AddSet(string name, DbType dbType, object value, int maxLen)
                {
                    AddCheckSetBefore();
                    this.AddParaSet(this.paraSet, this.sqlSet, "=", name, dbType, value, maxLen);
                }

                public void AddSet(string name, DbType dbType, object value, byte scale, byte precision)
                {
                    AddCheckSetBefore();
                    this.AddParaSet(this.paraSet, this.sqlSet, "=", name, dbType, value, scale, precision);
                }

                /// <summary>
                /// Equality shortcut; every condition overload funnels into AddConditionOther.
                /// </summary>
                public void AddConditionEqual(string name, System.Data.DbType dbType, object value)
                {
                    this.AddConditionOther(name, "=", dbType, value, -1);
                }
                public void AddConditionEqual(string name, object value)
                {
                    this.AddConditionOther(name, "=", (DbType)(-1), value, -1);
                }

                public void AddConditionEqual(string name, DbType dbType, object value, int maxLen)
                {
                    AddConditionOther(name, "=", dbType, value, maxLen);
                }

                public void AddConditionEqual(string name, DbType dbType, object value, byte scale, byte precision)
                {
                    AddConditionOther(name, "=", dbType, value, scale, precision);
                }


                /// <summary>
                /// Same LenType dispatch as AddSet(ColumnInfo), but with a caller-chosen operator,
                /// e.g. "&gt;=" yields quotedColumn&gt;=paramName.
                /// </summary>
                public void AddCondition(ColumnInfo info, string strOperator, object value)
                {
                    switch (info.LenType)
                    {
                        case LenType.len:
                        case LenType.prec:
                            this.AddConditionOther(info.Name, strOperator, info.DataType, value, info.Len1);
                            break;

                        case LenType.precAndScale:
                            this.AddConditionOther(info.Name, strOperator, info.DataType, value, (byte)info.Len2, (byte)info.Len1);
                            break;

                        default:
                            this.AddConditionOther(info.Name, strOperator, info.DataType, value, -1);
                            break;
                    }
                }

                /// <summary>
                /// WherePrefix(true, ...) prepares sqlWhere before the fragment is appended, and
                /// may replace it through the ref argument. The parameter goes to paraWhere, not
                /// the command.
                /// </summary>
                public void AddConditionOther(string name, string strOperator, DbType dbType, object value, int maxLen)
                {
                    WherePrefix(true, ref sqlWhere);
                    this.AddParaSet(this.paraWhere, sqlWhere, strOperator, name, dbType, value, maxLen);
                }


                /// <summary>
                /// Precision/scale form of the condition. Scale and precision are set on the
                /// parameter after it is created.
                /// </summary>
                public void AddConditionOther(string name, string strOperator, DbType dbType, object value, byte scale, byte precision)
                {
                    WherePrefix(true, ref sqlWhere);
                    this.AddParaSet(this.paraWhere, sqlWhere, strOperator, name, dbType, value, scale, precision);
                }

                /// <summary>
                /// Raw condition text with no parameter, prefixed the same way as parameterized
                /// conditions.
                /// </summary>
                public void AddConditionString(string conditionals)
                {
                    WherePrefix(true, ref sqlWhere);
                    sqlWhere.Append(conditionals);
                }

                /// <summary>
                /// Raw text appended after WherePrefix is called with false, unlike every other
                /// condition method here, which passes true.
                /// </summary>
                public void AddConditionsRaw(string conditionals)
                {
                    WherePrefix(false, ref sqlWhere);
                    sqlWhere.Append(conditionals);

                }


                /// <summary>
                /// Turns the gathered pieces into the final UPDATE. The row limit is applied only
                /// for Oracle or SQL Server; for any other database type limitRows is ignored.
                /// </summary>
                protected override void PrepareCommand()
                {
                    if (dbCommand.IsOracle)
                    {
                        // On Oracle the limit becomes an ordinary condition, e.g. limitRows 10
                        // adds " rownum <= 10" through AddConditionString. This must happen before
                        // sqlWhere is read below.
                        if (limitRows >= 0)
                        {
                            AddConditionString(" rownum <= " + limitRows);
                        }
                    }

                    // SET parameters are added before WHERE parameters so that their order matches
                    // the placeholders in the text.
                    IDataParameterCollection paraCollection = dbCommand.Parameters;
                    foreach (IDbDataParameter para in paraSet)
                        paraCollection.Add(para);

                    foreach (IDbDataParameter para in paraWhere)
                        paraCollection.Add(para);

                    string sqlPre;
                    // On SQL Server the limit goes into the statement head instead, e.g. limitRows
                    // 5 gives " UPDATE top(5) ".
                    if (dbCommand.IsMSSQL && limitRows >= 0)
                    {
                        sqlPre = " UPDATE top(" + limitRows + ") ";
                    }
                    else
                        sqlPre = " UPDATE ";

                    // Final shape is head + table + " SET ..." + optional WHERE text; sqlSet is
                    // read unconditionally.
                    if (sqlWhere == null)
                        dbCommand.CommandText = sqlPre + fullTableName + sqlSet.ToString();
                    else
                        dbCommand.CommandText = sqlPre + fullTableName + sqlSet.ToString() + sqlWhere.ToString();

                    // Clears the lists and buffers once they have been copied into the command,
                    // leaving the builder unusable for further additions.
                    this.paraWhere = null;
                    this.paraSet = null;
                    sqlSet = null;
                    sqlWhere = null;
                }

                /// <summary>
                /// Writes the fragment into the given buffer and creates an input parameter.
                /// Precision and Scale are assigned after creation, and the parameter is kept in
                /// paramList until PrepareCommand.
                /// </summary>
                private void AddParaSet(IList<IDbDataParameter> paramList, System.Text.StringBuilder sql,
                                                           string strOperator, string columnName, System.Data.DbType dbType, object value, byte scale, byte precision)
                {
                    if (string.IsNullOrEmpty(strOperator))
                        strOperator = "=";

                    string paramName = this.dbCommand.BuildParamName(columnName);
                    StringBuilder t = sql.AppendFormat("{0}{1}{2}", this.dbCommand.QuoteName(columnName), strOperator, paramName);

                    IDbDataParameter para = this.dbCommand.CreateParameter(paramName, dbType, ParameterDirection.Input, value);
                    para.Precision = precision;
                    para.Scale = scale;
                    paramList.Add(para);
                }

                /// <summary>
                /// A maxLen of exactly 0 creates the parameter without a size; any other value,
                /// including the -1 default, uses the sized CreateParameter overload.
                /// </summary>
                private void AddParaSet(IList<IDbDataParameter> paramList, System.Text.StringBuilder sql, string strOperator,
                                                                string columnName, System.Data.DbType dbType, object value, int maxLen)
                {
                    if (string.IsNullOrEmpty(strOperator))
                        strOperator = "=";

                    string paramName = this.dbCommand.BuildParamName(columnName);
                    System.Text.StringBuilder t = sql.AppendFormat("{0}{1}{2}", this.dbCommand.QuoteName(columnName), strOperator, paramName);
                    IDbDataParameter para = null;
                    if (maxLen == 0)
                        para = this.dbCommand.CreateParameter(paramName, dbType, ParameterDirection.Input, value);
                    else
                        para = this.dbCommand.CreateParameter(paramName, dbType, ParameterDirection.Input, value, maxLen);

                    paramList.Add(para);
                }

                /// <summary>
                /// Runs the prepared/command guards, then either starts the SET clause or adds a
                /// separating comma. This is why every AddSet overload calls it before AddParaSet.
                /// </summary>
                private void AddCheckSetBefore()
                {
                    CheckPrepared();
                    CheckCommand();

                    if (this.sqlSet == null)
                        sqlSet = new System.Text.StringBuilder(" SET ");  //don't want to see ',' as the first character
                    else
                        sqlSet.Append(",");
                }
            }

            /// <summary>
            /// Builds " INSERT INTO table (names) VALUES (values) " from two buffers: column names
            /// go to sqlName and placeholders to sqlValues. Parameters are registered on the
            /// command as each value is added.
            /// </summary>
            [Serializable]
            public class Insert : Base
            {
                /// <summary>
                /// Holds " INSERT INTO table" plus the column list; PrepareCommand later appends
                /// the VALUES part to this buffer.
                /// </summary>
                private StringBuilder sqlName;
                /// <summary>
                /// Placeholder list; it starts with " (" from the first prefix, so PrepareCommand
                /// only adds the closing parenthesis.
                /// </summary>
                private StringBuilder sqlValues;
                private string fullTableName;
                /// <summary>
                /// When set, PrepareCommand appends a database-specific clause that writes the
                /// generated key into the NEWIDOUT output parameter.
                /// </summary>
                private string autoKeyColumn;

                /// <summary>
                /// The table name is used exactly as given.
                /// </summary>
                public Insert(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string fullTableName)
                : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = fullTableName;
                }

                public Insert(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string tableScheme, string tableName)
                : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = BuildObjectName(tableScheme, tableName);
                }


                /// <summary>
                /// Each key becomes a column and each value its input parameter, in the
                /// dictionary's enumeration order, with the DbType cast from -1.
                /// </summary>
                public Insert(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string tableScheme, string tableName, IDictionary<string, object> values)
                : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = BuildObjectName(tableScheme, tableName);

                    foreach (string f in values.Keys)
                        AddValue(f, (DbType)(-1), values[f]);
                }

                /// <summary>
                /// Registers each field with a null value so that the column list and parameters
                /// exist before the values are set.
                /// </summary>
                public Insert(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string tableScheme, string tableName, IList<string> fields)
                : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = BuildObjectName(tableScheme, tableName);

                    foreach (string f in fields)
                        AddValue(f, (DbType)(-1), null);
                }

                private const string NEWID_OUT_NAME = "NEWIDOUT";

                /// <summary>
                /// Records the key column and adds an output parameter shaped from the ColumnInfo.
                /// It must be called before PrepareCommand, which reads autoKeyColumn.
                /// </summary>
                public void SetAutoKeyParameter(ColumnInfo columnInfo)
                {
                    CheckPrepared();
                    CheckCommand();
                    autoKeyColumn = columnInfo.Name;
                    dbCommand.AddParameter(NEWID_OUT_NAME, columnInfo, ParameterDirection.Output);
                }

                /// <summary>
                /// Sized output parameter for the generated key.
                /// </summary>
                public void SetAutoKeyParameter(string columnName, DbType dbType, int maxLen)
                {
                    CheckPrepared();
                    CheckCommand();
                    autoKeyColumn = columnName;
                    string sql = dbCommand.AddParameterOut(NEWID_OUT_NAME, dbType, maxLen);
                }

                /// <summary>
                /// Scale/precision output parameter for numeric keys.
                /// </summary>
                public void SetAutoKeyParameter(string columnName, DbType dbType, byte scale, byte precision)
                {
                    CheckPrepared();
                    CheckCommand();
                    autoKeyColumn = columnName;
                    dbCommand.AddParameterOut(NEWID_OUT_NAME, dbType, scale, precision);
                }

                /// <summary>
                /// Returns null when no key column was set; otherwise reads the NEWIDOUT output
                /// parameter, which ADO.NET fills only once the command has run.
                /// </summary>
                public object AutoKeyValue
                {
                    get
                    {
                        if (string.IsNullOrEmpty(autoKeyColumn))
                        {
                            return null;
                        }
                        else
                        {
                            return dbCommand.GetParameterValueEx(NEWID_OUT_NAME);
                        }
                    }
                }

                /// <summary>
                /// Converts AutoKeyValue to T with DBAccess.ConvertValue, supplying defaultValue
                /// for that conversion.
                /// </summary>
                public T GetAutoKeyValue<T>(T defaultValue)
                {
                    return DBAccess.ConvertValue(this.AutoKeyValue, defaultValue);
                }


                /// <summary>
                /// Same LenType dispatch as Update.AddSet: Len1 as max length, or Len2/Len1 as byte
                /// scale/precision.
                /// </summary>
                public void AddValue(ColumnInfo info, object value)
                {
                    switch (info.LenType)
                    {
                        case LenType.len:
                        case LenType.prec:
                            this.AddValue(info.Name, info.DataType, value, info.Len1);
                            break;

                        case LenType.precAndScale:
                            this.AddValue(info.Name, info.DataType, value, (byte)info.Len2, (byte)info.Len1);
                            break;

                        default:
                            this.AddValue(info.Name, info.DataType, value, -1);
                            break;
                    }
                }

                public void AddValue(string name, DbType dbType, object value)
                {
                    AddValue(name, dbType, value, -1);
                }

                public void AddValue(string name, object value)
                {
                    AddValue(name, (DbType)(-1), value, -1);
                }

                /// <summary>
                /// Gets " (" for the first column or "," afterwards, then hands the prefix and both
                /// buffers to AddParameter, which writes the name and placeholder and registers the
                /// parameter.
                /// </summary>
                public void AddValue(string name, DbType dbType, object value, int maxLen)
                {
                    String strPrefix = _AddValueCheckBefore();
                    this.dbCommand.AddParameter(strPrefix, this.sqlName, this.sqlValues, name, dbType, value, maxLen);
                }

                public void AddValue(string name, DbType dbType, object value, byte scale, byte precision)
                {
                    String strPrefix = _AddValueCheckBefore();
                    this.dbCommand.AddParameter(strPrefix, this.sqlName, this.sqlValues, name, dbType, value, scale, precision);
                }

                /// <summary>
                /// Appends caller-written name and value text with no parameter. Both strings must
                /// hold the same number of items or the column and value lists will not line up.
                /// </summary>
                public void AddValueString(string addNames, string addValues)
                {
                    CheckPrepared();
                    CheckCommand();

                    if (this.sqlName == null)
                    {
                        _CommonInit();
                        sqlName.Append(" (");
                        sqlValues.Append(" (");
                    }
                    else
                    {
                        sqlName.Append(",");
                        sqlValues.Append(",");
                    }

                    sqlName.Append(addNames);
                    sqlValues.Append(addValues);
                }

                /// <summary>
                /// Closes both lists and joins them, e.g. " INSERT INTO T (A,B" + ") VALUES" + "
                /// (pA,pB" + ") ". The generated-key clause is then appended when autoKeyColumn is
                /// set.
                /// </summary>
                protected override void PrepareCommand()
                {
                    sqlName.Append(") VALUES");
                    sqlName.Append(sqlValues);
                    sqlName.Append(") ");

                    if (!String.IsNullOrEmpty(autoKeyColumn))
                    {
                        // SQL Server runs a second statement copying @@identity into @NEWIDOUT.
                        // Every other database type gets a RETURNING ... INTO :NEWIDOUT clause on
                        // the insert itself.
                        if (dbCommand.TypeOfDb == DatabaseType.SQLSERVER)
                        {
                            sqlName.Append(";SET @NEWIDOUT=@@identity");
                        }
                        else
                        {
                            sqlName.AppendFormat(" returning {0} INTO :NEWIDOUT ", dbCommand.QuoteName(autoKeyColumn));

                        }
                    }

                    // The buffers are nulled after the text is copied, so no more values can be
                    // added to this instance.
                    dbCommand.CommandText = sqlName.ToString();
                    this.sqlName = null;
                    this.sqlValues = null;
                }


                /// <summary>
                /// Throws when there is no command. Otherwise it creates both buffers and writes
                /// the statement head, which later appends rely on.
                /// </summary>
                private void _CommonInit()
                {
                    if (dbCommand == null)
                    {
                        throw new Nornenia.DB.DBAccess.NorneniaDBCommandBuilder.NorneniaDBCommandBuilderException(this, "there is no command to summit insert");
                    }

                    sqlName = new StringBuilder();
                    sqlValues = new StringBuilder();

                    sqlName.Append(" INSERT INTO " + fullTableName);
                }

                /// <summary>
                /// Guards against use after preparation, then returns the separator for the next
                /// column: " (" when this call starts the lists, "," otherwise.
                /// </summary>
                private string _AddValueCheckBefore()
                {
                    CheckPrepared();
                    CheckCommand();

                    if (sqlName == null)
                    {
                        _CommonInit();
                        return " (";  //for init
                    }
                    else
                    {
                        return ",";
                    }
                }
            }

            /// <summary>
            /// Runs a named procedure: the command text is the procedure name and CommandType is
            /// StoredProcedure. Parameters are added straight to the command, so PrepareCommand has
            /// nothing to assemble.
            /// </summary>
            [Serializable]
            public class StoredProcedure : Base
            {
                public StoredProcedure(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, string fullProcName)
                : base(dbConn.CreateCommand(dbTrans, fullProcName))
                {
                    dbCommand.CommandType = System.Data.CommandType.StoredProcedure;
                }

                /// <summary>
                /// Adds each dictionary entry as an input parameter through AddParameterInValue,
                /// which takes no explicit DbType.
                /// </summary>
                public StoredProcedure(DBAccess.NorneniaDBConnection dbConn, IDbTransaction dbTrans, String fullProcName, IDictionary<string, object> inputVales)
                    : base(dbConn.CreateCommand(dbTrans, fullProcName))
                {
                    dbCommand.CommandType = System.Data.CommandType.StoredProcedure;

                    foreach (string name in inputVales.Keys)
                    {
                        string sql = dbCommand.AddParameterInValue(name, inputVales[name]);
                    }
                }

                /// <summary>
                /// Reads a parameter by name through GetParameterValueEx, typically an output value
                /// after execution.
                /// </summary>
                public object GetParamValue(String name)
                {
                    return dbCommand.GetParameterValueEx(name);
                }

                public void AddParamIn(String name, object value)
                {
                    string sql = this.dbCommand.AddParameterInValue(name, value);
                }

                public void AddParamIn(String name, DbType dbType, object value)
                {
                    string sql = dbCommand.AddParameterIn(name, dbType, value);
                }

                /// <summary>
                /// Output parameter with a null initial value and the given size limit.
                /// </summary>
                public void AddParamOut(String name, DbType type, int maxLen)
                {
                    string sql = dbCommand.AddParameter(name, type, ParameterDirection.Output, null, maxLen);
                }

                public void AddParamOut(String name, DbType type, byte scale, byte precision)
                {
                    string sql = dbCommand.AddParameter(name, type, ParameterDirection.Output, scale, precision);
                }

                /// <summary>
                /// Passes a null value and a size of 0.
                /// </summary>
                public void AddParam(String name, DbType type, ParameterDirection direction)
                {
                    string sql = dbCommand.AddParameter(name, type, direction, null, 0);
                }

                public void AddParam(String name, DbType type, ParameterDirection direction, int maxLen)
                {
                    string sql = dbCommand.AddParameter(name, type, direction, null, maxLen);
                }

                public void AddParam(String name, DbType type, ParameterDirection direction, byte scale, byte precision)
                {
                    dbCommand.AddParameter(name, type, direction, scale, precision);
                }

                /// <summary>
                /// Adds a cursor parameter through AddParameterCursor.
                /// </summary>
                public void AddParamCursor(string name)
                {
                    string sql = dbCommand.AddParameterCursor(name);
                }

                /// <summary>
                /// PrepareExecute runs before each execute method delegates to the command.
                /// </summary>
                public object ExecuteScalar()
                {
                    PrepareExecute();
                    return dbCommand.ExecuteScalar();
                }

                public IDataReader ExecuteReader()
                {
                    PrepareExecute();
                    return dbCommand.ExecuteReader();
                }

                public IDataReader ExecuteReader(System.Data.CommandBehavior behavior)
                {
                    PrepareExecute();
                    return dbCommand.ExecuteReader(behavior);
                }

                /// <summary>
                /// Intentionally empty: the constructors already set the procedure name and command
                /// type.
                /// </summary>
                protected override void PrepareCommand()
                {

                }
            }
        }
    }
}
