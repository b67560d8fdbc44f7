using System;
using System.Diagnostics;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace cyroRel.Web.Common.Utils.Services
{
  /// <summary>
  /// <c>app.UseCorrelationId()</c> (031 Startup): each request carries a correlation id in the
  /// "x-correlation-id" header, the one the caller sent or a new one. The id is set on the request
  /// (where the Serilog correlation enricher reads it), as the request's TraceIdentifier and on the
  /// response.
  /// </summary>
  public static class CorrelationIdExtensions
  {
    public const string HeaderName = "x-correlation-id";

    public static IApplicationBuilder UseCorrelationId(this IApplicationBuilder app)
    {
      if (app == null)
        throw new ArgumentNullException(nameof(app));

      return app.Use(async (context, next) =>
      {
        string correlationId = context.Request.Headers[HeaderName];
        if (string.IsNullOrWhiteSpace(correlationId))
        {
          correlationId = Activity.Current?.TraceId.ToString() ?? Guid.NewGuid().ToString("N");
          context.Request.Headers[HeaderName] = correlationId;
        }

        context.TraceIdentifier = correlationId;
        context.Response.OnStarting(() =>
        {
          context.Response.Headers[HeaderName] = correlationId;
          return System.Threading.Tasks.Task.CompletedTask;
        });
        await next(context);
      });
    }
  }
}
