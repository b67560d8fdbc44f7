/*
 * Fetches an OAuth client-credentials access token by reading the identity authority's discovery
 * document through a per-authority DiscoveryCache, deriving a scope from two flags, and posting a
 * token request to the document's token endpoint. Both network steps run through
 * CommonHelper.RetryAsync with the same retry count and delay schedule. Each step is reached
 * through _meInternal, which is the instance itself unless another IIdentityUtilsInternal is
 * passed to the internal constructor, so single steps can be swapped out. One lazily created
 * HttpClient serves the caches and the token requests and is released by Dispose.
 * TokenResponseException keeps the failed response so the retry filter can read its HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using copiedFromUtils.cyroRel.Utils;
using Microsoft.Extensions.Logging;

namespace cyroRel.Core.API.Common
{
	public sealed class IdentityUtils : IIdentityUtils, IIdentityUtilsInternal, IDisposable
	{
		internal static IIdentityUtils _instance;

		internal readonly IIdentityUtilsInternal _meInternal;
		internal readonly Dictionary<string, DiscoveryCache> _discoveryCaches;
		private HttpClient _httpClient;
		private bool isDisposed;

		/// <summary>
		/// The shared default instance is built on first read with the default policy and a 24 hour
		/// cache duration.
		/// </summary>
		public static IIdentityUtils Instance => _instance ?? (_instance = new IdentityUtils());

		public IdentityUtils(DiscoveryPolicy discoveryPolicy = null, TimeSpan? discoveryCacheDuration = null)
			: this(discoveryPolicy, discoveryCacheDuration, meInternal: null)
		{
		}
		internal IdentityUtils(DiscoveryPolicy discoveryPolicy, TimeSpan? discoveryCacheDuration, IIdentityUtilsInternal meInternal)
		{
			// The default policy switches off issuer-name and endpoint validation, so a discovery
			// document whose issuer or endpoints differ from the authority address is still
			// accepted.
			DiscoveryPolicy = discoveryPolicy ?? new DiscoveryPolicy()
			{
				ValidateIssuerName = false,
				ValidateEndpoints = false,
				EndpointValidationExcludeList = Array.Empty<string>(),
				AdditionalEndpointBaseAddresses = Array.Empty<string>()
			};
			DiscoveryCacheDuration = discoveryCacheDuration ?? TimeSpan.FromHours(24); //instead of default 5 Minutes -> 24h;

			_discoveryCaches = new Dictionary<string, DiscoveryCache>();
			// A null meInternal makes every step call this instance's own explicit interface
			// implementations.
			_meInternal = meInternal ?? this;
		}

		public DiscoveryPolicy DiscoveryPolicy { get; }
		public TimeSpan DiscoveryCacheDuration { get; set; }

		DiscoveryCache IIdentityUtilsInternal.GetOrCreateDiscoveryCache(string identityAuthority)
		{
			// Keys use the dictionary's default ordinal comparison, so authority strings that
			// differ only in casing or a trailing slash get separate caches. The disposed check
			// only runs when a new cache must be built.
			if (!_discoveryCaches.TryGetValue(identityAuthority, out var cache))
			{
				if (isDisposed)
					throw new ObjectDisposedException("This instance of IdentityUtils is already disposed");

				cache = new DiscoveryCache(identityAuthority, () => HttpClient, DiscoveryPolicy);
				_discoveryCaches[identityAuthority] = cache;
			}

			// The duration is reassigned on every lookup so a later change to
			// DiscoveryCacheDuration also reaches caches that already exist.
			cache.CacheDuration = DiscoveryCacheDuration;

			return cache;
		}
		Task<DiscoveryDocumentResponse> IIdentityUtilsInternal.GetDiscoveryDocument(string identityAuthority, ILogger log, LogLevel logLevelForRetries)
		{
			// The error filter passed here returns true for every exception, unlike the token
			// request's filter.
			return CommonHelper.RetryAsync(() => GetDiscoveryDocumentOnce(identityAuthority), RETRY_COUNT, RETRY_TIMEOUT, log, logLevelForRetries, GetDiscoveryDocumentHandleError, "GetDiscoveryDocument");
		}
        async Task<DiscoveryDocumentResponse> GetDiscoveryDocumentOnce(string authority)
        {
            DiscoveryDocumentResponse disco = await _meInternal.GetOrCreateDiscoveryCache(authority).GetAsync().ConfigureAwait(false);
            // An error response becomes an exception so RetryAsync sees a failure, while a null
            // response is returned unchanged.
            if (disco?.IsError == true)
                throw new Exception("Error fetching discovery document from " + authority + ": " + disco.Error, disco.Exception);
            return disco;
        }
		bool GetDiscoveryDocumentHandleError(Exception ex)
		{
			return true;
		}

		internal static int RETRY_COUNT => 6;
		internal static TimeSpan? RETRY_TIMEOUT(int run, TimeSpan? prevTimeSpan)
		{
            // Run 0 waits 125 ms, and each later run doubles the previous delay, or doubles 250 ms
            // to 500 ms when none is given. Fed its own results, the delays are 125, 250, 500,
            // 1000 and 2000 ms.
            return run == 0 ? TimeSpan.FromMilliseconds(1000.0 / 8) : TimeSpan.FromMilliseconds((prevTimeSpan ?? TimeSpan.FromMilliseconds(1000.0 / 4)).TotalMilliseconds * 2);
		}

		string IIdentityUtilsInternal.CalculateScope(bool requestApiAccess, bool requestAdminApiAccess)
		{
			// Scope values are joined with a single space, as OAuth scope strings require.
			if (requestApiAccess && requestAdminApiAccess)
				return "cyroRel.Core.API cyroRel.Core.AdminAPI";
			else if (requestApiAccess)
				return "cyroRel.Core.API";
			else if (requestAdminApiAccess)
				return "cyroRel.Core.AdminAPI";

			throw new ArgumentException("Enable at least one of requestApiAccess or requestAdminApiAccess", nameof(requestApiAccess));
		}

		private HttpClient HttpClient
		{
			get
			{
				if (isDisposed)
					throw new ObjectDisposedException("This instance of IdentityUtils is already disposed");

				if (_httpClient == null)
					_httpClient = new HttpClient();

				return _httpClient;
			}
		}
		public async Task<string> GetClientCredentialsIdentityToken(string identityAuthority, string clientId, string clientSecret, ILogger logger = null, bool requestApiAccess = true, bool requestAdminApiAccess = true, LogLevel logLevelForRetries = LogLevel.Trace, CancellationToken cancellationToken = default)
		{
			// The scope is held until the method returns, so it covers both the discovery and the
			// token request.
			using var resolveScope = new LoadNewtonsoftJsonAssemblyResolveScope(logger);
			logger.WithDebug("Fetching discovery document from {identityAuthority}")
				.Args(identityAuthority)
				.Log();

			DiscoveryDocumentResponse disco = await _meInternal.GetDiscoveryDocument(identityAuthority, logger, logLevelForRetries).ConfigureAwait(false);

			// A missing token endpoint is only logged as a warning, and the method still goes on
			// to request a token.
			if (string.IsNullOrEmpty(disco?.TokenEndpoint))
				logger.WithWarning("Got a corrupt DiscoveryDocument from {identityAuthority}: TokenEndpoint is not set!" + Environment.NewLine + "{disco}")
					.Args(identityAuthority, SimpleFormat(disco))
					.Log();
			else
				logger.WithDebug("Got a DiscoveryDocument from {identityAuthority} with TokenEndpoint {tokenEndpoint}")
					.Args(identityAuthority, disco.TokenEndpoint)
					.Log();

			string scope = _meInternal.CalculateScope(requestApiAccess, requestAdminApiAccess);

			logger.WithDebug("Fetching client credentials token from {tokenEndpoint} for scope {scope}")
				.Args(disco.TokenEndpoint, scope)
				.Log();

			using ClientCredentialsTokenRequest tokenRequest = new ClientCredentialsTokenRequest
			{
				Address = disco.TokenEndpoint,
				ClientId = clientId,
				ClientSecret = clientSecret,
				Scope = scope,
			};

			// The cancellation token reaches only the token request, not the discovery lookup.
			TokenResponse tokenResponse = await _meInternal.RequestClientCredentialsToken(tokenRequest, logger, logLevelForRetries, cancellationToken).ConfigureAwait(false);

			return _meInternal.GetAccessToken(tokenResponse);
		}

		private string SimpleFormat(DiscoveryDocumentResponse disco)
		{
			if (disco == null)
				return "DiscoveryDocumentResponse" + ((object)null).FormatValue();
			else
				return "DiscoveryDocumentResponse" + (new { disco.TokenEndpoint, disco.AuthorizeEndpoint, disco.Issuer }).FormatValue();
		}
		Task<TokenResponse> IIdentityUtilsInternal.RequestClientCredentialsToken(ClientCredentialsTokenRequest tokenRequest, ILogger log, LogLevel logLevelForRetries, CancellationToken cancellationToken)
		{
			// The single attempt goes through _meInternal, so a substitute can replace just one
			// try while keeping this retry loop.
			return CommonHelper.RetryAsync(() => _meInternal.RequestClientCredentialsTokenOnce(tokenRequest, cancellationToken), RETRY_COUNT, RETRY_TIMEOUT, log, logLevelForRetries, RequestClientCredentialsTokenHandleError, "RequestClientCredentialsToken");
		}
        async Task<TokenResponse> IIdentityUtilsInternal.RequestClientCredentialsTokenOnce(ClientCredentialsTokenRequest tokenRequest, CancellationToken cancellationToken)
        {
            TokenResponse tokenResponse = await HttpClient.RequestClientCredentialsTokenAsync(tokenRequest, cancellationToken).ConfigureAwait(false);
            // The message includes address, scope, client id, the error text and the status, such
            // as "(HTTP-400 BadRequest)", but not the client secret.
            if (tokenResponse?.IsError == true)
                throw new TokenResponseException($"Error fetching client credential token from {tokenRequest?.Address.FormatValue()} for scope {tokenRequest?.Scope.FormatValue()} and clientId {tokenRequest?.ClientId.FormatValue()}: " + tokenResponse.Error + $" (HTTP-{(int?)tokenResponse.HttpResponse?.StatusCode} {tokenResponse.HttpResponse?.StatusCode})", tokenResponse);

            return tokenResponse;
        }
		private bool RequestClientCredentialsTokenHandleError(Exception ex)
		{
			// Any status of 400 or higher makes the filter return false, so both 401 and 500 do. A
			// failure with no HTTP response compares null, which yields false, so the filter
			// returns true.
			if ((ex as TokenResponseException)?.StatusCode >= HttpStatusCode.BadRequest)
				return false;

			return true;
		}
		string IIdentityUtilsInternal.GetAccessToken(TokenResponse tokenResponse)
		{
			// Returns null when there is no response.
			return tokenResponse?.AccessToken;
		}

		private void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					// The field is cleared before the old client is disposed, and isDisposed then
					// makes the HttpClient getter throw instead of building a new client.
					var httpClient = _httpClient;
					_httpClient = null;
					httpClient?.Dispose();
				}

				isDisposed = true;
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

    public class TokenResponseException : HttpRequestException
    {
        public TokenResponse TokenResponse { get; }
        /// <summary>
        /// Null when the response or its HTTP response is missing, which the retry filter treats as
        /// a non-HTTP failure.
        /// </summary>
        public HttpStatusCode? StatusCode => TokenResponse?.HttpResponse?.StatusCode;

        public TokenResponseException(string message, TokenResponse tokenResponse) : base(message)
        {
            TokenResponse = tokenResponse;
        }
        public TokenResponseException() { }
        public TokenResponseException(string message) : base(message) { }
        public TokenResponseException(string message, Exception innerException) : base(message, innerException) { }
    }
}
