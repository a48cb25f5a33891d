using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model resized or moved by dragging a thumb of its view.
    /// </summary>
    public interface IDragObserverViewModel
    {
        void OnDragStarted(double actualWidth, double actualHeight);
        void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment);
        void OnDragCompleted();
    }
}
