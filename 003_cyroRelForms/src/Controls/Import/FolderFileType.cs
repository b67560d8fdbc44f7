/*
 * Marks an import path as a folder or a file; NotSet comes first and is therefore the zero
 * default.
 */
namespace cyroRel.Forms.Controls.Import;

public enum FolderFileType
{
    NotSet,
    Folder,
    File
}
