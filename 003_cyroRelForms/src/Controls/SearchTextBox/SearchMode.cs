/*
 * Instant or delayed search for the search text box, separate from the enum of the same name in
 * the Search namespace.
 */
namespace cyroRel.Forms.Controls.SearchTextBox;

public enum SearchMode
{
    Instant,
    Delayed
}
