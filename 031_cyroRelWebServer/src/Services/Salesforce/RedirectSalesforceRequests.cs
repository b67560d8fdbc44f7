/*
 * A URL-rewrite rule that intercepts requests whose path ends in /sf. It verifies the posted
 * Salesforce canvas signed_request against the consumer secret, then puts the target URL from the
 * canvas parameters in the X-cyroRel-Location response header. Any failed check goes through
 * SendError, which writes an error body and ends the response; otherwise rule processing
 * continues. With no consumer secret configured, the rule does nothing.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.Salesforce;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Rewrite;
using Microsoft.Extensions.Primitives;

using System;
using System.Text;

namespace cyroRel.Web.Server.Services.Salesforce
{
	public class RedirectSalesforceRequests : IRule
	{
		private static readonly Serilog.ILogger logger = Serilog.Log.ForContext<RedirectSalesforceRequests>();

		private readonly string consumerSecret;

		public RedirectSalesforceRequests(string consumerSecret)
		{
			this.consumerSecret = consumerSecret;
		}

		public void ApplyRule(RewriteContext context)
		{
			const string ns = nameof(RedirectSalesforceRequests);

			// A null or empty secret disables the rule entirely, before the context is even
			// checked.
			if (string.IsNullOrEmpty(consumerSecret))
			{
				return;
			}

			ArgumentNullException.ThrowIfNull(context);

			HttpRequest request = context.HttpContext.Request;

			if (request.Path.Value.EndsWith("/sf", StringComparison.OrdinalIgnoreCase))
			{
				logger.LogTrace("{ns} validating {url}", ns, request.Path.Value);

				var response = context.HttpContext.Response;

				// HasFormContentType is checked first so that Form is only read on form posts.
				if (!request.HasFormContentType || !request.Form.ContainsKey("signed_request"))
				{
					logger.LogError("{ns} failure - missing required form parameter", ns);
					SendError(context);

					return;
				}

				var auth = new SignedAuthentication(consumerSecret, request.Form["signed_request"]);

				if (!auth.IsAuthenticatedCanvasUser)
				{
					logger.LogError("{ns} failure - signedAuthentication failure", ns);
					SendError(context);

					return;
				}

				var canvasRequest = auth.CanvasContextObject;
				var parameters = canvasRequest.context.environment.parameters;

				if (!parameters.TryGetValue("url", out string urlToUse))
				{
					logger.LogError("{ns} failure - missing required request parameters", ns);
					SendError(context);

					return;
				}

				// An optional recordId fills a {recordId} placeholder, ignoring case: url
				// "/r/{RecordId}" with recordId "5" becomes "/r/5".
				if (parameters.TryGetValue("recordId", out string recordId))
				{
					urlToUse = urlToUse.Replace("{recordId}", recordId, StringComparison.OrdinalIgnoreCase);
					logger.LogDebug("{ns} received recordId={recordId} with url={url}", ns, parameters["recordId"], parameters["url"]);
				}
				else
				{
					logger.LogDebug("{ns} received with url={url}", ns, parameters["url"]);
				}

				logger.LogDebug("{ns} set X-cyroRel-Location to {url}", ns, urlToUse);
				response.Headers.Add("X-cyroRel-Location", urlToUse);
			}

			// Reached both for requests not ending in /sf and for successful validations.
			context.Result = RuleResult.ContinueRules;
		}

		private void SendError(RewriteContext context)
		{
			ArgumentNullException.ThrowIfNull(context);

			HttpResponse response = context.HttpContext.Response;

			response.StatusCode = 418;

			byte[] errorMessage = Encoding.UTF8.GetBytes("Sorry, something went wrong with your cyroRel.Web Salesforce App, please contact your Administrator.");
			response.Body.WriteAsync(errorMessage, 0, errorMessage.Length).GetAwaiter().GetResult();

			// EndResponse stops later rules and the rest of the pipeline, so the written body is
			// the final response.
			context.Result = RuleResult.EndResponse;
		}
	}
}
