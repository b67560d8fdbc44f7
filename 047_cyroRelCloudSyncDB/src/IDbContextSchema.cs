namespace cyroRel.CloudSync.DB
{
    /// <summary>
    /// Gives migrations the schema of the running context (CloudSyncDbContext implements it;
    /// DbSchemaAwareMigrationAssembly hands it to migrations whose constructor takes it).
    /// </summary>
    public interface IDbContextSchema
    {
        string Schema { get; }
    }
}
