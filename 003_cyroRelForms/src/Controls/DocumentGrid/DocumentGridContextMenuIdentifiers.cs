/*
 * Names the document grid context menus, separating empty space, documents, the recycle bin and
 * flat views.
 */
namespace cyroRel.Forms.Controls.DocumentGrid;

public enum DocumentGridContextMenuIdentifiers
{
    DocumentGridEmptySpaceCtx,
    DocumentGridDocumentCtx,
    DocumentGridRecycleBinCtx,
    DocumentGridRecycleEmptySpaceCtx,
    DocumentGridFlatDocumentCtx,
    DocumentGridFlatEmptySpaceCtx
}
