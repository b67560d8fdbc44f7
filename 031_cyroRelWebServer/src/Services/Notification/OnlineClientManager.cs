/*
 * Front for an IOnlineClientStore in which every store access runs under one shared lock. User and
 * tenant queries filter a snapshot of all clients outside that lock.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace cyroRel.Web.Server.Services.Notification
{
	public class OnlineClientManager : IOnlineClientManager
	{
		private IOnlineClientStore Store { get; }

		private object SyncObj { get; set; } = new object();

		public OnlineClientManager(IOnlineClientStore store)
		{
			Store = store;
		}

		public virtual void Add(IOnlineClient client)
		{
			// The check and the add happen under the same lock, so the first client for a
			// connection id is kept and later ones are ignored. The nested lock taken in
			// GetByConnectionIdOrNull succeeds because C# locks are re-entrant on the same thread.
			lock (SyncObj) {
				if (GetByConnectionIdOrNull(client?.ConnectionId) == null) {
					Store.Add(client);
				}
			}
		}

		public virtual bool Remove(string connectionId)
		{
			lock (SyncObj) {
				return Store.TryRemove(connectionId, out _);
			}
		}

		public virtual IOnlineClient GetByConnectionIdOrNull(string connectionId)
		{
			lock (SyncObj) {
				if (Store.TryGet(connectionId, out var client)) {
					return client;
				}

				return null;
			}
		}

		public virtual IReadOnlyList<IOnlineClient> GetAllClients()
		{
			lock (SyncObj) {
				return Store.GetAll();
			}
		}

		public virtual IReadOnlyList<IOnlineClient> GetAllByUserId(int userId)
		{
			return GetAllClients().Where(c => c.UserId == userId).ToImmutableList();
		}

		public virtual IReadOnlyList<IOnlineClient> GetAllByTenantId(int tenantId)
		{
			return GetAllClients().Where(c => c.TenantId == tenantId).ToImmutableList();
		}
	}
}
