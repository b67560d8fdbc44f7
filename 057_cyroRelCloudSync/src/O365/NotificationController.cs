/*
 * Receives webhook calls for Microsoft Graph change notifications and turns them into queued sync
 * work. A POST with a validationToken query value answers the subscription validation handshake by
 * echoing the token back HTML-encoded. A POST without one parses the body as a
 * ChangeNotificationCollection and enqueues one SyncRequest per notification on the shared
 * ISyncCloudTaskQueue. GET only returns a test message. Caller address details are gathered for
 * the log only when Information logging is enabled.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace cyroRel.CloudSync.O365
{
    [Route("api/[controller]")]
    [ApiController]
    public class NotificationController : Controller
    {
        private readonly ISyncCloudTaskQueue _notificationQueue;
        private readonly ILogger              _logger;
        public NotificationController(ISyncCloudTaskQueue notificationQueue, ILogger<NotificationController> logger)
        {
            _logger = logger;
            _notificationQueue = notificationQueue;
        }

        /// <summary>
        /// Builds the log text from the connection's remote IP, then appends the Host and
        /// X-Forwarded-For headers when present; any exception is logged and the text built so far
        /// is returned.
        /// </summary>
        private string GetRemoteIpForLog()
        {
            var sb = new StringBuilder();
            try
            {
                sb.Append(HttpContext?.Connection?.RemoteIpAddress);
                var host = HttpContext?.Request?.Headers["host"];
                if (!string.IsNullOrEmpty(host))
                {
                    sb.Append(CultureInfo.InvariantCulture, $" (host {host})");
                }
                var ip = HttpContext?.Request?.Headers["X-Forwarded-For"];
                if (!string.IsNullOrEmpty(ip))
                    sb.Append(CultureInfo.InvariantCulture, $" (forwarded {ip})");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "GetRemoteIpForLog failed");
            }
            return sb.ToString();
        }

        [HttpGet]
        // GET: Validation verifies whether this controller is able to respond at this endpoint.
        public IActionResult Get([FromQuery] string validationToken = null)
        {
            // The token is HTML-encoded before it goes into the plain-text response, so any markup
            // in the query value comes back as entities.
            string encodedToken = WebUtility.HtmlEncode(validationToken);
            var response = "This is the notification test! Please use \"POST\" for calling!\r\nFound Token (validationToken): " + encodedToken;

            // The IsEnabled check keeps GetRemoteIpForLog from running when its output would be
            // thrown away.
            if (_logger.IsEnabled(LogLevel.Information))
            {
                var remote = GetRemoteIpForLog();
                _logger.LogInformation("Notification called with {method} token: {validationToken}, IP: {remoteIp}", "GET",
                    validationToken, remote);
            }

            return Content(response);
        }

        [HttpPost]
        public async Task<IActionResult> Listen([FromQuery] string validationToken = null)
        {
            if (_logger.IsEnabled(LogLevel.Information))
            {
                var remote = GetRemoteIpForLog();
                _logger.LogInformation("Notification called with {method} token: {validationToken}, IP: {remoteIp}", "POST",
                    validationToken, remote);
            }

            // No token means an actual notification delivery; a non-empty token means Graph is
            // validating the endpoint.
            if (string.IsNullOrEmpty(validationToken))
            {
                try
                {
                    var opt = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                    // Enum fields in the payload are accepted as camelCase strings or as integers,
                    // and property names match regardless of case.
                    opt.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, allowIntegerValues: true));
                    var collection = await JsonSerializer.DeserializeAsync<Microsoft.Graph.Models.ChangeNotificationCollection>(
                        Request.Body, opt);
                    // If the body deserializes to null or has no Value list, the exception is
                    // caught below; notifications already enqueued before a failure stay in the
                    // queue.
                    foreach (Microsoft.Graph.Models.ChangeNotification notification in collection.Value)
                    {
                        var sync = new SyncRequest(SyncType.SyncSubscription)
                        {
                            SubscriptionId = notification.SubscriptionId?.ToString("d", CultureInfo.InvariantCulture),
                            TenantId = notification.TenantId,
                            ClientState = notification.ClientState,
                            Resource = notification.Resource
                        };
                        _notificationQueue.Enqueue(sync);
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "ParsingNotification failed: '{validationToken}'", validationToken);
                }

                // 202 is returned whether or not parsing succeeded, so a failure shows only in the
                // log.
                return Accepted();
            }
            _logger.LogTrace("Validating a token: '{validationToken}'", validationToken);
            // Echoing the token back is the answer to the validation request.
            return Content(WebUtility.HtmlEncode(validationToken));
        }
    }

    /// <summary>
    /// Carries one unit of sync work. The request type is fixed at construction, and TenantId,
    /// ClientState and Resource can only be set from within this assembly.
    /// </summary>
    public class SyncRequest
    {
        public SyncRequest(SyncType type)
        {
            RequestType = type;
        }

        public SyncType RequestType   { get; }
        public string SubscriptionId { get; set; }
        public Guid? TenantId     { get; internal set; }
        public string ClientState      { get; internal set; }
        public string Resource      { get; internal set; }

        public override string ToString()
        {
            // Only subscription requests print their identifying fields; any other type prints
            // just the type.
            if (RequestType == SyncType.SyncSubscription)
            {
                return $"SyncRequest: RequestType:{RequestType}, TenantId: {TenantId}, SubscriptionId: {SubscriptionId},  Resource: {Resource}, ClientState: {ClientState}";
            }

            return $"SyncRequest: RequestType:{RequestType}";
        }

    }
}
