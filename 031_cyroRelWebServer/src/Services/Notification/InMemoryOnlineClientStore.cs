/*
 * In-memory store of online clients keyed by connection id. It is backed by a
 * ConcurrentDictionary, so individual calls can run concurrently.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace cyroRel.Web.Server.Services.Notification
{
	public class InMemoryOnlineClientStore : IOnlineClientStore
	{
		protected ConcurrentDictionary<string, IOnlineClient> Clients { get; }

		public InMemoryOnlineClientStore()
		{
			Clients = new ConcurrentDictionary<string, IOnlineClient>();
		}

		public void Add(IOnlineClient client)
		{
			// Adding a client whose connection id is already present replaces the stored client. A
			// null client or null connection id makes the dictionary throw ArgumentNullException.
			Clients.AddOrUpdate(client?.ConnectionId, client, (s, o) => client);
		}

		public bool Remove(string connectionId)
		{
			return TryRemove(connectionId, out _);
		}

		public bool TryRemove(string connectionId, out IOnlineClient client)
		{
			return Clients.TryRemove(connectionId, out client);
		}

		public bool TryGet(string connectionId, out IOnlineClient client)
		{
			return Clients.TryGetValue(connectionId, out client);
		}

		public bool Contains(string connectionId)
		{
			return Clients.ContainsKey(connectionId);
		}

		public IReadOnlyList<IOnlineClient> GetAll()
		{
			// Returns a snapshot, so later adds or removals do not change the returned list.
			return Clients.Values.ToImmutableList();
		}
	}
}
