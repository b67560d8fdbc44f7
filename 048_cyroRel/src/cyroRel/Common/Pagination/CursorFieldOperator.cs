/*
 * Cursor comparison operator: zero is NotSet, and Greater and Less are 1 and 2.
 */
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    [ProtoContract]
    public enum CursorFieldOperator
    {
        NotSet = 0,
        Greater = 1,
        Less = 2
    }
}
