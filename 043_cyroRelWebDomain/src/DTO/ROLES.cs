/*
 * Role name constants, each equal to its own identifier.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public sealed class ROLES
{
    public const string RootAdmin = nameof(RootAdmin);
    public const string TenantAdmin = nameof(TenantAdmin);
    /// <summary>
    /// Evaluates to "RootAdmin,TenantAdmin", both names joined by a comma.
    /// </summary>
    public const string RootOrTenantAdmin = RootAdmin + "," + TenantAdmin;
}
