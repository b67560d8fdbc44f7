/*
 * Carries a failed TokenResponse inside an HttpRequestException, so retry logic can read the HTTP
 * status of a token request failure. StatusCode is null when there is no token response or it has
 * no HTTP response.
 */
using IdentityModel.Client;
using System.Net;
using System.Net.Http;

namespace cyroRel.Core.API.Common;

public class TokenResponseException : HttpRequestException
{
    public TokenResponse TokenResponse { get; }
    public HttpStatusCode? StatusCode => TokenResponse?.HttpResponse?.StatusCode;
    public TokenResponseException(string message, TokenResponse tokenResponse) : base(message)
    {
        TokenResponse = tokenResponse;
    }

    public TokenResponseException()
    {
    }

    public TokenResponseException(string message) : base(message)
    {
    }

    public TokenResponseException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
