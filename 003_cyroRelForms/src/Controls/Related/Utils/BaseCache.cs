/*
 * Shared lookup-or-fetch step for caches. Subclasses supply a logger, a stopwatch log and a Clear
 * over their own dictionaries, and Dispose only calls Clear. GetOrFetch times each lookup. On a
 * hit it returns the stored value; on a miss it awaits the fetcher and stores the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using static Nornenia.Unify.Common.NorneniaStopWatch;
using Serilog;

namespace cyroRel.Forms.Controls.Related.Utils
{
using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch;
	public abstract class BaseCache : IDisposable
	{
		protected abstract ILogger _log { get; }
		protected abstract SwLog _swLog { get; }

		public abstract void Clear();

		public void Dispose()
		{
			Clear();
		}

		protected async Task<TElement> GetOrFetch<TKey, TElement>(TKey key, IDictionary<TKey, TElement> cache, System.Func<TKey, Task<TElement>> fetcher)
		{
			using (new NorneniaStopWatch(_swLog, $"Fetching[{key}]", key))
			{
				TElement cached;
				if (cache.TryGetValue(key, out cached))
				{
					_log.Debug("Cache hit for {Key}. Returning {Cached}", key, cached);
					return cached;
				}
				var fetched = await fetcher?.Invoke(key);
				_log.Debug("Cache miss for {Key}. Retched and returning {Cached}", key, fetched);
				// Whatever the fetcher returns, null included, is stored, so later calls with that
				// key skip fetching.
				return cache[key] = fetched;
			}
		}

	}
}
