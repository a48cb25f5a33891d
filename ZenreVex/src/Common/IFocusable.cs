using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that can hold the focus of its scope.
    /// </summary>
    public interface IFocusable
    {
        bool IsFocused { get; set; }
    }

    /// <summary>
    /// A focusable that tells when it gets or loses the focus.
    /// </summary>
    public interface IFocusable<T> : IFocusable
    {
        event Action<T> GotFocus;
        event Action<T> LostFocus;
    }
}
