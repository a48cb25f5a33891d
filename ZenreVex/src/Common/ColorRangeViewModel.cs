using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a ColorRange: the range of values and the colour shown for them.
    /// </summary>
    public class ColorRangeViewModel : ViewModelBase<ColorRange>
    {
        private RangeViewModel _range;
        private ColorPickerViewModel _colorPicker;

        public ColorRangeViewModel(ColorRange model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public RangeViewModel Range
        {
            get => _range;
            set
            {
                _range = value;
                RaisePropertyChanged(nameof(Range));
            }
        }

        public ColorPickerViewModel ColorPicker
        {
            get => _colorPicker;
            set
            {
                _colorPicker = value;
                RaisePropertyChanged(nameof(ColorPicker));
            }
        }

        public override void SetModel(ColorRange model)
        {
            // A model without a range is shown as ZeroTo100. GetModel then writes that range back
            // into it.
            Range = new RangeViewModel(model.Range ?? ZenreVex.Range.ZeroTo100, null, this);
            ColorPicker = new ColorPickerViewModel(model.Color);
        }

        public override ColorRange GetModel(ColorRange model)
        {
            // Range and ColorPicker must have been set by SetModel first, or this throws on null.
            model.Range = Range.GetModel();
            model.Color = ColorPicker.SelectedColor;
            return model;
        }
    }
}
