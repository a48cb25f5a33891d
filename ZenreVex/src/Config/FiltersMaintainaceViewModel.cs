using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The filters section of the maintenance page.
    /// </summary>
    public class FiltersMaintainaceViewModel : ObservableObject
    {
    }
}
