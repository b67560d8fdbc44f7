/*
 * Tracks a preview cache item from unset through initializing to initialized.
 */
namespace cyroRel.Forms.Controls.Preview;

public enum PreviewCacheItemState
{
    UnSet,
    Initializing,
    Initialized
}
