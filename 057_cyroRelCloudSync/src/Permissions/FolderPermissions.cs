using System.Collections.Generic;

namespace cyroRel.CloudSync.Permissions;

/// <summary>
/// Represents a permission set on a Folder
/// </summary>
/// <param name="Groups">If not empty, represents Groups roles Management</param>
/// <param name="Users">If not empty, represents Users roles Management</param>
/// <param name="Inherited">If true, represents Inheritance of roles from top folder </param>
public record FolderPermissions(IReadOnlyList<FolderPermission> Groups, IReadOnlyList<FolderPermission> Users, bool Inherited)
{
}
