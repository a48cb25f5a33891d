using System.Collections.Generic;

namespace ZenreVex.Database
{
	/// <summary>
	/// A cache of values by key; a missing value is loaded on first access and kept.
	/// </summary>
	public abstract class KeyValueCache<TKey, TValue>
	{
		protected readonly Dictionary<TKey, TValue> CachedItems = new Dictionary<TKey, TValue>();

		public abstract TValue LoadItem(TKey key);

		public TValue GetItem(TKey key)
		{
			lock (CachedItems)
				if (CachedItems.TryGetValue(key, out var value))
					return value;

			var loaded = LoadItem(key);

			// A value another thread loaded meanwhile wins, so every caller shares one instance.
			lock (CachedItems)
			{
				if (CachedItems.TryGetValue(key, out var value))
					return value;
				CachedItems[key] = loaded;
				return loaded;
			}
		}

		public void Clear()
		{
			lock (CachedItems)
				CachedItems.Clear();
		}
	}
}
