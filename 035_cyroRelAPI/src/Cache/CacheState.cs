/*
 * Places a cache entry can be in, numbered from one, so the default zero matches no member.
 */
using Nornenia.Unify.Common;

namespace cyroRel.API.Cache {
    public enum CacheState {
        MemoryOnly = 1,
        DataBase = 2,
        Deleted = 3,
        UpdateFromMemToDB = 4
    }
}
