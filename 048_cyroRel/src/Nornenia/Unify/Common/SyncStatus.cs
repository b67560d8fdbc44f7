/*
 * Sync states spaced by ten from 10 to 60; no member is 0, the default value.
 */
namespace Nornenia.Unify.Common
{
    public enum SyncStatus
    {
        New = 10,
        Synced = 20,
        Syncing = 30,
        Conflict = 40,
        Error = 50,
        Queued = 60,
        // members cyroRel.Forms (003) names (ViewModelHelper)
        NotUpdated = 61,
    }
}
