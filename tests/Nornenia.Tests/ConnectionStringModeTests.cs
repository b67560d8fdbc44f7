/*
 * Checks that ConvertConnectionString takes the DatabaseMode key out of a connection string,
 * returns it parsed as a DbMode value, and leaves the rest of the string for the database driver.
 */
using Nornenia.DB;
using static Nornenia.DB.DBAccess;

namespace Nornenia.Tests;

public class ConnectionStringModeTests
{
    [Fact]
    public void The_mode_key_the_archive_config_writes_is_read_and_removed_before_the_driver_sees_it()
    {
        // 062 NorneniaConfigSection.DatabaseMode writes the mode under "DatabaseMode".
        var (connectionString, _, mode) = NorneniaDBConnection.ConvertConnectionString("Data Source=db1;DatabaseMode=DbNoDdl");

        Assert.Equal(DbMode.DbNoDdl, mode);
        Assert.DoesNotContain("DatabaseMode", connectionString, StringComparison.OrdinalIgnoreCase);
    }
}
