/*
 * SignalR user id provider that returns the connection user's "sub" claim value, or null when
 * there is no user or no such claim.
 */
using System;

using Microsoft.AspNetCore.SignalR;

namespace cyroRel.Web.Server.Services.Notification
{
	public class NotificationUserIdProvider : IUserIdProvider
	{
		public virtual string GetUserId(HubConnectionContext connection)
		{
			ArgumentNullException.ThrowIfNull(connection);

			return connection.User?.FindFirst("sub")?.Value;
		}
	}
}
