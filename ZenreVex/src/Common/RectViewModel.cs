using System.Windows;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a Rect: its position and size (a size may be NaN for "auto").
    /// </summary>
    public class RectViewModel : ViewModelBase<Rect>
    {
        private double _x;
        private double _y;
        private double _width;
        private double _height;

        public RectViewModel(Rect model) : base(model)
        {
        }

        public double X
        {
            get => _x;
            set { _x = value; RaisePropertyChanged(nameof(X)); }
        }

        public double Y
        {
            get => _y;
            set { _y = value; RaisePropertyChanged(nameof(Y)); }
        }

        public double Width
        {
            get => _width;
            set { _width = value; RaisePropertyChanged(nameof(Width)); }
        }

        public double Height
        {
            get => _height;
            set { _height = value; RaisePropertyChanged(nameof(Height)); }
        }

        public override void SetModel(Rect model)
        {
            X = model.X;
            Y = model.Y;
            Width = model.Width;
            Height = model.Height;
        }

        /// <summary>
        /// The given Rect is ignored and a new one is built. The Rect constructor throws
        /// ArgumentException for a negative Width or Height; NaN passes that check.
        /// </summary>
        public override Rect GetModel(Rect model)
        {
            return new Rect(X, Y, Width, Height);
        }
    }
}
