/*
 * Edits one ActionInFilter: SetModel unpacks the model's type, positions, stat ranges and its Pars
 * parameter dictionary into flags and RangeViewModels, and GetModel packs the edited values back
 * into Pars. While SetModel runs, settingProperties is true. Each child RangeViewModel, the
 * Positions dialog and the StatRanges item list get change handlers, and the constructor hooks
 * this object's own PropertyChanged. After loading, any notifying property, range, position or
 * stat-range change calls UpdateIsDefault, which rebuilds the model and refreshes IsDefault.
 * Selection changes are also published through the workflow event aggregator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using Common;
using ZenreVex.PopupHudEditor;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for one action row of a filter; it also implements ISelectable so list views can
    /// mark it selected.
    /// </summary>
    public class ActionInFilterViewModel : ViewModelBase<ActionInFilter>, ISelectable
    {
        /// <summary>
        /// True only while SetModel is copying model values into properties; UpdateIsDefault
        /// returns at once while it is set, so the many setters fired during loading do not each
        /// rebuild the model.
        /// </summary>
        private bool settingProperties;

        /// <summary>
        /// The handler is attached after the base constructor has run, so from then on every setter
        /// that calls RaisePropertyChanged also re-evaluates IsDefault.
        /// </summary>
        public ActionInFilterViewModel(ActionInFilter model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
            PropertyChanged += UpdateIsDefaultIfPropertyChanged;
        }

        /// <summary>
        /// Set from FilterActionTypesHelper.GetType in SetModel and turned back into model.Type in
        /// GetModel.
        /// </summary>
        private FilterActionTypes _filterActionType;
        /// <summary>
        /// This setter raises no change notification, so assigning it does not re-run
        /// UpdateIsDefault by itself.
        /// </summary>
        public FilterActionTypes FilterActionType
        {
            get { return _filterActionType; }
            set
            {
                _filterActionType = value;
            }
        }

        /// <summary>
        /// Copied to and from model.IsPlayersAction. Like FilterActionType, it raises no
        /// PropertyChanged.
        /// </summary>
        private bool _isHerosAction;
        public bool IsHerosAction
        {
            get { return _isHerosAction; }
            set
            {
                _isHerosAction = value;
            }
        }

        private bool _isSelected;

        /// <summary>
        /// Raises PropertyChanged("IsSelected") on every assignment, which also triggers
        /// UpdateIsDefault through the constructor's handler.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Captured before the field is overwritten, so the events below fire only on a
                // real transition. Setting true twice publishes ActionInFilterSelected once.
                var change = _isSelected != value;

                _isSelected = value;
                RaisePropertyChanged("IsSelected");

                // The view model itself is the event payload, so subscribers can tell which action
                // row changed state.
                if (change && value) Workflow.EventAggregator.GetEvent<ActionInFilterSelected>().Publish(this);
                if (change && !value) Workflow.EventAggregator.GetEvent<ActionInFilterUnselected>().Publish(this);
            }
        }

        /// <summary>
        /// Result of the last UpdateIsDefault: whether the model built from the current properties
        /// reports IsDefault().
        /// </summary>
        private bool _isDefault;
        /// <summary>
        /// Setting this raises PropertyChanged, which re-enters UpdateIsDefault. That call computes
        /// the same value, so nothing is assigned and the recursion stops.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set 
            {
                _isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }


        /// <summary>
        /// Replaced in each SetModel call with a new dialog built from model.Positions, and read
        /// back with Positions.GetModel() in GetModel.
        /// </summary>
        private PositionsDialogViewModel _positions;
        public PositionsDialogViewModel Positions
        {
            get { return _positions; }
            set
            {
                _positions = value;
                RaisePropertyChanged("Positions");
            }
        }

        private bool _isStatRangesAppliedToLeftVillains;
        public bool IsStatRangesAppliedToLeftVillains
        {
            get { return _isStatRangesAppliedToLeftVillains; }
            set
            {
                _isStatRangesAppliedToLeftVillains = value;
                RaisePropertyChanged("IsStatRangesAppliedToLeftVillains");
            }
        }

        /// <summary>
        /// Stat range list built over model.StatRanges. Its Items.CollectionChanged is hooked in
        /// SetModel, so adding or removing a range refreshes IsDefault.
        /// </summary>
        private ListViewModel<FilterStatRange, FilterStatRangeViewModel> _statRanges;
        public ListViewModel<FilterStatRange, FilterStatRangeViewModel> StatRanges
        {
            get { return _statRanges; }
            set
            {
                _statRanges = value;
                RaisePropertyChanged("StatRanges");
            }
        }

        #region Position parameters

        /// <summary>
        /// Each flag in this region is loaded as the presence of the matching ActionParameters key
        /// in Pars and written back as a key only when true.
        /// </summary>
        private bool _isFirstNonFoldActionOnStreet;
        public bool IsFirstNonFoldActionOnStreet
        {
            get { return _isFirstNonFoldActionOnStreet; }
            set
            {
                _isFirstNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsFirstNonFoldActionOnStreet");
            }
        }

        private bool _isLastNonFoldActionOnStreet;
        public bool IsLastNonFoldActionOnStreet
        {
            get { return _isLastNonFoldActionOnStreet; }
            set
            {
                _isLastNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsLastNonFoldActionOnStreet");
            }
        }

        private bool _isFirstPlayersActionOnStreet;
        public bool IsFirstPlayersActionOnStreet
        {
            get { return _isFirstPlayersActionOnStreet; }
            set
            {
                _isFirstPlayersActionOnStreet = value;
                RaisePropertyChanged("IsFirstPlayersActionOnStreet");
            }
        }

        private bool _isLastPlayersActionOnStreet;
        public bool IsLastPlayersActionOnStreet
        {
            get { return _isLastPlayersActionOnStreet; }
            set
            {
                _isLastPlayersActionOnStreet = value;
                RaisePropertyChanged("IsLastPlayersActionOnStreet");
            }
        }


        private bool _isInPositionToEveryone;
        public bool IsInPositionToEveryone
        {
            get { return _isInPositionToEveryone; }
            set
            {
                _isInPositionToEveryone = value;
                RaisePropertyChanged("IsInPositionToEveryone");
            }
        }

        private bool _isOutOfPositionToEveryone;
        public bool IsOutOfPositionToEveryone
        {
            get { return _isOutOfPositionToEveryone; }
            set
            {
                _isOutOfPositionToEveryone = value;
                RaisePropertyChanged("IsOutOfPositionToEveryone");
            }
        }

        #endregion


        #region Stack parameters

        /// <summary>
        /// IsStacksizeInBB and IsStacksizeInM pick which key pair StacksizeRange is loaded from and
        /// saved to. SetModel always sets exactly one of them.
        /// </summary>
        private bool _isStacksizeInBB;
        public bool IsStacksizeInBB
        {
            get { return _isStacksizeInBB; }
            set
            {
                _isStacksizeInBB = value;
                RaisePropertyChanged("IsStacksizeInBB");
            }
        }

        private bool _isStacksizeInM;
        public bool IsStacksizeInM
        {
            get { return _isStacksizeInM; }
            set
            {
                _isStacksizeInM = value;
                RaisePropertyChanged("IsStacksizeInM");
            }
        }

        /// <summary>
        /// Holds values in whichever unit the two flags above select. The same RangeViewModel
        /// object serves both units.
        /// </summary>
        private RangeViewModel _stacksizeRange;
        public RangeViewModel StacksizeRange
        {
            get { return _stacksizeRange; }
            set
            {
                _stacksizeRange = value;
                RaisePropertyChanged("StacksizeRange");
            }
        }

        private RangeViewModel _stacksizeToInitialPotRange;
        public RangeViewModel StacksizeToInitialPotRange
        {
            get { return _stacksizeToInitialPotRange; }
            set
            {
                _stacksizeToInitialPotRange = value;
                RaisePropertyChanged("StacksizeToInitialPotRange");
            }
        }

        /// <summary>
        /// Unit choice for EffStacksizeRange, derived in SetModel the same way as the plain stack
        /// size unit.
        /// </summary>
        private bool _isEffStacksizeInBB;
        public bool IsEffStacksizeInBB
        {
            get { return _isEffStacksizeInBB; }
            set
            {
                _isEffStacksizeInBB = value;
                RaisePropertyChanged("IsEffStacksizeInBB");
            }
        }

        private bool _isEffStacksizeInM;
        public bool IsEffStacksizeInM
        {
            get { return _isEffStacksizeInM; }
            set
            {
                _isEffStacksizeInM = value;
                RaisePropertyChanged("IsEffStacksizeInM");
            }
        }

        private RangeViewModel _effStacksizeRange;
        public RangeViewModel EffStacksizeRange
        {
            get { return _effStacksizeRange; }
            set
            {
                _effStacksizeRange = value;
                RaisePropertyChanged("EffStacksizeRange");
            }
        }

        /// <summary>
        /// Unit choice for EffStacksizeAmonthVpipedRange, loaded and saved with the
        /// EffStacksizeAmongVpiped key pairs.
        /// </summary>
        private bool _isEffStacksizeAmongVpipedInBB;
        public bool IsEffStacksizeAmongVpipedInBB
        {
            get { return _isEffStacksizeAmongVpipedInBB; }
            set
            {
                _isEffStacksizeAmongVpipedInBB = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpipedInBB");
            }
        }

        private bool _isEffStacksizeAmongVpipedInM;
        public bool IsEffStacksizeAmongVpipedInM
        {
            get { return _isEffStacksizeAmongVpipedInM; }
            set
            {
                _isEffStacksizeAmongVpipedInM = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpipedInM");
            }
        }

        /// <summary>
        /// Filled from the BB or M EffStacksizeAmongVpiped keys, depending on
        /// IsEffStacksizeAmongVpipedInM.
        /// </summary>
        private RangeViewModel _effStacksizeAmonthVpipedRange;
        public RangeViewModel EffStacksizeAmonthVpipedRange
        {
            get { return _effStacksizeAmonthVpipedRange; }
            set
            {
                _effStacksizeAmonthVpipedRange = value;
                RaisePropertyChanged("EffStacksizeAmonthVpipedRange");
            }
        }

        /// <summary>
        /// The three ratio ranges below each load from and save to a single Left/Right key pair and
        /// have no unit choice.
        /// </summary>
        private RangeViewModel _effStacksizeToPotRange;
        public RangeViewModel EffStacksizeToPotRange
        {
            get { return _effStacksizeToPotRange; }
            set
            {
                _effStacksizeToPotRange = value;
                RaisePropertyChanged("EffStacksizeToPotRange");
            }
        }

        private RangeViewModel _effStacksizeToPrevVillActionRange;
        public RangeViewModel EffStacksizeToPrevVillActionRange
        {
            get { return _effStacksizeToPrevVillActionRange; }
            set
            {
                _effStacksizeToPrevVillActionRange = value;
                RaisePropertyChanged("EffStacksizeToPrevVillActionRange");
            }
        }

        private RangeViewModel _effStacksizeToInitialPotRange;
        public RangeViewModel EffStacksizeToInitialPotRange
        {
            get { return _effStacksizeToInitialPotRange; }
            set
            {
                _effStacksizeToInitialPotRange = value;
                RaisePropertyChanged("EffStacksizeToInitialPotRange");
            }
        }

        #endregion


        #region Bet size

        /// <summary>
        /// Unit flags for BetSizeRange. IsBetSizeInM is true when the model holds either AmountInM
        /// key, and IsBetSizeInBB is always its negation after SetModel.
        /// </summary>
        private bool _isBetSizeInBB;
        public bool IsBetSizeInBB
        {
            get { return _isBetSizeInBB; }
            set
            {
                _isBetSizeInBB = value;
                RaisePropertyChanged("IsBetSizeInBB");
            }
        }

        private bool _isBetSizeInM;
        public bool IsBetSizeInM
        {
            get { return _isBetSizeInM; }
            set
            {
                _isBetSizeInM = value;
                RaisePropertyChanged("IsBetSizeInM");
            }
        }

        /// <summary>
        /// Bet amount range in the unit chosen above. GetModel writes it only under that unit's
        /// keys.
        /// </summary>
        private RangeViewModel _betSizeRange;
        public RangeViewModel BetSizeRange
        {
            get { return _betSizeRange; }
            set
            {
                _betSizeRange = value;
                RaisePropertyChanged("BetSizeRange");
            }
        }

        private RangeViewModel _betSizeToPotRange;
        public RangeViewModel BetSizeToPotRange
        {
            get { return _betSizeToPotRange; }
            set
            {
                _betSizeToPotRange = value;
                RaisePropertyChanged("BetSizeToPotRange");
            }
        }

        private RangeViewModel _betSizeToInitialPotOnStreetRange;
        public RangeViewModel BetSizeToInitialPotOnStreetRange
        {
            get { return _betSizeToInitialPotOnStreetRange; }
            set
            {
                _betSizeToInitialPotOnStreetRange = value;
                RaisePropertyChanged("BetSizeToInitialPotOnStreetRange");
            }
        }

        private RangeViewModel _betSizeToPrevVillActionRange;
        public RangeViewModel BetSizeToPrevVillActionRange
        {
            get { return _betSizeToPrevVillActionRange; }
            set
            {
                _betSizeToPrevVillActionRange = value;
                RaisePropertyChanged("BetSizeToPrevVillActionRange");
            }
        }

        /// <summary>
        /// Created with default range 0 to 1 instead of the zero-to-infinity default, and with
        /// right infinity switched off.
        /// </summary>
        private RangeViewModel _betSizeToEffStackRange;
        public RangeViewModel BetSizeToEffStackRange
        {
            get { return _betSizeToEffStackRange; }
            set
            {
                _betSizeToEffStackRange = value;
                RaisePropertyChanged("BetSizeToEffStackRange");
            }
        }

        #endregion


        #region chip stack

        /// <summary>
        /// ExcludeAllIn and OnlyAllin are stored as independent flag keys. Nothing here stops both
        /// being set at once.
        /// </summary>
        private bool _excludeAllIn;
        public bool ExcludeAllIn
        {
            get { return _excludeAllIn; }
            set {

                _excludeAllIn = value;
                RaisePropertyChanged("ExcludeAllIn");
            }
        }

        private bool _onlyAllin;
        public bool OnlyAllin
        {
            get { return _onlyAllin; }
            set
            {
                _onlyAllin = value;
                RaisePropertyChanged("OnlyAllin");
            }
        }

        #endregion


        #region hero types

        /// <summary>
        /// The hero flags map to IsHeroByNickname, IsNotHeroByNickname and IsHeroLeftInHand keys
        /// respectively.
        /// </summary>
        private bool _isHero;
        public bool IsHero
        {
            get { return _isHero; }
            set
            {
                _isHero = value;
                RaisePropertyChanged("IsHero");
            }
        }

        private bool _isNotHero;
        public bool IsNotHero
        {
            get { return _isNotHero; }
            set
            {
                _isNotHero = value;
                RaisePropertyChanged("IsNotHero");
            }
        }

        private bool _isHeroInHand;
        public bool IsHeroInHand
        {
            get { return _isHeroInHand; }
            set {
                _isHeroInHand = value;
                RaisePropertyChanged("IsHeroInHand");
            }
        }

        private bool _isReg;
        public bool IsReg
        {
            get { return _isReg; }
            set 
            {
                _isReg = value;
                RaisePropertyChanged("IsReg");
            }
        }

        private bool _isFish;
        public bool IsFish
        {
            get { return _isFish; }
            set {
                _isFish = value;
                RaisePropertyChanged("IsFish");
            }
        }

        /// <summary>
        /// Loaded from and saved to the ActionParameters.IsFishOrAtLeast2RegsLeft key.
        /// </summary>
        private bool _isFishOrAtLeastOneRegLeft;
        public bool IsFishOrAtLeastOneRegLeft
        {
            get { return _isFishOrAtLeastOneRegLeft; }
            set
            {
                _isFishOrAtLeastOneRegLeft = value;
                RaisePropertyChanged("IsFishOrAtLeastOneRegLeft");
            }
        }

        #endregion

        
        /// <summary>
        /// Uses the default zero-to-infinity range; a bound is saved only when it differs from that
        /// default.
        /// </summary>
        private RangeViewModel _potBeforeActionRange;
        public RangeViewModel PotBeforeActionRange
        {
            get { return _potBeforeActionRange; }
            set
            {
                _potBeforeActionRange = value;
                RaisePropertyChanged("PotBeforeActionRange");
            }
        }


        /// <summary>
        /// Copied straight to and from model.PlayerId. SetModel offers choices only from
        /// AvailablePlayerIds.
        /// </summary>
        private int _playerId;
        public int PlayerId
        {
            get { return _playerId; }
            set
            {
                _playerId = value;
                RaisePropertyChanged("PlayerId");
            }
        }

        private bool _isFirstRaiseOnStreet;
        public bool IsFirstRaiseOnStreet
        {
            get { return _isFirstRaiseOnStreet; }
            set
            {
                _isFirstRaiseOnStreet = value;
                RaisePropertyChanged("IsFirstRaiseOnStreet");
            }
        }


        /// <summary>
        /// Maps to the IsInPositionPostflopToAllVpiped key; the out-of-position flag below maps to
        /// IsOutOfPositionPostflopToAllVpiped.
        /// </summary>
        private bool _isInPositionToPlayersVpiped;
        public bool IsInPositionToPlayersVpiped
        {
            get { return _isInPositionToPlayersVpiped; }
            set
            {
                _isInPositionToPlayersVpiped = value;
                RaisePropertyChanged("IsInPositionToPlayersVpiped");
            }
        }

        private bool _isOutOfPositionToPlayersVpiped;
        public bool IsOutOfPositionToPlayersVpiped
        {
            get { return _isOutOfPositionToPlayersVpiped; }
            set
            {
                _isOutOfPositionToPlayersVpiped = value;
                RaisePropertyChanged("IsOutOfPositionToPlayersVpiped");
            }
        }

        /// <summary>
        /// List of selectable player ids, reset by SetModel to 0 through 5. The setter raises no
        /// change notification.
        /// </summary>
        private List<int> _availablePlayerIds;
        public List<int> AvailablePlayerIds
        {
            get { return _availablePlayerIds; }
            set { _availablePlayerIds = value; }
        }

        /// <summary>
        /// Count of players left, created with default range 2 to 10, so keys are written only when
        /// a bound moves off 2 or 10.
        /// </summary>
        private RangeViewModel _playersLeftInHand;
        public RangeViewModel PlayersLeftInHand
        {
            get { return _playersLeftInHand; }
            set
            {
                _playersLeftInHand = value;
                RaisePropertyChanged("PlayersLeftInHand");
            }
        }

        /// <summary>
        /// PostedStraddle and NotPostedStraddle are separate flags. SetModel reads
        /// NotPostedStraddle from the model only when PostedStraddle is off.
        /// </summary>
        private bool _postedStraddle;
        public bool PostedStraddle
        {
            get { return _postedStraddle; }
            set
            {
                _postedStraddle = value;
                RaisePropertyChanged("PostedStraddle");
            }
        }

        private bool _notPostedStraddle;
        public bool NotPostedStraddle
        {
            get { return _notPostedStraddle; }
            set
            {
                _notPostedStraddle = value;
                RaisePropertyChanged("NotPostedStraddle");
            }
        }

        /// <summary>
        /// Limp flags follow the same pattern as the straddle pair: IsNotLimp is read from the
        /// model only when IsLimp is off.
        /// </summary>
        private bool _isLimp;

        public bool IsLimp
        {
            get { return _isLimp; }
            set
            {
                _isLimp = value;
                RaisePropertyChanged("IsLimp");

            }
        }

        private bool _isNotLimp;

        public bool IsNotLimp
        {
            get { return _isNotLimp; }
            set
            {
                _isNotLimp = value;
                RaisePropertyChanged("IsNotLimp");

            }
        }

        /// <summary>
        /// Derived only from model.Type in SetModel and never written back by GetModel, so it works
        /// as a read-only indicator for the view.
        /// </summary>
        private bool _isCall;

        public bool IsCall
        {
            get { return _isCall; }
            set
            {
                _isCall = value;
                RaisePropertyChanged("IsCall");

            }
        }

        /// <summary>
        /// Loads the whole editor from the model. The guard flag stays set until every property and
        /// child view model has been assigned, then one UpdateIsDefault call sets IsDefault from
        /// the finished state.
        /// </summary>
        public override void SetModel(ActionInFilter model)
        {
            // Without this, each setter below would trigger GetModel, which clears and rebuilds
            // base.Model's Pars from properties that are only partly loaded.
            settingProperties = true;

            // The helper combines the model's action type with its is-player's-action flag into
            // one FilterActionTypes value. GetModel splits it back.
            FilterActionType = FilterActionTypesHelper.GetType(model.Type, model.IsPlayersAction);

            IsHerosAction = model.IsPlayersAction;
            

            // A new dialog each load. Its PropertyChanged is hooked at once, but the guard flag
            // keeps the handler inert until loading ends.
            Positions = new PositionsDialogViewModel(model.Positions);
            Positions.PropertyChanged += UpdateIsDefaultIfPositionsChanged;

            // Each FilterStatRange is wrapped in a FilterStatRangeViewModel created with setModel
            // true and no parent.
            StatRanges = new ListViewModel<FilterStatRange, FilterStatRangeViewModel>(model.StatRanges, null, x => new FilterStatRangeViewModel(x, true, null));
            IsStatRangesAppliedToLeftVillains = model.IsStatRangesAppliedToLeftVillains;
            PlayerId = model.PlayerId;
            // Fixed id list 0 to 5, rebuilt on every load rather than taken from the model.
            AvailablePlayerIds = new List<int> { 0, 1, 2, 3, 4, 5 };


            // Flags are read by key presence only. The stored value (AddFlagParameter writes 1.0)
            // is never inspected.
            IsFirstNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastNonFoldActionOnStreet);
            IsFirstRaiseOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstRaiseOnStreet);

            IsInPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsInPositionToEveryone);
            IsOutOfPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionToEveryone);

            IsInPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsInPositionPostflopToAllVpiped);
            IsOutOfPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionPostflopToAllVpiped);

            IsFirstPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstPlayersActionOnStreet);
            IsLastPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastPlayersActionOnStreet);


            // M wins if either bound is stored in M. For example, Pars holding only
            // AmountInMRight=20 makes IsBetSizeInM true, and BetSizeRange then loads left from the
            // default and right as 20.
            IsBetSizeInM = model.Pars.ContainsKey(ActionParameters.AmountInMLeft) || model.Pars.ContainsKey(ActionParameters.AmountInMRight);
            // With no M key, BB is chosen even when no BB key exists either, so a new model edits
            // bet size in BB.
            IsBetSizeInBB = !IsBetSizeInM;

            PostedStraddle = model.Pars.ContainsKey(ActionParameters.PostedStraddle);
            // When the model carries both straddle keys, only PostedStraddle is loaded from it.
            if (!PostedStraddle)
            {
                NotPostedStraddle = model.Pars.ContainsKey(ActionParameters.NotPostedStraddle);
            }
               
            // Same precedence as the straddle pair: IsLimp is read first, and IsNotLimp only when
            // IsLimp is false.
            IsLimp = model.Pars.ContainsKey(ActionParameters.IsLimp);
            if (!IsLimp)
            {
                IsNotLimp = model.Pars.ContainsKey(ActionParameters.IsNotLimp);
            }

            // The range is loaded from the key pair matching the unit just chosen, so GetModel
            // writes it back under the same pair.
            if (IsBetSizeInBB)
            {
                BetSizeRange = CreateRange(model, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            }
            else
            {
                BetSizeRange = CreateRange(model, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            }

            BetSizeToPotRange = CreateRange(model, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            BetSizeToInitialPotOnStreetRange = CreateRange(model, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            // Default 0 to 1 here means a saved right bound of 1 is dropped as default, and a
            // missing right key loads as 1.
            BetSizeToEffStackRange = CreateRange(model, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight, new Range(0, 1));
            // Set after CreateRange, because CreateRange has no parameter for the infinity option.
            BetSizeToEffStackRange.IsRightInfinityPossible = false;
            BetSizeToPrevVillActionRange = CreateRange(model, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);


            // The remaining parameters follow the same rules as above: flags from key presence,
            // ranges from CreateRange with per-side defaults.
            IsHero = model.Pars.ContainsKey(ActionParameters.IsHeroByNickname);

            PotBeforeActionRange = CreateRange(model, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);

            StacksizeToInitialPotRange = CreateRange(model, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);

            // Same unit rule as bet size: any StacksizeInM key selects M; otherwise BB.
            IsStacksizeInM = model.Pars.ContainsKey(ActionParameters.StacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.StacksizeInMRight);
            IsStacksizeInBB = !IsStacksizeInM;
            if (IsStacksizeInBB)
            {
                StacksizeRange = CreateRange(model, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            }
            else
            {
                StacksizeRange = CreateRange(model, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            }


            // Effective stack unit chosen the same way, from the EffStacksizeInM keys.
            IsEffStacksizeInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeInMRight);
            IsEffStacksizeInBB = !IsEffStacksizeInM;
            if (IsEffStacksizeInBB)
            {
                EffStacksizeRange = CreateRange(model, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            }
            else
            {
                EffStacksizeRange = CreateRange(model, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            }

            EffStacksizeToPotRange = CreateRange(model, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            EffStacksizeToPrevVillActionRange = CreateRange(model, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            EffStacksizeToInitialPotRange = CreateRange(model, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            // Effective stack among VPIP players: the unit comes from its M keys, then the
            // matching pair fills EffStacksizeAmonthVpipedRange.
            IsEffStacksizeAmongVpipedInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMRight);
            IsEffStacksizeAmongVpipedInBB = !IsEffStacksizeAmongVpipedInM;
            if (IsEffStacksizeAmongVpipedInBB)
            {
                EffStacksizeAmonthVpipedRange = CreateRange(model, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            }
            else
            {
                EffStacksizeAmonthVpipedRange = CreateRange(model, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            }

            // Both all-in flags are loaded independently, so a model with both keys shows both
            // set.
            OnlyAllin = model.Pars.ContainsKey(ActionParameters.OnlyAllin);
            ExcludeAllIn = model.Pars.ContainsKey(ActionParameters.ExcludeAllin);

            IsReg = model.Pars.ContainsKey(ActionParameters.IsReg);
            IsFish = model.Pars.ContainsKey(ActionParameters.IsFish);
            IsFishOrAtLeastOneRegLeft = model.Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);

            IsHeroInHand = model.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand);
            IsNotHero = model.Pars.ContainsKey(ActionParameters.IsNotHeroByNickname);
            // DisableRightInfinity is chained on the returned RangeViewModel and its result is
            // stored, so the change handler attached in CreateRange stays on the stored object.
            PlayersLeftInHand = CreateRange(model, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight, new Range(2, 10)).DisableRightInfinity();


            // Hooked after StatRanges was replaced above, so the handler is on the current list's
            // Items collection.
            StatRanges.Items.CollectionChanged += UpdateIsDefaultIfListChanged;


            // Compared against the raw model.Type rather than FilterActionType.
            IsCall = model.Type == ActionTypes.Call;


            // Cleared before the final UpdateIsDefault call, or that call would return early and
            // IsDefault would keep its old value.
            settingProperties = false;
            UpdateIsDefault();    
        }

        /// <summary>
        /// Writes the editor state into the given model: type, player flag, positions, stat ranges
        /// and player id are assigned directly, and Pars is rebuilt from scratch through the two
        /// helper methods below.
        /// </summary>
        public override ActionInFilter GetModel(ActionInFilter model)
        {
            // Reverses the combination done in SetModel: the filter action type becomes
            // model.Type, and IsHerosAction becomes IsPlayersAction.
            model.Type = FilterActionTypesHelper.GetActionType(FilterActionType);
            model.IsPlayersAction = IsHerosAction;

            // Both child view models produce fresh model objects that replace the model's existing
            // positions and stat ranges.
            model.Positions = Positions.GetModel();
            model.StatRanges = StatRanges.GetModel();

            model.IsStatRangesAppliedToLeftVillains = IsStatRangesAppliedToLeftVillains;
            model.PlayerId = PlayerId;


            // Clearing first means only parameters set in the current state remain. A flag
            // switched off, or a range moved back to its default, leaves no stale key behind.
            model.Pars.Clear();

            // Only true flags add a key, which matches SetModel reading flags by key presence.
            AddFlagParameter(IsFirstNonFoldActionOnStreet, ActionParameters.IsFirstNonFoldActionOnStreet);
            AddFlagParameter(IsLastNonFoldActionOnStreet, ActionParameters.IsLastNonFoldActionOnStreet);
            AddFlagParameter(IsFirstPlayersActionOnStreet, ActionParameters.IsFirstPlayersActionOnStreet);
            AddFlagParameter(IsLastPlayersActionOnStreet, ActionParameters.IsLastPlayersActionOnStreet);
            AddFlagParameter(IsFirstRaiseOnStreet, ActionParameters.IsFirstRaiseOnStreet);

            AddFlagParameter(IsInPositionToEveryone, ActionParameters.IsInPositionToEveryone);
            AddFlagParameter(IsOutOfPositionToEveryone, ActionParameters.IsOutOfPositionToEveryone);
            AddFlagParameter(IsInPositionToPlayersVpiped, ActionParameters.IsInPositionPostflopToAllVpiped);
            AddFlagParameter(IsOutOfPositionToPlayersVpiped, ActionParameters.IsOutOfPositionPostflopToAllVpiped);

            AddFlagParameter(PostedStraddle, ActionParameters.PostedStraddle);
            AddFlagParameter(NotPostedStraddle, ActionParameters.NotPostedStraddle);
            AddFlagParameter(IsLimp, ActionParameters.IsLimp);
            AddFlagParameter(IsNotLimp, ActionParameters.IsNotLimp);
            // Only the selected unit's pair is written. For example, with IsBetSizeInBB true and
            // range 2 to infinity, only AmountInBBLeft=2 is stored, and a later load picks BB
            // again because no M key exists.
            if (IsBetSizeInBB)
            {
                AddRangeParameters(BetSizeRange, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            }
            else
            {
                AddRangeParameters(BetSizeRange, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            }
            AddRangeParameters(BetSizeToPotRange, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            // Written against its 0 to 1 default, so (0, 0.5) stores only
            // BetSizeToEffStackRight=0.5.
            AddRangeParameters(BetSizeToEffStackRange, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            AddRangeParameters(BetSizeToInitialPotOnStreetRange, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            AddRangeParameters(BetSizeToPrevVillActionRange, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            if (IsStacksizeInBB)
            {
                AddRangeParameters(StacksizeRange, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            }
            else
            {
                AddRangeParameters(StacksizeRange, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            }
            AddRangeParameters(StacksizeToInitialPotRange, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            if (IsEffStacksizeInBB)
            {
                AddRangeParameters(EffStacksizeRange, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            }
            else
            {
                AddRangeParameters(EffStacksizeRange, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            }
            if (IsEffStacksizeAmongVpipedInBB)
            {
                AddRangeParameters(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            }
            else
            {
                AddRangeParameters(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            }
            AddRangeParameters(EffStacksizeToPotRange, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            AddRangeParameters(EffStacksizeToPrevVillActionRange, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            AddRangeParameters(EffStacksizeToInitialPotRange, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
            // Compared against the 2 to 10 default set in SetModel: a range of 3 to 10 stores only
            // PlayersLeftInHandLeft=3.
            AddRangeParameters(PlayersLeftInHand, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);
            AddFlagParameter(OnlyAllin, ActionParameters.OnlyAllin);
            AddFlagParameter(ExcludeAllIn, ActionParameters.ExcludeAllin);
            AddFlagParameter(IsFish, ActionParameters.IsFish);
            AddFlagParameter(IsReg, ActionParameters.IsReg);
            AddFlagParameter(IsFishOrAtLeastOneRegLeft, ActionParameters.IsFishOrAtLeast2RegsLeft);

            // Hero flags are written last. Order does not matter to SetModel, which looks keys up
            // by name.
            AddFlagParameter(IsHero, ActionParameters.IsHeroByNickname);
            AddFlagParameter(IsNotHero, ActionParameters.IsNotHeroByNickname);
            AddFlagParameter(IsHeroInHand, ActionParameters.IsHeroLeftInHand);
            return model;
        }

        /// <summary>
        /// Adds the key with value 1.0 to base.Model.Pars when the flag is true; otherwise adds
        /// nothing, so a false flag is stored as an absent key.
        /// </summary>
        private void AddFlagParameter(bool isSet, ActionParameters parameter)
        {
            if (isSet)
            {
                base.Model.Pars.Add(parameter, 1.0);
            }
        }

        /// <summary>
        /// Stores each bound separately, and only when it differs from the range's own default. An
        /// untouched side stays absent and loads back as the default through CreateRange.
        /// </summary>
        private void AddRangeParameters(RangeViewModel range, ActionParameters leftParameter, ActionParameters rightParameter)
        {
            // Compared with a tolerance of 0.000001, so a left bound of 0.0000005 against a
            // default of 0 counts as default and is not stored.
            if (!range.Left.IsAlmostEqual(range.DefaultValue.Left, 0.000001))
            {
                base.Model.Pars.Add(leftParameter, range.Left);
            }
            if (!range.Right.IsAlmostEqual(range.DefaultValue.Right, 0.000001))
            {
                base.Model.Pars.Add(rightParameter, range.Right);
            }
        }


        /// <summary>
        /// Rebuilds the model from the current properties and asks it whether it is default. Called
        /// from every change handler, and once at the end of SetModel.
        /// </summary>
        public void UpdateIsDefault()
        {
            // Skips all work during SetModel; the final call there does the single evaluation.
            if (settingProperties)
            {
                return;
            }

            // Each call runs the full GetModel, clearing and re-adding every parameter.
            bool isDefault = GetModel().IsDefault();
            // Assigns only on a real change. IsDefault's setter raises PropertyChanged, which
            // calls back into this method; the second pass finds equal values and stops.
            if (isDefault != IsDefault)
            {
                this.IsDefault = isDefault;
            }
        }

        /// <summary>
        /// Fires on any Positions dialog property change. The event details are ignored.
        /// </summary>
        private void UpdateIsDefaultIfPositionsChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Fires on any add, remove, replace or reset of the stat range items.
        /// </summary>
        private void UpdateIsDefaultIfListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Fires for this object's own notifying properties, including IsSelected and IsDefault
        /// itself.
        /// </summary>
        private void UpdateIsDefaultIfPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }


        /// <summary>
        /// Builds a range editor from a pair of Pars keys, taking each missing bound from the
        /// default. For example, with AmountToPotLeft=0.5 stored and no right key, the result is
        /// 0.5 to the default right bound.
        /// </summary>
        private RangeViewModel CreateRange(ActionInFilter actionInFilter, ActionParameters leftParameter, ActionParameters rightParameter, Range defaultRange = null)
        {
            // A null default means the zero-to-infinity range. Callers pass explicit ranges only
            // for bet-to-effective-stack and players-left.
            defaultRange = defaultRange ?? Range.ZeroToInfInstance;

            // Each side is looked up on its own, so a model may store just one bound.
            double left;
            if (!actionInFilter.Pars.TryGetValue(leftParameter, out left))
            {
                left = defaultRange.Left;
            }

            double right;
            if (!actionInFilter.Pars.TryGetValue(rightParameter, out right))
            {
                right = defaultRange.Right;
            }

            // The default range goes with the view model, and AddRangeParameters compares against
            // range.DefaultValue when saving.
            RangeViewModel rangeViewModel = new RangeViewModel(new Range(left, right), defaultRange, null);
            // Every range built here refreshes IsDefault when any of its properties change, once
            // loading is over.
            rangeViewModel.PropertyChanged += UpdateIsDefaultIfRangeChanged;
            return rangeViewModel;
        }

        /// <summary>
        /// Shared handler for all RangeViewModels created by CreateRange. The sender is not
        /// inspected.
        /// </summary>
        private void UpdateIsDefaultIfRangeChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }
    }

}
