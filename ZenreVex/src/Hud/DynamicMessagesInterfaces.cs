/*
 * Holds parsed dynamic messages. StartHandMessageData carries blinds, ante, table size, hero name
 * and one entry per player, while DynamicHandHistoryMessageData carries only the common fields.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	#region StartHand

	public class StartHandMessageData : IDynamicMessageData
	{
		public DynamicMessageTypes Type { get; set; }
		public long GameNumber { get; set; }
		public IntPtr TableHwnd { get; set; }
		public string OriginalMessage { get; set; }

		public double SBAmount;
		public double BBAmount;
		public double Ante;

		public int TableSize;
		public string Heroname;
		public List<PlayerMessageData> Players;

		public override string ToString()
		{
			// Renders a header line followed by one line per player; the ante text is added only
			// when it is positive.
			return $"StartHand, {GameNumber}, {TableHwnd}, {BBAmount}/{SBAmount}{(Ante > 0 ? " ante " + Ante : null)}, {TableSize}max, {Heroname}\n" + Players.AggregateToStr(x => x.ToString(), "\n");
		}
	}
	#endregion

	#region Other dynamic messages

	public class DynamicHandHistoryMessageData : IDynamicMessageData
	{
		public DynamicMessageTypes Type { get; set; }
		public long GameNumber { get; set; }
		public IntPtr TableHwnd { get; set; }
		public string OriginalMessage { get; set; }
	}
	#endregion
}
