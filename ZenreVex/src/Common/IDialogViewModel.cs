using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model shown as a modal dialog: it raises DialogSuccess or DialogCanceled to close the
    /// dialog, and DialogResult is what a successful dialog hands back.
    /// </summary>
    public interface IDialogViewModel<T>
    {
        event Action DialogCanceled;
        event Action DialogSuccess;
        T DialogResult { get; }
    }
}
