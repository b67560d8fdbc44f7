/*
 * The first four kinds take 0 to 3 implicitly, and the rest are pinned at 4 to 6.
 */
namespace Nornenia.Unify.Common
{
    public enum LayoutType
    {
        NotSet,
        Format,
        FormatUser,
        ItemURI,
        // members cyroRel.Forms (003) names (IPDocListViewModel)
        SystemDefault = 4,
        UserDefault = 5,
        UserItem = 6,
    }
}
