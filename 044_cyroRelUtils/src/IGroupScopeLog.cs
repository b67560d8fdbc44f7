/*
 * Callbacks a group scope reports to when a key is entered, waited on or left. Each call gets a
 * reason and a flag for the async path.
 */
namespace cyroRel.Utils
{
    /// <summary>
    /// Logging hooks of a GroupScope.
    /// </summary>
    public interface IGroupScopeLog<TKey>
    {
        void LogEnter(TKey key, int count, string reason, bool async);

        void LogWait(TKey key, int wait, string reason, bool async);

        void LogExit(TKey key, int count, string reason, bool async);

        void LogExitDisposed(TKey key, string reason, bool async);
    }
}
