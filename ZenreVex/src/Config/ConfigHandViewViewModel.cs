/*
 * Backs a settings page for how a poker hand is displayed. SetModel copies a ConfigHandView into
 * bindable properties and color pickers, the page edits them, and GetModel copies them back into a
 * model. Every edit rebuilds a live preview: the constructor hooks OnPropertyChanged, each
 * picker's SelectedColorChanged is hooked to OnColorPickerChanged, and both call UpdateView.
 * UpdateView parses a fixed sample hand history on a worker task and builds a HandView from the
 * current settings. Hand, the preview itself, is the one property whose change does not start
 * another rebuild.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// View model for the hand-view settings, filled from and written back to a ConfigHandView,
    /// with a preview Hand kept in step with the current values.
    /// </summary>
    public class ConfigHandViewViewModel : ConfigViewModelBase<ConfigHandView>
    {
        /// <summary>
        /// The handler is attached before the first UpdateView, so the initial preview is requested
        /// here and any later assignment, including the whole batch in SetModel, requests another.
        /// </summary>
        public ConfigHandViewViewModel()
        {
            PropertyChanged += OnPropertyChanged;
            UpdateView();
        }

        #region Public properties

        public List<double> AvailableFontSizes { get; set; }
        public List<double> AvailableCardSizes { get; set; }

        /// <summary>
        /// Each property below stores the value and calls RaisePropertyChanged without comparing it
        /// to the old one, so assigning an equal value still notifies and, through
        /// OnPropertyChanged, still rebuilds the preview.
        /// </summary>
        public ColorPickerViewModel BackgroundColor
        {
            get => backgroundColor;
            set
            {
                backgroundColor = value;
                RaisePropertyChanged(nameof(BackgroundColor));
            }
        }

        public ColorPickerViewModel PotColor
        {
            get => potColor;
            set
            {
                potColor = value;
                RaisePropertyChanged(nameof(PotColor));
            }
        }

        public ColorPickerViewModel InfoColor
        {
            get => infoColor;
            set
            {
                infoColor = value;
                RaisePropertyChanged(nameof(InfoColor));
            }
        }

        public ColorPickerViewModel GroupColor
        {
            get => groupColor;
            set
            {
                groupColor = value;
                RaisePropertyChanged(nameof(GroupColor));
            }
        }

        public ColorPickerViewModel HeartsColor
        {
            get => heartsColor;
            set
            {
                heartsColor = value;
                RaisePropertyChanged(nameof(HeartsColor));
            }
        }

        public ColorPickerViewModel SpadesColor
        {
            get => spadesColor;
            set
            {
                spadesColor = value;
                RaisePropertyChanged(nameof(SpadesColor));
            }
        }

        public ColorPickerViewModel DiamondsColor
        {
            get => diamondsColor;
            set
            {
                diamondsColor = value;
                RaisePropertyChanged(nameof(DiamondsColor));
            }
        }

        public ColorPickerViewModel ClubsColor
        {
            get => clubsColor;
            set
            {
                clubsColor = value;
                RaisePropertyChanged(nameof(ClubsColor));
            }
        }

        /// <summary>
        /// SetModel fills this map with one picker for each of the 11 positions, and GetModel reads
        /// every one of those keys with the indexer. A map assigned from outside that lacks a key
        /// makes GetModel throw KeyNotFoundException.
        /// </summary>
        public Dictionary<Positions, ColorPickerViewModel> PositionsColors
        {
            get => positionsColors;
            set
            {
                positionsColors = value;
                RaisePropertyChanged(nameof(PositionsColors));
            }
        }

        public double ActionFontSize
        {
            get => actionFontSize;
            set
            {
                actionFontSize = value;
                RaisePropertyChanged(nameof(ActionFontSize));
            }
        }

        public double HerosActionFontSize
        {
            get => herosActionFontSize;
            set
            {
                herosActionFontSize = value;
                RaisePropertyChanged(nameof(HerosActionFontSize));
            }
        }

        public double PotFontSize
        {
            get => potFontSize;
            set
            {
                potFontSize = value;
                RaisePropertyChanged(nameof(PotFontSize));
            }
        }

        public double GroupFontSize
        {
            get => groupFontSize;
            set
            {
                groupFontSize = value;
                RaisePropertyChanged(nameof(GroupFontSize));
            }
        }

        public double InfoFontSize
        {
            get => infoFontSize;
            set
            {
                infoFontSize = value;
                RaisePropertyChanged(nameof(InfoFontSize));
            }
        }

        public double StacksizeFontSize
        {
            get => stacksizeFontSize;
            set
            {
                stacksizeFontSize = value;
                RaisePropertyChanged(nameof(StacksizeFontSize));
            }
        }

        public double CardsSize
        {
            get => cardsSize;
            set
            {
                cardsSize = value;
                RaisePropertyChanged(nameof(CardsSize));
            }
        }

        /// <summary>
        /// The three amount flags are stored independently: setting one does not clear the others
        /// here.
        /// </summary>
        public bool IsAmountInBB
        {
            get => isAmountInBB;
            set
            {
                isAmountInBB = value;
                RaisePropertyChanged(nameof(IsAmountInBB));
            }
        }

        public bool IsAmountInChips
        {
            get => isAmountInChips;
            set
            {
                isAmountInChips = value;
                RaisePropertyChanged(nameof(IsAmountInChips));
            }
        }

        public bool DoNotShowAmount
        {
            get => doNotShowAmount;
            set
            {
                doNotShowAmount = value;
                RaisePropertyChanged(nameof(DoNotShowAmount));
            }
        }

        /// <summary>
        /// These three row-layout flags map to model members with different names;
        /// IsEveryActionInANewRow, for example, is saved as IsEveryActionInOneRow.
        /// </summary>
        public bool IsAllActionsInARow
        {
            get => isAllActionsInARow;
            set
            {
                isAllActionsInARow = value;
                RaisePropertyChanged(nameof(IsAllActionsInARow));
            }
        }

        public bool IsActionsInRoundPerRow
        {
            get => isActionsInRoundPerRow;
            set
            {
                isActionsInRoundPerRow = value;
                RaisePropertyChanged(nameof(IsActionsInRoundPerRow));
            }
        }

        public bool IsEveryActionInANewRow
        {
            get => isEveryActionInANewRow;
            set
            {
                isEveryActionInANewRow = value;
                RaisePropertyChanged(nameof(IsEveryActionInANewRow));
            }
        }

        public bool IsHerosActionBold
        {
            get => isHerosActionBold;
            set
            {
                isHerosActionBold = value;
                RaisePropertyChanged(nameof(IsHerosActionBold));
            }
        }

        public bool IsPotAboveBoardCards
        {
            get => isPotAboveBoardCards;
            set
            {
                isPotAboveBoardCards = value;
                RaisePropertyChanged(nameof(IsPotAboveBoardCards));
            }
        }

        public bool IsPotUnderBoardCards
        {
            get => isPotUnderBoardCards;
            set
            {
                isPotUnderBoardCards = value;
                RaisePropertyChanged(nameof(IsPotUnderBoardCards));
            }
        }

        /// <summary>
        /// This flag has no field in the model. SetModel derives it as neither above nor under, and
        /// GetModel writes nothing for it.
        /// </summary>
        public bool IsPotToTheRightOfBoardCards
        {
            get => isPotToTheRightOfBoardCards;
            set
            {
                isPotToTheRightOfBoardCards = value;
                RaisePropertyChanged(nameof(IsPotToTheRightOfBoardCards));
            }
        }

        public bool IsPotInScopes
        {
            get => isPotInScopes;
            set
            {
                isPotInScopes = value;
                RaisePropertyChanged(nameof(IsPotInScopes));
            }
        }

        /// <summary>
        /// Like the pot flag, this is derived in SetModel as neither above nor below the cards and
        /// is never written back by GetModel.
        /// </summary>
        public bool IsGroupdOnTheLeftOfCards
        {
            get => isGroupdOnTheLeftOfCards;
            set
            {
                isGroupdOnTheLeftOfCards = value;
                RaisePropertyChanged(nameof(IsGroupdOnTheLeftOfCards));
            }
        }

        public bool IsGroupAboveCards
        {
            get => isGroupAboveCards;
            set
            {
                isGroupAboveCards = value;
                RaisePropertyChanged(nameof(IsGroupAboveCards));
            }
        }

        public bool IsGroupBelowCards
        {
            get => isGroupBelowCards;
            set
            {
                isGroupBelowCards = value;
                RaisePropertyChanged(nameof(IsGroupBelowCards));
            }
        }

        public bool ShowEffStacksize
        {
            get => showEffStacksize;
            set
            {
                showEffStacksize = value;
                RaisePropertyChanged(nameof(ShowEffStacksize));
            }
        }

        /// <summary>
        /// Neither SetModel nor GetModel copies this value, so it is held only by this view model.
        /// </summary>
        public string ActionSeprator
        {
            get => actionSeprator;
            set
            {
                actionSeprator = value;
                RaisePropertyChanged(nameof(ActionSeprator));
            }
        }

        /// <summary>
        /// These setters pass the property name as a literal rather than nameof. A rename must also
        /// update the string, because OnPropertyChanged compares names.
        /// </summary>
        public ColorPickerViewModel CardsAbbreviationColor
        {
            get => cardsAbbreviationColor;
            set
            {
                cardsAbbreviationColor = value;
                RaisePropertyChanged("CardsAbbreviationColor");
            }
        }

        public bool ShowBlindsLevelBeforeCards
        {
            get => showBlindsLevelBeforeCards;
            set
            {
                showBlindsLevelBeforeCards = value;
                RaisePropertyChanged("ShowBlindsLevelBeforeCards");
            }
        }

        public bool ShowAnte
        {
            get => showAnte;
            set
            {
                showAnte = value;
                RaisePropertyChanged("ShowAnte");
            }
        }

        /// <summary>
        /// Setting the preview raises "Hand", which OnPropertyChanged skips. Without that check,
        /// each finished preview would request the next one, and the rebuilds would never stop.
        /// </summary>
        public HandView Hand
        {
            get => handView;
            set
            {
                handView = value;
                RaisePropertyChanged("Hand");
            }
        }

        public bool AutoReplay
        {
            get => autoReplay;
            set
            {
                autoReplay = value;
                RaisePropertyChanged("AutoReplay");
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Replaces every picker with a new instance hooked to OnColorPickerChanged, and assigns
        /// each scalar through its setter. All 35 assignments here go through RaisePropertyChanged,
        /// so loading a model can request 35 previews. Each of those parses the sample hand again.
        /// </summary>
        public override void SetModel(ConfigHandView model)
        {
            BackgroundColor = GetColorPicker(model.BackgroundColor);
            PotColor = GetColorPicker(model.PotColor);
            InfoColor = GetColorPicker(model.InfoColor);
            GroupColor = GetColorPicker(model.GroupColor);
            HeartsColor = GetColorPicker(model.HeartsColor);
            SpadesColor = GetColorPicker(model.SpadesColor);
            DiamondsColor = GetColorPicker(model.DiamondsColor);
            ClubsColor = GetColorPicker(model.ClubsColor);
            // The keys here are the same 11 that GetModel reads back, so the two methods must
            // change together.
            PositionsColors = new Dictionary<Positions, ColorPickerViewModel>
            {
                { Positions.UTG, GetColorPicker(model.UtgColor) },
                { Positions.UTG1, GetColorPicker(model.Utg1Color) },
                { Positions.UTG2, GetColorPicker(model.Utg2Color) },
                { Positions.MP, GetColorPicker(model.MpColor) },
                { Positions.MP1, GetColorPicker(model.Mp1Color) },
                { Positions.MP2, GetColorPicker(model.Mp2Color) },
                { Positions.CO, GetColorPicker(model.COColor) },
                { Positions.BTN, GetColorPicker(model.BtnColor) },
                { Positions.SB, GetColorPicker(model.SBColor) },
                { Positions.BB, GetColorPicker(model.BBColor) },
                { Positions.Straddle, GetColorPicker(model.StraddleColor) }
            };

            ActionFontSize = model.ActionFontSize;
            HerosActionFontSize = model.HerosActionFontSize;

            PotFontSize = model.PotFontSize;

            GroupFontSize = model.GroupFontSize;

            InfoFontSize = model.InfoFontSize;

            // The model's CardsWidth is shown as CardsSize.
            CardsSize = model.CardsWidth;
            StacksizeFontSize = model.StacksizeFontSize;
            ShowBlindsLevelBeforeCards = model.ShowBlindsLevelBeforeCards;
            IsAmountInBB = model.AmountInBB;
            // IsAmountInChips is loaded from AmountInDollars, and DoNotShowAmount from
            // ToNotShowAmount.
            IsAmountInChips = model.AmountInDollars;
            DoNotShowAmount = model.ToNotShowAmount;

            IsAllActionsInARow = model.IsAllActionInOneRow;
            IsEveryActionInANewRow = model.IsEveryActionInOneRow;
            IsActionsInRoundPerRow = model.IsOneActionRoundInOneRow;
            IsHerosActionBold = model.IsHerosActionBold;
            IsPotAboveBoardCards = model.IsPotAboveBoardCards;
            IsPotInScopes = model.IsPotInScopes;
            IsPotUnderBoardCards = model.IsPotUnderBoardCards;
            // Derived rather than stored: with above and under both false it is true; with above
            // true and under false it is false.
            IsPotToTheRightOfBoardCards = !model.IsPotUnderBoardCards && !model.IsPotAboveBoardCards;
            IsGroupAboveCards = model.IsGroupAboveBoardCards;
            IsGroupBelowCards = model.IsGroupUnderBoardCards;
            // Same rule as the pot: with above and under both false, the group is treated as left
            // of the cards.
            IsGroupdOnTheLeftOfCards = !model.IsGroupAboveBoardCards && !model.IsGroupUnderBoardCards;
            ShowAnte = model.ShowAnte;
            ShowEffStacksize = model.ShowEffStacksize;
            // The abbreviation color gets a hooked picker too, so changing it refreshes the
            // preview like the suit and position colors do.
            CardsAbbreviationColor = GetColorPicker(model.CardsAbbreviationForeground);
            AutoReplay = model.AutoReplay;
        }

        /// <summary>
        /// Writes into the model passed in and returns that same instance. Colors come from each
        /// picker's SelectedColor, so a color changed inside a picker is saved even though the
        /// picker property itself was never reassigned. It dereferences every picker and the
        /// position map, so it relies on SetModel having filled them.
        /// </summary>
        public override ConfigHandView GetModel(ConfigHandView model)
        {
            model.BackgroundColor = BackgroundColor.SelectedColor;
            model.PotColor = PotColor.SelectedColor;

            model.ActionFontSize = ActionFontSize;
            model.HerosActionFontSize = HerosActionFontSize;
            model.PotFontSize = PotFontSize;

            model.InfoColor = InfoColor.SelectedColor;

            model.GroupFontSize = GroupFontSize;
            model.GroupColor = GroupColor.SelectedColor;

            model.HeartsColor = HeartsColor.SelectedColor;
            model.SpadesColor = SpadesColor.SelectedColor;
            model.DiamondsColor = DiamondsColor.SelectedColor;
            model.ClubsColor = ClubsColor.SelectedColor;

            // The indexer throws if PositionsColors lacks any of these keys.
            model.UtgColor = PositionsColors[Positions.UTG].SelectedColor;
            model.Utg1Color = PositionsColors[Positions.UTG1].SelectedColor;
            model.Utg2Color = PositionsColors[Positions.UTG2].SelectedColor;
            model.MpColor = PositionsColors[Positions.MP].SelectedColor;
            model.Mp1Color = PositionsColors[Positions.MP1].SelectedColor;
            model.Mp2Color = PositionsColors[Positions.MP2].SelectedColor;
            model.COColor = PositionsColors[Positions.CO].SelectedColor;
            model.BtnColor = PositionsColors[Positions.BTN].SelectedColor;
            model.SBColor = PositionsColors[Positions.SB].SelectedColor;
            model.BBColor = PositionsColors[Positions.BB].SelectedColor;
            model.StraddleColor = PositionsColors[Positions.Straddle].SelectedColor;

            model.InfoFontSize = InfoFontSize;
            model.CardsWidth = CardsSize;
            model.StacksizeFontSize = StacksizeFontSize;

            model.ShowBlindsLevelBeforeCards = ShowBlindsLevelBeforeCards;

            model.AmountInBB = IsAmountInBB;
            // Saved under the model's dollar-named flag, the same mapping SetModel reads.
            model.AmountInDollars = IsAmountInChips;
            model.ToNotShowAmount = DoNotShowAmount;

            model.IsAllActionInOneRow = IsAllActionsInARow;
            model.IsEveryActionInOneRow = IsEveryActionInANewRow;
            model.IsOneActionRoundInOneRow = IsActionsInRoundPerRow;

            model.IsHerosActionBold = IsHerosActionBold;

            // There is no write for "pot to the right" or "group on the left". Those choices are
            // saved only as both of their above and under flags being false, which is the rule
            // SetModel uses to recover them.
            model.IsPotAboveBoardCards = IsPotAboveBoardCards;
            model.IsPotInScopes = IsPotInScopes;
            model.IsPotUnderBoardCards = IsPotUnderBoardCards;

            model.IsGroupAboveBoardCards = IsGroupAboveCards;
            model.IsGroupUnderBoardCards = IsGroupBelowCards;

            model.ShowAnte = ShowAnte;
            model.ShowEffStacksize = ShowEffStacksize;

            model.CardsAbbreviationForeground = CardsAbbreviationColor.SelectedColor;
            model.AutoReplay = AutoReplay;

            return model;
        }

        /// <summary>
        /// Subscribing here lets an edit made inside a picker reach UpdateView, which
        /// OnPropertyChanged alone would miss because the picker property is not reassigned.
        /// </summary>
        private ColorPickerViewModel GetColorPicker(string color)
        {
            var colorPicker = new ColorPickerViewModel(color);
            colorPicker.SelectedColorChanged += OnColorPickerChanged;

            return colorPicker;
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Backing fields for the properties above. Every picker is replaced wholesale by SetModel
        /// rather than updated in place.
        /// </summary>
        private ColorPickerViewModel backgroundColor;
        private ColorPickerViewModel potColor;
        private ColorPickerViewModel infoColor;
        private ColorPickerViewModel groupColor;
        private ColorPickerViewModel heartsColor;
        private ColorPickerViewModel spadesColor;
        private ColorPickerViewModel diamondsColor;
        private ColorPickerViewModel clubsColor;
        private Dictionary<Positions, ColorPickerViewModel> positionsColors;

        private double actionFontSize;
        private double herosActionFontSize;
        private double potFontSize;
        private double groupFontSize;
        private double infoFontSize;
        private double stacksizeFontSize;

        private double cardsSize;

        private bool isAmountInBB;
        private bool isAmountInChips;
        private bool doNotShowAmount;

        private bool isAllActionsInARow;
        private bool isActionsInRoundPerRow;
        private bool isEveryActionInANewRow;

        private bool isHerosActionBold;

        private bool isPotAboveBoardCards;
        private bool isPotUnderBoardCards;
        /// <summary>
        /// Set only by SetModel's derivation or by the page; no model field holds it.
        /// </summary>
        private bool isPotToTheRightOfBoardCards;
        private bool isPotInScopes;

        private bool isGroupdOnTheLeftOfCards;
        private bool isGroupAboveCards;
        private bool isGroupBelowCards;

        private bool showEffStacksize;

        private string actionSeprator;

        private ColorPickerViewModel cardsAbbreviationColor;

        private bool showBlindsLevelBeforeCards;
        private bool showAnte;

        /// <summary>
        /// Backing field for the preview, which UpdateView replaces each time it finishes.
        /// </summary>
        private HandView handView;

        private bool autoReplay;

        #endregion

        #region Private methods

        /// <summary>
        /// Rebuilds the preview from a fixed sample hand. It is async void, so callers cannot await
        /// it, and overlapping calls can finish in any order, with the last one to finish setting
        /// Hand. GetModel is read inside the final callback, after parsing, so each preview
        /// reflects the settings at build time rather than at request time.
        /// </summary>
        private async void UpdateView()
        {
            // Fixed sample hand history used only as preview content; the player and group passed
            // to the builder below refer to it.
            var hh =
                "PokerStars Hand #111013460695: Tournament #858085477, $193.52+$6.48 USD Hold'em No Limit - Level II (15/30) - 2014/01/30 15:37:59 ET\r\nTable '858085477 1' 6-max Seat #6 is the button\r\nSeat 1: PlayerAlpha (450 in chips) \r\nSeat 2: PlayerBravo (672 in chips) \r\nSeat 3: PlayerCharlie (502 in chips) \r\nSeat 4: PlayerDelta (564 in chips) \r\nSeat 5: PlayerEcho (372 in chips) \r\nSeat 6: PlayerFoxtrot (440 in chips) \r\nPlayerAlpha: posts the ante 3\r\nPlayerBravo: posts the ante 3\r\nPlayerCharlie: posts the ante 3\r\nPlayerDelta: posts the ante 3\r\nPlayerEcho: posts the ante 3\r\nPlayerFoxtrot: posts the ante 3\r\nPlayerAlpha: posts small blind 15\r\nPlayerBravo: posts big blind 30\r\n*** HOLE CARDS ***\r\nPlayerCharlie: folds \r\nPlayerDelta: folds \r\nPlayerEcho: folds \r\nPlayerFoxtrot: raises 30 to 60\r\nPlayerAlpha: folds \r\nPlayerBravo: calls 30\r\n*** FLOP *** [3s Js Kh]\r\nPlayerBravo: checks \r\nPlayerFoxtrot: bets 60\r\nPlayerBravo: calls 60\r\n*** TURN *** [3s Js Kh] [3c]\r\nPlayerBravo: checks \r\nPlayerFoxtrot: checks \r\n*** RIVER *** [3s Js Kh 3c] [2d]\r\nPlayerBravo: checks \r\nPlayerFoxtrot: bets 110\r\nPlayerBravo: calls 110\r\n*** SHOW DOWN ***\r\nPlayerFoxtrot: shows [Tc 8c] (a pair of Threes)\r\nPlayerBravo: shows [Jc 7c] (two pair, Jacks and Threes)\r\nPlayerBravo collected 493 from pot\r\n*** SUMMARY ***\r\nTotal pot 493 | Rake 0 \r\nBoard [3s Js Kh 3c 2d]\r\nSeat 1: PlayerAlpha (small blind) folded before Flop\r\nSeat 2: PlayerBravo (big blind) showed [Jc 7c] and won (493) with two pair, Jacks and Threes\r\nSeat 3: PlayerCharlie folded before Flop (didn't bet)\r\nSeat 4: PlayerDelta folded before Flop (didn't bet)\r\nSeat 5: PlayerEcho folded before Flop (didn't bet)\r\nSeat 6: PlayerFoxtrot (button) showed [Tc 8c] and lost with a pair of Threes\r\n";

            ParseAndProcess.Hand handToShow = null;
            // Parsing runs on a task started by Task.Factory.StartNew, which keeps it off the
            // calling thread; the continuation uses the result.
            handToShow = await Task<ParseAndProcess.Hand>.Factory.StartNew(() =>
            {
                var parsedHand =
                    ParseAndProcess.Hand.FromHandHistory(hh, null, null, null, false);
                // The parsed hand gets a tournament, non-cash game type with Id 1 before it is
                // handed to the view.
                parsedHand.GameTypeOption = new GameTypeOption()
                {
                    Id = 1,
                    GameType = new GameType()
                    {
                        IsTourney = true,
                        IsCash = false
                    }
                };
                return parsedHand;
            });

            // Building and assigning Hand goes through DispatcherHelper.InvokeIfNotSTA at Normal
            // priority, so the preview object is created inside that callback.
            Common.DispatcherHelper.InvokeIfNotSTA(() =>
            {
                // Views the sample from the player PlayerFoxtrot, attaches a group whose
                // abbreviation is "Top Pair", passes false to AssignReplayer, and styles
                // everything with the settings GetModel returns at this moment.
                Hand = new HandView(HandViewProps.Create(handToShow)
                    .Player("PlayerFoxtrot")
                    .Group(new FilterGroup
                    {
                        Abbreviation = "Top Pair"
                    })
                    .AssignReplayer(false)
                    .Config(GetModel())
                    .Build());
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Every notification except Hand triggers a rebuild; excluding Hand is what stops
        /// UpdateView's own assignment from starting another one.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName != nameof(Hand))
            {
                UpdateView();
            }
        }

        /// <summary>
        /// The color argument is ignored, because GetModel reads each picker's SelectedColor during
        /// the rebuild.
        /// </summary>
        private void OnColorPickerChanged(string color)
        {
            UpdateView();
        }

        #endregion
    }
}
