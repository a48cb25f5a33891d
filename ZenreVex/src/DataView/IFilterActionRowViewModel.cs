using System.Collections.Generic;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report filter's action row shown as the names of its moves, in order.
    /// </summary>
    public interface IFilterActionRowViewModel
    {
        List<string> Actions { get; }
    }
}
