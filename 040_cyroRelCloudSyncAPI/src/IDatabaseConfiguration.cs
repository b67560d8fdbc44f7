/*
 * Describes a named database connection: its connection string, scheme and target engine type.
 */
namespace cyroRel.CloudSync.API;

public enum DatabaseType
{
    NotSet,
    Oracle,
    MsSql,
    Sqlite,
}

public interface IDatabaseConfiguration
{
    string Name { get; }
    string ConnectionString { get; }
    string Scheme { get; }
    DatabaseType Type { get; }
}
