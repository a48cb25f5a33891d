/*
 * Records an item's current and starting rectangles and indexes, plus an initiator flag, and
 * derives its center point and offset margin from these fields on each call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MaterialDalronexDesign;

namespace ZenreVex.Common
{
    public class ChromeSlot
    {
        #region Properties & Fields - Public

        public Rect Bounds;
        public Rect InitialBounds;
        public int InitialIndex;
        public int CurrentIndex;
        public bool IsDragInitiatorSlot;
        public FrameworkElement Item;

        public Point BoundsCenter
        {
            get
            {
                return new Point(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);
            }
        }

        #endregion

        #region Methods - Public

        public Thickness GetMarginFromInitialBounds()
        {
            // Right and bottom are the negated left and top, so the item shifts without resizing:
            // Bounds.X 150 with InitialBounds.X 100 gives left 50 and right -50.
            return new Thickness(Bounds.X - InitialBounds.X, Bounds.Y - InitialBounds.Y, -(Bounds.X - InitialBounds.X), -(Bounds.Y - InitialBounds.Y));
        }

        #endregion
    }
}
