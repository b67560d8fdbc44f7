/*
 * Marks a wizard attribute as belonging to a search form, a search box or a search result.
 */
namespace cyroRel.Forms.Controls.SearchFormWizard;

public enum SearchFormAttributeType
{
    SearchForm,
    SearchBox,
    SearchResult
}
