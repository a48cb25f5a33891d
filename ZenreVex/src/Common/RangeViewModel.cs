using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits the bounds of a Range; DefaultValue is the range its owner compares the bounds with.
    /// </summary>
    public class RangeViewModel : ViewModelBase<Range>
    {
        private double _left;
        private double _right;
        private bool _isRightInfinityPossible = true;

        public RangeViewModel(Range model, Range defaultValue = null, object parent = null) : base(model, true, parent)
        {
            DefaultValue = defaultValue;
        }

        public Range DefaultValue { get; }

        public double Left
        {
            get => _left;
            set
            {
                _left = value;
                RaisePropertyChanged(nameof(Left));
            }
        }

        public double Right
        {
            get => _right;
            set
            {
                _right = value;
                RaisePropertyChanged(nameof(Right));
            }
        }

        /// <summary>
        /// Whether the view offers an open-ended (infinite) right bound.
        /// </summary>
        public bool IsRightInfinityPossible
        {
            get => _isRightInfinityPossible;
            set
            {
                _isRightInfinityPossible = value;
                RaisePropertyChanged(nameof(IsRightInfinityPossible));
            }
        }

        public RangeViewModel DisableRightInfinity()
        {
            IsRightInfinityPossible = false;
            return this;
        }

        public override void SetModel(Range model)
        {
            Left = model.Left;
            Right = model.Right;
        }

        /// <summary>
        /// Returns a new Range with the edited bounds.
        /// </summary>
        public override Range GetModel(Range model)
        {
            return new Range(Left, Right);
        }
    }
}
