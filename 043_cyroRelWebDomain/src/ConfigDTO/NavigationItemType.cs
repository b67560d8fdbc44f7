/*
 * Lists the kinds of navigation entry, numbered 0 to 8.
 */
namespace cyroRel.Web.Domain.ConfigDTO;

public enum NavigationItemType
{
    Home,

    News,

    Search,

    SearchResult,

    Wf,

    Report,

    Upload,

    CommandAction,

    Review
}
