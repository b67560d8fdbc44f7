/*
 * Exposes the identity provider's endpoints and client settings for sign-in. It also
 * asynchronously maps an incoming claims principal to a matched one.
 */
using System.Security.Claims;

namespace cyroRel.Web.Domain.Services;

public interface IIdentityService
{
    Uri Authority { get; }

    Uri AuthorizeEndpoint { get; }

    Uri TokenEndpoint { get; }

    string ClientId { get; }

    Uri EndSessionEndpoint { get; }

    Uri IdentityChangePasswordUri { get; }

    Uri Identity2FaUri { get; }

    string Resource { get; }

    string Scope { get; }

    string ResponseType { get; }

    string ForceLoginPrompt { get; }

    Task<ClaimsPrincipal> MatchPrincipal(ClaimsPrincipal principal);
}
