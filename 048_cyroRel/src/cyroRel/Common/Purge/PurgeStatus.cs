/*
 * Purge job states. Values 0 to 5 cover confirmation, running, pausing and cancel requests, and 10
 * to 12 cover the finished outcomes.
 */
using ProtoBuf;

namespace cyroRel.Common.Purge
{
    public enum PurgeStatus
    {
        New = 0,
        ConfirmationPending = 1,
        ConfirmationOk = 2,
        Running = 3,
        Paused = 4,
        RequestCancel = 5,
        Done = 10,
        DoneWithError = 11,
        Cancelled = 12
    }
}
