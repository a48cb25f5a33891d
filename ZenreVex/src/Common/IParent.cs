using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that holds child view models.
    /// </summary>
    public interface IParent
    {
        IEnumerable<object> GetChildren();
    }
}
