using System.Collections.Generic;
using cyroRel.Core.API.Model;

namespace cyroRel.CloudSync.Permissions;

public static partial class PermissionHelper
{
    /// <summary>
    /// Maps the Graph roles of a folder permission to cyroRel item rights (for
    /// BackgroundSyncService.CreatecyroRelSecurity): read gives the
    /// read rights, write adds create/modify/delete, owner adds share and change of permissions.
    /// </summary>
    public static List<ItemAllowedRights> GetcyroRelRights(Roles role)
    {
        var rights = new List<ItemAllowedRights>();
        if ((role & (Roles.Read | Roles.Write | Roles.Owner)) != Roles.None)
        {
            rights.Add(ItemAllowedRights.FolderRead);
            rights.Add(ItemAllowedRights.DocumentRead);
        }

        if ((role & (Roles.Write | Roles.Owner)) != Roles.None)
        {
            rights.AddRange(new[]
            {
                ItemAllowedRights.FolderCreate, ItemAllowedRights.FolderModify, ItemAllowedRights.FolderDelete,
                ItemAllowedRights.DocumentCreate, ItemAllowedRights.DocumentModify, ItemAllowedRights.DocumentDelete,
            });
        }

        if ((role & Roles.Owner) != Roles.None)
        {
            rights.AddRange(new[]
            {
                ItemAllowedRights.FolderShare, ItemAllowedRights.FolderChangePermissions,
                ItemAllowedRights.DocumentShare, ItemAllowedRights.DocumentChangePermissions,
            });
        }

        // No known role: explicit no access, so the principal gets an entry without rights.
        if (rights.Count == 0)
            rights.Add(ItemAllowedRights.NoAccess);

        return rights;
    }
}
