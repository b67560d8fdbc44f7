// Added for the build (issue 14): NorneniaDBConnection member that 062 (Nornenia.Archive,
// NorneniaConfigSection.DatabaseMode) calls under another name: getConnectionStringInfo is the
// connection string split into driver part, command timeout and DbMode (Item3), i.e.
// DBAccess.ExtractAdditionalParams.
namespace Nornenia.DB
{
    public partial class DBAccess
    {
        public partial class NorneniaDBConnection
        {
            public static (string commonConnectionString, int overrideTimeout, DbMode dbMode) getConnectionStringInfo(string connectionString)
                => ExtractAdditionalParams(connectionString);
        }
    }
}
