/*
 * Names the kinds of site, root, list and search that a shell element can belong to.
 */
namespace cyroRel.Shell
{
    public enum ElementRootType
    {
        /// <summary>
        /// NotSet has value 0, so an unassigned field reads as NotSet. Later members are numbered
        /// by position, so inserting one renumbers those after it.
        /// </summary>
        NotSet,
        GlobalSite,
        MySite,
        SharedSite,
        RecycleBin,
        Favorites,
        SearchFavorites,
        NonRoot,
        MailBox,
        // members cyroRel.Shell's Root.cs / Element.cs name
        GlobalSiteRoot,
        MySiteRoot,
        SharedSiteRoot,
        MailBoxRoot,
        MailBoxSite,
        FavoritesUserDefinedList,
        FavoriteSearchesUserDefinedList,
        UserDefinedRecycleBin,
        Unknown,
        eElementSearch,
        eOneElementSearch,
        eCustomerSite,
        eConfigSite,
        eDefProcessSite,
    }
}
