/*
 * Adapts a delegate to IConverter: Convert just applies the wrapped function to its argument and
 * returns its result.
 */
using System;
using System.Runtime.CompilerServices;

namespace Common
{
	public class ConverterLambda<TIn, TOut> : IConverter<TIn, TOut>
	{
		private readonly Func<TIn, TOut> _func;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConverterLambda(Func<TIn, TOut> func) => _func = func;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TOut Convert(TIn obj) => _func(obj);
	}
}
