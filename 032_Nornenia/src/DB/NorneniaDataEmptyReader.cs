namespace Nornenia.DB
{
    /// <summary>An empty result (no columns, no rows) for a query on an object that does not exist.</summary>
    public class NorneniaDataEmptyReader : DBAccess.NorneniaDBCommand.ObjectNotFoundReader
    {
    }
}
