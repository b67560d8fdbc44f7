/*
 * Exception filter that turns a thrown CmisException into a JSON CmisErrorStatus response with a
 * matching HTTP status, and only logs any other exception. Every log entry includes the route's
 * repositoryId, the action name and the full URL.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace cyroRel.DORMELIA.CMIS.Common
{
    public class CmisExceptionFilterAttribute : ExceptionFilterAttribute
    {
        private readonly ILogger<CmisExceptionFilterAttribute> _logger;
        private readonly JsonOptions _jsonOptions;

        public CmisExceptionFilterAttribute(ILogger<CmisExceptionFilterAttribute> logger, IOptions<JsonOptions> jsonOptions)
        {
            _logger = logger;
            // Falls back to default JsonOptions when none are configured.
            _jsonOptions = jsonOptions?.Value ?? new();
        }

        public override async Task OnExceptionAsync(ExceptionContext context)
        {
            var controllerActionDescriptor = context.ActionDescriptor as ControllerActionDescriptor;

            // "<all>" is logged when the route has no repositoryId.
            string repositoryId = context.RouteData.Values.TryGetValue("repositoryId", out var x) ? x?.ToString() : "<all>";

            var fullUrl = context.HttpContext.Request.GetDisplayUrl();

            if (context?.Exception is CmisException cmisErr)
            {
                // Marking the exception handled stops it from propagating, and clearing the
                // response drops anything already buffered.
                context.ExceptionHandled = true;
                context.HttpContext.Response.Clear();

                var result = cmisErr.CreateErrorStatus();
                // The status is taken before the type is rewritten below, so the HTTP code
                // reflects the original error type.
                var status = result.Exception.ToHttpStatusCode();

                context.HttpContext.Response.StatusCode = (int)status;

                _logger.LogError(cmisErr, "{Repository}: {Method:l}: Error calling: {Url} -> {StatusCode} (Message: {Message})", repositoryId, controllerActionDescriptor?.ActionName, fullUrl, status, cmisErr.Message);

                context.Result = null;

                // Values above 200 are sent to the client as runtime.
                if ((int)result.Exception > 200)
                {
                    // dont serialize the original type .NET
                    result.Exception = CmisErrorType.runtime;
                }

                await context.HttpContext.Response
                    .WriteAsJsonAsync(result, _jsonOptions.JsonSerializerOptions)
                    .ConfigureAwait(false);
            }
            else
            {
                // ExceptionHandled stays false, so the exception continues to the rest of the
                // pipeline.
                _logger.LogError(context?.Exception, "{Repository}: {Method:l}: Error calling: {Url} -> {StatusCode} (Message: {Message})", repositoryId, controllerActionDescriptor?.ActionName, fullUrl, "<unhandled exception >", context?.Exception?.Message ?? "<no message>");

                // here we dont handle the response
            }
        }
    }
}
