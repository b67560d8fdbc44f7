/*
 * MVC result filter that adds security response headers just before a result executes: nosniff,
 * X-XSS-Protection, a Content-Security-Policy and a Referrer-Policy. The policy and referrer
 * values depend on the configured AllowEmbedding flag. Each header is set only when absent, so
 * values set earlier in the pipeline are kept.
 */
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Server.Services
{
	[ExcludeFromCodeCoverage]
	public sealed class SecurityHeadersAttribute : ActionFilterAttribute
	{
		private readonly IConfigService _configService;

		/// <summary>
		/// An interface parameter cannot be an attribute argument. Instances therefore have to be
		/// created in code or through dependency injection, rather than written as a plain
		/// attribute on an action.
		/// </summary>
		public SecurityHeadersAttribute(IConfigService configService)
		{
			_configService = configService;
		}

		public override void OnResultExecuting(ResultExecutingContext context)
		{
			ArgumentNullException.ThrowIfNull(context);

			// Headers can no longer be changed once the response has started, so nothing is added
			// in that case.
			if (context.HttpContext.Response.HasStarted)
			{
				return;
			}

			IActionResult result = context.Result;

			if (!context.HttpContext.Response.Headers.ContainsKey("X-Content-Type-Options"))
			{
				context.HttpContext.Response.Headers.Add("X-Content-Type-Options", "nosniff");
			}

			if (!context.HttpContext.Response.Headers.ContainsKey("X-XSS-Protection"))
			{
				context.HttpContext.Response.Headers.Add("X-XSS-Protection", "1");
			}

			var csp =
				"default-src 'self'; " +
				"font-src data: 'self'; " +
				"object-src 'none'; " +
				"img-src data: https: blob:; " +
				"script-src 'self' 'unsafe-inline'; " +
				"style-src 'self' 'unsafe-inline'; " +
				"base-uri 'self'; " +
				"worker-src 'self' blob: https:; " +
				"frame-src https: 'self'; " +
				"connect-src data: blob: ws: wss: https: 'self';";

			// With embedding disabled, framing is blocked by SAMEORIGIN and frame-ancestors
			// 'none'. With embedding enabled, the page is sandboxed with the listed allowances
			// instead.
			if (!_configService.GeneralConfig.AllowEmbedding)
			{
				if (!context.HttpContext.Response.Headers.ContainsKey("X-Frame-Options"))
				{
					context.HttpContext.Response.Headers.Add("X-Frame-Options", "SAMEORIGIN");
				}

				csp += " frame-ancestors 'none';";
			}
			else
			{
				csp += " sandbox allow-forms allow-same-origin " +
					"allow-scripts allow-downloads allow-popups " +
					"allow-popups-to-escape-sandbox allow-modals;";
			}

			csp += " upgrade-insecure-requests;";

			if (!context.HttpContext.Response.Headers.ContainsKey("Content-Security-Policy"))
			{
				context.HttpContext.Response.Headers.ContentSecurityPolicy = csp;
			}

			var referrerPolicy = _configService.GeneralConfig.AllowEmbedding ? "unsafe-url" : "no-referrer";

			if (!context.HttpContext.Response.Headers.ContainsKey("Referrer-Policy"))
			{
				context.HttpContext.Response.Headers.Add("Referrer-Policy", referrerPolicy);
			}
		}
	}
}
