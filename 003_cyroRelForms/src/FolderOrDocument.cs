/*
 * Marks an item as a folder or a document; Undefined, being zero, is the default.
 */
namespace cyroRel.Forms
{
    internal enum FolderOrDocument
    {
        Undefined,
        Folder,
        Document
    }
}
