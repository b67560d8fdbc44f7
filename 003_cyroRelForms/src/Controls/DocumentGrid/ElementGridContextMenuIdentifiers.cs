/*
 * Names element grid context menus for the global site and my site, on an item or on empty space.
 */
namespace cyroRel.Forms.Controls.DocumentGrid;

public enum ElementGridContextMenuIdentifiers
{
    GlobalSiteEmptySpaceCtx,
    GlobalSiteCtx,
    MySiteEmptySpaceCtx,
    MySiteCtx
}
