using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Serilog;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        public partial class NorneniaDBCommand
        {
            // --- the wrapped provider command (dbComm), connection (dbConn) and statement ---
            private IDbCommand _cmd { get => dbComm; set => dbComm = value; }
            private IDbCommand command { get => dbComm; set => dbComm = value; }
            private IDbCommand sqlCommand => dbComm;
            internal IDbCommand oc => dbComm;
            /// <summary>The provider command, for data adapters.</summary>
            internal System.Data.Common.DbCommand InnerObject => dbCommandCommon;
            private IDbConnection _dbConnection { get => dbConn; set => dbConn = value; }
            private DatabaseType _dbType => typeOfDb;
            private string _sSQLCommandName => commandText;
            /// <summary>The statement text, for error reports.</summary>
            private string strInsert => commandText;
            /// <summary>The connection without credentials, for error reports.</summary>
            private string SQLBatchStatement => DatabaseConnection;
            private NorneniaDBParameterCollection _params { get => sqlParams; set => sqlParams = value; }
            private DBConnectionLogger dbLogger { get => logger; set => logger = value; }

            // --- parameter naming: autoParamPrefix and the command type ---
            private bool insertLogEnabled => autoParamPrefix;
            private bool convertToAtParameters => autoParamPrefix;
            private bool PrefixeParamName => IsStoredProcedure;
            private bool isMSSQL => IsMSSQL;

            // --- logging ---
            /// <summary>The global Serilog logger (so the static logBackup/logCounter initialisers and Log.InfoFormat calls both bind here).</summary>
            private static ILogger Log => Serilog.Log.Logger;
            private static ILogger log => logBackup;
            private static ILogger s_logger => logBackup;
            private static NorneniaStopWatch.SwLog logStopwatch => sw1;

            /// <summary>Set when ExecuteNonQuery is to be refused (statements must be logged through the logger).</summary>
            private bool _forceLoggingCheck;

            /// <summary>The command text, named in the log of a refused ExecuteNonQuery.</summary>
            private string UsedCommands => commandText;

            // --- helpers with a readable twin ---
            private Exception Check_and_RethrowDBError(Exception ex, string callerName) => CreateDBException(ex, callerName);

            private IDbDataParameter NewStandardParameter(ref string name, DbType dbType, ParameterDirection direction, object value, int maxLen)
                => CreateParameter(ref name, dbType, direction, value, maxLen);

            private void SetLongDataType(IDbDataParameter param, DbType dbType) => FixParameterToDbType(param, dbType);

            private void SetParameterValue(object value, DbType dbType, IDbDataParameter param) => SetParamValue(value, dbType, param);

            private void WrappInitialLONGFetchSizeCommand(int value) => ApplyInitialLONGFetchSize(value);

            private static HashSet<string> cReservedNamesMSSQL => ReservedWords.Mssql;
            private static HashSet<string> cReservedNamesORACLE => ReservedWords.Oracle;

            // --- CSV export (ExecuteReaderToCsv) ---

            /// <summary>
            /// A CSV cell: null and DBNull are empty; text is quoted with stringChar (doubled
            /// inside) when it holds the quote, a separator or a space; other values use the
            /// invariant culture.
            /// </summary>
            private static string ToStringSpecial(object value, string stringChar, char colSep, char rowSep)
            {
                if (value == null || value == DBNull.Value)
                    return string.Empty;
                string s = value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
                if (string.IsNullOrEmpty(stringChar))
                    return s;
                if (s.IndexOf(stringChar, StringComparison.Ordinal) >= 0 || s.IndexOf(colSep) >= 0 || s.IndexOf(rowSep) >= 0 || s.IndexOf(' ') >= 0)
                    return stringChar + s.Replace(stringChar, stringChar + stringChar) + stringChar;
                return s;
            }

            /// <summary>A CSV cell through the caller's converter; null and DBNull are empty.</summary>
            private static string Default(object value, Func<object, string> customToString)
            {
                if (value == null || value == DBNull.Value)
                    return string.Empty;
                return customToString(value) ?? string.Empty;
            }

            /// <summary>One more row of the hex union that carries a long binary value (see BinaryToHexString).</summary>
            private static void AppendHexChunk(StringBuilder sb, string chunk, string tableAlias)
            {
                sb.AppendLine();
                sb.Append("select '");
                sb.Append(chunk);
                sb.Append("' as Data from dual union ");
            }

            /// <summary>The reader returned when the queried object does not exist: it has no rows.</summary>
            public class ObjectNotFoundReader : NorneniaDataEmptyReaderBase
            {
            }
        }
    }
}
