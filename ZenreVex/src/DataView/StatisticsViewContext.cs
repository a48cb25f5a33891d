using System;
using System.Collections.Generic;
using System.Linq;
using ClientServerCommon;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Where a statistics view is shown (HUD, popup, replayer, report...), which decides the settings
    /// it reads and the restrictions it applies, and the table, hero and profile it belongs to.
    /// </summary>
    public class StatisticsViewContext
    {
        public bool IsHud;
        public bool IsInnerPopup;
        public bool IsMainPopup;
        public bool IsAssignedPopup;
        public bool IsStatsPopup;
        public bool IsOpenedFromPlayersList;
        public bool IsReplayer;
        public bool IsLive;
        public bool IsAnonimousTable;
        public bool IsHudOnHero;
        public bool IsTableStatsMode;
        public bool IsStatisticsProhibited;
        public bool IsRestrictionsApplied;
        public bool IsPreflopChartsRestricted;
        public bool IsDynamicHudEnabled;
        public bool IsHerosStatisticsMode;
        public bool IsRangeResearchReport;
        public bool IsRangeResearchSingleStatReport;
        public RangeReport RangeReseachReport;
        public Filter RangeResearchReportCustomFilter;
        public PlayerStatisticsData TablePsd;
        public NicknameRoom Player;
        public NicknameRoom HeroPlayer;
        public PopupProfile PopupProfile;
        public TableHudManager TableHudManager;
        public List<NoteGroup> NoteGroups;

        /// <summary>
        /// A copy of this context with the changes applied to the copy in order.
        /// </summary>
        public StatisticsViewContext Clone(params Action<StatisticsViewContext>[] changes)
        {
            var clone = (StatisticsViewContext)MemberwiseClone();
            foreach (var change in changes)
                change(clone);
            return clone;
        }

        public StatisticsViewContext WithPlayer(NicknameRoom player)
        {
            Player = player;
            return this;
        }

        public StatisticsViewContext TableStatsMode(bool isTableStatsMode)
        {
            IsTableStatsMode = isTableStatsMode;
            return this;
        }

        /// <summary>
        /// Whether the licence lists the pack; without a licence answer no pack is purchased.
        /// </summary>
        public bool IsPackPurchased(string packId)
        {
            return LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor)?.PurchasedPacksIds?.Contains(packId) == true;
        }
    }
}
