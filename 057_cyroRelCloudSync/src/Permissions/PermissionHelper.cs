/*
 * Merges permission roles into per-mail flags: GetRolesAsEnum ORs each Graph role string that
 * parses case-insensitively into Roles, CreateOrAddRole folds roles into a dictionary keyed by
 * lowercased mail, and GetPermissionList turns that dictionary into FolderPermission entries.
 */
using System;
using System.Collections.Generic;
using Microsoft.Graph;

namespace cyroRel.CloudSync.Permissions;

public static partial class PermissionHelper
{
    /// <summary>
    /// Extension to convert Permission.Roles list as Roles Enum
    /// </summary>
    /// <param name="perm"></param>
    /// <returns></returns>
    public static Roles GetRolesAsEnum(this global::Microsoft.Graph.Models.Permission perm)
    {
        if (perm == null)
            return Roles.None;

        Roles role = Roles.None;

        foreach (string val in perm.Roles)
        {
            Roles value;
            // Strings that name no Roles member are ignored; matches are ORed, so two valid roles
            // yield both flags.
            if (Enum.TryParse(val, true, out value))
                role |= value;
        }
        return role;
    }

    public static void CreateOrAddRole(this Dictionary<string, Roles> dict, string mail, Roles role)
    {
        if (dict == null)
            throw new ArgumentNullException(nameof(dict));

        if (mail == null)
            throw new ArgumentNullException(nameof(mail));

        // Lowercasing makes keys case-insensitive, so "A@x" and "a@x" merge into one entry.
        mail = mail.ToLowerInvariant();

        var existing_role = Roles.None;
        if (dict.TryGetValue(mail, out existing_role))
            dict[mail] = existing_role | role;
        else
            dict.Add(mail, role);
    }

    public static List<FolderPermission> GetPermissionList(this Dictionary<string, Roles> permissions)
    {
        if (permissions == null)
            return null;

        List<FolderPermission> folderPermissions = new List<FolderPermission>();

        foreach (var pair in permissions)
        {
            // Don't write None permissions
            if (pair.Value != Roles.None)
                folderPermissions.Add(new FolderPermission(pair.Key, pair.Value));
        }

        // An empty result becomes null, as does a dictionary holding only None roles.
        return folderPermissions.Count == 0 ? null : folderPermissions;
    }
}
