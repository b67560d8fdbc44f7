/*
 * Enumerates the reasons a folder template check can report; None is zero, the default value.
 */
namespace cyroRel.Plugins.CommandAction.ExportImport;

public enum FolderTemplateExistsReasons
{
    None,
    IdAlreadyExists,
    NameAlreadyExists,
    WrongSite,
    DupName
}
