/*
 * Layouts for paged full-text results: tiles, detail or grid, with NotSet as the default.
 */
namespace cyroRel.Forms.Controls.SearchResultPagingFullText;

public enum Layout
{
    NotSet,
    Tiles,
    Detail,
    Grid
}
