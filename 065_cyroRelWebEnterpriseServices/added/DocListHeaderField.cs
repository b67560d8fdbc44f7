// Added for the build (session 4, W3): DocListHeaderField is declared nowhere in the first commit. Its only caller,
// FolderService.getFolderTreeDeep, names one member, Name, through nameof: the common name of the folder-name column
// the deep folder-tree search sorts and filters on. Only that member is written.
namespace cyroRel.Web.EnterpriseServices.Extensions;

public enum DocListHeaderField
{
    Name,
}
