namespace Nornenia.Archive
{
    /// <summary>
    /// What RetentionDefinition.GetValue needs to run its retention query: a source of new, open connections to the
    /// archive database.
    /// </summary>
    public interface INorneniaConnectionSource
    {
        /// <summary>A new connection the caller owns and disposes.</summary>
        Nornenia.DB.DBAccess.NorneniaDBConnection CreateNewConnection();
    }
}
