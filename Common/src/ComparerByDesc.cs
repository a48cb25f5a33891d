/*
 * Orders items by a selected key in descending order: Compare passes the keys to the comparer
 * swapped, so keys 1 and 2 give the comparer's result for (2, 1).
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Common
{
	public class ComparerByDesc<T, K> : IComparer<T>
	{
		private readonly Func<T, K> _func;
		private readonly IComparer<K> _comparer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ComparerByDesc(Func<T, K> func, IComparer<K> comparer)
		{
			_func = func;
			_comparer = comparer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Compare(T x, T y) => _comparer.Compare(_func(y), _func(x));
	}
}
