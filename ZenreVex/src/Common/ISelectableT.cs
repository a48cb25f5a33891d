using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A selectable that tells when it is selected or unselected.
    /// </summary>
    public interface ISelectable<T> : ISelectable
    {
        event Action<T> Selected;
        event Action<T> Unselected;
    }
}
