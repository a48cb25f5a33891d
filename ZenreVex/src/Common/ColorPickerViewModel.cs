using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a colour picker; the colour is kept as a brush string such as "#FF0000".
    /// </summary>
    public class ColorPickerViewModel : ObservableObject
    {
        public event Action<string> SelectedColorChanged;

        private string _selectedColor;

        public ColorPickerViewModel(string color)
        {
            _selectedColor = color;
        }

        public string SelectedColor
        {
            get => _selectedColor;
            set
            {
                if (_selectedColor == value)
                    return;

                _selectedColor = value;
                RaisePropertyChanged(nameof(SelectedColor));
                SelectedColorChanged?.Invoke(value);
            }
        }
    }
}
