using System.Data;
using System.Data.SqlClient;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;

namespace Nornenia.Tests;

public class DbCommandBuilderTests
{
    // A connection object that is never opened: the builders only need it to create commands.
    private static NorneniaDBConnection Connection(DatabaseType type)
    {
        var conn = new NorneniaDBConnection(type);
        conn.Connection = type == DatabaseType.SQLSERVER
            ? new SqlConnection()
            : new Oracle.ManagedDataAccess.Client.OracleConnection();
        return conn;
    }

    [Fact]
    public void Insert_is_parameterised_with_at_markers_on_SQL_Server()
    {
        using var insert = new NorneniaDBCommandBuilder.Insert(Connection(DatabaseType.SQLSERVER), null, "dbo", "DOCS");
        insert.AddValue("NAME", DbType.String, "O'Brien; DROP TABLE DOCS", 50);
        insert.AddValue("PAGES", DbType.Int32, 7);

        NorneniaDBCommand cmd = insert.CreateCommand();

        Assert.Equal(" INSERT INTO dbo.DOCS (NAME,PAGES) VALUES (@NAME,@PAGES) ", cmd.CommandText);
        Assert.Equal("O'Brien; DROP TABLE DOCS", ((IDbDataParameter)cmd.Parameters["@NAME"]).Value);
        Assert.Equal(7, ((IDbDataParameter)cmd.Parameters["@PAGES"]).Value);
    }

    [Fact]
    public void Oracle_uses_colon_markers_and_quotes_reserved_column_names()
    {
        using var insert = new NorneniaDBCommandBuilder.Insert(Connection(DatabaseType.ORACLE), null, "ARCH.DOCS");
        insert.AddValue("NAME", DbType.String, "x", 50);
        insert.AddValue("SIZE", DbType.Int32, 3);

        Assert.Equal(" INSERT INTO ARCH.DOCS (NAME,\"SIZE\") VALUES (:NAME,:SIZE_) ", insert.CreateCommand().CommandText);
    }

    [Fact]
    public void Delete_condition_binds_the_value_instead_of_inlining_it()
    {
        using var delete = new NorneniaDBCommandBuilder.Delete(Connection(DatabaseType.ORACLE), null, "ARCH.DOCS");
        delete.AddConditionEqual("DOCID", DbType.AnsiString, "1' OR '1'='1", 30);

        NorneniaDBCommand cmd = delete.CreateCommand();

        Assert.Equal("delete from ARCH.DOCS where DOCID=:DOCID", cmd.CommandText);
        Assert.Equal("1' OR '1'='1", ((IDbDataParameter)cmd.Parameters[0]).Value);
    }

    [Fact]
    public void Select_without_conditions_reads_the_whole_table()
    {
        // 062 JobManager.ReadJobs passes a null condition list.
        using var cmd = Connection(DatabaseType.SQLSERVER).CreateSelect(null, -1, "*", "dbo.JOBS", (object[])null);

        Assert.Equal("SELECT * FROM dbo.JOBS", cmd.CommandText);
    }

    [Fact]
    public void SQL_Server_stored_procedure_statement_passes_named_arguments_after_EXEC()
    {
        using var proc = new NorneniaDBCommandBuilder.StoredProcedure(Connection(DatabaseType.SQLSERVER), null, "dbo.SET_STATE");
        NorneniaDBCommand cmd = proc.CreateCommand();
        cmd.AddParameterIn("ID", DbType.Int32, 3);

        string statement = cmd.CreateExecutableSqlStatement();

        Assert.Contains("EXEC dbo.SET_STATE\r\n@ID=@", statement);
        Assert.DoesNotContain("=>", statement);
    }

    [Fact]
    public void Range_select_on_SQL_Server_orders_the_row_numbers()
    {
        // 062 DeleteJob.FetchDocuments reads a block of document ids this way.
        using var cmd = NorneniaDBCommandBuilder.SelectCommand(Connection(DatabaseType.SQLSERVER), null,
            new[] { "DOCID" }, "DOCID", "dbo.DOCS", null, null, 0, 100);

        Assert.Contains("ROW_NUMBER() OVER (ORDER BY DOCID)", cmd.CommandText);
    }

    [Theory]
    [InlineData(DatabaseType.SQLSERVER, false, "@ID")]
    [InlineData(DatabaseType.ORACLE, false, ":ID")]
    [InlineData(DatabaseType.ORACLE, true, "@ID")]
    [InlineData(DatabaseType.OLEDB, false, "?")]
    public void Parameter_names_follow_the_dialect(DatabaseType type, bool storedProc, string expected)
    {
        Assert.Equal(expected, BuildParamName("ID", storedProc, type));
    }
}
