/*
 * Turns exceptions thrown by MVC actions into JSON error responses, but only for requests whose
 * Accept header mentions application/json; other requests fall through to the exception handling
 * later in the pipeline. The override unwraps an AggregateException and answers cancellation with
 * a bare 499 status. Otherwise it builds an ApiError whose status, title, event id and extras
 * depend on the exception type, and logs it through a static Serilog logger. ApiExceptions
 * wrapping a WCF access-denied fault are reported as 403, and details are blanked before the error
 * is serialized.
 */
using System;
using cyroRel.Web.Domain;
using cyroRel.Web.Server.Helpers;
using System.ServiceModel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using ILogger = Serilog.ILogger;
using Microsoft.Extensions.Primitives;
using System.Net;

namespace cyroRel.Web.Server.Services
{                                   
    public sealed class ApiExceptionFilter : ExceptionFilterAttribute
    {
        /// <summary>
        /// Log.ForContext captures the global Serilog logger when this type is first initialized,
        /// so Log.Logger must be configured before the filter is first used.
        /// </summary>
        private static readonly ILogger logger = Serilog.Log.ForContext<ApiExceptionFilter>();

        // Changed to serilog as it's hard to get this running when added by explicit dependency injection

        public ApiExceptionFilter()
        {            
        }

        #region Public Methods

        public override void OnException(ExceptionContext context)
        {
            ArgumentNullException.ThrowIfNull(context);

            //only return exception in JSON format
            if (context.HttpContext.Request.Headers.TryGetValue("Accept", out StringValues values) && values.ToString().Contains("application/json", StringComparison.OrdinalIgnoreCase))
            {
                Exception ex = context.Exception;
                ApiError err = null;

                // Only one level is unwrapped, keeping only InnerException; context.Exception
                // still holds the wrapper, which the later branches log and pass to the generic
                // error.
                if (ex is AggregateException)
                {
                    ex = context.Exception.InnerException;
                }

                if (ex is OperationCanceledException)
                {
                    logger.LogInformation("Request was cancelled");

                    // Marked handled and returned early, so no body is written and
                    // base.OnException is not called.
                    context.ExceptionHandled = true;
                    context.Result = new StatusCodeResult(499);

                    return;
                }

                if (ex is ApiException)
                {
                    var apiEx = ex as ApiException;
                    var eventId = apiEx.EventId;

                    context.Exception = null;
                    err = new ApiError(apiEx)
                    {
                        Status = apiEx.StatusCode,
                        Detail = null, // hide details
                    };

                    // A WCF fault that wraps UnauthorizedAccessException, or an cyroRel
                    // AccessException fault, is reported as 403 instead of the ApiException's own
                    // status.
                    if (apiEx.InnerException is FaultException<ExceptionDetail> faultEx)
                    {
                        // Detail.Type is a type-name string; typeof(...).ToString() yields the
                        // full name System.UnauthorizedAccessException, compared ignoring case.
                        if (faultEx.Detail.Type.Equals(typeof(UnauthorizedAccessException).ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            eventId = LoggingEvents.AccessDenied;
                            err.Title = HttpStatusCode.Forbidden.ToString();
                            err.Status = (int)HttpStatusCode.Forbidden;
                        }
                    }
                    else if (apiEx.InnerException is FaultException<Nornenia.Unify.Common.cyroRelFault> fault && fault.Detail.ErrorCode == Nornenia.Unify.Common.cyroRelFaultType.AccessException)
                    {
                        eventId = LoggingEvents.AccessDenied;
                        err.Title = HttpStatusCode.Forbidden.ToString();
                        err.Status = (int)HttpStatusCode.Forbidden;
                    }

                    // eventId is the ApiException's own id unless a branch above replaced it with
                    // AccessDenied; the same value goes into the response and the log entry.
                    err.AddEventId(eventId);
                    err.AddExtra(apiEx.Extra);

                    logger.LogError(eventId, apiEx.GetBaseException(), "Api error: {ApiMessage}, Provider error: {ex_Message}", apiEx.ApiMessage, apiEx.Message);
                }
                else if (ex is UnauthorizedAccessException)
                {
                    err = new ApiError("Unauthorized Access")
                    {
                        Status = 401,
                    };
                    err.AddEventId(LoggingEvents.UnauthorizedAccess);
                    logger.LogError(LoggingEvents.UnauthorizedAccess, context.Exception, "Unauthorized Access in Controller Filter.");
                }
                else
                {
                    // Built from context.Exception rather than the unwrapped ex, so an
                    // AggregateException reaches ApiError as the wrapper.
                    err = new ApiError(context.Exception);
                    err.AddEventId(LoggingEvents.UnhandledException);
                    err.Title = "An unhandled error occurred.";
                    err.Detail = null; // hide details from the user

                    logger.LogError(LoggingEvents.UnhandledException, context.Exception, err.Title);
                }

                // Status is nullable; if no branch set it, the response falls back to 500.
                // Example: an UnauthorizedAccessException sets 401, so the response status is 401.
                context.HttpContext.Response.StatusCode = err.Status ?? (int)HttpStatusCode.InternalServerError;
                context.Result = new JsonResult(err);
            }
            base.OnException(context);
        }

        #endregion Public Methods
    }
}
