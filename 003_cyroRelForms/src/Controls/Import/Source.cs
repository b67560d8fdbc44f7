/*
 * Tells where import items come from: drag and drop, the clipboard or paths.
 */
namespace cyroRel.Forms.Controls.Import;

public enum Source
{
    DragDrop,
    Clipboad,
    Paths
}
