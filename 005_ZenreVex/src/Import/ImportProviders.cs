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
    /// The counts of hands shown while importing, registered for the import view.
    /// </summary>
    public class HandsCounterDataProvider
    {
    }
}
