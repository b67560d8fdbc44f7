/*
 * Formats a search query and an in-and-beneath scope for display, and builds HTML element and
 * attribute strings; an attribute can be asked to drop out when its value is empty.
 */
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Helpers;

public interface ISearchQueryFormatter
{
    Task<SearchQueryFormatterResult> FormatSearchQuery(SearchQuery searchQuery);
    string ToHtmlElement(string name, params string[] attributes);
    string ToHtmlAttribute(string name, string value, bool removeIfEmpty = false);
    Task<string> FormatSearchInAndBeneathUI(string itemUri, bool renderBreadcrumb = false);
}
