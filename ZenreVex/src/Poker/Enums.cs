/*
 * Declares the enums the poker code uses for rooms, streets, suits, tournament speeds and trips
 * kinds. Rooms and RoomsObsolete give each room a fixed number and attach strings and lists
 * through attributes from ZenreVex.Common: a window class name, a display name, an abbreviation, a
 * Supported marker, side-software entries and hand-history converters. The other enums carry only
 * numbers, several chosen explicitly, so a value held as an integer keeps its meaning only while
 * those numbers stay unchanged.
 */
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Values are set explicitly and do not follow declaration order; 6 and 8 are unassigned and no
    /// two members share a number, so a new room needs an unused number rather than a renumbering.
    /// PartyPoker and Pacific share the standard dialog class name #32770, so a class name alone
    /// does not tell those two apart.
    /// </summary>
    public enum Rooms
    {
        /// <summary>
        /// This might be the name or the window class name. Everything is OK if it isn't recognized by calsalia even 
        /// it doesn't appear in the Rooms enumeration.
        /// </summary>
        [ClassName("Unrecognized")]
        [Name("Unrecognized")]
        [Abbreviation("Unrecognized")]
        [Supported]
        Unrecognized = 0,

        /// <summary>
        /// Rooms with UIAutomation, fields redraw
        /// </summary>
        [ClassName("PokerStarsTableFrameClass")]
        [Name("PokerStars")]
        [Abbreviation("PS")]
        [Supported]
        [SideSoftware(new[] {Hud.SideSoftware.StarsHelper, Hud.SideSoftware.SessionLord, Hud.SideSoftware.StarsCaption,
            Hud.SideSoftware.TableOptimizer})]
        PokerStars = 10,
        /// <summary>
        /// Colors of fields are checking
        /// </summary>
        [ClassName("#32770")]
        [Name("PartyPoker")]
        [Abbreviation("PP")]
        [SideSoftware(new[] {Hud.SideSoftware.PartyCaption})]
        [Supported]
        PartyPoker = 11,
        /// <summary>
        /// Colors of fields are checking
        /// </summary>
        [ClassName("PTIODEVICE")]
        [Name("IPoker")]
        [Abbreviation("IP")]
        [Supported]
        [SideSoftware(new[] {Hud.SideSoftware.IPokerTools})]
        IPoker = 13,
        /// <summary>
        /// Rooms with UIAutomation, fields redraw
        /// </summary>
        [ClassName("#32770")]
        [Name("Pacific")]
        [Abbreviation("PAC")]
        [Supported]
        [SideSoftware(new[] {Hud.SideSoftware.PacificCaption, Hud.SideSoftware.PacificCaption2})]
        Pacific = 14,
        /// <summary>
        /// Rooms with UIAutomation, fields redraw
        /// </summary>
        [ClassName("ATL:099AACD8")]
        [Name("Winning")]
        [Abbreviation("WPN")]
        [Supported]
        [SideSoftware(new[] {Hud.SideSoftware.WPNTools})]
        WinningPokerNetwork = 15,
        /// <summary>
        /// Rooms with UIAutomation, fields redraw
        /// </summary>
        [ClassName("ApolloRuntimeContentWindow")]
        [Name("Winamax")]
        [Abbreviation("WNX")]
        [Supported]
        Winamax = 9,

        #region Abbreviations of them are not registered in the DB until now

        /// <summary>
        /// Colors of fields are checking
        /// </summary>
        [SideSoftware(new[] {Hud.SideSoftware.MPNTools})]
        [Name("Microgaming")]
        [Abbreviation("MGN")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        Microgaming = 7,
        /// <summary>
        /// Like Microgaming, every member from here to the end of the enum has neither ClassName
        /// nor Supported; each lists one or more entries in HhConverters instead.
        /// </summary>
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        [Name("Baazi")]
        [Abbreviation("BAAZI")]
        Baazi = 1,
        /// <summary>
        /// The members before GGNet take small numbers out of declaration order, filling 1 to 5 and
        /// 7.
        /// </summary>
        [Name("CheckRaise")]
        [Abbreviation("CR")]
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        CheckRaise = 2,
        /// <summary>
        /// Dollaro takes 12, which lies between PartyPoker (11) and IPoker (13), yet it carries no
        /// Supported attribute.
        /// </summary>
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        [Name("Dollaro")]
        [Abbreviation("DBG")]
        Dollaro = 12,
        [Name("BetSense")]
        [Abbreviation("BETS")]
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        BetSense = 3,
        [Name("MonkeyBet")]
        [Abbreviation("MONB")]
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        MonkeyBet = 4,
        [Name("Fulpot")]
        [Abbreviation("FP")]
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        Fulpot = 5,

        /// <summary>
        /// From GGNet on, numbers rise by one in declaration order, from 16 up to 49 at
        /// PokerMaster.
        /// </summary>
        [Name("GG Network")]
        [Abbreviation("GG")]
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        GGNet = 16,
        [Name("Enet Poker")]
        [Abbreviation("ENET")]
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        EnetPoker = 17,
        [Name("Klas Poker")]
        [Abbreviation("KLAS")]
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        KlasPoker = 18,
        [Name("Poker World")]
        [Abbreviation("PW")]
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        PokerWorld = 19,
        [Name("Ourgame")]
        [Abbreviation("OG")]
        [HhConverters(new[] {HhConverters.PlanetConverter})]
        Ourgame = 20,
        /// <summary>
        /// BetOnline is the first member with two converters; every member that lists
        /// KingsConverter puts PlanetConverter first.
        /// </summary>
        [Name("BetOnline")]
        [Abbreviation("BON")]
		[HhConverters(new[] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        BetOnline = 21,
        [Name("BIGBET.GE")]
        [Abbreviation("BBET")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        BIGBETGE = 22,
        [Name("BluffOnline")]
        [Abbreviation("BLFON")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        BluffOnline = 23,
        [Name("BluffDaddy")]
        [Abbreviation("BDAD")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        BluffDaddy = 24,
        [Name("Colombia Poker Live")]
        [Abbreviation("CLMB")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        ColombiaPokerLive = 25,
        /// <summary>
        /// Second of eight members that add KingsConverter; the rest are PokerMIRA, PokerDom,
        /// RedArgentinaDePoker, SpartanPokerCom, SportsBetting and TigerGaming.
        /// </summary>
        [Name("Europe-bet.com")]
        [Abbreviation("EUB")]
        [HhConverters(new[] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        EuropeBetCom = 26,
        [Name("FTR Poker")]
        [Abbreviation("FTR")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        FTRPoker = 27,
        [Name("Poker GDFPLAY")]
        [Abbreviation("GDF")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        PokerGDFPLAY = 28,
        [Name("Highrollers")]
        [Abbreviation("HR")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        Highrollers = 29,
        [Name("Italy Live Poker")]
        [Abbreviation("ITL")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        ItalyLivePoker = 30,
        [Name("Poker Mania")]
        [Abbreviation("PMAN")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        PokerMania = 31,
        [Name("Poker MIRA")]
        [Abbreviation("MIRA")]
        [HhConverters(new[] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        PokerMIRA = 32,
        [Name("Pokerdom.com")]
        [Abbreviation("PDOM")]
        [HhConverters(new[] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
        PokerDom = 33,
        [Name("Pokermatch")]
        [Abbreviation("PMTCH")]
        [HhConverters(new[] { HhConverters.PlanetConverter })]
        Pokermatch = 34,
		[Name("RedArgentinaDePoker")]
		[Abbreviation("RA")]
		[HhConverters(new[] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
		RedArgentinaDePoker = 35,
		/// <summary>
		/// SekaBETCom and Sekabet are separate members with different numbers, names and
		/// abbreviations (SBPD and SBR).
		/// </summary>
		[Name("SekaBET.com")]
		[Abbreviation("SBPD")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		SekaBETCom = 36,
		[Name("Sekabet")]
		[Abbreviation("SBR")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		Sekabet = 37,
		[Name("SpartanPoker.com")]
		[Abbreviation("SPP")]
		[HhConverters(new[] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
		SpartanPokerCom = 38,
		[Name("SportsBetting")]
		[Abbreviation("SPG")]
		[HhConverters(new[] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
		SportsBetting = 39,
		[Name("TigerGaming")]
		[Abbreviation("TG")]
		[HhConverters(new[] { HhConverters.PlanetConverter, HhConverters.KingsConverter })]
		TigerGaming = 40,
		[Name("Venezuela Poker Live")]
		[Abbreviation("VZLA")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		VenezuelaPokerLive = 41,
		[Name("X Master")]
		[Abbreviation("XM")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		XMaster = 42,
		[Name("PokerGrant")]
		[Abbreviation("PG")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		PokerGrant = 43,
		[Name("GrandPokerEu")]
		[Abbreviation("GPEU")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		GrandPokerEu = 44,
		[Name("Revolutionbets")]
		[Abbreviation("RVB")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		Revolutionbets = 45,
		[Name("Vbet")]
		[Abbreviation("VBET")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		Vbet = 46,
		[Name("Win2Day")]
		[Abbreviation("W2D")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		Win2Day = 47,
		[Name("WWin")]
		[Abbreviation("WWIN")]
		[HhConverters(new[] { HhConverters.PlanetConverter })]
		WWin = 48,
		/// <summary>
		/// PokerMaster is the only member whose HhConverters list has no PlanetConverter; its
		/// single entry is PokerMasterPrivateConverter.
		/// </summary>
		[Name("PokerMaster")]
		[Abbreviation("PMS")]
		[HhConverters(new[] { HhConverters.PokerMasterPrivateConverter })]
		PokerMaster = 49,

		#endregion
	}

    /// <summary>
    /// These are obsolete rooms that will be supported nowhere.
    /// </summary>
    public enum RoomsObsolete
    {
        /// <summary>
        /// Members here reuse the numbers of the same rooms in Rooms (9, 10, 11, 13, 14, 15), so an
        /// integer cast between the two enums lands on the matching room, except where two names
        /// share a value.
        /// </summary>
        [ClassName("PokerStarsTableFrameClass")]
        [Name("PokerStars")]
        [Abbreviation("PS")]
        PokerStars = 10,

        [ClassName("#32770")]
        [Abbreviation("PP")]
        [Name("PartyPoker")]
        PartyPoker = 11,

        [Abbreviation("IP")]
        [ClassName("PTIODEVICE")]
        [Name("IPoker")]
        IPoker = 13,

        /// <summary>
        /// The abbreviation here is 888, while Rooms.Pacific uses PAC, so a lookup by abbreviation
        /// differs between the two enums.
        /// </summary>
        [Name("Pacific")]
        [Abbreviation("888")]
        [ClassName("#32770")]
        Pacific = 14,

        /// <summary>
        /// Name is WPN here but Winning on Rooms.WinningPokerNetwork; the abbreviation and class
        /// name match.
        /// </summary>
        [Abbreviation("WPN")]
        [ClassName("ATL:099AACD8")]
        [Name("WPN")]
        WPN = 15,

        [Name("Winamax")]
        [Abbreviation("WNX")]
        [ClassName("ApolloRuntimeContentWindow")]
        Winamax = 9,

        /// <summary>
        /// Unrecognized is 10, the same number as PokerStars above, whereas Rooms.Unrecognized is
        /// 0; with two names on one value, ToString or Enum.GetName for 10 may return either name,
        /// and parsing either name gives the same value.
        /// </summary>
        [ClassName("Unrecongnized")]
        [Name("Unrecognized  ")]
        [Abbreviation("UNREC")]
        Unrecognized = 10,
    }

    /// <summary>
    /// High is 0 and so the default; an unset RoomsPriority reads as High, and an ascending sort
    /// puts High before Low.
    /// </summary>
    public enum RoomsPriority
    {
        High,
        Low
    }

    public enum Streets
    {
        Preflop,
        /// <summary>
        /// Flop is set to 3, so Turn is 4 and River 5; 1 and 2 have no name, yet comparisons with
        /// &lt; and &gt; still order streets from Preflop to River.
        /// </summary>
        Flop = 3,
        Turn,
        River
    }

    public enum Suits
    {
        /// <summary>
        /// Numbers are Diamonds 0, Clubs 1, Spades 2, Hearts 3; any array or stored value indexed
        /// by suit must follow this order, not an alphabetical one.
        /// </summary>
        Diamonds = 0,
        Clubs,
        Spades,
        Hearts
    }

    /// <summary>
    /// Tournament speed types
    /// </summary>
    public enum TournamentSpeedTypes
    {
        /// <summary>
        /// Numbering starts at 1, so default(TournamentSpeedTypes) is 0, which matches no member;
        /// Turbo is 2 and SuperTurbo 3.
        /// </summary>
        Normal = 1,
        Turbo,
        SuperTurbo
    }

    /// <summary>
    /// Trips is 0, so a default TripsTypes value reads as Trips rather than Set.
    /// </summary>
    public enum TripsTypes
    {
        Trips,
        Set
    }
}
