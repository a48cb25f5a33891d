/*
 * Accumulates money totals and counters for tournaments, one event at a time or by merging
 * summaries and other instances. Prizes, BuyIns and ReturnedBuyinsCount change only when the
 * buy-in is positive, while the counters change on every finish, so free events are counted
 * without affecting the return. Roi, NetWon and the percentage are computed on each read and carry
 * no ProtoMember tag.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class TournamentsWinData
	{
		[ProtoMember(1)]
		public double Prizes
		{
			get;
			private set;
		}

		[ProtoMember(2)]
		public double Bounties
		{
			get;
			set;
		}

		[ProtoMember(3)]
		public double BuyIns
		{
			get;
			private set;
		}

		[ProtoMember(4)]
		public int CompletedTournamentsCount
		{
			get;
			private set;
		}

		[ProtoMember(5)]
		public int HandsCount
		{
			get;
			set;
		}

        [ProtoMember(7)]
		public int BuyinsCount
		{
			get;
			private set;
		}

		[ProtoMember(8)]
		public double ReturnedBuyinsCount
		{
			get;
			private set;
		}

		/// <summary>
		/// ReturnedBuyinsCount sums prize-to-buy-in ratios: 4 buy-ins whose ratios sum to 5 give (5
		/// - 4) / 4 = 0.25, and an empty record gives 0 / 0 = NaN.
		/// </summary>
		public double Roi => (ReturnedBuyinsCount - BuyinsCount) / BuyinsCount;

		public Currencies Currency => ConfigCurrencies.I.MainCurrency;

		public double RoiInPercents => !Double.IsNaN(Roi) ? Roi * 100 : 0;

		public double NetWon => this.Prizes - this.BuyIns;

		public void OnFinishedTournament(double prize, double buyIn)
        {
            // The check keeps prize / buyIn from dividing by zero.
            if (buyIn > 0)
            {
                Prizes += prize;
                BuyIns += buyIn;
                ReturnedBuyinsCount += prize / buyIn;
            }

            CompletedTournamentsCount++;
            BuyinsCount++;
		}

		/// <summary>
		/// Undoes OnFinishedTournament and recorded bounties, so it needs the same prize and buy-in
		/// used when the tournament was added.
		/// </summary>
		public void RollbackTournament(double prize, double buyInSum, double bounties)
		{
			if (buyInSum > 0)
			{
				Prizes -= prize;
				BuyIns -= buyInSum;
				ReturnedBuyinsCount -= prize / buyInSum;
				Bounties -= bounties;
			}

            CompletedTournamentsCount--;
            BuyinsCount--;
        }

		/// <summary>
		/// A bounty raises Prizes and the ratio sum but not BuyinsCount, so it raises Roi.
		/// </summary>
		public void AddBounty(double bounty, double buyIn)
		{
			if (buyIn > 0)
			{
				Prizes += bounty;
				ReturnedBuyinsCount += bounty / buyIn;
				Bounties += bounty;
			}
        }

        /// <summary>
        /// Rebuys add cost and buy-in count but no return, so they lower Roi.
        /// </summary>
        public void OnDidRebuy(double rebuyAmount, int rebuysCount)
		{
			if (rebuyAmount > 0)
			{
				if (rebuysCount > 0)
				{
					BuyIns += rebuyAmount;
					BuyinsCount += rebuysCount;
				}
			}
        }

        /// <summary>
        /// Merges every persisted member, HandsCount included.
        /// </summary>
        public void Add(TournamentsWinData data)
        {
            Prizes += data.Prizes;
            BuyIns += data.BuyIns;
            ReturnedBuyinsCount += data.ReturnedBuyinsCount;
            Bounties += data.Bounties;

            CompletedTournamentsCount += data.CompletedTournamentsCount;
            BuyinsCount += data.BuyinsCount;
            HandsCount += data.HandsCount;
        }

        public TournamentsWinData Add(PlayerTournamentSummary summary, TournamentInfo tournamentInfo, Currencies currency)
		{
			if (summary == null)
				throw new ArgumentNullException("summary");
			if (tournamentInfo == null)
				throw new ArgumentNullException("tournamentInfo");

			float winCoinsInDollars = summary.Prize.ConvertCurrencies(tournamentInfo.Currency, currency);
			float bountyInDollars = summary.Bounties.ConvertCurrencies(tournamentInfo.Currency, currency);
			double? moneyInvested = summary.TotalMoneyInvested(tournamentInfo);
			// A missing invested amount becomes 0, which skips the money totals but still counts
			// the tournament and its hands.
			double totalMoneyInvestedInDollars = (moneyInvested.HasValue ? moneyInvested.Value : 0).ConvertCurrencies(tournamentInfo.Currency, currency);
            if (totalMoneyInvestedInDollars > 0)
            {
                Prizes += winCoinsInDollars;
                BuyIns += totalMoneyInvestedInDollars;
                ReturnedBuyinsCount += winCoinsInDollars / totalMoneyInvestedInDollars;
                // Here bounties go only to Bounties, not into Prizes or the ratio sum.
                Bounties += bountyInDollars;
            }

            CompletedTournamentsCount++;
            BuyinsCount++;
            HandsCount += summary.HandsCount;

            return this;
		}

		public TournamentsWinData Clone()
		{
			return new TournamentsWinData
			{
				Prizes = Prizes,
				Bounties = Bounties,
				BuyIns = BuyIns,
				CompletedTournamentsCount = CompletedTournamentsCount,
				HandsCount = HandsCount,
				BuyinsCount = BuyinsCount,
				ReturnedBuyinsCount = ReturnedBuyinsCount,
			};
		}
	}
}
