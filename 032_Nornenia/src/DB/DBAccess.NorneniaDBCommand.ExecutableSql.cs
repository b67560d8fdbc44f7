/*
 * Renders a database command and its parameters as readable SQL text with the parameter values
 * written inline as literals. For SQL Server, each parameter becomes a T-SQL "declare @name type =
 * literal;" line placed before the command. For Oracle, parameters become PL/SQL variables in an
 * anonymous declare/begin/end block, and "@" markers in the command text are rewritten as bind
 * references. CreateScriptForCommand falls back to the plain command text on any error, while
 * CreateExecutableSqlStatement logs the error and rethrows it. Both read the wrapped dbComm and
 * the IsMSSQL/IsOracle flags, and both build each parameter line through one of the two
 * CreateParamDeclaration overloads and the Replace* literal helpers.
 */
using Oracle.ManagedDataAccess.Client;
using Nornenia.Archive;
using Serilog;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Remoting;
using System.Text;
using System.Text.RegularExpressions;

namespace Nornenia.DB
{
    public partial class DBAccess : MarshalByRefObject
    {
        /// <summary>
        /// DBAccessにDB実行機能が付帯した拡張クラス
        /// </summary>
        public partial class NorneniaDBCommand : MarshalByRefObject, IDbCommand, ScriptSQLCommand
        {
            /// <summary>
            /// Number型対応の有効桁、小数桁取得
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            private static (int precision, int scale) GetNumPrecisionScale(object value)
            {
                // Null and non-numeric values give (0, 0), so a Decimal parameter with no declared
                // precision and such a value ends up declared as decimal(0,0) or number(0,0).
                if (null == value ||
                    Archive.DescValue.IsNumber(value.GetType()) == false)
                    return (0, 0);
                // The minus sign is dropped so it is not counted as a digit. The text comes from
                // ToString in the current culture, so a comma is also accepted as the decimal
                // separator when no point is found.
                string v = value.ToString().Replace("-", "");
                int pointpos = v.IndexOf(".");
                if (pointpos < 0)
                    pointpos = v.IndexOf(",");
                // Precision counts every remaining character except the separator, and scale
                // counts the characters after it. For example, -123.45 becomes "123.45", pointpos
                // is 3, precision is 6 - 1 = 5 and scale is 5 - 3 = 2; the integer 42 gives (2,
                // 0).
                int precision = v.Length - (pointpos < 0 ? 0 : 1);
                int scale = pointpos < 0 ? 0 : precision - pointpos;
                return (precision, scale);
            }

            /// <summary>
            /// 初期化完了された IDbDataParameter から、SQL Server、Oracle形式のパラメータ宣言文を出力
            /// </summary>
            /// <param name="param"></param>
            /// <returns></returns>
            private static string CreateParamDeclaration(IDbDataParameter param)
            {
                // Length rule: Size 50 gives "50"; Size 0 with value "abc" gives "3", taken from
                // the ToString length; Size 0 with a null, empty or DBNull value gives "1"; Size
                // -1, or any size above 8000, gives "max".
                var valSize = (param.Size != -1 && param.Size <= 8000) ? (param.Size 
                             > 0 ? param.Size.ToString() : (param.Value?.ToString() ?? string.Empty) == string.Empty || param.Value == DBNull.Value ? "1" : param.Value.ToString().Length.ToString()) 
                             : "max";
                // Each supported case yields one line of the form " declare @name type =
                // literal;". The literal text comes from the Replace* helpers, and the parameter
                // name is written after "@" exactly as it is stored.
                switch (param.DbType)
                {
                    case DbType.AnsiString:
                    case DbType.AnsiStringFixedLength:
                        // The literal keeps the N prefix even for varchar. Only the second
                        // ReplaceQuote argument differs between the ANSI and Unicode cases.
                        return string.Format(" declare @{0} varchar({1}) = N'{2}';",
                            param.ParameterName, valSize, ReplaceQuote(param.Value, false));
                    case DbType.String:
                    case DbType.StringFixedLength:
                        return string.Format(" declare @{0} nvarchar({1}) = N'{2}';",
                            param.ParameterName, valSize, ReplaceQuote(param.Value, true));
                    case DbType.Binary:
                        return string.Format(" declare @{0} varbinary({1}) = {2};",
                            param.ParameterName, valSize, ReplaceForSqlServerByteArray(param.Value));
                    case DbType.Boolean:
                        return string.Format(" declare @{0} varbinary(1) = {1};",
                            param.ParameterName, ReplaceForBoolean(param.Value));
                    case DbType.Byte:
                        return string.Format(" declare @{0} tinyint = {1};",
                            param.ParameterName, ReplaceForZero(param.Value));
                    case DbType.SByte:
                        return string.Format(" declare @{0} tinyint = {1};",
                            param.ParameterName, ReplaceForZero(param.Value));
                    case DbType.Currency:
                        return string.Format(" declare @{0} money = {1};",
                            param.ParameterName, ReplaceForFloatingPoint(param.Value));
                    case DbType.Decimal:
                        // A precision of 0 is taken as unset, so the digits are counted from the
                        // value. Because precision is 0 there, Math.Max simply yields the counted
                        // precision, while scale keeps the larger of the counted and declared
                        // values. For example, 12.345 with Precision 0 and Scale 0 gives
                        // decimal(5,3).
                        int precision = param.Precision;
                        int scale = param.Scale;
                        if (precision == 0)
                        {
                            (int p, int s) = GetNumPrecisionScale(param.Value);
                            precision = Math.Max(p, param.Precision);
                            scale = Math.Max(s, param.Scale);
                        }
                        return string.Format(" declare @{0} decimal({1},{2}) = {3};",
                            param.ParameterName, precision, scale, ReplaceForDecimal(param.Value));
                    case DbType.Int16:
                        return string.Format(" declare @{0} smallint = {1};",
                            param.ParameterName, ReplaceForZero(param.Value));
                    case DbType.Int32:
                        return string.Format(" declare @{0} int = {1};",
                            param.ParameterName, ReplaceForZero(param.Value));
                    case DbType.Int64:
                        return string.Format(" declare @{0} bigint = {1};",
                            param.ParameterName, ReplaceForZero(param.Value));
                    case DbType.UInt16:
                        return string.Format(" declare @{0} smallint = {1};",
                            param.ParameterName, ReplaceForZero(param.Value));
                    case DbType.UInt32:
                        return string.Format(" declare @{0} int = {1};",
                            param.ParameterName, ReplaceForZero(param.Value));
                    case DbType.UInt64:
                        return string.Format(" declare @{0} bigint = {1};",
                            param.ParameterName, ReplaceForZero(param.Value));
                    case DbType.Single:
                        return string.Format(" declare @{0} float = {1};",
                            param.ParameterName, ReplaceForFloatingPoint(param.Value));
                    case DbType.Double:
                        return string.Format(" declare @{0} float = {1};",
                            param.ParameterName, ReplaceForFloatingPoint(param.Value));
                    case DbType.Date:
                    case DbType.DateTime:
                        return string.Format(" declare @{0} datetime = {1};",
                            param.ParameterName, ReplaceDateTimeForSqlServer(param.Value));
                    // These types, and any type not listed, raise NotImplementedException.
                    // CreateScriptForCommand turns that into a fallback to the plain command text,
                    // and CreateExecutableSqlStatement logs it and rethrows.
                    case DbType.Guid:
                    case DbType.Object:
                    case DbType.Time:
                    case DbType.VarNumeric:
                    case DbType.Xml:
                    case DbType.DateTime2:
                    case DbType.DateTimeOffset:
                        throw new NotImplementedException();
                    default:
                        throw new NotImplementedException();
                }
            }

            /// <summary>
            /// 初期化完了された IDbDataParameter から、SQL Server、Oracle形式のパラメータ宣言文を出力
            /// </summary>
            /// <param name="param">パラメータインスタンス</param>
            /// <param name="useDeclare">DECLARE区利用の有無</param>
            /// <param name="multiStatement">Oracle炉で呼び出す場合の PL/SQLブロック名</param>
            /// <returns></returns>
            private static string CreateParamDeclaration(IDbDataParameter param, out StringBuilder sbOracleParam, bool useDeclare = false, string multiStatement = "p")
            {
                // The out builder stays null unless a blob path fills it through CreateBlob.
                // Callers test it for null to decide whether there is setup code to emit.
                sbOracleParam = null;
                string paramName = param.ParameterName;
                // A leading ":" bind marker is replaced by the block prefix to form the variable
                // name, so ":id" with the default "p" becomes "pid". Names without ":" are kept
                // unchanged.
                if (paramName.StartsWith(":"))
                {
                    paramName = string.Concat(multiStatement, paramName.TrimStart(':'));
                }
                // This is the same length rule as the SQL Server overload but without a "max"
                // case. Size -1 falls through to the value length, so "abcd" gives "4", and sizes
                // above 8000 are used as given.
                var valSize = (param.Size > 0) ? param.Size.ToString() : (param.Value?.ToString() ?? string.Empty) == string.Empty || param.Value == DBNull.Value ? "1" : param.Value.ToString().Length.ToString();
                // Only the string, Decimal and blob cases carry a PL/SQL type. The other cases
                // emit a bare " name := literal;" line.
                switch (param.DbType)
                {
                    case DbType.AnsiString:
                    case DbType.AnsiStringFixedLength:
                        return string.Format(" {0} varchar2({1}) := '{2}';",
                            paramName, valSize, ReplaceQuote(param.Value, false));
                    case DbType.String:
                    case DbType.StringFixedLength:
                        return string.Format(" {0} nvarchar2({1}) := '{2}';",
                            paramName, valSize, ReplaceQuote(param.Value, true));
                    case DbType.Binary:
                        // CreateBlob returns the initial blob expression and may also fill
                        // sbOracleParam with statements. ExeSqlStatement places those statements
                        // right after "begin".
                        var cmd = CreateBlob(param.Value, out sbOracleParam, useDeclare, paramName);
                        return string.Format(" {0} blob := {1};",
                            paramName, cmd);
                    case DbType.Object:
                        // The cast requires an OracleParameter, so any other IDbDataParameter with
                        // DbType.Object throws InvalidCastException here. Non-blob objects get
                        // only an assignment, with the literal built by ReplaceForOracleBinary.
                        if (((OracleParameter)param).OracleDbType == OracleDbType.Blob)
                        {
                            cmd = CreateBlob(param.Value, out sbOracleParam, useDeclare, paramName);
                            return string.Format(" {0} blob := {1};",
                                paramName, cmd);
                        }
                        else
                        {
                            return string.Format(" {0} := {1};",
                              paramName, ReplaceForOracleBinary(param.Value));
                        }
                    case DbType.Boolean:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForBoolean(param.Value));
                    case DbType.Byte:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForZero(param.Value));
                    case DbType.SByte:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForZero(param.Value));
                    case DbType.Currency:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForFloatingPoint(param.Value));
                    case DbType.Decimal:
                        int precision = param.Precision;
                        int scale = param.Scale;
                        // Unlike the SQL Server overload, the counted values replace the declared
                        // ones outright. For example, -0.5 becomes "0.5", pointpos is 1, precision
                        // is 2 and scale is 1, giving number(2,1).
                        if (precision == 0)
                        {
                            (int p, int s) = GetNumPrecisionScale(param.Value);
                            precision = p;
                            scale = s;
                        }
                        return string.Format(" {0} number({1},{2}) := {3};",
                            paramName, precision, scale, ReplaceForDecimal(param.Value));
                    case DbType.Int16:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForZero(param.Value));
                    case DbType.Int32:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForZero(param.Value));
                    case DbType.Int64:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForZero(param.Value));
                    case DbType.UInt16:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForZero(param.Value));
                    case DbType.UInt32:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForZero(param.Value));
                    case DbType.UInt64:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForZero(param.Value));
                    case DbType.Single:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForFloatingPoint(param.Value));
                    case DbType.Double:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceForFloatingPoint(param.Value));
                    case DbType.Date:
                    case DbType.DateTime:
                        return string.Format(" {0} := {1};",
                            paramName, ReplaceDateTimeForOracle(param.Value));
                    default:
                        throw new NotImplementedException();
                }
            }

            /// <summary>
            /// 指定した実行文にパラメータ式を追加し、呼び出し可能なSQL/PL-SQL文を作成する
            /// </summary>
            /// <returns></returns>
            public string CreateScriptForCommand()
            {
                // Without a wrapped command there is nothing to render, so the result is an empty
                // string rather than an exception.
                if (dbComm == null)
                    return string.Empty;
                // Any failure while rendering, such as an unsupported DbType or a failed
                // OracleParameter cast, is swallowed, and the raw command text is returned
                // instead.
                try
                {
                    var sb = new StringBuilder();
                    // SQL Server output is one declare line per parameter, in collection order,
                    // followed by the unchanged command text.
                    if (IsMSSQL)
                    {
                        foreach (IDbDataParameter param in dbComm.Parameters)
                        {
                            sb.AppendLine(CreateParamDeclaration(param));
                        }
                        sb.AppendLine(dbComm.CommandText);
                    }
                    else
                    {
                        string cmd = dbComm.CommandText;
                        // A command that is already an anonymous block starting with "begin " is
                        // wrapped in declare, begin and end with a closing "/" line, so the
                        // declarations are in scope. Any other command gets the declaration lines
                        // and then the statement, with no block around them.
                        bool bCheck = cmd.StartsWith("begin ", StringComparison.InvariantCultureIgnoreCase);
                        string paramH = dbComm.CommandType == CommandType.StoredProcedure ? "p" : "null";//固定名であれば分かりやすいが、":"を含まないパラメータを確認するためダミー委も追加
                        // The negative lookbehind rewrites only "@" not already preceded by ":".
                        // So "@id" becomes ":p_id" for a stored procedure or ":null_id" for a text
                        // command, while ":@x" is left as it is.
                        var reg = new Regex(@"(?<![:])[@]");
                        cmd = reg.Replace(cmd, @":" + paramH + "_");

                        if (bCheck)
                        {
                            sb.AppendLine("declare");
                        }
                        sb.AppendLine("/****************** パラメータ宣言 *******************/");
                        // The setup text returned through this out variable is not added to the
                        // script; only the declaration lines are.
                        StringBuilder sbOrical;
                        foreach (IDbDataParameter param in dbComm.Parameters)
                        {
                            sb.AppendLine(CreateParamDeclaration(param, out sbOrical, false, paramH));
                        }
                        sb.AppendLine("/****************** SQL 実行 *******************/");
                        if (bCheck)
                        {
                            // This is appended without a line break, so the rewritten command
                            // follows " begin " on the same line.
                            sb.Append(" begin ");
                        }
                        sb.AppendLine($"{cmd};");
                        sb.AppendLine("/***********************************************/");
                        if (bCheck)
                        {
                            sb.AppendLine(" end;");
                            sb.AppendLine("/");
                        }

                        sb.AppendLine("/***********************************************/");
                    }
                    return sb.ToString();
                }
                catch (Exception)
                {
                    return dbComm.CommandText;
                }

            }

            /// <summary>
            /// パラメータを直接SQL文内に埋め込んだSQL文を作成する
            /// </summary>
            /// <returns></returns>
            /// <exception cref="NotSupportedException"></exception>
            public string CreateExecutableSqlStatement()
            {
                // The public overload passes true, but that value is not forwarded to
                // ExeSqlStatement, which passes true to the Oracle helper itself.
                return CreateExecutableSqlStatement(true);
            }

            /// <summary>
            /// パラメータを直接SQL文内に埋め込んだSQL文を作成する
            /// </summary>
            /// <returns></returns>
            /// <exception cref="NotSupportedException"></exception>
            internal string CreateExecutableSqlStatement(bool useDeclare = false)
            {
                if (dbComm == null)
                    return string.Empty;
                try
                {
                    // Only Text and StoredProcedure are rendered; TableDirect or any other command
                    // type raises NotSupportedException.
                    switch (dbComm.CommandType)
                    {
                        case CommandType.Text:
                        case CommandType.StoredProcedure:
                            return ExeSqlStatement();
                        default:
                            throw new NotSupportedException($"CommandType:{dbComm.CommandType} はサポートされていません。");
                    }
                }
                catch (Exception ex)
                {
                    // Unlike CreateScriptForCommand, this method logs the command text and the
                    // exception and then rethrows, so callers see the original error.
                    Logger.Error("CreateExecutableSqlStatement()でエラーが発生しました。commandtext：" + dbComm.CommandText + "。以下エラー詳細", ex);
                    throw;
                }
            }
            private string ExeSqlStatement()
            {
                var sb = new StringBuilder();

                // sbSP collects the stored-procedure argument list and sbO collects the Oracle
                // blob setup text. Both stay null until first needed, so null means there is
                // nothing to emit.
                StringBuilder sbSP = null;
                StringBuilder sbO = null;
                // The null-conditional comparison treats a null Parameters collection as false. A
                // command without parameters is emitted bare, with no declare, no begin/end and no
                // added semicolon.
                bool bParam = dbComm.Parameters?.Count > 0;
                string cmd;
                if (bParam)
                {
                    if (IsOracle)
                    {
                        // For Oracle, the declaration lines form the declare section of an
                        // anonymous block; its begin and end are added after the loop.
                        sb.AppendLine("declare");
                    }

                    foreach (IDbDataParameter param in dbComm.Parameters)
                    {
                        if (IsMSSQL)
                        {
                            sb.AppendLine(CreateParamDeclaration(param));
                        }
                        else
                        {
                            // The Oracle helper gets the fixed prefix "p" and useDeclare true. Any
                            // setup text it returns is gathered in sbO, one entry per line, in
                            // parameter order.
                            _ = sb.AppendLine(CreateParamDeclaration(param, out StringBuilder sbOracleParam, true, "p"));
                            if (sbOracleParam != null)
                            {
                                if (sbO == null)
                                {
                                    sbO = new StringBuilder();
                                }
                                _ = sbO.AppendLine(sbOracleParam.ToString());
                            }
                        }
                        // For stored procedures, a named-argument list is collected, "name=>value"
                        // for Oracle and "@name=@value" for SQL Server. Oracle values use the ":p"
                        // prefix, and SQL Server marks output, in-out and return parameters with
                        // "output".
                        if (dbComm.CommandType == CommandType.StoredProcedure)
                        {
                            // The first argument creates the builder and each later argument is
                            // preceded by a comma, so the list has no leading or trailing comma.
                            if (sbSP == null)
                            {
                                sbSP = new StringBuilder();
                            }
                            else
                            {
                                _ = sbSP.Append(",");
                            }
                            if (IsMSSQL && !param.ParameterName.StartsWith("@"))
                            {
                                _ = sbSP.Append("@");
                            }
                            _ = sbSP.Append(param.ParameterName);
                            _ = sbSP.Append(IsMSSQL ? "=@" : "=>");
                            if (IsOracle)
                            {
                                _ = sbSP.Append(":p");
                            }
                            _ = sbSP.Append(param.ParameterName);
                            if (IsMSSQL)
                            {
                                if (param.Direction == ParameterDirection.Output ||
                                    param.Direction == ParameterDirection.InputOutput ||
                                    param.Direction == ParameterDirection.ReturnValue)
                                {
                                    _ = sbSP.Append(" output");
                                }
                            }
                        }

                    }
                }
                cmd = dbComm.CommandText;
                // In Oracle output the blob setup statements come directly after begin, ahead of
                // the command text.
                if (IsOracle)
                {
                    if (bParam)
                    {
                        _ = sb.AppendLine("begin");
                        _ = sb.AppendLine();
                    }
                    if (sbO != null)
                    {
                        _ = sb.AppendLine(sbO.ToString());
                    }
                    // This checks the class's own Parameters property, not dbComm.Parameters. When
                    // it has items, "@" markers not preceded by ":" become ":p_", so "@id" becomes
                    // ":p_id".
                    if (Parameters?.Count > 0)
                    {
                        Regex reg = new Regex(@"(?<![:])[@]");
                        cmd = reg.Replace(cmd, @":p_");
                    }

                }
                // SQL Server stored procedures are invoked with EXEC, while an Oracle procedure
                // call is just the name written inside the block.
                if (dbComm.CommandType == CommandType.StoredProcedure)
                {
                    if (IsMSSQL)
                    {
                        _ = sb.Append("EXEC ");
                    }
                }
                _ = sb.Append(cmd);
                if (dbComm.CommandType == CommandType.StoredProcedure)
                {
                    // For Oracle, "(" is appended after the procedure name and ")" after the
                    // argument list; SQL Server puts the argument list after EXEC on a new line.
                    if (IsOracle)
                        _ = sb.Append("(");
                    else
                        _ = sb.Append("\r\n");
                    _ = sb.Append(sbSP?.ToString());
                    if (IsOracle)
                        _ = sb.Append(")");
                }
                // The test looks only at the command text. A procedure call therefore gets ";"
                // after its argument list, while a text command already ending in ";" gets none.
                // For example, a SQL Server procedure usp_get with an Int32 parameter "id" renders
                // the declare line for @id, then "EXEC usp_get", a line break, "@id=@id" and
                // finally ";".
                if (bParam)
                {
                    if (!cmd.Trim().EndsWith(";"))
                    {
                        _ = sb.Append(";");
                    }
                }
                // This closes the anonymous block opened by "declare" and "begin". That happens
                // only when parameters were present, because only then were those opening lines
                // written.
                if ((IsOracle) && bParam)
                {
                    _ = sb.AppendLine();
                    _ = sb.AppendLine("end;");
                }

                return sb.ToString();
            }

            /// <summary>
            /// パラメータに値をセットする
            /// </summary>
            /// <param name="i">パラメータの配列番号</param>
            /// <param name="param">パラメータにセットする値</param>
            public void SetParameter(int i, object param)
            {
                // This delegates to SetParamValue by position in the parameter collection.
                this.SetParamValue(i, param);
            }

            /// <summary>
            /// パラメータに値をセットする
            /// </summary>
            /// <param name="name">パラメータの名称</param>
            /// <param name="param">パラメータにセットする値</param>
            public void SetParameter(string name, object param)
            {
                // This delegates to SetParamValue by parameter name.
                this.SetParamValue(name, param);
            }

            /// <summary>
            /// 入力パラメータの追加を行う
            /// </summary>
            /// <param name="name">パラメータ名</param>
            /// <param name="paramtype">パラメータ型</param>
            public void AddParameter(string name, DbType paramtype)
            {
                // The parameter starts as DBNull.Value, so a value set later through SetParameter
                // replaces it. The string returned by AddParameterIn is not used.
                string intParam = this.AddParameterIn(name, paramtype, System.DBNull.Value);
            }
        }

    }
}
