/*
 * Middleware that blanks the Server response header on every request, then hands control to the
 * next component.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

using System;
using System.Threading.Tasks;

namespace cyroRel.Web.Server.Enterprise.Helpers
{
	public class RemoveServerHeaderMiddleware
	{
		private readonly RequestDelegate next;

		public RemoveServerHeaderMiddleware(RequestDelegate next)
		{
			ArgumentNullException.ThrowIfNull(next);

			this.next = next;
		}

		public async Task Invoke(HttpContext context)
		{
			ArgumentNullException.ThrowIfNull(context);

			// OnStarting runs just before headers are sent, so this overwrites any Server value
			// set further down the pipeline.
			context.Response.OnStarting(
				() => {
					context.Response.Headers["Server"] = string.Empty;
					return Task.CompletedTask;
				}
			);

			await next.Invoke(context).ConfigureAwait(false);
		}
	}
}
