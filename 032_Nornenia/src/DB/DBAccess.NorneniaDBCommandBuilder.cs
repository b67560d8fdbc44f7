/*
 * Builds database commands for a delete statement and for select statements, creating each command
 * through a NorneniaDBConnection. The Base builder owns one NorneniaDBCommand and writes its SQL
 * text lazily, the first time the command is handed out, executed or given a parameter value;
 * after that no more conditions can be added. Delete gathers a WHERE clause piece by piece before
 * that point. The static SelectCommand overloads write the SQL in one call, including paging SQL
 * that differs for MSSQL and for other databases, and AppendCondition turns one search condition
 * into WHERE text and bound parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Runtime.Remoting;
using System.Runtime.Serialization;
using System.Web;
using System.Collections;
using System.Security.Cryptography;
using Serilog.Core;
using Serilog;
using System.Security.Cryptography.X509Certificates;

using Nornenia.Archive;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        public static partial class NorneniaDBCommandBuilder
        {
            /// <summary>
            /// Error raised by the builders; the resource code it is given is resolved under the
            /// path returned by ResourcePath.
            /// </summary>
            [Serializable]
            public class NorneniaDBCommandBuilderException : NorneniaException
            {
                /// <summary>
                /// Deserialization constructor, required so the [Serializable] exception can be
                /// rebuilt from serialized data.
                /// </summary>
                public NorneniaDBCommandBuilderException(SerializationInfo info, StreamingContext context)
                    : base(info, context)
                {
                }

                /// <summary>
                /// Wraps the resource code in an own-resource LangString and passes it to the base
                /// exception as its message argument.
                /// </summary>
                public NorneniaDBCommandBuilderException(object thrower, String resourceString)
                    : base(thrower, MakeArgs(LangString.CreateOwnRes(resourceString)))
                {
                }

                /// <summary>
                /// Resource path under which the codes passed to this exception are looked up.
                /// </summary>
                protected override String ResourcePath()
                {
                    return "Nornenia.DB.DBAccess";
                }
            }

            /// <summary>
            /// ObjectBrowserに表示する順番になっていないといけないので注意
            /// </summary>
            [Serializable]
            public abstract partial class Base : IDisposable
            {
                /// <summary>
                /// Set once the SQL text has been written into the command; from then on
                /// CheckPrepared rejects any further building, and Prepare and CreateCommand fail.
                /// </summary>
                protected bool prepared = false;
                /// <summary>
                /// Set by Prepare(); when true, dbCommand.Prepare() is called right after the SQL
                /// text is written.
                /// </summary>
                protected bool prepareMultipleUse = false;
                /// <summary>
                /// The builder owns this command until CreateCommand hands it to the caller and
                /// sets the field to null; after that, Execute, SetParamValue and the other members
                /// that need the command either throw code 000163 or find null.
                /// </summary>
                protected NorneniaDBCommand dbCommand = null;

                protected Base(NorneniaDBCommand dbCommandIn)
                {
                    this.dbCommand = dbCommandIn;
                }

                public bool IsPrepared()
                {
                    return prepared;
                }

                /// <summary>
                /// Only a request: the command itself is prepared later, when CreateCommand or the
                /// first execution writes the SQL. Calling this after that point throws code
                /// 000161.
                /// </summary>
                public void Prepare()
                {
                    this.CheckCommand();
                    this.CheckPrepared();

                    this.prepareMultipleUse = true;
                }

                /// <summary>
                /// Writes the SQL and hands the command over. The builder gives up ownership, so
                /// the caller must dispose the returned command, and disposing the builder no
                /// longer touches it.
                /// </summary>
                public NorneniaDBCommand CreateCommand()
                {
                    this.CheckCommand();
                    this.CheckPrepared();
                    this.PrepareCommand();

                    NorneniaDBCommand tempCommand = dbCommand;

                    this.prepared = true;
                    dbCommand = null;

                    // The SQL text is already set at this point, so the command is prepared with
                    // its final statement.
                    if(this.prepareMultipleUse)
                        tempCommand.Prepare();

                    return(tempCommand);
                }

                /// <summary>
                /// Returns null once the command has been handed out or disposed. The setter has no
                /// such check.
                /// </summary>
                public IDbTransaction Transaction
                {
                    get
                    {
                        if(null != dbCommand)
                            return(dbCommand.Transaction);

                        return(null);
                    }

                    set
                    {
                        dbCommand.Transaction = value;
                    }
                }

                public void TurnOffLoggingCheck()
                {
                    dbCommand.TurnOffLoggingCheck();
                }

                /// <summary>
                /// Writes the SQL at most once. Execute, SetParamValue and
                /// CreateExecutableSqlStatement all pass through here, so after any of them the
                /// WHERE clause is fixed.
                /// </summary>
                protected void PrepareExecute()
                {
                    this.CheckCommand();

                    if(!prepared)
                    {
                        this.PrepareCommand();
                        prepared = true;
                        if(prepareMultipleUse)
                            dbCommand.Prepare();
                    }
                }

                /// <summary>
                /// Returns the affected row count from ExecuteNonQuery. The builder keeps its
                /// command, so Execute can be called again with new parameter values.
                /// </summary>
                public virtual int Execute()
                {
                    PrepareExecute();

                    return dbCommand.ExecuteNonQuery();
                }

                /// <summary>
                /// Prepares first, so the parameters exist before a value is set. A null value is
                /// stored as DBNull.Value.
                /// </summary>
                public void SetParamValue(string Name, object value)
                {
                    PrepareExecute();
                    if(value == null)
                        dbCommand.SetParamValue(Name, DBNull.Value);
                    else
                        dbCommand.SetParamValue(Name, value);
                }

                /// <summary>
                /// Returns null after CreateCommand or Dispose.
                /// </summary>
                public NorneniaDBCommand GetDbCommand()
                {
                    return this.dbCommand;
                }

                internal void SetConnectionLogger(DBConnectionLogger connectionLogger)
                {
                    this.dbCommand.SetConnectionLogger(connectionLogger);
                }

                protected void CheckPrepared()
                {
                    if(this.prepared)
                        throw new NorneniaDBCommandBuilderException(this, "000161");
                }

                protected void CheckCommand()
                {
                    if(null == this.dbCommand)
                        throw new NorneniaDBCommandBuilderException(this, "000163");
                }

                /// <summary>
                /// Starts the clause with " where " on the first call; later calls add " and " only
                /// when addAnd is true. For example, conditions on A then B give " where &lt;A&gt;
                /// and &lt;B&gt;". Throws when the builder is already prepared.
                /// </summary>
                protected void WherePrefix(bool addAnd, ref StringBuilder sqlWhere)
                {
                    this.CheckPrepared();
                    this.CheckCommand();

                    if(null == sqlWhere)
                        sqlWhere = new StringBuilder(" where ");
                    else
                    {
                        if(addAnd)
                            sqlWhere.Append(" and ");
                    }
                }

                /// <summary>
                /// Returns an empty string when there is no command. Otherwise it writes the SQL as
                /// a side effect, which closes the builder to further conditions.
                /// </summary>
                protected String CreateExecutableSqlStatement_Internal()
                {
                    if(null == dbCommand)
                        return(String.Empty);
                    
                    this.PrepareExecute();

                    return(dbCommand.CreateExecutableSqlStatement(false));
                }

                public String CreateExecutableSqlStatement()
                {
                    return(this.CreateExecutableSqlStatement_Internal());
                }

                /// <summary>
                /// Disposes the command only while the builder still owns it, and nulls the field
                /// so a second Dispose does nothing.
                /// </summary>
                void IDisposable.Dispose()
                {
                    if(null != dbCommand)
                    {
                        dbCommand.Dispose();
                        dbCommand = null;
                    }
                }

                /// <summary>
                /// Must set dbCommand.CommandText. The prepared flag and CheckPrepared make sure it
                /// runs at most once per builder.
                /// </summary>
                protected abstract void PrepareCommand();
            }

            /// <summary>
            /// ObjectBrowserに表示する順番になっていないといけないので注意
            /// </summary>
            [Serializable]
            public partial class Delete : Base
            {
                /// <summary>
                /// Null until the first condition is added. It stays null when no condition is
                /// added, and the delete then has no WHERE clause.
                /// </summary>
                StringBuilder sqlWhere = null;
                string fullTableName;
                
                public Delete(NorneniaDBConnection dbConn, IDbTransaction dbTrans, String fullTableName)
                    : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = fullTableName;
                }

                public Delete(NorneniaDBConnection dbConn, IDbTransaction dbTrans, String tableScheme, String tableName)
                    : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = DBAccess.BuildObjectName(tableScheme, tableName);
                }

                /// <summary>
                /// Adds one equality condition per dictionary key, joined with " and ", in the
                /// order the dictionary enumerates its keys.
                /// </summary>
                public Delete(NorneniaDBConnection dbConn, IDbTransaction dbTrans, String tableScheme, String tableName,
                    IDictionary<string, object> conditions)
                    : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = DBAccess.BuildObjectName(tableScheme, tableName);
                    foreach (string key in conditions.Keys)
                    {
                        this.AddConditionEqual(key, (DbType)(-1), conditions[key]);
                    }
                }

                public Delete(NorneniaDBConnection dbConn, IDbTransaction dbTrans, String fulltableName,
                    IDictionary<string, object> conditions)
                    : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = fulltableName;

                    foreach (string key in conditions.Keys)
                    {
                        this.AddConditionEqual(key, (DbType)(-1), conditions[key]);
                    }
                }

                /// <summary>
                /// Adds an equality condition for each listed field, passing null as the value of
                /// each.
                /// </summary>
                public Delete(NorneniaDBConnection dbConn, IDbTransaction dbTrans, String fulltableName,
                    IList<string> fieldList)
                    : base(dbConn.CreateCommand(dbTrans))
                {
                    this.fullTableName = fulltableName;

                    foreach (string field in fieldList)
                    {
                        this.AddConditionEqual(field, (DbType)(-1), null);
                    }
                }

                public void AddConditionEqual(String name, DbType dbType, object value)
                {
                    this.AddConditionOther(name, "=", dbType, value, -1);
                }

                /// <summary>
                /// Chooses the overload from the column's LenType: len and prec pass Len1 as the
                /// maximum length; precAndScale passes Len2 as the scale and Len1 as the precision,
                /// both cast to byte; any other type passes -1.
                /// </summary>
                public void AddCondition(ColumnInfo info, String strOperator, object value)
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

                public void AddConditionEqual(String name, DbType dbType, object value, int maxLen)
                {
                    this.AddConditionOther(name, "=", dbType, value, maxLen);
                }

                public void AddConditionEqual(String name, DbType dbType, object value, byte scale, byte precision)
                {
                    this.AddConditionOther(name, "=", dbType, value, scale, precision);
                }

                public void AddConditionOther(String name, String strOperator, DbType dbType, object value, int maxLen)
                {
                    this.WherePrefix(true, ref sqlWhere);
                    BinaryCheck(sqlWhere, strOperator, name, dbType, value, maxLen);
                }

                public void AddConditionOther(String name, String strOperator, DbType dbType, object value, byte scale, byte precision)
                {
                    this.WherePrefix(true, ref sqlWhere);
                    BinaryCheck(sqlWhere, strOperator, name, dbType, value, scale, precision);
                }

                /// <summary>
                /// Appends caller-written condition text after " and ". The text is inserted as is,
                /// not bound as a parameter.
                /// </summary>
                public void AddConditionString(String conditionals)
                {
                    this.WherePrefix(true, ref sqlWhere);
                    sqlWhere.Append(conditionals);
                }

                /// <summary>
                /// Unlike AddConditionString, nothing is added between the clause so far and this
                /// text, so the caller supplies any connective. On the first call the text directly
                /// follows " where ".
                /// </summary>
                public void AddConditionsRaw(String conditionals)
                {
                    this.WherePrefix(false, ref sqlWhere);
                    sqlWhere.Append(conditionals);
                }

                /// <summary>
                /// Produces "delete from &lt;table&gt;" plus the gathered WHERE text, if any.
                /// </summary>
                protected override void PrepareCommand()
                {
                    if (null == sqlWhere)
                        dbCommand.CommandText = "delete from " + this.fullTableName;
                    else
                        dbCommand.CommandText = "delete from " + this.fullTableName + sqlWhere.ToString();

                    // The builder is now prepared, so WherePrefix would throw on any further
                    // condition; the gathered text is released.
                    sqlWhere = null;
                }
            }

            // 検索条件を1件分、条件文に追加する
            private static void AppendCondition(NorneniaDBCommand cmd, int index, ref StringBuilder condition, string columnName
                , SearchOperator searchOperator, bool not, object value, List<ColumnInfo> infos
                , ref Stack<string> groupStack, ref bool needConjunction)
            {
                // The first call creates the clause, so the caller passes a null builder and gets
                // it back through ref.
                if (condition == null)
                {
                    condition = new StringBuilder();
                    condition.Append(" WHERE ");
                }

                // Closes the innermost group and returns without changing needConjunction, so the
                // next condition is joined to the group. A GroupEnd with no open group makes
                // Stack.Pop throw InvalidOperationException.
                if (searchOperator == SearchOperator.GroupEnd)
                {
                    groupStack.Pop();
                    condition.Append(")");
                    return;
                }

                // The connective comes from the innermost open group, or AND outside groups.
                // Example: GroupBeginOr, A, B, GroupEnd, C gives " WHERE (A… OR B…) AND C…".
                if (needConjunction)
                {
                    string conjunction = groupStack.Count > 0 ? groupStack.Peek() : "AND";
                    condition.AppendFormat(" {0} ", conjunction);
                }
                // Every later entry needs a connective unless a group opening below resets the
                // flag.
                needConjunction = true;

                // Opening a group pushes its connective and clears needConjunction, so the group's
                // first condition follows "(" directly.
                if (searchOperator == SearchOperator.GroupBeginAnd)
                {
                    groupStack.Push("AND");
                    needConjunction = false;
                    condition.Append("(");
                    return;
                }

                if (searchOperator == SearchOperator.GroupBeginOr)
                {
                    groupStack.Push("OR");
                    needConjunction = false;
                    condition.Append("(");
                    return;
                }

                //演算子の指定がない場合はワイルドカードの有無で判定
                if (searchOperator == default(SearchOperator))
                {
                    // With no operator given, a string value containing % becomes Like, and
                    // anything else becomes Equal.
                    string text = value as string;
                    searchOperator = (text != null && text.Contains("%")) ? SearchOperator.Like : SearchOperator.Equal;
                }

                string notText = not ? "NOT " : "";

                // A null or DBNull value with Equal or Like becomes "col IS NULL", or "col IS NOT
                // NULL" when negated; no parameter is added. Other operators with null fall
                // through to their normal handling.
                if (value == null || value == DBNull.Value)
                {
                    if (searchOperator == SearchOperator.Equal || searchOperator == SearchOperator.Like)
                    {
                        condition.AppendFormat("{0} IS {1}NULL", columnName, notText);
                        return;
                    }
                }

                // The value must be an enumerable, otherwise InvalidInCondition is thrown. Each
                // item becomes its own parameter in a comma-separated list.
                if (searchOperator == SearchOperator.In)
                {
                    IEnumerable values = value as IEnumerable;
                    if (values == null)
                        throw new NorneniaArgumentException("conditions", LangString.CreateOwnRes("InvalidInCondition"));

                    condition.AppendFormat("{0}{1} {2} (", notText, columnName, SearchParam.QueryOperator(searchOperator));

                    int count = 0;
                    foreach (object item in values)
                    {
                        if (count != 0)
                            condition.Append(",");
                        // The parameter suffix is the condition index followed by the item
                        // position: index 3 with three items gives "30", "31" and "32".
                        condition.Append(AddConditionParameter(infos, cmd, columnName, index.ToString() + count.ToString(), item));
                        count++;
                    }

                    condition.Append(")");
                    return;
                }

                // The value must yield exactly two items, first the lower bound and then the
                // upper; one item, three items or a non-enumerable value throws
                // InvalidBetweenCondition.
                if (searchOperator == SearchOperator.Between)
                {
                    IEnumerable range = value as IEnumerable;
                    object from = null;
                    object to = null;
                    bool valid = false;

                    if (range != null)
                    {
                        IEnumerator enumerator = range.GetEnumerator();
                        if (enumerator.MoveNext())
                        {
                            from = enumerator.Current;
                            if (enumerator.MoveNext())
                            {
                                to = enumerator.Current;
                                valid = !enumerator.MoveNext();
                            }
                        }
                    }

                    if (!valid)
                        throw new NorneniaArgumentException("conditions", LangString.CreateOwnRes("InvalidBetweenCondition"));

                    condition.AppendFormat("{0}{1} BETWEEN {2} AND {3}"
                        , notText
                        , columnName
                        , AddConditionParameter(infos, cmd, columnName, index.ToString() + "From", from)
                        , AddConditionParameter(infos, cmd, columnName, index.ToString() + "To", to));
                    return;
                }

                // With an explicit IsNull, NOT goes before the column ("NOT col IS NULL"), and the
                // value is ignored.
                if (searchOperator == SearchOperator.IsNull)
                {
                    condition.AppendFormat("{0}{1} IS NULL", notText, columnName);
                    return;
                }

                // Any other operator gets its SQL text from SearchParam.QueryOperator and one
                // parameter whose suffix is the bare index.
                condition.AppendFormat("{0}{1} {2} {3}"
                    , notText
                    , columnName
                    , SearchParam.QueryOperator(searchOperator)
                    , AddConditionParameter(infos, cmd, columnName, index.ToString(), value));
            }

            #region SelectCommand
            /// <summary>
            /// Same as the overload below, with no column information.
            /// </summary>
            public static NorneniaDBCommand SelectCommand(NorneniaDBConnection con, IDbTransaction trans
                , string[] selectColumns, string orderBy, string tableName
                , SearchParam[] conditions, int startRow, int endRow
                )
            {
                List<ColumnInfo> infos = null;
                return SelectCommand(con, trans, selectColumns, orderBy, tableName
                    , conditions, infos, startRow, endRow);
            }

            public static NorneniaDBCommand SelectCommand(NorneniaDBConnection con, IDbTransaction trans
                , string[] selectColumns, string orderBy, string tableName
                , SearchParam[] conditions, List<ColumnInfo> infos, int startRow, int endRow
                )
            {
                // The returned command belongs to the caller, who must dispose it.
                NorneniaDBCommand cmd = con.CreateCommand(trans);
                cmd.CommandType = CommandType.Text;

                //select文のカラム名と条件文の作成
                string colsStr = string.Join(",", selectColumns);
                StringBuilder condition = CreateConditionSql(cmd, conditions, infos);

                // startRow 0 with endRow -1 selects every row. Otherwise startRow is the number of
                // rows to skip and endRow is the last row to include. For startRow 20 and endRow
                // 30, MSSQL numbers rows with ROW_NUMBER over the ORDER BY and keeps rows 21 to
                // 30; other databases get OFFSET 20 LIMIT 10, the same ten rows. The MSSQL branch
                // always writes "ORDER BY " + orderBy, once in OVER and once to sort the outer
                // result.
                if (startRow == 0 && endRow == -1)
                {
                    //全件
                    cmd.CommandText = string.Format(
                            #region SQL
                            @"
SELECT {0}
FROM {1} {2} 
{3}
"
                            #endregion
                            , colsStr
                            , tableName
                            , condition.ToString()
                            , string.IsNullOrEmpty(orderBy) ? "" : "ORDER BY " + orderBy
                            );
                }
                else if(con.IsMSSQL)
                {
                    //MSSQL用のデータ特定範囲を指定するSQL
                    cmd.CommandText = string.Format(
                            #region SQL
                            @"
SELECT * FROM ( 
	SELECT *, ROW_NUMBER() OVER ({1}) as RowNumber
	FROM (
		SELECT {0}
		FROM {2} {3}
	) subquery_limit
) subquery_select
WHERE RowNumber BETWEEN {4} AND {5}
{1}
"
                            #endregion
                            , colsStr
                            , "ORDER BY " + orderBy
                            , tableName
                            , condition.ToString()
                            , cmd.AddParameterIn("startNo", DbType.Int32, startRow + 1)
                            , cmd.AddParameterIn("endNo", DbType.Int32, endRow)

                        );
                }
                else
                {
                    //PostgreSQL用のデータ特定範囲を指定するSQL
                    cmd.CommandText = string.Format(
                            #region SQL
                            @"
SELECT {0}
FROM {1} {2}
{3}
OFFSET {5} LIMIT {4}
"
                            #endregion
                            , colsStr
                            , tableName
                            , condition.ToString()
                            , string.IsNullOrEmpty(orderBy) ? "" : "ORDER BY " + orderBy
                            , cmd.AddParameterIn("endNo", DbType.Int32, endRow - startRow)
                            , cmd.AddParameterIn("startNo", DbType.Int32, startRow)

                        );
                }

                return cmd;
            }

            public static NorneniaDBCommand SelectCommand(NorneniaDBConnection con, IDbTransaction trans
                , string[] selectColumns, string tableName
                , SearchParam[] conditions, List<ColumnInfo> infos
                , SearchPaging searchPaging, bool getCount = false
                )
            {
                // The condition SQL is built before the branch, so its parameters are on the
                // command whichever SQL is produced.
                NorneniaDBCommand cmd = con.CreateCommand(trans);
                cmd.CommandType = CommandType.Text;

                // 条件文は必ず作る.
                StringBuilder condition = CreateConditionSql(cmd, conditions, infos);

                // The count query ignores the columns, the order and the paging, and returns a
                // single column named cnt.
                if (getCount)
                {
                    // 件数の取得SQL生成処理.
                    cmd.CommandText = string.Format(
                        #region SQL
                        @"
SELECT COUNT(*) AS cnt FROM {0} {1}"
                        #endregion
                        , tableName, condition.ToString()
                        );
                    return (cmd);
                }

                // データの取得SQL生成処理.
                string orderBy = searchPaging == null ? null : searchPaging.GetOrderByClause();

                //select文のカラム名と条件文の作成
                string colsStr = string.Join(",", selectColumns);

                string func = colsStr;

                // Without paging, or with Page 0, every row is returned. A null order clause is
                // formatted as empty text.
                if (searchPaging == null || searchPaging.Page == 0)
                {
                    //全件
                    cmd.CommandText = string.Format(
                        #region SQL
                        @"
SELECT {0}
FROM {1} {2}
{3}"
                        #endregion
                        , func, tableName, condition.ToString(), orderBy
                        );
                    return (cmd);
                }

                // Paging needs a stable order. The command is disposed before the throw because
                // the caller never receives it.
                if (string.IsNullOrEmpty(orderBy))
                {
                    // ページング指定がされているのに並び順の指定がないのはエラー.
                    String message = "ページングの指定がありますが、order by がなく動作を保証できません。";
                    logger.Error(message + "table=" + tableName + ",condition=" + colsStr);
                    if (cmd != null) cmd.Dispose();
                    throw new ArgumentException(message, "searchPaging");
                }

                // Page is 1-based: Page 3 with Size 20 gives startNo 40 and endNo 60.
                int startNo = (searchPaging.Page - 1) * searchPaging.Size;
                int endNo = startNo + searchPaging.Size;

                // The order clause text is inserted verbatim, both inside OVER and as the outer
                // sort, unlike the other overload, which prefixes "ORDER BY". MSSQL keeps rows
                // startNo+1 to endNo (41 to 60 in the example), and the outer SELECT lists only
                // the requested columns, leaving RowNumber out. Other databases get OFFSET startNo
                // LIMIT Size.
                if (con.IsMSSQL)
                {
                    #region ROW_NUMBERでの並び順
                    //MSSQL用のデータ特定範囲を指定するSQL
                    cmd.CommandText = string.Format(
                    #region SQL
                    @"
SELECT {0} FROM ( 
	SELECT *, ROW_NUMBER() OVER ({1}) as RowNumber
	FROM (
		SELECT {0}
		FROM {2} {3}
	) subquery_limit
) subquery_select
WHERE RowNumber BETWEEN {5} AND {6}
{1}
"
                        #endregion
                        , colsStr
                        , orderBy
                        , tableName
                        , condition.ToString()
                        , func
                        , cmd.AddParameterIn("startNo", DbType.Int32, startNo + 1)
                        , cmd.AddParameterIn("endNo", DbType.Int32, endNo)
                    );
                    #endregion
                }
                else
                {
                    //PostgreSQL用のデータ特定範囲を指定するSQL
                    cmd.CommandText = string.Format(
                     #region SQL
                    @"
SELECT {0}
FROM {1} {2}
{3}
OFFSET {5} LIMIT {4}
"
                        #endregion
                        , colsStr
                        , tableName
                        , condition.ToString()
                        , orderBy
                        , cmd.AddParameterIn("endNo", DbType.Int32, searchPaging.Size)
                        , cmd.AddParameterIn("startNo", DbType.Int32, startNo)
                    );
                }

                return (cmd);
            }

            // 名称    ：SelectCommand
            // 概要    ：SELECT文のコマンドを作成する
            //  <p> SQL文、パラメータ等の設定を行い、コマンド変換する。(DBコネクション)
            // 引数    ：NorneniaDBConnection,IDbTransaction,string,IDictionary[string,object]
            // 戻り値  ：NorneniaDBCommand
            public static NorneniaDBCommand SelectCommand(NorneniaDBConnection con, IDbTransaction trans, String selectStatement, IDictionary<string, object> conditions)
            {
                //#= NOTE : Commandの作成
                NorneniaDBCommand cmd = con.CreateCommand(trans);
                // A null or empty dictionary leaves the statement untouched and adds no
                // parameters.
                cmd.CommandType = CommandType.Text;

                //#= NOTE : WHERE句の設定
                if (conditions != null)
                {
                    if (conditions.Count > 0)
                    {
                        //#= NOTE : Parameterで指定された連結必要の項目とそれ以外を分離
                        string[] tempkey = { "," };
                        // The statement is split on every comma, including commas inside literals.
                        string[] tempSelstr = selectStatement.Split(tempkey, System.StringSplitOptions.None);
                        string tempPrefix = GetParameterPrefix(con.TypeOfDb);

                        // Only the even-indexed pieces are rewritten. With five pieces the upper
                        // bound is 4, so n runs 0 to 2 and touches pieces 0, 2 and 4; with four
                        // pieces, n runs 0 to 1 and touches pieces 0 and 2.
                        for (Int32 n = 0; n <= tempSelstr.GetUpperBound(0) / 2; n++)
                        {
                            //SQLServerの時に用いる「N'」を消去
                            tempSelstr[2 * n] = tempSelstr[2 * n].Replace("N'", string.Format(tempPrefix, "").ToString());
                        }

                        // Rejoined with the same comma, so the odd pieces are kept unchanged.
                        selectStatement = String.Join(tempkey[0], tempSelstr);

                        // Each key becomes an input parameter. The returned placeholder is not
                        // used, so the statement must already refer to the parameters itself.
                        foreach (string tempCol in conditions.Keys)
                        {
                            string tempPara = cmd.AddParameterInValue(tempCol, conditions[tempCol]);
                        }
                    }
                }

                // The command's SQL is the statement after the rewrite above, or the statement
                // exactly as passed when there are no conditions.
                cmd.CommandText = selectStatement;
                return cmd;
            }

            #endregion
        }
    }
}
