using System;
using System.Threading.Tasks;

namespace ZenreVex.Common
{
	public static class ActionDelayHelper
	{
		/// <summary>
		/// Waits delayMs, then runs the action if the condition, checked then, holds.
		/// </summary>
		public static async Task ExecuteWithDelayAsync(Action action, Func<bool> condition, int delayMs)
		{
			await Task.Delay(delayMs);
			if (condition())
				action();
		}
	}
}
