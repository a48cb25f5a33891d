/*
 * The view model turns a DisplayOptions model into one editable property per popup display
 * condition, and writes the edited values back. SetModel builds child editors for ranges,
 * positions, filters, the opportunity filter and rooms, copies the flat flags, raises
 * ModelUpdated, then attaches handlers. Once those handlers are attached, any change inside a
 * child editor or a filter list raises Changed. GetModel writes the values onto a model the caller
 * supplies. Stored stack conditions keep one range per unit, and the editor shows them as one
 * range plus unit flags. Some setters keep derived flags in step: all streets, and the two
 * "doesn't matter" position options.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The top-level setters only raise PropertyChanged for their own name and never raise Changed.
    /// Changed comes only from the child editors and the filter lists that SetModel subscribes to.
    /// </summary>
    public class DisplayOptionsViewModel : ViewModelBase<DisplayOptions>
    {
        /// <summary>
        /// SetModel invokes this event without a null check. The constructor subscribes an empty
        /// delegate first, so an instance with no outside subscriber still loads without a
        /// NullReferenceException.
        /// </summary>
        public event Action ModelUpdated;
        /// <summary>
        /// This is raised from both child handlers with the null-conditional call, so having no
        /// subscriber is allowed.
        /// </summary>
        public event Action Changed;
        public static List<Rooms> _allRoomsList;
        /// <summary>
        /// The room list is built on first use and then cached for the process. The backing field
        /// is public and static, so any code can replace it for every instance.
        /// </summary>
        public static List<Rooms> AllRoomsList => _allRoomsList ?? (_allRoomsList = RoomsHelper.AllRooms.ToList());
        /// <summary>
        /// The flag is set to true when SetModel starts and set back to false just before
        /// ModelUpdated fires. It is already false while the opportunity, room and straddle values
        /// are loaded.
        /// </summary>
        public bool IsSettingModel = false;

        /// <summary>
        /// The model is passed on to the base class and then loaded again through SetModel, so
        /// every child editor exists once construction is done.
        /// </summary>
        public DisplayOptionsViewModel(DisplayOptions model) : base(model, false)
        {
            // This must run before SetModel on the next line. The load ends by calling
            // ModelUpdated() directly, and an event with no handlers would be null there.
            ModelUpdated += delegate { };
            // Loading here means every range and dialog property is non-null before any binding or
            // GetModel call reads it.
            SetModel(model);
        }
        #region properties
        /// <summary>
        /// SetModel creates this with right infinity disabled, and GetModel saves it into
        /// InitialPlayersRange.
        /// </summary>
        private RangeViewModel _PlayersInHandRange;
        public RangeViewModel PlayersInHandRange
        {
            get { return _PlayersInHandRange; }
            set
            {
                _PlayersInHandRange = value;
                RaisePropertyChanged("PlayersInHandRange");
            }
        }

        /// <summary>
        /// The blind and ante ranges fall back to 0 to infinity, so an untouched editor saves a
        /// range that matches any blind or ante.
        /// </summary>
        private RangeViewModel _BigBlindRange;
        public RangeViewModel BigBlindRange
        {
            get { return _BigBlindRange; }
            set
            {
                _BigBlindRange = value;
                RaisePropertyChanged("BigBlindRange");
            }
        }

        private RangeViewModel _AnteRange;
        public RangeViewModel AnteRange
        {
            get { return _AnteRange; }
            set
            {
                _AnteRange = value;
                RaisePropertyChanged("AnteRange");
            }
        }

        /// <summary>
        /// This range holds whichever unit SetModel loaded, M or big blinds. GetModel decides which
        /// model field receives it from IsStacksizeInBB alone.
        /// </summary>
        private RangeViewModel _StacksizeRange;
        public RangeViewModel StacksizeRange
        {
            get { return _StacksizeRange; }
            set
            {
                _StacksizeRange = value;
                RaisePropertyChanged("StacksizeRange");
            }
        }

        /// <summary>
        /// SetModel always sets this flag to the opposite of IsStacksizeInBB, but neither setter
        /// clears the other flag. If both end up false, GetModel saves the range in M, because it
        /// only tests the BB flag.
        /// </summary>
        private bool _IsStacksizeInM;
        public bool IsStacksizeInM
        {
            get { return _IsStacksizeInM; }
            set
            {
                _IsStacksizeInM = value;
                RaisePropertyChanged("IsStacksizeInM");
            }
        }

        private bool _IsStacksizeInBB;
        public bool IsStacksizeInBB
        {
            get { return _IsStacksizeInBB; }
            set
            {
                _IsStacksizeInBB = value;
                RaisePropertyChanged("IsStacksizeInBB");
            }
        }

        /// <summary>
        /// This is the effective initial stack range. It follows the same load and save rule as
        /// StacksizeRange, with IsInitialEffStacksizeInBB as the deciding flag.
        /// </summary>
        private RangeViewModel _EffStacksizeRange;
        public RangeViewModel EffStacksizeRange
        {
            get { return _EffStacksizeRange; }
            set
            {
                _EffStacksizeRange = value;
                RaisePropertyChanged(nameof(EffStacksizeRange));
            }
        }

        private bool _IsInitialEffStacksizeInM;
        public bool IsInitialEffStacksizeInM
        {
            get { return _IsInitialEffStacksizeInM; }
            set
            {
                _IsInitialEffStacksizeInM = value;
                RaisePropertyChanged(nameof(IsInitialEffStacksizeInM));
            }
        }

        private bool _IsInitialEffStacksizeInBB;
        public bool IsInitialEffStacksizeInBB
        {
            get { return _IsInitialEffStacksizeInBB; }
            set
            {
                _IsInitialEffStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsInitialEffStacksizeInBB));
            }
        }

        /// <summary>
        /// This is the hero's own initial stack range. On save, IsHerosStacksizeInBB picks the
        /// model field, and any other state saves it in M.
        /// </summary>
        private RangeViewModel _HerosStacksizeRange;
        public RangeViewModel HerosStacksizeRange
        {
            get { return _HerosStacksizeRange; }
            set
            {
                _HerosStacksizeRange = value;
                RaisePropertyChanged("HerosStacksizeRange");
            }
        }

        private bool _IsHerosStacksizeInBB;
        public bool IsHerosStacksizeInBB
        {
            get { return _IsHerosStacksizeInBB; }
            set
            {
                _IsHerosStacksizeInBB = value;
                RaisePropertyChanged("IsHerosStacksizeInBB");
            }
        }

        private bool _IsHerosStacksizeInM;
        public bool IsHerosStacksizeInM
        {
            get { return _IsHerosStacksizeInM; }
            set
            {
                _IsHerosStacksizeInM = value;
                RaisePropertyChanged("IsHerosStacksizeInM");
            }
        }

        /// <summary>
        /// This is the effective stack against the hero. On save, IsEffStackVsHeroInBB picks the
        /// model field, and any other state saves it in M.
        /// </summary>
        private RangeViewModel _EffStackVsHeroRange;
        public RangeViewModel EffStackVsHeroRange
        {
            get { return _EffStackVsHeroRange; }
            set
            {
                _EffStackVsHeroRange = value;
                RaisePropertyChanged("EffStackVsHeroRange");
            }
        }

        /// <summary>
        /// This is the effective stack among the following players. On save,
        /// IsEffStackAmongNextPlayersInBB picks the model field, and any other state saves it in M.
        /// </summary>
        private RangeViewModel _EffStackAmongNextPlayersRange;
        public RangeViewModel EffStackAmongNextPlayersRange
        {
            get { return _EffStackAmongNextPlayersRange; }
            set
            {
                _EffStackAmongNextPlayersRange = value;
                RaisePropertyChanged("EffStackAmongNextPlayersRange");
            }
        }

        private bool _IsEffStackAmongNextPlayersInBB;
        public bool IsEffStackAmongNextPlayersInBB
        {
            get { return _IsEffStackAmongNextPlayersInBB; }
            set
            {
                _IsEffStackAmongNextPlayersInBB = value;
                RaisePropertyChanged("IsEffStackAmongNextPlayersInBB");
            }
        }

        private bool _IsEffStackAmongNextPlayersInM;
        public bool IsEffStackAmongNextPlayersInM
        {
            get { return _IsEffStackAmongNextPlayersInM; }
            set
            {
                _IsEffStackAmongNextPlayersInM = value;
                RaisePropertyChanged("IsEffStackAmongNextPlayersInM");
            }
        }

        private bool _IsEffStackVsHeroInBB;
        public bool IsEffStackVsHeroInBB
        {
            get { return _IsEffStackVsHeroInBB; }
            set
            {
                _IsEffStackVsHeroInBB = value;
                RaisePropertyChanged("IsEffStackVsHeroInBB");
            }
        }

        private bool _IsEffStackVsHeroInM;
        public bool IsEffStackVsHeroInM
        {
            get { return _IsEffStackVsHeroInM; }
            set
            {
                _IsEffStackVsHeroInM = value;
                RaisePropertyChanged("IsEffStackVsHeroInM");
            }
        }

        /// <summary>
        /// GetModel copies this into HandsRange. Its fallback is 0 to infinity.
        /// </summary>
        private RangeViewModel _HandsRange;
        public RangeViewModel HandsRange
        {
            get { return _HandsRange; }
            set
            {
                _HandsRange = value;
                RaisePropertyChanged("HandsRange");
            }
        }

        private bool _ConsiderStacksizeInTheEndOfLastHand;
        public bool ConsiderStacksizeInTheEndOfLastHand
        {
            get { return _ConsiderStacksizeInTheEndOfLastHand; }
            set
            {
                _ConsiderStacksizeInTheEndOfLastHand = value;
                RaisePropertyChanged("ConsiderStacksizeInTheEndOfLastHand");
            }
        }

        /// <summary>
        /// The dialog is built from model.Position, and its own GetModel result is written back to
        /// the same field.
        /// </summary>
        private PositionsDialogViewModel _PlayersPositions;
        public PositionsDialogViewModel PlayersPositions
        {
            get { return _PlayersPositions; }
            set
            {
                _PlayersPositions = value;
                RaisePropertyChanged("PlayersPositions");
            }
        }

        /// <summary>
        /// This mirrors PlayersPositions for the hero, using model.HerosPosition.
        /// </summary>
        private PositionsDialogViewModel _HerosPositions;
        public PositionsDialogViewModel HerosPositions
        {
            get { return _HerosPositions; }
            set
            {
                _HerosPositions = value;
                RaisePropertyChanged("HerosPositions");
            }
        }

        /// <summary>
        /// SetModel assigns a FiltersListViewModel here. GetModel saves only the ids of the filters
        /// it returns.
        /// </summary>
        private ListViewModel<Filter, MultiEntityViewModel<Filter>> _IncludingFilters;
        public ListViewModel<Filter, MultiEntityViewModel<Filter>> IncludingFilters
        {
            get { return _IncludingFilters; }
            set
            {
                _IncludingFilters = value;
                RaisePropertyChanged(nameof(IncludingFilters));
            }
        }

        /// <summary>
        /// The excluding list is loaded and saved the same way as IncludingFilters, through
        /// model.ExcludingFilters.
        /// </summary>
        private ListViewModel<Filter, MultiEntityViewModel<Filter>> _ExcludingFilters;
        public ListViewModel<Filter, MultiEntityViewModel<Filter>> ExcludingFilters
        {
            get { return _ExcludingFilters; }
            set
            {
                _ExcludingFilters = value;
                RaisePropertyChanged(nameof(ExcludingFilters));
            }
        }

        /// <summary>
        /// This maps to model.IsIncludingFiltersOR, and the excluding flag maps to
        /// IsExcludingFiltersOR. Both are copied straight in both directions.
        /// </summary>
        private bool _IsIncludingFiltersOr;
        public bool IsIncludingFiltersOr
        {
            get { return _IsIncludingFiltersOr; }
            set
            {
                _IsIncludingFiltersOr = value;
                RaisePropertyChanged(nameof(IsIncludingFiltersOr));
            }
        }

        private bool _IsExcludingFiltersOr;
        public bool IsExcludingFiltersOr
        {
            get { return _IsExcludingFiltersOr; }
            set
            {
                _IsExcludingFiltersOr = value;
                RaisePropertyChanged(nameof(IsExcludingFiltersOr));
            }
        }

        private bool _IsInPositionToHeroOnPostflop;
        /// <summary>
        /// The postflop "doesn't matter" option is recomputed before this property's own change is
        /// raised. A listener reacting to this property therefore already sees the updated derived
        /// flag.
        /// </summary>
        public bool IsInPositionToHeroOnPostflop
        {
            get { return _IsInPositionToHeroOnPostflop; }
            set
            {
                _IsInPositionToHeroOnPostflop = value;
                OnIsInPositionToHeroOnPostflopChanged();
                RaisePropertyChanged(nameof(IsInPositionToHeroOnPostflop));
            }
        }

        private bool _IsOutOfPositionToHeroOnPostflop;
        /// <summary>
        /// This shares the handler with in-position. While this flag is true, the handler returns
        /// at once and leaves the "doesn't matter" option unchanged.
        /// </summary>
        public bool IsOutOfPositionToHeroOnPostflop
        {
            get { return _IsOutOfPositionToHeroOnPostflop; }
            set
            {
                _IsOutOfPositionToHeroOnPostflop = value;
                OnIsInPositionToHeroOnPostflopChanged();
                RaisePropertyChanged(nameof(IsOutOfPositionToHeroOnPostflop));
            }
        }

        private bool _IsPositionPostlopDoesntMatter;
        /// <summary>
        /// GetModel never writes this option. Its value comes only from the postflop handler and
        /// from direct assignment.
        /// </summary>
        public bool IsPositionPostlopDoesntMatter
        {
            get { return _IsPositionPostlopDoesntMatter; }
            set
            {
                _IsPositionPostlopDoesntMatter = value;
                RaisePropertyChanged(nameof(IsPositionPostlopDoesntMatter));
            }
        }

        private bool _IsActsOnPreflopBeforeHero;
        /// <summary>
        /// This maps to model.IsOutOfPositionToHeroPreflop on load and save. While it is true, the
        /// preflop handler makes no change.
        /// </summary>
        public bool IsActsOnPreflopBeforeHero
        {
            get { return _IsActsOnPreflopBeforeHero; }
            set
            {
                _IsActsOnPreflopBeforeHero = value;
                OnIsInPositionToHeroInPreflopChanged();
                RaisePropertyChanged(nameof(IsActsOnPreflopBeforeHero));
            }
        }

        private bool _IsActsOnPreflopAfterHero;
        /// <summary>
        /// This maps to model.IsInPositionToHeroPreflop. When the before-hero flag is off, the
        /// preflop handler makes "doesn't matter" equal to the inverse of this flag.
        /// </summary>
        public bool IsActsOnPreflopAfterHero
        {
            get { return _IsActsOnPreflopAfterHero; }
            set
            {
                _IsActsOnPreflopAfterHero = value;
                OnIsInPositionToHeroInPreflopChanged();
                RaisePropertyChanged(nameof(IsActsOnPreflopAfterHero));
            }
        }

        private bool _IsActsOnPreflopDoesntMatter;
        /// <summary>
        /// This option is derived and is never written to the model by GetModel.
        /// </summary>
        public bool IsActsOnPreflopDoesntMatter
        {
            get { return _IsActsOnPreflopDoesntMatter; }
            set
            {
                _IsActsOnPreflopDoesntMatter = value;
                RaisePropertyChanged(nameof(IsActsOnPreflopDoesntMatter));
            }
        }

        private bool _IsReg;
        /// <summary>
        /// IsReg and IsFish are separate model flags, copied one to one, and nothing here makes
        /// them exclusive.
        /// </summary>
        public bool IsReg
        {
            get { return _IsReg; }
            set
            {
                _IsReg = value;
                RaisePropertyChanged("IsReg");
            }
        }

        private bool _IsFish;
        public bool IsFish
        {
            get { return _IsFish; }
            set
            {
                _IsFish = value;
                RaisePropertyChanged("IsFish");
            }
        }

        private bool _IsZoom;
        public bool IsZoom
        {
            get { return _IsZoom; }
            set
            {
                _IsZoom = value;
                RaisePropertyChanged("IsZoom");
            }
        }

        private bool _IsNotPacific;
        /// <summary>
        /// This is copied straight to and from model.IsNotPacific.
        /// </summary>
        public bool IsNotPacific
        {
            get { return _IsNotPacific; }
            set
            {
                _IsNotPacific = value;
                RaisePropertyChanged("IsNotPacific");
            }
        }

        private RangeViewModel _ChipsumRange;
        /// <summary>
        /// This range loads from model.Chipsum with a 0 to infinity fallback and is written back to
        /// the same field.
        /// </summary>
        public RangeViewModel ChipsumRange
        {
            get { return _ChipsumRange; }
            set
            {
                _ChipsumRange = value;
                RaisePropertyChanged("ChipsumRange");
            }
        }

        private bool _ShowOnPreflop;

        /// <summary>
        /// Unlike the position setters, this raises its own change first and only then recomputes
        /// IsAllStreetsSelected. A listener on ShowOnPreflop can therefore briefly see the
        /// all-streets flag in its previous state.
        /// </summary>
        public bool ShowOnPreflop
        {
            get { return _ShowOnPreflop; }
            set
            {
                _ShowOnPreflop = value;
                RaisePropertyChanged(nameof(ShowOnPreflop));
                OnShowOnStreetsChanged();
            }
        }

        private bool _ShowOnFlop;

        public bool ShowOnFlop
        {
            get { return _ShowOnFlop; }
            set
            {
                _ShowOnFlop = value;
                RaisePropertyChanged(nameof(ShowOnFlop));
                OnShowOnStreetsChanged();
            }
        }

        private bool _ShowOnTurn;

        public bool ShowOnTurn
        {
            get { return _ShowOnTurn; }
            set
            {
                _ShowOnTurn = value;
                RaisePropertyChanged(nameof(ShowOnTurn));
                OnShowOnStreetsChanged();
            }
        }

        private bool _ShowOnRiver;

        public bool ShowOnRiver
        {
            get { return _ShowOnRiver; }
            set
            {
                _ShowOnRiver = value;
                RaisePropertyChanged(nameof(ShowOnRiver));
                OnShowOnStreetsChanged();
            }
        }

        private RangeViewModel _PlayersLeftInHandRange;

        /// <summary>
        /// This is loaded with right infinity disabled and then clamped in SetModel. GetModel saves
        /// the clamped range into PlayersLeftRange.
        /// </summary>
        public RangeViewModel PlayersLeftInHandRange
        {
            get { return _PlayersLeftInHandRange; }
            set
            {
                _PlayersLeftInHandRange = value;
                RaisePropertyChanged(nameof(PlayersLeftInHandRange));
            }
        }

        private bool _HideIfPlayerFolded;

        /// <summary>
        /// The property and the model field have different names. This maps to
        /// model.HideWhenPlayerFolded.
        /// </summary>
        public bool HideIfPlayerFolded
        {
            get { return _HideIfPlayerFolded; }
            set
            {
                _HideIfPlayerFolded = value;
                RaisePropertyChanged(nameof(HideIfPlayerFolded));
            }
        }

        private RangeViewModel _EffStackOnFirstActionRange;
        /// <summary>
        /// This single range is saved as is in EffStackOnFirstActionRange, unlike the paired stack
        /// conditions. Only the BB flag travels with it.
        /// </summary>
        public RangeViewModel EffStackOnFirstActionRange
        {
            get { return _EffStackOnFirstActionRange; }
            set
            {
                _EffStackOnFirstActionRange = value;
                RaisePropertyChanged(nameof(EffStackOnFirstActionRange));
            }
        }

        private bool _IsEffStackOnFirstActionInBB;
        public bool IsEffStackOnFirstActionInBB
        {
            get { return _IsEffStackOnFirstActionInBB; }
            set
            {
                _IsEffStackOnFirstActionInBB = value;
                RaisePropertyChanged(nameof(IsEffStackOnFirstActionInBB));
            }
        }

        private bool _IsEffStackOnFirstActionInM;

        public bool IsEffStackOnFirstActionInM
        {
            get { return _IsEffStackOnFirstActionInM; }
            set
            {
                _IsEffStackOnFirstActionInM = value;
                RaisePropertyChanged(nameof(IsEffStackOnFirstActionInM));
            }
        }

        private RangeViewModel _EffStackOnFirstActionAmongVpipedRange;

        public RangeViewModel EffStackOnFirstActionAmongVpipedRange
        {
            get { return _EffStackOnFirstActionAmongVpipedRange; }
            set
            {
                _EffStackOnFirstActionAmongVpipedRange = value;
                RaisePropertyChanged(nameof(EffStackOnFirstActionAmongVpipedRange));
            }
        }

        private bool _IsEffStackOnFirstActionAmongVpipedInBB;

        public bool IsEffStackOnFirstActionAmongVpipedInBB
        {
            get { return _IsEffStackOnFirstActionAmongVpipedInBB; }
            set
            {
                _IsEffStackOnFirstActionAmongVpipedInBB = value;
                RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInBB));
            }
        }

        private bool _IsEffStackOnFirstActionAmongVpipedInM;

        public bool IsEffStackOnFirstActionAmongVpipedInM
        {
            get { return _IsEffStackOnFirstActionAmongVpipedInM; }
            set
            {
                _IsEffStackOnFirstActionAmongVpipedInM = value;
                RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInM));
            }
        }

        private bool _IsPlayerDidOpenRaise;

        public bool IsPlayerDidOpenRaise
        {
            get { return _IsPlayerDidOpenRaise; }
            set
            {
                _IsPlayerDidOpenRaise = value;
                RaisePropertyChanged(nameof(IsPlayerDidOpenRaise));
            }
        }

        private bool _IsPlayerDid3bet;

        public bool IsPlayerDid3bet
        {
            get { return _IsPlayerDid3bet; }
            set
            {
                _IsPlayerDid3bet = value;
                RaisePropertyChanged(nameof(IsPlayerDid3bet));
            }
        }

        private bool _IsPlayerDidCall3bet;

        public bool IsPlayerDidCall3bet
        {
            get { return _IsPlayerDidCall3bet; }
            set
            {
                _IsPlayerDidCall3bet = value;
                RaisePropertyChanged(nameof(IsPlayerDidCall3bet));
            }
        }

        private bool _IsPlayerDidCallOpenRaise;

        public bool IsPlayerDidCallOpenRaise
        {
            get { return _IsPlayerDidCallOpenRaise; }
            set
            {
                _IsPlayerDidCallOpenRaise = value;
                RaisePropertyChanged(nameof(IsPlayerDidCallOpenRaise));
            }
        }

        private bool _IsHuOnFlop;

        public bool IsHuOnFlop
        {
            get { return _IsHuOnFlop; }
            set
            {
                _IsHuOnFlop = value;
                RaisePropertyChanged(nameof(IsHuOnFlop));
            }
        }

        private bool _IsAllStreetsSelected;

        public bool IsAllStreetsSelected
        {
            get { return _IsAllStreetsSelected; }
            set
            {
                _IsAllStreetsSelected = value;
                RaisePropertyChanged(nameof(IsAllStreetsSelected));
            }
        }

        private bool _IsIgnored;

        public bool IsIgnored
        {
            get { return _IsIgnored; }
            set
            {
                _IsIgnored = value;
                RaisePropertyChanged(nameof(IsIgnored));
            }
        }

        private RangeViewModel _OpportunitiesRange;

        public RangeViewModel OpportunitiesRange
        {
            get { return _OpportunitiesRange; }
            set
            {
                _OpportunitiesRange = value;
                RaisePropertyChanged(nameof(OpportunitiesRange));
            }
        }

        private SelectableMultiEntityViewModel<Filter> _OpportunitiesFilterDialog;

        public SelectableMultiEntityViewModel<Filter> OpportunitiesFilterDialog
        {
            get { return _OpportunitiesFilterDialog; }
            set
            {
                _OpportunitiesFilterDialog = value;
                RaisePropertyChanged(nameof(OpportunitiesFilterDialog));
            }
        }

        private RoomsDialogViewModel _RoomsDialog;

        public RoomsDialogViewModel RoomsDialog
        {
            get { return _RoomsDialog; }
            set
            {
                _RoomsDialog = value;
                RaisePropertyChanged(nameof(RoomsDialog));
            }
        }

        private bool _PlayerPostedStraddle;

        public bool PlayerPostedStraddle
        {
            get { return _PlayerPostedStraddle; }
            set
            {
                _PlayerPostedStraddle = value;
                RaisePropertyChanged(nameof(PlayerPostedStraddle));
            }
        }

        private bool _HeroPostedStraddle;

        public bool HeroPostedStraddle
        {
            get { return _HeroPostedStraddle; }
            set
            {
                _HeroPostedStraddle = value;
                RaisePropertyChanged(nameof(HeroPostedStraddle));
            }
        }

        private bool _HandHasStraddle;

        public bool HandHasStraddle
        {
            get { return _HandHasStraddle; }
            set
            {
                _HandHasStraddle = value;
                RaisePropertyChanged(nameof(HandHasStraddle));
            }
        }

        private bool _PlayerNotPostedStraddle;

        public bool PlayerNotPostedStraddle
        {
            get { return _PlayerNotPostedStraddle; }
            set
            {
                _PlayerNotPostedStraddle = value;
                RaisePropertyChanged(nameof(PlayerNotPostedStraddle));
            }
        }

        private bool _HeroNotPostedStraddle;

        public bool HeroNotPostedStraddle
        {
            get { return _HeroNotPostedStraddle; }
            set
            {
                _HeroNotPostedStraddle = value;
                RaisePropertyChanged(nameof(HeroNotPostedStraddle));
            }
        }

        private bool _HandHasNotStraddle;

        public bool HandHasNotStraddle
        {
            get { return _HandHasNotStraddle; }
            set
            {
                _HandHasNotStraddle = value;
                RaisePropertyChanged(nameof(HandHasNotStraddle));
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// All streets counts as selected only when all four streets are shown. The early return
        /// skips raising the property when nothing changed. Turning all streets on here does not
        /// tick the individual streets.
        /// </summary>
        private void OnShowOnStreetsChanged()
        {
            bool current;

            // For example, preflop, flop and turn on with river off give false. If the all-streets
            // flag is already false, nothing is raised.
            if (ShowOnPreflop && ShowOnFlop && ShowOnTurn && ShowOnRiver)
                current = true;
            else
                current = false;

            // This early return also stops the setter raising a redundant change when the flag
            // already matches.
            if (IsAllStreetsSelected == current)
                return;

            IsAllStreetsSelected = current;
        }

        /// <summary>
        /// Loading runs in two phases. The first builds the range, position and filter editors and
        /// copies the flags, then raises ModelUpdated and attaches handlers. The second loads
        /// opportunities, rooms and straddles, each with its handler attached as it is created.
        /// Calling this again replaces every child editor.
        /// </summary>
        public override void SetModel(DisplayOptions model)
        {
            // The flag stays true until the first phase is complete.
            IsSettingModel = true;

            // Right infinity is switched off, so the player count always has a finite upper bound.
            // The default model's range is the fallback passed to the range editor.
            PlayersInHandRange = new RangeViewModel(model.InitialPlayersRange, DisplayOptions.Default.InitialPlayersRange)
            {
                IsRightInfinityPossible = false
            };

            BigBlindRange = new RangeViewModel(model.BBRange, Range.ZeroToInfInstance);
            AnteRange = new RangeViewModel(model.Ante, Range.ZeroToInfInstance);

            // The stored model keeps two ranges for each stack condition, one in M and one in big
            // blinds, and at most one of them is narrowed. If the M range is still 0 to infinity,
            // the big-blind range is loaded and the BB unit is ticked. Otherwise the M range is
            // loaded and the M unit is ticked. The other unit flag is cleared, because the
            // instance may still hold flags from an earlier load.
            if (model.InitialStacksizeInMRange.Equals(Range.ZeroToInf))
            {
                // For example, M 0..∞ with BB 20..40 loads 20..40 and ticks BB. M 5..10 loads
                // 5..10 and ticks M, and a narrowed BB range is then ignored.
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsStacksizeInBB = true;
                IsStacksizeInM = false;
            }
            else
            {
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsStacksizeInM = true;
                IsStacksizeInBB = false;
            }

            // The effective initial stack uses the same M-first test with its own pair of model
            // fields.
            if (model.EffInitialStacksizeInMRange.Equals(Range.ZeroToInf))
            {
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsInitialEffStacksizeInBB = true;
                IsInitialEffStacksizeInM = false;
            }
            else
            {
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsInitialEffStacksizeInM = true;
                IsInitialEffStacksizeInBB = false;
            }

            // The effective stack against the hero uses the same rule: the M range wins whenever
            // it is narrowed.
            if (model.EffInitialStackVsHeroInM.Equals(Range.ZeroToInf))
            {
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInBB, Range.ZeroToInfInstance);
                IsEffStackVsHeroInBB = true;
                IsEffStackVsHeroInM = false;
            }
            else
            {
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInM, Range.ZeroToInfInstance);
                IsEffStackVsHeroInM = true;
                IsEffStackVsHeroInBB = false;
            }

            // The hero's stack uses the same rule. An untouched pair loads the BB range, which is
            // also 0 to infinity, with BB ticked.
            if (model.HerosInitialStacksizeInMRange.Equals(Range.ZeroToInf))
            {
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsHerosStacksizeInBB = true;
                IsHerosStacksizeInM = false;
            }
            else
            {
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsHerosStacksizeInM = true;
                IsHerosStacksizeInBB = false;
            }

            // The stack among the next players uses the same rule with its InM and InBB model
            // fields.
            if (model.EffInitialStackAmongNextPlayersInM.Equals(Range.ZeroToInf))
            {
                EffStackAmongNextPlayersRange =
                    new RangeViewModel(
                        model.EffInitialStackAmongNextPlayersInBB, Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInBB = true;
                IsEffStackAmongNextPlayersInM = false;
            }
            else
            {
                EffStackAmongNextPlayersRange =
                    new RangeViewModel(model.EffInitialStackAmongNextPlayersInM, Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInM = true;
                IsEffStackAmongNextPlayersInBB = false;
            }

            // Unlike the other stack conditions, the first-action effective stacks keep one range
            // plus a stored BB flag. M is simply the opposite of BB, so the loading rule based on
            // 0 to infinity does not apply here.
            EffStackOnFirstActionRange = new RangeViewModel(model.EffStackOnFirstActionRange, Range.ZeroToInf);
            IsEffStackOnFirstActionInBB = model.IsEffStackOnFirstActionInBB;
            // This is set through the property after the BB flag, so the two flags are always
            // opposite when the load ends.
            IsEffStackOnFirstActionInM = !IsEffStackOnFirstActionInBB;

            EffStackOnFirstActionAmongVpipedRange =
                new RangeViewModel(model.EffStackOnFirstActionAmongVpipedRange, Range.ZeroToInf);

            // The stored flag is read again here rather than the property, which gives the same
            // opposite pair.
            IsEffStackOnFirstActionAmongVpipedInBB = model.IsEffStackOnFirstActionAmongVpipedInBB;
            IsEffStackOnFirstActionAmongVpipedInM = !model.IsEffStackOnFirstActionAmongVpipedInBB;

            HandsRange = new RangeViewModel(model.HandsRange, Range.ZeroToInfInstance);
            IsZoom = model.IsZoom;
            IsNotPacific = model.IsNotPacific;

            ChipsumRange = new RangeViewModel(model.Chipsum, Range.ZeroToInfInstance);

            // Each dialog is built from the stored positions, and GetModel reads them back through
            // the dialog.
            PlayersPositions = new PositionsDialogViewModel(model.Position);
            HerosPositions = new PositionsDialogViewModel(model.HerosPosition);

            IsReg = model.IsReg;
            IsFish = model.IsFish;

            // Each street setter recomputes IsAllStreetsSelected, so after the fourth assignment
            // it matches the loaded streets.
            ShowOnPreflop = model.ShowOnPreflop;
            ShowOnFlop = model.ShowOnFlop;
            ShowOnTurn = model.ShowOnTurn;
            ShowOnRiver = model.ShowOnRiver;
            // The before-hero option is assigned last, so the "doesn't matter" check runs again
            // with both preflop flags already loaded.
            IsActsOnPreflopAfterHero = model.IsInPositionToHeroPreflop;
            IsActsOnPreflopBeforeHero = model.IsOutOfPositionToHeroPreflop;

            // Assigning in-position then out-of-position leaves the postflop "doesn't matter"
            // option equal to the inverse of in-position, unless out-of-position is on.
            IsInPositionToHeroOnPostflop = model.IsInPositionToHero;
            IsOutOfPositionToHeroOnPostflop = model.IsOutOfPositionToHero;

            PlayersLeftInHandRange = new RangeViewModel(model.PlayersLeftRange, DisplayOptions.Default.PlayersLeftRange)
            {
                IsRightInfinityPossible = false
            };
            // Players left in the hand is clamped to 2..10 on load, whatever the stored value. The
            // clamp is also written back on the next save.
            if (PlayersLeftInHandRange.Left < 2)
                PlayersLeftInHandRange.Left = 2;
            // For example, a stored range of 1..12 loads as 2..10, and a range of 3..6 stays
            // unchanged.
            if (PlayersLeftInHandRange.Right > 10)
                PlayersLeftInHandRange.Right = 10;
            HideIfPlayerFolded = model.HideWhenPlayerFolded;

            // The stored filter ids are resolved into Filter entities, and the list editors work
            // on those entities.
            IncludingFilters = new FiltersListViewModel(model.FiltersToHit.GetEntities<Filter>().ToList());
            ExcludingFilters = new FiltersListViewModel(model.ExcludingFilters.GetEntities<Filter>().ToList());
            // The OR flags are plain copies and play no part in the loading rules.
            IsExcludingFiltersOr = model.IsExcludingFiltersOR;
            IsIncludingFiltersOr = model.IsIncludingFiltersOR;

            IsPlayerDid3bet = model.IsPlayerDid3bet;
            IsPlayerDidCall3bet = model.IsPlayerDidCall3bet;
            IsPlayerDidCallOpenRaise = model.IsPlayerDidCallOpenRaise;
            IsPlayerDidOpenRaise = model.IsPlayerDidOpenRaise;

            IsHuOnFlop = model.IsHuOnFlop;

            // The loading flag is cleared and ModelUpdated is raised before any change handlers
            // are attached. The assignments above therefore never raise Changed. ModelUpdated is
            // invoked without a null check, so a subscriber must exist before SetModel is called.
            IsSettingModel = false;

            // Subscribers run after the ranges, positions, filters and flags are in place, but
            // before the handlers below are attached.
            ModelUpdated();

            // Handlers are attached to the newly created child view models on every load. Children
            // from an earlier load are replaced rather than detached.
            PlayersInHandRange.PropertyChanged += OnPropertyChanged;
            // The handlers are attached only after the load, so building the editors above does
            // not raise Changed.
            BigBlindRange.PropertyChanged += OnPropertyChanged;
            AnteRange.PropertyChanged += OnPropertyChanged;
            ChipsumRange.PropertyChanged += OnPropertyChanged;
            PlayersPositions.PropertyChanged += OnPropertyChanged;
            HerosPositions.PropertyChanged += OnPropertyChanged;
            HandsRange.PropertyChanged += OnPropertyChanged;
            PlayersLeftInHandRange.PropertyChanged += OnPropertyChanged;
            StacksizeRange.PropertyChanged += OnPropertyChanged;
            HerosStacksizeRange.PropertyChanged += OnPropertyChanged;

            EffStackVsHeroRange.PropertyChanged += OnPropertyChanged;
            EffStacksizeRange.PropertyChanged += OnPropertyChanged;
            EffStackOnFirstActionAmongVpipedRange.PropertyChanged += OnPropertyChanged;
            EffStackOnFirstActionRange.PropertyChanged += OnPropertyChanged;
            EffStackAmongNextPlayersRange.PropertyChanged += OnPropertyChanged;

            // Filter lists report edits through their item collections, not PropertyChanged.
            // Adding or removing a filter is therefore what raises Changed.
            IncludingFilters.Items.CollectionChanged += OnCollectionChanged;
            ExcludingFilters.Items.CollectionChanged += OnCollectionChanged;

            // This part runs after ModelUpdated has fired and the handlers are attached. The
            // opportunity, room and straddle values are therefore not yet set when ModelUpdated
            // subscribers run.
            IsIgnored = model.IsIgnored;
            // The fallback here is Range.ZeroToInf rather than the ZeroToInfInstance used by most
            // other ranges.
            OpportunitiesRange = new RangeViewModel(model.Opportunities, Range.ZeroToInf);
            OpportunitiesRange.PropertyChanged += OnPropertyChanged;
            // The saved filter is restored only when it is non-zero, was chosen by hand, and still
            // resolves to a filter. Otherwise the dialog starts with no selection, so a deleted
            // filter does not throw here.
            OpportunitiesFilterDialog = new SelectableMultiEntityViewModel<Filter>(
                model.OpportuniesFilterId != 0 && model.IsOpportunityFilterIdSetManually
                && MultyEntityExtensions.IsValidEntityId<Filter>(model.OpportuniesFilterId)
                ? MultyEntityExtensions.GetEntityOrThrow<Filter>(model.OpportuniesFilterId)
                : null, true, null);
            // Changes to the selected opportunity filter raise Changed from here on.
            OpportunitiesFilterDialog.PropertyChanged += OnPropertyChanged;

            // An exclude list is turned back into an explicit selection: the include list, or all
            // rooms when it is null, minus the excluded rooms. The dialog therefore always gets
            // the rooms to check, not the rooms to skip.
            if (model.ExcludingRooms != null && model.ExcludingRooms.Count != 0)
            {
                // For example, include null and exclude {A, B} give every room except A and B.
                // This branch takes the full list from RoomsHelper.AllRooms, while the else branch
                // uses the cached AllRoomsList.
                IEnumerable<Rooms> includingRooms = model.IncludingRooms;
                RoomsDialog =
                    new RoomsDialogViewModel(
                        (includingRooms ?? RoomsHelper.AllRooms).Except(model.ExcludingRooms).ToList(), true, null);
            }
            else
                RoomsDialog =
                    new RoomsDialogViewModel(
                        model.IncludingRooms ?? AllRoomsList, true, null);

            // The straddle flags are loaded last, so any PropertyChanged listeners see them after
            // ModelUpdated.
            PlayerPostedStraddle = model.PlayerPostedStraddle;
            HeroPostedStraddle = model.HeroPostedStraddle;
            HandHasStraddle = model.HandHasStraddle;

            PlayerNotPostedStraddle = model.PlayerNotPostedStraddle;
            HeroNotPostedStraddle = model.HeroNotPostedStraddle;
            HandHasNotStraddle = model.HandHasNotStraddle;
        }

        /// <summary>
        /// This writes every option onto the given model and returns that same instance. Rooms are
        /// written only when their selection changed.
        /// </summary>
        public override DisplayOptions GetModel(DisplayOptions model)
        {
            // Each range editor hands back its current range, and these are written straight onto
            // the model.
            model.InitialPlayersRange = PlayersInHandRange.GetModel();
            model.BBRange = BigBlindRange.GetModel();
            model.Ante = AnteRange.GetModel();
            model.Chipsum = ChipsumRange.GetModel();
            model.HideWhenPlayerFolded = HideIfPlayerFolded;
            model.Position = PlayersPositions.GetModel();
            model.HerosPosition = HerosPositions.GetModel();

            // Filters are saved by id only, and the list view models supply the entities.
            model.ExcludingFilters = ExcludingFilters.GetModel().Select(x => x.Id).ToList();
            // The ids are taken in list order. Filters are rebuilt from those ids on the next
            // SetModel.
            model.FiltersToHit = IncludingFilters.GetModel().Select(x => x.Id).ToList();
            model.IsExcludingFiltersOR = IsExcludingFiltersOr;
            model.IsIncludingFiltersOR = IsIncludingFiltersOr;

            model.HandsRange = HandsRange.GetModel();

            // The preflop names cross over: after hero is saved as in position and before hero as
            // out of position.
            model.IsInPositionToHero = IsInPositionToHeroOnPostflop;
            model.IsOutOfPositionToHero = IsOutOfPositionToHeroOnPostflop;
            model.IsInPositionToHeroPreflop = IsActsOnPreflopAfterHero;
            model.IsOutOfPositionToHeroPreflop = IsActsOnPreflopBeforeHero;
            model.IsFish = IsFish;
            model.IsReg = IsReg;
            model.IsHuOnFlop = IsHuOnFlop;
            model.IsNotPacific = IsNotPacific;
            model.IsPlayerDid3bet = IsPlayerDid3bet;
            model.IsPlayerDidCall3bet = IsPlayerDidCall3bet;
            model.IsPlayerDidCallOpenRaise = IsPlayerDidCallOpenRaise;
            model.IsPlayerDidOpenRaise = IsPlayerDidOpenRaise;
            model.IsZoom = IsZoom;
            // The range is saved after the load-time clamp, so stored values outside 2..10 come
            // back clamped.
            model.PlayersLeftRange = PlayersLeftInHandRange.GetModel();

            model.ShowOnFlop = ShowOnFlop;
            model.ShowOnPreflop = ShowOnPreflop;
            model.ShowOnTurn = ShowOnTurn;
            model.ShowOnRiver = ShowOnRiver;
            model.IsIgnored = IsIgnored;

            // Both units are first reset to 0 to infinity, and only the one matching the selected
            // unit gets the edited range. This keeps the rule that at most one of the pair is
            // narrowed. A range left at 0 to infinity is saved in neither unit, so after a reload
            // the editor falls back to big blinds.
            model.InitialStacksizeInBBRange = Range.ZeroToInf;
            model.InitialStacksizeInMRange = Range.ZeroToInf;
            if (StacksizeRange.GetModel().Equals(Range.ZeroToInf) == false)
            {
                // For example, 10..30 with BB ticked saves BB 10..30 and M 0..∞. With BB unticked
                // it saves M 10..30 instead.
                if (IsStacksizeInBB)
                    model.InitialStacksizeInBBRange = StacksizeRange.GetModel();
                else
                    model.InitialStacksizeInMRange = StacksizeRange.GetModel();
            }

            model.Opportunities = OpportunitiesRange.GetModel();
            // Whatever the dialog reports is saved as the id, and the manual flag on the next line
            // depends on it.
            model.OpportuniesFilterId = OpportunitiesFilterDialog.GetId();
            // A non-zero id counts as chosen by hand. Clearing the selection saves id 0 and turns
            // the manual flag off.
            model.IsOpportunityFilterIdSetManually = model.OpportuniesFilterId != 0;

            // Rooms are written only when the dialog reports a changed selection. Otherwise the
            // stored include and exclude lists are left as they were on the model passed in.
            if (RoomsDialog.WasSelectionChanged)
            {
                // The saved form depends on how many of the known rooms are selected.
                List<Rooms> selectedRooms = RoomsDialog.GetModel();

                // Selecting every room or none is stored as no restriction: both lists become
                // null, so the condition matches any room. An empty include list is never saved.
                if (selectedRooms.Count == RoomsHelper.RoomsCount || selectedRooms.Count == 0)
                {
                    model.IncludingRooms = null;
                    model.ExcludingRooms = null;
                }
                else if (selectedRooms.Count < RoomsHelper.RoomsCount / 2)
                {
                    // With a room count of 20, selecting 9 rooms gives 9 < 10, so an include list
                    // of 9 is saved. Selecting 10 rooms saves the other 10 as an exclude list.
                    model.IncludingRooms = selectedRooms.ToList();
                    model.ExcludingRooms = null;
                }
                else
                {
                    model.IncludingRooms = null;
                    // Except works as a set difference, so the exclude list has no duplicates and
                    // none of the selected rooms.
                    model.ExcludingRooms = RoomsHelper.AllRooms.Except(selectedRooms).ToList();
                }
            }

            // The six straddle flags are written back one to one, with no check between the
            // positive and negative forms.
            model.PlayerPostedStraddle = PlayerPostedStraddle;
            model.HeroPostedStraddle = HeroPostedStraddle;
            model.HandHasStraddle = HandHasStraddle;

            model.PlayerNotPostedStraddle = PlayerNotPostedStraddle;
            model.HeroNotPostedStraddle = HeroNotPostedStraddle;
            model.HandHasNotStraddle = HandHasNotStraddle;

            model.EffInitialStacksizeInBBRange = Range.ZeroToInf;
            model.EffInitialStacksizeInMRange = Range.ZeroToInf;
            // The effective initial stack follows the same reset-then-write rule, with
            // IsInitialEffStacksizeInBB choosing the field.
            if (EffStacksizeRange.GetModel().Equals(Range.ZeroToInf) == false)
            {
                if (IsInitialEffStacksizeInBB)
                    model.EffInitialStacksizeInBBRange = EffStacksizeRange.GetModel();
                else
                    model.EffInitialStacksizeInMRange = EffStacksizeRange.GetModel();
            }

            model.HerosInitialStacksizeInBBRange = Range.ZeroToInf;
            model.HerosInitialStacksizeInMRange = Range.ZeroToInf;
            // The hero's stack follows the same rule, and a range left at 0 to infinity leaves
            // both fields at 0 to infinity.
            if (HerosStacksizeRange.GetModel().Equals(Range.ZeroToInf) == false)
            {
                if (IsHerosStacksizeInBB)
                    model.HerosInitialStacksizeInBBRange = HerosStacksizeRange.GetModel();
                else
                    model.HerosInitialStacksizeInMRange = HerosStacksizeRange.GetModel();
            }

            model.EffInitialStackVsHeroInBB = Range.ZeroToInf;
            model.EffInitialStackVsHeroInM = Range.ZeroToInf;
            // The effective stack against the hero follows the same rule, with
            // IsEffStackVsHeroInBB choosing the field.
            if (EffStackVsHeroRange.GetModel().Equals(Range.ZeroToInf) == false)
            {
                if (IsEffStackVsHeroInBB)
                    model.EffInitialStackVsHeroInBB = EffStackVsHeroRange.GetModel();
                else
                    model.EffInitialStackVsHeroInM = EffStackVsHeroRange.GetModel();
            }

            model.EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
            model.EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
            // The effective stack among the next players follows the same rule, with
            // IsEffStackAmongNextPlayersInBB choosing the field.
            if (EffStackAmongNextPlayersRange.GetModel().Equals(Range.ZeroToInf) == false)
            {
                if (IsEffStackAmongNextPlayersInBB)
                    model.EffInitialStackAmongNextPlayersInBB = EffStackAmongNextPlayersRange.GetModel();
                else
                    model.EffInitialStackAmongNextPlayersInM = EffStackAmongNextPlayersRange.GetModel();
            }

            // The range is saved as is, even when it is 0 to infinity, and its unit is the BB flag
            // alone.
            model.EffStackOnFirstActionRange = EffStackOnFirstActionRange.GetModel();
            model.IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionInBB;

            model.EffStackOnFirstActionAmongVpipedRange = EffStackOnFirstActionAmongVpipedRange.GetModel();
            model.IsEffStackOnFirstActionAmongVpipedInBB = IsEffStackOnFirstActionAmongVpipedInBB;

            // The caller's instance is returned, so any field not written above keeps the value it
            // already had.
            return model;
        }

        /// <summary>
        /// Any property change on a child editor counts as an edit. The property name is not
        /// checked.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // This is shared by every subscribed child editor, including the range, position and
            // opportunity filter dialogs.
            Changed?.Invoke();
        }

        /// <summary>
        /// This keeps the "doesn't matter" option in step with the two preflop order options. It
        /// flips only when it disagrees with the after-hero flag and the before-hero flag is off.
        /// Flipping the value triggers its setter, which runs with the same rule.
        /// </summary>
        private void OnIsInPositionToHeroInPreflopChanged()
        {
            // Trace: with after-hero false, before-hero false and "doesn't matter" false, the test
            // false == true fails, so the option flips to true. It stays unchanged whenever
            // before-hero is true.
            if (IsActsOnPreflopDoesntMatter == !IsActsOnPreflopAfterHero
                || IsActsOnPreflopBeforeHero)
                return;

            IsActsOnPreflopDoesntMatter = !IsActsOnPreflopDoesntMatter;
        }

        /// <summary>
        /// This is the same rule for postflop position. The flag flips only when it disagrees with
        /// in-position and out-of-position is off.
        /// </summary>
        private void OnIsInPositionToHeroOnPostflopChanged()
        {
            // Trace: with in-position true, out-of-position false and "doesn't matter" true, the
            // test true == false fails, so the option flips to false.
            if (IsPositionPostlopDoesntMatter == !IsInPositionToHeroOnPostflop
                || IsOutOfPositionToHeroOnPostflop)
                return;

            IsPositionPostlopDoesntMatter = !IsPositionPostlopDoesntMatter;
        }

        /// <summary>
        /// Any change to a filter list's items raises Changed, whatever the action.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            Changed?.Invoke();
        }
        #endregion
    }
}
