/*
 * Records whether the search view or the element view is the one shown.
 */
namespace cyroRel.Forms
{
    internal enum ElementOrSearchViewVisible
    {
        SearchView,
        ElementView
    }
}
