/*
 * Per-item purge result. Values 1 to 3 are non-error outcomes, and 10 to 13 are named errors.
 */
using ProtoBuf;

namespace cyroRel.Common.Purge
{
    public enum PurgeItemStatus
    {
        NotSet = 0,
        OK = 1,
        NotFound = 2,
        RecursiveOK = 3,

        GenericError = 10,
        RetentionError = 11,
        ItemModifiedError = 12,
        ItemHasChilds = 13
    }
}
