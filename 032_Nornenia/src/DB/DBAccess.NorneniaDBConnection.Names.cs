using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        /// <summary>Connection-string key (removed before the driver sees it) that sets the command timeout in seconds.</summary>
        internal const string ADO_CONNECTION_TIMEOUT_PARAMETER_NAME = "Nornenia Command Timeout";

        /// <summary>Connection-string key and machine environment variable that set the DbMode restriction.</summary>
        internal const string DBGLOBAL_ACCESS_PARAMETER_NAME = "DatabaseMode";

        /// <summary>The connection string split into the driver part, the command timeout and the DbMode (absent = Default).</summary>
        internal static (string commonConnectionString, int overrideTimeout, DbMode dbMode) ExtractAdditionalParams(string connectionString)
        {
            var (cs, timeout, mode) = NorneniaDBConnection.ConvertConnectionString(connectionString);
            return (cs, timeout, mode == DbMode.NotSet ? DbMode.Default : mode);
        }

        public partial class NorneniaDBConnection
        {
            /// <summary>The provider connection.</summary>
            internal DbConnection UnderlyingDbConnection() => Connection;

            internal DbConnection GetConnection() => Connection;

            internal static (string connectionString, int connTimeout, DbMode dbMode) GetTimeOut(string connectionString)
                => ConvertConnectionString(connectionString);

            /// <summary>A command without transaction.</summary>
            public virtual NorneniaDBCommand CreateCommand() => CreateCommand(null);

            private void ThrowIfDisposed()
            {
                if (Connection == null)
                    throw new ObjectDisposedException(nameof(NorneniaDBConnection));
            }

            private void ThrowIfNotOpen()
            {
                ThrowIfDisposed();
                if (Connection.State != ConnectionState.Open)
                    throw new InvalidOperationException("The database connection is not open.");
            }

            /// <summary>DDL is refused in the DbNoDdl mode.</summary>
            private void EnsureWriteAllowed()
            {
                if (DatabaseMode == DbMode.DbNoDdl)
                    throw new InvalidDbModeException(" (" + DatabaseMode + ")");
            }

            /// <summary>Name of a session-context variable (nornenia_GetContext key).</summary>
            private static string KeyToString(NorneniaContextVariable key) => key.ToString();

            public static (string commonConnectionString, int overrideTimeout, DbMode dbMode) getConnectionStringInfo(string connectionString)
                => ExtractAdditionalParams(connectionString);
        }

        public partial class NorneniaDBDataAdapter
        {
            private DbDataAdapter c3d65b810857efb87c080fb9373c505cd { get => dataAdapter; set => dataAdapter = value; }
            private string cb2467ef5a7f3c23f38b863f00a1fd4e6 { get => dataTable; set => dataTable = value; }
            private DatabaseType c94f128f7cbcd7d1e4a414399bcda4667 => dbType;
            private NorneniaDBCommand cc134c8c67dc4cd55126da1f05f07288e { get => _selectCommand; set => _selectCommand = value; }
            private NorneniaDBCommand ca973af402b11f5de8f777504ee8dc1bc { get => _insertCommand; set => _insertCommand = value; }
            private NorneniaDBCommand c74c8a6c034af028f476e11370cf193c2 { get => _updateCommand; set => _updateCommand = value; }
            private NorneniaDBCommand ca0606cc45feff2341bdb4238bc697c87 { get => _deleteCommand; set => _deleteCommand = value; }
            private bool cc73c3b81652efc1c3ee48955223c156c { get => selectCommandIsInternal; set => selectCommandIsInternal = value; }

            private void InitOracleDataAdapter() => InitAdapter();

            private void InitOracleDataAdapter(string connStr, NorneniaDBConnection conn) => InitAdapter(connStr, conn);
        }
    }
}
