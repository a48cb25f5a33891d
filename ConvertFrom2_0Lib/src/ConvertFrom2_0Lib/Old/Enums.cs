using System;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// Keys of a 2.0 action's Pars; most carry over by name, the ...OnStreet and ...HerosAction... ones were renamed.
	/// </summary>
	public enum ActionParameters
	{
		/// <summary>
		/// Values are implicit, counting from 0 in declaration order, so inserting a member shifts
		/// every later one. Members must keep the 2.0 key names because keys carry over by name.
		/// </summary>
		IsFirstNonFoldActionOnStreet,
		IsLastNonFoldActionOnStreet,
		IsFirstPlayersActionOnStreet,
		IsLastPlayersActionOnStreet,
		IsFirstOnStreet,
		IsLastOnStreet,
		IsLastInRoundOnStreet,
		IsFirstHerosActionOnStreet,
		IsLastHerosActionOnStreet,
		IsFirstRaiseOnStreet,
		IsFirstRaiseOnStreetPossible,
		IsInPositionToEveryone,
		IsOutOfPositionToEveryone,
		IsInPositionPostflopToAllVpiped,
		IsOutOfPositionPostflopToAllVpiped,
		IsHeroByNickname,
		IsNotHeroByNickname,
		IsHeroLeftInHand,
		OnlyAllin,
		ExcludeAllin,
		IsReg,
		IsFish,
		IsFishOrAtLeast2RegsLeft,
		IsRaisePossible,
		IsRaiseNotAllinPossible,
		IsCallAllinPossible,
		IsCallNotAllinPossible,
		PostedStraddle,
		NotPostedStraddle,
		IsLimp,
		IsNotLimp,
		HadLimpOpp,
		AmountInBBLeft,
		AmountInBBRight,
		AmountInMLeft,
		AmountInMRight,
		AmountToPotLeft,
		AmountToPotRight,
		AmountToInitialPotLeft,
		AmountToInitialPotRight,
		AmountToPrevActionLeft,
		AmountToPrevActionRight,
		PotBeforeActionLeft,
		PotBeforeActionRight,
		StacksizeInBBLeft,
		StacksizeInBBRight,
		StacksizeInMLeft,
		StacksizeInMRight,
		StacksizeToInitPotLeft,
		StacksizeToInitPotRight,
		EffStacksizeInBBLeft,
		EffStacksizeInBBRight,
		EffStacksizeInMLeft,
		EffStacksizeInMRight,
		EffStacksizeToInitPotLeft,
		EffStacksizeToInitPotRight,
		EffStacksizeToPrevActionLeft,
		EffStacksizeToPrevActionRight,
		EffStacksizeToPotLeft,
		EffStacksizeToPotRight,
		EffStacksizeAmongVpipedInBBLeft,
		EffStacksizeAmongVpipedInBBRight,
		EffStacksizeAmongVpipedInMLeft,
		EffStacksizeAmongVpipedInMRight,
		PossibleCallRangeInBBLeft,
		PossibleCallRangeInBBRight,
		PossibleCallRangeInMLeft,
		PossibleCallRangeInMRight,
		PossibleCallRangeToPotLeft,
		PossibleCallRangeToPotRight,
		PossibleCallRangeToInitialPotLeft,
		PossibleCallRangeToInitialPotRight,
		PossibleCallRangeToPrevActionLeft,
		PossibleCallRangeToPrevActionRight,
		PossibleCallRangeToEffStacksizeLeft,
		PossibleCallRangeToEffStacksizeRight,
		PossibleRaiseRangeInBBLeft,
		PossibleRaiseRangeInBBRight,
		PossibleRaiseRangeInMLeft,
		PossibleRaiseRangeInMRight,
		PossibleRaiseRangeToPotLeft,
		PossibleRaiseRangeToPotRight,
		PossibleRaiseRangeToInitialPotLeft,
		PossibleRaiseRangeToInitialPotRight,
		PossibleRaiseRangeToPrevActionLeft,
		PossibleRaiseRangeToPrevActionRight,
		PossibleRaiseRangeToEffStacksizeLeft,
		PossibleRaiseRangeToEffStacksizeRight,
		/// <summary>
		/// BetSizeToEffStack has a Left and a Right member. The PossibleBetAmount keys below have
		/// only Left members.
		/// </summary>
		BetSizeToEffStackLeft,
		BetSizeToEffStackRight,
		PlayersLeftInHandLeft,
		PlayersLeftInHandRight,
		PossibleBetAmountInBBLeft,
		PossibleBetAmountInMLeft,
		PossibleBetAmountToPotLeft,
		PossibleBetAmountToInitialPotLeft,
		PossibleBetAmountToPrevActionLeft,
		MinStacksize,
		MaxStacksize,
		MinStacksizeInBB,
		MaxStacksizeInBB,
		MinStacksizeInAmongVPIP,
		MaxStacksizeInAmongVPIP,
		MinStacksizeInAmongVPIPBB,
		MaxStacksizeInAmongVPIPBB
	}

	/// <summary>
	/// Keys of a 2.0 filter's HandOptions; they carry over by name.
	/// </summary>
	public enum HandOptionParameters
	{
		/// <summary>
		/// Values are implicit, counting from 0 in declaration order, and the names must match the
		/// 2.0 keys for the by-name carry-over.
		/// </summary>
		BBLeft,
		BBRight,
		HeroOnBb,
		HeroOnSB,
		HeroOnSBOrBB,
		ChipsumLeft,
		ChipsumRight,
		PlayersInHandLeft,
		PlayersInHandRight,
		IsZoom,
		AnteLeft,
		AnteRight,
		FishOnBB,
		FishOnSB,
		FishOnSBorBB,
		RegsOnBlinds,
		SomebodyPostedBlindsOutOfQueue,
		HasStraddle,
		HasNoStraddle,
		IsFishOnStraddle,
		IsRegOnStraddle,
		HeroOnStraddle,
		BBHiddenRight,
		BuyInHiddenRight,
		MaxBb,
		MaxBuyIn,
		PlayersPosition
	}

	/// <summary>
	/// Hand values of 2.0; TwoPairOrTrips became TwoPairHalf and TripsHalf.
	/// </summary>
	[Flags]
	public enum HandValues : long
	{
		/// <summary>
		/// Each member is a single bit, so several can be combined in one long, e.g. TopPair |
		/// FlushDraw = 32 + 32768 = 32800.
		/// </summary>
		HighCard = 1L << 0,
		Underdog = 1L << 1,
		UnderPair = 1L << 2,
		BottomPair = 1L << 3,
		MiddlePair = 1L << 4,
		TopPair = 1L << 5,
		OverPair = 1L << 6,
		TwoPair = 1L << 7,
		/// <summary>
		/// TwoPairOrTrips occupies its own bit, separate from TwoPair and Set, so a value can hold
		/// it alongside either.
		/// </summary>
		TwoPairOrTrips = 1L << 8,
		Set = 1L << 9,
		Straight = 1L << 10,
		Flush = 1L << 11,
		FullHouse = 1L << 12,
		Quads = 1L << 13,
		StraightFlush = 1L << 14,
		FlushDraw = 1L << 15,
		StraightDraw = 1L << 16,
		Gutshot = 1L << 17,
		Backdoor = 1L << 18
	}

	/// <summary>
	/// Flop textures of 2.0; the flags of a span of ranks became one flag per rank.
	/// </summary>
	[Flags]
	public enum FlopBoard : long
	{
		/// <summary>
		/// One bit per member, e.g. HighCardA | SecondCardK = 1 + 64 = 65. Every flag fits within
		/// the lowest 25 bits.
		/// </summary>
		HighCardA = 1L << 0,
		HighCardK = 1L << 1,
		HighCardQJ = 1L << 2,
		HighCardT8 = 1L << 3,
		HighCard98 = 1L << 4,
		HighCard72 = 1L << 5,
		SecondCardK = 1L << 6,
		SecondCardQJ = 1L << 7,
		SecondCardT8 = 1L << 8,
		SecondCard98 = 1L << 9,
		SecondCard72 = 1L << 10,
		/// <summary>
		/// Unlike HighCard and SecondCard, ThirdCard has no K or 98 member.
		/// </summary>
		ThirdCardQJ = 1L << 11,
		ThirdCardT8 = 1L << 12,
		ThirdCard72 = 1L << 13,
		ThreeOnBoard = 1L << 14,
		BoardPairedBelowThirdCard = 1L << 15,
		BoardPairedAboveThirdCard = 1L << 16,
		AllThreeCardsOfOneSuit = 1L << 17,
		ExactlyTwoCardsOfOneSuit = 1L << 18,
		AllThreeCardsOfDifferrentSuit = 1L << 19,
		AllThreeCardsInARow = 1L << 20,
		CardsAreInARow1Gap = 1L << 21,
		CardsAreInARow2Gap = 1L << 22,
		AnyTwoCardsAreConnected = 1L << 23,
		TwoCardsAreGapped = 1L << 24
	}

	/// <summary>
	/// Turn textures of 2.0; KJ and TLower became one flag per rank.
	/// </summary>
	[Flags]
	public enum TurnBoard : long
	{
		HighCardA = 1L << 0,
		HighCardK = 1L << 1,
		HighCardQ = 1L << 2,
		HighCardJ = 1L << 3,
		HighCardT = 1L << 4,
		HighCard9 = 1L << 5,
		HighCard8 = 1L << 6,
		HighCard72 = 1L << 7,
		TurnIsAnOverCard = 1L << 8,
		xxyz = 1L << 9,
		xxyy = 1L << 10,
		xxxy = 1L << 11,
		xxxx = 1L << 12,
		AllFourCardsOfOneSuit = 1L << 13,
		TurnIsTheThirdCardOfSuit = 1L << 14,
		FourDifferentSuitOnBoard = 1L << 15,
		AllFourCardsInRow = 1L << 16,
		AtLeast2CardsWith1Gap = 1L << 17,
		AllFourCardsInRowWithGap = 1L << 18,
		/// <summary>
		/// A, KJ and TLower occupy bits 19 to 21, after the per-rank HighCard and shape flags.
		/// </summary>
		A = 1L << 19,
		KJ = 1L << 20,
		TLower = 1L << 21,
		/// <summary>
		/// Flush exists only in TurnBoard. RiverBoard has no member of that name.
		/// </summary>
		Flush = 1L << 22
	}

	/// <summary>
	/// River textures of 2.0; KJ and TLower became one flag per rank.
	/// </summary>
	[Flags]
	public enum RiverBoard : long
	{
		HighCardA = 1L << 0,
		HighCardK = 1L << 1,
		HighCardQ = 1L << 2,
		HighCardJ = 1L << 3,
		HighCardT = 1L << 4,
		HighCard9 = 1L << 5,
		HighCard8 = 1L << 6,
		HighCard72 = 1L << 7,
		RiverIsOvercard = 1L << 8,
		xxyyz = 1L << 9,
		xxxyz = 1L << 10,
		xxxyy = 1L << 11,
		xxxxy = 1L << 12,
		FiveFlushCardOnBoard = 1L << 13,
		FourFlushCardsOnBoard = 1L << 14,
		ThirdCardToFlush = 1L << 15,
		StraightOnBoard = 1L << 16,
		FourCardInRowWith1Gap = 1L << 17,
		FourCardsInARow = 1L << 18,
		/// <summary>
		/// Bits 19 to 21 hold the same names as in TurnBoard.
		/// </summary>
		A = 1L << 19,
		KJ = 1L << 20,
		TLower = 1L << 21
	}
}
