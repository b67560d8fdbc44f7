// Stand-in for the cyroRel.Core server: the databases of its archives (kind, schema, connection string), as its
// settings name them, seeded from the seed file.
namespace cyroRel.Core;

/// <summary>The database of an archive (025's DBSettingDTO); "dbType" is MSSQL, Oracle, PostgreSQL, Firebird or MySql.</summary>
public class DbSetting
{
    public int ArchiveId { get; set; }
    public string Name { get; set; }
    public bool IsDefault { get; set; }
    public string DbType { get; set; }
    public string DbScheme { get; set; }
    public string DbConnectionString { get; set; }
}

public partial class Store
{
    private readonly List<DbSetting> databases = new();

    private void SeedDatabases(System.Text.Json.JsonElement seed) => databases.AddRange(ReadList<DbSetting>(seed, "databases"));

    /// <summary>The default database; null when none is marked as default.</summary>
    public DbSetting DefaultDatabase()
    {
        lock (sync) return databases.FirstOrDefault(d => d.IsDefault);
    }
}
