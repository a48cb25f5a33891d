using System;

namespace ZenreVex.Common
{
	/// <summary>
	/// Tells that the process has reached its memory limit.
	/// </summary>
	public class MemoryEventArgs : EventArgs
	{
	}
}
