using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Utils
{
	/// <summary>
	/// This collection represents a generic dictionary with two key.
	/// </summary>
	/// <typeparam name="TKey1">Type of the first key.</typeparam>
	/// <typeparam name="TKey2">Type of the second key.</typeparam>
	/// <typeparam name="TValue">Type of the value belongs to the given keys.</typeparam>
	public class DoubleDictionary<TKey1, TKey2, TValue> : IDoubleDictionary<TKey1, TKey2, TValue>
	{
		public bool IsDisposed { get; private set; }

		internal bool RemoveEmpty { get; }

		internal bool HandleDispose { get; }

		/// <summary>
		/// Map is the lock for every operation. Sub maps handed out by the indexer or TryGetMap are
		/// not guarded by it.
		/// </summary>
		internal Dictionary<TKey1, IDictionary<TKey2, TValue>> Map { get; }

		/// <summary>
		/// removeEmpty drops a first-level key once its sub map is emptied. handleDispose controls
		/// whether Clear and removals dispose IDisposable values.
		/// </summary>
		public DoubleDictionary(bool removeEmpty = true, bool handleDispose = false)
		{
			RemoveEmpty = removeEmpty;
			HandleDispose = handleDispose;
			Map = new Dictionary<TKey1, IDictionary<TKey2, TValue>>();
		}

		/// <summary>
		/// Get or set the sub map with the given key.
		/// If the new sub map is null, it will remove the selected sub map.
		/// </summary>
		public IDictionary<TKey2, TValue> this[TKey1 key1]
		{
			get
			{
				// Null means key1 is absent.
				if (!TryGetMap(key1, out var s))
					return null;

				return s;
			}
			set => SetMap(key1, value);
		}

		/// <summary>
		/// Get the data by the given keys.
		/// </summary>
		public TValue this[TKey1 key1, TKey2 key2]
		{
			get
			{
				// Returns default(TValue) both when key1 is absent and when only key2 is absent.
				if (!TryGetValue(key1, key2, out var value).GetValueOrDefault())
					return default(TValue);
				return value;
			}
			set => SetValue(key1, key2, value);
		}

		/// <summary>
		/// Set the sub map with the given key.
		/// </summary>
		public void SetMap(TKey1 key1, IDictionary<TKey2, TValue> value = null)
		{
			// Dictionary keys cannot be null, so this is checked before taking the lock.
			if (key1 == null)
				throw new ArgumentNullException(nameof(key1));

			lock (Map)
			{
				if (value == null)
				{
					// Without RemoveEmpty, the emptied sub map stays under key1, and its values
					// are disposed regardless of HandleDispose.
					if (RemoveEmpty)
						RemoveMap(Map, key1);
					else if (Map.TryGetValue(key1, out var map))
					{
						foreach (var item in map)
							DisposeValue(item.Value);

						map.Clear();
					}
				}
				else
					ReplaceMap(Map, key1, value);
			}
		}

		public void SetValue(TKey1 key1, TKey2 key2, TValue value = default(TValue))
		{
			if (key1 == null)
				throw new ArgumentNullException(nameof(key1));

			lock (Map)
			{
				if (Map.TryGetValue(key1, out var map))
				{
					// A null value removes the entry instead of storing null. For a non-nullable
					// value type TValue, this test is always false.
					if (value == null)
					{
						RemoveValue(map, key2);
						map.Remove(key2);

						// Example: removing the only value under key1 with RemoveEmpty also drops
						// key1, so this[key1] then returns null.
						if (RemoveEmpty)
							if (!map.Any())
								Map.Remove(key1);
					}
					else
						ReplaceValue(map, key2, value);
				}
				else
				{
					// Setting null under a missing key1 creates no sub map.
					if (value == null)
						return;
					Map[key1] = new Dictionary<TKey2, TValue>
					{
						[key2] = value
					};
				}
			}
		}

		/// <summary>
		/// Three-state result: true if found, false if key1 exists but key2 does not, null if key1
		/// is absent.
		/// </summary>
		public bool? TryGetValue(TKey1 key1, TKey2 key2, out TValue value)
		{
			lock (Map)
			{
				if (Map.TryGetValue(key1, out var dict))
				{
					if (dict.TryGetValue(key2, out value))
						return true;
					return false;
				}
			}

			value = default(TValue);
			return null;
		}

		public bool TryGetMap(TKey1 key1, out IDictionary<TKey2, TValue> map)
		{
			lock (Map)
			{
				if (Map.TryGetValue(key1, out map))
					return true;
			}

			map = null;
			return false;
		}

		/// <summary>
		/// This method removes every item from this collection.
		/// </summary>
		public void Clear()
		{
			lock (Map)
			{
				// Values are disposed while the sub maps are still reachable. After Map.Clear they
				// no longer are.
				if (HandleDispose)
					foreach (var subMap in Map)
						if (subMap.Value != null)
						{
							foreach (var item in subMap.Value)
								DisposeValue(item.Value);
							subMap.Value.Clear();
						}

				Map.Clear();
			}
		}

		private void RemoveMap(Dictionary<TKey1, IDictionary<TKey2, TValue>> map, TKey1 key1)
		{
			if (HandleDispose && map.TryGetValue(key1, out var subMap) && subMap != null)
			{
				foreach (var item in subMap)
					DisposeValue(item.Value);
				subMap.Clear();
			}

			map.Remove(key1);
		}

		private void ReplaceMap(Dictionary<TKey1, IDictionary<TKey2, TValue>> map, TKey1 key1, IDictionary<TKey2, TValue> value)
		{
			if (HandleDispose)
			{
				if (map.TryGetValue(key1, out var subMap) && subMap != null && !ReferenceEquals(subMap, value))
				{
					foreach (var item in subMap)
						DisposeValue(item.Value);
					subMap.Clear();
				}
			}

			map[key1] = value;
		}

		private void RemoveValue(IDictionary<TKey2, TValue> map, TKey2 key2)
		{
			if (HandleDispose && map.TryGetValue(key2, out var value))
				DisposeValue(value);
			map.Remove(key2);
		}

		private void ReplaceValue(IDictionary<TKey2, TValue> map, TKey2 key2, TValue value)
		{
			if (HandleDispose && map.TryGetValue(key2, out var currentValue) && !ReferenceEquals(currentValue, value))
				DisposeValue(currentValue);
			map[key2] = value;
		}

		/// <summary>
		/// Values that are not IDisposable, including null, are ignored.
		/// </summary>
		private static void DisposeValue(TValue v)
		{
			if (v is IDisposable disposable)
				disposable.Dispose();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed) return;

			// Clearing goes through Clear, so values are disposed here only when HandleDispose is
			// set.
			if (disposing)
				Clear();

			IsDisposed = true;
		}

		public void Dispose()
		{
			// Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
