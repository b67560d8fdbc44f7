using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace cyroRel.Web.Server.Services
{
	/// <summary>
	/// Intercept X-Mini-View header and write to the context
	/// </summary>
	public class MiniViewMiddleware
	{
		private readonly RequestDelegate _next;
		private readonly MiniViewMiddlewareOptions _options;

		public MiniViewMiddleware(RequestDelegate next, MiniViewMiddlewareOptions options)
		{
			_next = next;
			_options = options;
		}

		public async Task Invoke(HttpContext context)
		{
			ArgumentNullException.ThrowIfNull(context, nameof(context));
			var request = context.Request;
			// Only the exact value "1" sets the flag; any other value, or no header, leaves the
			// key absent rather than false.
			if(request.Headers.TryGetValue(_options.HeaderName, out var miniViewValue) && miniViewValue == "1")
			{
				// Add throws if "miniView" is already in Items, so this middleware should be
				// registered once.
				context.Items.Add("miniView", true);
			}

			await _next(context);
		}

	}

	/// <summary>
	/// Middleware options
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class MiniViewMiddlewareOptions
	{
		/// <summary>
		/// Name of the HTTP header holding the mini view flag.
		/// Defaults to "X-Mini-View".
		/// </summary>
		public string HeaderName { get; set; } = "X-Mini-View";
	}

	/// <summary>
	/// Extension class for MiniView middleware registration
	/// </summary>
	[ExcludeFromCodeCoverage]
	public static class MiniViewMiddlewareExtension
	{
		/// <summary>
		/// Adds the MiniView middleware to the application's request pipeline. Will provide context.Items["miniView"] bool
		/// </summary>
		public static IApplicationBuilder UseMiniView(this IApplicationBuilder builder)
		{
			return UseMiniView(builder, new MiniViewMiddlewareOptions());
		}

		/// <summary>
		/// Adds the MiniView middleware to the application's request pipeline. Will provide context.Items["miniView"] bool
		/// </summary>
		public static IApplicationBuilder UseMiniView(this IApplicationBuilder builder, MiniViewMiddlewareOptions options)
		{
			// The options instance is passed to the middleware constructor as an extra argument
			// alongside RequestDelegate.
			return builder.UseMiddleware<MiniViewMiddleware>(options);
		}

	}
}
