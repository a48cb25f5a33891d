using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Receives an element's actual size (see ActualSizeHelper).
    /// </summary>
    public interface IActualSizeObserver
    {
        double ActualWidth { get; set; }
        double ActualHeight { get; set; }
    }

    /// <summary>
    /// A DataGrid column sorter with its direction (see DataGridHelper).
    /// </summary>
    public interface ICustomSorter : IComparer
    {
        ListSortDirection SortDirection { get; set; }
    }

    /// <summary>
    /// Drag data that updates itself from the element under the pointer.
    /// </summary>
    public interface IDependsOnDropTarget
    {
        void OnDragOver(FrameworkElement dropTarget);
    }

    public interface IHasIsDefault
    {
        bool IsDefault();
    }

    public interface IHasId
    {
        int Id { get; }
    }

    /// <summary>
    /// Notified when the popup that contains it closes (see PopupHelper).
    /// </summary>
    public interface IParentPopupClosedObserver
    {
        void OnParentPopupClosed();
    }

    /// <summary>
    /// Progress of a long operation, shown by ProgressViewModel between Started and Completed.
    /// </summary>
    public interface IProgressProvider
    {
        event Action Started;
        event Action Completed;

        string ProgressDetails { get; }
        string CurrentOperationDescription { get; }
        double ProgressPercents { get; }
        bool PerformingProgresslessOperation { get; }
        TimeSpan ElapsedTime { get; }
    }

    public interface IPlayersProvider
    {
        IEnumerable<NicknameRoom> GetPlayers();
    }

    public interface IMultiEntityDialogService
    {
    }

    /// <summary>
    /// Shows the program's windows and dialogs.
    /// </summary>
    public interface IPresentationService
    {
    }
}
