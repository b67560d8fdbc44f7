// Moved here from 052_cyroRelShell/src/ElementMetadata.cs (that file holds 052's old ElementMetadata and stays out of the build); 050's metadata and extensions use it.
namespace cyroRel.Shell
{
    public enum ElementRootType
    {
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
