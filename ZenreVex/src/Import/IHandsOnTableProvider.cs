using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	/// <summary>
	/// The last hands played at a table window.
	/// </summary>
	public interface IHandsOnTableProvider
	{
		IEnumerable<Hand> GetLastHandsOnTable(IntPtr tableHwnd);
	}
}
