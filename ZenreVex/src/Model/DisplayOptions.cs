/*
 * Holds a set of display filters that protobuf-net serializes, plus the logic that compares,
 * merges and describes them. The constructor sets every field to an unrestricted value, and the
 * static Default instance is the reference for deciding which values have been changed.
 * ReplaceOptions copies another instance's changed values onto this one, then clears the opposite
 * flag in each mutually exclusive pair. The description methods use reflection to find fields
 * tagged [Initial] or [Dynamic] whose values differ from Default, and turn each into text.
 * DisplayOptionsDescription assembles that text into WPF inlines, which GetDescriptionView places
 * in a TextBlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;
using ZenreVex.Properties;
using KellermanSoftware.CompareNetObjects;
using ProtoBuf;
using MethodImplAttribute = System.Runtime.CompilerServices.MethodImplAttribute;
using MethodImplOptions = System.Runtime.CompilerServices.MethodImplOptions;

namespace ZenreVex.Model
{
	/// <summary>
	/// Each ProtoMember number identifies a field in stored data, so a number must stay unique and
	/// must not change once data has been written with it.
	/// </summary>
	[ProtoContract]
	public class DisplayOptions : IHasDisplayFilters, IHasFiltersToImport
	{
		#region Initial options
		[ProtoMember(1)]
		[Initial]
		public Range InitialPlayersRange;

		[ProtoMember(2)]
		[Initial]
		public Range BBRange;

		[ProtoMember(3)]
		[Initial]
		public Range InitialStacksizeInMRange;

		[ProtoMember(4)]
		[Initial]
		public Range EffInitialStacksizeInMRange;

		[ProtoMember(5)]
		[Initial]
		public Range InitialStacksizeInBBRange;

		[ProtoMember(6)]
		[Initial]
		public Range EffInitialStacksizeInBBRange;

		[ProtoMember(7)]
		[Initial]
		public Range HandsRange;

		/// <summary>
		/// IsRequired makes protobuf-net write the value even when it equals the type default.
		/// Without it, Positions.None would be skipped, and on reading, the constructor's full
		/// position mask would remain.
		/// </summary>
		[ProtoMember(10, IsRequired = true)]
		[Initial]
		public Positions Position;

		[ProtoMember(11, IsRequired = true)]
		[Initial]
		public Positions HerosPosition;

		[ProtoMember(12)]
		[Initial]
		public bool IsInPositionToHero;

		[ProtoMember(13)]
		[Initial]
		public bool IsOutOfPositionToHero;

		[ProtoMember(14)]
		[Initial]
		public bool IsReg;

		[ProtoMember(15)]
		[Initial]
		public bool IsFish;

		/// <summary>
		/// The four street flags default to true in the constructor, so a false value is only kept
		/// across serialization because IsRequired forces it to be written. DescriptionIgnore keeps
		/// them out of the field list; GetStreetsOptionsDecstiption describes them instead.
		/// </summary>
		[ProtoMember(17, IsRequired = true)]
		[Dynamic]
		[DescriptionIgnore]
		public bool ShowOnPreflop;

		[ProtoMember(18, IsRequired = true)]
		[Dynamic]
		[DescriptionIgnore]
		public bool ShowOnFlop;

		[ProtoMember(19, IsRequired = true)]
		[Dynamic]
		[DescriptionIgnore]
		public bool ShowOnTurn;

		[ProtoMember(20, IsRequired = true)]
		[Dynamic]
		[DescriptionIgnore]
		public bool ShowOnRiver;

		[ProtoMember(21)]
		[Initial]
		public Range HerosInitialStacksizeInBBRange;

		[ProtoMember(22)]
		[Initial]
		public Range HerosInitialStacksizeInMRange;

		[ProtoMember(23)]
		[Initial]
		public bool IsInPositionToHeroPreflop;

		[ProtoMember(24)]
		[Initial]
		public bool IsOutOfPositionToHeroPreflop;

		[ProtoMember(26)]
		[Dynamic]
		public Range PlayersLeftRange;

		[ProtoMember(27)]
		[Initial]
		public bool IsZoom;

		[ProtoMember(28)]
		[Initial]
		public bool IsPacific;

		[ProtoMember(29)]
		[Initial]
		public Range Ante;

		[ProtoMember(30)]
		[Initial]
		public Range EffInitialStackVsHeroInBB;

		[ProtoMember(31)]
		[Initial]
		public Range EffInitialStackVsHeroInM;

		[ProtoMember(32)]
		[Initial]
		public Range Chipsum;

		[ProtoMember(33)]
		[Initial]
		public bool IsNotPacific;

		[ProtoMember(34)]
		[Dynamic]
		public bool HideWhenPlayerFolded;

		/// <summary>
		/// Chooses between the AtLeastOne and All wording in FiltersToHitDescription, and
		/// EqualsByReflection ignores it.
		/// </summary>
		[ProtoMember(35)]
		[DescriptionIgnore]
		public bool IsIncludingFiltersOR;

		[ProtoMember(36, IsRequired = true)]
		[DescriptionIgnore]
		public bool IsExcludingFiltersOR;

		/// <summary>
		/// Player hits open raise on preflop
		/// </summary>
		[ProtoMember(38)]
		[Dynamic]
		public bool IsPlayerDidOpenRaise;

		[ProtoMember(39)]
		[Dynamic]
		public bool IsPlayerDid3bet;

		[ProtoMember(40)]
		[Dynamic]
		public bool IsPlayerDidCall3bet;

		[ProtoMember(41)]
		[Dynamic]
		public bool IsPlayerDidCallOpenRaise;

		[ProtoMember(42)]
		[Dynamic]
		public bool IsHuOnFlop;

		[ProtoMember(43)]
		[Initial]
		public bool IsIgnored;

		[ProtoMember(44)]
		[Dynamic]
		public Range EffStackOnFirstActionRange;

		[ProtoMember(45)]
		[Dynamic]
		public Range EffStackOnFirstActionAmongVpipedRange;

		[ProtoMember(47, IsRequired = true)]
		[DescriptionIgnore]
		public bool IsEffStackOnFirstActionInBB;

		[ProtoMember(48, IsRequired = true)]
		[DescriptionIgnore]
		public bool IsEffStackOnFirstActionAmongVpipedInBB;

		[ProtoMember(49)]
		[Initial]
		public Range Opportunities;

		/// <summary>
		/// GetFiltersToImport yields this id when it is non-zero. OpportunitiesDescription shows
		/// the filter's name only when the id is valid and IsOpportunityFilterIdSetManually is set.
		/// </summary>
		[ProtoMember(50)]
		[DescriptionIgnore]
		[Initial]
		public int OpportuniesFilterId;

		/// <summary>
		/// Several methods read Count on this list and on ExcludingFilters without a null check, so
		/// both lists must stay non-null; the constructor creates them empty.
		/// </summary>
		[ProtoMember(16)]
		[Dynamic]
		public List<int> FiltersToHit;

		[ProtoMember(25)]
		[Dynamic]
		public List<int> ExcludingFilters;

		[ProtoMember(52)]
		[Initial]
		public Range EffInitialStackAmongNextPlayersInBB;

		[ProtoMember(53)]
		[Initial]
		public Range EffInitialStackAmongNextPlayersInM;

		/// <summary>
		/// In order not in DB to have this field initial, but new field
		/// </summary>
		[ProtoMember(54)]
		[Initial]
		[DescriptionIgnore]
		public bool IsOpportunityFilterIdSetManually;

		/// <summary>
		/// One of the room to include, others ignored
		/// </summary>
		[ProtoMember(55)]
		public List<Rooms> IncludingRooms;

		/// <summary>
		/// Unlike the filter lists, both room lists start as null, and IsDefault requires null
		/// rather than merely empty.
		/// </summary>
		[ProtoMember(56)]
		public List<Rooms> ExcludingRooms;

		[ProtoMember(57)]
		[Initial]
		public bool PlayerPostedStraddle;

		[ProtoMember(58)]
		[Initial]
		public bool HeroPostedStraddle;

		[ProtoMember(59)]
		[Initial]
		public bool HandHasStraddle;

		[ProtoMember(60)]
		[Initial]
		public bool PlayerNotPostedStraddle;

		[ProtoMember(61)]
		[Initial]
		public bool HeroNotPostedStraddle;

		[ProtoMember(62)]
		[Initial]
		public bool HandHasNotStraddle;

		#endregion
		/// <summary>
		/// Shared reference instance for IsDefault and EqualsDefault. Any change to its fields
		/// changes which values count as default for every instance.
		/// </summary>
		public static DisplayOptions Default = new DisplayOptions();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DisplayOptions()
		{
			// The player-count ranges default to 2..10. Every other range starts as ZeroToInf,
			// which the checks below treat as unrestricted.
			InitialPlayersRange = new Range(2, 10);
			PlayersLeftRange = new Range(2, 10);
			BBRange = Range.ZeroToInf;
			InitialStacksizeInMRange = Range.ZeroToInf;
			EffInitialStacksizeInMRange = Range.ZeroToInf;
			InitialStacksizeInBBRange = Range.ZeroToInf;
			EffInitialStacksizeInBBRange = Range.ZeroToInf;
			HandsRange = Range.ZeroToInf;
			HerosInitialStacksizeInBBRange = Range.ZeroToInf;
			HerosInitialStacksizeInMRange = Range.ZeroToInf;
			Ante = Range.ZeroToInf;
			EffInitialStackVsHeroInBB = Range.ZeroToInf;
			EffInitialStackVsHeroInM = Range.ZeroToInf;
			Chipsum = Range.ZeroToInf;
			EffStackOnFirstActionRange = Range.ZeroToInf;
			EffStackOnFirstActionAmongVpipedRange = Range.ZeroToInf;
			Opportunities = Range.ZeroToInf;
			EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
			EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
			// IsDefault compares both fields against this same literal mask, so a position added
			// here must also be added there.
			Position = HerosPosition = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
			ShowOnPreflop = ShowOnFlop = ShowOnTurn = ShowOnRiver = true;
			FiltersToHit = new List<int>();
			ExcludingFilters = new List<int>();
		}

		/// <summary>
		/// The None value is shown as the literal NONE; any other combination goes through
		/// ToStringRepresentation.
		/// </summary>
		public string PositionDescription => Properties.PopupHudEditor.PlayerPosition + ": " + (Position == Positions.None ? "NONE" : Position.ToStringRepresentation());
		public string HerosPositionDescription => Properties.PopupHudEditor.HerosPosition + ": " + (HerosPosition == Positions.None ? "NONE" : HerosPosition.ToStringRepresentation());
		public string IsIgnoredDescription => Properties.PopupHudEditor.DoNotShow;
		/// <summary>
		/// The filter name is appended only when the id is valid and set manually. A valid id that
		/// was not set manually appends just a space, and an invalid id appends nothing.
		/// </summary>
		public string OpportunitiesDescription => Opportunities.GetDescription(Properties.Poker.Opportunities + (OpportuniesFilterId.IsValidEntityId<Filter>() ? " " + (IsOpportunityFilterIdSetManually ? OpportuniesFilterId.GetFilter().Name : null) : null), 2);
		/// <summary>
		/// Builds a header line choosing All or AtLeastOne from IsIncludingFiltersOR, then one
		/// indented filter name per line for the ids in FiltersToHit.
		/// </summary>
		public string FiltersToHitDescription => string.Format("\n{0} {1} {2}\n", Properties.PopupHudEditor.ShowWhenPlayerHits, IsIncludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All, Properties.PopupHudEditor.OfTheFollowingFilters) + FiltersToHit.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");
		public string ExcludingFiltersDescription => string.Format("\n{0} {1} {2}\n", Properties.PopupHudEditor.DontShowWhenPlayerHits, IsExcludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All, Properties.PopupHudEditor.OfTheFollowingFilters) + ExcludingFilters.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");
		/// <summary>
		/// Exclusion takes precedence over inclusion. A list that names every room (Count equal to
		/// RoomsHelper.RoomsCount) is treated as no restriction and yields null. At most three
		/// names are listed; for example, five excluded rooms show the first three followed by
		/// "...".
		/// </summary>
		public string RoomsDescription
		{
			get
			{
				if (ExcludingRooms != null && ExcludingRooms.Count > 0 && ExcludingRooms.Count != RoomsHelper.RoomsCount)
				{
					return $"{Properties.Common.Not} {Properties.Poker.Rooms}: {ExcludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(ExcludingRooms.Count > 3 ? "..." : "")}";
				}

				if (IncludingRooms?.Count > 0 && IncludingRooms.Count != RoomsHelper.RoomsCount)
				{
					return $"{Properties.Poker.Rooms}: {IncludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(IncludingRooms.Count > 3 ? "..." : "")}";
				}

				return null;
			}
		}

		#region Methods
		/// <summary>
		/// True only when every checked field still holds its constructor value. A newly added
		/// field has to be added to this chain, or a changed value in it will go unnoticed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDefault()
		{
			return !IsInPositionToHero &&
				   !IsIgnored &&
				   !IsInPositionToHeroPreflop &&
				   !IsOutOfPositionToHero &&
				   !IsOutOfPositionToHeroPreflop &&
				   !IsPacific &&
				   !IsNotPacific &&
				   !IsPlayerDid3bet &&
				   !IsPlayerDidCall3bet &&
				   !IsPlayerDidCallOpenRaise &&
				   !IsPlayerDidOpenRaise &&
				   !IsReg &&
				   !IsFish &&
				   !IsZoom &&
				   !IsHuOnFlop &&
				   !HandHasStraddle &&
				   !HeroPostedStraddle &&
				   !PlayerPostedStraddle &&
				   !HideWhenPlayerFolded &&
				   !PlayerNotPostedStraddle &&
				   !HeroNotPostedStraddle &&
				   !HandHasNotStraddle &&
				   ShowOnFlop == Default.ShowOnFlop &&
				   ShowOnPreflop == Default.ShowOnPreflop &&
				   ShowOnTurn == Default.ShowOnTurn &&
				   ShowOnRiver == Default.ShowOnRiver &&
				   Ante.IsZeroToInf &&
				   BBRange.IsZeroToInf &&
				   Chipsum.IsZeroToInf &&
				   InitialStacksizeInBBRange.IsZeroToInf &&
				   InitialStacksizeInMRange.IsZeroToInf &&
				   EffInitialStacksizeInBBRange.IsZeroToInf &&
				   EffInitialStacksizeInMRange.IsZeroToInf &&
				   EffInitialStackVsHeroInBB.IsZeroToInf &&
				   EffInitialStackVsHeroInM.IsZeroToInf &&
				   EffInitialStackAmongNextPlayersInBB.IsZeroToInf &&
				   EffInitialStackAmongNextPlayersInM.IsZeroToInf &&
				   HandsRange.IsZeroToInf &&
				   Opportunities.IsZeroToInf &&
				   Equals(PlayersLeftRange, Default.PlayersLeftRange) &&
				   HerosInitialStacksizeInBBRange.IsZeroToInf &&
				   HerosInitialStacksizeInMRange.IsZeroToInf &&
				   Equals(InitialPlayersRange, Default.InitialPlayersRange) &&
				   IncludingRooms == null &&
				   HerosPosition == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB) &&
				   Position == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB) &&
				   ExcludingFilters.Count == 0 &&
				   FiltersToHit.Count == 0 &&
				   EffStackOnFirstActionRange.IsZeroToInf &&
				   EffStackOnFirstActionAmongVpipedRange.IsZeroToInf &&
				   ExcludingRooms == null;
		}

		/// <summary>
		/// Merges options into this instance and returns this. After the copy, this may still carry
		/// a flag set earlier that conflicts with an incoming one, so each pair below is resolved
		/// in favour of the incoming value. For example, this.IsReg = true merged with
		/// options.IsFish = true ends with IsReg = false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DisplayOptions ReplaceOptions(DisplayOptions options)
		{
			options.CopyNonDefaultValuesTo(this);

			if (options.IsFish)
			{
				IsReg = false;
			}

			if (options.IsReg)
			{
				IsFish = false;
			}

			if (options.IsInPositionToHero)
			{
				IsOutOfPositionToHero = false;
			}

			if (options.IsOutOfPositionToHero)
			{
				IsInPositionToHero = false;
			}

			if (options.IsPacific)
			{
				IsNotPacific = false;
			}

			if (options.IsNotPacific)
			{
				IsPacific = false;
			}

			if (options.IsInPositionToHeroPreflop)
			{
				IsOutOfPositionToHeroPreflop = false;
			}

			if (options.IsOutOfPositionToHeroPreflop)
			{
				IsInPositionToHeroPreflop = false;
			}

			// The four preflop action flags form one exclusive group, so any incoming flag clears
			// the other three.
			if (options.IsPlayerDid3bet)
			{
				IsPlayerDidCall3bet = false;
				IsPlayerDidCallOpenRaise = false;
				IsPlayerDidOpenRaise = false;
			}

			if (options.IsPlayerDidCall3bet)
			{
				IsPlayerDid3bet = false;
				IsPlayerDidCallOpenRaise = false;
				IsPlayerDidOpenRaise = false;
			}

			if (options.IsPlayerDidCallOpenRaise)
			{
				IsPlayerDid3bet = false;
				IsPlayerDidOpenRaise = false;
				IsPlayerDidCall3bet = false;
			}

			if (options.IsPlayerDidOpenRaise)
			{
				IsPlayerDid3bet = false;
				IsPlayerDidCall3bet = false;
				IsPlayerDidCallOpenRaise = false;
			}

			// ToList gives this instance its own list instead of sharing the list held by options.
			// Null or empty incoming lists leave the current rooms unchanged.
			if (options.IncludingRooms != null && options.IncludingRooms.Count > 0)
			{
				IncludingRooms = options.IncludingRooms.ToList();
			}

			if (options.ExcludingRooms != null && options.ExcludingRooms.Count > 0)
			{
				ExcludingRooms = options.ExcludingRooms.ToList();
			}

			// Each straddle pair is exclusive like the flags above: the incoming flag clears its
			// opposite here.
			if (options.HandHasStraddle)
			{
				HandHasNotStraddle = false;
			}

			if (options.PlayerPostedStraddle)
			{
				PlayerNotPostedStraddle = false;
			}

			if (options.HeroPostedStraddle)
			{
				HeroNotPostedStraddle = false;
			}

			if (options.HandHasNotStraddle)
			{
				HandHasStraddle = false;
			}

			if (options.PlayerNotPostedStraddle)
			{
				PlayerPostedStraddle = false;
			}

			if (options.HeroNotPostedStraddle)
			{
				HeroPostedStraddle = false;
			}

			return this;
		}

		/// <summary>
		/// Any street value other than the four listed returns false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ToShowOnStreet(Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
				{
					return ShowOnPreflop;
				}
				case Streets.Flop:
				{
					return ShowOnFlop;
				}
				case Streets.Turn:
				{
					return ShowOnTurn;
				}
				case Streets.River:
				{
					return ShowOnRiver;
				}
				default: return false;
			}
		}

		/// <summary>
		/// True when some setting can stop the options matching at the start of a hand but let them
		/// match later. This is not the negation of CanHitOnHandStart: with only PlayersLeftRange
		/// set to 3..6, both methods return true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanMissOnStartButHitOnAction()
		{
			if (!ShowOnPreflop ||
				FiltersToHit.Count > 0 ||
				IsPlayerDid3bet ||
				IsPlayerDidCall3bet ||
				IsPlayerDidOpenRaise ||
				IsPlayerDidCallOpenRaise ||
				IsHuOnFlop ||
				!EffStackOnFirstActionRange.IsZeroToInf ||
				!EffStackOnFirstActionAmongVpipedRange.IsZeroToInf ||
				!PlayersLeftRange.IsFrom2To10)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks every field tagged [Dynamic], returning true as soon as any one differs from its
		/// constructor value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasDynamicOpitons()
		{
			if (FiltersToHit.Count > 0 ||
				ExcludingFilters.Count > 0 ||
				IsPlayerDid3bet ||
				IsPlayerDidCall3bet ||
				IsPlayerDidCallOpenRaise ||
				IsPlayerDidOpenRaise ||
				IsHuOnFlop ||
				HideWhenPlayerFolded ||
				!ShowOnPreflop || !ShowOnFlop || !ShowOnTurn || !ShowOnRiver ||
				!PlayersLeftRange.IsFrom2To10 ||
				!EffStackOnFirstActionRange.IsZeroToInf ||
				!EffStackOnFirstActionAmongVpipedRange.IsZeroToInf)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Ignores PlayersLeftRange and EffStackOnFirstActionRange, which
		/// CanMissOnStartButHitOnAction does check.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanHitOnHandStart()
		{
			return ShowOnPreflop && (FiltersToHit.Count == 0 && !IsPlayerDid3bet && !IsPlayerDidCall3bet && !IsPlayerDidCallOpenRaise && !IsPlayerDidOpenRaise && !IsHuOnFlop && 
			                         EffStackOnFirstActionAmongVpipedRange.IsZeroToInf);

		}

		/// <summary>
		/// CompareNetObjects walks all instance members. Static members are excluded so the static
		/// Default field is left out of the comparison. Two instances that differ only in the two
		/// OR flags compare as equal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool EqualsByReflection(DisplayOptions anotherOptions)
		{
			var config = new ComparisonConfig
			{
				CompareStaticProperties = false,
				CompareStaticFields = false
			};

			config.MembersToIgnore = new List<string>()
			{
				nameof(IsIncludingFiltersOR),
				nameof(IsExcludingFiltersOR)
			};


			CompareLogic compareObjects = new CompareLogic(config);

			return compareObjects.Compare(this, anotherOptions).AreEqual;
		}

		/// <summary>
		/// If all 4 streets checked
		/// </summary>
		public bool ShowOnAllStreets
		{
			get
			{
				return ShowOnPreflop && ShowOnFlop && ShowOnTurn && ShowOnRiver;
			}
		}
		#endregion

		#region Description

		/// <summary>
		/// Adds a LineBreak after every inline that is not itself a LineBreak, then removes the
		/// final inline. For example, Header, Run a, LineBreak, Header2, Run b becomes Header, LB,
		/// a, LB, LB, Header2, LB, b, with the trailing LB removed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextBlock GetDescriptionView()
		{
			var tb = new TextBlock();
			this.GetDescriptionInlines().ForEach(x =>
			{
				tb.Inlines.Add(x);

				if (!(x is LineBreak))
				{
					tb.Inlines.Add(new LineBreak());
				}
			});

			tb.Inlines.Remove(tb.Inlines.LastInline);

			return tb;
		}

		/// <summary>
		/// Returns null when all streets are shown. Otherwise it lists the shown streets after the
		/// ShowOn label, each followed by a comma, and cuts the last character; with preflop and
		/// turn only, the result is the label followed by " Preflop, Turn".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetStreetsOptionsDecstiption()
		{
			string temp = default(string); //Common algorythm ShowOn {PREFLOP, FLOP, TURN, RIVER}

			if (ShowOnAllStreets)
			{
				return null;
			}

			temp = Properties.PopupHudEditor.ShowOn;

			if (ShowOnPreflop)
			{
				temp += " Preflop,";
			}

			if (ShowOnFlop)
			{
				temp += " Flop,";
			}

			if (ShowOnTurn)
			{
				temp += " Turn,";
			}

			if (ShowOnRiver)
			{
				temp += " River,";
			}

			return temp.CutLastChar();
		}

		/// <summary>
		/// Produces one description string for each non-ignored [Initial] field whose value differs
		/// from Default. The sequence is lazy, so the reflection runs again each time it is
		/// enumerated.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<string> GetInitialDescriptionStrokes(List<PropertyInfo> customDescriptions)
		{
			return GetInitialFields().Where(x => !EqualsDefault(x)).Select(x => GetFieldDescription(x, customDescriptions));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<string> GetDynamicDecriptionStrokes(List<PropertyInfo> customDescriptions)
		{
			return GetDynamicFields().Where(x => !EqualsDefault(x)).Select(x => GetFieldDescription(x, customDescriptions));
		}

		/// <summary>
		/// List fields are compared by element count only, with a null list in Default counting as
		/// 0; for example, FiltersToHit holding ids 3 and 7 has a count of 2 against 0, so it is
		/// not default. All other fields use Equals, so ranges depend on Range's own equality.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool EqualsDefault(FieldInfo x)
		{
			return x.GetValue(this) is IList
				? x.GetValue(this).Cast<IList>().Count == (x.GetValue(Default) == null ? 0 : x.GetValue(Default).Cast<IList>().Count)
				: Equals(x.GetValue(this), x.GetValue(Default));
		}

		/// <summary>
		/// A public property named after the field plus "Description" takes priority; for example,
		/// the field Position uses PositionDescription. Otherwise ranges go to
		/// AutoDescriptionHelper, and booleans are read as a property value with the Not label
		/// prepended when false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetFieldDescription(FieldInfo fieldInfo, List<PropertyInfo> customDescriptions)
		{
			var customDescription = customDescriptions.FirstOrDefault(x => x.Name == fieldInfo.Name + "Description");

			if (customDescription != null)
			{
				return (string)customDescription.GetValue(this);
			}

			if (fieldInfo.FieldType == typeof(Range))
			{
				return AutoDescriptionHelper.GetRangeDescription((Range)(fieldInfo.GetValue(this)), fieldInfo.Name, typeof(DisplayOptions));
			}

			if (fieldInfo.FieldType == typeof(bool))
			{
				return $"{((bool)fieldInfo.GetValue(this) ? null : Properties.Common.Not)}{typeof(DisplayOptions).GetProperty(fieldInfo.Name).GetValue(null, null)}";
			}

			// Any other field type, such as a list or an enum, needs a matching Description
			// property, as FiltersToHit and HerosPosition have; without one, building the
			// description throws.
			throw new InvalidOperationException($"No description for field in display options \"{fieldInfo.Name}\"");
		}

		/// <summary>
		/// Fields marked DescriptionIgnore are excluded, so flags that only adjust how another
		/// value is interpreted never become lines of their own.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<FieldInfo> GetInitialFields()
		{
			return typeof(DisplayOptions).GetFieldsWithAttribute<InitialAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<FieldInfo> GetDynamicFields()
		{
			return typeof(DisplayOptions).GetFieldsWithAttribute<DynamicAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<PropertyInfo> GetAllProperties()
		{
			return typeof(DisplayOptions).GetProperties().ToList();
		}

		/// <summary>
		/// Supplies the candidates that GetFieldDescription matches by name, so renaming one of
		/// these properties silently switches its field back to the generic description.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<PropertyInfo> GetCustomDescriptions()
		{
			return typeof(DisplayOptions).GetProperties().Where(x => x.Name.EndsWith("Description"));
		}
		#endregion

		#region Filters

		/// <summary>
		/// Union removes duplicates, so an id present in both lists is yielded once, in order of
		/// first appearance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<int> GetDisplayFiltersIds()
		{
			foreach (var filter in FiltersToHit.Union(ExcludingFilters))
			{
				yield return filter;
			}
		}

		/// <summary>
		/// Yields at most one id, OpportuniesFilterId, when it is non-zero; the ids in FiltersToHit
		/// and ExcludingFilters are not included.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
		{
			if (OpportuniesFilterId != 0)
			{
				yield return OpportuniesFilterId;
			}
		}
		#endregion
	}

	/// <summary>
	/// The description of display options as text runs, kept out of DisplayOptions, whose members
	/// protobuf-net reflects.
	/// </summary>
	public static class DisplayOptionsDescription
	{
		/// <summary>
		/// Emits an Initial header before the first initial line only, then a LineBreak if that
		/// section had content. A Dynamic section follows only when streets are restricted or some
		/// dynamic field differs from Default, with the street line placed first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<Inline> GetDescriptionInlines(this DisplayOptions options)
		{
			var config = ConfigFilterDescription.I;
			var isInitialHeaderShown = false;
			// Collected once so that both sections reuse the same property list when matching
			// custom descriptions.
			var customDescriptions = DisplayOptions.GetCustomDescriptions().ToList();

			foreach (var currentValue in options.GetInitialDescriptionStrokes(customDescriptions))
			{
				if (!isInitialHeaderShown)
				{
					yield return new Run(Properties.Common.Initial.ToUpper()).WithFontOptions(config.Header1);
					isInitialHeaderShown = true;
				}

				yield return new Run(currentValue).WithFontOptions(config.DisplayOptionsFont);
			}

			if (isInitialHeaderShown)
			{
				yield return new LineBreak();
			}

			// The dynamic strokes are enumerated here by Any and again in the loop below, so the
			// reflection runs twice.
			if (!options.ShowOnAllStreets ||
				options.GetDynamicDecriptionStrokes(customDescriptions).Any())
			{
				yield return new Run(Properties.Common.Dynamic.ToUpper()).WithFontOptions(config.Header1);

				if (!options.ShowOnAllStreets)
				{
					yield return new Run(options.GetStreetsOptionsDecstiption()).WithFontOptions(config.DisplayOptionsFont);
				}

				foreach (var currentValue in options.GetDynamicDecriptionStrokes(customDescriptions))
				{
					yield return new Run(currentValue).WithFontOptions(config.DisplayOptionsFont);
				}
			}
		}
	}
}
