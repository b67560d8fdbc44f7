using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Serilog;

namespace cyroRel.Web.Common.Utils.Services
{
  /// <summary>
  /// <c>app.UseMiddleware&lt;PerformanceMiddleware&gt;()</c> (031 Startup): times every request and
  /// logs method, path, status and the elapsed milliseconds (debug level; also when the request
  /// fails, before the error goes on).
  /// </summary>
  public class PerformanceMiddleware
  {
    private static readonly ILogger logger = Log.ForContext<PerformanceMiddleware>();
    private readonly RequestDelegate next;

    public PerformanceMiddleware(RequestDelegate next)
    {
      this.next = next ?? throw new ArgumentNullException(nameof(next));
    }

    public async Task Invoke(HttpContext context)
    {
      if (context == null)
        throw new ArgumentNullException(nameof(context));

      var watch = Stopwatch.StartNew();
      try
      {
        await next(context);
      }
      finally
      {
        watch.Stop();
        logger.Debug("{method} {path} responded {statusCode} in {elapsed} ms",
          context.Request.Method, context.Request.Path.Value, context.Response.StatusCode, watch.ElapsedMilliseconds);
      }
    }
  }
}
