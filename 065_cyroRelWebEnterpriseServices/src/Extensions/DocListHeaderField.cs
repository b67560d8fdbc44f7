namespace cyroRel.Web.EnterpriseServices.Extensions;

/// <summary>
/// The doc-list header fields FolderService.getFolderTreeDeep names through nameof: Name is the common name of the
/// folder-name column the deep folder-tree search sorts and filters on.
/// </summary>
public enum DocListHeaderField
{
    Name,
}
