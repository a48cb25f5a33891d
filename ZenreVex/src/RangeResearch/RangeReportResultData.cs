using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A report's players and their merged stats; large data is split by filters into pieces.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultData
    {
        [ProtoMember(1)]
        public GameTypeStatData Data;
        [ProtoMember(2)]
        public List<NicknameRoom> FoundPlayers = new List<NicknameRoom>();

        public int PlayersFound => FoundPlayers.Count;

        /// <summary>
        /// Pieces of filtersInPiece filters each; the first piece also holds the players and the hands count.
        /// </summary>
        public IEnumerable<RangeReportResultData> SplitOn(int filtersInPiece)
        {
            for (int i = 0; i < Data.FilterStatDatas.Count; i += filtersInPiece)
                yield return new RangeReportResultData
                {
                    Data = new GameTypeStatData { Key = Data.Key, HandsCount = i == 0 ? Data.HandsCount : 0, FilterStatDatas = Data.FilterStatDatas.Skip(i).Take(filtersInPiece).ToList() },
                    FoundPlayers = i == 0 ? FoundPlayers : new List<NicknameRoom>()
                };
        }

        public static RangeReportResultData FromSplittedData(List<RangeReportResultData> pieces)
        {
            return new RangeReportResultData
            {
                Data = new GameTypeStatData { Key = pieces.FirstOrDefault()?.Data?.Key ?? default(GameTypeStatDataKey), HandsCount = pieces.Sum(x => x.Data?.HandsCount ?? 0), FilterStatDatas = pieces.SelectMany(x => x.Data?.FilterStatDatas ?? new List<FilterStatData>()).ToList() },
                FoundPlayers = pieces.SelectMany(x => x.FoundPlayers ?? new List<NicknameRoom>()).ToList()
            };
        }
    }
}
