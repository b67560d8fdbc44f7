// Stand-in for IdentityServer4 4.x (not served by any registry): extension-grant validation types.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityServer4.Models;

namespace IdentityServer4.Validation
{
    /// <summary>A validator for a custom grant type sent to the token endpoint.</summary>
    public interface IExtensionGrantValidator
    {
        Task ValidateAsync(ExtensionGrantValidationContext context);
        string GrantType { get; }
    }

    public class ValidatedTokenRequest
    {
        public NameValueCollection Raw { get; set; } = new NameValueCollection();
        public Client Client { get; set; }
        public string ClientId { get; set; }
        public string GrantType { get; set; }
        public IEnumerable<string> RequestedScopes { get; set; } = Enumerable.Empty<string>();
    }

    public class ExtensionGrantValidationContext
    {
        public ValidatedTokenRequest Request { get; set; }

        /// <summary>Refused (invalid_grant) unless the validator sets a result.</summary>
        public GrantValidationResult Result { get; set; } = new GrantValidationResult(TokenRequestErrors.InvalidGrant);
    }

    public class GrantValidationResult
    {
        public GrantValidationResult(TokenRequestErrors error, string errorDescription = null, Dictionary<string, object> customResponse = null)
        {
            IsError = true;
            Error = ToProtocolError(error);
            ErrorDescription = errorDescription;
            CustomResponse = customResponse;
        }

        public GrantValidationResult(string subject, string authenticationMethod, IEnumerable<Claim> claims = null,
            string identityProvider = IdentityServerConstants.LocalIdentityProvider, Dictionary<string, object> customResponse = null)
            : this(subject, authenticationMethod, DateTime.UtcNow, claims, identityProvider, customResponse)
        {
        }

        public GrantValidationResult(string subject, string authenticationMethod, DateTime authTime, IEnumerable<Claim> claims = null,
            string identityProvider = IdentityServerConstants.LocalIdentityProvider, Dictionary<string, object> customResponse = null)
        {
            IsError = false;
            var user = new IdentityServerUser(subject)
            {
                AuthenticationMethods = new[] { authenticationMethod },
                AuthenticationTime = authTime,
                IdentityProvider = identityProvider,
                AdditionalClaims = claims?.ToList() ?? new List<Claim>()
            };
            Subject = user.CreatePrincipal();
            CustomResponse = customResponse;
        }

        /// <summary>
        /// These five properties are get-only in this stub, unlike IdentityServer4, where a
        /// validator can also set them after constructing the result.
        /// </summary>
        public bool IsError { get; }
        public string Error { get; }
        public string ErrorDescription { get; }
        public ClaimsPrincipal Subject { get; }
        public Dictionary<string, object> CustomResponse { get; }

        /// <summary>
        /// An enum value not listed here gives "invalid_request" in this stub, unlike
        /// IdentityServer4, which throws an InvalidOperationException for an unknown token error.
        /// </summary>
        internal static string ToProtocolError(TokenRequestErrors error) => error switch
        {
            TokenRequestErrors.InvalidRequest => "invalid_request",
            TokenRequestErrors.InvalidClient => "invalid_client",
            TokenRequestErrors.InvalidGrant => "invalid_grant",
            TokenRequestErrors.UnauthorizedClient => "unauthorized_client",
            TokenRequestErrors.UnsupportedGrantType => "unsupported_grant_type",
            TokenRequestErrors.InvalidScope => "invalid_scope",
            TokenRequestErrors.InvalidTarget => "invalid_target",
            _ => "invalid_request"
        };
    }
}
