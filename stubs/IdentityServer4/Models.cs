// Stand-in for IdentityServer4 4.x (not served by any registry): the model types 008 uses.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;

namespace IdentityServer4.Models
{
    /// <summary>A client of the token service.</summary>
    public class Client
    {
        public bool Enabled { get; set; } = true;
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        public ICollection<Secret> ClientSecrets { get; set; } = new HashSet<Secret>();
        public bool RequireClientSecret { get; set; } = true;
        public bool RequireConsent { get; set; }
        public bool RequirePkce { get; set; } = true;
        public bool AllowAccessTokensViaBrowser { get; set; }
        public ICollection<string> AllowedGrantTypes { get; set; } = new HashSet<string>();
        public ICollection<string> RedirectUris { get; set; } = new HashSet<string>();
        public ICollection<string> PostLogoutRedirectUris { get; set; } = new HashSet<string>();
        public ICollection<string> AllowedScopes { get; set; } = new HashSet<string>();
        public bool AllowOfflineAccess { get; set; }
        public int AccessTokenLifetime { get; set; } = 3600;
        public string BackChannelLogoutUri { get; set; }
        public bool BackChannelLogoutSessionRequired { get; set; } = true;
        public TokenExpiration RefreshTokenExpiration { get; set; } = TokenExpiration.Absolute;
    }

    public enum TokenExpiration { Sliding = 0, Absolute = 1 }

    public static class GrantType
    {
        public const string Implicit = "implicit";
        public const string Hybrid = "hybrid";
        public const string AuthorizationCode = "authorization_code";
        public const string ClientCredentials = "client_credentials";
    }

    public static class GrantTypes
    {
        public static ICollection<string> Implicit => new[] { GrantType.Implicit };
        public static ICollection<string> Code => new[] { GrantType.AuthorizationCode };
        public static ICollection<string> Hybrid => new[] { GrantType.Hybrid };
        public static ICollection<string> ClientCredentials => new[] { GrantType.ClientCredentials };
    }

    /// <summary>A client secret; Value holds the SHA-256 hash (see <see cref="HashExtensions.Sha256"/>).</summary>
    public class Secret
    {
        public Secret() { Type = "SharedSecret"; }
        public Secret(string value, DateTime? expiration = null) : this() { Value = value; Expiration = expiration; }
        public string Description { get; set; }
        public string Value { get; set; }
        public DateTime? Expiration { get; set; }
        public string Type { get; set; }
    }

    public static class HashExtensions
    {
        /// <summary>Base64 of the SHA-256 of the UTF-8 text; empty for a null or empty text.</summary>
        public static string Sha256(this string input)
        {
            if (string.IsNullOrEmpty(input)) return string.Empty;
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        }
    }

    public abstract class Resource
    {
        public bool Enabled { get; set; } = true;
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public ICollection<string> UserClaims { get; set; } = new HashSet<string>();
    }

    public class IdentityResource : Resource
    {
        public IdentityResource() { }
        public IdentityResource(string name, IEnumerable<string> userClaims) : this(name, name, userClaims) { }
        public IdentityResource(string name, string displayName, IEnumerable<string> userClaims)
        {
            // IdentityServer4's IdentityResource throws when given no claim type; this stub
            // accepts a null or empty claim list.
            if (string.IsNullOrWhiteSpace(name)) throw new ArgumentNullException(nameof(name));
            Name = name;
            DisplayName = displayName;
            foreach (var c in userClaims ?? Enumerable.Empty<string>()) UserClaims.Add(c);
        }
    }

    public static class IdentityResources
    {
        public class OpenId : IdentityResource
        {
            public OpenId() : base("openid", "Your user identifier", new[] { "sub" }) { }
        }

        public class Profile : IdentityResource
        {
            public Profile() : base("profile", "User profile", new[] { "name", "family_name", "given_name", "middle_name", "nickname",
                "preferred_username", "profile", "picture", "website", "gender", "birthdate", "zoneinfo", "locale", "updated_at" }) { }
        }
    }

    public class ApiScope : Resource
    {
        public ApiScope() { }
        public ApiScope(string name) : this(name, name, null) { }
        public ApiScope(string name, string displayName, IEnumerable<string> userClaims = null)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new ArgumentNullException(nameof(name));
            Name = name;
            DisplayName = displayName;
            foreach (var c in userClaims ?? Enumerable.Empty<string>()) UserClaims.Add(c);
        }
    }

    public class ApiResource : Resource
    {
        public ApiResource() { }
        public ApiResource(string name) : this(name, name, null) { }
        public ApiResource(string name, string displayName) : this(name, displayName, null) { }
        public ApiResource(string name, IEnumerable<string> userClaims) : this(name, name, userClaims) { }
        public ApiResource(string name, string displayName, IEnumerable<string> userClaims)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new ArgumentNullException(nameof(name));
            Name = name;
            DisplayName = displayName;
            foreach (var c in userClaims ?? Enumerable.Empty<string>()) UserClaims.Add(c);
        }

        /// <summary>The scopes that give access to this API (4.x: scope names).</summary>
        public ICollection<string> Scopes { get; set; } = new HashSet<string>();
    }

    /// <summary>Context handed to <see cref="Services.IProfileService.GetProfileDataAsync"/>.</summary>
    public class ProfileDataRequestContext
    {
        public ProfileDataRequestContext() { }
        public ProfileDataRequestContext(ClaimsPrincipal subject, Client client, string caller, IEnumerable<string> requestedClaimTypes)
        {
            // A null client is accepted here; IdentityServer4 throws ArgumentNullException for a
            // null client, caller or requested claim types.
            Subject = subject ?? throw new ArgumentNullException(nameof(subject));
            Client = client;
            Caller = caller;
            RequestedClaimTypes = requestedClaimTypes ?? Enumerable.Empty<string>();
        }
        public ClaimsPrincipal Subject { get; set; }
        public Client Client { get; set; }
        public string Caller { get; set; }
        public IEnumerable<string> RequestedClaimTypes { get; set; } = Enumerable.Empty<string>();
        public List<Claim> IssuedClaims { get; set; } = new List<Claim>();
    }

    /// <summary>Context handed to <see cref="Services.IProfileService.IsActiveAsync"/>.</summary>
    public class IsActiveContext
    {
        public IsActiveContext(ClaimsPrincipal subject, Client client, string caller)
        {
            // Only the subject is checked; IdentityServer4 also throws on a null client or caller.
            Subject = subject ?? throw new ArgumentNullException(nameof(subject));
            Client = client;
            Caller = caller;
            IsActive = true;
        }
        public ClaimsPrincipal Subject { get; set; }
        public Client Client { get; set; }
        public string Caller { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>An authorization request carried by a return URL.</summary>
    public class AuthorizationRequest
    {
        public Client Client { get; set; }
        public string RedirectUri { get; set; }
        public string IdP { get; set; }
        public string LoginHint { get; set; }
        public IEnumerable<string> ScopesRequested { get; set; } = Enumerable.Empty<string>();
        public NameValueCollection Parameters { get; set; } = new NameValueCollection();
    }

    /// <summary>The context of a logout request.</summary>
    public class LogoutRequest
    {
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        public string PostLogoutRedirectUri { get; set; }
        public string SignOutIFrameUrl { get; set; }
        public string SubjectId { get; set; }
        public string SessionId { get; set; }
        /// <summary>A prompt is shown unless a known client asked for the logout.</summary>
        public bool ShowSignoutPrompt => string.IsNullOrEmpty(ClientId);
    }

    public enum TokenRequestErrors
    {
        InvalidRequest,
        InvalidClient,
        InvalidGrant,
        UnauthorizedClient,
        UnsupportedGrantType,
        InvalidScope,
        InvalidTarget
    }
}
