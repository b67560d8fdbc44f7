/*
 * Paging direction: zero is NotSet, so an unset value names no direction.
 */
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    [ProtoContract]
    public enum PageDirection
    {
        NotSet = 0,
        Forward = 1,
        Backward = 2
    }
}
