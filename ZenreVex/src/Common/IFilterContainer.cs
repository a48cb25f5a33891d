using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Content that shows the statistics of one filter.
    /// </summary>
    public interface IFilterContainer
    {
        int FilterId { get; set; }

        void SetFilter(Filter filter);
    }
}
