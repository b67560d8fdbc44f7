/*
 * Base class for wrappers around a generated API accessor, running each call inside a retry loop.
 * WithApi, in both its void and result-returning forms, first fetches a token when a fetcher
 * exists and the current token is not known to be valid, then invokes the delegate. HandleApiError
 * decides for ApiExceptions whether to retry at once: after renewing the token on a 401, or on a
 * temporary 5xx. Any other failure goes to HandleError, which waits and loops while tries remain,
 * or else logs, calls Failed and throws. The template constructor shares the logger,
 * configuration, accessor and fetcher, and swaps only the impersonation user.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.API.Common;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;

namespace cyroRel.Core.AdminAPI.Extensions.Access
{
    public abstract class BaseAPI<TApi> where TApi : class, IApiAccessor
    {
        /// <summary>
        /// This is the number of attempts per call. retry starts at 5 and is decremented before
        /// each attempt, so attempt 5 runs with retry 0. If that attempt fails, the call throws
        /// instead of looping again.
        /// </summary>
        private const int _apiRetries = 5;

        protected readonly ILogger _log;
        protected readonly Configuration _configuration;
        protected readonly TApi _api;
        protected readonly IAccessTokenFetcher _accessTokenFetcher;
        
        internal TApi Api => _api;

        public string ImpersonationUser { get; }

        protected BaseAPI(ILogger log, Configuration configuration, TApi api, IAccessTokenFetcher accessTokenFetcher, string impersonationUser)
        {
            _log = log;
            // The configuration and the accessor are required. The token fetcher may be null,
            // which turns off token fetching and 401 recovery.
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            if (api == null)
            {
                throw new ArgumentNullException(nameof(api));
            }
            _api = api;
            _accessTokenFetcher = accessTokenFetcher;
            ImpersonationUser = impersonationUser;
        }

        protected BaseAPI(BaseAPI<TApi> template, string impersonationUser)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }
            _log = template._log;
            _configuration = template._configuration;
            _api = template._api;
            _accessTokenFetcher = template._accessTokenFetcher;
            ImpersonationUser = impersonationUser;
        }

        /// <summary>
        /// The token fetcher is optional. Without it there is no pre-fetch and no token renewal on
        /// 401.
        /// </summary>
        protected bool CanFetchAccessToken => _accessTokenFetcher != null;

        protected async Task WithApi(Func<Task> action, [CallerMemberName] string apiName = null)
        {
            Exception ex;
            var retry = _apiRetries;
            var totalTries = 0;

            // A null IsTokenValid counts as not valid. The token returned by this non-forced fetch
            // is not stored here.
            if (CanFetchAccessToken && !_accessTokenFetcher.IsTokenValid.GetValueOrDefault())
            {
                await _accessTokenFetcher.GetToken(false);
            }
            
            while (true)
            {
                try
                {
                    // Both counters change before the call, so the handlers see the attempt number
                    // and the tries left after this one.
                    totalTries++;
                    retry--;
                    await action();
                    break;
                }
                catch (ApiException ex1)
                {
                    // HandleApiError may overwrite retry: it sets 1 after a token renewal and 0
                    // when it declines. A required retry skips HandleError and its delay.
                    var (retryRequired, newRetry) = await HandleApiError(ex1, retry, totalTries, apiName);
                    retry = newRetry;

                    if (retryRequired)
                    {
                        continue;
                    }
                    
                    // A declined ApiException reaches HandleError with retry 0, so it is logged
                    // and thrown without further attempts.
                    ex = ex1;
                }
                catch (Exception ex2)
                {
                    ex = ex2;
                }
                // This either waits 250 ms and loops, or throws, which is the only way out of the
                // loop besides success.
                await HandleError(ex, retry, totalTries, apiName);
            }
        }

        protected async Task<T> WithApi<T>(Func<Task<T>> func, [CallerMemberName] string apiName = null)
        {
            Exception ex;
            var retry = _apiRetries;
            var totalTries = 0;

            if (CanFetchAccessToken && !_accessTokenFetcher.IsTokenValid.GetValueOrDefault())
            {
                await GetNewAccessToken(false).ConfigureAwait(false);
            }
            
            while (true)
            {
                try
                {
                    totalTries++;
                    retry--;
                    return await func().ConfigureAwait(false);
                }
                catch (ApiException ex1)
                {
                    var (retryRequired, newRetry) = await HandleApiError(ex1, retry, totalTries, apiName).ConfigureAwait(false);
                    retry = newRetry;

                    if (retryRequired)
                    {
                        continue;
                    }

                    ex = ex1;
                }
                catch (Exception ex2)
                {
                    ex = ex2;
                }
                await HandleError(ex, retry, totalTries, apiName).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Example: a 401 on attempt 1 with a fetcher present. retry was 4 and becomes 1, the token
        /// is renewed, and the call runs again at once. Attempt 2 brings retry to 0, so a second
        /// 401 returns (false, 0) and is thrown. A 503 keeps retry unchanged and retries without
        /// delay. Other 4xx codes, and a 500, return (false, 0).
        /// </summary>
        private async Task<(bool retryRequired, int retry)> HandleApiError(ApiException ex, int retry, int totalTries, string apiName)
        {
            if (retry > 0)
            {
                switch (ex.ErrorCode)
                {
                    case (int)HttpStatusCode.Unauthorized:
                        if (CanFetchAccessToken)
                        {
                            await Task.Delay(500);
                            retry = 1; //we can retry once cause we renewed AccessToken
                            _log.WithWarning("Error calling {apiName} - fetching new token and retrying {retry} on HTTP-401/Unauthorized").Args(apiName, totalTries).Log();
                            var newAccessToken = await GetNewAccessToken(true).ConfigureAwait(false);
                            // The accessor gets a fresh Configuration holding only the old base
                            // path and the new token. Exceptions from the token fetch escape
                            // WithApi directly, because they are thrown inside the catch block.
                            _api.Configuration = await ApiUtils.Instance.CreateAccessTokenConfig(_api.Configuration.BasePath, newAccessToken, _log);
                            return (true, retry);
                        }
                        break;
                    default:
                        if (ex.ErrorCode >= 500)
                        {
                            if (IsTemporaryServerError(ex.ErrorCode))
                            {
                                _log.WithWarning("Error calling {apiName} - retrying {retry} on HTTP-{errorCode}").Args(apiName, totalTries, ex.ErrorCode).Log();
                                return (true, retry);
                            }
                            
                            _log.WithWarning("Error calling {apiName} - not retrying on HTTP-{errorCode}").Args(apiName, ex.ErrorCode).Log();
                        }
                        break;
                }
            }
            
            return(false, 0);
        }

        private async Task<string> GetNewAccessToken(bool forceNewToken)
        {
            try
            {
                return await _accessTokenFetcher.GetToken(forceNewToken).ConfigureAwait(false);
            }
            catch (TokenResponseException ex)
            {
                var statusCode = ex.StatusCode.GetValueOrDefault();
                // A BadRequest from the token endpoint is reported as 401. A missing status code
                // becomes error code 0.
                throw new ApiException((int)(statusCode == HttpStatusCode.BadRequest ? HttpStatusCode.Unauthorized : statusCode), ex.Message, ex, null);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only 502, 503 and 504 count as temporary. 500, 501 and other 5xx codes are not retried.
        /// </summary>
        private static bool IsTemporaryServerError(int errorCode)
        {
            return errorCode == (int) HttpStatusCode.BadGateway ||
                   errorCode == (int) HttpStatusCode.ServiceUnavailable ||
                   errorCode == (int) HttpStatusCode.GatewayTimeout;
        }

        private async Task HandleError(Exception ex, int retry, int totalTries, string apiName)
        {
            if (retry > 0)
            {
                _log.WithWarning("Error calling {apiName} - retrying {retry}: {message}").Args(apiName, totalTries, FormatMessage(ex)).Exception(ex).Log();
                await Task.Delay(250); // short delay before retrying (e.g. to allow short server outage or network glitch)
            }
            else
            {
                // The {retry} placeholder receives totalTries. After five failed attempts the
                // message reads "after 5 retries", while a failure on the first attempt gets the
                // shorter form.
                var context = (totalTries > 1 ? _log.WithError("Error calling {apiName} (after {retry} retries): {message}").Args(apiName, totalTries, FormatMessage(ex)) : _log.WithError("Error calling {apiName}: {message}").Args(apiName, FormatMessage(ex)));
                var result = context.Exception(ex).Log();
                // Failed receives the logged message right before the throw, once per call that
                // finally fails.
                Failed(result.Message, ex);

                if (ex is ApiException apiException)
                {
                    // ApiExceptions surface as ApiException with the original as inner exception.
                    // Any other error is rethrown as Exception with the message and exception
                    // taken from the log result.
                    throw CreateApiException(result.Message, apiException);
                }
                throw new Exception(result.Message, result.Exception);
            }
        }

        private static ApiException CreateApiException(string message, ApiException innerException)
        {
            return (innerException?.Headers?.Any()).GetValueOrDefault() 
                ? new ApiException(message, innerException) 
                : new ApiException(message, innerException);
        }

        /// <summary>
        /// For ApiExceptions the server's code and content are appended, for example "… (Server
        /// returned: HTTP-404 &lt;content&gt;, Source: …)". A null non-API exception yields null.
        /// </summary>
        private string FormatMessage(Exception ex)
        {
            if (ex is ApiException aex)
            {
                return aex.ErrorContent != null
                    ? $"{aex.Message.FormatValue()} (Server returned: HTTP-{aex.ErrorCode} {aex.ErrorContent}, Source: {aex.Source})"
                    : $"{aex.Message.FormatValue()} (Server returned: HTTP-{aex.ErrorCode}, Source: {aex.Source})";
            }
            else
            {
                return ex?.Message;
            }
        }

        /// <summary>
        /// Override this to observe final failures. It is not called for attempts that are retried.
        /// </summary>
        protected virtual void Failed(string message, Exception error)
        {
        }
    }
}
