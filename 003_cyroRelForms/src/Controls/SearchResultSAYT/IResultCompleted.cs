/*
 * Exposes an event raised when a search result completes.
 */
namespace cyroRel.Forms.Controls.SearchResultSAYT;

public interface IResultCompleted
{
    event EventHandler ResultCompleted;
}
