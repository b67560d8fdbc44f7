/*
 * Chooses whether a search runs instantly or after a delay.
 */
namespace cyroRel.Forms.Controls.Search;

public enum SearchMode
{
    Instant,
    Delayed
}
