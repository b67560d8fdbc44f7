using System;
using System.Data;
using System.Data.Common;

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
            private void InitOracleDataAdapter() => InitAdapter();

            private void InitOracleDataAdapter(string connStr, NorneniaDBConnection conn) => InitAdapter(connStr, conn);
        }
    }
}
