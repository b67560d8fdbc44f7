/*
 * Dictionary lookup helpers that treat a null dictionary like one lacking the key: Get throws
 * KeyNotFoundException with the key as its message, and GetOrDefault returns default(TValue).
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.CompilerServices;

#endregion

namespace Nornenia.Archive
{
	public static class DictionaryExtensions
	{
		public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key)
		{
			if (self != null && self.TryGetValue(key, out var value)) 
				return value;

			throw new KeyNotFoundException(string.Format("{0}", key));
		}

		public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key)
		{
			if (self != null && self.TryGetValue(key, out var value)) 
				return value;

			return default(TValue);
		}
	}
}
