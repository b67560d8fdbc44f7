/*
 * Pairs a mail address with a Roles value; GetPermissionList builds these from a mail-to-roles
 * dictionary, dropping None entries.
 */
using System.Collections.Generic;
using rd = System.Runtime.CompilerServices.RuntimeHelpers;
using es = System.Collections.Generic.EqualityComparer<string>;
using er = System.Collections.Generic.EqualityComparer<cyroRel.CloudSync.Permissions.Roles>;
using sb = System.Text.StringBuilder;

namespace cyroRel.CloudSync.Permissions;

public readonly record struct FolderPermission(string Mail, Roles Role)
{
}
