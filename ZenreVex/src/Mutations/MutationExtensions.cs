using System;

namespace ZenreVex.Mutations
{
	/// <summary>
	/// Changes an object inline and returns it, e.g. context.Clone().Do(x => x.IsHud = false).
	/// </summary>
	public static class MutationExtensions
	{
		public static T Do<T>(this T obj, Action<T> mutation)
		{
			mutation(obj);
			return obj;
		}

		public static T With<T>(this T obj, Action<T> mutation) => obj.Do(mutation);
	}
}
