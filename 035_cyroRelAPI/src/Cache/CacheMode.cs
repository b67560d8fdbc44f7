/*
 * Cache strategies, numbered explicitly from zero, so Initial is the default value.
 */
namespace cyroRel.API.Cache
{

    public enum CacheMode
    {
        Initial = 0,
        NetworkFirst = 1,
        CacheFirst = 2,
        AlwaysNetwork = 3,
        AlwaysCache = 4,
    }
}
