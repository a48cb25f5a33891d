using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a FontOptions: its colour, size, bold and underline.
    /// </summary>
    public class FontOptionsViewModel : ViewModelBase<FontOptions>
    {
        private string _foreground;
        private double _fontSize;
        private bool _isBold;
        private bool _isUnderlined;

        public FontOptionsViewModel(FontOptions model) : base(model)
        {
        }

        public string Foreground
        {
            get => _foreground;
            set
            {
                _foreground = value;
                RaisePropertyChanged(nameof(Foreground));
            }
        }

        public double FontSize
        {
            get => _fontSize;
            set
            {
                _fontSize = value;
                RaisePropertyChanged(nameof(FontSize));
            }
        }

        public bool IsBold
        {
            get => _isBold;
            set
            {
                _isBold = value;
                RaisePropertyChanged(nameof(IsBold));
            }
        }

        public bool IsUnderlined
        {
            get => _isUnderlined;
            set
            {
                _isUnderlined = value;
                RaisePropertyChanged(nameof(IsUnderlined));
            }
        }

        /// <summary>
        /// Copies four of the six fields. UnderlineOffset and UnderlineOpacity are not held here.
        /// </summary>
        public override void SetModel(FontOptions model)
        {
            Foreground = model.Foreground;
            FontSize = model.FontSize;
            IsBold = model.IsBold;
            IsUnderlined = model.IsUnderlined;
        }

        /// <summary>
        /// Writes into the given model and returns it. Passing the original keeps its underline
        /// offset and opacity; passing a new FontOptions resets them to 0 and 1.
        /// </summary>
        public override FontOptions GetModel(FontOptions model)
        {
            model.Foreground = Foreground;
            model.FontSize = FontSize;
            model.IsBold = IsBold;
            model.IsUnderlined = IsUnderlined;
            return model;
        }
    }
}
