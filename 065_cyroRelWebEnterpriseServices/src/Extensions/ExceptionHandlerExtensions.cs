/*
 * Installs an exception-handling branch in the ASP.NET Core pipeline. It answers every unhandled
 * exception with a fixed HTML error page and status 500, and adds the exception message when one
 * is present.
 */
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;

namespace cyroRel.Web.EnterpriseServices.Extensions;

public static class ExceptionHandlerExtensions
{
    public static void UseCustomExceptionHandler(this IApplicationBuilder app)
    {
        app.UseExceptionHandler(errorApp =>
        {
            // The error branch ends here with Run, so nothing after it executes, and
            // HandleApiExceptions writes the whole response.
            errorApp.Run(context =>
                HandleApiExceptions(context));
        });
    }

    public static async Task HandleApiExceptions(this HttpContext context)
    {
        ArgumentNullException.ThrowIfNull(context);

        context.Response.StatusCode = 500;
        context.Response.ContentType = "text/html";

        var error = context.Features.Get<IExceptionHandlerFeature>();
        await context.Response.WriteAsync("<html><body><div style=\"margin:60px 20px;\">" +
                                          "<div style=\"text-align:center;margin-bottom:50px;\">We're sorry, we have encountered an error...<br/>Please contact your administrator!</div>");
        if (!string.IsNullOrWhiteSpace(error?.Error?.Message))
        {
            // The message is HTML-encoded before writing because it is inserted into markup.
            await context.Response.WriteAsync("<p>Error: " + HtmlEncoder.Default.Encode(error.Error.Message) + "</p>");
        }


        await context.Response.WriteAsync("</div></body></html>");
    }
}
