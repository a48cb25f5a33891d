/*
 * Debounces events: each OnEvent waits IntervalMs (2000 by default) and runs the action only if no
 * later call has replaced the tag, so a burst gives one call with the last argument.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Common
{
	public class DelayedSubscriber<T>
	{
		private readonly Action<T> action;
		public int IntervalMs;
		private object tag;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DelayedSubscriber(Action<T> action)
		{
			IntervalMs = 2000;
			this.action = action;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnEvent(T arg)
		{
			var tag = new object();
			this.tag = tag;
			Task.Delay(IntervalMs).ContinueWith(a => { if(tag == this.tag) action(arg); });
		}
	}
}
