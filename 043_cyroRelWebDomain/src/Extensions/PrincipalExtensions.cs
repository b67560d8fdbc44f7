/*
 * Returns the value of the last claim of the given type, or null when the user has no such claim.
 */
using System;
using System.Linq;
using System.Security.Claims;

namespace cyroRel.Web.Domain.Extensions;

public static class PrincipalExtensions
{
    public static string FindLastValue(this ClaimsPrincipal user, string claimType)
    {
        ArgumentNullException.ThrowIfNull(user);
        ArgumentNullException.ThrowIfNull(claimType);

        return user.FindAll(claimType).LastOrDefault()?.Value;
    }
}
