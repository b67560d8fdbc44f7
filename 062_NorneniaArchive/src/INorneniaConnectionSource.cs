// What RetentionDefinition.GetValue needs to run its retention query: a source of new, open
// connections to the archive database.
namespace Nornenia.Archive
{
    public interface INorneniaConnectionSource
    {
        /// <summary>A new connection the caller owns and disposes.</summary>
        Nornenia.DB.DBAccess.NorneniaDBConnection CreateNewConnection();
    }
}
