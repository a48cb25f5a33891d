using System;
using System.Runtime.CompilerServices;
using System.Timers;

namespace Common
{
	/// <summary>
	/// Timer that calls Action function when certain amount of time has elapsed.
	/// </summary>
	public class ActionTimer : Timer
	{
		private readonly Action _action;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActionTimer(double intervalMs, Action action) : base(intervalMs)
		{
			_action = action;
			Elapsed += OnTimerElapsed;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActionTimer Launch() {
			Start();
			return this;
		}

		/// <summary>
		/// Performs an action.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Action() => _action?.Invoke();

		/// <summary>
		/// This calls Action on a thread-pool thread, not the UI thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTimerElapsed(object sender, ElapsedEventArgs e)
			=> Action();
	}
}
