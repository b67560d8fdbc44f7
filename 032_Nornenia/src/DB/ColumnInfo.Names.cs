// Added for the build (issue 12): further DB-layer members the first commit uses and declares
// nowhere. Names with a readable twin hand on to it (named in each comment); the rest get the
// behaviour their callers need.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using Serilog;
using Nornenia.Archive;

namespace Nornenia.DB
{
    /// <summary>Messages of the type mapping (DBAccess.2.cs).</summary>
    internal static class Messages
    {
        public const string CG99999 = "Unknown column type: {0}";
        public const string CG99998 = "Unknown DbType: {0}";
    }

    public partial class ColumnInfo
    {
        /// <summary>The column name (Name).</summary>
        public string LongName => Name;

        public string ColumnName => Name;
    }

    public partial class DBTable
    {
        public DBTable(string fullTableName) : this(fullTableName, DDLStatementType.NotSet, ObjectCreationFlag.NotSet) { }

        public DBTable(string owner, string name) : this(owner, name, DDLStatementType.NotSet, ObjectCreationFlag.NotSet) { }
    }

    public partial class DBAccess
    {
        /// <summary>Resource base name of the DB exception messages.</summary>
        internal const string ResourceFile = "Nornenia.DB.Errors";

        /// <summary>View names that updates may target (filled on first use, see SetViewNames).</summary>
        private static HashSet<string> c29eec7ddce2907fe89bd5e00a3a3b0b7;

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
