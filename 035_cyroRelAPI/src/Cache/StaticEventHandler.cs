/*
 * Collects subscribers to a cache's completion event before the cache exists, and moves them onto
 * the cache when RegisterSearchesCache is called. Until then, add and remove change a private
 * delegate; afterwards they go straight to the registered cache's SynchronizeCacheAsyncCompleted.
 */
namespace cyroRel.API.Cache
{
	using System;
	using System.Linq;

	/// <summary>
	/// Обработчик статитеского события кэша
	/// </summary>
	/// <typeparam name="T"><see cref="SearchesCache{TValue}"/></typeparam>
	/// <typeparam name="V"><see cref="SearchesCache{TValue}"/></typeparam>
	public class StaticEventHandler<T, V> where T: SearchesCache<V>
	{
		private T _registeredCache;
		private EventHandler _staticHandler = (a, c) => { };

		public StaticEventHandler()
		{
			_staticHandler = (a, c) => { };
		}

		/// <summary>
		/// Событие завершения поиска
		/// </summary>
		public event EventHandler Handler
		{
			add
			{
				if (_registeredCache == null)
				{
					_staticHandler += value;
				}
				else
				{
					_registeredCache.SynchronizeCacheAsyncCompleted += value;
				}
			}
			remove
			{
				if (_registeredCache == null)
				{
					_staticHandler -= value;
				}
				else
				{
					_registeredCache.SynchronizeCacheAsyncCompleted -= value;
				}
			}
		}

		/// <summary>
		/// Связь обработчика с кэшем
		/// </summary>
		/// <param name="cache">Кэш</param>
		public void RegisterSearchesCache(T cache)
		{
			if (_staticHandler != null)
			{
				// GetInvocationList returns a copy, so removing entries from _staticHandler inside
				// the loop is allowed, and the initial no-op delegate moves along with the rest.
				// Once every entry is removed, _staticHandler is null, so a later call skips this
				// block and keeps the first cache.
				foreach (EventHandler handler in _staticHandler.GetInvocationList().OfType<EventHandler>())
				{
					cache.SynchronizeCacheAsyncCompleted += handler;
					_staticHandler -= handler;
				}

				_registeredCache = cache;
			}
		}
	}
}
