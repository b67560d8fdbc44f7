// Stand-in for tusdotnet (not served by any registry): the tus 1.0.0 endpoint (core, creation,
// creation-with-upload, termination, expiration) as middleware.
using System.Globalization;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using tusdotnet.Interfaces;
using tusdotnet.Models;
using tusdotnet.Models.Configuration;
using tusdotnet.Models.Expiration;

namespace tusdotnet
{
    public static class TusAppBuilderExtensions
    {
        /// <summary>
        /// Serves the tus endpoint; the configuration factory runs for every request and requests
        /// outside its UrlPath go on to the next middleware.
        /// </summary>
        public static IApplicationBuilder UseTus(this IApplicationBuilder builder, Func<HttpContext, Task<DefaultTusConfiguration>> configFactory)
        {
            ArgumentNullException.ThrowIfNull(builder);
            ArgumentNullException.ThrowIfNull(configFactory);
            return builder.Use(async (context, next) =>
            {
                var config = await configFactory(context);
                if (config?.Store == null || string.IsNullOrEmpty(config.UrlPath) || !TusProtocol.TryGetFileId(context, config.UrlPath, out var fileId))
                {
                    await next(context);
                    return;
                }
                if (!await TusProtocol.HandleAsync(context, config, fileId))
                    await next(context);
            });
        }
    }

    internal static class TusProtocol
    {
        private const string Version = "1.0.0";
        private const string OffsetContentType = "application/offset+octet-stream";

        /// <summary>True for UrlPath itself (fileId null) and for UrlPath/&lt;id&gt;.</summary>
        public static bool TryGetFileId(HttpContext context, string urlPath, out string fileId)
        {
            fileId = null;
            var path = (context.Request.Path.Value ?? string.Empty).TrimEnd('/');
            var basePath = urlPath.TrimEnd('/');
            if (!path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                return false;
            var rest = path.Substring(basePath.Length);
            if (rest.Length == 0)
                return true;
            if (rest[0] != '/' || rest.IndexOf('/', 1) >= 0)
                return false;
            fileId = rest.Substring(1);
            return true;
        }

        /// <summary>False when the method is none of tus's (the request goes on).</summary>
        public static async Task<bool> HandleAsync(HttpContext context, DefaultTusConfiguration config, string fileId)
        {
            var request = context.Request;
            var method = request.Headers["X-HTTP-Method-Override"].FirstOrDefault() ?? request.Method;
            method = method.ToUpperInvariant();

            var intent = (method, fileId == null) switch
            {
                ("OPTIONS", _) => IntentType.GetOptions,
                ("POST", true) => IntentType.CreateFile,
                ("HEAD", false) => IntentType.GetFileInfo,
                ("PATCH", false) => IntentType.WriteFile,
                ("DELETE", false) => IntentType.DeleteFile,
                _ => IntentType.NotApplicable
            };
            if (intent == IntentType.NotApplicable)
                return false;

            var response = context.Response;
            response.Headers["Tus-Resumable"] = Version;

            if (intent != IntentType.GetOptions && request.Headers["Tus-Resumable"].FirstOrDefault() != Version)
            {
                response.Headers["Tus-Version"] = Version;
                response.StatusCode = (int)HttpStatusCode.PreconditionFailed;
                return true;
            }

            var events = config.Events ?? new Events();
            var cancellationToken = context.RequestAborted;

            if (events.OnAuthorizeAsync != null)
            {
                var authorize = new AuthorizeContext { FileId = fileId, Store = config.Store, HttpContext = context, CancellationToken = cancellationToken, Intent = intent };
                await events.OnAuthorizeAsync(authorize);
                if (authorize.HasFailed)
                {
                    await FailAsync(response, authorize.StatusCode, authorize.ErrorMessage);
                    return true;
                }
            }

            try
            {
                switch (intent)
                {
                    case IntentType.GetOptions:
                        response.Headers["Tus-Version"] = Version;
                        // The stub sends a fixed extension list, adding termination only for a
                        // termination store; tusdotnet builds Tus-Extension from the store's
                        // interfaces and also lists checksum, concatenation and
                        // creation-defer-length for stores that implement them.
                        response.Headers["Tus-Extension"] = config.Store is ITusTerminationStore
                            ? "creation,creation-with-upload,termination,expiration"
                            : "creation,creation-with-upload,expiration";
                        if (config.MaxAllowedUploadSizeInBytes != null)
                            response.Headers["Tus-Max-Size"] = config.MaxAllowedUploadSizeInBytes.Value.ToString(CultureInfo.InvariantCulture);
                        response.StatusCode = (int)HttpStatusCode.NoContent;
                        break;
                    case IntentType.CreateFile:
                        await CreateAsync(context, config, events);
                        break;
                    case IntentType.GetFileInfo:
                        await HeadAsync(context, config, fileId);
                        break;
                    case IntentType.WriteFile:
                        await PatchAsync(context, config, events, fileId);
                        break;
                    case IntentType.DeleteFile:
                        await DeleteAsync(context, config, events, fileId);
                        break;
                }
            }
            catch (TusStoreException exception)
            {
                if (!response.HasStarted)
                    await FailAsync(response, HttpStatusCode.BadRequest, exception.Message);
            }
            return true;
        }

        private static async Task CreateAsync(HttpContext context, DefaultTusConfiguration config, Events events)
        {
            var request = context.Request;
            var response = context.Response;
            var cancellationToken = context.RequestAborted;
            if (config.Store is not ITusCreationStore creationStore)
            {
                await FailAsync(response, HttpStatusCode.MethodNotAllowed, "Store does not support creation");
                return;
            }
            // Upload-Length is always required here: unlike tusdotnet, this stub does not accept
            // Upload-Defer-Length, so a creation without a known length gets 400.
            if (!long.TryParse(request.Headers["Upload-Length"].FirstOrDefault(), NumberStyles.None, CultureInfo.InvariantCulture, out var uploadLength))
            {
                await FailAsync(response, HttpStatusCode.BadRequest, "Missing Upload-Length header");
                return;
            }
            if (config.MaxAllowedUploadSizeInBytes != null && uploadLength > config.MaxAllowedUploadSizeInBytes)
            {
                await FailAsync(response, HttpStatusCode.RequestEntityTooLarge, $"Header Upload-Length exceeds the server's max file size.");
                return;
            }

            var rawMetadata = request.Headers["Upload-Metadata"].FirstOrDefault();
            Dictionary<string, Metadata> metadata;
            try
            {
                metadata = Metadata.Parse(rawMetadata);
            }
            catch (FormatException exception)
            {
                await FailAsync(response, HttpStatusCode.BadRequest, exception.Message);
                return;
            }

            if (events.OnBeforeCreateAsync != null)
            {
                var before = new BeforeCreateContext { Store = config.Store, HttpContext = context, CancellationToken = cancellationToken, Metadata = metadata, UploadLength = uploadLength };
                await events.OnBeforeCreateAsync(before);
                if (before.HasFailed)
                {
                    await FailAsync(response, before.StatusCode, before.ErrorMessage);
                    return;
                }
            }

            var fileId = await creationStore.CreateFileAsync(uploadLength, rawMetadata, cancellationToken);
            var expires = await SetExpirationAsync(config, fileId, cancellationToken);

            if (events.OnCreateCompleteAsync != null)
            {
                await events.OnCreateCompleteAsync(new CreateCompleteContext { FileId = fileId, Store = config.Store, HttpContext = context, CancellationToken = cancellationToken, Metadata = metadata, UploadLength = uploadLength });
            }

            long? offset = null;
            if (IsOffsetContent(request) && uploadLength > 0)
            {
                await config.Store.AppendDataAsync(fileId, request.Body, cancellationToken);
                offset = await config.Store.GetUploadOffsetAsync(fileId, cancellationToken);
                expires = await SlideExpirationAsync(config, fileId, expires, cancellationToken);
                if (offset == uploadLength)
                    await FileCompleteAsync(context, config, events, fileId);
            }

            response.Headers["Location"] = config.UrlPath.TrimEnd('/') + "/" + fileId;
            if (offset != null)
                response.Headers["Upload-Offset"] = offset.Value.ToString(CultureInfo.InvariantCulture);
            if (expires != null)
                response.Headers["Upload-Expires"] = expires.Value.ToString("R", CultureInfo.InvariantCulture);
            response.StatusCode = (int)HttpStatusCode.Created;
        }

        private static async Task HeadAsync(HttpContext context, DefaultTusConfiguration config, string fileId)
        {
            var response = context.Response;
            var cancellationToken = context.RequestAborted;
            response.Headers["Cache-Control"] = "no-store";
            if (!await ExistsAndNotExpiredAsync(config, fileId, cancellationToken))
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }
            var length = await config.Store.GetUploadLengthAsync(fileId, cancellationToken);
            if (length != null)
                response.Headers["Upload-Length"] = length.Value.ToString(CultureInfo.InvariantCulture);
            response.Headers["Upload-Offset"] = (await config.Store.GetUploadOffsetAsync(fileId, cancellationToken)).ToString(CultureInfo.InvariantCulture);
            if (config.Store is ITusCreationStore creationStore)
            {
                var metadata = await creationStore.GetUploadMetadataAsync(fileId, cancellationToken);
                if (!string.IsNullOrEmpty(metadata))
                    response.Headers["Upload-Metadata"] = metadata;
            }
            var expires = config.Store is ITusExpirationStore expirationStore ? await expirationStore.GetExpirationAsync(fileId, cancellationToken) : null;
            if (expires != null)
                response.Headers["Upload-Expires"] = expires.Value.ToString("R", CultureInfo.InvariantCulture);
            response.StatusCode = (int)HttpStatusCode.OK;
        }

        private static async Task PatchAsync(HttpContext context, DefaultTusConfiguration config, Events events, string fileId)
        {
            var request = context.Request;
            var response = context.Response;
            var cancellationToken = context.RequestAborted;
            if (!IsOffsetContent(request))
            {
                await FailAsync(response, HttpStatusCode.UnsupportedMediaType, $"Content-Type must be '{OffsetContentType}'");
                return;
            }
            if (!long.TryParse(request.Headers["Upload-Offset"].FirstOrDefault(), NumberStyles.None, CultureInfo.InvariantCulture, out var clientOffset))
            {
                await FailAsync(response, HttpStatusCode.BadRequest, "Missing Upload-Offset header");
                return;
            }
            if (!await ExistsAndNotExpiredAsync(config, fileId, cancellationToken))
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }
            var offset = await config.Store.GetUploadOffsetAsync(fileId, cancellationToken);
            if (clientOffset != offset)
            {
                await FailAsync(response, HttpStatusCode.Conflict, $"Offset does not match file. File offset: {offset}. Request offset: {clientOffset}");
                return;
            }
            var length = await config.Store.GetUploadLengthAsync(fileId, cancellationToken);
            if (length != null && offset == length)
            {
                await FailAsync(response, HttpStatusCode.BadRequest, "Upload is already complete.");
                return;
            }

            // The body is appended without reading an Upload-Checksum header; tusdotnet checks it
            // against a store that implements ITusChecksumStore and refuses a mismatching chunk.
            await config.Store.AppendDataAsync(fileId, request.Body, cancellationToken);
            offset = await config.Store.GetUploadOffsetAsync(fileId, cancellationToken);
            var expires = await SlideExpirationAsync(config, fileId, null, cancellationToken);
            if (length != null && offset == length)
                await FileCompleteAsync(context, config, events, fileId);

            response.Headers["Upload-Offset"] = offset.ToString(CultureInfo.InvariantCulture);
            if (expires != null)
                response.Headers["Upload-Expires"] = expires.Value.ToString("R", CultureInfo.InvariantCulture);
            response.StatusCode = (int)HttpStatusCode.NoContent;
        }

        private static async Task DeleteAsync(HttpContext context, DefaultTusConfiguration config, Events events, string fileId)
        {
            var response = context.Response;
            var cancellationToken = context.RequestAborted;
            if (config.Store is not ITusTerminationStore terminationStore)
            {
                await FailAsync(response, HttpStatusCode.MethodNotAllowed, "Store does not support termination");
                return;
            }
            if (!await ExistsAndNotExpiredAsync(config, fileId, cancellationToken))
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }
            if (events.OnBeforeDeleteAsync != null)
            {
                var before = new BeforeDeleteContext { FileId = fileId, Store = config.Store, HttpContext = context, CancellationToken = cancellationToken };
                await events.OnBeforeDeleteAsync(before);
                if (before.HasFailed)
                {
                    await FailAsync(response, before.StatusCode, before.ErrorMessage);
                    return;
                }
            }
            await terminationStore.DeleteFileAsync(fileId, cancellationToken);
            if (events.OnDeleteCompleteAsync != null)
                await events.OnDeleteCompleteAsync(new DeleteCompleteContext { FileId = fileId, Store = config.Store, HttpContext = context, CancellationToken = cancellationToken });
            response.StatusCode = (int)HttpStatusCode.NoContent;
        }

        private static Task FileCompleteAsync(HttpContext context, DefaultTusConfiguration config, Events events, string fileId)
        {
            return events.OnFileCompleteAsync == null
                ? Task.CompletedTask
                : events.OnFileCompleteAsync(new FileCompleteContext { FileId = fileId, Store = config.Store, HttpContext = context, CancellationToken = context.RequestAborted });
        }

        private static bool IsOffsetContent(HttpRequest request)
        {
            return request.ContentType != null && request.ContentType.Split(';')[0].Trim().Equals(OffsetContentType, StringComparison.OrdinalIgnoreCase);
        }

        private static async Task<bool> ExistsAndNotExpiredAsync(DefaultTusConfiguration config, string fileId, CancellationToken cancellationToken)
        {
            try
            {
                if (!await config.Store.FileExistAsync(fileId, cancellationToken))
                    return false;
            }
            catch (TusStoreException)
            {
                return false;
            }
            if (config.Expiration != null && config.Store is ITusExpirationStore expirationStore)
            {
                var expires = await expirationStore.GetExpirationAsync(fileId, cancellationToken);
                if (expires != null && expires < DateTimeOffset.UtcNow)
                {
                    var length = await config.Store.GetUploadLengthAsync(fileId, cancellationToken);
                    if (length == null || await config.Store.GetUploadOffsetAsync(fileId, cancellationToken) < length)
                        return false;
                }
            }
            return true;
        }

        private static async Task<DateTimeOffset?> SetExpirationAsync(DefaultTusConfiguration config, string fileId, CancellationToken cancellationToken)
        {
            if (config.Expiration == null || config.Store is not ITusExpirationStore expirationStore)
                return null;
            var expires = DateTimeOffset.UtcNow.Add(config.Expiration.Timeout);
            await expirationStore.SetExpirationAsync(fileId, expires, cancellationToken);
            return expires;
        }

        /// <summary>A sliding expiration restarts with each write; an absolute one stays.</summary>
        private static async Task<DateTimeOffset?> SlideExpirationAsync(DefaultTusConfiguration config, string fileId, DateTimeOffset? current, CancellationToken cancellationToken)
        {
            if (config.Expiration is SlidingExpiration)
                return await SetExpirationAsync(config, fileId, cancellationToken);
            if (current == null && config.Store is ITusExpirationStore expirationStore)
                return await expirationStore.GetExpirationAsync(fileId, cancellationToken);
            return current;
        }

        private static async Task FailAsync(HttpResponse response, HttpStatusCode statusCode, string message)
        {
            response.StatusCode = (int)statusCode;
            if (!string.IsNullOrEmpty(message))
            {
                response.ContentType = "text/plain";
                await response.WriteAsync(message);
            }
        }
    }
}
