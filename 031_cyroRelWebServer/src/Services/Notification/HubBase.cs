/*
 * Base for SignalR hubs that keeps a registry of online clients in step with hub connections. On
 * connect, an authenticated user whose principal resolves is turned into an OnlineClient and added
 * to the shared IOnlineClientManager. On disconnect, the entry for the connection id is looked up,
 * the outcome is logged and the entry is removed. Log lines written during these steps carry the
 * client's correlation id.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;

using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;

using System;
using System.Threading.Tasks;

using Serilog.Context;

namespace cyroRel.Web.Server.Services.Notification
{
	[EnableCors("CorsPolicy")]
	public abstract class HubBase<T> : Hub<T> where T : class
	{
		/// <summary>
		/// This field is static in a generic class, so each closed hub type gets its own logger.
		/// For GlobalHub, the SourceContext is "HubBase.IGlobalHubClient".
		/// </summary>
		private static readonly Serilog.ILogger logger = Serilog.Log.ForContext("SourceContext", "HubBase." + typeof(T).Name);

		private readonly IOnlineClientManager onlineClientManager;
		private readonly IHttpContextAccessor httpContextAccessor;
		private readonly IPrincipalService principalService;

		protected HubBase(IOnlineClientManager onlineClientManager, IHttpContextAccessor httpContextAccessor, IPrincipalService principalService)
		{
			this.onlineClientManager = onlineClientManager;
			this.httpContextAccessor = httpContextAccessor;
			this.principalService = principalService;
		}

		public override async Task OnConnectedAsync()
		{
			await base.OnConnectedAsync();

			// Runs after the base hook. Anonymous users, and users whose principal does not
			// resolve, yield null and are not tracked.
			var client = await CreateClientForCurrentConnection();

			if (client != null) {
				using (LogContext.PushProperty("CorrelationId", client.CorrelationId)) {
					logger.LogDebug("Notification client connected: {@NotificationClient}", client);
					onlineClientManager.Add(client);
				}
			}
		}

		public override async Task OnDisconnectedAsync(Exception? exception)
		{
			await base.OnDisconnectedAsync(exception);

			// Connections that were never tracked give null here and are skipped without logging.
			var client = onlineClientManager.GetByConnectionIdOrNull(Context.ConnectionId);

			if (client != null) {
				using (LogContext.PushProperty("CorrelationId", client.CorrelationId)) {
					if (exception == null) {
						logger.LogTrace("Notification Client disconnected: {@NotificationClient}", client);
					} else {
						logger.LogWarning(exception, "Notification Client experienced errors: {@NotificationClient}", client);
					}

					// A failure while removing is logged as a warning and not rethrown, so it does
					// not fail the disconnect handling.
					try {
						onlineClientManager.Remove(Context.ConnectionId);
					} catch (Exception ex) {
						logger.LogWarning(ex, "SignalR disconnected");
					}
				}
			}
		}

		/// <summary>
		/// The correlation id comes from the current HTTP context's trace identifier. Either it or
		/// the IP address may be null when no HTTP context is available.
		/// </summary>
		protected virtual async Task<IOnlineClient?> CreateClientForCurrentConnection()
		{
			if (Context.User?.Identity?.IsAuthenticated == true) {
				var principal = await principalService.GetPrincipal(Context.User);

				if (principal != null) {
					return new OnlineClient(
						Context.ConnectionId,
						httpContextAccessor.HttpContext?.TraceIdentifier,
						GetIpAddressOfClient(),
						principal
						);
				}
			}

			return null;
		}

		protected virtual string? GetIpAddressOfClient()
		{
			try {
				return httpContextAccessor.HttpContext?.Connection?.RemoteIpAddress?.ToString();
			} catch (Exception ex) {
				logger.LogError(ex, "Cannot find IP address of the client! connectionId {NotificationConnectionId}", Context.ConnectionId);
				return null;
			}
		}
	}
}
