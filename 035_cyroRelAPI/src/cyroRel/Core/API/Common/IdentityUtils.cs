/*
 * Fetches OAuth client-credentials access tokens from an identity authority. The public token
 * method first loads the authority's discovery document through a per-authority DiscoveryCache to
 * find the token endpoint, then posts the token request; both steps go through
 * CommonHelper.RetryAsync with the shared retry count and delay function. Internal calls go
 * through _meInternal, which defaults to this instance and can be replaced through the internal
 * constructor. One lazily created HttpClient serves both the discovery caches and token requests,
 * and the _discoveryCaches lock guards both the dictionary and that client's creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;

namespace cyroRel.Core.API.Common;

public sealed class IdentityUtils : IIdentityUtils, IIdentityUtilsInternal, IDisposable
{
    internal static IIdentityUtils _instance;
    internal readonly IIdentityUtilsInternal _meInternal;
    internal readonly Dictionary<string, DiscoveryCache> _discoveryCaches;

    private HttpClient? _httpClient;
    private bool isDisposed;

    /// <summary>
    /// Built on first access with the default policy and a 24-hour cache duration.
    /// </summary>
    public static IIdentityUtils Instance => _instance ??= new IdentityUtils();

    internal static int RETRY_COUNT => 6;

    /// <summary>
    /// Delay function handed to RetryAsync. Run 0 waits 125 ms, and each later run doubles the
    /// previous delay, or 250 ms if none is given. Fed back its own results, it yields 125, 250,
    /// 500, 1000 ms.
    /// </summary>
    internal static TimeSpan? RETRY_TIMEOUT(int run, TimeSpan? prevTimeSpan)
        => run == 0
            ? TimeSpan.FromMilliseconds(125)
            : TimeSpan.FromMilliseconds((prevTimeSpan ?? TimeSpan.FromMilliseconds(250)).TotalMilliseconds * 2);

    public IdentityUtils(DiscoveryPolicy? discoveryPolicy = null, TimeSpan? discoveryCacheDuration = default)
        : this(discoveryPolicy, discoveryCacheDuration, null)
    { }

    internal IdentityUtils(DiscoveryPolicy? discoveryPolicy, TimeSpan? discoveryCacheDuration, IIdentityUtilsInternal? meInternal)
    {
        // By default, issuer-name and endpoint validation of the discovery document are both
        // switched off.
        DiscoveryPolicy = discoveryPolicy ?? new DiscoveryPolicy
        {
            ValidateIssuerName = false, // Workaround for BUG.NET-36787
            ValidateEndpoints = false,
            EndpointValidationExcludeList = Array.Empty<string>(),
            AdditionalEndpointBaseAddresses = Array.Empty<string>()
        };
        this.DiscoveryCacheDuration = discoveryCacheDuration ?? TimeSpan.FromHours(24);
        this._discoveryCaches = new Dictionary<string, DiscoveryCache>();
        this._meInternal = meInternal ?? this;
    }

    public DiscoveryPolicy DiscoveryPolicy { get; }
    public TimeSpan DiscoveryCacheDuration { get; set; }

    #region internal methods

    /// <summary>
    /// Caches are keyed by the exact authority string, so two spellings of one authority get
    /// separate caches.
    /// </summary>
    DiscoveryCache IIdentityUtilsInternal.GetOrCreateDiscoveryCache(string identityAuthority)
    {
        lock (_discoveryCaches)
        {
        if (!_discoveryCaches.TryGetValue(identityAuthority, out var cache))
        {
            // The disposed check applies only when a cache is created; a cache that already exists
            // is still returned after disposal.
            if (isDisposed)
            {
                throw new ObjectDisposedException("This instance of IdentityUtils is already disposed");
            }

            // The client is passed as a lambda, so the cache reads the HttpClient property when it
            // sends a request; after disposal that read throws.
            cache = new DiscoveryCache(identityAuthority, () => HttpClient, DiscoveryPolicy);
            _discoveryCaches[identityAuthority] = cache;
        }

        // Reapplied on every lookup, so a change to DiscoveryCacheDuration reaches existing caches
        // the next time they are fetched.
        cache.CacheDuration = DiscoveryCacheDuration;

        return cache;
        }
    }

    async Task<DiscoveryDocumentResponse?> IIdentityUtilsInternal.GetDiscoveryDocument(string identityAuthority, ILogger log, LogLevel logLevelForRetries)
    {
        var discovery = await CommonHelper.RetryAsync(
                async () => await GetDiscoveryDocumentOnce(identityAuthority),
                RETRY_COUNT, RETRY_TIMEOUT, log, logLevelForRetries, GetDiscoveryDocumentHandleError,
                nameof(IIdentityUtilsInternal.GetDiscoveryDocument));
        return discovery;
    }

    private async Task<DiscoveryDocumentResponse> GetDiscoveryDocumentOnce(string authority)
    {

        var discovery = await _meInternal.GetOrCreateDiscoveryCache(authority).GetAsync().ConfigureAwait(false);
        // An error response is turned into an exception so that RetryAsync counts it as a failed
        // attempt; a null result is returned as is.
        if (true == discovery?.IsError)
        {
            throw new Exception($"Error fetching discovery document from {authority}: {discovery.Error}", discovery.Exception);
        }
        return discovery;
    }

    /// <summary>
    /// Returns true for every exception, so any discovery failure is retried.
    /// </summary>
    private bool GetDiscoveryDocumentHandleError(Exception ex)
    {
        // note: we don't have the identity server http response nor status code, so we can't really check here and tell all errors are retry able

        return true;
    }

    string IIdentityUtilsInternal.CalculateScope(bool requestApiAccess, bool requestAdminApiAccess)
    {

        // Both flags give the two scopes separated by a space; with neither flag set, the
        // ArgumentException below is thrown.
        if (requestApiAccess && requestAdminApiAccess)
            return "cyroRel.Core.API cyroRel.Core.AdminAPI";

        if (requestApiAccess)
            return "cyroRel.Core.API";

        if (requestAdminApiAccess)
            return "cyroRel.Core.AdminAPI";

        throw new ArgumentException("Enable at least one of requestApiAccess or requestAdminApiAccess", nameof(requestApiAccess));
    }

    private HttpClient HttpClient
    {
        get
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("This instance of IdentityUtils is already disposed");
            }
            // Shares the dictionary's lock, so concurrent first uses create only one client.
            lock (_discoveryCaches)
            {
            if (_httpClient == null)
            {
                _httpClient = new HttpClient();
            }
            return _httpClient;
            }
        }
    }

    public async Task<string?> GetClientCredentialsIdentityToken(string identityAuthority, string clientId, string clientSecret, ILogger? logger = null, bool requestApiAccess = true, bool requestAdminApiAccess = true, LogLevel logLevelForRetries = LogLevel.Trace, CancellationToken cancellationToken = default)
    {
        // Declared with using, so the scope stays open for the whole method, across every await.
        using var loadScope = new LoadNewtonsoftJsonAssemblyResolveScope(logger);

        logger.WithDebug($"Fetching discovery document from {{{nameof(identityAuthority)}}}").Args(new object[] { identityAuthority }).Log();

        var disco = await _meInternal.GetDiscoveryDocument(identityAuthority, logger, logLevelForRetries).ConfigureAwait(false);

        // A missing token endpoint only logs a warning; the token request still goes ahead with
        // that empty or null address.
        if (string.IsNullOrEmpty(disco?.TokenEndpoint))
            logger.WithWarning($"Got a corrupt DiscoveryDocument from {{{nameof(identityAuthority)}}}: TokenEndpoint is not set!{Environment.NewLine}{{{nameof(disco)}}}").Args(new object[] { identityAuthority, SimpleFormat(disco) }).Log();
        else
            logger.WithDebug($"Got a DiscoveryDocument from {{{nameof(identityAuthority)}}} with TokenEndpoint {{tokenEndpoint}}").Args(new object[] { identityAuthority, disco?.TokenEndpoint }).Log();

        // Computed after discovery, so invalid flags throw only once the discovery document has
        // been fetched.
        string scope = _meInternal.CalculateScope(requestApiAccess, requestAdminApiAccess);

        logger.WithDebug($"Fetching client credentials token from {{tokenEndpoint}} for scope {{{nameof(scope)}}}").Args(new object[] { disco?.TokenEndpoint, scope }).Log();

        using var tokenRequest = new ClientCredentialsTokenRequest
        {
            Address = disco?.TokenEndpoint,
            ClientId = clientId,
            ClientSecret = clientSecret,
            Scope = scope
        };

        var tokenResponse = await _meInternal.RequestClientCredentialsToken(tokenRequest, logger, logLevelForRetries, cancellationToken).ConfigureAwait(false);

        return _meInternal.GetAccessToken(tokenResponse);
    }

    /// <summary>
    /// Logs only the token endpoint, authorize endpoint and issuer, not the whole response.
    /// </summary>
    private string SimpleFormat(DiscoveryDocumentResponse? disco)
    {
        if (disco is null)
            return $"DiscoveryDocumentResponse{FormatExtensions.FormatValue(disco)}";

        return $"DiscoveryDocumentResponse{FormatExtensions.FormatValue(new { disco.TokenEndpoint, disco.AuthorizeEndpoint, disco.Issuer })}";
    }

    Task<TokenResponse> IIdentityUtilsInternal.RequestClientCredentialsToken(ClientCredentialsTokenRequest tokenRequest, ILogger log, LogLevel logLevelForRetries, CancellationToken cancellationToken)
        => CommonHelper.RetryAsync(
                async () => await _meInternal.RequestClientCredentialsTokenOnce(tokenRequest, cancellationToken),
                RETRY_COUNT, RETRY_TIMEOUT, log, logLevelForRetries, RequestClientCredentialsTokenHandleError,
                nameof(IIdentityUtilsInternal.RequestClientCredentialsToken));

    /// <summary>
    /// Uses the shared HttpClient directly rather than a discovery cache.
    /// </summary>
    async Task<TokenResponse> IIdentityUtilsInternal.RequestClientCredentialsTokenOnce(ClientCredentialsTokenRequest tokenRequest, CancellationToken cancellationToken)
    {
        var tokenResponse = await HttpClient.RequestClientCredentialsTokenAsync(tokenRequest, cancellationToken).ConfigureAwait(false);

        // Wraps an error response in a TokenResponseException carrying the response, whose status
        // code the retry predicate reads.
        if (true == tokenResponse?.IsError)
            throw new TokenResponseException($"Error fetching client credential token from {FormatExtensions.FormatValue(tokenRequest?.Address)} for scope {FormatExtensions.FormatValue(tokenRequest?.Scope)} and clientId {FormatExtensions.FormatValue(tokenRequest?.ClientId)}: {tokenResponse.Error} (HTTP-{(int?)tokenResponse.HttpResponse?.StatusCode} {tokenResponse.HttpResponse?.StatusCode})", tokenResponse);

        return tokenResponse;
    }

    /// <summary>
    /// A TokenResponseException with status 401 returns false and stops retrying. Without an HTTP
    /// response, the status is null, the comparison is false and the call is retried, as is any
    /// other exception type.
    /// </summary>
    private bool RequestClientCredentialsTokenHandleError(Exception arg)
    {
        // retry on all errors except HTTP error responses (HTTP 4XX and above)

        if (arg is TokenResponseException tre)
        {
            var errorCode = tre.StatusCode;

            if ((int?)errorCode >= 400)
                return false;
        }

        return true;
    }

    /// <summary>
    /// A null response gives a null token instead of an exception.
    /// </summary>
    string? IIdentityUtilsInternal.GetAccessToken(TokenResponse? tokenResponse) => tokenResponse?.AccessToken;
    #endregion

    /// <summary>
    /// Disposes only the shared HttpClient and sets the flag, which blocks new caches and any
    /// further use of the client. Caches already in the dictionary are kept.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            if (disposing)
            {
                // dispose managed state (managed objects)
                var httpClientToFree = this._httpClient;
                // The field is cleared before disposal, so the getter never hands out the disposed
                // client; it throws on the flag instead.
                this._httpClient = null;
                httpClientToFree?.Dispose();
            }
            isDisposed = true;
        }
    }

    public void Dispose() => Dispose(disposing: true);
}
