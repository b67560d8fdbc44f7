using System.Collections.Generic;
using Serilog;
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using Nornenia.Archive;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        /// <summary>The connection string without credentials (FilterForLogging).</summary>
        internal static string DatabaseConnection(string connectionString) => FilterForLogging(connectionString);

        internal static string ReplacePasswordConnectionString(string connectionString) => FilterForLogging(connectionString);

        internal static string GetConnectionNameWoCredentials(string connectionString) => FilterForLogging(connectionString);

        /// <summary>
        /// Reserved words of the two dialects (MssqlReservedWords, OracleReservedWords in
        /// DBAccess.cs are filled from here): names in them are quoted in SQL text.
        /// </summary>
        internal static class ReservedWords
        {
            public static readonly HashSet<string> Mssql;
            public static readonly HashSet<string> Oracle;

            static ReservedWords()
            {
                Mssql = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
                {
                    "ADD","ALL","ALTER","AND","ANY","AS","ASC","AUTHORIZATION","BACKUP","BEGIN","BETWEEN","BREAK","BROWSE","BULK","BY",
                    "CASCADE","CASE","CHECK","CHECKPOINT","CLOSE","CLUSTERED","COALESCE","COLLATE","COLUMN","COMMIT","COMPUTE","CONSTRAINT",
                    "CONTAINS","CONTAINSTABLE","CONTINUE","CONVERT","CREATE","CROSS","CURRENT","CURRENT_DATE","CURRENT_TIME","CURRENT_TIMESTAMP",
                    "CURRENT_USER","CURSOR","DATABASE","DBCC","DEALLOCATE","DECLARE","DEFAULT","DELETE","DENY","DESC","DISK","DISTINCT",
                    "DISTRIBUTED","DOUBLE","DROP","DUMP","ELSE","END","ERRLVL","ESCAPE","EXCEPT","EXEC","EXECUTE","EXISTS","EXIT","EXTERNAL",
                    "FETCH","FILE","FILLFACTOR","FOR","FOREIGN","FREETEXT","FREETEXTTABLE","FROM","FULL","FUNCTION","GOTO","GRANT","GROUP",
                    "HAVING","HOLDLOCK","IDENTITY","IDENTITY_INSERT","IDENTITYCOL","IF","IN","INDEX","INNER","INSERT","INTERSECT","INTO","IS",
                    "JOIN","KEY","KILL","LEFT","LIKE","LINENO","LOAD","MERGE","NATIONAL","NOCHECK","NONCLUSTERED","NOT","NULL","NULLIF","OF",
                    "OFF","OFFSETS","ON","OPEN","OPENDATASOURCE","OPENQUERY","OPENROWSET","OPENXML","OPTION","OR","ORDER","OUTER","OVER",
                    "PERCENT","PIVOT","PLAN","PRECISION","PRIMARY","PRINT","PROC","PROCEDURE","PUBLIC","RAISERROR","READ","READTEXT",
                    "RECONFIGURE","REFERENCES","REPLICATION","RESTORE","RESTRICT","RETURN","REVERT","REVOKE","RIGHT","ROLLBACK","ROWCOUNT",
                    "ROWGUIDCOL","RULE","SAVE","SCHEMA","SECURITYAUDIT","SELECT","SESSION_USER","SET","SETUSER","SHUTDOWN","SOME",
                    "STATISTICS","SYSTEM_USER","TABLE","TABLESAMPLE","TEXTSIZE","THEN","TO","TOP","TRAN","TRANSACTION","TRIGGER","TRUNCATE",
                    "TRY_CONVERT","TSEQUAL","UNION","UNIQUE","UNPIVOT","UPDATE","UPDATETEXT","USE","USER","VALUES","VARYING","VIEW","WAITFOR",
                    "WHEN","WHERE","WHILE","WITH","WRITETEXT"
                };
                Oracle = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
                {
                    "ACCESS","ADD","ALL","ALTER","AND","ANY","AS","ASC","AUDIT","BETWEEN","BY","CHAR","CHECK","CLUSTER","COLUMN","COMMENT",
                    "COMPRESS","CONNECT","CREATE","CURRENT","DATE","DECIMAL","DEFAULT","DELETE","DESC","DISTINCT","DROP","ELSE","EXCLUSIVE",
                    "EXISTS","FILE","FLOAT","FOR","FROM","GRANT","GROUP","HAVING","IDENTIFIED","IMMEDIATE","IN","INCREMENT","INDEX","INITIAL",
                    "INSERT","INTEGER","INTERSECT","INTO","IS","LEVEL","LIKE","LOCK","LONG","MAXEXTENTS","MINUS","MLSLABEL","MODE","MODIFY",
                    "NOAUDIT","NOCOMPRESS","NOT","NOWAIT","NULL","NUMBER","OF","OFFLINE","ON","ONLINE","OPTION","OR","ORDER","PCTFREE",
                    "PRIOR","PUBLIC","RAW","RENAME","RESOURCE","REVOKE","ROW","ROWID","ROWNUM","ROWS","SELECT","SESSION","SET","SHARE","SIZE",
                    "SMALLINT","START","SUCCESSFUL","SYNONYM","SYSDATE","TABLE","THEN","TO","TRIGGER","UID","UNION","UNIQUE","UPDATE","USER",
                    "VALIDATE","VALUES","VARCHAR","VARCHAR2","VIEW","WHENEVER","WHERE","WITH"
                };
                MssqlReservedWords = Mssql;
                OracleReservedWords = Oracle;
            }
        }

        /// <summary>Resource base name of the DB exception messages.</summary>
        internal const string ResourceFile = "Nornenia.DB.Errors";

        /// <summary>View names that updates may target (filled on first use, see SetViewNames).</summary>
        private static HashSet<string> _setViewNames;

        /// <summary>Column names left out of Excel tuples (filled on first use, see excludeTupleNamesExcel).</summary>
        private static HashSet<string> _excludeTupleNamesExcel;

        /// <summary>Checks a [schema.]object name (CheckFullDbOjectName).</summary>
        internal static bool CheckFullDbObjectName(string fullObjectName, DatabaseType typeOfDb) => CheckFullDbOjectName(fullObjectName, typeOfDb);

        internal static bool CheckDbFullObjectName(string fullObjectName, DatabaseType typeOfDb) => CheckFullDbOjectName(fullObjectName, typeOfDb);

        internal static bool CheckFullTableName(string fullTableName, DatabaseType typeOfDb) => CheckFullDbOjectName(fullTableName, typeOfDb);

        /// <summary>A value converted to T; null and DBNull give default(T).</summary>
        public static T ConvertValue<T>(object value) => ConvertValue<T>(value, default(T));

        /// <summary>The conditions of a simple select: column/value pairs, so an even list (null: no conditions).</summary>
        internal static void CheckParameterForSimple(string name, object[] conditions)
        {
            if (conditions == null)
                return;
            if (conditions.Length % 2 != 0)
                throw new ArgumentException("The conditions must be pairs of column name and value.", name);
        }

        /// <summary>An ODP.NET managed connection (not opened).</summary>
        private static DbConnection GetOracleManagedConnection(string connectionString)
            => connectionString == null
                ? new Oracle.ManagedDataAccess.Client.OracleConnection()
                : new Oracle.ManagedDataAccess.Client.OracleConnection(connectionString);

        public static partial class NorneniaDBCommandBuilder
        {
            private static readonly ILogger logger = Serilog.Log.ForContext(Serilog.Core.Constants.SourceContextPropertyName, "Nornenia.DBAccess.NorneniaDBCommandBuilder", false);

            /// <summary>Name used to compare a column with a search parameter name.</summary>
            private static string NameForComparison(string name) => name;

            /// <summary>One search condition (AppendCondition).</summary>
            private static void BuildSearchItem(NorneniaDBCommand command, int index, ref StringBuilder sb, string name,
                SearchOperator op, bool not, object value, List<ColumnInfo> listInfo, ref Stack<string> groups, ref bool needConjunction)
                => AppendCondition(command, index, ref sb, name, op, not, value, listInfo, ref groups, ref needConjunction);

            /// <summary>The parameter of one condition value (GetParam).</summary>
            private static string AddConditionParameter(List<ColumnInfo> infos, NorneniaDBCommand cmd, string columnName, string paramSuffix, object value)
                => GetParam(infos, cmd, columnName, paramSuffix, value);

            /// <summary>The WHERE clause of the search conditions (empty without conditions).</summary>
            private static StringBuilder CreateConditionSql(NorneniaDBCommand cmd, SearchParam[] conditions, List<ColumnInfo> infos)
            {
                StringBuilder condition = null;
                var groups = new Stack<string>();
                bool needConjunction = false;
                if (conditions != null)
                {
                    for (int i = 0; i < conditions.Length; i++)
                        AppendCondition(cmd, i, ref condition, conditions[i].Name, conditions[i].SearchOp, conditions[i].Not, conditions[i].Value, infos, ref groups, ref needConjunction);
                }
                return condition ?? new StringBuilder();
            }

            public partial class Delete
            {
                private void BinaryCheck(StringBuilder sql, string strOperator, string columnName, DbType dbType, object value, int maxLen)
                    => AddParaSet(sql, strOperator, columnName, dbType, value, maxLen);

                private void BinaryCheck(StringBuilder sql, string strOperator, string columnName, DbType dbType, object value, byte scale, byte precision)
                    => AddParaSet(sql, strOperator, columnName, dbType, value, scale, precision);
            }
        }

        public partial class NorneniaDBCommand
        {
            /// <summary>Attaches the connection logger (AddDbLogging).</summary>
            internal void SetConnectionLogger(DBConnectionLogger connectionLogger) => AddDbLogging(connectionLogger);

            /// <summary>
            /// One INSERT column: the prefix (" (" first, "," later) and the quoted name go to the
            /// column list, the prefix and the parameter to the value list.
            /// </summary>
            internal void AddParameter(string prefix, StringBuilder sqlName, StringBuilder sqlValues, string name, DbType dbType, object value, int maxLen)
            {
                sqlName.Append(prefix).Append(QuoteName(name));
                sqlValues.Append(prefix).Append(AddParameterIn(BuildParamName(name), dbType, value, maxLen));
            }

            internal void AddParameter(string prefix, StringBuilder sqlName, StringBuilder sqlValues, string name, DbType dbType, object value, byte scale, byte precision)
            {
                sqlName.Append(prefix).Append(QuoteName(name));
                sqlValues.Append(prefix).Append(AddParameterIn(BuildParamName(name), dbType, value, scale, precision));
            }
        }

        public partial class NorneniaDBConnection
        {
            /// <summary>Output parameter that returns the new identity of an insert.</summary>
            private const string IDPARAMETER_NAME = "NEWID";

            /// <summary>Appended to an insert to return the new identity: SCOPE_IDENTITY on SQL Server, RETURNING on Oracle ({0} = identity column).</summary>
            private string SELECTIDENTITY_STATEMENT => IsMSSQL ? "; SET @NEWID = SCOPE_IDENTITY()" : " RETURNING {0} INTO :NEWID";

            /// <summary>The DDL gate every schema change passes first (EnsureWriteAllowed).</summary>
            private void EnsureArchiveTables() => EnsureWriteAllowed();

            private static HashSet<string> Keywords => ReservedWords.Mssql;
            private static HashSet<string> OracleKeyWords => ReservedWords.Oracle;
        }
    }
}
