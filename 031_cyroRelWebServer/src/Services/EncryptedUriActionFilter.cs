/*
 * Action filter that, for authenticated requests with valid model state and an X-Secure-Params
 * header, parses that header through the secure params handler, rejects it when expired, issued
 * for another user name or another IPv4 address, stores it in HttpContext.Items under
 * "secureParams" and then replaces encrypted item URI arguments with their decrypted values. Each
 * validation failure surfaces as an ApiException carrying a LoggingEvents code. Requests without
 * the header, unauthenticated or with invalid model state reach the action untouched.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Secure;
using cyroRel.Web.Secure.DI;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;
using Serilog;
using System;
using System.Linq;

namespace cyroRel.Web.Server.Services
{
	/// <summary>
	/// Intercepts all controller actions and checks if the params contain EncryptedUri.
	/// If so it decrypts the uri directly within the params
	/// </summary>
	public sealed class EncryptedUriActionFilter : ActionFilterAttribute
	{
		public const string HeaderName = "X-Secure-Params";

		private static readonly ILogger logger = Log.ForContext<EncryptedUriActionFilter>();

		private readonly ISecureParamsHandler secureParamsHandler;
		/// <summary>
		/// Read on each request, so a timeout changed by a configuration reload applies to the next
		/// validation.
		/// </summary>
		private readonly IConfigService configService;

		public EncryptedUriActionFilter(ISecureParamsHandler secureParamsHandler, IConfigService configService)
		{
			this.secureParamsHandler = secureParamsHandler ?? throw new ArgumentNullException(nameof(secureParamsHandler));
			this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
		}

		public override void OnActionExecuting(ActionExecutingContext context)
		{
			ArgumentNullException.ThrowIfNull(context, nameof(context));

			// ModelState.IsValid is also for securecontollers to prohibit invalid requests
			if(context.ModelState.IsValid && context.HttpContext.User.Identity.IsAuthenticated)
			{
				var req = context.HttpContext.Request;
				if (req.Headers.ContainsKey(HeaderName))
				{
					logger.LogInformation(LoggingEvents.IncomingRequest, "Found secured params for user {user}", context.HttpContext.User.Identity.Name);

					// validate method to strip the query string from url
					var secureParams = validateSecureParams(context);
					// preserve info for later retrieval
					context.HttpContext.Items.Add("secureParams", secureParams);

					// Runs only after validation succeeded, since validateSecureParams throws
					// otherwise; the parsed params supply the item URI prefix to enforce.
					decryptItemUriInModel(context, secureParams);
				}
			}
		}

		/// <summary>
		/// Checks run in a fixed order, expiry, user, then IP, and the first failure throws, so the
		/// logged reason names only that check.
		/// </summary>
		private SecureParams validateSecureParams(ActionExecutingContext context)
		{
			ArgumentNullException.ThrowIfNull(context, nameof(context));

			var req = context.HttpContext.Request;

			logger.LogInformation(LoggingEvents.Validating, "Validating SecureParams for user {user}", context.HttpContext.User.Identity.Name);
			SecureParams secureParams;
			try
			{
				secureParams = secureParamsHandler.Parse(req.Headers[HeaderName]);

				DateTime since = new(secureParams.SinceTicks);
				// Only used for logging: a header issued 90.4 seconds earlier logs 90.
				long secDiff = (long)Math.Round(DateTime.UtcNow.Subtract(since).TotalSeconds);
				if(secureParams.IsExpired(configService.GeneralConfig.SecureParamsTimeoutSeconds))
				{
					logger.LogError(LoggingEvents.ValidationExpired, "SecureParams for user {user} from {sinceDate} exceed ({sinceSec} sec) the configured timeout of {timeout} sec.", context.HttpContext.User.Identity.Name, since, secDiff, configService.GeneralConfig.SecureParamsTimeoutSeconds);
					throw new ApiException(LoggingEvents.ValidationExpired);
				}
				logger.LogInformation(LoggingEvents.Validating, "Valid SecureParams for user {user} ({sinceSec} sec difference).", context.HttpContext.User.Identity.Name, secDiff);

				if(!secureParams.IsValidUser(context.HttpContext.User.Identity.Name))
				{
					logger.LogError(LoggingEvents.ValidationUser, "SecureParams for user {user} has invalid username {username}.", context.HttpContext.User.Identity.Name, secureParams.User);
					throw new ApiException(LoggingEvents.ValidationUser);
				}

				// The remote address is mapped to IPv4 so an IPv4 client seen over an IPv6 socket
				// compares as a dotted address.
				if(!secureParams.IsValidIP(context.HttpContext.Connection.RemoteIpAddress.MapToIPv4().ToString()))
				{
					logger.LogError(LoggingEvents.ValidationUser, "SecureParams for user {user} has IP {secureip} but came from {userip}.", context.HttpContext.User.Identity.Name, secureParams.IP, context.HttpContext.Connection.RemoteIpAddress.MapToIPv4().ToString());
					throw new ApiException(LoggingEvents.ValidationIP);
				}
			}
			catch (ApiException)
			{
				// ApiExceptions are rethrown as they are so their specific event code survives;
				// anything else, such as a parse or decryption failure, becomes one with the
				// generic Validation code.
				throw;
			}
			catch (Exception ex)
			{
				if (ex is System.Security.Cryptography.CryptographicException)
				{
					logger.LogError("Cannot decrypt SecureParams - is SecureParamsSecret correctly configured?");
				}
				throw new ApiException(ex, LoggingEvents.Validation);
			}

			return secureParams;
		}

		/// <summary>
		/// When exactly one argument besides cancellationToken exists and the first argument
		/// implements IItemUri or IItemUris, its URIs are rewritten in place; otherwise an argument
		/// named itemUri is decrypted and replaced. Each decrypted URI must start, ignoring case,
		/// with the params' ItemUri unless that is empty.
		/// </summary>
		private void decryptItemUriInModel(ActionExecutingContext context, SecureParams secureParams)
		{
			ArgumentNullException.ThrowIfNull(context, nameof(context));

			// check for ItemUri in one parameter
			if (context.ActionArguments.Count(a => !a.Key.Equals("cancellationToken", StringComparison.OrdinalIgnoreCase)) == 1)
			{
				// if it's an api request the param will implement IItemUri to support string and list parameters
				if (context.ActionArguments.First().Value is IItemUri itemUriParam && itemUriParam != null)
				{
					var itemUri = secureParamsHandler.DecryptItemUri(itemUriParam.ItemUri);
					// @sitecore ? then the ItemUri is empty and we should not check
					if(!string.IsNullOrEmpty(secureParams?.ItemUri))
					{
						// Example: params ItemUri "abc" accepts a decrypted "ABC/1" but rejects
						// "xyz/1".
						if(!itemUri.StartsWith(secureParams?.ItemUri, StringComparison.OrdinalIgnoreCase)) throw new ApiException(LoggingEvents.Validation);
					}
					itemUriParam.ItemUri = itemUri;
					// Returning here skips the itemUri name lookup below, so the value is not
					// decrypted twice.
					return;
				}
				else if (context.ActionArguments.First().Value is IItemUris itemUrisParam && itemUrisParam != null)
				{
					// ToArray runs every decryption and prefix check now, so one bad URI throws
					// before the argument's list is changed.
					var itemUris = itemUrisParam.ItemUris.Select(uri =>
					{
						var itemUri = secureParamsHandler.DecryptItemUri(uri);
						// @sitecore ? then the ItemUri is empty and we should not check
						if(!string.IsNullOrEmpty(secureParams?.ItemUri))
						{
							if(!itemUri.StartsWith(secureParams?.ItemUri, StringComparison.OrdinalIgnoreCase)) throw new ApiException(LoggingEvents.Validation);
						}
						return itemUri;
					}).ToArray();
					itemUrisParam.ItemUris = itemUris;
					return;
				}
			}
			// otherwise we assume it's an app request and is called 'itemUri'
			// this is a little sloppy but should be reasonable foolproof
			if (context.ActionArguments.TryGetValue("itemUri", out var itemUriObj))
			{
				var itemUriStr = itemUriObj?.ToString();
				// @sitecore
				var atSitecore = itemUriStr?.Contains("@eid=00000000|000|000|0000000000000000000000000", StringComparison.OrdinalIgnoreCase) == true;
				var itemUri = secureParamsHandler.DecryptItemUri(itemUriStr?.Replace("@eid=00000000|000|000|0000000000000000000000000", "", StringComparison.OrdinalIgnoreCase));
				// @sitecore ? then the ItemUri is empty and we should not check
				if(!string.IsNullOrEmpty(secureParams?.ItemUri))
				{
					if(!itemUri.StartsWith(secureParams?.ItemUri, StringComparison.OrdinalIgnoreCase)) throw new ApiException(LoggingEvents.Validation);
				}
				if(atSitecore)
				{
					itemUri += "@eid=00000000|000|000|0000000000000000000000000";
				}
				// The argument becomes the decrypted string whatever its original type, since
				// ToString was used to read it.
				context.ActionArguments["itemUri"] = itemUri;
			}
		}
	}
}
