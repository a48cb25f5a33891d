using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A saved range-research report: which players it covers (game type, room, alias, colour marker,
    /// reg/fish, expression, base stats) and the custom filter or popup whose stats it builds.
    /// </summary>
    [ProtoContract]
    public class RangeReport : MultiEntity
    {
        /// <summary>
        /// The filter the report is built for instead of a popup's stats, or null.
        /// </summary>
        [ProtoMember(1)]
        public Filter CustomFilter;
        [ProtoMember(2)]
        public Popup CustomPopup;
        [ProtoMember(3)]
        public int GameTypeOptionId;
        [ProtoMember(4)]
        public Rooms? Room;
        [ProtoMember(5)]
        public int PopupProfileId;
        [ProtoMember(6)]
        public int AliasId;
        [ProtoMember(7)]
        public Guid ColorMarkerId;
        [ProtoMember(8)]
        public bool IsReg;
        [ProtoMember(9)]
        public bool IsFish;
        [ProtoMember(10)]
        public string Expression;
        [ProtoMember(11)]
        public BaseStatsRange BaseStatsRange = new BaseStatsRange();

        public bool IsCustomFilterReport => CustomFilter != null;
        public bool IsCustomPopupReport => CustomPopup != null;

        /// <summary>
        /// The custom filter, or the filters of the custom popup's stat cells.
        /// </summary>
        public IEnumerable<Filter> StatsToCalculate => CustomFilter != null
            ? new[] { CustomFilter }
            : CustomPopup?.GetAllStatPageItems().Select(x => x.ContentFilterId)
                .Concat(CustomPopup.GetAllCells().Select(x => (x.Content as StatCellContent<Filter>)?.EntityId))
                .Where(x => x != null).Select(x => x.Value).Distinct().GetFilters().Where(x => x != null) ?? Enumerable.Empty<Filter>();

        public bool HasStatsToCalculate => StatsToCalculate.Any();

        /// <summary>
        /// True when no criterion narrows the players.
        /// </summary>
        public bool HitsAllPlayers()
        {
            return Room == null && AliasId == 0 && ColorMarkerId == Guid.Empty && !IsReg && !IsFish
                && string.IsNullOrWhiteSpace(Expression) && (BaseStatsRange == null || BaseStatsRange.HitsAll);
        }
    }
}
