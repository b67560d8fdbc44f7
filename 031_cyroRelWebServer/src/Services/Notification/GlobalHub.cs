/*
 * SignalR hub served at /global that broadcasts a server event message to every connected client.
 * Tracking of clients on connect and disconnect is inherited from HubBase.
 */
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;

using System.Threading.Tasks;

namespace cyroRel.Web.Server.Services.Notification
{
	public class GlobalHub : HubBase<IGlobalHubClient>
	{
		public static string HubNotificationsUrl => "/global";

		public GlobalHub(IOnlineClientManager onlineClientManager, IHttpContextAccessor httpContextAccessor, IPrincipalService principal)
		: base(onlineClientManager, httpContextAccessor, principal) { }

		/// <summary>
		/// Restricts this method to callers authenticated with the Bearer scheme.
		/// </summary>
		[Authorize(AuthenticationSchemes = "Bearer")]
		public Task SendMessage(IServerEventMessageDTO message)
		{
			return Clients.All.ReceiveMessage(message);
		}
	}
}
