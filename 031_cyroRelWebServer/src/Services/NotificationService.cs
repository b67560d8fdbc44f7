/*
 * Broadcasts each given message to every client connected to the global hub, one ReceiveMessage
 * call per message awaited in order; a null array sends nothing.
 */
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Server.Services.Notification;
using Microsoft.AspNetCore.SignalR;
using System.Threading.Tasks;

namespace cyroRel.Web.Server.Services
{
	public class NotificationService : INotificationService
	{
		private readonly IHubContext<GlobalHub, IGlobalHubClient> refreshHub;

		public NotificationService(IHubContext<GlobalHub, IGlobalHubClient> refreshHub)
		{
			this.refreshHub = refreshHub;
		}

		public async Task SendAsync(params IServerEventMessageDTO[] messages)
		{
			foreach(var message in messages ?? System.Array.Empty<IServerEventMessageDTO>())
			{
				await this.refreshHub.Clients.All.ReceiveMessage(message);
			}
		}
	}
}
