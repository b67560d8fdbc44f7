/*
 * Obtains a bearer token for the configured identity server and keeps it in the store behind
 * Provider.Configuration. TryIdentityLoginOrRefresh first reads and validates the stored token. It
 * reuses that token until its refresh token reaches half its lifetime, refreshes it through the
 * server's token endpoint after that, and otherwise falls back to an interactive OIDC login.
 * Refreshing and saving are guarded by the static _lock, which all instances share. CreatedUtc
 * comparisons decide whose token wins, so a stored newer token is never overwritten by an older
 * one. Logout ends the OIDC session and then stores an empty token.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using cyroRel.API;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.SharedRibbon;
using cyroRel.Utils;
using cyroRel.Utils.ValuesWithSource;
using log4net;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using static Nornenia.Unify.Common.Extensions;

namespace cyroRel.Forms
{
    public class IdentityLogin
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Forms.IdentityLogin");

        /// <summary>
        /// Overwritten by every GetOidcClient call; the shown code returns the new instance
        /// directly and never reads this field back.
        /// </summary>
        private static OidcClient? _oidcClient;
        /// <summary>
        /// Static, so every IdentityLogin in the process enters the same scope for refreshes and
        /// for the read-compare-save of the stored token.
        /// </summary>
        private static IncrementScope _lock = new(1);

        private IBrowser Browser { get; }
        /// <summary>
        /// Pairs the URL with a text naming where it was configured, so error messages can point
        /// the user at the configuration source.
        /// </summary>
        private StringSource IdentityUrl { get;  }
        private IHierarchyProvider Provider { get; }
        private Window? Owner { get; }

        public IdentityLogin(IHierarchyProvider hierarchyProvider, IBrowser browser, Window? owner)
        {
            Browser = browser;
            Provider = hierarchyProvider;

            var env = hierarchyProvider.Configuration.CurrentEnvironment;
            // IsValid compares token issuers with this value using exact string equality, so the
            // stored spelling of the URL matters.
            string identityUrl = TokenInfo.FixUriCasing(env.IdentityUrl);
            IdentityUrl = new(identityUrl, $"[{env.Source}]@IdentityUrl");

            Owner = owner;
        }

        /// <summary>
        /// IdentityUrl is configured?
        /// </summary>
        public bool IsIdentityAllowed()
        {
            return String.IsNullOrEmpty(IdentityUrl.Value) == false;
        }

        /// <summary>
        /// Tries Login or Refresh of Token
        /// </summary>
        /// <returns></returns>
        public async Task<IdentityLoginResult> TryIdentityLoginOrRefresh(bool forceLogin)
        {
            // With no identity URL configured, the call reports LoggedIn with a null token, so
            // callers must accept success without a token.
            if (IsIdentityAllowed() == false)
            {
                return new(IdentityLoginSuccessValues.LoggedIn, null);
            }

            TokenInfo token;
            if (forceLogin)
            {
                _log.DebugFunc(() => "TryIdentityLogin: Forced to login!");
                // An empty token matches none of the branches below, so a forced call always goes
                // straight to interactive login.
                token = TokenInfo.Empty;
            }
            else
            {
                token = ReadAndValidateTokenFromRegistry();
            }
            // A stored token reaching this point has already passed IsValid, so its access token
            // has not expired. Before half the refresh lifetime it is returned as is; refreshing
            // happens only after that point.
            if (token.HasValue && !token.RefreshTokenHasHalfLiveTime())
            {
                _log.DebugFunc(() => $"TryIdentityLogin: Token Valid for {token.Valid} (Valid: {token.ValidFrom} - {token.ValidTo})");

                // Return the cached token
                return new(IdentityLoginSuccessValues.LoggedIn, token);
            }

            else if (token.HasValue && token.RefreshTokenHasHalfLiveTime() && token.HasRefreshToken)
            {
                _log.DebugFunc(() => "TryIdentityLogin: Half token life time reached: Refreshing token!");
                // If the refresh does not end in LoggedIn, control falls through to the
                // interactive login below instead of returning the failure.
                var result = await Refresh(token);
                if (result.Success == IdentityLoginSuccessValues.LoggedIn)
                {
                    return result;
                }
            }
            else if (token.HasValue && token.RefreshTokenHasHalfLiveTime())
            {
                // Without a refresh token there is nothing to refresh, so the still unexpired
                // access token is handed out again.
                _log.DebugFunc(() => "TryIdentityLogin: Half token life time reached but no refresh token specified!");
                return new(IdentityLoginSuccessValues.LoggedIn, token);
            }

            // Start interactive login...
            var newToken = await Login();
            token = newToken;
            if (token.HasValue == false)
            {
                _log.ErrorFunc(() => $"TryIdentityLogin: Cannot login using IdentityUrl {IdentityUrl} !");

                return new(IdentityLoginSuccessValues.Failed, token);
            }

            var result2 = new IdentityLoginResult(IdentityLoginSuccessValues.LoggedIn, token);
            _log.InfoFunc(() => "TryIdentityLogin: Logged in!");

            // A fresh interactive login also goes through the newer-than-stored check. If another
            // caller saved a later token meanwhile, that token is returned instead.
            return SaveTokenToRegistryIfNewer(result2);
        }


        /// <summary>
        /// Any missing or invalid stored token comes back as TokenInfo.Empty, so callers only need
        /// to test HasValue.
        /// </summary>
        private TokenInfo ReadAndValidateTokenFromRegistry()
        {
            var token = ReadTokenFromRegistry();
            if (token.HasValue == false)
            {
                _log.DebugFunc(() => $"TryIdentityLogin: No token saved!");
                return TokenInfo.Empty;
            }

            _log.DebugFunc(() => $"TryIdentityLogin: Using saved token {token}");

            if (IsValid(token, "TryIdentityLogin") == false)
            {
                return TokenInfo.Empty;
            }

            _log.DebugFunc(() => $"TryIdentityLogin: Token valid for {token.Valid} (Valid: {token.ValidFrom} - {token.ValidTo})");
            return token;
        }

        /// <summary>
        /// CallerMemberName fills methodName with the calling method for the log prefix. The checks
        /// run in order: JWT format, positive remaining validity, then issuer; the first failure
        /// returns false.
        /// </summary>
        private bool IsValid(TokenInfo token, [CallerMemberName]string? methodName=null)
        {
            if (token.IsJwt == false)
            {
                _log.DebugFunc(() => $"{methodName}: Token is not a bearer (JWT) token !");
                return false;
            }

            if (token.Valid <= TimeSpan.Zero)
            {
                _log.DebugFunc(() => $"{methodName}: Token timed out {token.Valid} (Valid: {token.ValidFrom} - {token.ValidTo})");
                return false;
            }

            // A token issued by a different identity server, for example one stored for another
            // environment, is rejected here.
            if (token.Issuer != IdentityUrl.Value)
            {
                _log.DebugFunc(() => $"{methodName}: Token issuer '{token.Issuer}' does not match IdentityUrl '{IdentityUrl.Value}'");
                return false;
            }

            return true;
        }

        private TokenInfo ReadTokenFromRegistry()
        {
            return Provider.Configuration.ReadTokenInfo();
        }

        /// <summary>
        /// Under the lock, re-reads the stored token and saves the new one only if its CreatedUtc
        /// is strictly later. Example: stored 10:00, new 10:05 saves and returns the new token. If
        /// another caller stored 10:06 first, the 10:06 token is returned with newToken's Success
        /// value. Equal times keep the stored token.
        /// </summary>
        private IdentityLoginResult SaveTokenToRegistryIfNewer(IdentityLoginResult newToken)
        {
            using (_lock.Enter())
            {
                var token = Provider.Configuration.ReadTokenInfo();
                if (newToken.BearerToken.CreatedUtc > token.CreatedUtc) // Was token already refreshed?
                {
                    SaveTokenToRegistry(newToken.BearerToken);
                    return newToken;
                }
                else
                {
                    return new(newToken.Success, token);
                }
            }
        }

        private void SaveTokenToRegistry(TokenInfo token)
        {
            Provider.Configuration.SaveTokenInfo(token);
        }

        /// <summary>
        /// Refreshes the token. If in the meantime another thread already refreshed the token, the new token is returned!
        /// </summary>
        public async Task<IdentityLoginResult> Refresh(TokenInfo existingToken)
        {
            var result = await RefreshInternal(existingToken);
            return SaveTokenToRegistryIfNewer(result);
        }
        private async Task<IdentityLoginResult> RefreshInternal(TokenInfo existingToken)
        {
            // The first check runs without the lock, so a caller finds an already refreshed token
            // without waiting behind a running refresh.
            var (result, token) = ReadValidateAndCheckForChanges(existingToken);
            if (result != null)
            {
                return result;
            }

            using (_lock.Enter()) // Only one single threaded (otherwise multiple refreshes are locking the cyroRel db driver!)
            {
                // And check again...
                (result, token) = ReadValidateAndCheckForChanges(existingToken);
                if (result != null)
                {
                    return result;
                }
                // The HTTP round trip is awaited while the lock is held, so concurrent refreshers
                // queue behind it.
                result = await RefreshNoCheck(token);

                return result;
            }
        }

        /// <summary>
        /// Returns a finished result when existingToken passes IsValid and the stored token is
        /// newer than it. Otherwise it returns a null result together with the freshly read,
        /// possibly empty, stored token, which is the one RefreshNoCheck then uses instead of
        /// existingToken.
        /// </summary>
        private (IdentityLoginResult? result, TokenInfo token) ReadValidateAndCheckForChanges(TokenInfo existingToken)
        {
            var token = ReadAndValidateTokenFromRegistry();
            if (IsValid(existingToken)   // ...and the token is valid again.
                && token.CreatedUtc > existingToken.CreatedUtc)
            {
                _log.DebugFunc(() => "Identity.Refresh: Another thread already refreshed the token!");
                // The token slot is null here because the result already carries the stored token.
                return new(new(IdentityLoginSuccessValues.LoggedIn, token), null);
            }

            return (null, token);
        }

        /// <summary>
        /// Mirrors the JSON body of the token endpoint. The property names match the wire field
        /// names so Json.NET binds them; ToTokenInfo uses only access_token, refresh_token and
        /// expires_in.
        /// </summary>
        public class RefreshTokenResponse
        {
            public string id_token { get; set; }
            public string access_token { get; set; }
            public string refresh_token { get; set; }
            public long expires_in { get; set; }
            public string scope { get; set; }
            public string token_type { get; set; }

            public TokenInfo ToTokenInfo(DateTime createdUtc, string identityAuthority)
            {
                // Expiry is the local creation time plus expires_in seconds, e.g. created 12:00:00
                // with expires_in 3600 gives valid until 13:00:00.
                return TokenInfo.Create(access_token, refresh_token, createdUtc, createdUtc + TimeSpan.FromSeconds(expires_in), identityAuthority);
            }
        }

        /// <summary>
        /// Posts a refresh_token grant as a form-encoded body to the issuer's token endpoint. Every
        /// failure path, whether a missing refresh token, a non-success status or an exception,
        /// returns Failed carrying the input token.
        /// </summary>
        private async Task<IdentityLoginResult> RefreshNoCheck(TokenInfo tokenInfoWithRefreshToken)
        {
            var token = tokenInfoWithRefreshToken;
            if (String.IsNullOrEmpty(token.RefreshToken))
            {
                _log.MyDebug(() => "Identity.Refresh: No RefreshToken available!");
                return new(IdentityLoginSuccessValues.Failed, token);
            }

            try
            {
                using var httpClient = new HttpClient();
                var builder = new UriBuilder(token.Issuer);
                // The path is appended as is, without inserting a separator, so the resulting
                // endpoint depends on how the issuer's path ends.
                builder.Path += "connect/token";

                var issuer = builder.Uri.ToString();
                var request = new HttpRequestMessage(HttpMethod.Post, issuer);
                request.Content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("grant_type", "refresh_token"),
                    new KeyValuePair<string, string>("refresh_token", token.RefreshToken),
                    new KeyValuePair<string, string>("client_id", "cyroRel.Client"),
                    new KeyValuePair<string, string>("redirect_uri", "http://localhost/cyroRel.Client.WPF")
                });

                var response = await httpClient.SendAsync(request);
                // Taken right after the response arrives; it becomes the new token's CreatedUtc
                // and the base for its expiry.
                var createdUtc = DateTime.UtcNow;
                var responseBody = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    var refreshTokenResponse = JsonConvert.DeserializeObject<RefreshTokenResponse>(responseBody);
                    // The configured IdentityUrl, not the old token's issuer, is passed as the
                    // authority of the new token.
                    token = refreshTokenResponse.ToTokenInfo(createdUtc, IdentityUrl.Value);
                    return new(IdentityLoginSuccessValues.LoggedIn, token);
                }
                else
                {
                    _log.Error($"Identity.Refresh failed with HTTP-{(int)response.StatusCode} {response.StatusCode}: {responseBody}");
                    return new(IdentityLoginSuccessValues.Failed, token);
                }
            }
            catch (Exception e)
            {
                Nornenia.Unify.Common.Extensions.Exception(_log, e, $"Identity.Refresh failed");
                return new(IdentityLoginSuccessValues.Failed, token);
            }

        }

        /// <summary>
        /// Runs on the dispatcher because the OIDC login opens a WPF browser window. Invoke with an
        /// async lambda returns that lambda's task, which is awaited here. Every error yields
        /// TokenInfo.Empty.
        /// </summary>
        private async Task<TokenInfo> Login()
        {
            var identityAuthority = IdentityUrl.Value;

            return await Helper.CurrentDispatcher.Invoke(async () =>
            {
                try
                {
                    var oidcClient = GetOidcClient(identityAuthority);
                    if (oidcClient == null)
                    {
                        return TokenInfo.Empty;
                    }

                    var loginResult = await oidcClient.LoginAsync(new LoginRequest());

                    if (loginResult.IsError)
                    {
                        _log.Error($"Failed to login using IdentityUrl {IdentityUrl} : {loginResult.Error}");
                        return TokenInfo.Empty;
                    }

                    // The authentication time becomes the token's creation time and the access
                    // token expiration its end of validity.
                    return TokenInfo.Create(loginResult.AccessToken, loginResult.RefreshToken, 
                        loginResult.AuthenticationTime, loginResult.AccessTokenExpiration, 
                        identityAuthority);
                }
                catch (Exception e)
                {
                    Nornenia.Unify.Common.Extensions.Exception(_log, e, $"Identity.Login failed");
                    return TokenInfo.Empty;
                }
            });

        }

        /// <summary>
        /// The stored token is cleared only after the OIDC logout succeeds; on failure it stays in
        /// place and is returned with Failed.
        /// </summary>
        public async Task<IdentityLoginResult> Logout()
        {
            // Remove both the refresh token and the access token from the environment
            TokenInfo token = ReadTokenFromRegistry();

            try
            {
                // Logs out at the issuer that produced the stored token, falling back to the
                // configured URL when no issuer is known.
                var oidcClient = GetOidcClient(token.Issuer??IdentityUrl.Value);
                if (oidcClient == null)
                {
                    return new(IdentityLoginSuccessValues.Failed, token);
                }

                await oidcClient.LogoutAsync();
            }
            catch (Exception e)
            {
                Nornenia.Unify.Common.Extensions.Exception(_log, e, $"Identity.Logout failed");
                return new(IdentityLoginSuccessValues.Failed, token);
            }
            SaveTokenToRegistry(TokenInfo.Empty);
            return new(IdentityLoginSuccessValues.LoggedOut, TokenInfo.Empty);
        }

        /// <summary>
        /// Builds a new client on every call. If construction throws, the error is logged and a
        /// message box names the URL and its configuration source; callers treat the null return as
        /// failure.
        /// </summary>
        private OidcClient? GetOidcClient(string? identityAuthority)
        {
            try
            {
                _oidcClient = new OidcClient(GetOidcClientOptions(identityAuthority));
                return _oidcClient;
            }
            catch (Exception e)
            {
                Nornenia.Unify.Common.Extensions.Exception(_log, e, $"Error preparing OidcClient for {IdentityUrl}");
                CommonService.MessageBoxHelper.ShowFailure(Owner, string.Format(Localization.Identity_PrepareFailed, IdentityUrl.Value, IdentityUrl.Source));
                return null;
            }
        }

        private OidcClientOptions GetOidcClientOptions(string? identityAuthentity)
        {
            // UriBuilder turns the configured text into a complete URI string, adding a default
            // scheme when none is given.
            var builder = new UriBuilder(identityAuthentity);
            var identityUrl = builder.Uri.ToString();
            return new OidcClientOptions
            {
                Authority = identityUrl,
                ClientId = "cyroRel.Client",
                RedirectUri = "http://localhost/cyroRel.Client.WPF",
                Scope = "openid offline_access cyroRel.Core.API",
                FilterClaims = false,
                Browser = Browser
            };
        }
    }
}
