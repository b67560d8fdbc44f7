using System.Data;
using System.Data.SqlClient;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;

namespace Nornenia.Tests;

public class DbAccessTests
{
    [Fact]
    public void A_SQL_Server_timestamp_column_maps_to_a_binary_field()
    {
        Assert.Equal(FieldType.VARBINARY, GetColumnDataType(DatabaseType.SQLSERVER, "timestamp"));
    }

    [Fact]
    public void Bulk_insert_on_an_unsupported_database_type_throws_instead_of_reporting_success()
    {
        // A connection object that is never opened: the database type is refused before any write.
        var conn = new NorneniaDBConnection(DatabaseType.OLEDB) { Connection = new SqlConnection() };
        var columns = new List<ColumnInfo> { new ColumnInfo("NAME", DbType.AnsiString, "varchar", LenType.len, 10, 0, true) };

        Assert.Throws<ArgumentException>(() => conn.BulkInsert(null, "dbo.DOCS", columns, new List<object[]> { new object[] { "a" } }));
    }
}
