/*
 * Names two document grid context menus, one for empty space and one for documents.
 */
namespace cyroRel.Forms.Controls.DocumentGrid;

public enum DocumentGridNORNENIAContextMenuIdentifiers
{
    DocumentGridEmptySpaceCtx,
    DocumentGridDocumentCtx
}
