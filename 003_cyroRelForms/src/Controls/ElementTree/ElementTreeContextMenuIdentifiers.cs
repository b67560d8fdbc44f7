/*
 * Names element tree context menus per site kind, mostly as pairs of a node entry and a root-node
 * entry; the flat site has only a single entry.
 */
namespace cyroRel.Forms.Controls.ElementTree;

public enum ElementTreeContextMenuIdentifiers
{
    ElementTreeMySiteCtx,
    ElementTreeMySiteRootCtx,
    ElementTreeGlobalSiteCtx,
    ElementTreeGlobalSiteRootCtx,
    ElementTreeRecycleBinCtx,
    ElementTreeRecycleBinRootCtx,
    ElementTreeSharedSiteCtx,
    ElementTreeSharedSiteRootCtx,
    ElementTreeMailBoxCtx,
    ElementTreeMailBoxRootCtx,
    ElementTreeFlatSiteCtx
}
