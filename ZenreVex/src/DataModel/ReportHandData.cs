/*
 * Packs one player's result in one poker hand into a compact, protobuf-serializable record for
 * reports. FromHand fills it from a parsed Hand, that player and a stats repository. Scalar fields
 * hold the date, ids and amounts. Two 64-bit words hold the rest: BitData holds table and game
 * attributes, and FilterData holds the player's action and filter data. Each property reads or
 * writes its slice of a word through BitHelper. CompareTo orders records by date and then by hand
 * id.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public struct ReportHandData : IComparable<ReportHandData>
	{
		[ProtoMember(1)]
		public DateTime Date;
		/// <summary>
		/// Amount fields hold cents for cash games and whole chips for tournaments. FromHand
		/// chooses the unit from hand.IsTourney.
		/// </summary>
		[ProtoMember(2)]
		public int HandId;
		[ProtoMember(3)]
		public int AmountWon;
		[ProtoMember(4)]
		public int AllInEvDiff;
		/// <summary>
		/// Holds the table name's string hash code, not the name itself.
		/// </summary>
		[ProtoMember(5)]
		public int TableNameMask;
		[ProtoMember(6)]
		public int BBAmount;
		[ProtoMember(7)]
		public int InitialStackSize;
		/// <summary>
		/// Highest VPIP among the non-regular opponents, truncated to a whole number when it is
		/// cast to byte.
		/// </summary>
		[ProtoMember(8)]
		public byte MaxFishVpip;
		/// <summary>
		/// Bit layout: 0 zoom, 1 cap, 2 limit, 3-13 fish positions, 14-17 hero position, 18-21
		/// fallback room, 22-24 table size, 25-27 initial players count, 28 showdown, 29 tourney,
		/// 30 pot limit, 31-33 currency, 34 and 35 the ten-handed flags, 36 Omaha, 37-43 room id,
		/// 44 straddle.
		/// </summary>
		[ProtoMember(9)]
		public long BitData;
		/// <summary>
		/// Set only for tournament hands; cash hands leave it 0.
		/// </summary>
		[ProtoMember(10)]
		public long TournamentId;
		[ProtoMember(11)]
		public long FilterData;
		[ProtoMember(12)]
		//Amount paid in commission in cents
		public int RakePaid;

		#region Getters/Setters
		//0
		public bool IsZoom
		{
			get
			{
				return BitHelper.GetBoolFromBits(BitData, 0);
			}
			set
			{
				BitData = BitHelper.SetBool(BitData, 0, value);
			}
		}

		//1
		public bool IsCap
		{
			get
			{
				return BitHelper.GetBoolFromBits(BitData, 1);
			}
			set
			{
				BitData = BitHelper.SetBool(BitData, 1, value);
			}
		}

		//2
		public bool IsLimit
		{
			get
			{
				return BitHelper.GetBoolFromBits(BitData, 2);
			}
			set
			{
				BitData = BitHelper.SetBool(BitData, 2, value);
			}
		}

		/// <summary>
		/// Counts the seats flagged in FishPositions, so FishPositions with three flags gives 3.
		/// </summary>
		public int FishCount
		{
			get
			{
				return BitHelper.GetBitsCount((int)FishPositions, true);
			}
		}

		//3..13
		public Positions FishPositions
		{
			get
			{
				return (Positions)BitHelper.GetBits(BitData, 11, 3);
			}
			set
			{
				BitData = BitHelper.SetBits(BitData, (int)value, 11, 3);
			}
		}

		//4 bits
		public Positions Position
		{
			get
			{
				return (Positions)(1 << (int)BitHelper.GetBits(BitData, 4, 14));
			}
			set
			{
				BitData = BitHelper.SetBits(BitData, (int)Math.Log((int)value, 2), 4, 14);
			}
		}

		//4 bits
		public int TableSize
		{
			get
			{
				if (BitHelper.GetBoolFromBits(BitData, 34))
				{
					return 10;
				}
				else
				{
					return (int)BitHelper.GetBits(BitData, 3, 22) + 2;
				}
			}
			set
			{
				//-2
				if (value != 10)
				{
					BitData = BitHelper.SetBits(BitData, value - 2, 3, 22);
				}
				else
				{
					BitData = BitHelper.SetBool(BitData, 34, true);
				}
			}
		}

		//4 bits
		public int InitialPlayersCount
		{
			get
			{
				if (BitHelper.GetBoolFromBits(BitData, 35))
				{
					return 10;
				}
				else
				{
					return (int)BitHelper.GetBits(BitData, 3, 25) + 2;
				}
			}
			set
			{
				//-2
				if (value != 10)
				{
					BitData = BitHelper.SetBits(BitData, value - 2, 3, 25);
				}
				else
				{
					BitData = BitHelper.SetBool(BitData, 35, true);
				}
			}
		}

		public bool WentToSd
		{
			get
			{
				return BitHelper.GetBoolFromBits(BitData, 28);
			}
			set
			{
				BitData = BitHelper.SetBool(BitData, 28, value);
			}
		}

		public bool IsTourney
		{
			get
			{
				return BitHelper.GetBoolFromBits(BitData, 29);
			}
			set
			{
				BitData = BitHelper.SetBool(BitData, 29, value);
			}
		}

		public bool IsPotLimit
		{
			get
			{
				return BitHelper.GetBoolFromBits(BitData, 30);
			}
			set
			{
				BitData = BitHelper.SetBool(BitData, 30, value);
			}
		}

		//3 bits
		public Currencies Currency
		{
			get
			{
				return (Currencies)BitHelper.GetBits(BitData, 3, 31);
			}
			set
			{
				BitData = BitHelper.SetBits(BitData, (int)value, 3, 31);
			}
		}

		public bool IsOmaha
		{
			get
			{
				return BitHelper.GetBoolFromBits(BitData, 36);
			}
			set
			{
				BitData = BitHelper.SetBool(BitData, 36, value);
			}
		}
		
		/// <summary>
		/// Shares bits 37-43 with Room, so writing either property overwrites the other.
		/// </summary>
		public int ConverterRoomId
		{
			get
			{
				return (int)BitHelper.GetBits(BitData, 7, 37);
			}
			set
			{
				BitData = BitHelper.SetBits(BitData, value, 7, 37);
			}
		}

		//only rooms till 127 posible to store in here
		//no need more atm
		public Rooms Room
		{
			get
			{
				var converterRoomId = BitHelper.GetBits(BitData, 7, 37);

				if (converterRoomId == 0)
				{
					//take from main data
					return (Rooms) BitHelper.GetBits(BitData, 4, 18);
				}
				else
				{
					return (Rooms) converterRoomId;
				}
			}
			set
			{
				BitData = BitHelper.SetBits(BitData, (int)value, 7, 37);
			}
		}

		public bool HasStraddle
		{
			get
			{
				return BitHelper.GetBoolFromBits(BitData, 44);
			}
			set
			{
				BitData = BitHelper.SetBool(BitData, 44, value);
			}
		}

		#endregion Getters/Setters


		#region Properties
		/// <summary>
		/// Cash blinds are kept in cents, so 50 becomes 0.5; tournament blinds are returned as
		/// chips unchanged.
		/// </summary>
		public double BbAmountInDollarsOrChips
		{
			get
			{
				if (IsTourney)
				{
					return BBAmount;
				}
				else
				{
					return BBAmount / 100.0;
				}
			}
		}

		/// <summary>
		/// Both values are in the same unit, so the ratio has no unit. A BBAmount of 0 yields
		/// Infinity or NaN from the double division, not an exception.
		/// </summary>
		public double AmountWonInBb
		{
			get
			{
				return AmountWon / (double)BBAmount;
			}
		}

		public bool IsRegularTable
		{
			get
			{
				return !IsCap && !IsZoom;
			}
		}
		#endregion Properties


		#region Filters getters/setters
		//5 bits
		public PreflopActionRows PreflopActionRow
		{
			// FilterData layout: 0-4 preflop row, 5-10 flop, 11-16 turn, 17-22 river, 23-38
			// hole-card cell, 39-40 last street, 41 all-in flag, 42-43 all-in street, 44 and 45
			// flop position, 46 won, 47-50 preflop facing, 51-52 flop player count, 53
			// out-of-queue blinds, 54-57 first raiser.
			get
			{
				return (PreflopActionRows)BitHelper.GetBits(FilterData, 5, 0);
			}
			set
			{
				FilterData = BitHelper.SetBits(FilterData, (int)value, 5, 0);
			}
		}
		//Offset == 5
		//6 bits
		public PostflopActionRows FlopActionRow
		{
			get
			{
				return (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 5);
			}
			set
			{
				FilterData = BitHelper.SetBits(FilterData, (int)value, 6, 5);
			}
		}

		//11 bits
		public PostflopActionRows TurnActionRow
		{
			get
			{
				return (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 11);
			}
			set
			{
				FilterData = BitHelper.SetBits(FilterData, (int)value, 6, 11);
			}
		}

		//17 bits
		public PostflopActionRows RiverActionRow
		{
			get
			{
				return (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 17);
			}
			set
			{
				FilterData = BitHelper.SetBits(FilterData, (int)value, 6, 17);
			}
		}

		//23 bits
		public int? HoleCardsCellNmb
		{
			get
			{
				// 255 is the marker for "no cell", so a null write stores 255 and reading 255
				// gives null.
				var res = (int)BitHelper.GetBits(FilterData, 16, 23);
				return res == 255 ? (int?)null : (int?)res;
			}
			set
			{
				FilterData = BitHelper.SetBits(FilterData, value ?? 255, 16, 23);
			}
		}

		//Hero Last Action
		//39 bits to the end

		public Streets LastStreet
		{
			get
			{
				// Streets other than Preflop are stored as their enum value minus 2, and Preflop
				// is stored as 0. The getter maps 0 to the enum's zero value and adds 2 to
				// anything else, so a value of 3 is stored as 1 and read back as 3.
				var res = BitHelper.GetBits(FilterData, 2, 39);
				return (Streets)(res == 0 ? 0 : res + 2);
			}
			set
			{
				//-2
				if (value != Streets.Preflop)
				{
					FilterData = BitHelper.SetBits(FilterData, (int)value - 2, 2, 39);
				}
				else
				{
					FilterData = BitHelper.SetBits(FilterData, 0, 2, 39);
				}
			}
		}

		//Hero All-Inned 
		public Streets? AllInStreet
		{
			get
			{
				// Bit 41 tells "no all-in" apart from a stored 0, because 0 also encodes Preflop.
				if (BitHelper.GetBoolFromBits(FilterData, 41))
				{
					var res = BitHelper.GetBits(FilterData, 2, 42);
					return (Streets)(res == 0 ? 0 : res + 2);
				}

				return null;
			}
			set
			{
				if (value.HasValue)
				{
					FilterData = BitHelper.SetBool(FilterData, 41, true);
					// Math.Max keeps the stored value from going negative for streets numbered
					// below 2.
					FilterData = BitHelper.SetBits(FilterData, Math.Max((int)value.Value - 2, 0), 2, 42);
				}
				else
				{
					// Clearing 3 bits from 41 resets both the presence flag and the 2-bit street.
					FilterData = BitHelper.SetBits(FilterData, 0, 3, 41);
				}
			}
		}

		public bool IsInPositionFlop
		{
			get
			{
				return BitHelper.GetBoolFromBits(FilterData, 44);
			}
			set
			{
				FilterData = BitHelper.SetBool(FilterData, 44, value);
			}
		}

		public bool IsOutOfPositionFlop
		{
			get
			{
				return BitHelper.GetBoolFromBits(FilterData, 45);
			}
			set
			{
				FilterData = BitHelper.SetBool(FilterData, 45, value);
			}
		}

		public bool WonHand
		{
			get
			{
				return BitHelper.GetBoolFromBits(FilterData, 46);
			}
			set
			{
				FilterData = BitHelper.SetBool(FilterData, 46, value);
			}
		}

		//Hero Preflop Action Facing
		public PreflopActionFacing PreflopActionFacing
		{
			get
			{
				return (PreflopActionFacing)BitHelper.GetBits(FilterData, 4, 47);
			}
			set
			{
				FilterData = BitHelper.SetBits(FilterData, (int)value, 4, 47);
			}
		}

		public PlayersCountOnFlop PlayersCountOnFlop
		{
			get
			{
				return (PlayersCountOnFlop) BitHelper.GetBits(FilterData, 2, 51);
			}
			set
			{
				FilterData = BitHelper.SetBits(FilterData, (int) value, 2, 51);
			}
		}

		public bool SomeonePostedBlindsOutOfQueue
		{
			get
			{
				return BitHelper.GetBoolFromBits(FilterData, 53);
			}
			set
			{
				FilterData = BitHelper.SetBool(FilterData, 53, value);

			}
		}

		public Positions? PositionOfFirstRaiser
		{
			get
			{
				// The stored value is the bit index plus 1, so 0 means no raiser. Because shift
				// binds looser than subtraction, the next line computes 1 << (tmp - 1): a stored 1
				// gives flag 1.
				var tmp = (int)BitHelper.GetBits(FilterData, 4, 54);

				if (tmp == 0)
				{
					return null;
				}

				return (Positions)(1 << tmp - 1);
			}
			set
			{
				if (value.HasValue)
				{
					FilterData = BitHelper.SetBits(FilterData, (int)Math.Log((int)value.Value, 2) + 1, 4, 54);
				}
				else
				{
					FilterData = BitHelper.SetBits(FilterData, 0, 4, 54);
				}
			}
		}

		#endregion Filters getters/setters

		public static ReportHandData FromHand(Hand hand, PlayerInHand player, int handId, PlayersBaseStatsRepository baseStatsRepository)
		{
			// A new struct starts with both bit words at zero, so every setter below only needs to
			// set its own bits.
			var res = new ReportHandData();

			res.Date = hand.DatePlayed;
			res.HandId = handId;

			// Cash amounts are scaled to cents and rounded. Tournament chip amounts are cast
			// straight to int, which drops any fraction.
			res.AmountWon = hand.IsTourney ? (int)player.AmountWonInHand : (int)(player.AmountWonInHand * 100.0).Rounded(0);
			res.RakePaid = hand.IsTourney ? 0 : (int)(player.RakePaid * 100.0).Rounded(0);
			res.AllInEvDiff =  hand.IsTourney ? (int)player.AllInEvDiff : (int)(player.AllInEvDiff * 100.0).Rounded(0);
			res.WentToSd = player.WentToSd;
			res.TableNameMask = hand.TableName.GetHashCode();
			res.BBAmount = hand.IsTourney ? (int)hand.BBAmount : (int)(hand.BBAmount * 100.0).Rounded(0);
			res.TableSize = (byte)hand.TableSize;
			res.Position = player.Position;
			res.Room = hand.Room;
			res.InitialStackSize = hand.IsTourney ? (int)player.InitialStacksize : (int)(player.InitialStacksize * 100.0).Rounded(0);

			res.IsZoom = hand.IsZoom;
			res.IsCap = hand.IsCap;
			res.IsLimit = hand.IsLimit;
			res.InitialPlayersCount = (byte)hand.Players.Count;

			Positions fishPositions = Positions.Empty;
			double maxVpip = 0;
			// Players who are not regulars and are not the configured hero count as fish. Fish
			// without stats in the repository still add their position but do not affect the VPIP
			// maximum.
			foreach (var p in hand.Players.Where(x => !x.IsReg && x != hand.HeroPlayerByConfig))
			{
				fishPositions |= p.Position;

				var baseStats = baseStatsRepository.Get(p.Nickname, hand.Room);

				if (baseStats != null && baseStats.Vpip > maxVpip)
				{
					maxVpip = baseStats.Vpip;
				}
			}

			res.FishPositions = fishPositions;
			res.MaxFishVpip = (byte)maxVpip;

			res.IsTourney = hand.IsTourney;

			// Only one of TournamentId and Currency is set, so Currency bits stay 0 for tournament
			// hands.
			if (hand.IsTourney)
			{
				res.TournamentId = hand.TournamentInfo.TournamentId;
			}
			else
			{
				res.Currency = hand.Currency;
			}

			res.PreflopActionRow = player.PreflopActionRow;
			res.FlopActionRow = player.FlopActionRow;
			res.TurnActionRow = player.TurnActionRow;
			res.RiverActionRow = player.RiverActionRow;

			res.IsInPositionFlop = player.IsInPositionFlop;
			res.IsOutOfPositionFlop = player.IsOutOfPositionFlop;

			res.WonHand = player.IsWinner;
			res.PreflopActionFacing = player.PreflopActionFacing;

			// A null player list for the flop is counted as 0 players.
			res.PlayersCountOnFlop = PlayersCountOnFlopHelper.ToPlayersCountOnFlop(hand.GetPlayersOnStreet(Streets.Flop)?.Count ?? 0);
			res.SomeonePostedBlindsOutOfQueue = hand.SomebodyPostedBbOutOfQueue;

			res.PositionOfFirstRaiser = hand.PositionOfFirstRaiser;

			res.HasStraddle = hand.HasStraddle;

			// Null pocket cards give null here, which the setter stores as 255.
			res.HoleCardsCellNmb = player.PocketCards?.GetPreflopCellNmb();

			res.LastStreet = player.LastActionStreet;
			res.AllInStreet = player.AlmostAllinStreet;
			
			return res;
		}

		/// <summary>
		/// Orders by Date and then HandId. A tie returns 1 instead of 0, so no two records compare
		/// equal, even a record with itself.
		/// </summary>
		public int CompareTo(ReportHandData other)
		{
			int res;
			res = Date.CompareTo(other.Date);

			if (res == 0)
			{
				res = HandId.CompareTo(other.HandId);
			}

			if (res == 0)
			{
				return 1;
			}

			return res;
		}

		/// <summary>
		/// Dollar and Chip amounts pass through unchanged. EUR and GBP amounts are divided by the
		/// configured USD ratio. Any other unit throws ArgumentOutOfRangeException.
		/// </summary>
		public static double DollarToUnits(int amount, AmountUnits units)
		{
			if (units == AmountUnits.Dollar || units == AmountUnits.Chip)
			{
				return amount;
			}
			else if (units == AmountUnits.EUR)
			{
				return amount / Config.ConfigCurrencies.I.EuroToUsdRatio;
			}
			else if (units == AmountUnits.GBP)
			{
				return amount / Config.ConfigCurrencies.I.PountToUsdRatio;
			}
			else
			{
				throw new ArgumentOutOfRangeException(nameof(units));
			}
		}
	}
}
