/*
 * Record of one live hub connection. It holds the connection and correlation ids, the IP address,
 * the user and tenant ids taken from the principal, the UTC connect time, and a free-form property
 * bag reachable through the string indexer.
 */
using cyroRel.Web.Domain.DTO;

using System;
using System.Collections.Generic;

namespace cyroRel.Web.Server.Services.Notification
{
	[Serializable]
	public class OnlineClient : IOnlineClient
	{
		private Dictionary<string, object> _properties;

		public string ConnectionId { get; set; }
		public string CorrelationId { get; set; }
		public string IpAddress { get; set; }
		public int UserId { get; set; }
		public int TenantId { get; set; }
		public DateTime ConnectTime { get; set; }

		public object this[string key]
		{
			// Getting an absent key throws KeyNotFoundException; the setter adds or overwrites.
			get { return Properties[key]; }
			set { Properties[key] = value; }
		}

		public Dictionary<string, object> Properties
		{
			get => _properties;
			set => _properties = value ?? throw new ArgumentNullException(nameof(value));
		}

		/// <summary>
		/// Leaves Properties null, so Properties must be assigned before the indexer is used.
		/// </summary>
		public OnlineClient()
		{
			ConnectTime = DateTime.UtcNow;
		}

		public OnlineClient(string connectionId, string correlationId, string ipAddress, IPrincipalDTO principal)
		{
			ArgumentNullException.ThrowIfNull(principal);

			ConnectTime = DateTime.UtcNow;

			ConnectionId = connectionId;
			CorrelationId = correlationId;
			IpAddress = ipAddress;
			UserId = principal.Id;
			TenantId = principal.TenantId;
			Properties = new Dictionary<string, object>();
		}
	}
}
