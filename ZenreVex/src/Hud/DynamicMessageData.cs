using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public enum DynamicMessageTypes
	{
		StartHand,
		Action,
		Deal
	}

	/// <summary>
	/// A message of a side software (table tools, caption readers) about a hand at a table.
	/// </summary>
	public interface IDynamicMessageData
	{
		DynamicMessageTypes Type { get; }
		long GameNumber { get; }
		IntPtr TableHwnd { get; }
		string OriginalMessage { get; }
	}

	/// <summary>
	/// A seat of a StartHand message.
	/// </summary>
	public class PlayerMessageData
	{
		public int SeatNmb;
		public string Nickname;
		public double InitialStacksize;
		public Positions Position;
		public bool IsSittingOut;

		public override string ToString() => $"{SeatNmb}: {Nickname} {InitialStacksize} {Position}{(IsSittingOut ? " sitting out" : null)}";
	}

	public class ActionMessageData : IDynamicMessageData
	{
		public DynamicMessageTypes Type { get; set; }
		public long GameNumber { get; set; }
		public IntPtr TableHwnd { get; set; }
		public string OriginalMessage { get; set; }

		public string Nickname;
		public ActionTypes ActionType;
		/// <summary>
		/// The chips added for a bet or call, the street total for a raise.
		/// </summary>
		public double BetAmount;

		public override string ToString() => $"Action, {GameNumber}, {Nickname} {ActionType} {BetAmount}";
	}

	public class DealMessageData : IDynamicMessageData
	{
		public DynamicMessageTypes Type { get; set; }
		public long GameNumber { get; set; }
		public IntPtr TableHwnd { get; set; }
		public string OriginalMessage { get; set; }

		public Streets Street;
		public List<Card> NewBoardCards = new List<Card>();

		public override string ToString() => $"Deal, {GameNumber}, {Street} {string.Concat(NewBoardCards)}";
	}
}
