/*
 * Numbers three special tree items from 1, so the default zero matches no member.
 */
using ProtoBuf;

namespace cyroRel.Common.GRPC
{
    public enum SpecialTreeItem
    {
        Favorites = 1,
        RecycleBin = 2,
        Shared = 3
    }
}
