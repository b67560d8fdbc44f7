/*
 * Requests impersonation access tokens from the token endpoint found through an OpenID Connect
 * discovery cache. GetToken posts a form with grant type "impersonation", a fixed scope, the
 * username and its reference type, and authenticates the client with a Basic header from
 * BasicAuthenticationHeaderValue. Discovery errors, non-success responses and empty tokens all
 * surface as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using cyroRel.Web.Domain;
using Newtonsoft.Json;
using Serilog;

namespace cyroRel.Web.Server.Services;

/// <summary>
/// Client service that grants tokens using the 'Impersonation' grant_type
/// </summary>
public class ImpersonationTokenClientService : IImpersonationTokenClientService
{
    private static readonly ILogger logger = Log.ForContext<ImpersonationTokenClientService>();

    readonly IDiscoveryCache discoveryCache;

    /// <inheritdoc />
    public HttpClient Client { get; }

    /// <summary>
    /// the httpclient MUST be disposed so that TIME_WAIT socket allocations are gone when the Server process exits
    /// otherwise the Server will not be able to start again, as it runs on 80/443
    /// </summary>
    public ImpersonationTokenClientService(HttpClient httpClient, IDiscoveryCache discoveryCache)
    {
        Client = httpClient;
        this.discoveryCache = discoveryCache;
        // The 30-second timeout and the JSON Accept header apply to every request sent through
        // this client.
        Client.Timeout = TimeSpan.FromSeconds(30);
        Client.DefaultRequestHeaders.Accept.Clear();
        Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(@"application/json"));
    }

    /// <inheritdoc />
    public async Task<TokenResult?> GetToken(string username, string clientId, string clientSecret, ImpersonationTokenUsernameReferenceType usernameRefType = ImpersonationTokenUsernameReferenceType.fqdn, CancellationToken cancellationToken = default)
    {
        // A null or error discovery result stops the request before anything is sent; the error
        // variant keeps the discovery exception as the inner exception.
        var discovery = await discoveryCache.GetAsync();
        if (discovery == null)
        {
            throw new ApplicationException(@"Error while loading Discovery cache!");
        }

        if (discovery.IsError)
        {
            throw new ApplicationException(@"Error while loading Discovery cache: " + discovery.Error, discovery.Exception);
        }

        // The using disposes the request message and its form content once the send completes.
        using var httpRequest = new HttpRequestMessage(HttpMethod.Post, discovery.TokenEndpoint);
        httpRequest.Headers.Authorization = new BasicAuthenticationHeaderValue(clientId, clientSecret);
        // The reference type is sent as its enum name, for example "email" or "fqdn".
        httpRequest.Content = new FormUrlEncodedContent([new KeyValuePair<string, string>(@"grant_type", @"impersonation"), new KeyValuePair<string, string>(@"scope", @"openid cyroRel.Web.API"), new KeyValuePair<string, string>(@"username", username), new KeyValuePair<string, string>(@"reftype", usernameRefType.ToString())]);
        var response = await Client.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        // A non-2xx status throws HttpRequestException, so the body is read only on success.
        response.EnsureSuccessStatusCode();
        ArgumentNullException.ThrowIfNull(response.Content, nameof(response.Content));

        // This is logged before the body is checked, so it appears even when the following check
        // rejects an empty token.
        logger.LogInformation("granted ImpersonationToken to '{user}'", username);
        var result = JsonConvert.DeserializeObject<TokenResult>(await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false));
        if (string.IsNullOrWhiteSpace(result?.access_token))
        {
            // A null body or a missing or whitespace access_token is rejected, so a non-null
            // result always carries a token.
            throw new JsonException(@"Received empty access_token!");
        }

        return result;
    }
}

/// <inheritdoc />
public class BasicAuthenticationHeaderValue : AuthenticationHeaderValue
{
    /// <summary>
    /// https://tools.ietf.org/html/rfc7617
    /// </summary>
    public BasicAuthenticationHeaderValue(string userName, string password)
        : base(@"Basic", EncodeCredential(userName, password))
    {
    }

    /// <exception cref="ArgumentNullException"></exception>
    public static string EncodeCredential(string userName, string password)
    {
        // A blank username throws, while a null password becomes empty, giving "user:".
        if (string.IsNullOrWhiteSpace(userName))
        {
            throw new ArgumentNullException(nameof(userName));
        }
        password ??= string.Empty;
        Encoding encoding = Encoding.UTF8;
        // Example: "app" and "pw" become "app:pw", whose UTF-8 bytes encode to "YXBwOnB3".
        string credential = string.Format(CultureInfo.InvariantCulture, @"{0}:{1}", userName, password);
        return Convert.ToBase64String(encoding.GetBytes(credential));
    }
}
