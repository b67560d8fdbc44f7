using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using cyroRel.Core.API.Api;
using cyroRel.Core.API.Client;

namespace cyroRel.Core.API.Extensions;

public class ApiHelper<TApi> where TApi : class
{
  private const int _apiRetries = 3;
  protected readonly ILogger _log;
  protected readonly TApi _api;

  public ApiHelper(TApi api, ILogger log)
  {
    _log = log;
    _api = api ?? throw new ArgumentNullException(nameof(api));
  }
  
  /// <summary>
  /// Executes a given asynchronous action with retry logic for handling transient errors from an API.
  /// </summary>
  /// <param name="action">The asynchronous action to be executed.</param>
  /// <param name="apiName">The name of the API being called. This is automatically filled with the caller's member name if not explicitly provided.</param>
  /// <returns>A task that represents the asynchronous operation.</returns>
  /// <exception cref="Exception">Throws any exceptions that occur during the execution of the action, after exhausting retries or when non-retryable exceptions are encountered.</exception>
  public async Task WithApi(Func<Task> action, [CallerMemberName] string apiName = null)
  {
    Exception error = null;
    // Each pass spends one unit before the call, so with 3 the action runs at most three times:
    // two retries, then the third failure is thrown.
    var retry = _apiRetries;
    var totalTries = 0;
    
    while (true)
    {
      try
      {
        totalTries++;
        retry--;
        // The action may run more than once, so it must tolerate repeating side effects of a
        // failed attempt.
        await action.Invoke();
        break;
      }
      catch (ApiException ex)
      {
        (var success, retry) = await HandleApiError(ex, retry, totalTries, apiName);
        // Temporary server errors restart the loop at once, skipping HandleError and its 250 ms
        // delay.
        if (success)
          continue;
        
        error = ex;
      }
      catch (Exception ex)
      {
        error = ex;
      }
      
      // This either waits and returns, letting the loop try again, or throws; it never ends the
      // loop normally.
      await HandleError(error, retry, totalTries, apiName);
      error = null;
    }
  }
  
  /// <summary>
  /// Executes a given asynchronous function with retry logic for handling transient errors from an API.
  /// </summary>
  /// <typeparam name="T">The type of the result returned by the function.</typeparam>
  /// <param name="func">The asynchronous function to be executed.</param>
  /// <param name="apiName">The name of the API being called. This is automatically filled with the caller's member name if not explicitly provided.</param>
  /// <returns>A task that represents the asynchronous operation, containing the result of the function call.</returns>
  /// <exception cref="Exception">Throws any exceptions that occur during the execution of the function, after exhausting retries or when non-retryable exceptions are encountered.</exception>
  public async Task<T> WithApi<T>(Func<Task<T>> func, [CallerMemberName] string apiName = null)
  {
    Exception error = null;
    var retry = _apiRetries;
    var totalTries = 0;
    
    while (true)
    {
      try
      {
        totalTries++;
        retry--;
        return await func.Invoke();
      }
      catch (ApiException ex)
      {
        (var success, retry) = await HandleApiError(ex, retry, totalTries, apiName);
        if (success)
          continue;
          
        error = ex;
      }
      catch (Exception ex)
      {
        error = ex;
      }
      
      await HandleError(error, retry, totalTries, apiName);
      error = null;
    }
  }

  // Handle ApiException with specific retry logic
  private Task<(bool success, int retry)> HandleApiError(ApiException ex, int retry, int totalTries, string apiName)
  {
    // With no budget left, the error goes to HandleError, which throws.
    if (retry <= 0)
      return Task.FromResult((false, retry));

    // An unauthorised call will not succeed on repeat, so the budget is cleared.
    if (ex.ErrorCode == 401)
    {
      return Task.FromResult((false, 0));
    }
    
    // Codes below 500 other than 401 keep the remaining budget and are retried by HandleError
    // after a delay.
    if (ex.ErrorCode >= 500)
    {
      if (IsTemporaryServerError(ex.ErrorCode))
      {
        // The {retry} placeholder receives totalTries, the attempt number, not the remaining
        // count.
        _log?.LogWarning("Error calling {apiName} - retrying {retry} on HTTP-{errorCode}", apiName, totalTries, ex.ErrorCode);
        return Task.FromResult((true, retry));
      }
      
      _log?.LogWarning("Error calling {apiName} - not retrying on HTTP-{errorCode}", apiName, ex.ErrorCode);
      return Task.FromResult((false, 0));
    }

    return Task.FromResult((false, retry));
  }

  private static bool IsTemporaryServerError(int errorCode)
  {
    return errorCode is 
      (int)HttpStatusCode.BadGateway or 
      (int)HttpStatusCode.ServiceUnavailable or 
      (int)HttpStatusCode.GatewayTimeout;
  }

  // Handle the generic error (common for both ApiException and general Exception)
  private async Task HandleError(Exception ex, int retry, int totalTries, string apiName)
  {
    // Any exception that is not an ApiException, as well as any ApiException with budget left,
    // arrives here and is retried while budget remains.
    if (retry > 0)
    {
      _log?.LogWarning("Error calling {apiName} - retrying {retry}: {message}. {error}", apiName, totalTries,
        FormatMessage(ex), ex);
      await Task.Delay(250);
      return;
    }

    string message;
    // For example, a third failed attempt reports "after 3 retries", counting all attempts
    // including the first.
    if (totalTries > 1)
    {
      _log?.LogError("Error calling {apiName} (after {retry} retries): {message}. {error}", apiName, totalTries,
        FormatMessage(ex), ex);
      // Failed is called before the throw, so an override sees every final failure exactly once.
      Failed(message = $"Error calling {apiName} (after {totalTries} retries): {FormatMessage(ex)}.", ex);
    }
    else
    {
      _log?.LogError("Error calling {apiName}: {message}, {error}", apiName, FormatMessage(ex), ex);
      Failed(message = $"Error calling {apiName}: {FormatMessage(ex)}", ex);
    }

    // Keeping the ApiException type lets callers still catch it and read its headers; any other
    // error is wrapped in a plain Exception.
    if (ex is ApiException apiException)
    {
      // preserve headers
      throw CreateApiException(message, apiException);
    }

    throw new Exception(message, ex);
  }

  private static ApiException CreateApiException(string message, ApiException innerException)
  {
    var error = new ApiException(message, innerException);
    // Headers are copied only when there are some and the new exception exposes a settable header
    // collection.
    if (innerException?.Headers?.Any() == true && error is IHasApiResponseHeaders errorWithHeaders)
      errorWithHeaders.Headers = innerException.Headers;
    return error;
  }

  // Common method for handling formatting of exception messages
  private string FormatMessage(Exception ex)
  {
    if (ex is ApiException apiEx)
    {
      if (apiEx.ErrorContent != null)
        return $"{apiEx.Message} (Server returned: HTTP-{apiEx.ErrorCode} {apiEx.ErrorContent}, Source: {apiEx.Source})";

      return $"{apiEx.Message} (Server returned: HTTP-{apiEx.ErrorCode}, Source: {apiEx.Source})";
    }
    
    // A null exception yields a null message.
    return ex?.Message;
  }

  // Virtual method for failure reporting
  protected virtual void Failed(string message, Exception error)
  {
    // to be overridden by inheritor
  }
}
