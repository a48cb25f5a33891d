using System.Linq;
using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Follows the drag of a stat page item and moves the other selected items of its page by the
    /// same offset, so a selection is dragged as a whole.
    /// </summary>
    public class StatPageItemDragObserver : IDragObserver
    {
        private readonly StatPageItemViewModel item;
        private Point lastPosition;

        public StatPageItemDragObserver(StatPageItemViewModel item)
        {
            this.item = item;
        }

        public void OnDragStarted()
        {
            lastPosition = new Point(item.Bounds.X, item.Bounds.Y);
        }

        public void OnDragDelta()
        {
            double dx = item.Bounds.X - lastPosition.X, dy = item.Bounds.Y - lastPosition.Y;
            lastPosition = new Point(item.Bounds.X, item.Bounds.Y);
            if (dx == 0 && dy == 0 || !item.IsSelected || !(item.Parent is StatPageViewModel page))
                return;
            page.StatPageItems.Where(x => x != item && x.IsSelected).ToList().ForEach(x => x.Shift(new DeltaSize(dx, dy, 0, 0)));
        }

        public void OnDragCompleted()
        {
        }
    }
}
