using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// A player's result in one tournament.
	/// </summary>
	[ProtoContract]
	public class PlayerTournamentSummary
	{
		[ProtoMember(1)]
		public long TournamentId;
		[ProtoMember(2)]
		public DateTime DateStart;
		[ProtoMember(3)]
		public float Prize;
		[ProtoMember(4)]
		public float Bounties;
		[ProtoMember(5)]
		public int RebuysCount;
		[ProtoMember(6)]
		public int HandsCount;

		/// <summary>
		/// The buy-in (rake included) times the entries, the first one and each rebuy; null for an unknown buy-in.
		/// </summary>
		public double? TotalMoneyInvested(TournamentInfo tournamentInfo)
		{
			return tournamentInfo.BuyIn * (1 + RebuysCount);
		}
	}

	/// <summary>
	/// A player's tournament summaries.
	/// </summary>
	[ProtoContract]
	public class PlayerTournamentSummaries
	{
		[ProtoMember(1)]
		public List<PlayerTournamentSummary> Summaries = new List<PlayerTournamentSummary>();

		public int Count => Summaries.Count;

		public PlayerTournamentSummary GetSummary(long tournamentId)
		{
			return Summaries.FirstOrDefault(x => x.TournamentId == tournamentId);
		}

		public List<PlayerTournamentSummary> GetAllSummariesSorted()
		{
			var result = Summaries.ToList();
			result.Sort(new PlayerTournamentSummaryComparer());
			return result;
		}
	}
}
