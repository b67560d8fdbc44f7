/*
 * Tells whether a full-text search result is an element or a document.
 */
namespace cyroRel.Forms.Controls.FullTextResult;

public enum SearchResultType
{
    Element,
    Document
}
