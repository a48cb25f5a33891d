using ZenreVex.DataModel;

namespace ZenreVex.Import
{
    /// <summary>
    /// Gives the last imported hands.
    /// </summary>
    public interface ILastHandsProvider
    {
    }

    /// <summary>
    /// The last imported hands, registered for the views that list them.
    /// </summary>
    public class LastHandsProvider : ILastHandsProvider
    {
    }

    /// <summary>
    /// The filters prepared for building statistics, registered for import.
    /// </summary>
    public class PreparedFiltersRepository
    {
    }

    /// <summary>
    /// The counts of hands that hands counter cells show.
    /// </summary>
    public class HandsCounterDataProvider
    {
        /// <summary>
        /// The player's hands of the game type that the filter counts (its cases); all his hands of
        /// the game type (handsCount) when the cell names no filter.
        /// </summary>
        public int GetHandsCount(GameTypeStatData gameTypeStatData, int filterId, int handsCount)
        {
            return filterId == 0 ? handsCount : gameTypeStatData?.GetStatData(filterId)?.Cases ?? 0;
        }
    }
}
