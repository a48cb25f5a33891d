using System;
using System.Collections.Generic;
using System.Linq;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public partial class HudViewLogical
    {
        /// <summary>
        /// Lays the HUD out for a hand: the profile's stat panels of each player whose display
        /// options hit, the menu, and the last showdown when there is one.
        /// </summary>
        public HudViewLogical(HudData hudData, HudTableArea hudArea, ISwitchProfileDialogObserver switchProfileDialogObserver)
        {
            _hudData = hudData ?? throw new ArgumentNullException(nameof(hudData));
            _hudArea = hudArea;
            _session = hudData.TableHudManager?.Log ?? LogSessions.Hud;
            _statisticsDataProvider = Workflow.Get<IPlayerStatisticsDataProvider>();
            _playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
            _tablesPsdCache = Workflow.Get<TablesPsdCache>();
            _preflopChartsDetectionManager = Workflow.Get<PreflopChartsDetectionManager>();
            _noteGroups = new List<NoteGroup>();
            DisplayDataChangedEventAggregator = new DisplayDataChangedEventAggregator();
            PlayerStacksizeDataChangedEventAggregator = new PlayerStacksizeDataChangedEventAggregator();

            var hand = hudData.Hand;
            var hero = hudData.PlayerOnPrefferedSeat;
            // The hero's seat minus the preferred seat, or 0 with no hero. For example, hero in
            // seat 5 with preferred seat 2 gives 3.
            Offset = hero == null ? 0 : hero.SeatNmb - ConfigRooms.I.GetPreferedSeat(hand.TableSize, hand.Room);

            var subscription = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);
            // && binds before ||. Licensed means an active subscription whose end date is still
            // ahead, or an active trial. Otherwise restrictions apply.
            var isLicensed = subscription != null && subscription.IsActive && subscription.DateEnds > DateTime.Now
                || LicenseProvider.TrialInfoAnswer?.TrialInfo(LicenseProvider.Decryptor)?.IsActive == true;
            _viewContext = new StatisticsViewContext
            {
                IsHud = true,
                IsReplayer = hudData.HandSource == HandSources.Replayer,
                IsLive = hand.IsLive,
                IsAnonimousTable = hand.IsAnonimousTable,
                IsDynamicHudEnabled = hand.IsDynamic || hand.IsLive,
                IsRestrictionsApplied = !isLicensed,
                IsPreflopChartsRestricted = !subscription?.IsSymmetric ?? true,
                TableHudManager = hudData.TableHudManager,
                HeroPlayer = hero?.Nickname.ToNicknameRoom(hand.Room) ?? default(NicknameRoom),
                NoteGroups = _noteGroups
            };

            // Stat panels are built for every player even without a table area. Only the menu and
            // the showdown need the area.
            foreach (var player in hand.Players)
                AddPlayerStatPageItems(player, hudData);

            if (hudArea == null)
                return;

            var menuParams = new HudDeltaParams(hand.Room, hand.TableSize, hudData.GameType, 0, Guid.Empty, _viewContext.IsReplayer);
            var menuPosition = HudDeltaHelper.GetPosition(menuParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
            AddLogicalChild(new HudMenuLogical(_viewContext)
            {
                GameType = hudData.GameTypeOption,
                HudProfileId = hudData.HudProfile.Id,
                ISwitchProfileDialogObserver = switchProfileDialogObserver,
                HudDeltaParams = menuParams,
                TableHwnd = hudData.TableHwnd,
                IsReplayer = _viewContext.IsReplayer
            }.WithMargin(menuPosition.X, menuPosition.Y).AlignTopLeft());

            if (hudData.ShowdownHudInfo != null)
                AddShowdownHudInfo(hudData.ShowdownHudInfo, hudData, hudArea);
        }

        /// <summary>
        /// The hero gets only the panels shown on the hero; other panels show when their display
        /// options hit the hand at its start, or its start and the player's actions so far.
        /// </summary>
        void AddPlayerStatPageItems(PlayerInHand player, HudData hudData)
        {
            // The hero is matched by nickname against the player on the preferred seat.
            var isHero = player.Nickname == hudData.PlayerOnPrefferedSeat?.Nickname;
            var viewContext = _viewContext.Clone(x => x.IsHudOnHero = isHero).WithPlayer(player.Nickname.ToNicknameRoom(hudData.Hand.Room))
                .TableStatsMode(hudData.IsInTableStatsMode(player.Nickname));
            // Null when the player has no dynamic display data.
            var displayData = hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == player.Nickname);
            StatisticsViewData statsViewData = null;

            foreach (var statPageItem in hudData.HudProfile.Popup.GetAllStatPageItems())
            {
                if (isHero && !statPageItem.ShowOnHero())
                    continue;

                if (viewContext.IsStatisticsProhibited && !statPageItem.ShouldBeShownIfStatisticsProhibited)
                    continue;

                // Statistics are fetched at most once per player, and only after a panel passes
                // the hero and prohibition checks.
                statsViewData = statsViewData ?? GetStatisticsViewData(player, hudData, viewContext.IsTableStatsMode);
                var options = statPageItem.DisplayOptions;
                // Panels without options always show. In a hand still in its initial state, only
                // the start conditions are tested. A later hand must pass the initial options and
                // also the dynamic options against the player's display data. A missing
                // ContentFilterId counts as 0.
                if (options != null && !(hudData.Hand.IsInInitialState
                        ? DisplayOptionsHelper.HitsOnHandStart(hudData.Hand, player, hudData.PlayerOnPrefferedSeat, options, statsViewData.HandsCount,
                            !statsViewData.IsReg, statsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0)
                        : DisplayOptionsHelper.HitsInitialOptions(hudData.Hand, player, hudData.PlayerOnPrefferedSeat, options, statsViewData.HandsCount,
                            !statsViewData.IsReg, statsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0)
                          && DisplayOptionsHelper.HitsDynamicOptions(options, displayData)))
                    continue;

                AddStatPageItem(statPageItem, player, hudData, statsViewData, viewContext);
            }
        }
    }
}
