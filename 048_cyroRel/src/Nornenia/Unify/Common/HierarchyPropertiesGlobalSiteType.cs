/*
 * Global site kind; zero, NotSet, is the default of an unset value.
 */
namespace Nornenia.Unify.Common
{
    public enum HierarchyPropertiesGlobalSiteType
    {
        NotSet = 0,
        GLOBALSITE = 1,
    }
}
