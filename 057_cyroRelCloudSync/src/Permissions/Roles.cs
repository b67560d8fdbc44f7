using System;

namespace cyroRel.CloudSync.Permissions;

/// <summary>
/// The roles of a Graph permission ("read", "write", "owner"; parsed by name, case-insensitive,
/// in PermissionHelper.GetRolesAsEnum) as flags, so several roles of one mail can be OR-ed.
/// </summary>
[Flags]
public enum Roles
{
    None = 0,
    Read = 1,
    Write = 2,
    Owner = 4,
}
