using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using cyroRel.Core.API.Api;
using cyroRel.Core.API.Client;

// ReSharper disable once CheckNamespace
namespace cyroRel.Core.API.Extensions;

public static class CalendarsExtensions
{
  /// <summary>
  /// Asynchronously retrieves calendar data using a specified calendar token
  /// by invoking underlying API with retry logic and handling HTTP response status codes appropriately.
  /// </summary>
  /// <param name="api">An instance of <see cref="CalendarsApi"/> used to interact with calendar data.</param>
  /// <param name="calToken">A string representing the token necessary for accessing calendar data. Must not be null or empty.</param>
  /// <param name="log">An optional <see cref="ILogger"/> instance for logging operations. Defaults to null if not provided.</param>
  /// <returns>A task representing the asynchronous operation. The task result contains the retrieved calendar data as a <see cref="string"/>.</returns>
  /// <exception cref="ApiException">Thrown when the API request fails for some reason such as network issues or unsuccessful HTTP status codes.</exception>
  /// <remarks>
  /// Resolves getCalendarAsync not returning (Task) Data.
  /// Replace `var string result = await api.getCalendarAsync` with `var string result = await api.GetCalendarAsyncFixed`
  /// </remarks>
  public static async Task<string> GetCalendarAsyncFixed(this CalendarsApi api, string calToken, ILogger log = null)
  {
    // A new helper is created per call, so no retry state carries over between calls.
    var apiHelp = new ApiHelper<CalendarsApi>(api, log);
    var response = await apiHelp.WithApi(() => InternalGetCalendarAsyncWithHttpInfo(api, calToken), nameof(GetCalendarAsyncFixed));
    // Only 200 counts as success; any other status, including other 2xx codes, is thrown as an
    // ApiException carrying the response's error text.
    if ((int)response.StatusCode == 200)
      return response.Data;

    throw new ApiException((int)response.StatusCode, response.ErrorText);
  }
  
  /// <summary>
  /// Asynchronously retrieves calendar data from the API endpoint using the provided calendar token,
  /// and constructs an API response containing the retrieved data, HTTP status code, and headers.
  /// </summary>
  /// <param name="_api">An instance of <see cref="CalendarsApi"/> used to interact with calendar data.</param>
  /// <param name="calToken">A string representing the token necessary for accessing calendar data. Must not be null or empty.</param>
  /// <returns>
  /// A task representing the asynchronous operation. The task result contains an
  /// <see cref="ApiResponse{T}"/> object holding the calendar data as text, which can be parsed
  /// with the ical.net library.
  /// </returns>
  /// <remarks>
  /// Warning: This is an internal helper method and should not be used for other purposes.
  /// Use GetCalendarAsyncFixed instead.
  /// </remarks>
  /// <seealso href="https://github.com/ical-org/ical.net"/>
  // ReSharper disable once InconsistentNaming
  private static async Task<ApiResponse<string>> InternalGetCalendarAsyncWithHttpInfo(CalendarsApi _api, string calToken)
  {
    var path = _api.GetBasePath();
    // The base path is normalised to end in one slash so the relative segment joins cleanly.
    path = path.EndsWith("/", StringComparison.OrdinalIgnoreCase) ? path : path + "/";
    // The token is escaped so reserved characters cannot break the query string.
    var regUrl = $"{path}api/v1/cals?calToken={Uri.EscapeDataString(calToken)}";
    
    var request = WebRequest.Create(regUrl);
    // An exception thrown here, for a failed request or error status, propagates into WithApi's
    // retry handling.
    var response = (HttpWebResponse)await request.GetResponseAsync();

    // Headers are copied before the body is read so they are returned even if reading fails.
    var responseHeaders = new Multimap<string, string>();
    foreach (var headerName in response.Headers.AllKeys)
      responseHeaders.Add(headerName, response.Headers.GetValues(headerName));
    
    try
    {
      await using Stream stream = response.GetResponseStream();
      using var reader = new StreamReader(stream);
      var responseText = await reader.ReadToEndAsync();
      return new ApiResponse<string>(response.StatusCode, responseHeaders, responseText);
    }
    catch (Exception)
    {
      // Ignored, this to maintain the current behavior.
    }

    return new ApiResponse<string>(response.StatusCode, responseHeaders, null);
  }
}
