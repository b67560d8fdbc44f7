// Stand-in for IdentityServer4 4.x (not served by any registry): constants, the signed-in user and principal helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using IdentityServer4;
using Microsoft.AspNetCore.Http;

namespace IdentityServer4
{
    public static class IdentityServerConstants
    {
        public const string LocalIdentityProvider = "local";
        public const string DefaultCookieAuthenticationScheme = "idsrv";
        public const string ExternalCookieAuthenticationScheme = "idsrv.external";
    }

    /// <summary>The user that is signed in to the sign-in cookie (sub, name, idp, amr, auth_time).</summary>
    public class IdentityServerUser
    {
        public IdentityServerUser(string subjectId)
        {
            if (string.IsNullOrWhiteSpace(subjectId)) throw new ArgumentException("SubjectId is mandatory", nameof(subjectId));
            SubjectId = subjectId;
        }

        public string SubjectId { get; }
        public string DisplayName { get; set; }
        public string IdentityProvider { get; set; }
        public ICollection<string> AuthenticationMethods { get; set; } = new HashSet<string>();
        public DateTime? AuthenticationTime { get; set; }
        public ICollection<Claim> AdditionalClaims { get; set; } = new HashSet<Claim>();

        public ClaimsPrincipal CreatePrincipal()
        {
            var claims = new List<Claim> { new Claim("sub", SubjectId) };
            if (!string.IsNullOrWhiteSpace(DisplayName)) claims.Add(new Claim("name", DisplayName));
            if (!string.IsNullOrWhiteSpace(IdentityProvider)) claims.Add(new Claim("idp", IdentityProvider));
            // Without AuthenticationTime this stub stamps auth_time with the current UTC time,
            // whereas IdentityServer4 adds no auth_time claim at this point.
            var authTime = AuthenticationTime ?? DateTime.UtcNow;
            claims.Add(new Claim("auth_time", new DateTimeOffset(authTime).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture), ClaimValueTypes.Integer64));
            foreach (var amr in AuthenticationMethods ?? Enumerable.Empty<string>()) claims.Add(new Claim("amr", amr));
            // Additional claims do not repeat the name claim set from DisplayName.
            foreach (var c in AdditionalClaims ?? Enumerable.Empty<Claim>())
            {
                // IdentityServer4 keeps such name claims: it adds every additional claim and only
                // then removes duplicates.
                if (c.Type == "name" && !string.IsNullOrWhiteSpace(DisplayName)) continue;
                claims.Add(c);
            }
            var id = new ClaimsIdentity(claims.Distinct(new ClaimComparer()), "idsrv", "name", "role");
            return new ClaimsPrincipal(id);
        }

        private sealed class ClaimComparer : IEqualityComparer<Claim>
        {
            public bool Equals(Claim x, Claim y) => x.Type == y.Type && x.Value == y.Value;
            public int GetHashCode(Claim c) => HashCode.Combine(c.Type, c.Value);
        }
    }
}

namespace Microsoft.AspNetCore.Authentication
{
    public static class AuthenticationManagerExtensions
    {
        /// <summary>Signs the user in to the default sign-in scheme.</summary>
        public static Task SignInAsync(this HttpContext context, IdentityServerUser user, AuthenticationProperties properties)
        {
            return context.SignInAsync(user.CreatePrincipal(), properties);
        }

        public static Task SignInAsync(this HttpContext context, IdentityServerUser user)
        {
            return context.SignInAsync(user.CreatePrincipal());
        }
    }
}

namespace IdentityServer4.Extensions
{
    public static class PrincipalExtensions
    {
        public static string GetSubjectId(this IPrincipal principal) => principal.Identity.GetSubjectId();

        public static string GetSubjectId(this IIdentity identity)
        {
            var claim = (identity as ClaimsIdentity)?.FindFirst("sub");
            if (claim == null) throw new InvalidOperationException("sub claim is missing");
            return claim.Value;
        }

        public static string GetDisplayName(this ClaimsPrincipal principal)
        {
            var name = principal.Identity?.Name;
            if (!string.IsNullOrWhiteSpace(name)) return name;
            return principal.FindFirst("name")?.Value ?? principal.FindFirst("sub")?.Value ?? string.Empty;
        }

        public static bool IsAuthenticated(this IPrincipal principal) => principal?.Identity?.IsAuthenticated == true;
    }
}
