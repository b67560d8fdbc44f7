/*
 * Selects what a search link button does, with NotSet as the default.
 */
namespace cyroRel.Forms.Controls.SearchLinkButton;

public enum SearchLinkButtonMode
{
    NotSet,
    SearchQuery,
    ReplaceTerm,
    SearchForm
}
