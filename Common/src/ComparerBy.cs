/*
 * Orders items by a key taken from each item with the selector and compared by the supplied key
 * comparer; Compare calls the selector once per argument.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Common
{
	public class ComparerBy<T, K> : IComparer<T>
	{
		private readonly Func<T, K> _func;
		private readonly IComparer<K> _comparer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ComparerBy(Func<T, K> func, IComparer<K> comparer)
		{
			_func = func;
			_comparer = comparer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Compare(T x, T y) => _comparer.Compare(_func(x), _func(y));
	}
}
