using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
	public static class DistinctByExtensions
	{
		/// <summary>
		/// The items without repeats of their key, the first of each kept; hashCode hashes an item for
		/// the comparison (e.g. DistinctBy(x => x.HandId, x => x.HandId)).
		/// </summary>
		public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key, Func<T, int> hashCode)
		{
			return items.Distinct(new KeyComparer<T, TKey>(key, hashCode));
		}

		private class KeyComparer<T, TKey> : IEqualityComparer<T>
		{
			private readonly Func<T, TKey> _key;
			private readonly Func<T, int> _hashCode;

			public KeyComparer(Func<T, TKey> key, Func<T, int> hashCode)
			{
				_key = key;
				_hashCode = hashCode;
			}

			public bool Equals(T x, T y) => EqualityComparer<TKey>.Default.Equals(_key(x), _key(y));

			public int GetHashCode(T obj) => _hashCode(obj);
		}
	}
}
